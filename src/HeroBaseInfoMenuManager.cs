/*
 * Runs an info window for a hero-base facility in one of two modes chosen in Initialize. The
 * information mode shows the assigned hero, its rental figures and the HP bonuses from blocks and
 * height. The upgrade mode shows the next level's HP gain, its costs, the fortress level it needs,
 * and the characters it unlocks. Awake caches child objects and fills fixed labels, so it must run
 * before Initialize, which also rebuilds a preview model and clears the click flags. Button clicks
 * only set flags, which the caller reads through IsClose, IsUpgrade and the like and clears with
 * Reset.
 */
using UnityEngine;

public class HeroBaseInfoMenuManager : MonoBehaviour
{
	TutorialManager m_pTutorial;			// チュートリアルマネージャ

	// 共通
	private UILabel m_pTitleLabel;			// タイトルラベル
	private GameObject m_pCloseBtnObj;		// とじるボタン
	private GameObject m_pInfomationObj;	// 情報を表示するオブジェクト
	private GameObject m_pUpgradeObj;		// 施設を強化を表示するオブジェクト
	private GameObject m_pUpgradeInfoObj;	// 強化施設詳細情報のオブジェクト
	private GameObject m_pHeroMesObj;		// 施設メッセージオブジェクト
	private GameObject m_pCorrection;		// 補正値
	// 施設強化中画面
	private GameObject[] m_pUpgradeBtnObj;		// 強化ボタン
	private GameObject[] m_pUpgradeBtnDisObj;       // 強化ボタン
	private GameObject m_pActiveUpgradeBtn;		// 現在アクティブになってる強化ボタン
	private GameObject m_pActiveUpgradeDisBtn;	// 現在アクティブになってる強化ボタン
	// 基本情報
	private HeroBaseInfoMenuItem m_pGetPointItem;	// 1日に取得できるリソースの量
	private HeroBaseInfoMenuItem m_pRentalCntItem;	// レンタルできますね...

	private GameObject m_pModelObject;				// モデルオブジェクト
	private FacilityItem m_pFacilityItem;			// 施設アイテムクラス
	private FacilityLevelInfo m_pFacilityLevelInfo;	// 施設レベル情報
	private FacilityLevelItem m_pFacilityLevelItem;	// 施設レベルアイテム

	// 強化後
	private FacilityLevelItem m_pFacilityNextLevelItem;	// 施設レベルアイテム

	// フラグ関係
	private FacilityType m_eFacilityType;	// 施設の種類
	private bool m_bClose;			// 閉じるボタンが押された
	/// <summary>
	/// While true, IsUpgrade and IsUpgradeDis report false whatever their own flags hold.
	/// </summary>
	private bool m_bCloseBtn;		// バックが押されたフラグ
	private bool m_bUpgrade;		// 強化されたフラグ
	private bool m_dUpgradeDis;		// ディスアクティブな強化ボタンを押した
	private bool m_bCrystal;		// クリスタル不足フラグ
	/// <summary>
	/// Set by either upgrade button when the map editor reports no free worker; in that case the
	/// upgrade flags stay unchanged.
	/// </summary>
	private bool m_bWorker;		// クリスタル不足フラグ
	
	private CharacterType m_eCharacterType;			// 設定されているキャラクタータイプ

	private HeroInfoMenuType m_eModeType;	// 表示モード

	// 施設強化用
	private int[] m_iUpgradeCostValue;						// 強化コスト
	private AssetCostKind[] m_eUpgradeCostType;					// 強化コストの種類

	private MapEditorProc m_pMapEditor;		// マップエディタのポインタ
	
	/// <summary>
	/// Number of unlock entries in the grid; the first entry is always the reused template item,
	/// the rest are clones.
	/// </summary>
	int m_iUnlockListNum;
	GameObject m_pUnlockListObj;
	GameObject m_pUnlockBaseItem;

	// Use this for initialization
	private void Awake()
	{
		m_pTutorial = TutorialManager.Instance;	// チュートリアルマネージャ

		// 共通で使うコンポーネントを取得
		m_pTitleLabel =	transform.FindChild( "Window/Title" ).GetComponent<UILabel>();
		m_pCloseBtnObj = transform.FindChild("Window/CloseBtn").gameObject;
		m_pInfomationObj = transform.FindChild("HeroInfo").gameObject;
		m_pUpgradeObj = transform.FindChild("Upgrade").gameObject;

		m_pUpgradeInfoObj = transform.FindChild("AttackInfo/Upgrade").gameObject;
		m_pHeroMesObj = transform.FindChild("HeroMessage").gameObject;
		m_pCorrection = transform.FindChild("Window/Correction").gameObject;
		m_pCorrection.transform.FindChild("Title").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.ADV_HP_BONUS_LABEL );
		m_pCorrection.transform.FindChild("BlockLabel").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.ADV_BLOCK_LABEL );
		m_pCorrection.transform.FindChild("HeightLabel").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.ADV_HEIGHT_LABEL );

		// 強化の設定
		m_pUpgradeBtnObj = new GameObject[3];
		m_pUpgradeBtnDisObj = new GameObject[3];
		// Buttons are found as "UpgradeBtn00" to "UpgradeBtn02" (and the "UpgradeDisable"
		// versions), later picked by cost count minus one.
		for(int i = 0; i < 3 ; i++)
		{
			m_pUpgradeBtnObj[i] = m_pUpgradeObj.transform.FindChild( "UpgradeBtn"+ (i).ToString("d2") ).gameObject;
			m_pUpgradeBtnDisObj[i] = m_pUpgradeObj.transform.FindChild( "UpgradeDisable"+ (i).ToString("d2") ).gameObject;
		}
		
		m_pUnlockListObj = transform.FindChild("Upgrade/NextList").gameObject;
		m_pUnlockBaseItem = m_pUnlockListObj.transform.FindChild("Grid/item").gameObject;
		// The template stays hidden until _SetUnlockList places it as the first unlock entry.
		m_pUnlockBaseItem.SetActive( false );

		transform.FindChild("AttackInfo/Endurance/Title").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.ADV_HP );

		m_pUpgradeObj.transform.FindChild("UpgradingMessage/Message1").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.FCT_HERO_BASE_DESC );
		transform.FindChild("HeroMessage/Message1").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.FCT_HERO_BASE_DESC );
		transform.FindChild("HeroMessage/Message2").gameObject.SetActive( false );
		transform.FindChild("HeroInfo/RentalInfo/GetPoint/Title").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.FCT_HERO_BASE_RESOURCE_NUM );
		transform.FindChild("HeroInfo/RentalInfo/RentalCnt/Title").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.FCT_HEROBASE_RENTAL_NUM );
		transform.FindChild("HeroInfo/SetHero/Text").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.ADV_SET_NOW );
	}

	// 初期化
	public void Initialize(HeroBaseClass pHeroBaseClass, HeroInfoMenuType eModeType,MapEditorProc pMapEditor = null)
	{
		// Level for the preview model: the current level in information mode and the next level in
		// upgrade mode; it stays 0 in any other mode.
		int iLevel = 0;
		// Never changed here, so the model always sits at local Y 0.
		float fOfsetY = 0.0f;

		// 各パラメータを初期化
		m_eModeType = eModeType;
		m_eCharacterType = CharacterType.CHR_NONE;
		m_eFacilityType = pHeroBaseClass.GetFacilityType();

		m_pMapEditor = pMapEditor;

		// With no hero assigned, the character type stays CHR_NONE, so the information mode shows
		// zeros and hides the set-hero caption.
		if( pHeroBaseClass.GetHeroType() != CharacterType.CHR_NONE )
		{
			m_eCharacterType = pHeroBaseClass.GetHeroType();
		}

		// 表示に必要なデータを取得
		int iLv = pHeroBaseClass.GetLevel();
		m_pFacilityItem = FacilityItemManager.Instance.GetItem( m_eFacilityType );
		m_pFacilityLevelInfo = FacilityItemManager.Instance.GetLevelInfo( m_pFacilityItem.GetItemID() );
		m_pFacilityLevelItem = m_pFacilityLevelInfo.GetItem( iLv );

		if (m_pFacilityItem == null) {
			return;
		}

		// 攻撃力情報メニュー
		GameObject pAttackObj = transform.FindChild("AttackInfo").gameObject;
		HeroBaseInfoMenuItem pAttackItem;
		pAttackItem = pAttackObj.transform.FindChild("Endurance").GetComponent<HeroBaseInfoMenuItem>();
		// The base HP is shown first and replaced below by HP plus the bonus only when the summed
		// bonus is positive.
		pAttackItem.SetValue(m_pFacilityLevelItem.GetHP());

		int iMax = MapManager.Instance.GetFacilityDataCount();
		FacilityBaseClass pBaseClass;
        FacilityType eType;
		int addHP = 0;
		// Sums the HP bonus from every decoration on the map whose effect is active and whose
		// first effect is HitPoint.
		for( int j = 0; j < iMax; j++)
		{
			pBaseClass = MapManager.Instance.GetFacilityData(j);
            if (pBaseClass == null)
                continue;
            eType = pBaseClass.GetFacilityType();

            //情緒施設以外はスルー | オブジェクトの建築時も対象外
            switch (eType)
            {
                case FacilityType.DecoBonfire:
                    break;
                case FacilityType.DecoCactus:
                    break;
                case FacilityType.DecoFlowerbed:
                    break;
                case FacilityType.DecoFountain:
                    break;
                case FacilityType.DecoPlanting:
                    break;
                case FacilityType.DecoWindmill:
                    break;
                default: continue;
            }
            if (eType == FacilityType.SpecialDeco_00 || eType == FacilityType.SpecialDeco_01)
                continue;
            if (!pBaseClass.IsDecoEffect()) continue;
			DecoEffectItem pEffectLevelItem;
			DecoEffectInfo pEffectInfo = FacilityItemManager.Instance.GetDecoEffectInfo( pBaseClass.GetFacilityType() );
			pEffectLevelItem = pEffectInfo.GetLevelItem( pBaseClass.GetLevel() );
			// Only the first entry of the effect type list is checked, so a decoration whose
			// HitPoint effect is not first adds nothing.
			if(pEffectLevelItem != null && pEffectLevelItem.GetEffectType()[0] == DecoEffectType.HitPoint)
			{
				int iBonus = pHeroBaseClass.getBonusHP( pEffectLevelItem );
				addHP += iBonus;
			}
		}
		if( addHP > 0 )
		{
			pAttackItem.SetValueWithBonus(m_pFacilityLevelItem.GetHP(), addHP);
		}
		// Hidden by default; only the information mode turns it back on through _OnBlockHpBonus.
		m_pCorrection.SetActive( false );

		// 施設詳細情報
		if( m_eModeType == HeroInfoMenuType.INFOMATION )
		{
			int iHeroLevel = 0;	// 稼働中のキャラのレベル
			int iActiveHeroNum = 0;	// 稼働中のキャラの枠
			int iActiveHeroMoneyVal = 0;	// 稼働中のキャラの報酬値

			bool bHero = false;
			
			// キャラ関係のUIを表示
			m_pInfomationObj.SetActive( true );
			m_pUpgradeObj.SetActive( false );
			m_pUpgradeInfoObj.SetActive( false );
			m_pHeroMesObj.SetActive( true );

			if( m_eCharacterType != CharacterType.CHR_NONE )
			{
				HeroInfo pHeroInfo = GlobalVariable.Instance.GetHeroData( m_eCharacterType );
				iHeroLevel = CharacterManager.Instance.GetUnitLevel( m_eCharacterType );	// レベルを

				iActiveHeroMoneyVal = GlobalVariable.Instance.GetHeroRentalCount(m_eCharacterType);
				
				HeroLevelDataInfo heroLevelInfo = CharacterManager.Instance.GetHeroLevelInfo( m_eCharacterType );
				// The rental money goes into the "GetPoint" row and the rental count into the
				// "RentalCnt" row below.
				iActiveHeroNum = heroLevelInfo.GetHeroLevelItem(iHeroLevel).GetRentalMoney();
				
				bHero = true;
			}

			// タイトルを編集
			m_pTitleLabel.text = m_pFacilityItem.GetName() + " (" + MessageManager.Instance.GetText(Msg.IFO_LEVEL_NAME) +(iLv+1)+ ")";

			iLevel = pHeroBaseClass.GetLevel();
			
			// アローテキストオフ
			transform.FindChild("Window/ArrowText").GetComponent<UILabel>().text = string.Empty;
			transform.FindChild("Window/Text").GetComponent<UILabel>().text = string.Empty;
			
			GameObject pBaseInfoObj = transform.FindChild("HeroInfo/RentalInfo").gameObject;
			HeroBaseInfoMenuItem pBaseInfoItem = pBaseInfoObj.transform.FindChild("GetPoint").GetComponent<HeroBaseInfoMenuItem>();
			pBaseInfoItem.SetValue( iActiveHeroNum );
			pBaseInfoItem = pBaseInfoObj.transform.FindChild("RentalCnt").GetComponent<HeroBaseInfoMenuItem>();
			pBaseInfoItem.SetValue( iActiveHeroMoneyVal );
			
			GameObject pHeroObj = transform.FindChild("HeroInfo/SetHero").gameObject;
			UITexture pTexture = pHeroObj.transform.FindChild("Image").GetComponent<UITexture>();
			// With no hero, the icon is still loaded for CHR_NONE at level 0.
			string fileName = CharacterManager.Instance.CreateIconFileName( m_eCharacterType, iHeroLevel );
			pTexture.mainTexture = (Texture2D)Instantiate( Resources.Load("design/UI/CharaIcon/" + fileName) );
			
			pHeroObj.transform.FindChild("Level").GetComponent<UILabel>().text = (iHeroLevel+1).ToString();
			pHeroObj = pHeroObj.transform.FindChild("Text").gameObject;
			pHeroObj.SetActive( bHero );
			
			_OnBlockHpBonus( pHeroBaseClass );
		}
		// 施設強化情報
		else if( m_eModeType == HeroInfoMenuType.UPGRADE )
		{
			// アップグレード関係のUIを表示
			m_pInfomationObj.SetActive( false );
			m_pUpgradeObj.SetActive( true );
			m_pUpgradeInfoObj.SetActive( true );
			m_pHeroMesObj.SetActive( false );

			// タイトルを編集
			m_pTitleLabel.text = m_pFacilityItem.GetName()+" (" + MessageManager.Instance.GetText(Msg.IFO_LEVEL_NAME)+(iLv+1);
			UILabel pLabel;
			
			// キャプションのxのサイズ
			float fTitleX = transform.FindChild("Window/Title").gameObject.transform.localPosition.x;
			float fSize = m_pTitleLabel.width/2.0f;

			float fInitX = fTitleX + fSize;

			// レベル
			iLevel = pHeroBaseClass.GetLevel()+1;
			
			// 矢印の表示
			transform.FindChild("Window/ArrowText").gameObject.SetActive(true);
			transform.FindChild("Window/ArrowText").GetComponent<UILabel>().text = "→";
			Vector3 pos = transform.FindChild("Window/ArrowText").gameObject.transform.localPosition;
			pos.x = fInitX+5;
			transform.FindChild("Window/ArrowText").gameObject.transform.localPosition = pos;
			
			// レベルの書き換え
			transform.FindChild("Window/Text").GetComponent<UILabel>().text = (iLv+2).ToString()+")";
			pos = transform.FindChild("Window/Text").gameObject.transform.localPosition;
			pos.x = fInitX+5+32+5;
			transform.FindChild("Window/Text").gameObject.transform.localPosition = pos;
			
			// 情報を更新
			m_pFacilityNextLevelItem = m_pFacilityLevelInfo.GetItem( iLv+1 );
			
			// 枠
			pAttackItem = m_pUpgradeInfoObj.transform.FindChild("Endurance").GetComponent<HeroBaseInfoMenuItem>();
			// Shows the HP gain rather than the new total: 500 rising to 650 shows 150.
			pAttackItem.SetValue(m_pFacilityNextLevelItem.GetHP()-m_pFacilityLevelItem.GetHP());
			
			// ボタンを非表示に設定
			for(int i = 0; i < 3 ; i++)
			{
				m_pUpgradeBtnObj[i].SetActive(false);
				m_pUpgradeBtnDisObj[i].SetActive(false);
			}
			// 4種類のコスト判定
			m_pActiveUpgradeBtn = m_pUpgradeBtnObj[m_pFacilityNextLevelItem.GetCostCount()-1];
			m_pActiveUpgradeDisBtn = m_pUpgradeBtnDisObj[m_pFacilityNextLevelItem.GetCostCount()-1];
			
			// Without complete data, no button, cost or unlock list is shown; only the upgrade
			// time below is filled.
			if( pHeroBaseClass.IsCompleteData() )
			{
				int iCost,iNeedLv;
				Color fColor;
				GameObject pObject;
				
				// The fortress level is stored 0-based, hence the +1 before it is compared with
				// the required level.
				FacilityBaseClass pFortalece = MapManager.Instance.GetFacilityData(FacilityType.Fortress);

				// コストを初期化
				m_iUpgradeCostValue = new int[m_pFacilityNextLevelItem.GetCostKind().Length];
				m_iUpgradeCostValue[0] = 0;
				m_iUpgradeCostValue[1] = 0;
				m_iUpgradeCostValue[2] = 0;
				m_eUpgradeCostType = new AssetCostKind[m_pFacilityNextLevelItem.GetCostKind().Length];
				m_eUpgradeCostType[0] = AssetCostKind.None;
				m_eUpgradeCostType[1] = AssetCostKind.None;
				m_eUpgradeCostType[2] = AssetCostKind.None;

				iNeedLv =m_pFacilityNextLevelItem.GetNeedLevel();
				fColor = new Color(255, 255, 255);
	
				transform.FindChild("Upgrade/UpgradeInfo/BarBlue").gameObject.SetActive(true);
				transform.FindChild("Upgrade/UpgradeInfo/BarRed").gameObject.SetActive(false);
				pLabel = transform.FindChild("Upgrade/UpgradeInfo/Label").GetComponent<UILabel>();
				pLabel.text = MessageManager.Instance.GetText(Msg.FCT_UPGRADE_INFO_00);
				
				// クリスタルが足りたらアクティブなボタンを代入
				if( _IsCostCheck(m_pFacilityNextLevelItem) && iNeedLv <= pFortalece.GetLevel()+1)
				{
					pObject = m_pActiveUpgradeBtn;
				}
				else
				{
					
					pObject = m_pActiveUpgradeDisBtn;
					
					// The disabled button's click component is turned on so that a press still
					// reaches the handler and raises the disabled-upgrade flag.
					UIButtonMessage pButton = m_pActiveUpgradeDisBtn.GetComponent<UIButtonMessage>();
					pButton.enabled = true;
					
					for(int i = 0; i < m_pFacilityNextLevelItem.GetCostKind().Length ; i++)
					{
						iCost = m_pFacilityNextLevelItem.GetCostNum()[i];
						AssetCostKind kind = m_pFacilityNextLevelItem.GetCostKind()[i];
						
						if(kind != AssetCostKind.None)
						{
							// A lacking slot records its full cost and kind for
							// GetUpgradeCostvalue and GetUpgradeCostType.
							if( !GlobalVariable.Instance.IsSufficientAssetCost(kind,iCost) )
							{
								m_iUpgradeCostValue[i] = iCost;
								m_eUpgradeCostType[i] = kind;
								
								// The colour is shared, so one lacking cost turns every cost
								// number red.
								fColor = new Color(255,0,0);
							}
						}
					}
					
					///////////////////////////////////////
					// 本部レベルが足りてない場合の処理
					if( pFortalece.GetLevel()+1 < iNeedLv)
					{
						transform.FindChild("Upgrade/UpgradeInfo/BarBlue").gameObject.SetActive(false);
						transform.FindChild("Upgrade/UpgradeInfo/BarRed").gameObject.SetActive(true);
						
						pLabel.text = MessageManager.Instance.GetText(Msg.FCT_UPGRADE_INFO_01, iNeedLv.ToString() );
						pButton.enabled = false;
					}
					///////////////////////////////
				}
				pObject.SetActive(true);
				
				// Costs whose kind is not None are packed into consecutive "ItemNN" slots: kinds
				// [A, None, B] fill Item00 and Item01.
				int index = 0;
				for(int i = 0; i < m_pFacilityNextLevelItem.GetCostKind().Length ; i++)
				{
					int iNum = m_pFacilityNextLevelItem.GetCostNum()[i];
					AssetCostKind kind = m_pFacilityNextLevelItem.GetCostKind()[i];
					
					if(kind != AssetCostKind.None)
					{
						pObject.transform.FindChild("Item"+(index).ToString("d2")+"/Num").GetComponent<UILabel>().text = GlobalVariable.Instance.NumberSpacing( iNum, true );
						pObject.transform.FindChild("Item"+(index).ToString("d2")+"/Num").GetComponent<UILabel>().color = fColor;
						// Kind values 0 to 4, except None, are treated as the icon children; each
						// is hidden, and then only the icon matching this slot's kind is shown.
						for(int loop = 0 ; loop < 5 ; loop++)
						{
							AssetCostKind airKind = (AssetCostKind)loop;
							if(airKind != AssetCostKind.None)
							{
								pObject.transform.FindChild("Item"+(index).ToString("d2")+"/"+airKind.ToString()).gameObject.SetActive(false);
								if( (int)kind == loop)
								{
									pObject.transform.FindChild("Item"+(index).ToString("d2")+"/"+kind.ToString()).gameObject.SetActive(true);
								}
							}
						}
						index++;
					}
				}

				_SetUnlockList( pHeroBaseClass );
			}
			
			pLabel = m_pUpgradeObj.transform.FindChild("Time/Title").GetComponent<UILabel>();
			pLabel.text = MessageManager.Instance.GetText(Msg.IFO_UPGRADE_TIME_TITLE);
			pLabel = m_pUpgradeObj.transform.FindChild("Time/Num").GetComponent<UILabel>();
			// The upgrade time comes from the next level's item and is shown whether or not the
			// data is complete.
			pLabel.text = GlobalVariable.Instance.GetTimeStr( m_pFacilityNextLevelItem.GetTimeSpan(), true, false, false, false, false );	} 

		// 以前のモデルデータを削除
		if( m_pModelObject != null ) 
		{
			Destroy( m_pModelObject );
		}
			
		// モデルを生成
		m_pModelObject = MapManager.Instance.CreateFacility(0, 0, m_eFacilityType, iLevel, true, false);
	
		m_pModelObject.name = "InfoMenu";

		// ポジションなどを調整
		m_pModelObject.transform.parent = transform.FindChild("FactoryBase").gameObject.transform;
		m_pModelObject.transform.localPosition = new Vector3(0, fOfsetY, 0);
		m_pModelObject.transform.localScale = new Vector3(1, 1, 1);
	
		// 施設クラスを初期化
		m_pModelObject.GetComponent<FacilityBaseClass>().InitInfomationMode();
	
		// アクティブに設定
		m_pModelObject.SetActive(true);

		// フラグを初期化
		m_bClose = false;
		m_bCloseBtn = false;
		m_bUpgrade = false;
		m_bCrystal = false;
		m_dUpgradeDis = false;
		m_bWorker = false;
	}

	/// <summary>
	/// Returns false at the first slot whose kind is not None and cannot be paid. All-None or empty
	/// tables return true.
	/// </summary>
	private bool _IsCostCheck(FacilityLevelItem pItem)
	{
		// コストを判定
		int[] pCostTable = pItem.GetCostNum();
		AssetCostKind[] pKindTable = pItem.GetCostKind();

		for(int i = 0; i < pKindTable.Length ; i++)
		{
			if(pKindTable[i]!=AssetCostKind.None)
			{
				if( !GlobalVariable.Instance.IsSufficientAssetCost(pKindTable[i], pCostTable[i]) )
				{
					return false;
				}
			}
		}
		return true;
	}

    private void _SetUnlockList(HeroBaseClass pBase)
    {
        //ガードの参照名をCharaTypeから引っ張ってくる
        int iKindCnt = GlobalVariable.Instance.GetHeroDataNum();	// キャラクターの種類の数を習得
        string fileName;
        Texture2D pTexture;
        int nowBaseLevel = pBase.GetLevel();
        UIGrid grid;
        // Starts at 1 because entry 000 is the reused template, which is hidden below instead of
        // destroyed; clones item001 onward are destroyed.
        for (int i = 1; i < m_iUnlockListNum; i++)
        {
            GameObject pInstanceObj = m_pUnlockListObj.transform.FindChild("Grid/item" + i.ToString("d3")).gameObject;
            GameObject.Destroy(pInstanceObj);
        }
        m_iUnlockListNum = 0;
        m_pUnlockBaseItem.SetActive(false);
        grid = m_pUnlockListObj.transform.FindChild("Grid").GetComponent<UIGrid>();
        for (int i = 0; i < iKindCnt; i++)
        {
            HeroInfo pHeroInfo = GlobalVariable.Instance.GetHeroData(i);
            if (pHeroInfo == null)
                continue;
            CharacterType eType = pHeroInfo.GetCharacterType();
            HeroLevelDataInfo pHeroLevelDataInfo = CharacterManager.Instance.GetHeroLevelInfo(eType);
            // The two checks keep only characters whose base rank is exactly the stored level + 2.
            // For stored level 2, rank 4 passes, while ranks 3 and 5 are skipped.
            if (pHeroLevelDataInfo.GetBaseRank() <= nowBaseLevel+1)
                continue;
            if (pHeroLevelDataInfo.GetBaseRank() > nowBaseLevel + 2)
                continue;

            GameObject baseButton;
            // The first match reuses the template and later matches clone it, so names run
            // item000, item001, and so on.
            if (m_iUnlockListNum == 0)
            {
                baseButton = m_pUnlockBaseItem;
            }
            else
            {
            baseButton = (GameObject)Instantiate(m_pUnlockBaseItem);
            }
            baseButton.SetActive(true);
            baseButton.name = "item" + (m_iUnlockListNum).ToString("d3");
            baseButton.transform.parent = grid.transform;
            baseButton.transform.localScale = new Vector3(1, 1, 1);
            baseButton.transform.localPosition = new Vector3(0, 0, 0);

            fileName = CharacterManager.Instance.CreateIconFileName(eType, 0);
            pTexture = (Texture2D)Resources.Load("design/UI/CharaIcon/" + fileName);
            baseButton.transform.FindChild("image").GetComponent<UITexture>().mainTexture = pTexture;
            baseButton.transform.FindChild("Label").GetComponent<UILabel>().text = "NEXT";
            m_iUnlockListNum++;
        }
	
        UIScrollView scrollView = m_pUnlockListObj.GetComponent<UIScrollView>();
        // With fewer than three entries, scrolling is off and the grid is centred; from three
        // entries on, scrolling is on and the grid is anchored top-left.
        if (m_iUnlockListNum < 3)
        {
            scrollView.enabled = false;
        }
        else {
            scrollView.enabled = true;
        }
        grid.pivot = UIWidget.Pivot.Center;
        if (3 <= m_iUnlockListNum)
        {
        grid.pivot = UIWidget.Pivot.TopLeft;
        }
        // Asks the UIGrid to lay out its children again after entries were added or removed.
        grid.repositionNow = true;
    }

	/// <summary>
	/// Sums two bonuses over each column the facility covers. The block bonus is the level HP of
	/// every block on the same row that overlaps that column. The height bonus is max HP /100 × 5 ×
	/// (row+1) per column.
	/// </summary>
	void _OnBlockHpBonus( FacilityBaseClass pBaseClass )
	{
		int i, xpos, numBlock;
		int hpDoor = 0;
		int hpFloor = 0;
		numBlock = pBaseClass.GetBlockSize();
		FacilityBlockPos pos = pBaseClass.GetBlockPos();
		// A block spanning several of the facility's columns is added once per overlapped column.
		for( i = 0; i < numBlock; i++ )
		{
			xpos = pos.x + i;
			{
				FacilityBaseClass pTargetFacility;
				int iFacilityCount = MapManager.Instance.GetBlockDataCount();
				for( int j = 0; j < iFacilityCount; j++ )
				{
					pTargetFacility = MapManager.Instance.GetBlockData(j);
					if( pTargetFacility.GetBlockPos().y != pos.y ) continue;
					//施設の左右の幅の間にいるか調査
					if( pTargetFacility.GetBlockPos().x <= xpos )
					{
						if( xpos < (pTargetFacility.GetBlockPos().x + pTargetFacility.GetBlockSize()) )//something in this block
						{
							FacilityItem pFacilityItem = FacilityItemManager.Instance.GetItem( pTargetFacility.GetBlockType() );
							FacilityLevelInfo pFacilityLevelInfo = FacilityItemManager.Instance.GetLevelInfo( pFacilityItem.GetItemID() );
							FacilityLevelItem pFacilityLevelItem = pFacilityLevelInfo.GetItem( pTargetFacility.GetLevel() );
							hpDoor += pFacilityLevelItem.GetHP();
						}
					}
				}
				// Integer division truncates first. For max HP 1000 on row 1, each column adds 10
				// × 10 = 100, so two columns give +200. A max HP of 199 gives 1 × 10 per column.
				hpFloor += pBaseClass.GetMaxHitPoint()/100*(5*(pos.y+1));
			}
		}
		m_pCorrection.SetActive( true );
		m_pCorrection.transform.FindChild("BlockNum").GetComponent<UILabel>().text = "+"+hpDoor.ToString();
		m_pCorrection.transform.FindChild("HeightNum").GetComponent<UILabel>().text = "+"+hpFloor.ToString();
	}

	private void Start ()
	{
	}

	private void Update ()
	{
	}

	// リセット
	public void Reset()
	{
		m_bClose = false;
		m_bCloseBtn = false;
		m_bUpgrade = false;
		m_bCrystal = false;
		m_dUpgradeDis = false;
		m_bWorker = false;
	}

	// 開放
	public void Release()
	{
		Destroy( m_pModelObject );
	}
	
	// とじる処理中かを取得
	public bool IsClose()
	{
		return m_bClose;
	}

	// 強化実行中かを取得
	public bool IsUpgrade()
	{
		// A set close flag hides a pending upgrade from the caller.
		if(m_bCloseBtn)
		{
			return false;
		}
		
		return m_bUpgrade;
	}
	// 強化実行中かを設定
	public void SetUpgrade(bool bFlag)
	{
		m_bUpgrade = bFlag; 
	}
	// 強化ディスに実行したかを取得
	public bool IsUpgradeDis()
	{
		if(m_bCloseBtn)
		{
			return false;
		}	

		return m_dUpgradeDis;
	}
	// クリスタルチャージボタンが押されたかを取得
	public bool IsCrystal()
	{
		return m_bCrystal;
	}
	public bool IsWorker()
	{
		return m_bWorker;
	}

	// 強化コストの値を取得
	public int[] GetUpgradeCostvalue()
	{
		return m_iUpgradeCostValue;
	}
	// 強化コストの種類を取得
	public AssetCostKind[] GetUpgradeCostType()
	{
		return m_eUpgradeCostType;
	}
	// 強化に必要のなコスト数を取得
	public int GetEnoughCostCount()
	{
		int iCnt = 0;
		// Counts the slots recorded as lacking. The array exists only after the upgrade mode ran
		// with complete data, so the count is meaningful only then.
		for(int i = 0; i < m_eUpgradeCostType.Length; i++)
		{
			if(m_eUpgradeCostType[i] != AssetCostKind.None)
				iCnt++;
		}
		return iCnt;
	}
	
	/**
	 * 
	 * ボタンが押されたときの処理
	 * @param obj クリックされたボタン
	 */
	public void InuOnButtonClick(GameObject obj)
	{
		// During the HERO_ITEM_BTN tutorial step, every button except the active upgrade button is
		// ignored.
		if((TutorialParam)m_pTutorial.GetNowParam() == TutorialParam.HERO_ITEM_BTN && m_pActiveUpgradeBtn != obj) { return; }
		
		if(m_pCloseBtnObj == obj) // 閉じるボタン
		{
			m_bClose = true;
			SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
		}
		else if(m_pActiveUpgradeBtn == obj) // 強化ボタン
		{
			// With no free worker, only the worker flag is raised and no sound plays.
			if(m_pMapEditor.GetFreeWorkerNum(false) <= 0 )
			{
				m_bWorker = true;
				return;
			}
			else
			{
				m_bUpgrade = true;
			}
			SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
		}
		else if(m_pActiveUpgradeDisBtn == obj) // 強化ディスボタン
		{
			// The disabled button checks workers first as well; it raises its flag without playing
			// a sound.
			if(m_pMapEditor.GetFreeWorkerNum(false) <= 0 )
			{
				m_bWorker = true;
				return;
			}

			m_dUpgradeDis = true;
		}
	}
}
