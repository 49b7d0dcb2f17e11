/*
 * Drives a menu where the player fills a set list of magic and rental heroes within a storage
 * capacity before a recovery battle. Initialize caches the UI and starts the rental-hero download,
 * and Update polls it until _SetData rebuilds the magic items, the hero items and one set-list
 * slot per unit of capacity. Clicks go through InuOnButtonClick, which only records a pending
 * index or flag, and the next Update applies it through ProductItem and CheckItemCost. m_iRestCost
 * is the shared budget: adding spends it, deleting refunds it, and CheckItemCost switches items On
 * or Off against it. The OK button either opens a crystal-cost dialog or starts at once, and the
 * result is read through the Is* accessors.
 */
using UnityEngine;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using LitJson;

public class RecoveryMenuManager : MonoBehaviour {

	/// <summary>
	/// Selects the branch Update runs each frame. It stays None until Initialize starts the
	/// download.
	/// </summary>
	private State				m_eState;

	private GameObject			m_pCloseBtnObj;
	private GameObject			m_pBackBtnObj;
	private GameObject			m_pOkBtnObj;
	private GameObject			m_pMagicItem;
	private GameObject			m_pProductItem;
	/// <summary>
	/// Slot 0 holds the Magic panel and slot 1 the Hero panel, and the code indexes them by casting
	/// RecoveryType, so the enum values must match these slots.
	/// </summary>
	private GameObject[]		m_pBaseObj;
	private GameObject[]		m_pTypeBtnObj;
	private UIScrollView		m_pSetListScrollView;
	
	/// <summary>
	/// Parallel to m_pMagicItemManager: the same index names the same magic item in both lists.
	/// </summary>
	private List<GameObject>	m_pMagicList;
	private List<GameObject>	m_pProductList;

	private List<MagicItemManager> m_pMagicItemManager;
	
	private List<HeroItemManager> m_pHeroItemManager;

	/// <summary>
	/// One slot per unit of storage capacity, sized in _SetData and left null until then or when
	/// the capacity is 0.
	/// </summary>
	private ProductItemManager[] m_pProductItemManager;
	//heroitem
	private UIScrollView		m_pHeroScrollBaseObj;

	private UIGrid				m_pHeroGridBaseObj;

	private GameObject			m_pHeroItemBaseObj;

	private UILabel				m_pCostNumLabel;

	private RecoveryType		m_eType;
	private RecoveryType		m_ePrevType;
	/// <summary>
	/// -1 means no pending selection. Otherwise it indexes the magic or hero list, and ProductItem
	/// picks which list from m_eType.
	/// </summary>
	private int					m_iSelectIndex = -1;

	/// <summary>
	/// Counts every magic entry, Fever included, so it can exceed m_pMagicList.Count.
	/// </summary>
	private int					m_iMagicListNum;
	private int					m_iHeroListNum;

	private bool				m_bClose;
	private bool				m_bBack;
	private bool				m_bSelect;
	private bool				m_bInfo;
	private bool				m_bShop;
	
	/// <summary>
	/// Used cost is m_iCostMax - m_iRestCost. For example, a capacity of 10 with 4 left shows 6 on
	/// the cost label.
	/// </summary>
	private int					m_iCostMax;
	private int					m_iRestCost;
    
	private DialogBoxManager	m_pDialog;

	private ConnectionInfo		m_pConnectInfo;

	#region UnityMethod
	/// <summary>
	/// Allocates the containers before Initialize fills them. The None state keeps Update idle
	/// until then.
	/// </summary>
	void Awake () {
		m_pBaseObj	  = new GameObject[2];
		m_pTypeBtnObj = new GameObject[2];
		m_pMagicList = new List<GameObject>();
		m_pMagicItemManager = new List<MagicItemManager>();
		m_pHeroItemManager = new List<HeroItemManager>();
		m_pProductList = new List<GameObject>();
		m_eState = State.None;
	}

	public void Initialize () {

		MessageManager pMsg = MessageManager.Instance;
		m_pCloseBtnObj	  = transform.FindChild("Window/CloseBtn").gameObject;
		m_pBackBtnObj	  = transform.FindChild("Window/BackBtn").gameObject;
		m_pOkBtnObj		  = transform.FindChild("SetList/OkBtn").gameObject;
		m_pBaseObj[0]	  = transform.FindChild("Magic").gameObject;
		m_pBaseObj[1]	  = transform.FindChild("Hero").gameObject;
		m_pTypeBtnObj[0]  = transform.FindChild("Window/Magic").gameObject;
		m_pTypeBtnObj[1]  = transform.FindChild("Window/Hero").gameObject;
		m_pSetListScrollView = transform.FindChild("SetList/List").GetComponent<UIScrollView>();
		m_pMagicItem	  = transform.FindChild("Magic/List/Grid/item").gameObject;
		// The template row stays inactive, and _SetData clones it and activates each copy.
		m_pMagicItem.SetActive(false);
		
		m_pHeroScrollBaseObj = transform.FindChild("Hero/List").GetComponent<UIScrollView>();
		m_pHeroGridBaseObj = m_pHeroScrollBaseObj.transform.FindChild("Grid").GetComponent<UIGrid>();
		m_pHeroItemBaseObj = m_pHeroGridBaseObj.transform.FindChild("item").gameObject;
		m_pHeroItemBaseObj.SetActive(false);
		
		m_pProductItem = transform.FindChild("SetList/List/Grid/item").gameObject;
		m_pProductItem.SetActive(false);
		transform.FindChild("SetList/Cost/Title").GetComponent<UILabel>().text = pMsg.GetText(Msg.RTL_COST_LABEL);
		m_pCostNumLabel = transform.FindChild("SetList/Cost/Num").GetComponent<UILabel>();
		m_pTypeBtnObj[(int)RecoveryType.Magic].transform.FindChild("Title").GetComponent<UILabel>().text = pMsg.GetText(Msg.RTL_MAGIC_BTN);
		m_pTypeBtnObj[(int)RecoveryType.Hero].transform.FindChild("Title").GetComponent<UILabel>().text = pMsg.GetText(Msg.FRD_HERO);
		transform.FindChild("Magic/Maid/Label").GetComponent<UILabel>().text = pMsg.GetText(Msg.RTL_MAID_MESSAGE);
		
		UILabel label = transform.FindChild("Hero/Label").GetComponent<UILabel>();
		label.text = MessageManager.Instance.GetText(Msg.RTL_NOT_RENTAL_LABEL);

		// The previous type is set to Hero, which differs from Magic, so DispBase shows the Magic
		// panel and hides the Hero panel. Both are then synced so Update does not redraw.
		m_eType = RecoveryType.Magic;
		m_ePrevType = RecoveryType.Hero;
		DispBase();
		
		m_ePrevType = m_eType;
		Reset();
		
		// Clears set-list slots left from an earlier opening. On the first call the list is empty,
		// so the still-null slot array is never touched.
		for(int i=0;i<m_pProductList.Count;i++)
		{
			Destroy(m_pProductList[i]);
			m_pProductItemManager[i] = null;
		}
		m_pProductList.Clear();
		m_pProductItemManager = null;
		m_pCostNumLabel.text = 0.ToString();
		
		// The loading indicator stays up until Update sees the download finish.
		GlobalVariable.Instance.LoadingObjDispOn();
		_RentalHeroDownload();
		m_eState = State.Download;
	}
	
	/// <summary>
	/// Rebuilds all three item lists from the current game data and the downloaded heroes, resets
	/// the budget to full capacity, and finally enables or disables items against it.
	/// </summary>
	private void _SetData(List<HeroListInfo> pHeroList)
	{	
		GlobalVariable lv = GlobalVariable.Instance;
		int iFretLevel = 0;
		int iFacilityNum = 0;
		
		bool bUnlock;
		bool bExistFLabo = false;
		
		/***** マジック初期化 *****/
		iFacilityNum = MapManager.Instance.GetFacilityDataCount();
		// Finds the highest MagicLabo level among placed facilities and stored items. For example,
		// a placed level 2 lab and a stored level 3 lab give 3. With no lab, bExistFLabo stays
		// false and every magic is locked.
		for(int i=0; i<iFacilityNum; i+=1){
			var facility = MapManager.Instance.GetFacilityData(i);
			if(facility == null){ continue; }
			if(facility.GetFacilityType() != FacilityType.MagicLabo){ continue; }
			if(iFretLevel < facility.GetLevel()){
				iFretLevel = facility.GetLevel();
			}
			bExistFLabo = true;
		}
		iFacilityNum = lv.GetStorageItemNum();
		for(int i=0; i<iFacilityNum; i+=1){
			
			StorageSaveItem work = lv.GetStorageItem(i);
			if(work.GetFacilityType() != FacilityType.MagicLabo){ continue; }
			if(iFretLevel < work.GetLevel()){
				iFretLevel = work.GetLevel();
			}
			bExistFLabo = true;
		}
		// Destroys the previous magic rows. Both lists always grow together, so one index covers
		// them.
		for(int i=0; i<m_pMagicList.Count; i+=1){
			if(m_pMagicList[i]){ Destroy(m_pMagicList[i]); }
			if(m_pMagicItemManager[i]){ Destroy(m_pMagicItemManager[i]); }
		}
		m_pMagicList.Clear();
		m_pMagicItemManager.Clear();
		m_iMagicListNum = GlobalVariable.Instance.GetMagicDataNum();
		MagicTypeInfo info;
		if( 0 < m_iMagicListNum ){
			for(int i=0; i<m_iMagicListNum; i+=1){
				var data = GlobalVariable.Instance.GetMagicData(i);
				info = MagicManager.Instance.GetMagicTypeInfo(data.GetMagicType());
				bUnlock = bExistFLabo ? FacilityItemManager.Instance.IsUnlock(iFretLevel, data.GetMagicType()) : false;
				// Fever is skipped after the lookup, so names keep the source index and can have
				// gaps, such as no item002.
				if(data.GetMagicType() == MagicType.Fever){
					continue;
				}
				GameObject work = (GameObject)Instantiate(m_pMagicItem);
				work.SetActive(true);
				// "d3" pads to three digits, so index 7 becomes "item007".
				work.name = "item"+i.ToString("d3");
				work.transform.parent = transform.FindChild("Magic/List/Grid").GetComponent<UIGrid>().transform;
				work.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				work.transform.localScale	 = new Vector3(1.0f, 1.0f ,1.0f) ;
				MagicItemManager magic = work.GetComponent<MagicItemManager>();
				magic.Initilaze(data.GetMagicType(), info.GetCost(), bUnlock);
				m_pMagicList.Add(work);
				m_pMagicItemManager.Add(magic);
			}
			UIGrid grid = m_pBaseObj[(int)RecoveryType.Magic].transform.FindChild("List/Grid").GetComponent<UIGrid>();
			grid.repositionNow = true;
			// Forces each row back to z = 0 so the clones share the grid's depth plane.
			for(int i=0; i<m_pMagicList.Count; i+=1){
				Vector3 pos = m_pMagicList[i].transform.localPosition;
                pos.z = 0f;
                m_pMagicList[i].transform.localPosition = pos;
			}
		}
		
		/***** ヒーロー初期化 *****/
		for(int i=0; i<m_pHeroItemManager.Count; i+=1){
			Destroy(m_pHeroItemManager[i].gameObject);
		}
		// 作成済みのオブジェクトの非表示化
		m_pHeroItemBaseObj.SetActive(false);
		m_pHeroItemManager.Clear();
		
		// An empty reply, such as the one built for code "0150", shows the "not rental" label
		// instead of rows.
		int heroNum = pHeroList.Count;
		m_iHeroListNum = 0;
		if(0 < heroNum)
		{
			transform.FindChild("Hero/Label").gameObject.SetActive(false);
			m_iHeroListNum = heroNum;

			for(int i=0; i<m_iHeroListNum; i+=1){
				// 新しいオブジェクトの生成。画面に配置するのは位置調整の後
				GameObject work = (GameObject)Instantiate(m_pHeroItemBaseObj);
				work.SetActive(true);
				work.name = "item"+i.ToString("d3");
				work.transform.parent = m_pHeroGridBaseObj.transform;
				work.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				work.transform.localScale	 = new Vector3(1.0f, 1.0f ,1.0f);
				
				
				
				// 存在しないユニットならあやねにすり替える
				CharacterType ctype = (CharacterType)(int.Parse(pHeroList[i].unitid));
				// int.Parse throws on non-numeric text. The substitute id is written back into the
				// entry so the parse below reads it.
				if(CharacterManager.Instance.IsHeroType(ctype) == false)
				{
					pHeroList[i].unitid = ((int)CharacterType.PLAYER_SD).ToString();
				}
				
				// 生成したオブジェクトのHeroItemManagerを取得し、値を初期化
				HeroItemManager hero = work.GetComponent<HeroItemManager>();
				
				// The server sends names Base64-encoded.
				string name = GlobalVariable.Instance.ConvertBase64ToString(pHeroList[i].name);
				CharacterType type = (CharacterType)(int.Parse(pHeroList[i].unitid));
				// Every rental hero costs a fixed 6, whatever the server sends.
				int iCost = 6;
				int level = int.Parse(pHeroList[i].lv);
				int iRank = int.Parse(pHeroList[i].unitrank);
				int iBorrowNum = int.Parse(pHeroList[i].borrownum);
				// Any non-zero friendflg counts as a friend.
				bool friendFlg = (int.Parse(pHeroList[i].friendflg) == 0) ? false : true;
				
				hero.Initilaze(name, type, iRank, iCost, level, iBorrowNum, friendFlg);
				// The lender's pid is kept so that a chosen slot can carry it through SetUserID.
				hero.SetUserID(pHeroList[i].pid);
				m_pHeroItemManager.Add(hero);
				
			}
			
			// gridレポジション
			m_pHeroGridBaseObj.repositionNow = true;
		}
		else
		{
			transform.FindChild("Hero/Label").gameObject.SetActive(true);
		}
		
		
		// セットリスト初期化
		for(int i=0;i<m_pProductList.Count;i++)
		{
			Destroy(m_pProductList[i]);
			m_pProductItemManager[i] = null;
		}
		m_pProductList.Clear();
		m_pProductItemManager = null;
		
		m_iCostMax = GlobalVariable.Instance.GetPlayerInfo().iStorageMax;
		
		// The budget starts full and nothing is spent, so the label reads 0.
		m_iRestCost = m_iCostMax;
		m_pCostNumLabel.text = 0.ToString();
		
		transform.FindChild("SetList/Cost/Max").GetComponent<UILabel>().text = m_iCostMax.ToString();
		if(0 < m_iCostMax)
		{
			// Each slot starts empty through Initilaze, so at most m_iCostMax distinct entries
			// fit.
			m_pProductItemManager = new ProductItemManager[m_iCostMax];
			for(int i=0; i<m_iCostMax; i+=1){
				GameObject work = (GameObject)Instantiate(m_pProductItem);
				work.SetActive(true);
				work.name = "item"+i.ToString("d3");
				work.transform.parent = transform.FindChild("SetList/List/Grid").GetComponent<UIGrid>().transform;
				work.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				work.transform.localScale	 = new Vector3(1.0f, 1.0f ,1.0f) ;
				m_pProductItemManager[i] = work.GetComponent<ProductItemManager>();
				m_pProductItemManager[i].Initilaze();
				m_pProductList.Add(work);
			}
		}
		UIGrid sgrid = transform.FindChild("SetList/List/Grid").GetComponent<UIGrid>();
		sgrid.repositionNow = true;
		// m_pProductList now holds exactly m_iCostMax rows, so this bound is in range. With a
		// capacity of 0 it does nothing.
		for(int i=0; i<m_iCostMax; i+=1){
			Vector3 pos = m_pProductList[i].transform.localPosition;
            pos.z = 0f;
            m_pProductList[i].transform.localPosition = pos;
		}
		CheckItemCost();
	}
	
	/// <summary>
	/// Shows the panel and the "on" button for m_eType and hides those of m_ePrevType. If the two
	/// are equal, the later SetActive(false) wins and the panel ends up hidden, which is why
	/// callers only run it when they differ.
	/// </summary>
	public void DispBase()
	{
		m_pBaseObj[(int)m_eType].SetActive(true);
		m_pBaseObj[(int)m_ePrevType].SetActive(false);
		m_pTypeBtnObj[(int)m_eType].transform.FindChild("BtnOn").gameObject.SetActive(true);
		m_pTypeBtnObj[(int)m_eType].transform.FindChild("BtnOff").gameObject.SetActive(false);
		m_pTypeBtnObj[(int)m_ePrevType].transform.FindChild("BtnOn").gameObject.SetActive(false);
		m_pTypeBtnObj[(int)m_ePrevType].transform.FindChild("BtnOff").gameObject.SetActive(true);
	}

	void Update () {
	
		switch(m_eState)
		{
		case State.None:
			break;
		case State.Download:
			// Returns false while the request is pending. On a failure it has already switched to
			// Error itself, so only success moves to Wait.
			if(_RentalHeroDownloadProc())
			{
				m_eState = State.Wait;
				GlobalVariable.Instance.LoadingObjDispOff();
			}
			break;
		case State.Wait:
			// 戻るボタンならキャンセルボタンを押したものとみなす
			if(GlobalVariable.Instance.IsPressBackKey()){
				InuOnButtonClick(m_pCloseBtnObj);
				break;
			}
			// Tab clicks only change m_eType, and the panels are swapped here.
			if(m_eType != m_ePrevType)
			{
				DispBase();
				m_ePrevType = m_eType;
			}
			// While m_bInfo is set the index is left in place, so GetSelectMagicType or
			// GetSelectCharaType can read it.
			if(m_iSelectIndex != -1 && !m_bInfo)
			{				
				if(ProductItem())
				{
					CheckItemCost();
				}
				// Cleared whether or not a slot took the item, so each click adds at most one.
				m_iSelectIndex = -1;
			}
			break;
		case State.CheckDlg:
			if(m_pDialog == null){ break; }
			
			// The state is not changed after starting the battle. The menu ends through the
			// m_bClose and m_bSelect flags instead.
			if(m_pDialog.IsCrystal())
			{
				GlobalVariable.Instance.CloseDialog();
				m_pDialog = null;
				if(GlobalVariable.Instance.IsSufficientAssetCost(AssetCostKind.Crystal, GlobalVariable.Instance.GetRecoveryPlayCost()))
				{
					_StartRecoveryBattle();
				}
				else
				{
					MessageManager pMsg = MessageManager.Instance;
					GlobalVariable.Instance.ShowDialog(BtnType.ShopBtn, pMsg.GetText(Msg.DLG_GOTO_SHOP_TITLE_01), 
						pMsg.GetText(Msg.DLG_GOTO_SHOP_MSG_01, pMsg.GetText(Msg.IFO_CRYSTAL_NAME)), false, string.Empty);
					m_pDialog	 = GlobalVariable.Instance.GetDialogBoxManager();
					m_eState	 = State.ShopDlg;
				}
				break;
			}
			
			// Cancelling returns to normal input with the set list unchanged.
			if(m_pDialog.IsClose())
			{
				GlobalVariable.Instance.CloseDialog();
				m_pDialog = null;
				m_eState = State.Wait;
			}
			break;
		case State.ShopDlg:
			if(m_pDialog == null){ break; }
			
			if(m_pDialog.IsShop())
			{
				GlobalVariable.Instance.CloseDialog();
				m_pDialog  = null;
				// Only flags the choice, and the menu itself stays open in Wait.
				m_bShop = true;
				m_eState = State.Wait;
				break;
			}
			
			if(m_pDialog.IsClose())
			{
				GlobalVariable.Instance.CloseDialog();
				m_pDialog = null;
				m_eState = State.Wait;
			}
			break;
		// Waits for OK on the error dialog opened by the download step, then asks to close and
		// goes idle.
		case State.Error:
			
			DialogBoxManager pDlg = GlobalVariable.Instance.GetDialogBoxManager();
			if(pDlg.IsOk())
			{
				GlobalVariable.Instance.CloseDialog();
				m_bClose = true;
				m_eState = State.None;
			}
			break;
		case State.End:
			break;
		}
		return;
	}
	#endregion
	
	
	#region PublicMethod
	
	#region Product
	/// <summary>
	/// Scans the slots in order and stops at the first one that already holds the selected item,
	/// which it increments, or the first empty one, which it fills. For example, with [Fire, Ice,
	/// empty], choosing Ice bumps slot 1 and choosing Wind fills slot 2. It returns false only when
	/// every slot holds something else or there are no slots. Cost is not checked here:
	/// CheckItemCost and InuOnButtonClick keep unaffordable items unselectable.
	/// </summary>
	public bool ProductItem()
	{
		
		for(int i=0; i<m_iCostMax; i+=1){
			if(m_eType == RecoveryType.Magic)
			{
				if(m_pProductItemManager[i].GetMagicType() == m_pMagicItemManager[m_iSelectIndex].GetMagicType()){
					m_pProductItemManager[i].AddNum();
				}
				else
				{
					if(m_pProductItemManager[i].IsSet()){
						continue;
					}
					int level = MagicManager.Instance.GetMagicLevel(m_pMagicItemManager[m_iSelectIndex].GetMagicType());
					m_pProductItemManager[i].SetImage(m_pMagicItemManager[m_iSelectIndex].GetMagicType());
					m_pProductItemManager[i].SetCost(m_pMagicItemManager[m_iSelectIndex].GetCost());
					m_pProductItemManager[i].SetLevel(level);
				}
				AddCost(m_pMagicItemManager[m_iSelectIndex].GetCost());
			}
			else
			{
				// Heroes stack only when both type and level match.
				if(m_pProductItemManager[i].GetHeroType() == m_pHeroItemManager[m_iSelectIndex].GetHeroType() && 
					m_pProductItemManager[i].GetLevel() == m_pHeroItemManager[m_iSelectIndex].GetHeroLevel()){
					m_pProductItemManager[i].AddNum();
				}
				else
				{
					if(m_pProductItemManager[i].IsSet()){
						continue;
					}
					m_pProductItemManager[i].SetImage(m_pHeroItemManager[m_iSelectIndex].GetHeroType());
					m_pProductItemManager[i].SetLevel(m_pHeroItemManager[m_iSelectIndex].GetHeroLevel());
					m_pProductItemManager[i].SetCost(m_pHeroItemManager[m_iSelectIndex].GetCost());
					m_pProductItemManager[i].SetUserID(m_pHeroItemManager[m_iSelectIndex].GetUserID());
				}
				AddCost(m_pHeroItemManager[m_iSelectIndex].GetCost());
				// Marks the hero as placed, which InuOnButtonClick checks to block choosing it
				// again.
				m_pHeroItemManager[m_iSelectIndex].DistSetWindow(true);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Clears one slot and moves every later filled slot one step left, so filled slots stay packed
	/// at the front. For example, [A, B, C] with slot 0 deleted becomes [B, C, empty]. Each moved
	/// slot is cleared after copying and so becomes the target of the next move.
	/// </summary>
	public void DeleteProductItem(int iIndex)
	{
		m_pProductItemManager[iIndex].Initilaze();
		for(int i=iIndex+1; i<m_iCostMax; i+=1){
			if(m_pProductItemManager[i].IsSet()){
				if(m_pProductItemManager[i].GetMagicType() != MagicType.None)
				{
					m_pProductItemManager[i-1].SetImage(m_pProductItemManager[i].GetMagicType());
				}
				else if(m_pProductItemManager[i].GetHeroType() != CharacterType.None)
				{
					m_pProductItemManager[i-1].SetImage(m_pProductItemManager[i].GetHeroType());
				}
				m_pProductItemManager[i-1].SetNum(m_pProductItemManager[i].GetNum());
				m_pProductItemManager[i-1].SetCost(m_pProductItemManager[i].GetCost());
				m_pProductItemManager[i-1].SetLevel(m_pProductItemManager[i].GetLevel());
				m_pProductItemManager[i-1].SetUserID(m_pProductItemManager[i].GetUserID());
				m_pProductItemManager[i].Initilaze();
			}
		}
	}
	
	/// <summary>
	/// Shows the used cost after adding ivalue, then lowers the rest. For example, max 10 and rest
	/// 10 with +6 shows 6 and leaves 4. A negative value refunds.
	/// </summary>
	public void AddCost(int ivalue)
	{
		int iInputCost = m_iCostMax - m_iRestCost;
		iInputCost += ivalue;
		m_pCostNumLabel.text = iInputCost.ToString();
		
		m_iRestCost -= ivalue;
	}
	
	public void CheckItemCost()
	{
		for(int i=0; i<m_pMagicItemManager.Count; i+=1){
			// A magic is Off when it is unaffordable or still locked by the lab level.
			if(m_iRestCost < m_pMagicItemManager[i].GetCost() || !m_pMagicItemManager[i].IsUnlock())
			{
				m_pMagicItemManager[i].SetItemType(RecoveryItemType.Off);
				m_pMagicItemManager[i].DispCost();
			}
			else
			{
				m_pMagicItemManager[i].SetItemType(RecoveryItemType.On);
				m_pMagicItemManager[i].DispCost();
			}
		}
		for(int i=0; i<m_iHeroListNum; i+=1){
			if(m_iRestCost < m_pHeroItemManager[i].GetCost())
			{
				// レンタルヒーローが作成済みのセットリストに存在する場合はプレイボタンやランク装飾を消す処理はしない
				if(!m_pHeroItemManager[i].IsSet())
				{
					m_pHeroItemManager[i].SetItemType(RecoveryItemType.Off);
					m_pHeroItemManager[i].DispBase();
					m_pHeroItemManager[i].DispColor();
				}
			}
			else
			{
					m_pHeroItemManager[i].SetItemType(RecoveryItemType.On);
					m_pHeroItemManager[i].DispBase();
					m_pHeroItemManager[i].DispColor();
			}
		}
	}
	#endregion
	#region PublicAccessors
	
	/// <summary>
	/// The accessors below report the menu's outcome and pending selection to the caller.
	/// </summary>
	public RecoveryType GetRecoveryType()
	{
		return m_eType;
	}
	
	public bool IsClose()
	{
		return m_bClose;
	}
	
	public bool IsBack()
	{
		return m_bBack;
	}
	
	public bool IsSelected()
	{
		return m_bSelect;
	}
	
	public bool IsInfo()
	{
		return m_bInfo;
	}
	
	public bool IsShop()
	{
		return m_bShop;
	}
	
	/// <summary>
	/// Valid only while a selection is pending, that is while m_iSelectIndex is not -1.
	/// </summary>
	public MagicType GetSelectMagicType()
	{
		return m_pMagicItemManager[m_iSelectIndex].GetMagicType();
	}
	
	public CharacterType GetSelectCharaType()
	{
		return m_pHeroItemManager[m_iSelectIndex].GetHeroType();
	}
	#endregion
	
	#endregion // Public


	#region PrivateMethod
	/// <summary>
	/// Clears the outcome flags and any pending selection so a reopened menu starts fresh.
	/// </summary>
	public void Reset()
	{
		m_bClose  	= false;
		m_bBack	  	= false;
		m_bSelect 	= false;
		m_bInfo	  	= false;
		m_bShop	  	= false;
		m_iSelectIndex	= -1;
	}
	/// <summary>
	/// Finds the clicked object by identity in a fixed order: tabs, magic rows, hero rows, delete
	/// buttons, then close, back and OK. Input is ignored while a confirmation or shop dialog is
	/// open.
	/// </summary>
	public void InuOnButtonClick(GameObject obj)
	{
		if(m_eState == State.CheckDlg || m_eState == State.ShopDlg){ return; }
		// 2 is the number of tab buttons, and the index is cast directly to RecoveryType.
		for(int i=0; i<2; i+=1){
			if(obj == m_pTypeBtnObj[i]){
				m_eType = (RecoveryType)i;
				SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
				return;
			}
		}
		for(int i=0; i<m_pMagicList.Count; i+=1){
			// Info buttons work even on Off items and set m_bInfo, so Update does not add the
			// item.
			if(obj == m_pMagicItemManager[i].GetInfoBtnObj()){
				m_iSelectIndex	= i;
				m_bInfo			= true;
				SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
				return;
			}
			else if(obj == m_pMagicList[i] && m_pMagicItemManager[i].GetItemType() == RecoveryItemType.On){
				m_iSelectIndex	= i;
				SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
				return;
			}
		}
		
		for(int i=0; i<m_iHeroListNum; i+=1){
			
			if(obj == m_pHeroItemManager[i].GetInfoBtnObj()){
				m_iSelectIndex	= i;
				m_bInfo			= true;
				SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
				return;
			}
			else if(obj == m_pHeroItemManager[i].gameObject && m_pHeroItemManager[i].GetItemType() == RecoveryItemType.On && !m_pHeroItemManager[i].IsSet()){
				m_iSelectIndex	= i;
				SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
				
				return;
			}
		}
		// A delete removes one unit and refunds its cost. If the slot held a hero, the first
		// placed hero of the same type is unmarked. At zero units the slot is removed and later
		// slots shift left, and CheckItemCost re-enables anything now affordable.
		for(int i=0; i<m_iCostMax; i+=1){
			if(obj == m_pProductItemManager[i].GetDelBtnObj()){
				m_pProductItemManager[i].SubNum();
				AddCost(-m_pProductItemManager[i].GetCost());
				if(m_pProductItemManager[i].GetHeroType() != CharacterType.None)
				{
					for(int j = 0; j < m_iHeroListNum; j+=1)
					{
						if(m_pHeroItemManager[j].IsSet() && m_pHeroItemManager[j].GetHeroType() == m_pProductItemManager[i].GetHeroType())
						{
							m_pHeroItemManager[j].DistSetWindow(false);
							break;
						}
					}
				}
				if(m_pProductItemManager[i].GetNum() <= 0){
					DeleteProductItem(i);
				}
				SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
				CheckItemCost();
				return;
			}
		}
		if(obj == m_pCloseBtnObj){
			m_bClose	= true;
			SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
		}
		else if(obj == m_pBackBtnObj){
			m_bBack		= true;
			// 戻るボタンの時も終了する
			m_bClose = true;
			SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
		}
		else if(obj == m_pOkBtnObj){
			// With nothing spent the set list is empty, so OK does nothing.
			if(m_iCostMax == m_iRestCost){
				
				return;
			}
			else
			{
				
				SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
				// A positive play cost needs crystal confirmation, which Update resolves in
				// CheckDlg. Otherwise the battle starts at once.
				if(GlobalVariable.Instance.GetRecoveryPlayCost() > 0)
				{
					MessageManager pMsg = MessageManager.Instance;
					int iCost = GlobalVariable.Instance.GetRecoveryPlayCost();
					GlobalVariable.Instance.ShowDialog(BtnType.CrystalBtn, pMsg.GetText(Msg.DLG_RECOVERY_CHECK_TITLE), 
						pMsg.GetText(Msg.DLG_RECOVERY_CHECK_MSG, iCost.ToString()), iCost, BtnItemType.Crystal);
					m_pDialog	 = GlobalVariable.Instance.GetDialogBoxManager();
					m_eState	 = State.CheckDlg;
				}
				else
				{
					_StartRecoveryBattle();
				}
			}
		}
	}
	
	/// <summary>
	/// Passes the slot array to the global recovery-item list and raises both close and select, so
	/// the caller sees a confirmed start.
	/// </summary>
	private void _StartRecoveryBattle()
	{
		GlobalVariable.Instance.InitializeRecoveryItem();
		GlobalVariable.Instance.SetRecoveryItemList(m_pProductItemManager);
		m_bClose	= true;
		m_bSelect	= true;
	}
	
	#endregion
	
	#region DownloadMethod
	private void _RentalHeroDownload()
	{
		GlobalVariable lv = GlobalVariable.Instance;
		// Opens the request that _RentalHeroDownloadProc polls from Update.
		m_pConnectInfo = NetworkManager.Instance.Connect("hero_rental_data", lv.GetPlayerUID(), lv.GetServerSID(), null, false);
		m_eState = State.Download;
	}
	
	private	bool _RentalHeroDownloadProc()
	{
		// Parsing happens before the connection error check, so a failed reply whose text does not
		// parse reports the fixed code instead.
		if(!m_pConnectInfo.IsEnd()){ return false; }
		
		DebugLog.Log(m_pConnectInfo.GetDownloadText());
		
		ResultRentalHeroDownload resultbase = new ResultRentalHeroDownload();
		try
		{
			resultbase.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
		}
		catch
		{
			GlobalVariable.Instance.ShowErrorDialog("0523", string.Empty);
			m_eState = State.Error;
			GlobalVariable.Instance.LoadingObjDispOff();
			return false;
		}
		
		if(resultbase.code == "0150")
		{	// 対象データなし
			_SetData(new List<HeroListInfo>());
			GlobalVariable.Instance.LoadingObjDispOff();
			return true;
		}
		
		// Any connection error or any code other than "0000" shows the server code and stops in
		// Error.
		if(m_pConnectInfo.IsError() ||
			resultbase.code != "0000")
		{
			GlobalVariable.Instance.ShowErrorDialog(resultbase.code, string.Empty);
			m_eState = State.Error;
			GlobalVariable.Instance.LoadingObjDispOff();
			return false;
		}
		
		// On success the loading indicator is hidden by Update when this returns true.
		_SetData(resultbase.list);
		return true;
	}
	#endregion
	
	/// <summary>
	/// Goes through the same dispatcher, so the dialog-state guard applies to it.
	/// </summary>
	public void OnOkButtonClick()
	{
		InuOnButtonClick(m_pOkBtnObj);
	}
	
	public void OnCloseButtonClick()
	{
		InuOnButtonClick(m_pCloseBtnObj);
	}
    
    /// <summary>
    /// Download polls the request, Wait takes input, CheckDlg and ShopDlg wait on a dialog, and
    /// Error waits for OK.
    /// </summary>
    private enum State
	{
		None = 0,
		Download,
		Wait,
		CheckDlg,
		ShopDlg,
		Error,
		End
	}
}
