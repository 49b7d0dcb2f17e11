/*
 * Runs the battle HUD, showing the player's and enemy's gold, mana and resource, the enemy name
 * plate, the timer and the conquest gauge. Awake caches child plates, and Initialize, called at
 * battle start, works out how much of each material the enemy can lose, stores those maxima here
 * and in GlobalVariable, and sets up limit panels and hero points. Update does nothing until
 * Initialize has run once; then each frame it moves the sliders by how far battle material has
 * grown against those maxima. UpdateConquestUI counts clear milestones, which IsVictory and the
 * getters then report.
 */
using UnityEngine;

// 戦闘表示UIクラス
public class BattleInfomationMenuManager : MonoBehaviour 
{
	#region valuable

	/// <summary>
	/// Set at the end of Initialize's first pass; it gates Update and keeps the child lookups from
	/// running again, so later Initialize calls only refresh values.
	/// </summary>
	private		bool				m_bInitialize;
	private		GlobalVariable		m_pGlobalMng;

	private 	PlayerSaveData		m_pEnemySaveData;	// 策略されているユーザー情報
	
	private 	PlateMenuBase		m_pConquestUI;			// 侵略度
	private 	PlateMenuBase		m_pGoldUI;				// 金量
	private 	PlateMenuBase		m_pHeroLevelUI;			// 英雄レベル
	private 	PlateMenuBase		m_pManaNumUI;			// マナ量
	private 	PlateMenuBase		m_pResourceNumUI;		// 支配力
	
	private 	PlateMenuBase		m_pEnemyUserInfoUI;		// 敵ユーザー名 & レベル表示
	private 	PlateMenuBase		m_pEnemyGoldUI;			// 敵の金量
	private 	PlateMenuBase		m_pEnemyManaNumUI;		// 敵のマナ量
	private 	PlateMenuBase		m_pEnemyResourceNumUI;	// 敵の支配力
	/// <summary>
	/// Worked out in Initialize and handed to GlobalVariable; Update subtracts the battle material
	/// taken from each one to get the enemy slider value.
	/// </summary>
	private 	int					m_iEnemyGoldMax;		// 設置する金の量
	private 	int					m_iEnemyManaMax;		// 設置するマナの量
	private 	int					m_iEnemyResourceMax;	// 設置する支配力の量
	
	private		int					m_iBattleTimer;
	private		UILabel				m_pBattleTimerLabel;

	/// <summary>
	/// Written by UpdateConquestUI as a truncated 0 to 100 value; in Singleplay, Update uses it to
	/// move NPC materials across to the player.
	/// </summary>
	private		int					m_iCompletePercent;		// ステージ攻略平均 攻めモード限定
	private		GameObject			m_pHeroPoint;			// 英雄度演出用オブジェクト
	/// <summary>
	/// Index 0 holds the win gain (10 to 50, rounded up); index 1 holds the loss (-20 to -1,
	/// rounded down). These are filled only in Multiplaye mode.
	/// </summary>
	private		int[]				m_iHeroPoint = new int[ 2 ];	// 勝ち/負けで動く英雄度
	/// <summary>
	/// Counts the 50%, 100% and main-base milestones; each has its own flag so it is counted once,
	/// so the count tops out at 3.
	/// </summary>
	private		int					m_iClearCount;			// クリア数(外側)
	private		bool				m_bConquest50;			// 50%クリアしているか
	private		bool				m_bConquest100;			// 100%クリアしているか
	private		bool				m_bMainBase;			// 本拠地が破壊されているか
	/// <summary>
	/// The enemy's full resource value, or the NPC map resource in Singleplay, not the halved
	/// figure shown on the plate.
	/// </summary>
	private		int					m_iBravePoint;			// 勇者になるために必要な点数
	
	#endregion

	#region Method

	/// <summary>
	/// Caches the PlayerInfo plates; in Recovery, Initialize later swaps four of them for their
	/// Offense counterparts.
	/// </summary>
	void Awake()
	{
		m_pConquestUI			= transform.FindChild( "PlayerInfo/ConquestUI" ).GetComponent<PlateMenuBase>();
		m_pGoldUI				= transform.FindChild( "PlayerInfo/GoldUI" ).GetComponent<PlateMenuBase>();
		m_pManaNumUI			= transform.FindChild( "PlayerInfo/ManaNumUI" ).GetComponent<PlateMenuBase>();
		m_pResourceNumUI		= transform.FindChild( "PlayerInfo/ResourceNumUI" ).GetComponent<PlateMenuBase>();
		m_pHeroLevelUI			= transform.FindChild( "PlayerInfo/HeroLevelUI" ).GetComponent<PlateMenuBase>();
		
		m_pEnemyUserInfoUI		= transform.FindChild( "Enemy/NamePlateUI" ).GetComponent<PlateMenuBase>();
		m_pEnemyGoldUI			= transform.FindChild( "Enemy/GoldUI" ).GetComponent<PlateMenuBase>();
		m_pEnemyManaNumUI		= transform.FindChild( "Enemy/ManaNumUI" ).GetComponent<PlateMenuBase>();
		m_pEnemyResourceNumUI	= transform.FindChild( "Enemy/ResourceNumUI" ).GetComponent<PlateMenuBase>();
		m_pHeroPoint			= transform.FindChild( "HeroPoint" ).gameObject;
	}
	
	// 戦闘画面開始時のみ
	public void Initialize( PlayerSaveData pEnemySaveData )
	{
		// Child lookups, fixed labels and the subtree choice happen only on the first call.
		if(m_bInitialize == false)
		{
			string strOffset = "PlayerInfo";
			MessageManager pMessageMng = MessageManager.Instance;
			m_pGlobalMng = GlobalVariable.Instance;
			
			m_pBattleTimerLabel	= transform.FindChild("TimerLabel").GetComponent<UILabel>();
			m_pBattleTimerLabel.text = "";

			// 再生中は初期化するリソースを変える
			if(m_pGlobalMng.GetBattlePlayType() == BattlePlayType.Recovery)
			{
				strOffset = "Offense";
			}
		
			m_pConquestUI			= transform.FindChild( strOffset + "/ConquestUI" ).GetComponent<PlateMenuBase>();
			m_pGoldUI				= transform.FindChild( strOffset + "/GoldUI" ).GetComponent<PlateMenuBase>();
			m_pManaNumUI			= transform.FindChild( strOffset + "/ManaNumUI" ).GetComponent<PlateMenuBase>();
			m_pResourceNumUI		= transform.FindChild( strOffset + "/ResourceNumUI" ).GetComponent<PlateMenuBase>();
			m_pHeroLevelUI			= transform.FindChild( "PlayerInfo/HeroLevelUI" ).GetComponent<PlateMenuBase>();
		
			// 再生中は英雄情報を非表示
			if(m_pGlobalMng.GetBattlePlayType() == BattlePlayType.Recovery)
			{
				m_pHeroLevelUI.gameObject.SetActive(false);
			}

			
            // Only one of the two player subtrees stays active: Offense in Recovery, PlayerInfo
            // otherwise.
            if (m_pGlobalMng.GetBattlePlayType() != BattlePlayType.Recovery)
                transform.FindChild("Offense").gameObject.SetActive(false);
            else
                transform.FindChild("PlayerInfo").gameObject.SetActive(false);

			m_pEnemyUserInfoUI		= transform.FindChild( "Enemy/NamePlateUI" ).GetComponent<PlateMenuBase>();
			m_pEnemyGoldUI			= transform.FindChild( "Enemy/GoldUI" ).GetComponent<PlateMenuBase>();
			m_pEnemyManaNumUI		= transform.FindChild( "Enemy/ManaNumUI" ).GetComponent<PlateMenuBase>();
			m_pEnemyResourceNumUI	= transform.FindChild( "Enemy/ResourceNumUI" ).GetComponent<PlateMenuBase>();
			
			m_pConquestUI.transform.FindChild( "Window/Label" ).GetComponent<UILabel>().text	= pMessageMng.GetText( Msg.IFO_CONQUEST_LABEL );
			transform.FindChild( "Battle/ExitGameBtn/Label" ).GetComponent<UILabel>().text		= pMessageMng.GetText( Msg.IFO_WITHDRAWAL_LABEL );
			transform.FindChild( "Battle/NextMatchingBtn/OtherStageLabel" ).GetComponent<UILabel>().text= pMessageMng.GetText( Msg.IFO_OTHER_STAGE_LABEL );
			transform.FindChild( "Battle/CanselMatchingBtn/Label" ).GetComponent<UILabel>().text= pMessageMng.GetText( Msg.IFO_STOP_AGGRESSION_LABEL );
			m_bInitialize = true;
		}
		
		// Stored before the plate and hero point work below, which read it through this field.
		m_pEnemySaveData = pEnemySaveData;
		
		// UI関連の初期化
		m_pHeroLevelUI.InitNumber( m_pGlobalMng.GetHeroValue() );
		m_pGoldUI.InitNumber( m_pGlobalMng.GetGoldValue() );
		m_pManaNumUI.InitNumber( m_pGlobalMng.GetManaValue() );
		m_pResourceNumUI.InitNumber( m_pGlobalMng.GetResourceInfoValue() );
		
		// 再生時は領土から値を取得する
		if(m_pGlobalMng.GetBattlePlayType() == BattlePlayType.Replay || m_pGlobalMng.GetBattlePlayType() == BattlePlayType.Recovery)
		{
			ReplayPlayerData replayPlayerData = m_pGlobalMng.GetReplayPlayerData();
			
			m_pGoldUI.InitNumber( replayPlayerData.sGold );
			m_pManaNumUI.InitNumber( replayPlayerData.sMana );
			m_pResourceNumUI.InitNumber( replayPlayerData.sResource );
		}
		
		// Enemy mana is half of each mana pump's value plus a quarter of the enemy's stock, each
		// part truncated. For example, pumps of 100 and 51 give 50 + 25 = 75, and stock 1000 adds
		// 250 for 325.
		int iTmpNum = 0;
		int iCount, iCountMax;
		ManaPompClass	pManaPompClass;
		GoldPompClass	pGoldPompClass;
		MapManager pMapMng = MapManager.Instance;
		
		iCountMax = pMapMng.GetFacilityNum( FacilityTypeForCheck.ManaPomp );
		for(iCount = 0; iCount < iCountMax; ++iCount)
		{
			pManaPompClass = (ManaPompClass)pMapMng.GetFacilityItem( FacilityTypeForCheck.ManaPomp, iCount );
			iTmpNum += (int)(pManaPompClass.GetManaValue().GetValue() * 0.5f);
		}
		

		// 現在設置されているマナ量 + 相手のマナ量分を表示する
		iTmpNum += (int)( pEnemySaveData.sMana.GetValue() * 0.25f );
		m_pEnemyManaNumUI.InitNumber( iTmpNum, iTmpNum, true );
		m_iEnemyManaMax = iTmpNum;
		// Reset here so the gold total below does not start from the mana sum.
		iTmpNum = 0;
		
		// 金は現存する金施設の値に相手の現在価値を足したもの
		iCountMax = pMapMng.GetFacilityNum( FacilityTypeForCheck.GoldPomp );
		for(iCount = 0; iCount < iCountMax; ++iCount)
		{
			pGoldPompClass = (GoldPompClass)pMapMng.GetFacilityItem( FacilityTypeForCheck.GoldPomp, iCount );
			iTmpNum += (int)(pGoldPompClass.GetGoldValue().GetValue() * 0.5f);
		}
		
		iTmpNum += (int)( pEnemySaveData.sGold.GetValue() * 0.25f  );
		m_pEnemyGoldUI.InitNumber( iTmpNum, iTmpNum, true );
		m_iEnemyGoldMax = iTmpNum;
		
		// The plate shows half the enemy's resource, while m_iBravePoint keeps the full amount;
		// stock 300 shows 150 and keeps 300.
		iTmpNum = (int)( m_pEnemySaveData.sResource.GetValue() * 0.5f );
		m_pEnemyResourceNumUI.InitNumber( iTmpNum, iTmpNum, true );
		m_iEnemyResourceMax = iTmpNum;
		m_iBravePoint = m_pEnemySaveData.sResource.GetValue();

		m_pEnemyUserInfoUI.UpdatePlateText( m_pEnemySaveData.GetPlayerName() );
		// The stored level is shown plus one.
		m_pEnemyUserInfoUI.UpdateSliderText( (m_pEnemySaveData.sLevel.GetValue()+1).ToString() );

		// 攻めモード時以外は非表示にする
		if(m_pGlobalMng.GetBattlePlayType() == BattlePlayType.Multiplaye)
		{
			_SetHeroPoint();
		}
		else
		{
			m_pHeroPoint.SetActive(false);
		}

		// NPC攻めの時の追加処理
		if(m_pGlobalMng.GetBattlePlayType() == BattlePlayType.Singleplay)
		{
			NpcMapData npcMapData = m_pGlobalMng.GetBattleNpcMapData();
			m_pEnemyUserInfoUI.UpdatePlateText( npcMapData.GetStageName() );
			m_pEnemyUserInfoUI.UpdateSliderText( (m_pGlobalMng.GetBattleNpcIndex()+1).ToString() );
			m_pEnemyGoldUI.InitNumber( npcMapData.GetGold(), npcMapData.GetGold(),true );
			m_pEnemyManaNumUI.InitNumber( npcMapData.GetMana(), npcMapData.GetMana(), true );
			m_pEnemyResourceNumUI.InitNumber( npcMapData.GetResource(), npcMapData.GetResource(), true );
			m_iBravePoint = npcMapData.GetResource();
			m_iEnemyManaMax = npcMapData.GetMana();
			m_iEnemyGoldMax = npcMapData.GetGold();
			m_iEnemyResourceMax = npcMapData.GetResource();
		}
		else if (m_pGlobalMng.GetBattlePlayType() == BattlePlayType.Replay || m_pGlobalMng.GetBattlePlayType() == BattlePlayType.Recovery)
		{
			// Replayed battles take their maxima from the recorded data and also set them as the
			// material limit.
			ReplayPlayerData replayPlayerData = m_pGlobalMng.GetReplayPlayerData();
			m_iEnemyManaMax = replayPlayerData.iMaxMana;
			m_iEnemyGoldMax = replayPlayerData.iMaxGold;
			m_iEnemyResourceMax = replayPlayerData.iMaxResource;
			m_pGlobalMng.SetBattleMaterialMaxLimit( m_iEnemyManaMax, m_iEnemyGoldMax, m_iEnemyResourceMax );
		}
		// Receives whichever maxima the mode branches above left in place.
		GlobalVariable.Instance.InitializeBattleMaterialMax( m_iEnemyManaMax, m_iEnemyGoldMax, m_iEnemyResourceMax );

		// Conquest milestones start from zero for this battle.
		m_iClearCount = 0;
		
		//--------------------------- 開始時コントロール上限パネル表示
		// ヒーローフォント変更
		m_pGlobalMng.ChangeUILabelFont( gameObject );
		// Both panels start hidden; only a Singleplay stage with gimmick data shows them.
		transform.FindChild( "LimitInfoPanel" ).gameObject.SetActive( false );
		transform.FindChild( "VictoryInfoPanel" ).gameObject.SetActive( false );
		
		if( m_pGlobalMng.GetBattlePlayType() == BattlePlayType.Singleplay &&
		    m_pGlobalMng.GetBattleNpcMapData() != null &&
		    m_pGlobalMng.GetBattleNpcMapData().GetGimmickData() != null )
		{
			// Each active restriction gets one panel stacked 42 units lower, so panels sit at y =
			// 0, -42 and -84 with no gap for a skipped one.
			int iItemCount = 0;
			GameObject limitPanel;
			GameObject limitPanelMother = transform.FindChild( "LimitInfoPanel" ).gameObject;
			MessageManager pMessageMng = MessageManager.Instance;
			
			limitPanelMother.SetActive( true );
			
			// 各パネル生成(対象項目が中身がfalseでない時)
			if( m_pGlobalMng.GetBattleNpcMapData().IsDisableTyphoon() )
				{
				limitPanel = (GameObject)Instantiate( Resources.Load( "Prefab/UI/LimitInfoPanelItem" ) );
				limitPanel.name = "DisableTyphoon";
				limitPanel.transform.parent = limitPanelMother.transform;
				limitPanel.transform.localPosition = new Vector3( 0, iItemCount * -42, 0 );
				limitPanel.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
				limitPanel.transform.FindChild( "Label" ).GetComponent<UILabel>().text = pMessageMng.GetText( Msg.IFO_TYPHOON_INVALID );
				
				iItemCount++;
			}
			
			if( m_pGlobalMng.GetBattleNpcMapData().IsDisableBreakRush() )
			{
				limitPanel = (GameObject)Instantiate( Resources.Load( "Prefab/UI/LimitInfoPanelItem" ) );
				limitPanel.name = "DisableBreakRush";
				limitPanel.transform.parent = limitPanelMother.transform;
				limitPanel.transform.localPosition = new Vector3( 0, iItemCount * -42, 0 );
				limitPanel.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
				limitPanel.transform.FindChild( "Label" ).GetComponent<UILabel>().text = pMessageMng.GetText( Msg.IFO_BREAKRUSH_INVALID );

				iItemCount++;
			}
			
			if( m_pGlobalMng.GetBattleNpcMapData().IsDisableHero() )
				{
				limitPanel = (GameObject)Instantiate( Resources.Load( "Prefab/UI/LimitInfoPanelItem" ) );
				limitPanel.name = "DisableHero";
				limitPanel.transform.parent = limitPanelMother.transform;
				limitPanel.transform.localPosition = new Vector3( 0, iItemCount * -42, 0 );
				limitPanel.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
				limitPanel.transform.FindChild( "Label" ).GetComponent<UILabel>().text = pMessageMng.GetText( Msg.IFO_HERO_INVALID );

				iItemCount++;
			}
			
			// The main-base victory rule uses a fixed panel already in the hierarchy rather than a
			// new one.
			if( m_pGlobalMng.GetBattleNpcMapData().IsWinToBreakMainBase() )
				{
				transform.FindChild( "VictoryInfoPanel" ).gameObject.SetActive( true );
				transform.FindChild( "VictoryInfoPanel/LimitInfoPanelItem/Label" ).GetComponent<UILabel>().text = pMessageMng.GetText( Msg.IFO_MAINBASE_DESTROY );
			}

		}
	}

	
	// 英雄度表示
	void _SetHeroPoint()
	{
		// Win gain is 10 + (enemy level × hero) / (own level × hero + 1) × 10. The special
		// decoration percent is then taken off, and the result is clamped to 10..50 and rounded
		// up. For example, own level 4 and hero 5 give 21, and enemy level 5 and hero 4 give 20;
		// that is 19.52 with no decoration, shown as ↑20. A 10% decoration gives 17.57, shown as
		// ↑18.
		m_pHeroPoint.SetActive(true);
		// 計算に必要なのでプラスの時は1プラスする
		int iSelfLevel = m_pGlobalMng.GetLevelValue().GetValue()+1;
		int iSelfHero = m_pGlobalMng.GetHeroValue().GetValue();
		int iEnemyLevel = m_pEnemySaveData.sLevel.GetValue()+1;
		int iEnemyHero = m_pEnemySaveData.sHero.GetValue();
		
		float fTmpValue;
		float fLimitMax;
		float fLimitMin;

		// 固定の値
		float fOffsetWinPoint = 10.0f;
		float fOffsetLosePoint = -20.0f;
		
		// 変動幅の値
		float fVariablePoint = 10.0f;
		
		// 水増しのお陰でプラス1する
		float fSelfValue = (((float)iSelfLevel * (float)iSelfHero) + 1.0f);
		float fEnemyValue = ((float)iEnemyLevel * (float)iEnemyHero);
		
		// 英雄度低下低減のスペシャルデコレーション
		float fSpecialEffectValue = SpecialDecoManager.Instance.GetSpDecoEffectValue( SpecialDecoType.HeroRankUp );
		
		fLimitMax = 50f;
		fLimitMin = 10.0f;

		fTmpValue = fOffsetWinPoint + ((fEnemyValue / fSelfValue) * fVariablePoint);
		float fConstantValue = fSpecialEffectValue / 100f;
		float fSpecialVariable = fTmpValue * fConstantValue;
		
		// On the positive win value, taking off the decoration percent lowers the gain before
		// clamping.
		fTmpValue -= fSpecialVariable;
		
		if(fLimitMax < fTmpValue)
		{
			fTmpValue = fLimitMax;
		}
		if(fTmpValue < fLimitMin)
		{
			fTmpValue = fLimitMin;
		}
		
		// The stored value and the label both use CeilToInt on the same value, so they agree.
		m_iHeroPoint[ 0 ] = Mathf.CeilToInt( fTmpValue * 1.0f );
		m_pHeroPoint.transform.FindChild("WinPoint").GetComponent<UILabel>().text = "" + "↑" + Mathf.CeilToInt( fTmpValue * 1.0f );
		
		fLimitMax = -1.0f;
		fLimitMin = -20.0f;

		
		// Loss uses the same ratio from a base of -20; the decoration percent is taken off the
		// negative value, so it shrinks the loss. Clamped to -20..-1. Example: ratio 20/19 gives
		// -9.47, shown as ↓-10 by FloorToInt.
		fTmpValue = fOffsetLosePoint + ((fEnemyValue / fSelfValue) * fVariablePoint );
		fSpecialVariable = fTmpValue * fConstantValue;
		// Subtracting a negative fraction of a negative value moves it toward zero, as on the
		// win side.
		fTmpValue -= fSpecialVariable;
		
		if(fLimitMax < fTmpValue)
		{
			fTmpValue = fLimitMax;
		}
		if(fTmpValue < fLimitMin)
		{
			fTmpValue = fLimitMin;
		}

		m_iHeroPoint[ 1 ] = Mathf.FloorToInt( fTmpValue *1.0f );
		m_pHeroPoint.transform.FindChild("LosePoint").GetComponent<UILabel>().text = "" + "↓" + Mathf.FloorToInt( fTmpValue *1.0f );
	}
	
	/** 縦方向位置変更 */
	public void UpdateTimerPos( float fPosY )
	{
		// The label is looked up only in Initialize, so this setter and the three below do nothing
		// before then.
		if(m_pBattleTimerLabel != null)
		{
			Vector3 vecTmp = m_pBattleTimerLabel.transform.localPosition;
			vecTmp.y = fPosY;
			m_pBattleTimerLabel.transform.localPosition = vecTmp;
		}
	}
	
	/** 戦闘時間更新 */
	public void UpdateTimer( int iTime )
	{
		// タイマーの更新
		int iTmpTime = iTime / 30;
		
		if(m_pBattleTimerLabel != null)
		{
			m_pBattleTimerLabel.text = "" + iTmpTime;
		}
	}
	
	/** 残りの時間の色を変更 */
	public void UpdateTimerColor( Color col )
	{
		if(m_pBattleTimerLabel != null)
		{
			m_pBattleTimerLabel.color = col;
		}
	}
	
	/** 時間の描写を切り替える */
	public void SetTimerDisp( bool bVal )
	{
		if(m_pBattleTimerLabel != null)
		{
			m_pBattleTimerLabel.enabled	= bVal;
		}
	}

	// 初期化後一定間隔毎の実行メソッド
	void Update ()
	{
		if(!m_bInitialize)
			return;
		
		// Recovery reads player values from battle material; the other modes read the global
		// totals, and Singleplay adds its conquest share.
		if(m_pGlobalMng.GetBattlePlayType() != BattlePlayType.Recovery)
		{
			if(m_pGlobalMng.GetBattlePlayType() != BattlePlayType.Singleplay)
			{
				// 現在の情報をアップデート
				m_pHeroLevelUI.UpdateSlider( m_pGlobalMng.GetHeroValue().GetValue() );
				m_pGoldUI.UpdateSlider( m_pGlobalMng.GetGoldValue().GetValue() );
				m_pManaNumUI.UpdateSlider( m_pGlobalMng.GetManaValue().GetValue() );
				m_pResourceNumUI.UpdateSlider( m_pGlobalMng.GetResourceInfoValue().GetValue() );

				int iValue;
				// Each enemy slider shows its maximum minus what has been taken, floored at 0; for
				// example, gold max 325 with 400 taken shows 0.
				iValue = m_iEnemyGoldMax - (int)m_pGlobalMng.GetBattleMaterial().GetGold();
				m_pEnemyGoldUI.UpdateSlider( iValue < 0 ? 0 : iValue );
				iValue = m_iEnemyManaMax - (int)m_pGlobalMng.GetBattleMaterial().GetMana();
				m_pEnemyManaNumUI.UpdateSlider( iValue < 0 ? 0 : iValue );
				iValue = m_iEnemyResourceMax - (int)m_pGlobalMng.GetBattleMaterial().GetResource();
				m_pEnemyResourceNumUI.UpdateSlider( iValue < 0 ? 0 : iValue );
			}
			else
			{
				int iTmpValue = 0;
				// The conquest percent moves that share of each NPC material from the enemy to the
				// player; at 40% and NPC gold 500, the player gains 200 and the enemy shows 300.
				float fForAlldffValue = (float)m_iCompletePercent / (float)100.0f;

				iTmpValue = m_pGlobalMng.GetGoldValue().GetValue() + (int)( m_pGlobalMng.GetBattleNpcMapData().GetGold() *fForAlldffValue );
				m_pGoldUI.UpdateSlider( iTmpValue );
				iTmpValue = m_pGlobalMng.GetManaValue().GetValue() + (int)( m_pGlobalMng.GetBattleNpcMapData().GetMana() * fForAlldffValue );
				m_pManaNumUI.UpdateSlider( iTmpValue );
				iTmpValue = m_pGlobalMng.GetResourceInfoValue().GetValue() + (int)( m_pGlobalMng.GetBattleNpcMapData().GetResource() * fForAlldffValue );
				m_pResourceNumUI.UpdateSlider( iTmpValue );

				iTmpValue = m_pGlobalMng.GetBattleNpcMapData().GetGold() - (int)( m_pGlobalMng.GetBattleNpcMapData().GetGold() * fForAlldffValue );
				m_pEnemyGoldUI.UpdateSlider( iTmpValue );
				iTmpValue = m_pGlobalMng.GetBattleNpcMapData().GetMana() - (int)( m_pGlobalMng.GetBattleNpcMapData().GetMana() * fForAlldffValue );
				m_pEnemyManaNumUI.UpdateSlider( iTmpValue );
				iTmpValue = m_pGlobalMng.GetBattleNpcMapData().GetResource() - (int)( m_pGlobalMng.GetBattleNpcMapData().GetResource() * fForAlldffValue );
				m_pEnemyResourceNumUI.UpdateSlider( iTmpValue );
			}
		}
		else
		{
			// 現在の情報をアップデート
			m_pHeroLevelUI.UpdateSlider( m_pGlobalMng.GetHeroValue().GetValue() );
			// In Recovery, the player sliders show battle material directly instead of global
			// totals.
			m_pGoldUI.UpdateSlider( (int)m_pGlobalMng.GetBattleMaterial().GetGold() );
			m_pManaNumUI.UpdateSlider( (int)m_pGlobalMng.GetBattleMaterial().GetMana() );
			m_pResourceNumUI.UpdateSlider( (int)m_pGlobalMng.GetBattleMaterial().GetResource() );

			int iValue;
			iValue = m_iEnemyGoldMax - (int)m_pGlobalMng.GetBattleMaterial().GetGold();
			m_pEnemyGoldUI.UpdateSlider( iValue < 0 ? 0 : iValue );
			iValue = m_iEnemyManaMax - (int)m_pGlobalMng.GetBattleMaterial().GetMana();
			m_pEnemyManaNumUI.UpdateSlider( iValue < 0 ? 0 : iValue );
			iValue = m_iEnemyResourceMax - (int)m_pGlobalMng.GetBattleMaterial().GetResource();
			m_pEnemyResourceNumUI.UpdateSlider( iValue < 0 ? 0 : iValue );
		}
	}
	
	/** 戦闘表示の全てのUIを更新 */
	public void AllUpdate()
	{
		// UI関連の初期化
		m_pHeroLevelUI.InitNumber( m_pGlobalMng.GetHeroValue() );
		m_pGoldUI.InitNumber( m_pGlobalMng.GetGoldValue() );
		m_pManaNumUI.InitNumber( m_pGlobalMng.GetManaValue() );
		m_pResourceNumUI.InitNumber( m_pGlobalMng.GetResourceInfoValue() );
		
		// 再生時は領土から値を取得する
		if(m_pGlobalMng.GetBattlePlayType() == BattlePlayType.Recovery)
		{
			ReplayPlayerData replayPlayerData = m_pGlobalMng.GetReplayPlayerData();
			
			m_pGoldUI.InitNumber( replayPlayerData.sGold );
			m_pManaNumUI.InitNumber( replayPlayerData.sMana );
			m_pResourceNumUI.InitNumber( replayPlayerData.sResource );
		}
		
		if(m_pGlobalMng.GetBattlePlayType() == BattlePlayType.Recovery)
		{
			PlateMenuBase pTmp = transform.FindChild("Offense/NamePlateUI").GetComponent<PlateMenuBase>();
			pTmp.UpdatePlateText( m_pGlobalMng.GetUserName() );
			pTmp.UpdateSliderText( (m_pGlobalMng.GetLevelValue().GetValue()+1).ToString() );
		}
	}
	
	/** 攻略度の情報更新 */
	public void UpdateConquestUI( float fValue )
	{
		// 1.0f~0.0fなので逆にして利用する 0.0f - 1.0f
		fValue = 1.0f + (fValue*(-1.0f));
		
		// Truncated, so 0.699 shows 69%.
		m_iCompletePercent = (int)(fValue*100.0f);
		
		// Each milestone is counted at most once thanks to its flag; one call can count all three
		// at once.
		if(0.5f <= fValue && m_bConquest50 == false)
		{
			// 50%クリアしたらフラグを上げる
			m_iClearCount++;
			m_bConquest50 = true;
		}
		if(1.0f <= fValue && m_bConquest100 == false)
		{
			// 100%クリアしたらフラグを上げる
			m_iClearCount++;
			m_bConquest100 = true;
		}
		// The first Fortress facility is taken as the main base; a null result just skips this
		// check.
		FacilityBaseClass pMainBase = MapManager.Instance.GetFacilityItem( FacilityTypeForCheck.Fortress, 0 );
		if(pMainBase != null && pMainBase.IsDead() == true && m_bMainBase == false)
		{
			// 本拠地を破壊したらフラグ上げる
			m_iClearCount++;
			m_bMainBase = true;
		}
		
		// 演出回数によってスプライトを変更する
		if(m_iClearCount == 0)
		{
			m_pConquestUI.UpdateSprite( "icon_0017" );
		}
		else if(m_iClearCount == 1)
		{
			m_pConquestUI.UpdateSprite( "icon_0018" );
		}
		else if(m_iClearCount == 2)
		{
			m_pConquestUI.UpdateSprite( "icon_0019" );
		}
		else
		{
			m_pConquestUI.UpdateSprite( "icon_0020" );
		}
		
		m_pConquestUI.UpdateSliderText( m_iCompletePercent.ToString() + "%" );
	}

	/** 敵に勝利したか */
	public bool IsVictory()
	{
		// Any single milestone counts as a victory.
		return (0<m_iClearCount);
	}
	
	// 攻略度割合を返す
	public int GetConpletePercent()
	{
		return m_iCompletePercent;
	}

	// 勝ち(負け)で動く英雄度を返す
	public int GetHeroPoint( bool bWin )
	{
		// True reads the win gain, false the loss.
		return m_iHeroPoint[ bWin ? 0 : 1 ];
	}
	
	// 獲得できる支配力を返す
	public  int GetResourceValue()
	{
		return m_iBravePoint;
	}
	
	/// <summary>
	/// These are read-only properties despite their method-style names.
	/// </summary>
	public  int GetEnemyGoldMax{
		get{return m_iEnemyGoldMax;}
	}
	public  int GetEnemyManaMax{
		get{return m_iEnemyManaMax;}
	}
	public  int GetEnemyResourceMax{
		get{return m_iEnemyResourceMax;}
	}
	
	#endregion

}
