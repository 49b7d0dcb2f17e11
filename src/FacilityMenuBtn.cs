/*
 * Drives one card in a shop menu: a two-faced button whose front ("Surface") shows the title,
 * icon, cost, payout and build count, and whose back ("Back") shows the description. Awake caches
 * the child objects, and then one of the Initialize overloads or Init* methods fills the faces for
 * a facility, store product, worker pack, monument, special decoration, alchemy recipe or fixed
 * crystal/friend/recovery entry. Each of these first calls PanelDistInit to reset rotation, depths
 * and cost icons, then sets the cost and flag fields that callers read back through the getters.
 * SetCostTextColor turns the cost red when stock is short. A click on the info button sets a flag
 * that makes Update run ReturnPanel every frame, which spins both faces until they have swapped.
 */
using System;
using UnityEngine;

/// <summary>
/// ファシリティメニューボタン
/// </summary>
public class FacilityMenuBtn : ButtonBaseClass
{
	/// <summary>
	/// Update moves from Load to Wait on its first frame. Because Load is the first member, a new
	/// component starts in Load, so nothing runs until the second frame.
	/// </summary>
	private enum State
	{
		Load,
		Wait,
		End,
	}
	
	private State m_eState;
	private UITexture m_pImageSprite;
	private Texture2D m_pTexture;
	private FacilityType m_eFacilityType;		//ファシリティの種類
	private string m_itemID;
	private GameObject m_pModelObject;
	
	/// <summary>
	/// The "InfoBtn" child of the front face. InuOnButtonClick compares the clicked object against
	/// it, and some initializers hide it.
	/// </summary>
	private GameObject m_pInfoBtn;
	/// <summary>
	/// True while a flip is running. ReturnBtnClick sets it, Update calls ReturnPanel while it
	/// holds, and ReturnPanel clears it once a face reaches its end angle.
	/// </summary>
	private	bool	m_bInfoBtn;
	
	/// <summary>
	/// Whether pressing the card should act, read through IsPush. Initializers set it true, and
	/// every gray-out path sets it false through SetPush.
	/// </summary>
	bool	m_bPush;
	bool	m_bDisp;						// ボタン反転チェック用
	/// <summary>
	/// The face currently facing the viewer. ReturnPanel and _UpdatePanelPriority compare its
	/// integer value with the index into m_pDispObj, so its values must line up with the order set
	/// in Awake.
	/// </summary>
	private DispType m_eType;
	/// <summary>
	/// Index 0 is the front "Surface" child and index 1 is the back "Back" child, as filled in
	/// Awake.
	/// </summary>
	private GameObject[] m_pDispObj;
	/// <summary>
	/// Euler angles of both faces, captured by ReturnBtnClick when a flip is requested.
	/// </summary>
	private Vector3[] m_vRot;

	private int m_iCostNum;						// コスト
	private AssetCostKind m_eCostType;			// コスト種類(消費する資産の種類)
	private int m_iSecondCostNum;				// ２つめのコスト
	private AssetCostKind m_eSecondCostType;	// ２つめのコスト種類(消費する資産の種類)
	private bool	m_bCosts;					// ２つのコストを表示するかどうか

	// お宝用
	private int m_iMoneyNum;		// 獲得数
	/// <summary>
	/// Set only by the store-product Initialize, from the store item's numeric price, and returned
	/// by GetPaymentMoneyNum.
	/// </summary>
	private float m_fMoney;			// お金もち用購入金額
	
	private bool m_bMobilePurchaseItem;		// 実購入商品のアイテムかどうか
	private bool m_bTreasure;				// お宝（　取得上限数があるもの　を表示管理するのに使用）
	private MonumentType m_eMonumentType;	// 記念碑タイプ
	private bool m_bVitaMonument;			// ビタモデルの記念碑かどうか

	// 錬金用
	private TimeSpan m_tConvertTime;		// 錬金時間
	private bool m_bAlchemy;				// 錬金アイテム
	
	/// <summary>
	/// The iNum given to the worker Initialize. It also chooses that card's icon and discount text.
	/// </summary>
	private int m_iAddWorkerNum;			// 追加する戦士さんの数

	public FacilityMenuBtn() { }

	/// <summary>
	/// Looks up children by fixed names, so the prefab must contain "Surface", "Back",
	/// "Surface/InfoBtn" and "Surface/Image". Every other method dereferences these fields, so
	/// Awake must run before any initializer. m_vRot gets one slot per face.
	/// </summary>
	void Awake()
	{
		m_pDispObj = new GameObject[2];
		m_pDispObj[0] = transform.FindChild("Surface").gameObject;
		m_pDispObj[1] = transform.FindChild("Back").gameObject;

		m_pInfoBtn = m_pDispObj[0].transform.FindChild("InfoBtn").gameObject;
		m_pImageSprite = m_pDispObj[0].transform.FindChild("Image").GetComponent<UITexture>();

		m_vRot = new Vector3[2];
	}
	
	/// <summary>
	/// Has three branches. Treasure items turn a share of the player's storage capacity into a
	/// payout and price it in crystals by banded linear interpolation. Shield-kind items take their
	/// cost directly from the item, with special rules for "AddFriend" and "AddRecovery". All other
	/// kinds show build time, placed plus stored count against the unlock limit, and the first
	/// level's costs. Returns true on reaching the end.
	/// </summary>
	public bool Initialize(FacilityItem item)
	{
		Debug.Log( "MenuKind : " + item.GetMenuKind() + " Mobile Id : " + item.GetMobileID() );
		
		TimeSpan ts;
		FacilityType type;
		float height = 0f;
		GlobalVariable gv = GlobalVariable.Instance;
		
		// Resetting the face and hiding every cost icon first means a reused card keeps no icon,
		// count or gray-out from its previous item.
		m_eType = DispType.Surface;
		PanelDistInit();
		
		// Clears flags and cost fields from any earlier initialization, because only some branches
		// below assign them.
		m_bInfoBtn = false;
		m_bMobilePurchaseItem = false;	// 実購入商品のアイテムかどうか
		m_bTreasure = false;
		m_bAlchemy = false;
		m_bPush = true;
		m_iCostNum = 0;
		m_eCostType = AssetCostKind.None;
		m_iSecondCostNum = 0;
		m_eSecondCostType = AssetCostKind.None;
		m_bCosts = false;
		m_iMoneyNum = 0;		// 獲得金額
		
		m_eFacilityType = item.GetFacilityType();
		m_itemID = item.GetItemID();
		
		UILabel Title = m_pDispObj[0].transform.FindChild("Title").GetComponent<UILabel>();
		UILabel Title_High = m_pDispObj[1].transform.FindChild("Title").GetComponent<UILabel>();
		Title.text = item.GetName();
		Title_High.text = item.GetName();		//表盤の名前

		UILabel Money = m_pDispObj[0].transform.FindChild("Money").GetComponent<UILabel>();
		// Restores the Money label's default position and size, because the decoration branch
		// below and the monument initializers move it to x = -30 and shrink it to 19.
		m_pDispObj[0].transform.FindChild("Money").transform.localPosition = new Vector3(0.0f, 88.0f, 0.0f);
		Money.text = String.Empty;
		Money.fontSize = 25;

		UILabel ConvertSpace = m_pDispObj[0].transform.FindChild("Convert").GetComponent<UILabel>();
		ConvertSpace.text = String.Empty;

		UILabel Label_High = m_pDispObj[1].transform.FindChild("Label").GetComponent<UILabel>();
		Label_High.text = item.GetDesc();
		
		// The info button is visible by default. The treasure branch hides it again.
		m_pInfoBtn.SetActive( true );

		// お宝コストメニュー
		if( item.GetMenuKind() == FacilityAssetMenuKind.Treasure ){
			// お宝計算
			int i = 0;
			// The asset the player receives. m_eCostType, set further down from GetCostKind, is
			// the asset the player pays.
			AssetCostKind eCostTypeA = item.GetRealizationCostKind();	// お宝の購入を行う資産
			// These stay at 1 when the received asset is not Mana, Gold or Resource. The payout is
			// then based on a capacity of 1.
			float fMax = 1.0f;			// 上限値
			float fVal = 1.0f;			// 所持量
			// 設定用
			float ratio = item.GetMoney() * 0.01f;
			// Default band tables: payout thresholds paired index by index with crystal costs. For
			// the three known asset kinds they are replaced by GlobalVariable tables (index 0
			// mana, 1 gold, 2 resource). The thresholds must rise and the crystal table must be at
			// least as long.
			int[] pRefValue = { 0, 100, 1000, 10000, 100000, 1000000, 10000000};
			int[] pRefValueCry = { 1, 6, 16, 60, 300, 1480,9000};

			UILabel Timer = m_pDispObj[0].transform.FindChild("Timer").GetComponent<UILabel>();
			Timer.text = String.Empty;
			Timer.color = new Color32( 255, 255, 255, 255);
			Timer.effectDistance = new Vector2(1, 1);

			m_eCostType = item.GetCostKind();
			// Refreshes the cached maximums so that GetMaxValue below reflects current storage.
			gv.UpdateMaxManaValue();
			gv.UpdateMaxGoldValue();
			gv.UpdateMaxResourceValue();
			
			if( eCostTypeA == AssetCostKind.Mana )
			{
				fVal = gv.GetManaValue().GetValue();
				fMax = gv.GetManaValue().GetMaxValue();
				pRefValue = gv.GetConvRefValue( 0 );
				pRefValueCry = gv.GetConvRefCrystalValue( 0 );
			}
			else if( eCostTypeA == AssetCostKind.Gold )
			{
				fVal = gv.GetGoldValue().GetValue();
				fMax = gv.GetGoldValue().GetMaxValue();
				pRefValue = gv.GetConvRefValue( 1 );
				pRefValueCry = gv.GetConvRefCrystalValue( 1 );
			}
			else if( eCostTypeA == AssetCostKind.Resource )
			{
				fVal = gv.GetResourceInfoValue().GetValue();
				fMax = gv.GetResourceInfoValue().GetMaxValue();
				pRefValue = gv.GetConvRefValue( 2 );
				pRefValueCry = gv.GetConvRefCrystalValue( 2 );
			}
			
			// Example: fMax 20000 with ratio 0.25 gives a payout of 5000.
			m_iMoneyNum = Mathf.RoundToInt( fMax * ratio );
			// Fill-to-top pays the missing amount, cast toward zero. If stock already exceeds the
			// maximum, the result is negative, so no cost is computed and the card grays out
			// below.
			if( item.GetMoney() == 100 ){
				m_iMoneyNum = (int)(fMax - fVal);
			}

			// temp stays -1 when the payout is below the first step or at or above the last one;
			// the nearest band is then used and its line extended.
			int temp = -1;
			// Only a positive payout gets priced. Zero or negative payouts cost 0 and are grayed
			// out further down.
			if( m_iMoneyNum > 0 ){
				// Finds the band i where pRefValue[i] <= payout < pRefValue[i + 1]. With the
				// default tables, a payout of 5000 lands in band 2, which is [1000, 10000).
				for( i = 0; i < pRefValue.Length - 1; ++i ){
					if( pRefValue[i] <= m_iMoneyNum && m_iMoneyNum < pRefValue[i + 1] ){
						temp = i;
						break;
					}
				}
				if( temp < 0 ){
					temp = ( m_iMoneyNum < pRefValue[0] ) ? 0 : pRefValue.Length - 2;
				}

				// Linear interpolation inside the band. u is the offset into the band, g the band
				// width and x the crystal span, and u/(g/x) equals u*x/g. Default-table example
				// for payout 5000: u = 4000, g = 9000, x = 60 - 16 = 44, giving 4000*44/9000 + 16
				// ≈ 35.56. Consecutive thresholds must differ so that g is not zero.
				float u = (float)m_iMoneyNum - (float)pRefValue[temp];
				float g = (float)pRefValue[temp + 1] - (float)pRefValue[temp];
				float x = (float)pRefValueCry[temp + 1] - (float)pRefValueCry[temp];
				float GetCry = (float)(u / (g / x) + pRefValueCry[temp]);
				
				// Rounds up, so any fraction costs one more crystal: 35.56 becomes 36.
				m_iCostNum = Mathf.CeilToInt(GetCry);
				// Resource purchases scale the crystal figure by 15 and round up again, so 36
				// becomes 540.
				if( eCostTypeA == AssetCostKind.Resource ){
					float fGoldResourceParam = 15.0f;
					m_iCostNum = Mathf.CeilToInt( m_iCostNum * fGoldResourceParam );
				}
			} else {
				m_iCostNum = 0;
			}

			// The icon path is built from the enum name, so each cost kind needs a child of the
			// same name under "CostType".
			if( m_eCostType != AssetCostKind.None ){
				m_pDispObj[0].transform.FindChild("CostType/" + m_eCostType.ToString()).gameObject.SetActive( true );
			}
			m_pDispObj[0].transform.FindChild("CostNum").GetComponent<UILabel>().text = GlobalVariable.Instance.NumberSpacing( m_iCostNum, true );	
			// Runs after m_iCostNum is final, so the red or white colour reflects this cost.
			SetCostTextColor();
	
			// Example: GetMoney 25, fMax 20000, fVal 16000 gives a payout of 5000. Since 16000 +
			// 5000 reaches 20000, the card grays out. Reaching the maximum exactly also counts.
			if( (item.GetMoney() == 100 && fMax <= fVal)				// お宝が解放されていて且つ最大所持数ならグレーアウト
			 || (item.GetMoney() <  100 && fMax <= fVal + m_iMoneyNum) 	// お宝が解放されていて且つ 最大所持数を超えるならグレーアウト
			 || m_iMoneyNum == 0 ){										// お宝獲得数が０になってしまっていてもグレーアウト 
				SetGrayOut();
				SetPush( false );
				// The asset name goes into the "max" message. It stays empty for asset kinds
				// outside the three listed.
				string msgName = String.Empty;
				MessageManager messMana = MessageManager.Instance;
				switch(eCostTypeA){
					case AssetCostKind.Mana: msgName = messMana.GetText( Msg.IFO_MANA_NAME ); break;
					case AssetCostKind.Gold: msgName = messMana.GetText( Msg.IFO_GOLD_NAME ); break;
					case AssetCostKind.Resource: msgName = messMana.GetText( Msg.IFO_RESOURCE_NAME ); break;
				}
				// Clears the price, so a grayed card shows only the overlay label.
				m_pDispObj[0].transform.FindChild("CostNum").GetComponent<UILabel>().text = String.Empty;
				SetGrayOutLabel( MessageManager.Instance.GetText( Msg.FCT_TREASURE_MAX, msgName ) );
			} else {
				SetPush( true );
				Money.text = "+" + GlobalVariable.Instance.NumberSpacing( m_iMoneyNum, true );
			}
			
			// Treasure icons are chosen by item ID string, not by facility type.
			Texture2D texture = (Texture2D)Resources.Load("design/UI/ShopIcon/" + GetIconFile(item.GetItemID()));
			m_pImageSprite.mainTexture = texture;

			m_pInfoBtn.SetActive( false );
			m_bMobilePurchaseItem = false;	// 実購入商品のアイテムかどうか
			m_bTreasure = true;
			m_bAlchemy = false;
		} else {
			// Destroys an "FactoryBase/InfoMenu" child if one exists. FindChild returns null when
			// the child is absent, and the bool cast is then false.
			Transform trans = m_pDispObj[0].transform.FindChild("FactoryBase/InfoMenu");
			if( (bool)trans ){
				GameObject.Destroy( trans.gameObject );
				trans = null;
			}

			type = item.GetFacilityType();

			if( MapManager.Instance.IsBlockType(type) ){
				height = MapManager.Instance.GetBlockHeight() - 2.0f;
			}
			
			// Shield-kind items skip build time and build counts and take the else branch at the
			// end.
			if( item.GetMenuKind() != FacilityAssetMenuKind.Shield ){
				Texture2D texture = (Texture2D)Resources.Load("design/UI/ShopIcon/" + GetIconFile(type));
				m_pImageSprite.mainTexture = texture;
				
				bool showFlag = true;
				// Timer format: the days message, then, if any smaller part remains, a space and
				// [HH:]MM:SS, with hours shown only when non-zero. Examples: 2 days exactly gives
				// only the days text; 1 day 30 minutes gives the days text plus " 30:00"; 45
				// seconds gives "00:45".
				ts = item.CreateTimeSpan(0);
				UILabel Timer = m_pDispObj[0].transform.FindChild("Timer").GetComponent<UILabel>();
				Timer.text = String.Empty;
				Timer.color = new Color32( 255, 255, 255, 255);
				Timer.effectDistance = new Vector2(1, 1);
				if( 0 < ts.Days ){
					showFlag = false;
					Timer.text = MessageManager.Instance.GetText( Msg.IFO_TIME_STRING_00, ts.Days.ToString() );
					if( 0 < ts.Hours || 0 < ts.Minutes || 0 < ts.Seconds ){
						showFlag = true;
						Timer.text += " ";
					}
				}
				if( showFlag ){
					if( 0 < ts.Hours ){
						Timer.text += ts.Hours.ToString("d2") + ":";
					}
					Timer.text += ts.Minutes.ToString("d2") + ":" + ts.Seconds.ToString("d2");
				}

				// Counts what is already placed on the map. Traps, blocks and walls each have
				// their own counter, and everything else is counted per facility type.
				int iCnt;
				if( MapManager.Instance.IsFacilityTrapType(item.GetFacilityType()) ){
					iCnt = MapManager.Instance.GetTrapDataCount( item.GetFacilityType() );
				} else if( MapManager.Instance.IsBlockType(item.GetFacilityType()) ){
					iCnt = MapManager.Instance.GetBlockNum();
				} else if( MapManager.Instance.IsFacilityWallType( item.GetFacilityType() ) ){
					iCnt = MapManager.Instance.GetFacilityWallCount();
				} else{
					iCnt = MapManager.Instance.GetFacilityCount( item.GetFacilityType() );
				}
	
				// Adds stored (unplaced) items to the count, skipping empty slots. For a wall
				// item, any stored wall type is counted, matching the shared wall counter above;
				// other items must match the type exactly.
				for( int i = 0; i < GlobalVariable.Instance.GetStorageItemNum(); ++i )
				{
					StorageSaveItem pSaveData = GlobalVariable.Instance.GetStorageItem(i);
					if( null == pSaveData )
					{
						continue;
					}
					if( MapManager.Instance.IsFacilityWallType( item.GetFacilityType() ) )
					{
						if( !MapManager.Instance.IsFacilityWallType( pSaveData.GetFacilityType() ) )
						{
							continue;
						}
					}
					else if( pSaveData.GetFacilityType() != item.GetFacilityType() )
					{
						continue;
					}
					iCnt += pSaveData.GetNum();
				}

				// The limit comes from the fortress unlock table at the fortress's current level,
				// so a fortress must exist on the map. If the table has no entry for this type,
				// the count/limit display stays hidden.
				UnlockInfo pUnlockInfo = FacilityItemManager.Instance.GetUnloCkInfo(FacilityType.Fortress);
				FacilityBaseClass pFortress = MapManager.Instance.GetFacilityData(FacilityType.Fortress);
				FortressUnlockItem unlockItem = pUnlockInfo.GetFortressUnlockItem( item.GetFacilityType() );
				if( null != unlockItem ){
					int iEnableNum = unlockItem.GetUnlockNum( pFortress.GetLevel() );
					UILabel label = m_pDispObj[0].transform.FindChild("CreateNum/Max").GetComponent<UILabel>();
					label.text = iEnableNum.ToString();
					label = m_pDispObj[0].transform.FindChild("CreateNum/Num").GetComponent<UILabel>();
					label.text = iCnt.ToString();
					
					m_pDispObj[0].transform.FindChild("CreateNum").gameObject.SetActive( true );
				}
				
				//コスト取得
				FacilityLevelInfo LevelInfo = FacilityItemManager.Instance.GetLevelInfo( item.GetItemID() );
				// Costs come from the first level entry. Its cost arrays need at least two slots,
				// and slot 1 holds AssetCostKind.None when there is no second cost.
				FacilityLevelItem LevelItem = LevelInfo.GetItem( 0 );
				m_iCostNum = LevelItem.GetCostNum()[0];
				m_eCostType = LevelItem.GetCostKind()[0];
				
				m_iSecondCostNum = LevelItem.GetCostNum()[1];
				m_eSecondCostType = LevelItem.GetCostKind()[1];
				m_bCosts = LevelItem.IsCosts();
				
				// When a second cost exists, the single-kind icon is swapped for the combined
				// "GoldMana" icon whatever the two kinds are. CostNum still shows only the first
				// amount.
				m_pDispObj[0].transform.FindChild("CostType/" + m_eCostType.ToString()).gameObject.SetActive( true );
				if( m_eSecondCostType != AssetCostKind.None ){
					m_pDispObj[0].transform.FindChild("CostType/" + m_eCostType.ToString()).gameObject.SetActive( false );
					m_pDispObj[0].transform.FindChild("CostType/GoldMana").gameObject.SetActive( true );
				}
				
				SetCostTextColor();
				
				m_pDispObj[0].transform.FindChild("CostNum").GetComponent<UILabel>().text = GlobalVariable.Instance.NumberSpacing( m_iCostNum , true );

				// 装飾用アイテム
				if( MapManager.Instance.IsFacilityDecoType( item.GetFacilityType() ) ){
					DecoEffectInfo pDecoEffectInfo = FacilityItemManager.Instance.GetDecoEffectInfo( item.GetFacilityType() );
					DecoEffectItem pDecoEffectItem = pDecoEffectInfo.GetLevelItem(0);	// 0固定で見る
					string timeText = String.Empty;
					string str1 = MessageManager.Instance.GetText( Msg.FCT_DECO_EFFECT );
					bool bSecDisp = GlobalVariable.Instance.IsDispTimeSecond( pDecoEffectItem.GetTime() );
					timeText = GlobalVariable.Instance.GetTimeStr( pDecoEffectItem.GetTime(), bSecDisp, false, false, false, false );
					if( pDecoEffectItem.GetTime().TotalSeconds <= 0 ){
						timeText = MessageManager.Instance.GetText( Msg.FCT_DECO_EFFECT_LABEL );
					}
					m_pDispObj[0].transform.FindChild("Money").transform.localPosition = new Vector3(-30.0f, 88.0f, 0.0f);
					Money.text = str1 + timeText;
					Money.fontSize = 19;
				}
			}else{
				// Shield-kind branch: the icon comes from the item ID, and the cost comes from the
				// item's money and cost kind instead of the level table.
				UILabel Timer = m_pDispObj[0].transform.FindChild("Timer").GetComponent<UILabel>();
				Timer.text = String.Empty;
				Timer.color = new Color32( 255, 255, 255, 255);
				Timer.effectDistance = new Vector2(1, 1);
				
				//アイコン変更
				Texture2D texture = (Texture2D)Resources.Load("design/UI/ShopIcon/" + GetIconFile( item.GetItemID() ));
				m_pImageSprite.mainTexture = texture;

				// Friend expansion shows "+ " and the item's cost number as the gain. It grays out
				// once the friend maximum is 50 or more.
				if( m_itemID == "AddFriend" ){
					Money.text = "+ " + item.GetCostNum();
					if( GlobalVariable.Instance.GetPlayerInfo().iFriendMax >= 50){
						SetGrayOut();
						SetGrayOutLabel( String.Empty );
						SetPush( false );
					}
				}else if( m_itemID == "AddRecovery" ){
					Money.text = "+ " + item.GetCostNum();
					if( GlobalVariable.Instance.GetPlayerInfo().iStorageMax == 10 ){
						item.SetMoney( 500 );
					} else if( GlobalVariable.Instance.GetPlayerInfo().iStorageMax == 13 ){
						item.SetMoney( 1000 );
					} else if( GlobalVariable.Instance.GetPlayerInfo().iStorageMax == 16 ){
						item.SetMoney( 2000 );
					} else if( GlobalVariable.Instance.GetPlayerInfo().iStorageMax == 19 ){
						item.SetMoney( 4000 );
					} else if( GlobalVariable.Instance.GetPlayerInfo().iStorageMax == 22 ){
						item.SetMoney( -1 );
					}
					// Storage maximum 22 or more grays the card. With 22 the price is also -1, so
					// the number is hidden below.
					if( GlobalVariable.Instance.GetPlayerInfo().iStorageMax >= 22){
						SetGrayOut();
						SetGrayOutLabel( String.Empty );
						SetPush( false );
					}
				}
				
				//コスト取得
				m_iCostNum = item.GetMoney();
				
				m_eCostType = item.GetCostKind();
				
				m_pDispObj[0].transform.FindChild("CostType/" + m_eCostType.ToString()).gameObject.SetActive( true );
				
				SetCostTextColor();
				
				// A negative cost, such as the -1 above, shows no number. SetCostTextColor leaves
				// it white because no stock is below a negative cost.
				m_pDispObj[0].transform.FindChild("CostNum").GetComponent<UILabel>().text = m_iCostNum.ToString();
				if( m_iCostNum < 0 ){
					m_pDispObj[0].transform.FindChild("CostNum").GetComponent<UILabel>().text = String.Empty;
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// Card for a real-money store product. The localized price string goes into the Timer label,
	/// the in-game cost display is blanked, and the numeric price is kept for GetPaymentMoneyNum.
	/// This overload does not assign m_eFacilityType or the cost fields. Returns true on reaching
	/// the end.
	/// </summary>
	public bool Initialize( FacilityItem pFacilityItem, QrpgStoreItem pStoreItem )
	{
		Debug.Log( "Item Kind : " + pFacilityItem.GetMenuKind() + " Item Id : " + pFacilityItem.GetItemID() + " Store Product Id : " + pStoreItem.GetProductID() );
		
		m_itemID = pFacilityItem.GetItemID();
		
		m_eType = DispType.Surface;
		PanelDistInit();
		
		m_bPush = true;
		m_bMobilePurchaseItem = false;	// 実購入商品のアイテムかどうか
		m_bTreasure = false;
		m_bAlchemy = false;
		
		// 名前等設定
		UILabel title = m_pDispObj[0].transform.FindChild("Title").GetComponent<UILabel>();
		UILabel titleHigh = m_pDispObj[1].transform.FindChild("Title").GetComponent<UILabel>();
		title.text = pFacilityItem.GetName();
		titleHigh.text = pFacilityItem.GetName();
		
		// 説明文設定
		UILabel labelHigh = m_pDispObj[1].transform.FindChild("Label").GetComponent<UILabel>();
		labelHigh.text = pStoreItem.GetDescription();
		
		// 料金設定
		UILabel timer = m_pDispObj[0].transform.FindChild("Timer").GetComponent<UILabel>();
		timer.text = pStoreItem.GetPrice();
		timer.color = new Color32( 255, 255, 255, 255);
		timer.effectDistance = new Vector2(1, 1);
		
		// その他
		m_pDispObj[0].transform.FindChild("Money").GetComponent<UILabel>().text = String.Empty;
		m_pDispObj[0].transform.FindChild("Convert").GetComponent<UILabel>().text = String.Empty;
		// Forces the cost label white, since no in-game cost is checked for this card.
		m_pDispObj[0].transform.FindChild("CostNum").GetComponent<UILabel>().color = new Color32( 255, 255, 255, 255);
		m_pDispObj[0].transform.FindChild("CostNum").GetComponent<UILabel>().text = String.Empty;
		
		// アイコン設定
		Texture2D texture = (Texture2D)Resources.Load("design/UI/ShopIcon/" + GetIconFile( m_itemID ));
		m_pImageSprite.mainTexture = texture;
		
		// 表示するステータス設定
		m_bMobilePurchaseItem = true;	// 実購入商品のアイテムかどうか
		m_bTreasure = true;
		m_fMoney = pStoreItem.GetPriceNum();
		
		return true;
	}

	/// <summary>
	/// Worker pack card. It shows the current worker count against a fixed 5, the pack's cost in
	/// one asset, and an icon and discount banner chosen by iNum. iNum is kept for GetAddWorkerNum.
	/// Returns true on reaching the end.
	/// </summary>
	public bool Initialize( FacilityWorkerItem pWorkerItem, int iNum )
	{
		int iWorkerCnt = GlobalVariable.Instance.GetWorkerNum();

		m_itemID = "Worker";
		
		m_bPush = true;
		m_bMobilePurchaseItem = false;	// 実購入商品のアイテムかどうか
		m_bTreasure = false;

		// 各Viewの位置初期化
		m_eType = DispType.Surface;
		PanelDistInit();

		UILabel value;
		// 表示関連データ
		UILabel Timer = m_pDispObj[0].transform.FindChild("Timer").GetComponent<UILabel>();
		Timer.text = String.Empty;
		Timer.color = new Color32( 255, 255, 255, 255);
		Timer.effectDistance = new Vector2(1, 1);
		m_pDispObj[0].transform.FindChild("Money").GetComponent<UILabel>().text = String.Empty;
		m_pDispObj[0].transform.FindChild("Convert").GetComponent<UILabel>().text = String.Empty;
		// Re-enables the count display that PanelDistInit has just hidden.
		m_pDispObj[0].transform.FindChild("CreateNum").gameObject.SetActive(true);
		value = m_pDispObj[0].transform.FindChild("CreateNum/Max").GetComponent<UILabel>();
		value.text = "5";
		value = m_pDispObj[0].transform.FindChild("CreateNum/Num").GetComponent<UILabel>();
		value.text = GlobalVariable.Instance.GetWorkerNum().ToString();
		
		//コスト設定
		m_iCostNum = pWorkerItem.GetCostNum();
		m_eCostType = pWorkerItem.GetCostKind();
		
		m_pDispObj[0].transform.FindChild("CostType/" + m_eCostType.ToString()).gameObject.SetActive( true );
		SetCostTextColor();
		m_pDispObj[0].transform.FindChild("CostNum").GetComponent<UILabel>().text = GlobalVariable.Instance.NumberSpacing( m_iCostNum , true );
		
		// 名前等設定
		UILabel title = m_pDispObj[0].transform.FindChild("Title").GetComponent<UILabel>();
		UILabel titleHigh = m_pDispObj[1].transform.FindChild("Title").GetComponent<UILabel>();
		title.text = pWorkerItem.GetName();
		titleHigh.text = pWorkerItem.GetName();
		
		UILabel labelHigh = m_pDispObj[1].transform.FindChild("Label").GetComponent<UILabel>();
		labelHigh.text = pWorkerItem.GetDesc();
		
		// アイコン設定
		var fileName = "icon_0136";
		// Icon and banner choice. iNum 1 switches icon when 5 workers are owned. iNum 2 switches
		// icon when 3 are owned and shows a green "8% OFF!!" with a thicker outline. iNum 3 shows
		// "10% OFF!!". Any other iNum keeps the default icon and an empty banner.
		if ( iNum == 1 )
		{
			if ( 5 == iWorkerCnt )
				fileName = "icon_0137";
		}
		else
		if ( iNum == 2 )		// 2:5BOX
		{
			fileName = "icon_0233";
			if ( 3 == iWorkerCnt )
				fileName = "icon_0234";
			Timer.text = "8% OFF!!";
			Timer.color = new Color32( 93, 255, 63, 255);
			Timer.effectDistance = new Vector2(2, 2);
		}
		else
		if ( iNum == 3 )		// 3:6BOX
		{
			fileName = "icon_0235";
			Timer.text = "10% OFF!!";
			Timer.color = new Color32( 93, 255, 63, 255);
			Timer.effectDistance = new Vector2(2, 2);
		}
		
		Texture2D texture = (Texture2D)Resources.Load("design/UI/ShopIcon/" + fileName);
		m_pImageSprite.mainTexture = texture;
		m_iAddWorkerNum = iNum;
		return true;
	}

	/// <summary>
	/// Monument card. The item ID depends on the monument's model type, the Money label shows the
	/// effect duration, and the count is placed plus stored monuments of this type against iNum.
	/// The card grays out once that count reaches iNum.
	/// </summary>
	public void Initialize( MonumentType eType, int iNum )
	{
		MonumentInfo pMonumentInfo = MonumentManager.Instance.GetMonumentInfo( eType );

		m_eMonumentType = eType;
		m_bVitaMonument = false;
		m_itemID = "bdg_monument_01";
		// m_bVitaMonument follows the same test, so IsVitaMonument and the item ID agree.
		if( pMonumentInfo.GetModelType() == MonumentModelType.Vita )
		{
			m_itemID = "bdg_monument_02";
			m_bVitaMonument = true;
		}
		
		m_bPush = true;
		m_bMobilePurchaseItem = false;	// 実購入商品のアイテムかどうか
		m_bTreasure = false;
		m_bAlchemy = false;

		// 各Viewの位置初期化
		m_eType = DispType.Surface;
		PanelDistInit();

		UILabel value;
		// 表示関連データ
		UILabel Timer = m_pDispObj[0].transform.FindChild("Timer").GetComponent<UILabel>();
		Timer.text = String.Empty;
		Timer.color = new Color32( 255, 255, 255, 255);
		Timer.effectDistance = new Vector2(1, 1);
		
		string str = String.Empty;
		string str1 = MessageManager.Instance.GetText( Msg.FCT_DECO_EFFECT );
		bool bSecDisp = GlobalVariable.Instance.IsDispTimeSecond( pMonumentInfo.GetTime() );
		str = GlobalVariable.Instance.GetTimeStr( pMonumentInfo.GetTime(), bSecDisp, false, false, false, false );
		if( pMonumentInfo.GetTime().TotalSeconds <= 0 ){
			str = MessageManager.Instance.GetText( Msg.FCT_DECO_EFFECT_LABEL );
		}
		m_pDispObj[0].transform.FindChild("Money").transform.localPosition = new Vector3(-30.0f, 88.0f, 0.0f);
		m_pDispObj[0].transform.FindChild("Money").GetComponent<UILabel>().text = str1 + str;
		m_pDispObj[0].transform.FindChild("Money").GetComponent<UILabel>().fontSize = 19;
		m_pDispObj[0].transform.FindChild("Convert").GetComponent<UILabel>().text = String.Empty;
		
		// 配置数取得
		int iNowCreateNum = 0;
		// Counts monuments of this exact type already on the map. The cast relies on
		// IsMonumentObject being true only for MonumentClass objects.
		for( int i = 0; i < MapManager.Instance.GetFacilityDataCount(); i++ )
		{
			FacilityBaseClass pBaseClass = MapManager.Instance.GetFacilityData(i);
			if( null == pBaseClass )
			{
				continue;
			}
			
			if( false == pBaseClass.IsMonumentObject() )
			{
				continue;
			}
			
			MonumentClass pMonumentData = (MonumentClass)pBaseClass;
			if( pMonumentData.GetMonumentType() != eType )
			{
				continue;
			}
			
			++iNowCreateNum;
		}
		
		// 保管数取得
		for( int i = 0; i < GlobalVariable.Instance.GetStorageItemNum(); ++i )
		{
			StorageSaveItem pSaveData = GlobalVariable.Instance.GetStorageItem(i);
			if( null == pSaveData )
			{
				continue;
			}
			
			if( false == MapManager.Instance.IsMonument( pSaveData.GetFacilityType() ) )
			{
				continue;
			}
			
			if( pSaveData.GetMonumentType() != eType )
			{
				continue;
			}
			
			iNowCreateNum += pSaveData.GetNum();
		}
		
		m_pDispObj[0].transform.FindChild("CreateNum").gameObject.SetActive(true);
		value = m_pDispObj[0].transform.FindChild("CreateNum/Max").GetComponent<UILabel>();
		value.text = iNum.ToString();
		value = m_pDispObj[0].transform.FindChild("CreateNum/Num").GetComponent<UILabel>();
		value.text = iNowCreateNum.ToString();
		
		//コスト設定
		m_iCostNum = pMonumentInfo.GetCostValue();
		m_eCostType = pMonumentInfo.GetCostType();
		
		m_pDispObj[0].transform.FindChild("CostType/" + m_eCostType.ToString()).gameObject.SetActive( true );
		SetCostTextColor();
		m_pDispObj[0].transform.FindChild("CostNum").GetComponent<UILabel>().text = GlobalVariable.Instance.NumberSpacing( m_iCostNum , true );
		
		// 名前等設定
		UILabel title = m_pDispObj[0].transform.FindChild("Title").GetComponent<UILabel>();
		UILabel titleHigh = m_pDispObj[1].transform.FindChild("Title").GetComponent<UILabel>();
		title.text = pMonumentInfo.GetName();
		titleHigh.text = pMonumentInfo.GetName();
		
		UILabel labelHigh = m_pDispObj[1].transform.FindChild("Label").GetComponent<UILabel>();
		labelHigh.text = pMonumentInfo.GetDesc();
		
		// アイコン設定
		string fileName = GetIconFile( eType );
		Texture2D texture = (Texture2D)Resources.Load("design/UI/ShopIcon/" + fileName);
		m_pImageSprite.mainTexture = texture;
		
		// Example: iNum 1 with one already placed gives 1 <= 1, so the card grays out with an
		// empty label.
		if( iNum <= iNowCreateNum )
		{
			SetGrayOut();
			SetPush( false );
			SetGrayOutLabel( String.Empty );
		}
	}

	/// <summary>
	/// Special decoration card. The title and item ID come from the Decoration menu item whose
	/// Param5 equals the enum name. If no item matches, the title is empty and m_itemID keeps its
	/// previous value. Counts placed plus stored decorations of this type against iMaxNum and grays
	/// out at the limit.
	/// </summary>
	public void Initialize( SpecialDecoType eType, int iMaxNum )
	{
		SpecialDecoInfo pMonumentInfo = SpecialDecoManager.Instance.GetSpDecoInfo( eType );
		int itemNum = FacilityItemManager.Instance.GetItemNum( FacilityAssetMenuKind.Decoration );
		string str = String.Empty;
		FacilityItem pFacItem;
		for( int i=0; i<itemNum; i++ ){
			pFacItem = FacilityItemManager.Instance.GetItem( FacilityAssetMenuKind.Decoration, i );
			if( null == pFacItem ){
				continue;
			}
			
			// Param5 holds the SpecialDecoType name as text, so it must match the enum member
			// spelling exactly.
			if( pFacItem.GetParam5() == eType.ToString() ){//記念碑を判別するパラメータ
				str = pFacItem.GetName();
				m_itemID = pFacItem.GetItemID();
				break;
			}
		}
		
		m_bPush = true;
		m_bTreasure = false;
		m_bAlchemy = false;
		m_bMobilePurchaseItem = false;	// 実購入商品のアイテムかどうか

		// 各Viewの位置初期化
		m_eType = DispType.Surface;
		PanelDistInit();

		UILabel value;
		// 表示関連データ
		UILabel Timer = m_pDispObj[0].transform.FindChild("Timer").GetComponent<UILabel>();
		Timer.text = String.Empty;
		Timer.color = new Color32( 255, 255, 255, 255);
		Timer.effectDistance = new Vector2(1, 1);
		
		// The Money label is cleared but still moved and resized in the same way as on decoration
		// cards.
		string str1 = "";
		m_pDispObj[0].transform.FindChild("Money").transform.localPosition = new Vector3(-30.0f, 88.0f, 0.0f);
		m_pDispObj[0].transform.FindChild("Money").GetComponent<UILabel>().text = str1;
		m_pDispObj[0].transform.FindChild("Money").GetComponent<UILabel>().fontSize = 19;
		m_pDispObj[0].transform.FindChild("Convert").GetComponent<UILabel>().text = String.Empty;
		
		// 配置数取得
		int iNowCreateNum = 0;
		for( int i = 0; i < MapManager.Instance.GetFacilityDataCount(); i++ )
		{
			FacilityBaseClass pBaseClass = MapManager.Instance.GetFacilityData(i);
			if( null == pBaseClass )
			{
				continue;
			}
			
			// Map objects carry only a facility type, so IsSpDeco filters first. The cast to
			// SpecialDecoClass then relies on that check.
			if( false == MapManager.Instance.IsSpDeco(pBaseClass.GetFacilityType()) )
			{
				continue;
			}
			
			SpecialDecoClass pData = (SpecialDecoClass)pBaseClass;
			if( pData.GetSpDecoType() != eType )
			{
				continue;
			}
			
			++iNowCreateNum;
		}
		
		// 保管数取得
		for( int i = 0; i < GlobalVariable.Instance.GetStorageItemNum(); ++i )
		{
			StorageSaveItem pSaveData = GlobalVariable.Instance.GetStorageItem(i);
			if( null == pSaveData )
			{
				continue;
			}
			
			if( false == MapManager.Instance.IsSpDeco( pSaveData.GetFacilityType() ) )
			{
				continue;
			}
			
			// Stored entries do not name the special decoration type directly, so the menu item
			// for their facility type is looked up and its Param5 compared. Entries with no menu
			// item are skipped.
			pFacItem = FacilityItemManager.Instance.GetItem( pSaveData.GetFacilityType() );
			if( null == pFacItem )
			{
				continue;
			}
			
			if( pFacItem.GetParam5() != eType.ToString() )
			{
				continue;
			}
			
			iNowCreateNum += pSaveData.GetNum();
		}
		
		m_pDispObj[0].transform.FindChild("CreateNum").gameObject.SetActive(true);
		value = m_pDispObj[0].transform.FindChild("CreateNum/Max").GetComponent<UILabel>();
		value.text = iMaxNum.ToString();
		value = m_pDispObj[0].transform.FindChild("CreateNum/Num").GetComponent<UILabel>();
		value.text = iNowCreateNum.ToString();
		
		//コスト設定
		m_iCostNum = pMonumentInfo.GetCostValue();
		m_eCostType = pMonumentInfo.GetCostType();
		
		m_pDispObj[0].transform.FindChild("CostType/" + m_eCostType.ToString()).gameObject.SetActive( true );
		SetCostTextColor();
		m_pDispObj[0].transform.FindChild("CostNum").GetComponent<UILabel>().text = GlobalVariable.Instance.NumberSpacing( m_iCostNum , true );
		
		// 名前等設定
		UILabel title = m_pDispObj[0].transform.FindChild("Title").GetComponent<UILabel>();
		UILabel titleHigh = m_pDispObj[1].transform.FindChild("Title").GetComponent<UILabel>();
		title.text = str;
		titleHigh.text = str;
		
		UILabel labelHigh = m_pDispObj[1].transform.FindChild("Label").GetComponent<UILabel>();
		labelHigh.text = pMonumentInfo.GetDesc();
		
		// アイコン設定
		string fileName = GetIconFile( eType );
		Texture2D texture = (Texture2D)Resources.Load("design/UI/ShopIcon/" + fileName);
		m_pImageSprite.mainTexture = texture;
		
		if( iMaxNum <= iNowCreateNum )
		{
			SetGrayOut();
			SetPush( false );
			SetGrayOutLabel( String.Empty );
		}
	}

	/// <summary>
	/// Alchemy card, converting equal amounts of gold and mana into resource. GetCost is a
	/// percentage: it names the title, picks the size caption, and sets the payout as that share of
	/// resource capacity. The payout is then priced by banded interpolation over costRef and the
	/// GlobalVariable alchemy table. Grays out if the payout would overflow storage. Returns true
	/// on reaching the end.
	/// </summary>
	public bool Initialize( AlchemyLabItem pAlchemyLabItemData )
	{
		int i;
		GlobalVariable gv = GlobalVariable.Instance;
		MessageManager msgMana = MessageManager.Instance;

		m_itemID = pAlchemyLabItemData.GetItemID();

		// Refreshes the resource maximum read further down.
		gv.UpdateMaxResourceValue();

		m_eType = DispType.Surface;
		PanelDistInit();
		
		m_bPush = true;
		m_bMobilePurchaseItem = false;	// 実購入商品のアイテムかどうか
		m_bTreasure = false;
		m_bAlchemy = true;
		m_pInfoBtn.SetActive( false );

		// 名前等設定
		UILabel title = m_pDispObj[0].transform.FindChild("Title").GetComponent<UILabel>();
		UILabel titleHigh = m_pDispObj[1].transform.FindChild("Title").GetComponent<UILabel>();
		// The percentage becomes the visible title suffix, for example " 6%".
		string strCostPercentage = " " + pAlchemyLabItemData.GetCost() + "%";
		title.text = msgMana.GetText( Msg.IFO_RESOURCE_NAME ) + strCostPercentage;
		titleHigh.text = String.Empty;
		
		// 説明文設定
		UILabel labelHigh = m_pDispObj[1].transform.FindChild("Label").GetComponent<UILabel>();
		labelHigh.text = pAlchemyLabItemData.GetDesc();
		
		// 変換時間設定
		UILabel timer = m_pDispObj[0].transform.FindChild("Timer").GetComponent<UILabel>();
		timer.text = gv.GetTimeStr( pAlchemyLabItemData.GetConvertTime(), false, false, false, false, false );
		timer.color = new Color32( 255, 255, 255, 255);
		timer.effectDistance = new Vector2(1, 1);
		m_tConvertTime = pAlchemyLabItemData.GetConvertTime();

		// アイコン設定
		Texture2D texture = (Texture2D)Resources.Load("design/UI/ShopIcon/" + GetAlchemyIconFile( m_itemID ));
		m_pImageSprite.mainTexture = texture;

		// その他
		m_bCosts = true;
		// These first hold the raw percentage, and the CostNum text briefly shows it. When the
		// payout is positive, both are replaced by the interpolated cost further down.
		m_iCostNum = pAlchemyLabItemData.GetCost();
		m_iSecondCostNum = pAlchemyLabItemData.GetCost();
		m_eCostType = AssetCostKind.Gold;
		m_eSecondCostType = AssetCostKind.Mana;

		m_pDispObj[0].transform.FindChild("CostType/GoldMana").gameObject.SetActive( true );
		// Colours the cost against the percentage values. The call after the interpolation
		// recolours it with the final amounts.
		SetCostTextColor();
		UILabel label;
		label = m_pDispObj[0].transform.FindChild("CostNum" ).GetComponent<UILabel>();
		int convertVal = pAlchemyLabItemData.GetCost();
		label.text = convertVal.ToString();
		// Only percentages 2, 6 and 10 get a size caption. Any other value leaves the Convert
		// label as blanked by its previous setup.
		if( pAlchemyLabItemData.GetCost() == 2 ){
			m_pDispObj[0].transform.FindChild("Convert").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.FCT_CONVERT_S );
		} else if( pAlchemyLabItemData.GetCost() == 6 ){
			m_pDispObj[0].transform.FindChild("Convert").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.FCT_CONVERT_M );
		} else if( pAlchemyLabItemData.GetCost() == 10 ){
			m_pDispObj[0].transform.FindChild("Convert").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.FCT_CONVERT_L );
		}
		
		// 上限量に対して使うコストから本来渡される獲得値を算出
		int fVal = gv.GetResourceInfoValue().GetValue();
		int fMax = gv.GetResourceInfoValue().GetMaxValue();
		float fCostByMax = pAlchemyLabItemData.GetCost() * 0.01f;
		// Example: resource capacity 100000 at 6% gives a payout of 6000.
		m_iMoneyNum = Mathf.RoundToInt( fMax * fCostByMax );

		int[] costRef = { 30, 300, 3000, 30000, 300000, 3000000 };
		// Must have at least as many entries as costRef (six), because idx + 1 can reach 5.
		int[] alchemyRef = gv.GetAlchemyParam();

		// 取得する上限数が０以上の場合のみ計算を行う
		int idx = -1;
		// Same band search as the treasure branch of the first Initialize. For payout 6000, band 2
		// is [3000, 30000), so the cost is alchemyRef[2] plus 3000/27000, one ninth, of the step
		// to alchemyRef[3], rounded up.
		if( m_iMoneyNum > 0 ){
			for( i = 0; i < costRef.Length - 1; ++i ){
				if( costRef[i] <= m_iMoneyNum && m_iMoneyNum < costRef[i + 1] ){
					idx = i;
					break;
				}
			}
			if( idx < 0 ){
				idx = ( m_iMoneyNum < costRef[0] ) ? 0 : costRef.Length - 2;
			}
			
			float fSabun = (float)m_iMoneyNum - costRef[idx];		// 対象の差分
			float fArea  = costRef[idx + 1] - costRef[idx];			// ゾーンの差分
			float fCostValue = alchemyRef[idx + 1] - alchemyRef[idx];	// ゾーンでのコストの範囲
			float fConvCost  = (fSabun / (fArea / fCostValue)) + alchemyRef[idx];
	
			m_eCostType = AssetCostKind.Gold;
			m_eSecondCostType = AssetCostKind.Mana;
			// Gold and mana cost the same amount. In the zero-payout path below, only the first
			// cost is zeroed and the second keeps the percentage.
			m_iSecondCostNum = m_iCostNum = Mathf.CeilToInt( fConvCost );
		} else {
			m_iCostNum = 0;
		}

		SetCostTextColor();
		m_pDispObj[0].transform.FindChild("CostType/GoldMana").gameObject.SetActive( true );
		m_pDispObj[0].transform.FindChild("CostNum").GetComponent<UILabel>().text = gv.NumberSpacing( m_iCostNum , true );
		m_pDispObj[0].transform.FindChild("Money").GetComponent<UILabel>().text = "+" + gv.NumberSpacing( m_iMoneyNum, true );

		// Strictly greater, so a payout that fills storage exactly is allowed. For example, stock
		// 95000 with capacity 100000 and payout 6000 gives 101000, which grays out.
		if( fVal + m_iMoneyNum > fMax ){
			SetGrayOut();
			SetPush( false );
			SetGrayOutLabel( msgMana.GetText( Msg.FCT_TREASURE_MAX, msgMana.GetText( Msg.IFO_RESOURCE_NAME ) ) );
		} else {
			SetPush( true );
		}

		return true;
	}
	
	// クリスタルを購入と使ってクリスタルの枠が最大の場合グレーアウト
	public bool InitBuyCrystal()
	{
		MessageManager pMes = MessageManager.Instance;
		
		// 各Viewの位置初期化
		m_eType = DispType.Surface;
		PanelDistInit();
		m_pInfoBtn.SetActive( false );
		
		m_itemID = "BuyCrystal";
		
		m_bPush = true;
		m_bMobilePurchaseItem = false;	// 実購入商品のアイテムかどうか
		m_bTreasure = false;
		m_bAlchemy = false;
		
		// 名前等設定
		UILabel title = m_pDispObj[0].transform.FindChild("Title").GetComponent<UILabel>();
		UILabel titleHigh = m_pDispObj[1].transform.FindChild("Title").GetComponent<UILabel>();
		title.text = pMes.GetText( Msg.IFO_CRYSTAL_NAME );
		titleHigh.text = pMes.GetText( Msg.IFO_CRYSTAL_NAME );
		
		m_pDispObj[1].transform.FindChild("Label").GetComponent<UILabel>().text = String.Empty;
		m_pDispObj[0].transform.FindChild("Timer").GetComponent<UILabel>().text = String.Empty;
		m_pDispObj[0].transform.FindChild("Timer").GetComponent<UILabel>().color = new Color32( 255, 255, 255, 255);
		m_pDispObj[0].transform.FindChild("Timer").GetComponent<UILabel>().effectDistance = new Vector2(1, 1);
		m_pDispObj[0].transform.FindChild("Money").GetComponent<UILabel>().text = String.Empty;
		m_pDispObj[0].transform.FindChild("Convert").GetComponent<UILabel>().text = String.Empty;
		m_pDispObj[0].transform.FindChild("CostNum").GetComponent<UILabel>().text = String.Empty;
		
		string fileName = "icon_0196";
		Texture2D texture = (Texture2D)Resources.Load("design/UI/ShopIcon/" + fileName);
		m_pImageSprite.mainTexture = texture;
		
		m_bMobilePurchaseItem = true;	// 実購入商品のアイテムかどうか
		m_bTreasure = true;
		
		return true;
	}
	
	// リソースを交換を使ってクリスタルの枠が限界の場合グレーアウト　
	public bool InitGetCrystal()
	{
		MessageManager pMes = MessageManager.Instance;
		
		// 各Viewの位置初期化
		m_eType = DispType.Surface;
		PanelDistInit();
		m_pInfoBtn.SetActive( false );
		
		m_itemID = "GetCrystal";
		
		m_bPush = true;
		m_bMobilePurchaseItem = false;	// 実購入商品のアイテムかどうか
		m_bTreasure = false;
		m_bAlchemy = false;
		
		// 名前等設定
		UILabel title = m_pDispObj[0].transform.FindChild("Title").GetComponent<UILabel>();
		UILabel titleHigh = m_pDispObj[1].transform.FindChild("Title").GetComponent<UILabel>();
		title.text = MessageManager.Instance.GetText( Msg.FCT_GET_RESORCE );
		titleHigh.text = MessageManager.Instance.GetText( Msg.FCT_GET_RESORCE_DESC );
		
		m_pDispObj[1].transform.FindChild("Label").GetComponent<UILabel>().text = String.Empty;
		m_pDispObj[0].transform.FindChild("Timer").GetComponent<UILabel>().text = String.Empty;
		m_pDispObj[0].transform.FindChild("Timer").GetComponent<UILabel>().color = new Color32( 255, 255, 255, 255);
		m_pDispObj[0].transform.FindChild("Timer").GetComponent<UILabel>().effectDistance = new Vector2(1, 1);
		m_pDispObj[0].transform.FindChild("Money").GetComponent<UILabel>().text = String.Empty;
		m_pDispObj[0].transform.FindChild("Convert").GetComponent<UILabel>().text = String.Empty;
		m_pDispObj[0].transform.FindChild("CostNum").GetComponent<UILabel>().text = String.Empty;
		
		string fileName = "icon_0197";
		Texture2D texture = (Texture2D)Resources.Load("design/UI/ShopIcon/" + fileName);
		m_pImageSprite.mainTexture = texture;
		
		m_bMobilePurchaseItem = true;	// 実購入商品のアイテムかどうか
		m_bTreasure = true;
		
		return true;
	}
	
	// フレンドを増やす上限に達している場合
	public bool InitAddFriend()
	{
		MessageManager pMes = MessageManager.Instance;
		
		// 各Viewの位置初期化
		m_eType = DispType.Surface;
		PanelDistInit();
		m_pInfoBtn.SetActive( false );
		
		m_itemID = "AddFriend";
		
		m_bPush = true;
		m_bMobilePurchaseItem = false;	// 実購入商品のアイテムかどうか
		m_bTreasure = false;
		m_bAlchemy = false;
		
		// 名前等設定
		UILabel title = m_pDispObj[0].transform.FindChild("Title").GetComponent<UILabel>();
		UILabel titleHigh = m_pDispObj[1].transform.FindChild("Title").GetComponent<UILabel>();
		title.text = MessageManager.Instance.GetText( Msg.FCT_BUY_FRIEND );
		titleHigh.text = MessageManager.Instance.GetText( Msg.FCT_BUY_FRIEND_DESC );
		
		m_pDispObj[1].transform.FindChild("Label").GetComponent<UILabel>().text = String.Empty;
		m_pDispObj[0].transform.FindChild("Timer").GetComponent<UILabel>().text = String.Empty;
		m_pDispObj[0].transform.FindChild("Timer").GetComponent<UILabel>().color = new Color32( 255, 255, 255, 255);
		m_pDispObj[0].transform.FindChild("Timer").GetComponent<UILabel>().effectDistance = new Vector2(1, 1);
		m_pDispObj[0].transform.FindChild("CostNum").GetComponent<UILabel>().text = String.Empty;
		m_pDispObj[0].transform.FindChild("Money").GetComponent<UILabel>().text = "+5";
		m_pDispObj[0].transform.FindChild("Convert").GetComponent<UILabel>().text = String.Empty;
		
		string fileName = "icon_0136";
		Texture2D texture = (Texture2D)Resources.Load("design/UI/ShopIcon/" + fileName);
		m_pImageSprite.mainTexture = texture;
		
		m_bMobilePurchaseItem = true;	// 実購入商品のアイテムかどうか
		m_bTreasure = true;
		
		return true;
	}
	
	// 預かり所コスト削減を使ってクリスタルの枠が限界の場合グレーアウト　
	public bool InitAddRecovery()
	{
		MessageManager pMes = MessageManager.Instance;
		
		// 各Viewの位置初期化
		m_eType = DispType.Surface;
		PanelDistInit();
		m_pInfoBtn.SetActive( false );
		
		m_itemID = "AddRecovery";
		
		m_bPush = true;
		m_bMobilePurchaseItem = false;	// 実購入商品のアイテムかどうか
		m_bTreasure = false;
		m_bAlchemy = false;
		
		// 名前等設定
		UILabel title = m_pDispObj[0].transform.FindChild("Title").GetComponent<UILabel>();
		UILabel titleHigh = m_pDispObj[1].transform.FindChild("Title").GetComponent<UILabel>();
		title.text = MessageManager.Instance.GetText( Msg.FCT_BUY_RECOVERY );
		titleHigh.text = MessageManager.Instance.GetText( Msg.FCT_BUY_RECOVERY_DESC );
		
		m_pDispObj[1].transform.FindChild("Label").GetComponent<UILabel>().text = String.Empty;
		m_pDispObj[0].transform.FindChild("Timer").GetComponent<UILabel>().text = String.Empty;
		m_pDispObj[0].transform.FindChild("Timer").GetComponent<UILabel>().color = new Color32( 255, 255, 255, 255);
		m_pDispObj[0].transform.FindChild("Timer").GetComponent<UILabel>().effectDistance = new Vector2(1, 1);
		m_pDispObj[0].transform.FindChild("CostNum").GetComponent<UILabel>().text = String.Empty;
		m_pDispObj[0].transform.FindChild("Money").GetComponent<UILabel>().text = "+10";
		m_pDispObj[0].transform.FindChild("Convert").GetComponent<UILabel>().text = String.Empty;
		
		string fileName = "icon_0136";
		Texture2D texture = (Texture2D)Resources.Load("design/UI/ShopIcon/" + fileName);
		m_pImageSprite.mainTexture = texture;
		
		m_bMobilePurchaseItem = true;	// 実購入商品のアイテムかどうか
		m_bTreasure = true;
		
		return true;
	}

	/// <summary>
	/// Puts the card into its resting state. The front faces the viewer at 0° and the back is
	/// turned 180°. Front widgets get higher depths than the back so the front draws on top. The
	/// count, the gray-out overlay and all five cost icons are hidden. Every initializer calls this
	/// before filling content and re-enables only what it needs. The GrayOut/Label child is not
	/// deactivated here, but hiding its GrayOut parent hides it too.
	/// </summary>
	public void PanelDistInit()
	{
		// 　 Suface
		m_pDispObj[0].transform.rotation = Quaternion.Euler(new Vector3( 0.0f, 0.0f, 0.0f ) );

		// These resting depths match what _UpdatePanelPriority assigns when the front turns toward
		// the viewer (background aside). That keeps a flip back to the front consistent with a
		// fresh card.
		m_pDispObj[0].GetComponent<UISprite>().depth = 2;
		m_pDispObj[0].transform.FindChild("Title").GetComponent<UILabel>().depth = 4;
		m_pDispObj[0].transform.FindChild("Timer").GetComponent<UILabel>().depth = 4;
		// 用効：Moneyと変換先の深度が＋５されていたが、他と同じ＋１に修正
		m_pDispObj[0].transform.FindChild("Money").GetComponent<UILabel>().depth = 5;
		m_pDispObj[0].transform.FindChild("Convert").GetComponent<UILabel>().depth = 5;
		// 用効：BackSurfacePanelが深度で負けてメニューリストの一個目には映らなくなったので、インフォボタンの深度を前面に変更
		m_pDispObj[0].transform.FindChild("InfoBtn").GetComponent<UISprite>().depth = 7;
		// 用効：重複表記等を解消　同上
		m_pDispObj[0].transform.FindChild("CostType/Crystal").GetComponent<UISprite>().depth = 4;
		m_pDispObj[0].transform.FindChild("CostType/Mana").GetComponent<UISprite>().depth = 4;
		m_pDispObj[0].transform.FindChild("CostType/Gold").GetComponent<UISprite>().depth = 4;
		m_pDispObj[0].transform.FindChild("CostType/Resource").GetComponent<UISprite>().depth = 4;
		m_pDispObj[0].transform.FindChild("CostType/GoldMana").GetComponent<UISprite>().depth = 4;
		m_pDispObj[0].transform.FindChild("CostNum").GetComponent<UILabel>().depth = 4;
		// 用効：ラベルの深度修正　同上
		m_pDispObj[0].transform.FindChild("CreateNum/Num").GetComponent<UILabel>().depth = 5;
		m_pDispObj[0].transform.FindChild("CreateNum/Max").GetComponent<UILabel>().depth = 5;
		m_pDispObj[0].transform.FindChild("CreateNum/Slash").GetComponent<UILabel>().depth = 5;
		m_pDispObj[0].transform.FindChild("CreateNum").gameObject.SetActive(false);
		// 用効：重複表記等を解消　同上
		m_pDispObj[0].transform.FindChild("Image").GetComponent<UITexture>().depth = 4;
		m_pDispObj[0].transform.FindChild("GrayOut").gameObject.SetActive(false);
		// 用効：ここらも他との重複部分を解消、共にまとめている数値の一個上になるよう改造
		m_pDispObj[0].transform.FindChild("GrayOut").GetComponent<UISprite>().depth = 6;
		m_pDispObj[0].transform.FindChild("GrayOut/Label").GetComponent<UILabel>().depth = 7;

		//　Back
		m_pDispObj[1].transform.rotation = Quaternion.Euler(new Vector3( 0.0f, 180.0f, 0.0f ) );

		m_pDispObj[1].GetComponent<UISprite>().depth = 1;
		// 用効：Titleが深度差の関係でS面にあるImageやNumと重複、他と同じ形に調整
		m_pDispObj[1].transform.FindChild("Title").GetComponent<UILabel>().depth = 1;
		m_pDispObj[1].transform.FindChild("Label").GetComponent<UILabel>().depth = 1;
		// 用効：同じスプライトパーツを引っ込め
		m_pDispObj[1].transform.FindChild("Sprite").GetComponent<UISprite>().depth = 1;

		// 非表示
		m_pDispObj[0].transform.FindChild("CostType/Crystal").gameObject.SetActive(false);
		m_pDispObj[0].transform.FindChild("CostType/Gold").gameObject.SetActive(false);
		m_pDispObj[0].transform.FindChild("CostType/Mana").gameObject.SetActive(false);
		m_pDispObj[0].transform.FindChild("CostType/Resource").gameObject.SetActive(false);
		m_pDispObj[0].transform.FindChild("CostType/GoldMana").gameObject.SetActive(false);
	}

	/// <summary>
	/// ファシリティの種類取得
	/// </summary>
	/// <returns></returns>
	public FacilityType GetFacilityType()
	{
		return m_eFacilityType;
	}

	public string GetItemID()
	{
		return m_itemID;
	}

	/// <summary>
	/// Unloads the icon texture through Resources.UnloadAsset and clears the reference, so the card
	/// must be initialized again before it shows an icon. Also destroys the model object and resets
	/// the facility type to None.
	/// </summary>
	public void Release()
	{
		Resources.UnloadAsset( m_pImageSprite.mainTexture);
		m_pImageSprite.mainTexture = null;
		
		GameObject.Destroy( m_pModelObject );
		m_pModelObject = null;
		
		m_eFacilityType = FacilityType.None;
	}
	
	/// <summary>
	/// Load only delays one frame. In Wait, _Update runs every frame and the flip advances one step
	/// per frame while m_bInfoBtn is set.
	/// </summary>
	void Update()
	{
		switch(m_eState)
		{
		case State.Load:
			m_eState = State.Wait;
			break;
		case State.Wait:
			//360°Y軸回転
			_Update();
			
			if (m_bInfoBtn == true){
				ReturnPanel();
			}
			break;
		}
	}

	/// <summary>
	/// One flip step. Both faces turn 20° about Y. The face indexed by m_eType goes from 0° and
	/// stops at 180°. The other goes from 180° and wraps to 0° at 360°. Both hit their end on the
	/// 9th call (9 × 20 = 180). The depth swap happens on the first call where the turning face
	/// passes 90°, which is the 5th call at 100°. After that, m_eType toggles and the flip flag
	/// clears.
	/// </summary>
	public void ReturnPanel()
	{
		bool	bRevEndFlag = false;
		bool	bDispFlag = false;
		for( int i = 0;i < 2;i++ ){
			Vector3	temp = m_pDispObj[i].transform.rotation.eulerAngles;
			temp.y += 20.0f;
			if( i == (int)m_eType ){
				if( 180.0f <= temp.y ){
					bRevEndFlag = true;
					temp.y = 180.0f;
				}
				if( 90.0f <= temp.y ){
					bDispFlag = true;
				}
			} else {
				if( 360.0f <= temp.y ){
					bRevEndFlag = true;
					temp.y = 0.0f;
				}
				if( 270.0f <= temp.y ){
					bDispFlag = true;
				}
			}
			 
			m_pDispObj[i].transform.rotation = Quaternion.Euler(temp);
		}
		 
		// ボタン反転開始時にUI深度変更を行う、理由は半分の時に行うと綺麗じゃない為
		if( m_bDisp && bDispFlag ){
			m_bDisp = false;
			_UpdatePanelPriority();
		}
		 
		// ボタン反転終了
		if( bRevEndFlag ){
			if((int)m_eType == 0){
				m_eType = DispType.Back;
			}else{
				m_eType = DispType.Surface;
			}
			m_bInfoBtn = false;
		}
			 
		return;
	}
	 
	/// <summary>
	/// Swaps draw order during a flip. It runs before m_eType toggles, so the face equal to m_eType
	/// is turning away and gets low depths (background 0, contents from 1). The other face gets
	/// background 3 and contents from 4. Example for the front turning in: sprite 3, title and cost
	/// 4, money and count 5, overlay 6, info button and overlay label 7.
	/// </summary>
	void _UpdatePanelPriority()
	{
		 // UI深度変更処理
		for( int i = 0; i < 2; i++){
			// アップデート対象が手前になっている場合調整する
			int iFront, iBack;
			if(i == (int)m_eType){
				iFront = 0;
				iBack  = 1;
			}else{
				iFront = 3;
				iBack  = 4;
			}

			if( i == 0 ){//表面
				m_pDispObj[i].GetComponent<UISprite>().depth = iFront;
				m_pDispObj[i].transform.FindChild("Image").GetComponent<UITexture>().depth = iBack;
				
				// 用効：二次元座標上に乗る物の表記を10~0の間に収めつつ、背面表記と表面表記を逆転するようにした
				m_pDispObj[i].transform.FindChild("Title").GetComponent<UILabel>().depth = iBack; // 0
				m_pDispObj[i].transform.FindChild("Timer").GetComponent<UILabel>().depth = iBack; // 0
				m_pDispObj[i].transform.FindChild("Money").GetComponent<UILabel>().depth = iBack + 1; // 1
				m_pDispObj[i].transform.FindChild("Convert").GetComponent<UILabel>().depth = iBack + 1; // 1
				// 用効：背面時前面になるようにして同じ値で管理する必要を無くしている
				m_pDispObj[i].transform.FindChild("InfoBtn").GetComponent<UISprite>().depth = iBack + ((iBack == 1)? 0 : 3);
				// 用効：２D表面同士が同じdepthで重ならないようにする
				m_pDispObj[i].transform.FindChild("CostType/Crystal").GetComponent<UISprite>().depth = iBack; // 0
				m_pDispObj[i].transform.FindChild("CostType/Mana").GetComponent<UISprite>().depth = iBack; // 0
				m_pDispObj[i].transform.FindChild("CostType/Gold").GetComponent<UISprite>().depth = iBack; // 0
				m_pDispObj[i].transform.FindChild("CostType/Resource").GetComponent<UISprite>().depth = iBack; // 0
				m_pDispObj[i].transform.FindChild("CostType/GoldMana").GetComponent<UISprite>().depth = iBack; // 0
				m_pDispObj[i].transform.FindChild("CostNum").GetComponent<UILabel>().depth = iBack; // 0
				m_pDispObj[i].transform.FindChild("CreateNum/Num").GetComponent<UILabel>().depth = iBack + 1; // 1
				m_pDispObj[i].transform.FindChild("CreateNum/Max").GetComponent<UILabel>().depth = iBack + 1; // 1
				m_pDispObj[i].transform.FindChild("CreateNum/Slash").GetComponent<UILabel>().depth = iBack + 1; // 1
				// 用効：グレーアウトスプライトは二次元の最前面、TxTはグレーからも外れる
				m_pDispObj[i].transform.FindChild("GrayOut").GetComponent<UISprite>().depth = iBack + 2; // 2
				m_pDispObj[i].transform.FindChild("GrayOut/Label").GetComponent<UILabel>().depth = iBack + ((iBack == 1)? 0 : 3);
			}else{//裏面
				m_pDispObj[i].GetComponent<UISprite>().depth = iFront;
				
				// 用効：重複表示を修正
				m_pDispObj[i].transform.FindChild("Title").GetComponent<UILabel>().depth = iBack + 1;
				m_pDispObj[i].transform.FindChild("Label").GetComponent<UILabel>().depth = iBack + 1;
				m_pDispObj[i].transform.FindChild("Sprite").GetComponent<UISprite>().depth = iBack;
			}
		}
		return;
	}
	
	/// <summary>
	/// Applies only to "AddFriend" and "AddRecovery". It picks the friend maximum or the storage
	/// maximum and grays the card, with a "max" label naming that capacity, once the value is 50 or
	/// more. Returns true when it grayed the card out and false otherwise.
	/// </summary>
	public bool IsCapacityMax()
	{
		if( m_itemID == "AddFriend" || m_itemID == "AddRecovery" ){
			int iPlayerMax = GlobalVariable.Instance.GetPlayerInfo().iStorageMax;
			string facilityName = MessageManager.Instance.GetText( Msg.IFO_RECOVERY_COST );
			if( m_itemID == "AddFriend" ){
				iPlayerMax = GlobalVariable.Instance.GetPlayerInfo().iFriendMax;
				facilityName = MessageManager.Instance.GetText( Msg.IFO_FRIEND_CAPACITY );
			}

			if( iPlayerMax >= 50 ){
				SetGrayOut();
				SetPush( false );
				SetGrayOutLabel( MessageManager.Instance.GetText( Msg.FCT_TREASURE_MAX, facilityName ) );

				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// 押した時の動き制御
	/// </summary>
	public bool IsPush()
	{
		return m_bPush;
	}
	
	public void SetPush( bool bFlag ){
		m_bPush = bFlag;
	}
	
	/// <summary>
	/// 今どちらが出ているか判定
	/// </summary>
	public DispType GetDispType()
	{
		return m_eType;
	}
	

	public int GetCostNum()
	{
		return m_iCostNum;
	}

	public AssetCostKind GetCostType()
	{
		return m_eCostType;
	}

	public int GetSecondCostNum()
	{
		return m_iSecondCostNum;
	}

	public AssetCostKind GetSecondCostType()
	{
		return m_eSecondCostType;
	}

	public bool IsCosts()
	{
		return m_bCosts;
	}
	
	public int GetMoneyNum()
	{
		return m_iMoneyNum;
	}
	
	public int GetAddWorkerNum()
	{
		return m_iAddWorkerNum;
	}

	/// <summary>
	/// Reacts only to the info button. Clicks on any other child are ignored here.
	/// </summary>
	public void InuOnButtonClick( GameObject obj )
	{
		if( obj == m_pInfoBtn )
		{
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
			ReturnBtnClick();
		}
	}
	
	/// <summary>
	/// Arms a flip. Update then calls ReturnPanel every frame until both faces reach their end
	/// angles, and m_bDisp allows one depth swap during that flip. The current angles are kept in
	/// m_vRot.
	/// </summary>
	public void ReturnBtnClick()
	{
		SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
		
		m_bInfoBtn = true;
		m_bDisp = true;
		
		m_vRot[0] = m_pDispObj[0].transform.rotation.eulerAngles;
		m_vRot[1] = m_pDispObj[1].transform.rotation.eulerAngles;
	}
	
	/// <summary>
	/// Shows only the overlay, at depth 6 so it sits above the front's content. Callers separately
	/// disable pressing through SetPush and set the text with SetGrayOutLabel.
	/// </summary>
	public void SetGrayOut(){
		m_pDispObj[0].transform.FindChild("GrayOut").gameObject.SetActive(true);
		m_pDispObj[0].transform.FindChild("GrayOut").GetComponent<UISprite>().depth = 6;
	}
	
	/// <summary>
	/// Level 0 shows the placement-limit message. Any other level shows the fortress-rank message
	/// with that level filled in. The label is forced to depth 7 so it draws above the overlay.
	/// </summary>
	public void SetGrayOutLabel( int iLevel ){
		string str = MessageManager.Instance.GetText( Msg.FCT_FORTRESS_RANK, iLevel.ToString() );
		
		if( iLevel == 0 ){
			str = MessageManager.Instance.GetText( Msg.FCT_SET_LIMIT );
		}
		
		m_pDispObj[0].transform.FindChild("GrayOut/Label").gameObject.SetActive(true);
		m_pDispObj[0].transform.FindChild("GrayOut/Label").GetComponent<UILabel>().depth = 7;
		m_pDispObj[0].transform.FindChild("GrayOut/Label").GetComponent<UILabel>().text = str;
	}

	public void SetGrayOutLabel( string sText )
	{
		m_pDispObj[0].transform.FindChild("GrayOut/Label").gameObject.SetActive(true);
		m_pDispObj[0].transform.FindChild("GrayOut/Label").GetComponent<UILabel>().depth = 7;
		m_pDispObj[0].transform.FindChild("GrayOut/Label").GetComponent<UILabel>().text = sText;
	}

	/// <summary>
	/// Starts white, then checks the first and second costs against the player's current stock of
	/// each kind and turns red if either is short. Cost kind None is skipped. A kind outside the
	/// four listed keeps stock 0, so any positive cost of that kind shows red. Example: 500 gold
	/// against 300 gold held turns the label red.
	/// </summary>
	public void SetCostTextColor()
	{
		UILabel labelCost = m_pDispObj[0].transform.FindChild("CostNum").GetComponent<UILabel>();
		labelCost.color = new Color32( 255, 255, 255, 255);

		for( int i = 0; i < 2; i++ )
		{
			int iCostNum = GetCostNum();
			AssetCostKind iCostType = GetCostType();
			if( i != 0 )
			{
				iCostNum = GetSecondCostNum();
				iCostType = GetSecondCostType();
			}
			if( iCostType == AssetCostKind.None ) continue;

			int iStock = 0;
			switch( iCostType )
			{
			case AssetCostKind.Mana:
				iStock = GlobalVariable.Instance.GetManaValue().GetValue();
				break;
			case AssetCostKind.Gold:
				iStock = GlobalVariable.Instance.GetGoldValue().GetValue();
				break;
			case AssetCostKind.Resource:
				iStock = GlobalVariable.Instance.GetResourceInfoValue().GetValue();
				break;
			case AssetCostKind.Crystal:
				iStock = GlobalVariable.Instance.GetCrystalValue();
				break;
			}

			if( iStock < iCostNum )
			{
				labelCost.color = new Color32( 255, 0, 0, 255 );
			}
		}
	}
	
	// アイコンファイル名
	public string GetIconFile( FacilityType eType )
	{
		string strIcon = "";
		
		switch( eType )
		{
		case FacilityType.ManaPomp:				strIcon = "icon_0053";	break;
		case FacilityType.ManaTank:				strIcon = "icon_0054";	break;
		case FacilityType.GoldPomp:				strIcon = "icon_0055";	break;
		case FacilityType.GoldTank:				strIcon = "icon_0056";	break;
		case FacilityType.Block:				strIcon = "icon_0057";	break;
		case FacilityType.BlockStaircaseL:		strIcon = "icon_0058";	break;
		case FacilityType.BlockStaircaseR:		strIcon = "icon_0058";	break;
		case FacilityType.Inn:					strIcon = "icon_0059";	break;
		case FacilityType.Training:				strIcon = "icon_0060";	break;
		case FacilityType.MagicLabo:			strIcon = "icon_0061";	break;
		case FacilityType.HeroBase:				strIcon = "icon_0062";	break;
		case FacilityType.CannonTower:			strIcon = "icon_0063";	break;
		case FacilityType.ArrowTower:			strIcon = "icon_0064";	break;
		case FacilityType.Wall_L:				strIcon = "icon_0065";	break;
		case FacilityType.Wall_R:				strIcon = "icon_0065";	break;
		case FacilityType.GuardCamp:			strIcon = "icon_0066";	break;
		case FacilityType.SniperTrent:			strIcon = "icon_0067";	break;
		case FacilityType.TrapTrabasami:		strIcon = "icon_0068";	break;
		case FacilityType.TrapBom:				strIcon = "icon_0069";	break;
		case FacilityType.TrapFlyingBlock:		strIcon = "icon_0070";	break;
		case FacilityType.TrapMetalCage:		strIcon = "icon_0071";	break;
		case FacilityType.MagicShooter:			strIcon = "icon_0072";	break;
		case FacilityType.Mortar:				strIcon = "icon_0073";	break;
		case FacilityType.DecoCactus:			strIcon = "icon_0170";	break;
		case FacilityType.DecoWindmill:			strIcon = "icon_0169";	break;
		case FacilityType.DecoFountain:			strIcon = "icon_0168";	break;
		case FacilityType.DecoBonfire:			strIcon = "icon_0173";	break;
		case FacilityType.DecoPlanting:			strIcon = "icon_0172";	break;
		case FacilityType.DecoFlowerbed:		strIcon = "icon_0171";	break;
		case FacilityType.Obstacle01:			strIcon = "icon_0053";	break;
		case FacilityType.Obstacle02:			strIcon = "icon_0053";	break;
		case FacilityType.AlchemyLab:			strIcon = "icon_0236";	break;
		}
		
		return strIcon;
	}

	/// <summary>
	/// Maps item ID strings used by treasure, shield and fixed cards to icon names. Unlisted IDs
	/// return an empty name.
	/// </summary>
	public string GetIconFile( string data )
	{
		string strIcon = "";
		
		switch( data )
		{
		case "AddFriend" :	strIcon = "icon_0198";	break;
		case "AddRecovery" :	strIcon = "icon_0199";	break;
		case "Gold001":	strIcon = "icon_0143";	break;
		case "Gold002":	strIcon = "icon_0145";	break;
		case "Gold003":	strIcon = "icon_0147";	break;
		case "Mana001":	strIcon = "icon_0138";	break;
		case "Mana002":	strIcon = "icon_0140";	break;
		case "Mana003":	strIcon = "icon_0142";	break;
		case "Resource001":	strIcon = "icon_0153";	break;
		case "Resource002":	strIcon = "icon_0155";	break;
		case "Resource003":	strIcon = "icon_0157";	break;
		case "Crystal001":	strIcon = "icon_0148";	break;
		case "Crystal002":	strIcon = "icon_0149";	break;
		case "Crystal003":	strIcon = "icon_0150";	break;
		case "Crystal004":	strIcon = "icon_0151";	break;
		case "Crystal005":	strIcon = "icon_0152";	break;
		case "Shield001":	strIcon = "icon_0074";	break;
		case "Shield002":	strIcon = "icon_0075";	break;
		case "Shield003":	strIcon = "icon_0076";	break;
		}
		
		return strIcon;
	}

	/// <summary>
	/// Only two monument types have icons. Any other returns an empty name.
	/// </summary>
	public string GetIconFile( MonumentType eType )
	{
		string strIcon = "";
		
		switch( eType )
		{
		case MonumentType.BattleTime:	strIcon = "icon_0216";	break;
		case MonumentType.HeroDown:		strIcon = "icon_0215";	break;
		}
		
		return strIcon;
	}

	/// <summary>
	/// Only two special decoration types have icons. Any other returns an empty name.
	/// </summary>
	public string GetIconFile( SpecialDecoType eType )
	{
		string strIcon = "";
		
		switch( eType )
		{
		case SpecialDecoType.HeroTimeUp:	strIcon = "icon_0221";	break;
		case SpecialDecoType.HeroSkillUp:	strIcon = "icon_0222";	break;
		}
		
		return strIcon;
	}
	
	/// <summary>
	/// Alchemy recipe IDs share icons in pairs, except the fifth. Unlisted IDs return an empty
	/// name.
	/// </summary>
	public string GetAlchemyIconFile( string data )
	{
		string strIcon = "";
		
		switch( data )
		{
		case "Resource001":	strIcon = "icon_0230";	break;
		case "Resource002":	strIcon = "icon_0230";	break;
		case "Resource003":	strIcon = "icon_0231";	break;
		case "Resource004":	strIcon = "icon_0231";	break;
		case "Resource005":	strIcon = "icon_0232";	break;
		}
		
		return strIcon;
	}

	// 実購入の商品なら真を返す
	public bool IsMobilePurchaseItem()
	{
		return m_bMobilePurchaseItem;
	}

	// お宝なら真を返す
	public bool IsTreasureItem()
	{
		return m_bTreasure;
	}
	
	// 購入金額
	public float GetPaymentMoneyNum()
	{
		return m_fMoney;
	}
	
	// 記念碑タイプ取得
	public MonumentType GetMonumentType()
	{
		return m_eMonumentType;
	}
	
	// ビタモデルの記念碑かどうか
	public bool IsVitaMonument()
	{
		return m_bVitaMonument;
	}

	// 錬金時間取得
	public TimeSpan GetConvertTime()
	{
		return m_tConvertTime;
	}
	
	// 錬金アイテムかどうか
	public bool IsAlchemyItem()
	{
		return m_bAlchemy;
	}
}
