/*
 * Drives one battle log row: Awake caches the Recovery and Replay buttons, the info button and the
 * unit icon template, and sets the localized button labels. Initialize then fills the row from a
 * BattleLogData, and the layout depends on whether the mode is Defiense or Offense.
 * InuOnButtonClick turns a press into flags, and the owner polls IsClose and then reads the flags
 * and getters to decide what to do. Initialize uses objects cached in Awake, so it must run after
 * Awake.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

// バトルログ情報のコントロール
public class BtlLogInfomationItem : MonoBehaviour
{
	int m_iIndex;							// 自分のインデックス
	string m_strReplaySeqID;
	string m_strPid;

	/// <summary>
	/// Only one of this flag and m_bReplayFlag is true after a Recovery or Replay press.
	/// </summary>
	bool m_bRecoveryFlag;					// リカバリーのフラグ
	bool m_bReplayFlag;						// リプレイのフラグ
	/// <summary>
	/// Set by any of the three buttons, so the owner can poll IsClose and then check which flag is
	/// set.
	/// </summary>
	bool m_bClose;							// このウィンドウを閉じるフラグ
	
	GameObject m_pRecoveryBtn;				// リカバリーボタン
	GameObject m_pReplayBtn;				// リプレイボタン

	int  m_iHeroLevel;						// 領主レベル
	int  m_iGoldValue;						// Gold
	int  m_iManaValue;						// Mana
	int  m_iResourceValue;					// 素材
	
	// ユニットリスト
	GameObject m_pUnitListBaseObject;
	/// <summary>
	/// Icons made by the last Initialize; entry 0 is the template object itself, and later entries
	/// are clones of it.
	/// </summary>
	List<GameObject> m_pUnitList;
	
	GameObject m_pInfoBtn;
	bool m_bInfo;

	/// <summary>
	/// The outcome chosen by Initialize from mode, result and percent, kept for the owner to read.
	/// </summary>
	ResultMode m_eResultMode;			// ここで作った状態の保持
	BattleLogData m_pLogData;

	//-----------------------------------------------------

	//--- 初期化.
	//-----------------------------------------------------
	void Awake()
	{
		m_pRecoveryBtn = transform.FindChild( "Recovery" ).gameObject;
		m_pReplayBtn   = transform.FindChild( "Replay" ).gameObject;
		
		transform.FindChild( "Recovery/Label" ).GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.IFO_RECOVERY_LABEL );
		transform.FindChild( "Replay/Label" ).GetComponent<UILabel>().text   = MessageManager.Instance.GetText( Msg.IFO_REPLAY_LABLE );

		m_pUnitList			    = new List<GameObject>();
		// Hidden template row; Initialize reuses it as the first unit icon and clones it for the
		// others.
		m_pUnitListBaseObject   = transform.FindChild( "ScrollOffset/ScrollPanel/Grid/item" ).gameObject;
		
		m_pInfoBtn 			    = transform.FindChild( "PlayerInfomation" ).gameObject;

		// 日本語以外にはサイズ調整
		UISprite loseSprite     = transform.FindChild( "Result/Sprite/Lose" ).GetComponent<UISprite>();
		if( MessageManager.Instance.GetLanguageType() != LanguageType.Japanese )
		{
			loseSprite.spriteName = "btn_0240";
		}
		// The Lose sprite is always forced to width 150 and keeps the height of its atlas sprite,
		// whichever sprite name is in use.
		loseSprite.SetDimensions( 150, loseSprite.GetAtlasSprite().height );

		m_pRecoveryLabel        = transform.FindChild( "Recovery/Label" ).gameObject;
		m_pRecoveryCrystal      = transform.FindChild( "Recovery/Crystal" ).gameObject;
	}
	
	//--- ウィンドウの初期化.
	/// <summary>
	/// ウィンドウを初期化
	/// </summary>
	//-----------------------------------------------------
	public void Initialize( int index, ModeSelect eMode, BattleLogData pLogData )
	{
		int i;
		int iPointResult  = 0;

		// Clears flags left from an earlier use of this row, so it can be initialized again.
		m_bRecoveryFlag = false;
		m_bReplayFlag = false;
		
		m_bClose = false;
		m_bInfo  = false;

		m_pLogData = pLogData;
		m_iIndex = index;
		m_strReplaySeqID = pLogData.replayseq;
		m_strPid         = pLogData.vspid;
		


		// プレイヤーのウインドウ枠
		UISprite playerWindow = transform.FindChild( "PlayerInfoWindow" ).GetComponent<UISprite>();
		if( eMode == ModeSelect.Defiense ) // 防衛モードはこっち
		{
			playerWindow.spriteName = "plt_0065";
		}
		else if( eMode == ModeSelect.Offense ) // 攻撃モードはこっちの枠
		{
			playerWindow.spriteName = "plt_0063";
		}
		
	
		UISprite recoveryBtnSpr 	  = m_pRecoveryBtn.GetComponent<UISprite>();
		UISprite replayBtnSpr   	  = m_pReplayBtn.GetComponent<UISprite>();


		UILabel  recoveryLabelComponent = recoveryBtnSpr.transform.FindChild( "Label" ).GetComponent<UILabel>();
		
		
		// 防衛モード
		if( eMode == ModeSelect.Defiense )
		{
			recoveryBtnSpr.enabled   = true;
			recoveryLabelComponent.enabled = true;

			recoveryBtnSpr.spriteName = "btn_0226"; // 復活させる
			replayBtnSpr.spriteName = "btn_0112"; // リプレイ

			m_pRecoveryBtn.collider.enabled = true;
			m_pReplayBtn.collider.enabled = true;

			// リカバリー出来ないなら、シルエットに変更
			if( ( pLogData.recoveryflg == "0" )||( m_pLogData.recoverycost < 0 ) )
			{
				recoveryBtnSpr.spriteName = "btn_0116";
				replayBtnSpr.spriteName = "btn_0116";

				m_pRecoveryBtn.collider.enabled = false;
				m_pReplayBtn.collider.enabled = false;
			}

			// 防衛成功時のポイント
			iPointResult = -int.Parse( pLogData.point );

			// The label is centred with no crystal by default; only a cost above zero shifts it 18
			// units right and shows the crystal, so a cost of 0 shows a plain label.
			m_pRecoveryLabel.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
			m_pRecoveryCrystal.SetActive( false );

			if( m_pLogData.recoverycost > 0 )
			{
				m_pRecoveryLabel.transform.localPosition = new Vector3( 18.0f, 0.0f, 0.0f );
				m_pRecoveryCrystal.SetActive( true );
			}
		}

		// 攻撃モード
		else if( eMode == ModeSelect.Offense )
		{
			// In attack mode the Recovery sprite and label are hidden and only Replay is made
			// clickable.
			recoveryBtnSpr.enabled   = false;
			recoveryLabelComponent.enabled = false;

			replayBtnSpr.spriteName = "btn_0112"; // リプレイ

			m_pReplayBtn.collider.enabled = true;

			// 攻撃成功時のポイント
			iPointResult   = int.Parse( pLogData.point );
			
			m_pRecoveryCrystal.SetActive( false );

		}

		//結果
		int iPercent = int.Parse( pLogData.percent );
		// All four result sprites are hidden first, so only the one picked below stays visible
		// when the row is reused.
		transform.FindChild( "Result/Sprite/Perfect" ).GetComponent<UISprite>().enabled = false;
		transform.FindChild( "Result/Sprite/Victory" ).GetComponent<UISprite>().enabled = false;
		transform.FindChild( "Result/Sprite/Lose" ).GetComponent<UISprite>().enabled = false;
		transform.FindChild( "Result/Sprite/Rematch" ).GetComponent<UISprite>().enabled = false;


		if( eMode == ModeSelect.Offense )
		{
			if( pLogData.result != "2" )
			{
				// Any result other than "2" counts as a win, and 100% or more is Perfect: percent
				// 100 gives Perfect and 85 gives Victory.
				if( iPercent >= 100 )
				{
					transform.FindChild( "Result/Sprite/Perfect" ).GetComponent<UISprite>().enabled = true;
					m_eResultMode = ResultMode.Prefect;					
				}
				else
				{
					transform.FindChild( "Result/Sprite/Victory" ).GetComponent<UISprite>().enabled = true;
					m_eResultMode = ResultMode.Win;
				}
			}
			else
			{
				transform.FindChild( "Result/Sprite/Lose" ).GetComponent<UISprite>().enabled = true;
				m_eResultMode = ResultMode.Lose;
			}
			
			// 復讐バトルかどうか
			if( pLogData.rematchflg != "0" ) // rematchflgが０以外が復讐なので
			{
				transform.FindChild( "Result/Sprite/Rematch" ).GetComponent<UISprite>().enabled = true;			
			}
		}
		else
		{
			// In defense the result "2" is read the other way round: it shows Victory and is
			// stored as Prefect.
			if( pLogData.result != "2" )
			{
				transform.FindChild( "Result/Sprite/Lose" ).GetComponent<UISprite>().enabled = true;
				m_eResultMode = ResultMode.Lose;
			}
			else
			{
				transform.FindChild( "Result/Sprite/Victory" ).GetComponent<UISprite>().enabled = true;
				m_eResultMode = ResultMode.Prefect; // 防衛ではここがPrefect
			}
		}

		UILabel conqValue       = transform.FindChild( "Result/ConquestValue" ).GetComponent<UILabel>();
		conqValue.text       	= iPercent.ToString() + "%";

		UILabel heroLevel      	= transform.FindChild( "Result/HeroLevel/Label" ).GetComponent<UILabel>();
		heroLevel.text       	= iPointResult.ToString();


		// 日時変換
		// yyyy-MM-dd HH:mm:ss  
		// yyyy/MM/dd HH:mm:ssの形式で出てくる
		long nData;
		DateTime tBatleData;
		// An integer string is read as DateTime binary form, and anything else goes to
		// DateTime.Parse. Input that fits neither form throws.
		if( long.TryParse( pLogData.battledate, out nData ) )
		{
			tBatleData = DateTime.FromBinary( long.Parse( pLogData.battledate ) );
		}
		else
		{
			tBatleData = DateTime.Parse( pLogData.battledate );
		}

		// Elapsed time since the battle, formatted as a relative time label.
		TimeSpan span = GlobalVariable.Instance.GetNowTime().Subtract( tBatleData );

		UILabel battleDate     	= transform.FindChild( "BattleTime" ).GetComponent<UILabel>();
		battleDate.text        	= GlobalVariable.Instance.GetTimeStr( span, true, true, false, false, false );


		// 名前
		UILabel  nameText      = transform.FindChild( "NamePlate/Name" ).GetComponent<UILabel>();
		nameText.text          = GlobalVariable.Instance.ConvertBase64ToString( pLogData.name );

		UILabel  levelText      = transform.FindChild( "NamePlate/Level" ).GetComponent<UILabel>();
		// The displayed level is the stored level plus one, so lv "4" shows as 5.
		levelText.text          = (int.Parse(pLogData.lv)+1).ToString();


		// 領主レベル
		m_iHeroLevel = int.Parse( pLogData.deffpoint );

		UILabel heroLv  = transform.FindChild( "HeroLevel/Label" ).GetComponent<UILabel>();
		heroLv.text     = m_iHeroLevel.ToString();


		// 所持数
		m_iGoldValue        = int.Parse( pLogData.gold.ToString() );

		UILabel  goldValue  = transform.FindChild( "PlayerInfoWindow/Gold/Label" ).GetComponent<UILabel>();
		goldValue.text		= GlobalVariable.Instance.NumberSpacing( m_iGoldValue, true );
		
		m_iManaValue        = int.Parse( pLogData.mana.ToString() );
		
		UILabel  manaValue  = transform.FindChild( "PlayerInfoWindow/Mana/Label" ).GetComponent<UILabel>();

		manaValue.text		= GlobalVariable.Instance.NumberSpacing( m_iManaValue, true );
		
		m_iResourceValue    = int.Parse( pLogData.resource.ToString() );
		
		UILabel  resValue   = transform.FindChild( "PlayerInfoWindow/Resource/Label" ).GetComponent<UILabel>();

		resValue.text		= GlobalVariable.Instance.NumberSpacing( m_iResourceValue, true );

		// ユニットリスト

		if( pLogData.unitdata != null )
		{
			UIGrid grid	= transform.FindChild( "ScrollOffset/ScrollPanel/Grid" ).GetComponent<UIGrid>();
			List<SendUnitInfo> unitData = JsonMapper.ToObject<List<SendUnitInfo>>( pLogData.unitdata );
						
			//gridの基準が中央なのでレイアウトを変えられてしまいます。そのため回避しています
			for( i = 1; i < m_pUnitList.Count; i++ )
			{
				UnityEngine.Object.Destroy( m_pUnitList[i] );
			}
			m_pUnitList.Clear();
			
			m_pUnitListBaseObject.SetActive( false );
			
			for( i = 0; i < unitData.Count; i++ )
			{
				GameObject obj;
				if( i == 0 ) // はじめだけはベースオブジェクトを使用
				{
					obj = m_pUnitListBaseObject;
				}
				else // 二回目からはコピーして追加
				{
					obj = (GameObject)UnityEngine.Object.Instantiate( m_pUnitListBaseObject );
				}
				
				obj.SetActive( true );
				obj.transform.parent = grid.transform;
				// Position is reset because the grid arranges children once repositionNow is set
				// after the loop.
				obj.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
				obj.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
				
				GC_Of_IconItem script = obj.GetComponent<GC_Of_IconItem>();
				script.Initialize( // 初期化データ類
				                  i,
				                  (CharacterType)unitData[i].type,
				                  unitData[i].level,
				                  unitData[i].num,
				                  false,
				                  unitData[i].rental );
				
				m_pUnitList.Add( obj );
			}
			
			grid.repositionNow = true;
		}
	}
	
	//--- ボタン押下.
	/// <summary>
	/// ボタンを押した時のコールバック
	/// </summary>
	//-----------------------------------------------------
	public void InuOnButtonClick( GameObject obj )
	{
		// チュートリアル中だったら何もしない
		if( TutorialManager.Instance.IsProcess() )
		{
			// Presses are ignored during the tutorial, so no flag or close request is set.
			return;
		}

		if( obj == m_pRecoveryBtn )
		{
			m_bRecoveryFlag = true;
			m_bReplayFlag = false;

			m_bClose = true;
			
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
		}
		else if( obj == m_pReplayBtn )
		{
			m_bRecoveryFlag = false;
			m_bReplayFlag = true;
			
			m_bClose = true;
			
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
		}
		else if( obj == m_pInfoBtn )
		{
			// The info press leaves the Recovery and Replay flags unchanged.
			m_bInfo = true;
			
			m_bClose = true;

			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
		}
	}
	
	
	//--- 閉じている.
	public bool IsClose()
	{
		return m_bClose;
	}
	public bool IsRecoveryFlag()
	{
		return m_bRecoveryFlag;
	}
	public bool IsReplayFlag()
	{
		return m_bReplayFlag;
	}
	public bool IsInfoFlag()
	{
		return m_bInfo;
	}
	public string GetReplaySeqID()
	{
		return m_strReplaySeqID;
	}
	public string GetPID()
	{
		return m_strPid;
	}
	public int GetHeroLevel()
	{
		return m_iHeroLevel;
	}
	public int GetGoldValue()
	{
		return m_iGoldValue;
	}
	public int GetManaValue()
	{
		return m_iManaValue;
	}
	public int GetResourceValue()
	{
		return m_iResourceValue;
	}

	public ResultMode GetResultMode()
	{
		return m_eResultMode;
	}

	public BattleLogData GetLogData()
	{
		return m_pLogData;
	}

	/// <summary>
	/// Reads from the stored log data, so it is only valid after Initialize.
	/// </summary>
	public int GetRecoveryCost()
	{
		return m_pLogData.recoverycost;
	}

	/// <summary>
	/// Assigned in Awake and used in Initialize to place the Recovery label and toggle the crystal
	/// icon.
	/// </summary>
	private GameObject m_pRecoveryLabel;
	private GameObject m_pRecoveryCrystal;
}
