/*
 * Runs the shop and facility build menu as a state machine that Update advances once per frame
 * through m_eState. Reset chooses a menu kind, builds a scrolling list of FacilityMenuBtn clones
 * from the item catalogue, save data or store product list, and sets the first state. Taps arrive
 * through InuOnButtonClick, which acts only in Wait or CrystalList; it applies tutorial limits,
 * free-worker and cost checks, then records a choice or opens a dialog and moves to the matching
 * dialog state. Update then polls that dialog, the store purchase, consumption, receipt
 * verification or the monthly payment check, and spends, adds and syncs assets before reaching
 * End. Callers read the result through IsEnd, IsClose, IsBack, IsShop, GetSelectItem and
 * GetCostList; the last holds costs queued to be spent when a facility is placed.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using System;

// 施設メニュー管理クラス
public class FacilityMenuManager : MonoBehaviour {

	// 状態
	private enum State
	{
		/// <summary>
		/// None becomes Wait on the next Update. End is terminal inside Update, and only a call to
		/// Reset moves the menu out of it again.
		/// </summary>
		None,                   // なし
		Wait,                   // 待機中
        /// <summary>
        /// Entered from the BuyCrystal tap when the system language value is 0. Update then builds
        /// the minor dialog prefab and moves to MinorDlg on the same frame.
        /// </summary>
        MinorDlgInit,           // クリスタルかリアルマネーのダイアログの準備
		MinorDlg,               // クリスタルかリアルマネーのダイアログ
        /// <summary>
        /// Set by _SendPaymentCheck. It is left for the Crystal menu when _SendPaymentCheckProc
        /// returns true, or for Error when the reply fails.
        /// </summary>
        PaymentCheck,           // ブロポ確認
		CrystalDownload,		// クリスタルメニューのダウンロード中
		CrystalList,            // クリスタルメニュー
        /// <summary>
        /// Waits on a cannot-afford dialog and returns to Wait on OK or close.
        /// </summary>
        NotBuy,                 // 購入できない
        BuyDialog,              // 購入確認中
        /// <summary>
        /// A store purchase runs PurchaseProc, then ConsumeProc, then SendReceipt, then DialogBox.
        /// IsPurchaseProc reports the first two and PurchaseError, but not SendReceipt.
        /// </summary>
        PurchaseProc,           // 購入中
        ConsumeProc,            // 消費中
        SendReceipt,            // レシート確認中
		/// <summary>
		/// Shows the purchase-complete dialog. Either OK or close ends the menu with the close flag
		/// set.
		/// </summary>
		DialogBox,              // DialogBox
        MaidError,              // メイド数エラー
        AlchemyMaidError,       // 錬金メイド数エラー
        WorkerDlg,              // 工場メイド購入DLG
        TresureItemDlg,         // 宝アイテム購入DLG
        TresureItemWarnDlg,     // 宝アイテム警告DLG
        SpecialItemDlg,         // 拠点購入DLG
        AlchemyDlg,             // 錬金アイテム購入DLG
        /// <summary>
        /// Error and PurchaseError both wait only for OK on the global dialog, then end with the
        /// back flag set. Closing the dialog any other way leaves the menu in this state.
        /// </summary>
        Error,                  // エラー
        PurchaseError,          // 購入エラー
        End                     // 終了
	}

    // マネージャ
    private MapEditorProc m_pMapEditor;
    /// <summary>
    /// m_pMapEditor, above, is looked up again on every Reset. The singleton managers are cached
    /// once in Awake, and the crystal manager is an instance owned by this menu.
    /// </summary>
    private GlobalVariable m_pGlobalMng;
    private FacilityItemManager m_pFacilityItemMng;
    private QrpgStoreKitManager m_pStoreKitMng;
    private CrystalManager m_pCrystalMng;
    private TutorialManager m_pTutorial;

    // 内部データ
    private State m_eState;                                                         // 状態
	private FacilityAssetMenuKind m_eMenuType;                                      // メニューの種類
	private GameObject m_pBackButton;                                               // 戻るボタン
	private GameObject m_pCloseButton;                                              // 閉じるボタン
	/// <summary>
	/// Bound for the tap search in InuOnButtonClick and for the cost-colour refresh in BuyDialog.
	/// After _InitButton it equals the number of buttons created. After _InitCrystalButton it is
	/// the store list size, which can differ from the number of buttons listed.
	/// </summary>
	private int m_iButtonNum;                                                       // ボタンの数
	/// <summary>
	/// Set by InuOnButtonClick and read by Update in Wait or CrystalList, which acts on the back,
	/// close or item choice. It stays part of the outcome the caller can see after End.
	/// </summary>
	private bool m_bSelected;                                                       // ボタンが選択されたフラグ
	private bool m_bClose;                                                          // 閉じるフラグ
	private bool m_bBack;                                                           // 戻るフラグ
	private bool m_bRestart;                                                        // 再起動フラグ
    /// <summary>
    /// The tapped button. It is kept across dialog states so the confirm step can read its costs,
    /// amounts and item ID, and is set to null on cancel, on error and after non-placement
    /// purchases.
    /// </summary>
    private FacilityMenuBtn m_pSelectItem;                                          // 選択されたボタン
    /// <summary>
    /// Item ID string of the result. Update copies it from m_pSelectItem, the worker purchase sets
    /// it to "Worker", and treasure, shield and alchemy purchases clear it before End.
    /// </summary>
    private string m_eSelectItem = string.Empty;                                    // 選択されたアイテム
    /// <summary>
    /// Product ID of the crystal pack being bought. It is set before PurchaseProduct and the same
    /// value is passed to ConsumeProduct once the purchase completes.
    /// </summary>
    private string m_strProductID;                                                  // マーケットの購入データ
    /// <summary>
    /// Grid world position captured in Awake. Reset moves the grid back to it, so each menu opens
    /// at the start of its list.
    /// </summary>
    private Vector3 m_vButtonPos;                                                   // ボタンリストの位置
    private Vector3 m_vTempTouchPos;                                                // 一時保存用タッチ位置
    private Vector3 m_vTempWindowPos;                                               // 一時保存用ウィンドウ位置
    private UIScrollView m_pScrollViewBase;                                         // スクロールビューの元
	private UIGrid m_pScrollGridBase;                                               // スクロールビューの元ボタンのグリッド
    /// <summary>
    /// Used only by the tutorial branches to scroll a target button into view. Awake disables the
    /// component.
    /// </summary>
    private UICenterOnChild m_pScrollCenterOnChild;
	private GameObject m_pButtonBaseObj;                                            // 元ボタンオブジェクト
	private List<FacilityMenuBtn> m_pButtonList;                                    // ボタンリスト
    /// <summary>
    /// Arrow objects placed on buttons for tutorial steps and for pumps not yet built.
    /// ReleaseButton destroys them, and the worker tutorial tap also clears them.
    /// </summary>
    private List<GameObject> m_pTutorialArrowList;
    private PlateMenuBase m_pGoldNumUI;                                             // 金貨数
    private PlateMenuBase m_pManaNumUI;                                             // 魔力数
    private PlateMenuBase m_pResourceNumUI;                                         // 木材・鉄鉱数
    private PlateMenuBase m_pCrystalUI;                                             // クリスタル数
    /// <summary>
    /// Handle of the request in flight, either the receipt check or the monthly payment check. The
    /// current state decides which Proc method polls it.
    /// </summary>
    private ConnectionInfo m_pConnectInfo;                                          // 接続情報
    /// <summary>
    /// Stays -1 until the monthly check has returned at least once.
    /// </summary>
    private int m_iTotalPayment = -1;                                               // 課金
    /// <summary>
    /// The global dialog box this menu opened most recently. The dialog states poll it and set it
    /// to null after calling CloseDialog.
    /// </summary>
    private DialogBoxManager m_pDialog;                                             // ダイアログ
    private GameObject m_pDlgObj;                                                   // DLGオブジェクト
    private MinorDialogBoxManager m_pDlgMng;                                        // マイナーDlgマネージャ
    /// <summary>
    /// Button chosen in the minor dialog. _InitCrystalButton applies a spending limit only for
    /// Years16 and Years19.
    /// </summary>
    private MinorDialogBtnType m_eSelectBtnType;
    /// <summary>
    /// Amount of the converted resource that BuyDialog adds when two or more costs are short. The
    /// single-shortage tap stores the full cost here, while MultiCostOver stores the clamped
    /// shortfall.
    /// </summary>
    private int m_iBuyCostValue;
    /// <summary>
    /// Set when the go-to-shop button is pressed in BuyDialog. Reset clears it.
    /// </summary>
    private bool m_bShop;                                                           // ショップフラグ
    /// <summary>
    /// Loading prefab shown while the Crystal product list downloads. Update destroys it once the
    /// download stops.
    /// </summary>
    private GameObject m_pLoadingObject;
    /// <summary>
    /// m_bPauseState is set from outside by SetPauseState. During PurchaseProc, m_iPauseStateIndex
    /// moves from 0 to 1 once that flag is seen, and m_iPauseStateCount then counts frames toward
    /// the timeout.
    /// </summary>
    private bool m_bPauseState;
    private int m_iPauseStateCount;
    private int m_iPauseStateIndex;
    /// <summary>
    /// Costs to spend when the selected facility is placed. Reset does not clear this list;
    /// ClearCostList does.
    /// </summary>
    private List<UseAssetCostItem> m_pAssetCostList;
    /// <summary>
    /// Facility passed to Reset. When it is an alchemy lab, the conversion paths write its end
    /// time, output value and return cost.
    /// </summary>
    private FacilityBaseClass m_pBaseClass;
    private bool m_bAlchemy = false;
    /// <summary>
    /// Failed receipt replies so far. ConsumeProc sets it to 0 before the first send.
    /// </summary>
    private int m_iErrorCount;

    // =========================================================================
    // 初期化
    void Awake()
	{
        // マネージャの取得
        m_pGlobalMng = GlobalVariable.Instance;
        m_pFacilityItemMng = FacilityItemManager.Instance;
        m_pStoreKitMng = QrpgStoreKitManager.Instance;
        m_pTutorial = TutorialManager.Instance;
        // A new crystal manager per menu. It carries the last conversion kind and crystal price
        // from a tap to the BuyDialog confirm.
        m_pCrystalMng = new CrystalManager();

        // メニュー部分のUIの取得
        m_pScrollViewBase = transform.FindChild("Button").GetComponent<UIScrollView>();
		m_pScrollGridBase = m_pScrollViewBase.transform.FindChild("Grid").GetComponent<UIGrid>();
        m_pScrollCenterOnChild = m_pScrollViewBase.transform.FindChild("Grid").GetComponent<UICenterOnChild>();
		// The template button is hidden; every menu button is a clone of it made active.
		m_pButtonBaseObj = m_pScrollGridBase.transform.FindChild("item").gameObject;
		m_pButtonBaseObj.SetActive(false);
		m_pButtonList = new List<FacilityMenuBtn>();
		m_pBackButton = transform.FindChild("Window/BackBtn").gameObject;
		m_pCloseButton = transform.FindChild("Window/CloseBtn").gameObject;
        // World position, not local, so Reset can restore it with transform.position.
        m_vButtonPos = m_pScrollGridBase.transform.position;
        m_pGoldNumUI = transform.FindChild("Window/GoldNumUI").GetComponent<PlateMenuBase>();
        m_pManaNumUI = transform.FindChild("Window/ManaNumUI").GetComponent<PlateMenuBase>();
        m_pResourceNumUI = transform.FindChild("Window/ResourceNumUI").GetComponent<PlateMenuBase>();
        m_pCrystalUI = transform.FindChild("Window/CrystalUI").GetComponent<PlateMenuBase>();
        m_pTutorialArrowList = new List<GameObject>();

        // Centering is switched off here; the tutorial code calls CenterOn directly when it needs
        // a button in view.
        m_pScrollViewBase.transform.FindChild("Grid").GetComponent<UICenterOnChild>().enabled = false;

        m_pAssetCostList = new List<UseAssetCostItem>();
    }

    // =========================================================================
    // 終わったかどうか
    public bool IsEnd()
	{
		// Callers poll this; the flag getters below tell how the menu ended.
		return (m_eState == State.End);
	}

    // =========================================================================
    // 閉じるかどうか
    public bool IsClose()
	{
		return m_bClose;
	}

    // =========================================================================
    // 戻るかどうか
    public bool IsBack()
	{
		return m_bBack;
	}

    // =========================================================================
    // ショップに行くかどうか
    public bool IsShop()
    {
        return m_bShop;
    }

    // =========================================================================
    // 再起動かどうか
    public bool IsRestart()
	{
		return m_bRestart;
	}

    // =========================================================================
    // 選択したアイテムを取得
    public string GetSelectItem()
	{
		// Empty after Reset, after a cancel and after purchases that place nothing; otherwise it
		// holds the tapped item ID, or "Worker" after a worker purchase.
		return m_eSelectItem;
	}

    // =========================================================================
    // 選択したアイテムを取得
    public FacilityMenuBtn GetSelectItemData()
    {
        // Null after Reset. For an ordinary facility it is still set when the state reaches End.
        return m_pSelectItem;
    }

    // =========================================================================
    // モニュメントの種類を取得
    public MonumentType GetMonumentType()
	{
		// Needs a selected button, because m_pSelectItem is used without a null check and is null
		// after Reset.
		return m_pSelectItem.GetMonumentType();
	}

    // =========================================================================
    // 生命のモニュメントか
    public bool IsVitaMonument()
    {
        return m_pSelectItem.IsVitaMonument();
    }

    // =========================================================================
    // 錬金かどうか
    public bool IsAlchemyStart()
    {
        // True after an alchemy conversion started, either from the AlchemyDlg OK or from a
        // crystal conversion with an alchemy lab as the base facility.
        return m_bAlchemy;
    }

    // =========================================================================
    // メニュー表示中に決められた施設を作った場合のコストリストを取得
    public List<UseAssetCostItem> GetCostList()
    {
        // Recreates the list if it is null; Awake already creates it.
        if (m_pAssetCostList == null)
        {
            m_pAssetCostList = new List<UseAssetCostItem>();
        }

        return m_pAssetCostList;
    }

    // =========================================================================
    // メニュー表示中に決められた施設を作った場合のコストリストをクリア
    public void ClearCostList()
    {
        if (m_pAssetCostList != null)
        {
            m_pAssetCostList.Clear();
        }
    }

    // =========================================================================
    // ボタン初期化
    private void _InitButton()
    {
        GameObject pNewItem;
        // ReleaseButton also zeroes the count; the catalogue count below then replaces it.
        m_iButtonNum = 0;
		ReleaseButton();
		// Starts as the full catalogue count for this menu kind, including entries skipped below;
		// those are subtracted at the end.
		m_iButtonNum = m_pFacilityItemMng.GetItemNum(m_eMenuType);
		int iNameOffset = 0;
		int iSameFacilityNum = 0;
        // rtt becomes how many of the entry's type are already built or stored, the count passed
        // to the build-limit check.
        int rtt; 
        int i;
		if (m_iButtonNum > 0) {
            if (m_eMenuType == FacilityAssetMenuKind.Shield)
            {
                iNameOffset = 1;
            }
			for (i = 0; i < m_iButtonNum; ++i)
            {
                FacilityType eFacilityType = m_pFacilityItemMng.GetItem(m_eMenuType, i).GetFacilityType();
                // Staircases, monuments and special decorations get no catalogue button. Monuments
                // and special decorations are added below from save data.
                if (eFacilityType == FacilityType.BlockStaircaseL ||
                    eFacilityType == FacilityType.BlockStaircaseR ||
                    MapManager.Instance.IsMonument(eFacilityType) ||
                    MapManager.Instance.IsSpDeco(eFacilityType))
                {
                    ++iSameFacilityNum;
                    continue;
                }
				// Each clone is parented to the grid with zero local position and unit scale, and
				// the grid lays it out when repositioned.
				pNewItem = (GameObject)Instantiate(m_pButtonBaseObj);	// ボタンオブジェクトを生成
				pNewItem.SetActive(true);
                // Skipped entries do not use up a number, and the Shield menu starts at 1. For
                // example, in the Shield menu, index 3 with one entry skipped before it is named
                // item003.
                pNewItem.name = "item" + (i + iNameOffset - iSameFacilityNum).ToString("d3");
				pNewItem.transform.parent = m_pScrollGridBase.transform;
				pNewItem.transform.localPosition = new Vector3(0f, 0f, 0f);
				pNewItem.transform.localScale = new Vector3(1f, 1f, 1f);
				// Dragging on a button scrolls the shared scroll view instead of being lost on the
				// button.
				pNewItem.GetComponent<UIDragScrollView>().scrollView = m_pScrollViewBase;
				FacilityMenuBtn pItem = pNewItem.GetComponent<FacilityMenuBtn>();
				pItem.Initialize(m_pFacilityItemMng.GetItem(m_eMenuType, i));
				m_pButtonList.Add(pItem);

                // A button at its capacity maximum is left as Initialize set it, with no push or
                // grey-out change here.
                if (pItem.IsCapacityMax())
                {
                    // 最大数生成されている場合は押せないように設定
                    continue;
                }
                else if (pItem.GetItemID() == "Worker" ||
                    pItem.GetItemID() == "AddFriend" ||
                    pItem.GetItemID() == "AddRecovery")
                {
                    // メイドとフレンドと倉庫のボタンはグレーにしない
                    continue;
                }

                // 建てられる残り数を計算
                if (MapManager.Instance.IsFacilityTrapType(eFacilityType))
                {
                    // Any trap type counts its own trap data, any block type counts all blocks,
                    // and any wall type counts all walls together; other types count only their
                    // own facilities.
                    rtt = MapManager.Instance.GetTrapDataCount(eFacilityType);
                }
                else if (MapManager.Instance.IsBlockType(eFacilityType))
                {
                    rtt = MapManager.Instance.GetBlockNum();
                }
                else if (MapManager.Instance.IsFacilityWallType(eFacilityType))
                {
                    rtt = MapManager.Instance.GetFacilityWallCount();
                }
                else
                {
                    rtt = MapManager.Instance.GetFacilityCount(eFacilityType);
                }

                // Stored items of the same type count as built, and for walls any stored wall
                // counts. This keeps stored items from raising the remaining build count.
                for (int rr = 0; rr < GlobalVariable.Instance.GetStorageItemNum(); ++rr)
                {
                    StorageSaveItem item = GlobalVariable.Instance.GetStorageItem(rr);

                    if (item != null)
                    {
                        if (MapManager.Instance.IsFacilityWallType(eFacilityType))
                        {
                            if (MapManager.Instance.IsFacilityWallType(item.GetFacilityType()) == false)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if (item.GetFacilityType() != eFacilityType)
                            {
                                continue;
                            }
                        }
                        rtt += item.GetNum();
                    }
                }


                // The fortress level sets the build limit for every entry. The fortress is looked
                // up again for each catalogue entry.
                FacilityBaseClass facility = MapManager.Instance.GetFacilityData(FacilityType.Fortress);
                int rut;
                // rut receives the remaining count shown on the grey-out label.
                if (FacilityItemManager.Instance.IsFacilityCreate(facility.GetLevel(), rtt, eFacilityType, out rut))
                {
                    // 作成可能な施設の場合はボタンを押せるように設定
                    pItem.SetPush(true);
                }
                else
                {
                    // 作成不可能な施設の場合はグレーアウト
                    pItem.SetGrayOut();
                    // The button cannot be tapped and shows the remaining count from rut.
                    pItem.SetPush(false);

                    // 消せる施設が作られている場合は残り数にカウント
                    pItem.SetGrayOutLabel(rut);
                }
			}
		}

        // The Decoration menu appends buttons from save data after the catalogue: one per saved
        // monument type other than None, but only while monuments are active, then the special
        // decorations.
        if (m_eMenuType == FacilityAssetMenuKind.Decoration)
        {
            int monumentNum;
            // When monuments are inactive the count is forced to 0, so no monument buttons are
            // made.
            int iMonumentNum = m_pGlobalMng.GetMonumentSaveInfoCount();
            if (m_pGlobalMng.IsActiveMonument() == false)
            {
                iMonumentNum = 0;
            }

            for (i = 0; i < iMonumentNum; i++)
            {
                MonumentSaveInfo info = m_pGlobalMng.GetMonumentSaveInfo(i);
                monumentNum = info.GetNum();
                MonumentType eType = info.GetMonumentType();
                if (eType == MonumentType.None)
                {
                    continue;
                }
                pNewItem = (GameObject)Instantiate(m_pButtonBaseObj);	// ボタンオブジェクトを生成
                pNewItem.SetActive(true);
                // These names continue from the list count; with 12 buttons already listed, the
                // next is item012.
                pNewItem.name = "item" + m_pButtonList.Count.ToString("d3");
                pNewItem.transform.parent = m_pScrollGridBase.transform;
                pNewItem.transform.localPosition = new Vector3(0f, 0f, 0f);
                pNewItem.transform.localScale = new Vector3(1f, 1f, 1f);
                pNewItem.GetComponent<UIDragScrollView>().scrollView = m_pScrollViewBase;
                FacilityMenuBtn pMonumentItem = pNewItem.GetComponent<FacilityMenuBtn>();
                // Monument buttons are set up from the type and the saved count, not from a
                // catalogue item.
                pMonumentItem.Initialize(eType, monumentNum);
                m_pButtonList.Add(pMonumentItem);
                ++m_iButtonNum;
            }

            // 拠点
            for (i = 0; i < SpecialDecoManager.Instance.GetSpDecoInfoNum(); i++)
            {
                SpecialDecoInfo info = SpecialDecoManager.Instance.GetSpDecoInfo(i);
                if (info == null)
                {
                    continue;
                }
                // A special decoration is listed only during its event time, with save data of a
                // real facility type and a stored count above 0.
                if (!info.IsEventTime())
                {
                    continue;
                }
                SpDecoSaveInfo save = m_pGlobalMng.GetSpDecoSaveInfo(SpecialDecoManager.Instance.GetFacilityType(info.GetSpDecoType()));
                if (save == null)
                {
                    continue;
                }
                if (save.GetNum() <= 0)
                {
                    continue;
                }
                if (save.GetFacilityType() == FacilityType.None)
                {
                    continue;
                }
                pNewItem = (GameObject)Instantiate(m_pButtonBaseObj);	// ボタンオブジェクトを生成
                pNewItem.SetActive(true);
                // Special decoration buttons use the addSpItem prefix with the list count as their
                // number.
                pNewItem.name = "addSpItem" + m_pButtonList.Count.ToString("d3");
                pNewItem.transform.parent = m_pScrollGridBase.transform;
                pNewItem.transform.localPosition = new Vector3(0f, 0f, 0f);
                pNewItem.transform.localScale = new Vector3(1f, 1f, 1f);
                pNewItem.GetComponent<UIDragScrollView>().scrollView = m_pScrollViewBase;
                FacilityMenuBtn pMonumentItem = pNewItem.GetComponent<FacilityMenuBtn>();
                pMonumentItem.Initialize(info.GetSpDecoType(), save.GetNum());
                m_pButtonList.Add(pMonumentItem);
                ++m_iButtonNum;
            }
        }

        // メイド
        if (m_eMenuType == FacilityAssetMenuKind.Shield)
        {
            // Worker buttons exist only in the Shield menu. The regular worker item is looked up
            // by the current worker count.
            int workerNum = m_pGlobalMng.GetWorkerNum();
            FacilityWorkerItem item = m_pFacilityItemMng.GetWorkerItem(workerNum);

            // The regular worker button is shown only below 5 workers and when a worker item
            // exists for the current count.
            if (workerNum < 5 && item != null)
            {
                pNewItem = (GameObject)Instantiate(m_pButtonBaseObj);	// ボタンオブジェクトを生成
                pNewItem.SetActive(true);
                // The three worker buttons are named AddWorker000, AddWorker001 and AddWorker002
                // and initialised with 1, 2 and 3 as the second argument.
                pNewItem.name = "AddWorker" + "000";
                pNewItem.transform.parent = m_pScrollGridBase.transform;
                pNewItem.transform.localPosition = new Vector3(0f, 0f, 0f);
                pNewItem.transform.localScale = new Vector3(1f, 1f, 1f);
                pNewItem.GetComponent<UIDragScrollView>().scrollView = m_pScrollViewBase;

                FacilityMenuBtn pItem = pNewItem.GetComponent<FacilityMenuBtn>();
                pItem.Initialize(item, 1);
                // Worker buttons are made pushable here; the cost is checked when they are tapped.
                pItem.SetPush(true);
                m_pButtonList.Add(pItem);

                ++m_iButtonNum;
            }

            // チュートリアル中はさぼる
            if (!m_pTutorial.IsProcess())
            {
                // 拡張上限を超えてなければ課金メイドを表示

                if (workerNum < 4)
                {
                    // With 2 workers the paid worker uses item 5; with 0, 1 or 3 it uses item 6.
                    item = m_pFacilityItemMng.GetWorkerItem(workerNum == 2 ? 5 : 6);
                    pNewItem = (GameObject)Instantiate(m_pButtonBaseObj);	// ボタンオブジェクトを生成
                    pNewItem.SetActive(true);
                    pNewItem.name = "AddWorker" + "001";
                    pNewItem.transform.parent = m_pScrollGridBase.transform;
                    pNewItem.transform.localPosition = new Vector3(0f, 0f, 0f);
                    pNewItem.transform.localScale = new Vector3(1f, 1f, 1f);
                    pNewItem.GetComponent<UIDragScrollView>().scrollView = m_pScrollViewBase;

                    FacilityMenuBtn pItem = pNewItem.GetComponent<FacilityMenuBtn>();
                    pItem.Initialize(item, 2);
                    pItem.SetPush(true);
                    m_pButtonList.Add(pItem);

                    ++m_iButtonNum;
                }

                // 課金メイドが拡張MAXに達してなければ追加拡張メイドを表示
                if (workerNum == 2)
                {
                    // The third worker button uses item 7 and is shown only at exactly 2 workers
                    // outside the tutorial.
                    item = m_pFacilityItemMng.GetWorkerItem(7);
                    pNewItem = (GameObject)Instantiate(m_pButtonBaseObj);	// ボタンオブジェクトを生成
                    pNewItem.SetActive(true);
                    pNewItem.name = "AddWorker" + "002";
                    pNewItem.transform.parent = m_pScrollGridBase.transform;
                    pNewItem.transform.localPosition = new Vector3(0f, 0f, 0f);
                    pNewItem.transform.localScale = new Vector3(1f, 1f, 1f);
                    pNewItem.GetComponent<UIDragScrollView>().scrollView = m_pScrollViewBase;

                    FacilityMenuBtn pItem = pNewItem.GetComponent<FacilityMenuBtn>();
                    pItem.Initialize(item, 3);
                    pItem.SetPush(true);
                    m_pButtonList.Add(pItem);

                    ++m_iButtonNum;
                }
            }
        }

        // Skipped catalogue entries were counted in m_iButtonNum and are subtracted here. Extra
        // buttons added above were counted separately, so the total matches the buttons created.
        m_iButtonNum -= iSameFacilityNum;

        // Asks the grid to lay out the new children on its next update.
        m_pScrollGridBase.repositionNow = true;

        // チュートリアル中
        if (m_pTutorial.IsProcess())
        {
            // During the tutorial, the Treasure menu is disabled entirely; the per-step branches
            // below can still apply on top of it.
            if (m_eMenuType == FacilityAssetMenuKind.Treasure)
            {
                // 全て押せないように上書き
                for (i = 0; i < m_pButtonList.Count; ++i)
                {
                    m_pButtonList[i].SetPush(false);
                    m_pButtonList[i].SetGrayOut();
                    m_pButtonList[i].SetGrayOutLabel(string.Empty);
                }
            }

            // Each SHOP_ITEM step puts an arrow on the one allowed button, scrolls it into view
            // and greys out every other button with an empty label.
            if (m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_BLOCK_BTN)
            {
                // ブロックボタンしか押せないように上書き
                pNewItem = (GameObject)Instantiate(TutorialManager.Instance.GetArrowObject());
                pNewItem.name = "Arrow";
                pNewItem.SetActive(true);
                pNewItem.transform.parent = _GetItem(FacilityType.Block).transform;
                pNewItem.transform.localScale = new Vector3(1f, 1f, 1f);
                // The arrow is a child of the button, so it moves with it, placed 200 units above
                // it.
                pNewItem.transform.localPosition = new Vector3(0f, 200f, 0f);
                UIWidget widget = pNewItem.transform.FindChild("Sprite").GetComponent<UIWidget>();
                widget.depth = 50;
                m_pTutorialArrowList.Add(pNewItem);
                m_pScrollCenterOnChild.CenterOn(_GetItem(FacilityType.Block).transform);

                for (i = 0; i < m_pButtonList.Count; ++i)
                {
                    if (m_pButtonList[i].GetFacilityType() == FacilityType.Block)
                    {
                        continue;
                    }
                    m_pButtonList[i].SetPush(false);
                    m_pButtonList[i].SetGrayOut();
                    m_pButtonList[i].SetGrayOutLabel(string.Empty);
                }
            }
            else if (m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_GOLDPOMP_BTN)
            {
                // 金貨ポンプしか押せないように上書き
                pNewItem = (GameObject)Instantiate(TutorialManager.Instance.GetArrowObject());
                pNewItem.name = "Arrow";
                pNewItem.SetActive(true);
                pNewItem.transform.parent = _GetItem(FacilityType.GoldPomp).transform;
                pNewItem.transform.localScale = new Vector3(1f, 1f, 1f);
                pNewItem.transform.localPosition = new Vector3(0f, 200f, 0f);
                UIWidget widget = pNewItem.transform.FindChild("Sprite").GetComponent<UIWidget>();
                widget.depth = 50;
                m_pTutorialArrowList.Add(pNewItem);
                m_pScrollCenterOnChild.CenterOn(_GetItem(FacilityType.GoldPomp).transform);

                for (i = 0; i < m_pButtonList.Count; ++i)
                {
                    if (m_pButtonList[i].GetFacilityType() == FacilityType.GoldPomp)
                    {
                        continue;
                    }
                    m_pButtonList[i].SetPush(false);
                    m_pButtonList[i].SetGrayOut();
                    m_pButtonList[i].SetGrayOutLabel(string.Empty);
                }
            }
            else if (m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_MANAPOMP_BTN)
            {
                // 魔力ポンプしか押せないように上書き
                pNewItem = (GameObject)Instantiate(TutorialManager.Instance.GetArrowObject());
                pNewItem.name = "Arrow";
                pNewItem.SetActive(true);
                pNewItem.transform.parent = _GetItem(FacilityType.ManaPomp).transform;
                pNewItem.transform.localScale = new Vector3(1f, 1f, 1f);
                pNewItem.transform.localPosition = new Vector3(0f, 200f, 0f);
                UIWidget widget = pNewItem.transform.FindChild("Sprite").GetComponent<UIWidget>();
                widget.depth = 50;
                m_pTutorialArrowList.Add(pNewItem);
                m_pScrollCenterOnChild.CenterOn(_GetItem(FacilityType.ManaPomp).transform);

                for (i = 0; i < m_pButtonList.Count; ++i)
                {
                    if (m_pButtonList[i].GetFacilityType() == FacilityType.ManaPomp)
                    {
                        continue;
                    }
                    m_pButtonList[i].SetPush(false);
                    m_pButtonList[i].SetGrayOut();
                    m_pButtonList[i].SetGrayOutLabel(string.Empty);
                }
            }
            else if (m_pTutorial.GetNowParam() == TutorialParam.SAKABA_ETC_PLACE)
            {
                // At this step Block, Inn and GuardCamp buttons stay usable in every menu kind;
                // the branches below then narrow it to one type for the Decoration, Offense and
                // Defense menus.
                for (i = 0; i < m_pButtonList.Count; ++i)
                {
                    if (m_pButtonList[i].GetFacilityType() == FacilityType.Block)
                    {
                        continue;
                    }
                    if (m_pButtonList[i].GetFacilityType() == FacilityType.Inn)
                    {
                        continue;
                    }
                    if (m_pButtonList[i].GetFacilityType() == FacilityType.GuardCamp)
                    {
                        continue;
                    }
                    m_pButtonList[i].SetPush(false);
                    m_pButtonList[i].SetGrayOut();
                    m_pButtonList[i].SetGrayOutLabel(string.Empty);
                }

                if (m_eMenuType == FacilityAssetMenuKind.Decoration)
                {
                    // The Block arrow shows only while fewer than 25 blocks are placed.
                    if (25 > MapManager.Instance.GetBlockNum())
                    {
                        pNewItem = (GameObject)Instantiate(TutorialManager.Instance.GetArrowObject());
                        pNewItem.name = "Arrow";
                        pNewItem.SetActive(true);
                        pNewItem.transform.parent = _GetItem(FacilityType.Block).transform;
                        pNewItem.transform.localScale = new Vector3(1f, 1f, 1f);
                        pNewItem.transform.localPosition = new Vector3(0f, 200f, 0f);
                        UIWidget widget = pNewItem.transform.FindChild("Sprite").GetComponent<UIWidget>();
                        widget.depth = 50;
                        m_pTutorialArrowList.Add(pNewItem);
                        m_pScrollCenterOnChild.CenterOn(_GetItem(FacilityType.Block).transform);
                    }

                    for (i = 0; i < m_pButtonList.Count; ++i)
                    {
                        if (m_pButtonList[i].GetFacilityType() == FacilityType.Block)
                        {
                            continue;
                        }
                        m_pButtonList[i].SetPush(false);
                        m_pButtonList[i].SetGrayOut();
                        m_pButtonList[i].SetGrayOutLabel(string.Empty);
                    }
                }
                else if (m_eMenuType == FacilityAssetMenuKind.Offense)
                {
                    // The Inn arrow appears only while the map holds no Inn, but the other buttons
                    // are greyed either way.
                    if (MapManager.Instance.GetFacilityDataNum(FacilityType.Inn, true) == 0)
                    {
                        pNewItem = (GameObject)Instantiate(TutorialManager.Instance.GetArrowObject());
                        pNewItem.name = "Arrow";
                        pNewItem.SetActive(true);
                        pNewItem.transform.parent = _GetItem(FacilityType.Inn).transform;
                        pNewItem.transform.localScale = new Vector3(1f, 1f, 1f);
                        pNewItem.transform.localPosition = new Vector3(0f, 200f, 0f);
                        UIWidget widget = pNewItem.transform.FindChild("Sprite").GetComponent<UIWidget>();
                        widget.depth = 50;
                        m_pTutorialArrowList.Add(pNewItem);
                        m_pScrollCenterOnChild.CenterOn(_GetItem(FacilityType.Inn).transform);
                    }

                    for (i = 0; i < m_pButtonList.Count; ++i)
                    {
                        if (m_pButtonList[i].GetFacilityType() == FacilityType.Inn)
                        {
                            continue;
                        }
                        m_pButtonList[i].SetPush(false);
                        m_pButtonList[i].SetGrayOut();
                        m_pButtonList[i].SetGrayOutLabel(string.Empty);
                    }
                }
                else if (m_eMenuType == FacilityAssetMenuKind.Defense)
                {
                    // Same rule for GuardCamp: an arrow only while none exists, with every other
                    // button greyed out.
                    if (MapManager.Instance.GetFacilityDataNum(FacilityType.GuardCamp, true) == 0)
                    {
                        pNewItem = (GameObject)Instantiate(TutorialManager.Instance.GetArrowObject());
                        pNewItem.name = "Arrow";
                        pNewItem.SetActive(true);
                        pNewItem.transform.parent = _GetItem(FacilityType.GuardCamp).transform;
                        pNewItem.transform.localScale = new Vector3(1f, 1f, 1f);
                        pNewItem.transform.localPosition = new Vector3(0f, 200f, 0f);
                        UIWidget widget = pNewItem.transform.FindChild("Sprite").GetComponent<UIWidget>();
                        widget.depth = 50;
                        m_pTutorialArrowList.Add(pNewItem);
                        m_pScrollCenterOnChild.CenterOn(_GetItem(FacilityType.GuardCamp).transform);
                    }

                    for (i = 0; i < m_pButtonList.Count; ++i)
                    {
                        if (m_pButtonList[i].GetFacilityType() == FacilityType.GuardCamp)
                        {
                            continue;
                        }
                        m_pButtonList[i].SetPush(false);
                        m_pButtonList[i].SetGrayOut();
                        m_pButtonList[i].SetGrayOutLabel(string.Empty);
                    }
                }
            }
            else if (m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_HEROBASE_BTN)
            {
                // 勇者の基地ボタンしか押せないように上書き
                pNewItem = (GameObject)Instantiate(TutorialManager.Instance.GetArrowObject());
                pNewItem.name = "Arrow";
                pNewItem.SetActive(true);
                pNewItem.transform.parent = _GetItem(FacilityType.HeroBase).transform;
                pNewItem.transform.localScale = new Vector3(1f, 1f, 1f);
                pNewItem.transform.localPosition = new Vector3(0f, 200f, 0f);
                UIWidget widget = pNewItem.transform.FindChild("Sprite").GetComponent<UIWidget>();
                widget.depth = 50;
                m_pTutorialArrowList.Add(pNewItem);
                m_pScrollCenterOnChild.CenterOn(_GetItem(FacilityType.HeroBase).transform);

                for (i = 0; i < m_pButtonList.Count; ++i)
                {
                    if (m_pButtonList[i].GetFacilityType() == FacilityType.HeroBase)
                    {
                        continue;
                    }
                    m_pButtonList[i].SetPush(false);
                    m_pButtonList[i].SetGrayOut();
                    m_pButtonList[i].SetGrayOutLabel(string.Empty);
                }
            }
            else if (m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_ARCHER_TOWER_BTN)
            {
                // 攻撃タワーしか押せないように上書き
                pNewItem = (GameObject)Instantiate(TutorialManager.Instance.GetArrowObject());
                pNewItem.name = "Arrow";
                pNewItem.SetActive(true);
                pNewItem.transform.parent = _GetItem(FacilityType.ArrowTower).transform;
                pNewItem.transform.localScale = new Vector3(1f, 1f, 1f);
                pNewItem.transform.localPosition = new Vector3(0f, 200f, 0f);
                UIWidget widget = pNewItem.transform.FindChild("Sprite").GetComponent<UIWidget>();
                widget.depth = 50;
                m_pTutorialArrowList.Add(pNewItem);
                m_pScrollCenterOnChild.CenterOn(_GetItem(FacilityType.ArrowTower).transform);

                // The archer tower step tops gold up to 200 and saves to the server. For example,
                // 150 gold gets 50 added.
                if (m_pGlobalMng.GetGoldValue().GetValue() < 200)
                {
                    m_pGlobalMng.AddAssetCost(AssetCostKind.Gold, 200 - m_pGlobalMng.GetGoldValue().GetValue());

                    // 鯖セーブ
                    FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
                }

                for (i = 0; i < m_pButtonList.Count; ++i)
                {
                    // ArrowTower is the only button left pushable at this step.
                    if (m_pButtonList[i].GetFacilityType() == FacilityType.ArrowTower)
                    {
                        continue;
                    }
                    m_pButtonList[i].SetPush(false);
                    m_pButtonList[i].SetGrayOut();
                    m_pButtonList[i].SetGrayOutLabel(string.Empty);
                }
            }
            else if (m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_WORKER_BTN)
            {
                // メイドしか押せないように上書き
                pNewItem = (GameObject)Instantiate(TutorialManager.Instance.GetArrowObject());
                pNewItem.name = "Arrow";
                pNewItem.SetActive(true);
                // The worker button is assumed to be the last button, since worker buttons are
                // added after the catalogue. The third worker button is not added during the
                // tutorial.
                pNewItem.transform.parent = m_pButtonList[m_pButtonList.Count - 1].transform;
                pNewItem.transform.localScale = new Vector3(1f, 1f, 1f);
                pNewItem.transform.localPosition = new Vector3(0f, 200f, 0f);
                UIWidget widget = pNewItem.transform.FindChild("Sprite").GetComponent<UIWidget>();
                widget.depth = 50;
                m_pTutorialArrowList.Add(pNewItem);

                for (i = 0; i < m_pButtonList.Count; ++i)
                {
                    // Every button except the last is disabled, matching where the arrow was
                    // placed.
                    if (i == (m_pButtonList.Count - 1))
                    {
                        continue;
                    }
                    m_pButtonList[i].SetPush(false);
                    m_pButtonList[i].SetGrayOut();
                    m_pButtonList[i].SetGrayOutLabel(string.Empty);
                }
            }
        }
        // 未設置のポンプに矢印を表示
        else if (m_eMenuType == FacilityAssetMenuKind.Factory)
        {
            // Outside the tutorial, arrows are drawn only in the Factory menu.
            FacilityType[] kindList =
            {
                FacilityType.GoldPomp,
                FacilityType.ManaPomp,
            };

            // Outside the tutorial, the Factory menu points an arrow at each pump that has not
            // been built yet.
            for (i = 0; i < 2; ++i)
            {
                if (MapManager.Instance.GetFacilityCount(kindList[i]) > 0)
                {
                    continue;
                }

                pNewItem = (GameObject)Instantiate(TutorialManager.Instance.GetArrowObject());
                pNewItem.name = "Arrow";
                pNewItem.SetActive(true);
                pNewItem.transform.parent = _GetItem(kindList[i]).transform;
                pNewItem.transform.localScale = new Vector3(1f, 1f, 1f);
                pNewItem.transform.localPosition = new Vector3(0f, 200f, 0f);
                UIWidget widget = pNewItem.transform.FindChild("Sprite").GetComponent<UIWidget>();
                widget.depth = 50;
                m_pTutorialArrowList.Add(pNewItem);
            }
        }
	}

    // =========================================================================
    // 指定した施設のボタンを取得
    private FacilityMenuBtn _GetItem(FacilityType eFacilityType)
    {
        // Linear search that returns the first button of the given facility type, or null when
        // there is none.
        for (int i = 0; i < m_pButtonList.Count; ++i)
        {
            if (m_pButtonList[i].GetFacilityType() == eFacilityType)
            {
                return m_pButtonList[i];
            }
        }

        return null;
    }

    // =========================================================================
    // ボタン初期化
    private void _InitTreasureButton()
	{
        GameObject pNewItem;
		// The list is freed first, then the count restarts at 0 and counts each button added
		// below.
		ReleaseButton();
		m_iButtonNum = 0;

        // コインは決済対応してるなら出す
        if (m_pGlobalMng.IsPaymentService())
        {
            pNewItem = (GameObject)Instantiate(m_pButtonBaseObj);	// ボタンオブジェクトを生成
            pNewItem.SetActive(true);
            pNewItem.name = "item" + m_iButtonNum.ToString("d3");
            pNewItem.transform.parent = m_pScrollGridBase.transform;
            pNewItem.transform.localPosition = new Vector3(0f, 0f, 0f);
            pNewItem.transform.localScale = new Vector3(1f, 1f, 1f);
            pNewItem.GetComponent<UIDragScrollView>().scrollView = m_pScrollViewBase;
            FacilityMenuBtn pItem = pNewItem.GetComponent<FacilityMenuBtn>();
            // Update routes this button and the offer button by the item IDs "BuyCrystal" and
            // "GetCrystal".
            pItem.InitBuyCrystal();
            m_pButtonList.Add(pItem);

            ++m_iButtonNum;
        }

        // クリスタルをもらうアイテムが有効なら出す
        if (NoahManager.Instance.ExistsOffer())
        {
            pNewItem = (GameObject)Instantiate(m_pButtonBaseObj);	// ボタンオブジェクトを生成
            pNewItem.SetActive(true);
            pNewItem.name = "item" + m_iButtonNum.ToString("d3");
            pNewItem.transform.parent = m_pScrollGridBase.transform;
            pNewItem.transform.localPosition = new Vector3(0f, 0f, 0f);
            pNewItem.transform.localScale = new Vector3(1f, 1f, 1f);
            pNewItem.GetComponent<UIDragScrollView>().scrollView = m_pScrollViewBase;
            FacilityMenuBtn pItem = pNewItem.GetComponent<FacilityMenuBtn>();
            pItem.InitGetCrystal();
            // Only the offer button is forced pushable here; catalogue items keep what Initialize
            // set.
            pItem.SetPush(true);
            m_pButtonList.Add(pItem);

            ++m_iButtonNum;
        }

        int iNum = m_pFacilityItemMng.GetItemNum (m_eMenuType);
		int i;
		for (i = 0; i < iNum; ++i) {
            // Catalogue items with IDs Crystal001 to Crystal005 are left out of the treasure list.
            string eID = m_pFacilityItemMng.GetItem(m_eMenuType, i).GetItemID();
            if (eID == "Crystal001")
            {
                continue;
            }
            if(eID == "Crystal002")
            {
                continue;
            }

            if (eID == "Crystal003")
            {
                continue;
            }

            if (eID == "Crystal004")
            {
                continue;
            }

            if (eID == "Crystal005")
            {
                continue;
            }

            pNewItem = (GameObject)Instantiate (m_pButtonBaseObj);	// ボタンオブジェクトを生成
			pNewItem.SetActive (true);
			pNewItem.name = "item" + (m_iButtonNum + i).ToString ("d3");
			pNewItem.transform.parent = m_pScrollGridBase.transform;
			pNewItem.transform.localPosition = new Vector3 (0f, 0f, 0f);
			pNewItem.transform.localScale = new Vector3 (1f, 1f, 1f);
			pNewItem.GetComponent<UIDragScrollView> ().scrollView = m_pScrollViewBase;
			FacilityMenuBtn pItem = pNewItem.GetComponent<FacilityMenuBtn> ();
			pItem.Initialize (m_pFacilityItemMng.GetItem (m_eMenuType, i));
			m_pButtonList.Add (pItem);

			++m_iButtonNum;
		}

        // Unlike _InitButton, this compares only the current tutorial param and does not ask
        // whether the tutorial is in progress.
        if (m_pTutorial.GetNowParam() == TutorialParam.SAKABA_ETC_PLACE)
        {
            for (i = 0; i < m_pButtonList.Count; ++i)
            {
                if (m_pButtonList[i].GetFacilityType() == FacilityType.Block)
                {
                    continue;
                }
                if (m_pButtonList[i].GetFacilityType() == FacilityType.Inn)
                {
                    continue;
                }
                if (m_pButtonList[i].GetFacilityType() == FacilityType.GuardCamp)
                {
                    continue;
                }
                m_pButtonList[i].SetPush(false);
                m_pButtonList[i].SetGrayOut();
                m_pButtonList[i].SetGrayOutLabel(string.Empty);
            }
        }
        m_pScrollGridBase.repositionNow = true;
	}

    // =========================================================================
    // 錬金ボタン初期化
    private void _InitAlchemyButton()
    {
        GameObject pNewItem;
        ReleaseButton();
        m_iButtonNum = 0;

        int i;
        // Lists the alchemy recipes the touched lab may use; the lab comes from the map editor set
        // by Reset.
        int iNum = m_pFacilityItemMng.GetAlchemyDataNum();
        for (i = 0; i < iNum; ++i)
        {
            AlchemyLabItem item = m_pFacilityItemMng.GetAlchemyData(i);
            // Recipes up to one level above the touched lab are listed.
            if (m_pMapEditor.GetTouchObject().GetLevel() + 1 < item.GetLevel())
            {
                // For example, a level 2 lab skips recipes of level 4 and above and lists the
                // rest.
                continue;
            }

            pNewItem = (GameObject)Instantiate(m_pButtonBaseObj);	// ボタンオブジェクトを生成
            pNewItem.SetActive(true);
            pNewItem.name = "item" + (m_iButtonNum + i).ToString("d3");
            pNewItem.transform.parent = m_pScrollGridBase.transform;
            pNewItem.transform.localPosition = new Vector3(0f, 0f, 0f);
            pNewItem.transform.localScale = new Vector3(1f, 1f, 1f);
            pNewItem.GetComponent<UIDragScrollView>().scrollView = m_pScrollViewBase;
            FacilityMenuBtn pItem = pNewItem.GetComponent<FacilityMenuBtn>();
            pItem.Initialize(item);
            m_pButtonList.Add(pItem);

            ++m_iButtonNum;
        }
        // The count is the number of recipes listed, not the full recipe count.
        m_pScrollGridBase.repositionNow = true;
    }

    // =========================================================================
    // クリスタルボタン初期化
    private void _InitCrystalButton()
    {
        GameObject pNewItem;
        List<QrpgStoreItem> pStoreItemList = m_pStoreKitMng.GetStoreItemList();

        ReleaseButton();
        // Buttons follow the Crystal catalogue order, and each item is matched to store data by
        // its mobile ID.
        m_iButtonNum = m_pFacilityItemMng.GetItemNum (FacilityAssetMenuKind.Crystal);
		int i;
		if (m_iButtonNum > 0) {
			for (i = 0; i < m_iButtonNum; ++i) {
				pNewItem = (GameObject)Instantiate (m_pButtonBaseObj);	// ボタンオブジェクトを生成
				pNewItem.SetActive (true);
				pNewItem.name = "item" + i.ToString ("d3");
				pNewItem.transform.parent = m_pScrollGridBase.transform;
				pNewItem.transform.localPosition = new Vector3 (0f, 0f, 0f);
				pNewItem.transform.localScale = new Vector3 (1f, 1f, 1f);
				pNewItem.GetComponent<UIDragScrollView> ().scrollView = m_pScrollViewBase;

                FacilityItem pFacilityItem = m_pFacilityItemMng.GetItem(FacilityAssetMenuKind.Crystal, i);
                // Null when the downloaded store list has no product with this mobile ID.
                QrpgStoreItem pStroeItem = _GetShopDataItem(pFacilityItem.GetMobileID());


                // 課金が通ってない
                if (pStroeItem == null)
                {
                    // When the store has no data for an item, its object is destroyed and no
                    // button is listed. The first object (index 0) is kept but not added to the
                    // list.
                    if (i != 0)
                    {
                        Destroy(pNewItem);
                    }
                }
                else
                {

                    FacilityMenuBtn pItem = pNewItem.GetComponent<FacilityMenuBtn>();
                    pItem.Initialize(pFacilityItem, pStroeItem);

                    // The spending limits apply only when the minor dialog returned Years16 or
                    // Years19; m_iTotalPayment comes from the monthly payment check.
                    if (m_eSelectBtnType == MinorDialogBtnType.Years16)
                    {
                        // Under Years16, a pack is disabled when total plus its price reaches
                        // 2000. For example, a total of 1500 plus a pack of 600 gives 2100, so the
                        // pack is greyed out.
                        if (m_iTotalPayment + pItem.GetPaymentMoneyNum() >= 2000f)
                        {
                            pItem.SetPush(false);
                            pItem.SetGrayOut();
                            pItem.SetGrayOutLabel(string.Empty);
                        }
                    }
                    else if (m_eSelectBtnType == MinorDialogBtnType.Years19)
                    {
                        // Under Years19 the limit is 5000. Other button types get no limit here.
                        if (m_iTotalPayment + pItem.GetPaymentMoneyNum() >= 5000f)
                        {
                            pItem.SetPush(false);
                            pItem.SetGrayOut();
                            pItem.SetGrayOutLabel(string.Empty);
                        }
                    }

                    // Only items with store data are added to the list, so the list can be shorter
                    // than the catalogue.
                    m_pButtonList.Add(pItem);
                }
			}

            m_iButtonNum = pStoreItemList.Count;

        }
		m_pScrollGridBase.repositionNow = true;
	}

    // =========================================================================
    // シールドボタン初期化
    private void _InitShieldButton()
    {
        GameObject pNewItem;
        // One button is built per store product, in store list order, each matched back to a
        // catalogue item by its product ID.
        List<QrpgStoreItem> pStoreItemList = m_pStoreKitMng.GetStoreItemList();

        ReleaseButton();
        m_iButtonNum = pStoreItemList.Count;
        if (m_iButtonNum > 0)
        {
            int i;
            for (i = 0; i < m_iButtonNum; ++i)
            {
                pNewItem = (GameObject)Instantiate(m_pButtonBaseObj);	// ボタンオブジェクトを生成
                pNewItem.SetActive(true);
                pNewItem.name = "item" + i.ToString("d3");
                pNewItem.transform.parent = m_pScrollGridBase.transform;
                pNewItem.transform.localPosition = new Vector3(0f, 0f, 0f);
                pNewItem.transform.localScale = new Vector3(1f, 1f, 1f);
                pNewItem.GetComponent<UIDragScrollView>().scrollView = m_pScrollViewBase;

                FacilityItem pFacilityItem = m_pFacilityItemMng.GetItemFromMobileProductID(pStoreItemList[i].GetProductID());
                FacilityMenuBtn pItem = pNewItem.GetComponent<FacilityMenuBtn>();
                pItem.Initialize(pFacilityItem, pStoreItemList[i]);
                m_pButtonList.Add(pItem);
            }

            m_iButtonNum = pStoreItemList.Count;
        }

        // The same tutorial rule as the treasure list: Block, Inn and GuardCamp stay usable and
        // the rest are greyed.
        if (m_pTutorial.GetNowParam() == TutorialParam.SAKABA_ETC_PLACE)
        {
            for (int i = 0; i < m_pButtonList.Count; ++i)
            {
                if (m_pButtonList[i].GetFacilityType() == FacilityType.Block)
                {
                    continue;
                }
                if (m_pButtonList[i].GetFacilityType() == FacilityType.Inn)
                {
                    continue;
                }
                if (m_pButtonList[i].GetFacilityType() == FacilityType.GuardCamp)
                {
                    continue;
                }
                m_pButtonList[i].SetPush(false);
                m_pButtonList[i].SetGrayOut();
                m_pButtonList[i].SetGrayOutLabel(string.Empty);
            }
        }

        m_pScrollGridBase.repositionNow = true;
    }

    // =========================================================================
    // 指定した商品IDの課金アイテムデータを取得
    private QrpgStoreItem _GetShopDataItem(string productID)
    {
        // Linear search over the store list; returns the first product with the ID, or null.
        List<QrpgStoreItem> itemList = m_pStoreKitMng.GetStoreItemList();
        for(int i = 0; i < itemList.Count; ++i)
        {
            if(itemList[i].GetProductID() == productID)
            {
                return itemList[i];
            }
        }

        return null;
    }

    // =========================================================================
    // リセット
    public void Reset(FacilityAssetMenuKind eMenuType, FacilityBaseClass pBaseClass = null)
	{
		// The scroll position is restored first, so a rebuilt menu opens at the start of its list.
		m_pScrollGridBase.transform.position = m_vButtonPos;

		// The treasure title is the default and is also used for the Crystal menu and any kind not
		// listed.
		Msg eTitleID = Msg.IFO_SHOP_TRASURE_BTN;
		if (eMenuType == FacilityAssetMenuKind.Treasure) {
			eTitleID = Msg.IFO_SHOP_TRASURE_BTN;
		}
		else if (eMenuType == FacilityAssetMenuKind.Factory) {
			eTitleID = Msg.IFO_SHOP_FACTORY_BTN;
		}
		else if (eMenuType == FacilityAssetMenuKind.Decoration) {
			eTitleID = Msg.IFO_SHOP_DECO_BTN;
		}
		else if (eMenuType == FacilityAssetMenuKind.Offense) {
			eTitleID = Msg.IFO_SHOP_OFFENSE_BTN;
		}
		else if (eMenuType == FacilityAssetMenuKind.Defense) {
			eTitleID = Msg.IFO_SHOP_DEFENSE_BTN;
		}
		else if (eMenuType == FacilityAssetMenuKind.Shield) {
			eTitleID = Msg.IFO_SHOP_SHIELD_BTN;
		}
		else if (eMenuType == FacilityAssetMenuKind.Crystal)
		{
			eTitleID = Msg.IFO_SHOP_TRASURE_BTN;
        }
        else if(eMenuType == FacilityAssetMenuKind.Alchemy)
        {
            eTitleID = Msg.IFO_ALCHEMY_TITLE;
        }
        transform.FindChild("Window/Title").GetComponent<UILabel>().text = MessageManager.Instance.GetText(eTitleID);
		// Every outcome flag and the selection are cleared, so a Reset called from inside Update,
		// such as back from the crystal list, starts a fresh menu.
		m_bSelected = false;
		m_bClose = false;
		m_bBack = false;
		m_bRestart = false;
        m_bShop = false;
        m_bAlchemy = false;
        m_pSelectItem = null;
		m_eSelectItem = string.Empty;
        // pBaseClass defaults to null, and only the alchemy paths read it.
        m_pBaseClass = pBaseClass;
        m_pBackButton.SetActive(true);

        // The alchemy menu has no back button.
        if (eMenuType == FacilityAssetMenuKind.Alchemy)
        {
            m_pBackButton.SetActive(false);
        }

		// Buttons and arrows are freed before the kind changes; each builder calls ReleaseButton
		// again.
		ReleaseButton();
        // Looked up on every Reset, since _InitAlchemyButton reads the touched object from it.
        m_pMapEditor = GameObject.Find("MapEditorProcObj").GetComponent<MapEditorProc>();
        m_eMenuType = eMenuType;
		if (m_eMenuType == FacilityAssetMenuKind.Treasure) {
			_InitTreasureButton ();
            m_eState = State.Wait;
		}
        else if (m_eMenuType == FacilityAssetMenuKind.Alchemy)
        {
            _InitAlchemyButton();
            m_eState = State.Wait;
        }
        else if (m_eMenuType == FacilityAssetMenuKind.Crystal)
        {
            int i;
            int iNum = m_pFacilityItemMng.GetItemNum(FacilityAssetMenuKind.Crystal);
            FacilityItem pFacilityItem;
            // The array has one slot per Crystal catalogue item.
            string[] productIDList = new string[iNum];

            for (i = 0; i < iNum; ++i)
            {
                pFacilityItem = m_pFacilityItemMng.GetItem(FacilityAssetMenuKind.Crystal, i);
                productIDList[i] = pFacilityItem.GetMobileID();
            }

            // The loading prefab is parented to the menu, and Update destroys it once the download
            // stops.
            m_pLoadingObject = (GameObject)Instantiate(Resources.Load("Prefab/UI/Loading"));
            m_pLoadingObject.transform.parent = transform;
            m_pLoadingObject.transform.localPosition = new Vector3(0f, 0f, 0f);
            m_pLoadingObject.transform.localScale = new Vector3(1f, 1f, 1f);

            // The product IDs are collected in catalogue order. The list stays in CrystalDownload
            // until the store reports the download finished.
            m_pStoreKitMng.ListupProductData(productIDList);
            // Crystal buttons are not built here; Update builds them after the download.
            m_eState = State.CrystalDownload;
        }
        else
        {
            _InitButton();
            m_eState = State.Wait;
		}
		
		// The resource plates are filled for every menu kind, including Crystal before its
		// download ends.
		m_pGoldNumUI.InitNumber(m_pGlobalMng.GetGoldValue().GetValue(), m_pGlobalMng.GetGoldValue().GetMaxValue(), true);
		m_pManaNumUI.InitNumber(m_pGlobalMng.GetManaValue().GetValue(), m_pGlobalMng.GetManaValue().GetMaxValue(), true);
        m_pResourceNumUI.InitNumber(m_pGlobalMng.GetResourceInfoValue().GetValue(), m_pGlobalMng.GetResourceInfoValue().GetMaxValue(), true);
        m_pCrystalUI.InitNumber(m_pGlobalMng.GetCrystalValue(), m_pGlobalMng.GetCrystalValue(), true);
	}

    // =========================================================================
    // ボタン解放
    public void ReleaseButton()
	{
        // Arrows are destroyed first; some are children of the buttons destroyed next.
        for(int i = 0; i < m_pTutorialArrowList.Count; ++i)
        {
            Destroy(m_pTutorialArrowList[i]);
        }
        m_pTutorialArrowList.Clear();

		int i2 = 0;
		// Entries may already be null, so only live ones are released before the list is cleared.
		for (; i2 < m_pButtonList.Count; i2++) {
			// Entries may be null, so only live buttons are released and destroyed; every slot is
			// then set to null before the list is cleared.
			if(m_pButtonList[i2] != null) {
				m_pButtonList[i2].Release();
				Destroy (m_pButtonList[i2].gameObject);
			}
			m_pButtonList[i2] = null;
		}
		m_pButtonList.Clear();
		// The count stays 0 until a builder sets it again.
		m_iButtonNum = 0;
		// The template stays inactive, so it never shows among the grid children.
		m_pButtonBaseObj.SetActive(false);
	}

    // =========================================================================
    // 更新
    private void Update ()
	{
        // Each state either waits on a dialog or request, or moves on. After the switch the
        // resource plates are refreshed, unless a case returned early.
        switch(m_eState)
        {
            // None moves straight to Wait on the next frame.
            case State.None:
                {
                    m_eState = State.Wait;
                }
                break;
            case State.MinorDlgInit:
                {
                    // The minor dialog is a separate prefab under this menu, not the global dialog
                    // box the other states use.
                    m_pDlgObj = (GameObject)Instantiate(Resources.Load("Prefab/UI/MinorDialogBox"));
                    m_pDlgObj.transform.parent = transform;
                    m_pDlgObj.transform.localPosition = new Vector3(0f, 0f, 0f);
                    m_pDlgObj.transform.localScale = new Vector3(1f, 1f, 1f);
                    m_pDlgMng = m_pDlgObj.GetComponent<MinorDialogBoxManager>();
                    m_pDlgMng.Initialize();
                    m_eState = State.MinorDlg;
                }
                break;
            case State.MinorDlg:
                {
                    if (m_pDlgMng.IsClose())
                    {
                        if (m_pDlgMng.GetSelectBtn() == MinorDialogBtnType.CanselBtn)
                        {
                            // キャンセル
                            m_eState = State.Wait;
                            Destroy(m_pDlgObj);
                            m_pDlgObj = null;
                            m_pDlgMng = null;
                        }
                        else
                        {
                            // 課金情報取得開始
                            m_eSelectBtnType = m_pDlgMng.GetSelectBtn();
                            _SendPaymentCheck();

                            Destroy(m_pDlgObj);
                            m_pDlgObj = null;
                            m_pDlgMng = null;
                        }
                        // The selection is cleared whether or not the player cancelled, so the
                        // dialog result is not read again as a fresh tap.
                        m_eSelectItem = string.Empty;
                        m_pSelectItem = null;
                        m_bSelected = false;
                    }
                }
                break;
            case State.PaymentCheck:
                {
                    // Polls the monthly check each frame; on failure the Proc method has already
                    // moved to Error.
                    if (_SendPaymentCheckProc() == true)
                    {
                        // After a successful check the menu is rebuilt as the Crystal menu, which
                        // starts the store product download.
                        Reset(FacilityAssetMenuKind.Crystal);
                    }
                }
                break;
            case State.CrystalDownload:
                {
                    // Waits while the store is still downloading product data.
                    if (m_pStoreKitMng.IsProcessDownloadingStoreItemList() == true)
                    {
                        break;
                    }

                    Destroy(m_pLoadingObject);
                    m_pLoadingObject = null;

                    if (m_pStoreKitMng.GetError() == true)
                    {
                        // A failed product download shows an error. Closing it ends the menu
                        // through the Error state.
                        m_pGlobalMng.ShowDialog(BtnType.ErrorBtn, MessageManager.Instance.GetText(Msg.DLG_SHOP_MENU_TITLE), MessageManager.Instance.GetText(Msg.DLG_SOCIAL_LOGIN_ERROR_MSG), false, string.Empty);
                        m_eState = State.Error;
                        break;
                    }
                    else
                    {
                        // Buttons are built only after the list arrives, since each catalogue item
                        // needs its store entry.
                        _InitCrystalButton();
                        m_eState = State.CrystalList;
                    }
                }
                break;
            case State.Wait:
            case State.CrystalList:
                // The hardware back key acts as the back button. The return skips the plate
                // refresh for this frame.
                if (m_pGlobalMng.IsPressBackKey())
                {
                    InuOnButtonClick(m_pBackButton);
                    return;
                }
                // Taps flagged by InuOnButtonClick are acted on here: back first, then close, then
                // the selected item.
                if (m_bSelected == true)
                {
                    // 戻るボタン
                    if (m_bBack == true)
                    {
                        // クリスタルリストならトレジャーメニューに切り替え
                        if (m_eState == State.CrystalList)
                        {
                            // Back from the crystal list returns to the treasure menu instead of
                            // closing.
                            Reset(FacilityAssetMenuKind.Treasure);
                        }
                        else
                        {
                            // Back from any other menu ends it with the back flag still set for
                            // the caller.
                            m_eState = State.End;
                        }
                        break;
                    }
                    // 閉じるボタン
                    else if (m_bClose == true)
                    {
                        m_eState = State.End;
                        break;
                    }
                    else if (m_pSelectItem != null)
                    {
                        // The item ID is copied out for the caller; for an ordinary facility it
                        // becomes the result when the state reaches End.
                        m_eSelectItem = m_pSelectItem.GetItemID();
                        if (m_eMenuType == FacilityAssetMenuKind.Crystal)
                        {
                            //　クリスタル施設
                            FacilityItem pFacilityItem = m_pFacilityItemMng.GetItem(FacilityAssetMenuKind.Crystal, m_eSelectItem);
                            if (pFacilityItem.IsStoreItem() == true)
                            {
                                // ストアアイテム
                                m_strProductID = pFacilityItem.GetMobileID();
                                // Starts the platform purchase and resets the pause-timeout state
                                // that PurchaseProc uses.
                                m_pStoreKitMng.PurchaseProduct(m_strProductID);
                                m_pSelectItem = null;
                                m_bSelected = false;
                                m_eState = State.PurchaseProc;
                                m_bPauseState = false;
                                m_iPauseStateIndex = 0;
                                m_iPauseStateCount = 0;
                                break;
                            }
                        }
                        else if (m_eMenuType == FacilityAssetMenuKind.Treasure)
                        {
                            //　トレジャー
                            if (m_eSelectItem == "BuyCrystal")
                            {
                                // Language 0 first asks a question in the minor dialog and runs
                                // the monthly payment check. Every other language goes straight to
                                // the crystal list.
                                if ((int)(m_pGlobalMng.GetSystemData().GetLanguage()) == 0)
                                {
                                    m_eState = State.MinorDlgInit;
                                }
                                else
                                {
                                    Reset(FacilityAssetMenuKind.Crystal);
                                    return;
                                }
                            }
                            else if (m_eSelectItem == "GetCrystal")
                            {
                                // クリスタルをもらうメニュー
                                NoahManager.Instance.Offer();

                                m_eSelectItem = string.Empty;
                                m_eState = State.End;
                            }
                            else
                            {
                                // 購入できるか確認
                                FacilityItem pFacilityItem = m_pFacilityItemMng.GetItem(FacilityAssetMenuKind.Treasure, m_eSelectItem);

                                // 確認ダイアログ
                                MessageManager msgMng = MessageManager.Instance;
                                // Mana is the label for any kind not matched below.
                                AssetCostKind eAssetKind = pFacilityItem.GetRealizationCostKind();
                                int iRealizationValue = m_pSelectItem.GetMoneyNum();
                                int iStockValue = m_pSelectItem.GetCostNum();
                                Msg eCostKindID = Msg.IFO_MANA_NAME;

                                if (eAssetKind == AssetCostKind.Mana)
                                {
                                    eCostKindID = Msg.IFO_MANA_NAME;
                                }
                                else if (eAssetKind == AssetCostKind.Gold)
                                {
                                    eCostKindID = Msg.IFO_GOLD_NAME;
                                }
                                else if (eAssetKind == AssetCostKind.Resource)
                                {
                                    eCostKindID = Msg.IFO_RESOURCE_NAME;
                                }
                                else if (eAssetKind == AssetCostKind.Crystal)
                                {
                                    eCostKindID = Msg.IFO_CRYSTAL_NAME;
                                }
                                string sCostKindName = msgMng.GetText(eCostKindID);
                                string sTitle = msgMng.GetText(Msg.DLG_SHOP_CONSUME_TITLE, sCostKindName);
                                // For example, a gain of 500 shows the kind name, a space, then
                                // 500.
                                string sCostKind = sCostKindName + " " + iRealizationValue.ToString();
                                string sMsg = msgMng.GetText(Msg.DLG_SHOP_CONSUME_MSG, iStockValue.ToString(), sCostKind.ToString());
                                m_pGlobalMng.ShowDialog(BtnType.PurchaseBtn, sTitle, sMsg, false, string.Empty);
                                m_pDialog = m_pGlobalMng.GetDialogBoxManager();
                                m_pDialog.SetActivePointer(true);
                                m_bSelected = false;
                                // No cost check happens here; the treasure dialog state checks the
                                // cost when OK is pressed.
                                m_eState = State.TresureItemDlg;
                            }
                            break;
                        }
                        else if(m_eMenuType == FacilityAssetMenuKind.Shield)
                        {
                            // シールド
                            FacilityItem pFacilityItem = m_pFacilityItemMng.GetItem(FacilityAssetMenuKind.Shield, m_eSelectItem);

                            // 確認ダイアログ
                            MessageManager msgMng = MessageManager.Instance;
                            int iStockValue = m_pSelectItem.GetCostNum();

                            // The shield wording is the default; AddFriend and AddRecovery swap in
                            // their own title and message.
                            Msg eTitleID = Msg.DLG_ADD_SHIELD_TITLE;
                            Msg eMsgID = Msg.DLG_ADD_SHIELD_MSG;


                            if (m_eSelectItem == "AddFriend")
                            {
                                eTitleID = Msg.DLG_ADD_FRIEND_TITLE;
                                eMsgID = Msg.DLG_ADD_FRIEND_MSG;
                            }
                            else if (m_eSelectItem == "AddRecovery")
                            {
                                eTitleID = Msg.DLG_ADD_RECOVERYCOST_TITLE;
                                eMsgID = Msg.DLG_ADD_RECOVERYCOST_MSG;
                            }

                            string sTitle = msgMng.GetText(eTitleID);
                            // The dialog shows the button's cost number.
                            string sMsg = msgMng.GetText(eMsgID, iStockValue.ToString());
                            m_pGlobalMng.ShowDialog(BtnType.PurchaseBtn, sTitle, sMsg, false, string.Empty);
                            m_pDialog = m_pGlobalMng.GetDialogBoxManager();
                            m_pDialog.SetActivePointer(true);
                            m_bSelected = false;
                            // All shield-menu items share SpecialItemDlg; its OK handler tells
                            // them apart by item ID.
                            m_eState = State.SpecialItemDlg;
                            break;
                        }
                        else
                        {
                            // チュートリアル中
                            if (TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_BLOCK_BTN ||
                                TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_GOLDPOMP_BTN ||
                                TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_MANAPOMP_BTN ||
                                TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_HEROBASE_BTN ||
                                TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_ARCHER_TOWER_BTN ||
                                TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_WORKER_BTN)
                            {
                                // Tapping the allowed facility during one of these tutorial steps
                                // advances the tutorial before the menu ends for placement.
                                TutorialManager.Instance.NextStep();
                            }
                        }
                        // Reached for ordinary facilities and for Crystal items that are not store
                        // items; the caller reads the selection.
                        m_eState = State.End;
                    }
                }
                break;
            case State.NotBuy:
                // m_bSelected is left true with no selection, which Wait ignores until the next
                // tap.
                if (m_pDialog.IsOk() || m_pDialog.IsClose())
                {
                    m_pGlobalMng.CloseDialog();
                    m_pDialog = null;
                    m_pSelectItem = null;
                    m_bSelected = true;
                    m_eState = State.Wait;
                }
                break;
            case State.BuyDialog:
                // Waits for the conversion dialog to close; if it closed without IsCrystal set,
                // the menu simply returns to Wait.
                if (m_pDialog.IsClose())
                {
                    bool bEnd = true;

                    if (m_pDialog.IsCrystal())
                    {
                        // The player must hold the crystal price stored by the tap or by
                        // MultiCostOver.
                        if (m_pGlobalMng.IsSufficientAssetCost(AssetCostKind.Crystal, m_pCrystalMng.GetLastCrystal()))
                        {
                            // At most one ordinary cost is short, so converting crystals covers
                            // it. The crystal and resource costs are recorded in m_pAssetCostList
                            // for the caller to apply when the facility is placed, and the menu
                            // ends.
                            if (CostOverCount(m_pSelectItem) <= 1)
                            {
                                m_pAssetCostList.Add(new UseAssetCostItem(AssetCostKind.Crystal, m_pCrystalMng.GetLastCrystal()));
                                if (m_pSelectItem.GetCostType() != AssetCostKind.None)
                                {
                                    // Each entry is the full cost of its own kind; the converted
                                    // one is clamped at 0 when it is spent.
                                    m_pAssetCostList.Add(new UseAssetCostItem(m_pSelectItem.GetCostType(), m_pSelectItem.GetCostNum()));
                                }
                                if (m_pSelectItem.GetSecondCostType() != AssetCostKind.None)
                                {
                                    m_pAssetCostList.Add(new UseAssetCostItem(m_pSelectItem.GetSecondCostType(), m_pSelectItem.GetSecondCostNum()));
                                }

                                if (m_pBaseClass != null)
                                {
                                    if (m_pBaseClass.GetFacilityType() == FacilityType.AlchemyLab)
                                    {
                                        AlchemyClass alchemyClass = (AlchemyClass)m_pBaseClass;
                                        // The end time is now plus the item's conversion time.
                                        alchemyClass.SetEndTime(GlobalVariable.Instance.GetNowTime().Add(m_pSelectItem.GetConvertTime()));
                                        // The lab receives the item's output value as its
                                        // conversion result.
                                        alchemyClass.SetAlchemyValue(m_pSelectItem.GetMoneyNum());
                                        // Half the cost is returned, using integer division. For
                                        // example, a cost of 301 returns 150.
                                        alchemyClass.SetReturnCost(m_pSelectItem.GetCostNum() / 2);
                                        m_bAlchemy = true;
                                    }
                                }


                                // チュートリアル中
                                if (TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_HEROBASE_BTN ||
                                    TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_MANAPOMP_BTN)
                                {
                                    TutorialManager.Instance.NextStep();
                                }
                                m_eState = State.End;
                                // The item ID is copied for the caller, so the facility is placed
                                // with the queued costs.
                                m_eSelectItem = m_pSelectItem.GetItemID();
                            }
                            else
                            {
                                // When two or more costs are short, the crystals are spent and the
                                // resource is added at once. The player stays in the menu to deal
                                // with the other shortage, and the cost colours are refreshed.
                                m_pGlobalMng.UseAssetCost(AssetCostKind.Crystal, m_pCrystalMng.GetLastCrystal(), false);
                                // Adds m_iBuyCostValue of the converted kind, as computed in the
                                // click handler or in MultiCostOver.
                                m_pGlobalMng.AddAssetCost(m_pCrystalMng.GetLastCost(), m_iBuyCostValue);

                                // 鯖セーブ
                                FacilityAutoUpload.Instance.AddSyncUseCrystal(m_pCrystalMng.GetLastCrystal(), CrystalKind.Buy, (int)m_pCrystalMng.GetCrystalBuyTarget());
                                // Crystal use is queued before the save data, and both are sent
                                // together.
                                FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
                                FacilityAutoUpload.Instance.SendAllData();

                                m_eState = State.Wait;
                                m_pSelectItem = null;

                                // The cost labels are recoloured to match the new amounts.
                                for (int i = 0; i < m_iButtonNum; i++)
                                {
                                    m_pButtonList[i].SetCostTextColor();
                                }
                            }

                            // The dialog is closed on both crystal paths once enough crystals are
                            // held.
                            m_pGlobalMng.CloseDialog();
                            m_pDialog = null;
                        }
                        else
                        {
                            // Not enough crystals for the conversion. The same dialog is reused as
                            // a go-to-shop prompt and the state stays BuyDialog, so a shop press
                            // is handled below.
                            string strTitle = MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_TITLE_01);
                            string strMsg = MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_MSG_01, MessageManager.Instance.GetText(Msg.IFO_CRYSTAL_NAME));
                            m_pDialog.Initialize(BtnType.ShopBtn, strTitle, strMsg, false, 0, BtnItemType.Crystal, string.Empty);
                            m_pSelectItem = null;
                        }
                    }
                    else if (bEnd == true)
                    {
                        // Closing without the crystal button returns to Wait with the selection
                        // still set.
                        m_pGlobalMng.CloseDialog();
                        m_pDialog = null;
                        m_eState = State.Wait;
                        break;
                    }
                }
                else if ( m_pDialog.IsShop())
                {
                    // The caller reads IsShop to open the shop; the state is left as is.
                    m_bShop = true;

                    m_pGlobalMng.CloseDialog();
                    m_pDialog = null;
                }
                break;
            case State.MaidError:
                // OK and close both dismiss the dialog and return to Wait; the selection was
                // cleared when the tap failed.
                if (m_pDialog != null)
                {
                    if (m_pDialog.IsOk())
                    {
                        m_pGlobalMng.CloseDialog();
                        m_pDialog = null;
                        m_eState = State.Wait;
                    }
                    else if (m_pDialog.IsClose())
                    {
                        m_pGlobalMng.CloseDialog();
                        m_pDialog = null;
                        m_eState = State.Wait;
                    }
                }
                break;
            case State.AlchemyMaidError:
                if (m_pDialog != null)
                {
                    // The shop button switches to the Shield menu, which lists the worker items;
                    // Reset sets the state again itself.
                    if (m_pDialog.IsShop())
                    {
                        m_pGlobalMng.CloseDialog();
                        m_pDialog = null;
                        m_eState = State.Wait;

                        Reset(FacilityAssetMenuKind.Shield);
                    }
                    else if (m_pDialog.IsClose())
                    {
                        m_pGlobalMng.CloseDialog();
                        m_pDialog = null;
                        m_eState = State.Wait;
                    }
                }
                break;
            case State.WorkerDlg:
                if (m_pDialog != null)
                {
                    if (m_pDialog.IsOk())
                    {
                        // Cost is spent and workers are added only on OK; the cost was checked
                        // when the tap opened this dialog.
                        m_pGlobalMng.UseAssetCost(m_pSelectItem.GetCostType(), m_pSelectItem.GetCostNum(), false);
                        m_pGlobalMng.AddWorker(m_pSelectItem.GetAddWorkerNum());

                        // 鯖セーブ
                        FacilityAutoUpload.Instance.AddSyncPlayerSaveData();

                        if(m_pSelectItem.GetCostType() == AssetCostKind.Crystal)
                        {
                            // Only crystal payments are reported as crystal use.
                            FacilityAutoUpload.Instance.AddSyncUseCrystal(m_pSelectItem.GetCostNum(), CrystalKind.Buy, (int)CrystalBuyTarget.Maid);
                        }

                        FacilityAutoUpload.Instance.SendAllData();

                        // Ends with "Worker" as the selection and m_bSelected set.
                        m_eSelectItem = "Worker";
                        m_bSelected = true;
                        m_eState = State.End;
                        m_pGlobalMng.CloseDialog();
                        m_pDialog = null;
                    }
                    else if (m_pDialog.IsClose())
                    {
                        // During the BUY_WORKER_BTN tutorial step, closing the worker dialog is
                        // ignored, so the player must confirm.
                        if (TutorialManager.Instance.GetNowParam() == TutorialParam.BUY_WORKER_BTN)
                        {
                            break;
                        }

                        m_pSelectItem = null;
                        m_bSelected = false;
                        m_eState = State.Wait;
                        m_pGlobalMng.CloseDialog();
                        m_pDialog = null;
                    }
                }
                break;
            case State.TresureItemDlg:
            case State.TresureItemWarnDlg:
            case State.SpecialItemDlg:
            case State.AlchemyDlg:
                if (m_pDialog != null)
                {
                    if (m_pDialog.IsOk())
                    {
                        m_pGlobalMng.CloseDialog();
                        m_pDialog = null;

                        if (m_eState == State.TresureItemDlg || m_eState == State.TresureItemWarnDlg)
                        {
                            // 購入成功
                            int iRealizationValue = m_pSelectItem.GetMoneyNum();
                            int iStockValue = m_pSelectItem.GetCostNum();
                            FacilityItem pFacilityItem = m_pFacilityItemMng.GetItem(FacilityAssetMenuKind.Treasure, m_eSelectItem);
                            // The cost is checked again on OK, since it was not checked when the
                            // dialog opened. If it is now short, nothing is spent and the menu
                            // still ends.
                            if (m_pGlobalMng.IsSufficientAssetCost(pFacilityItem.GetCostKind(), iStockValue))
                            {
                                // 資産が溢れるかどうか確認
                                if (m_eState == State.TresureItemDlg && m_pGlobalMng.FullCheckAssetCost(pFacilityItem.GetRealizationCostKind(), iRealizationValue))
                                {
                                    // The purchase sound is stopped and the cancel sound played
                                    // before the warning opens.
                                    SoundManager.Instance.StopSE(SE_LIST.SYS_PURCHASE);
                                    SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
                                    Msg eMsgID = Msg.IFO_MANA_NAME;
                                    AssetCostKind type = pFacilityItem.GetRealizationCostKind();
                                    if (type == AssetCostKind.Mana)
                                    {
                                        eMsgID = Msg.IFO_MANA_NAME;
                                    }
                                    else if (type == AssetCostKind.Gold)
                                    {
                                        eMsgID = Msg.IFO_GOLD_NAME;
                                    }
                                    else if (type == AssetCostKind.Resource)
                                    {
                                        eMsgID = Msg.IFO_RESOURCE_NAME;
                                    }
                                    else if (type == AssetCostKind.Crystal)
                                    {
                                        eMsgID = Msg.IFO_CRYSTAL_NAME;
                                    }
                                    string sCostKind = MessageManager.Instance.GetText(eMsgID);
                                    string sTitle = MessageManager.Instance.GetText(Msg.DLG_FULL_WARN_TITLE);
                                    string sMsg = MessageManager.Instance.GetText(Msg.DLG_FULL_WARN_MSG, sCostKind, sCostKind);
                                    m_pGlobalMng.ShowDialog(BtnType.PurchaseBtn, sTitle, sMsg, false, string.Empty);
                                    m_pDialog = m_pGlobalMng.GetDialogBoxManager();
                                    m_pDialog.SetActivePointer(true);
                                    m_eState = State.TresureItemWarnDlg;
                                    // Return with the new warning dialog open so this OK is not
                                    // handled again as a finished purchase.
                                    return;
                                }

                                // 購入できるものが買えたら実現用資産に加算してコストを消費する
                                m_pGlobalMng.UseAssetCost(pFacilityItem.GetCostKind(), iStockValue, false);
                                m_pGlobalMng.AddAssetCost(pFacilityItem.GetRealizationCostKind(), iRealizationValue);

                                // 鯖セーブ
                                FacilityAutoUpload.Instance.AddSyncUseCrystal(iStockValue, CrystalKind.Buy, (int)pFacilityItem.GetCrystalBuyTarget());
                                FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
                                FacilityAutoUpload.Instance.SendAllData();
                            }
                        }
                        else if (m_eState == State.AlchemyDlg)
                        {
                            // 選択したアイテムのコスト分資産から減らして錬金状態に入る

                            for (int i = 0; i < 2; ++i)
                            {
                                int iCost = m_pSelectItem.GetCostNum();
                                AssetCostKind eType = m_pSelectItem.GetCostType();
                                if (i != 0)
                                {
                                    iCost = m_pSelectItem.GetSecondCostNum();
                                    eType = m_pSelectItem.GetSecondCostType();
                                }

                                if (eType == AssetCostKind.None)
                                {
                                    continue;
                                }

                                m_pGlobalMng.UseAssetCost(eType, iCost, false);
                            }

                            FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
                            FacilityAutoUpload.Instance.SendAllData();

                            // The cast requires Reset to have been given the alchemy lab as
                            // pBaseClass.
                            AlchemyClass alchemyClass = (AlchemyClass)m_pBaseClass;
                            alchemyClass.SetEndTime(GlobalVariable.Instance.GetNowTime().Add(m_pSelectItem.GetConvertTime()));
                            alchemyClass.SetAlchemyValue(m_pSelectItem.GetMoneyNum());
                            alchemyClass.SetReturnCost(m_pSelectItem.GetCostNum() / 2);
                            m_bAlchemy = true;
                        }
                        else
                        {
                            // 購入できるか確認
                            FacilityItem pFacilityItem = m_pFacilityItemMng.GetItem(FacilityAssetMenuKind.Shield, m_eSelectItem);
                            // The price is GetMoney in the item's cost kind. If it is short,
                            // nothing is spent and the menu still ends.
                            if (m_pGlobalMng.IsSufficientAssetCost(pFacilityItem.GetCostKind(), pFacilityItem.GetMoney()))
                            {
                                // パラメータぶんだけ実行
                                if (m_eSelectItem == "AddFriend")
                                {
                                    // For AddFriend, the item's cost number is the amount added to
                                    // the friend limit, and GetMoney is the price.
                                    m_pGlobalMng.GetPlayerInfo().iFriendMax += pFacilityItem.GetCostNum();
                                    m_pGlobalMng.UseAssetCost(pFacilityItem.GetCostKind(), pFacilityItem.GetMoney(), false);

                                    // 鯖セーブ
                                    FacilityAutoUpload.Instance.AddSyncUseCrystal(pFacilityItem.GetMoney(), CrystalKind.Buy, (int)CrystalBuyTarget.FriendBox);
                                    FacilityAutoUpload.Instance.AddSyncFriendMax();
                                    FacilityAutoUpload.Instance.SendAllData();
                                }
                                else if (m_eSelectItem == "AddRecovery")
                                {
                                    // AddRecovery raises the storage limit by the item's cost
                                    // number and charges GetMoney.
                                    m_pGlobalMng.GetPlayerInfo().iStorageMax += pFacilityItem.GetCostNum();
                                    m_pGlobalMng.UseAssetCost(pFacilityItem.GetCostKind(), pFacilityItem.GetMoney(), false);

                                    // 鯖セーブ
                                    FacilityAutoUpload.Instance.AddSyncUseCrystal(pFacilityItem.GetMoney(), CrystalKind.Buy, (int)CrystalBuyTarget.StorageBox);
                                    FacilityAutoUpload.Instance.AddSyncStorageMax();
                                    FacilityAutoUpload.Instance.SendAllData();
                                }
                                else
                                {
                                    DateTime drt;
                                    DateTime drt2;
                                    if (m_pGlobalMng.IsShieldTime() == true)
                                    {
                                        drt = m_pGlobalMng.GetShieldEndTime();
                                        // An active shield is extended from its current end;
                                        // otherwise the new shield starts now. The sync and the
                                        // saved end time use the same value.
                                        drt2 = drt + pFacilityItem.GetParam4();
                                    }
                                    else
                                    {
                                        drt = m_pGlobalMng.GetNowTime();
                                        drt2 = drt + pFacilityItem.GetParam4();
                                    }

                                    m_pGlobalMng.UseAssetCost(pFacilityItem.GetCostKind(), pFacilityItem.GetMoney(), false);

                                    // 鯖セーブ
                                    FacilityAutoUpload.Instance.AddSyncUseCrystal(pFacilityItem.GetMoney(), CrystalKind.Buy, (int)CrystalBuyTarget.Shield);
                                    // The new end time is synced before the local value is stored.
                                    FacilityAutoUpload.Instance.AddSyncShieldTime(drt2);
                                    FacilityAutoUpload.Instance.SendAllData();

                                    // The end time is stored as the string form of
                                    // DateTime.ToBinary.
                                    m_pGlobalMng.SetShieldEndTime(drt2.ToBinary().ToString());
                                }
                            }
                        }

                        // Every OK path ends the menu with no selected item and m_bSelected true.
                        m_eSelectItem = string.Empty;
                        m_pSelectItem = null;
                        m_bSelected = true;
                        m_eState = State.End;
                    }
                    else if (m_pDialog.IsClose())
                    {
                        // Closing returns to Wait with the selection cleared.
                        m_eSelectItem = string.Empty;
                        m_pSelectItem = null;
                        m_bSelected = false;
                        m_eState = State.Wait;
                        m_pGlobalMng.CloseDialog();
                        m_pDialog = null;
                    }
                }
                break;
            case State.PurchaseProc:
                if (m_pStoreKitMng.GetError() == true)
                {
                    // QPGエラー
                    if (m_pStoreKitMng.GetErrorString().Contains("response: -1005"))
                    {
                        // 連打エラーの解除はおそらく制限時間が過ぎる必要があるためキャンセル
                        m_pSelectItem = null;
                        m_bSelected = false;
                        m_eState = State.Wait;
                        break;
                    }
                    else
                    {
                        // ストアキットエラー
                        // キャンセル
                        if (m_pStoreKitMng.GetErrorString().Contains("response: 7") == false)
                        {
                            m_pSelectItem = null;
                            m_bSelected = false;
                            m_pGlobalMng.ShowDialog(BtnType.ErrorBtn, MessageManager.Instance.GetText(Msg.DLG_SHOP_MENU_TITLE), m_pStoreKitMng.GetErrorString(), true, string.Empty);
                            m_eState = State.PurchaseError;
                            m_pStoreKitMng.Initialize();
                            break;
                        }

                        // すでに購入済みだった
                    }
                }
                else if (m_pStoreKitMng.IsProcessPurchaseProduct() == true)
                {
                    // The timeout starts only after SetPauseState has been called while the store
                    // purchase is still running. Until then the purchase may wait with no limit.
                    if (m_iPauseStateIndex == 0)
                    {
                        if (m_bPauseState == true)
                        {
                            m_iPauseStateIndex = 1;
                        }
                    }
                    else if (m_iPauseStateIndex == 1)
                    {
                        // 450 Update frames after the pause was seen, the purchase is abandoned
                        // with error "0531" and the store manager is reinitialised. At 30 fps that
                        // is 15 seconds.
                        if (++m_iPauseStateCount >= 450)
                        {
                            m_pStoreKitMng.Initialize();
                            m_pGlobalMng.ShowErrorDialog("0531", string.Empty);
                            m_eState = State.Error;
                        }
                    }

                    // Called every frame while the store purchase is pending, so the global timer
                    // does not expire during the platform purchase UI.
                    m_pGlobalMng.ResetTime();
                    break;
                }
                // Reached when the purchase finished without an error, or with the
                // already-purchased error. The product is always consumed before its receipt is
                // sent.
                m_pGlobalMng.ShowDialog(BtnType.Connecting, MessageManager.Instance.GetText(Msg.DLG_SHOP_MENU_TITLE), MessageManager.Instance.GetText(Msg.DLG_CONNECTING), false, string.Empty);
                // Consumes the same product ID that the purchase started with.
                m_pStoreKitMng.ConsumeProduct(m_strProductID);
                m_eState = State.ConsumeProc;
                break;
            case State.ConsumeProc:
                // Wait until consumption finishes; only then is the transaction data read for the
                // receipt.
                if (m_pStoreKitMng.IsConsumePurchaseProduct() == true)
                {
                    break;
                }
                if (m_pStoreKitMng.GetError() == true)
                {
                    // A consume error shows the store's error text and waits for OK in
                    // PurchaseError.
                    m_pSelectItem = null;
                    m_bSelected = false;
                    m_pGlobalMng.ShowDialog(BtnType.ErrorBtn, MessageManager.Instance.GetText(Msg.DLG_SHOP_MENU_TITLE), m_pStoreKitMng.GetErrorString(), false, string.Empty);
                    m_eState = State.PurchaseError;
                }
                else
                {
                    m_iErrorCount = 0;
                    // _SendReceipt also sets SendReceipt; the next line sets it again.
                    _SendReceipt();
                    m_eState = State.SendReceipt;
                }
                break;
            case State.SendReceipt:
                if (_SendReceiptProc() == true)
                {
                    // A verified receipt shows the completion dialog; the crystal counts were
                    // already updated from the reply.
                    m_pGlobalMng.ShowDialog(BtnType.OkBtn, MessageManager.Instance.GetText(Msg.DLG_SHOP_MENU_TITLE), MessageManager.Instance.GetText(Msg.DLG_SHOP_MENU_PURCHASE_MSG), false, string.Empty);
                    m_eState = State.DialogBox;
                }
                break;
            case State.DialogBox:
            {
                DialogBoxManager pDlg = m_pGlobalMng.GetDialogBoxManager();
                // OK and close both end the menu with the close flag, not the back flag.
                if (pDlg.IsOk() == true)
                {
                    m_pGlobalMng.CloseDialog();
                    m_bBack = false;
                    m_bClose = true;
                    m_bSelected = false;
                    m_eState = State.End;
                }
                else if (pDlg.IsClose() == true)
                {
                    m_pGlobalMng.CloseDialog();
                    m_bBack = false;
                    m_bClose = true;
                    m_bSelected = false;
                    m_eState = State.End;
                }
            }
            break;
            case State.Error:
            case State.PurchaseError:
            {
                // Only OK leaves the error state; it ends with back set and close and restart
                // cleared.
                DialogBoxManager pDlg = m_pGlobalMng.GetDialogBoxManager();
                if (pDlg.IsOk() == true)
                {
                    m_pGlobalMng.CloseDialog();
                    m_bBack = true;
                    m_bClose = false;
                    m_bSelected = true;
                    m_bRestart = false;
                    m_eState = State.End;
                }
            }
            break;
            case State.End:
            break;
        }

        // The plates follow live asset values every frame while the menu is open.
        m_pGoldNumUI.UpdateSlider(m_pGlobalMng.GetGoldValue().GetValue());
        m_pManaNumUI.UpdateSlider(m_pGlobalMng.GetManaValue().GetValue());
        m_pResourceNumUI.UpdateSlider(m_pGlobalMng.GetResourceInfoValue().GetValue());
        // The crystal value is passed as both the current and maximum value, which leaves that
        // plate without a separate cap.
        m_pCrystalUI.InitNumber(m_pGlobalMng.GetCrystalValue(), m_pGlobalMng.GetCrystalValue(), true);
    }

    // =========================================================================
    // トランザクションデータ送信
    private void _SendReceipt()
    {
        NetworkManager networkMng = NetworkManager.Instance;
        string strCmd = string.Empty;
        string strParam = string.Empty;

        // サーバに送るパラメータを退避
        m_pGlobalMng.GetSystemData().SetSignedData(m_pStoreKitMng.GetTransactionData().GetPurchaseData());
        m_pGlobalMng.GetSystemData().SetSignature(m_pStoreKitMng.GetTransactionData().GetSignature());
        FacilityDataManager.Instance.SaveSystemData();

        strCmd = "payment_verify_play_signature";
        _payment_verify_play_signature_send_info pData = new _payment_verify_play_signature_send_info();
        pData.signed_data = m_pStoreKitMng.GetTransactionData().GetPurchaseData();
        pData.signature = m_pStoreKitMng.GetTransactionData().GetSignature();

        // LitJson writes the fields as the keys signed_data and signature.
        strParam = JsonMapper.ToJson(pData);

        // _SendReceipt sets the state itself, so a retry from _SendReceiptProc stays in
        // SendReceipt.
        m_eState = State.SendReceipt;
        // The returned handle is polled by _SendReceiptProc.
        m_pConnectInfo = networkMng.Connect(strCmd, m_pGlobalMng.GetPlayerUID(), m_pGlobalMng.GetServerSID(), strParam, false);
    }

    // =========================================================================
    // トランザクションデータ送信の後処理
    private bool _SendReceiptProc()
    {
        // Returns false while the request is running, so SendReceipt keeps polling.
        if (m_pConnectInfo.IsEnd() == false)
        {
            return false;
        }

        ResultSendReceipt result = new ResultSendReceipt();
        try
        {
            result.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
        }
        catch
        {
            // A reply that cannot be parsed counts as a failure and the receipt is resent. Since
            // the counter is pre-incremented and compared with > 3, there is the first send plus
            // three resends; the fourth failure shows error "0511" and stops.
            if (++m_iErrorCount > 3)
            {
                m_pGlobalMng.ShowErrorDialog("0511", string.Empty);
                m_eState = State.Error;
                return false;
            }

            _SendReceipt();
            return false;
        }


        if (m_pConnectInfo.IsError() == true ||
            result.code != "0000")
        {
            // Same retry budget as a parse failure, and both failure kinds share m_iErrorCount
            // (reset to 0 before the first send). After the fourth failed reply the server's own
            // code is shown in the error dialog.
            if (++m_iErrorCount > 3)
            {
                m_pGlobalMng.ShowErrorDialog(result.code, string.Empty);
                m_eState = State.Error;
                return false;
            }

            _SendReceipt();
            return false;
        }

        // 所持数セット
        m_pGlobalMng.GetPlayerInfo().SetCrystalValue(result.freecrystal, result.paycrystal);
        m_pCrystalUI.InitNumber(m_pGlobalMng.GetCrystalValue(), m_pGlobalMng.GetCrystalValue(), true);

        // サーバに送って成功したら消す
        m_pGlobalMng.GetSystemData().SetSignedData(string.Empty);
        m_pGlobalMng.GetSystemData().SetSignature(string.Empty);
        FacilityDataManager.Instance.SaveSystemData();

        return true;
    }

    // =========================================================================
    // 消費完了時の処理
    private void _OnCompleteConsume()
    {
    }

    // =========================================================================
    // ブロポ確認データ送信
    private void _SendPaymentCheck()
    {
        NetworkManager networkMng = NetworkManager.Instance;

        // No parameters are sent besides the player and server IDs.
        m_pConnectInfo = networkMng.Connect("payment_monthly_check", m_pGlobalMng.GetPlayerUID(), m_pGlobalMng.GetServerSID(), null, false);
        m_eState = State.PaymentCheck;
    }

    // =========================================================================
    // ブロポ確認データ送信の後処理
    private bool _SendPaymentCheckProc()
    {
        if (m_pConnectInfo.IsEnd() == false)
        {
            return false;
        }

        ResultPaymentCheck pResult = new ResultPaymentCheck();
        try
        {
            pResult.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
        }
        catch
        {
            // Unlike the receipt check, a reply that cannot be parsed fails at once with error
            // "0527" and is not resent.
            m_pGlobalMng.ShowErrorDialog("0527", string.Empty);
            m_eState = State.Error;
            return false;
        }

        // Both "0000" and "OK" are accepted as success codes here.
        if (m_pConnectInfo.IsError() == true ||
            (pResult.code != "0000" && pResult.code != "OK"))
        {
            m_pGlobalMng.ShowErrorDialog(pResult.code, string.Empty);
            m_eState = State.Error;
            return false;
        }

        // The total is used by _InitCrystalButton to grey out packs that would push the total past
        // the limit of the selected button type.
        m_iTotalPayment = pResult.total;

        DebugLog.Log("m_iTotalPayment [" + m_iTotalPayment.ToString() + "]");

        return true;
    }

    // =========================================================================
    // ボタンがクリックされた
    public void InuOnButtonClick(GameObject obj)
	{
		// Taps are accepted only in Wait or CrystalList, so they are ignored while any dialog,
		// purchase or network step is active.
		if (m_eState != State.Wait && m_eState != State.CrystalList) {
			return;
		}
		if (m_eState == State.PurchaseProc ||
		    m_eState == State.ConsumeProc ||
		    m_eState == State.SendReceipt) {
			return;
		}
		// Back and close are ignored during the SHOP_ITEM tutorial steps.
		if (obj == m_pBackButton) {
            if (TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_BLOCK_BTN ||
                TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_GOLDPOMP_BTN ||
                TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_MANAPOMP_BTN ||
                TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_HEROBASE_BTN ||
                TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_ARCHER_TOWER_BTN ||
                TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_WORKER_BTN)
            {
                return;
            }
            SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
            // The flags are only set here; Update acts on them.
            m_bBack = true;
			m_bClose = false;
			m_bSelected = true;
		}
		else if (obj == m_pCloseButton) {
            if (TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_BLOCK_BTN ||
                TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_GOLDPOMP_BTN ||
                TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_MANAPOMP_BTN ||
                TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_HEROBASE_BTN ||
                TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_ARCHER_TOWER_BTN ||
                TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_WORKER_BTN)
            {
                return;
            }
            SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
            m_bBack = false;
			m_bClose = true;
			m_bSelected = true;
		}
		else {
			// Searches the list up to m_iButtonNum for the tapped button; the break at the end
			// stops after the first match.
			for (int i = 0; i < m_iButtonNum; ++i) {
				FacilityMenuBtn pItem = obj.GetComponent<FacilityMenuBtn>();
				if (m_pButtonList[i] == pItem) {
					// Only Normal buttons that can be pushed go through the checks; Back-type
					// buttons run their own return.
					if (pItem.GetDispType() == DispType.Normal && pItem.IsPush()) {
						// Store-bought items skip every local check; Update starts the purchase
						// for them in the Crystal menu.
						if (pItem.IsMobilePurchaseItem() == true) {
							// 通信で購入するアイテム
							m_pSelectItem = pItem;
							m_bSelected = true;
							SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
						}
						else {
                            // チュートリアル中か
                            if (TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_WORKER_BTN && pItem.GetItemID() != "Worker")
                            {
                                return;
                            }
                            else if (m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_BLOCK_BTN)
                            {
                                if (pItem.GetFacilityType() != FacilityType.Block)
                                {
                                    return;
                                }
                            }
                            else if (m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_GOLDPOMP_BTN)
                            {
                                if (pItem.GetFacilityType() != FacilityType.GoldPomp)
                                {
                                    return;
                                }
                            }
                            else if (m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_MANAPOMP_BTN)
                            {
                                if (pItem.GetFacilityType() != FacilityType.ManaPomp)
                                {
                                    return;
                                }
                            }
                            else if (m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_HEROBASE_BTN)
                            {
                                if (pItem.GetFacilityType() != FacilityType.HeroBase)
                                {
                                    return;
                                }
                            }
                            else if (m_pTutorial.GetNowParam() == TutorialParam.SAKABA_ETC_PLACE)
                            {
                                if (pItem.GetFacilityType() != FacilityType.Block)
                                {
                                    if (pItem.GetFacilityType() != FacilityType.Inn)
                                    {
                                        if (pItem.GetFacilityType() != FacilityType.GuardCamp)
                                        {
                                            return;
                                        }
                                    }
                                }
                            }
                            else if (m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_ARCHER_TOWER_BTN)
                            {
                                if (pItem.GetFacilityType() != FacilityType.ArrowTower)
                                {
                                    return;
                                }
                            }
                            else if (m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_WORKER_BTN && pItem.GetItemID() != "Worker")
                            {
                                return;
                            }

                            // 施設ならメイドが足りてるか確認
                            bool bMaidNot = false;
                            // bMaidNot marks that a free worker is needed before the tap is
                            // accepted.
                            if (pItem.GetFacilityType() != FacilityType.None)
                            {
                                FacilityItem pFacilityItem = m_pFacilityItemMng.GetItem(pItem.GetFacilityType());
                                TimeSpan cs2 = pFacilityItem.CreateTimeSpan(0);
                                // A facility with a build time needs a free worker, and so does
                                // any alchemy item. Instant facilities skip the check.
                                if (cs2.TotalSeconds > 0.0)
                                {
                                    bMaidNot = true;
                                }
                            }
                            else if (pItem.IsAlchemyItem())
                            {
                                bMaidNot = true;
                            }

                            if (bMaidNot)
                            {
                                // With no free worker the tap is refused with an error dialog and
                                // the selection is cleared.
                                if (m_pMapEditor.GetFreeWorkerNum(false) <= 0)
                                {
                                    MessageManager msgMng = MessageManager.Instance;
                                    m_pSelectItem = null;
                                    m_bSelected = false;
                                    State eState = State.MaidError;
                                    BtnType eBtnType = BtnType.OkBtn;
                                    SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
                                    string strTitle = msgMng.GetText(Msg.DLG_MAID_ERROR_TITLE);
                                    string strMsg = msgMng.GetText(Msg.DLG_MAID_ERROR_MSG);

                                    if (pItem.IsAlchemyItem())
                                    {
                                        strMsg = msgMng.GetText(Msg.DLG_MAID_MAX_VALUE_ERROR_MSG);
                                        // With fewer than 5 workers, the alchemy error offers a
                                        // shop button. Pressing it rebuilds the menu as the Shield
                                        // menu, which lists the worker items.
                                        if (m_pGlobalMng.GetWorkerNum() < 5)
                                        {
                                            strMsg = msgMng.GetText(Msg.DLG_MAID_VALUE_ERROR_MSG);
                                            eState = State.AlchemyMaidError;
                                            eBtnType = BtnType.ShopBtn;
                                        }
                                    }

                                    m_pGlobalMng.ShowDialog(eBtnType, strTitle, strMsg, false, string.Empty);
                                    m_pDialog = m_pGlobalMng.GetDialogBoxManager();
                                    m_pDialog.SetActivePointer(true);
                                    m_eState = eState;
                                    // This break leaves the button search, so no cost check runs.
                                    break;
                                }
                            }
                            // 施設に足りてるか確認
                            if (_IsCostCheck(pItem))
                            {
                                m_pSelectItem = pItem;
                                m_bSelected = true;
                                SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);

                                // メイド拡張処理
                                if (pItem.GetItemID() == "Worker")
                                {
                                    MessageManager msgMng = MessageManager.Instance;
                                    // Shows the count after the purchase; for example, 3 workers
                                    // and an item adding 1 show 4.
                                    int iWorkerNum = m_pGlobalMng.GetWorkerNum() + m_pSelectItem.GetAddWorkerNum();
                                    string strMsg = msgMng.GetText(Msg.DLG_WORKER_PLUS_MSG, iWorkerNum.ToString());
                                    m_pGlobalMng.ShowDialog(BtnType.SelectBtn, msgMng.GetText(Msg.DLG_WORKER_PLUS_TITLE), strMsg, false, string.Empty);
                                    m_pDialog = m_pGlobalMng.GetDialogBoxManager();
                                    m_pDialog.SetActivePointer(true);
                                    // The dialog takes over from here: m_bSelected is cleared and
                                    // WorkerDlg handles the outcome.
                                    m_bSelected = false;



                                    // チュートリアル中か
                                    if (TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_WORKER_BTN)
                                    {
                                        TutorialManager.Instance.NextStep();
                                        for (int i2 = 0; i2 < m_pTutorialArrowList.Count; ++i2)
                                        {
                                            Destroy(m_pTutorialArrowList[i2]);
                                        }
                                        m_pTutorialArrowList.Clear();
                                    }

                                    m_eState = State.WorkerDlg;
                                }
                                else if (pItem.IsTreasureItem())
                                {
                                    m_pSelectItem = pItem;
                                    m_bSelected = true;
                                }
                                else if(pItem.GetItemID() == "AddFriend"
                                  || pItem.GetItemID() == "AddRecovery"
                                  || pItem.GetItemID() == "Shield001"
                                    || pItem.GetItemID() == "Shield002"
                                    || pItem.GetItemID() == "Shield003")
                                {
                                }
                                else if (pItem.IsAlchemyItem())
                                {
                                    // The state is set before the dialog opens; AlchemyDlg spends
                                    // the costs on OK.
                                    m_eState = State.AlchemyDlg;

                                    string strTitle = MessageManager.Instance.GetText(Msg.DLG_ALCHEMY_CONVERT_TITLE);
                                    string strMsg = MessageManager.Instance.GetText(Msg.DLG_ALCHEMY_CONVERT_MSG, pItem.GetCostNum().ToString(), pItem.GetSecondCostNum().ToString(), pItem.GetMoneyNum().ToString());
                                    GlobalVariable.Instance.ShowDialog(BtnType.SelectBtn, strTitle, strMsg, false, string.Empty);
                                    m_pDialog = GlobalVariable.Instance.GetDialogBoxManager();
                                    m_pDialog.SetActivePointer(true);
                                }
                                else
                                {
                                    // Ordinary facilities do not spend here. The costs are only
                                    // queued, and the caller applies them when the facility is
                                    // placed.
                                    m_pAssetCostList.Add(new UseAssetCostItem(pItem.GetCostType(), pItem.GetCostNum()));
                                    if (pItem.GetSecondCostType() != AssetCostKind.None)
                                    {
                                        m_pAssetCostList.Add(new UseAssetCostItem(pItem.GetSecondCostType(), pItem.GetSecondCostNum()));
                                    }
                                }
                            }
                            // 施設に足りないものがある
                            else
                            {
                                // 複数足りてない
                                if (CostOverCount(pItem) >= 2)
                                {
                                    MultiCostOver(pItem);
                                }
                                // 一種類だけ足りてない
                                else
                                {
                                    bool isNotEnough = true;
                                    string[] notEnoughText = new string[2];

                                    MessageManager msgMng = MessageManager.Instance;
                                    int bai2 = 0;   //Ｙの足りてないやつを出すときにクリスタル変換する金額をクリスタル用には貴金属にして、クリスタルの足りてない分を出すために貯める変数。
                                    bool isHad = false;//クリスタル用の貴金属初代入が終わったかどうか
                                    string nHad = string.Empty;//クリスタル用の貴金属名称
                                    AssetCostKind nTyp = AssetCostKind.None;//クリスタル用の貴金属AssetCostKind
                                    //コスト中に足りてないコストが無いかをループでチェック。かつ合計金額を１つの貴金属に変換したときの値を取得するためのチェック
                                    for (int j = 0; j < 2; ++j)
                                    {
                                        notEnoughText[j] = string.Empty;

                                        int bai = pItem.GetCostNum();
                                        AssetCostKind itemCostType = pItem.GetCostType();

                                        if (j == 1)
                                        {
                                            bai = pItem.GetSecondCostNum();
                                            itemCostType = pItem.GetSecondCostType();
                                        }

                                        if ((!m_pGlobalMng.IsSufficientAssetCost(itemCostType, bai)) &&
                                            itemCostType != AssetCostKind.None)   //コスト種類がなし以外で
                                                                                  //그리고 그 코스트가 글로벌 개인에서 갖는 코스트보다 낮으
                                        {
                                            if (itemCostType == AssetCostKind.Mana)
                                            {
                                                notEnoughText[j] = msgMng.GetText(Msg.IFO_MANA_NAME);
                                            }
                                            else if (itemCostType == AssetCostKind.Gold)
                                            {
                                                notEnoughText[j] = msgMng.GetText(Msg.IFO_GOLD_NAME);
                                            }
                                            else if (itemCostType == AssetCostKind.Resource)
                                            {
                                                notEnoughText[j] = msgMng.GetText(Msg.IFO_RESOURCE_NAME);
                                            }
                                            else if (itemCostType == AssetCostKind.Crystal)
                                            {
                                                notEnoughText[j] = msgMng.GetText(Msg.IFO_CRYSTAL_NAME);
                                            }
                                            // Crystal costs are never converted. Only a short
                                            // mana, gold or resource cost sets up the conversion
                                            // dialog.
                                            if (itemCostType != AssetCostKind.Crystal)   //足りないコストの種類がクリスタルじゃないとき
                                            {
                                                bai2 = bai;
                                                isHad = true;
                                                nHad = notEnoughText[j];
                                                nTyp = itemCostType;
                                            }
                                        }
                                        else //足りてる場合＆クリスタルの場合
                                        {
                                            // Set when any cost slot is enough, or has no cost
                                            // kind. This picks which not-enough dialog is shown
                                            // when only crystals are short.
                                            isNotEnough = false;
                                        }
                                    }
                                    // isHad is set only when a non-crystal cost is short, so a
                                    // conversion can be offered.
                                    if (isHad)   //クリスタル用者の金属初代入判定
                                    {

                                        int mana = 0; //木材不足判定用マナ
                                        int ann = 0;  //クリスタル消費数

                                        if (nTyp == AssetCostKind.Mana)
                                        {
                                            mana = m_pGlobalMng.GetManaValue().GetValue();
                                        }
                                        else if (nTyp == AssetCostKind.Gold)
                                        {
                                            mana = m_pGlobalMng.GetGoldValue().GetValue();
                                        }
                                        else if (nTyp == AssetCostKind.Resource)
                                        {
                                            mana = m_pGlobalMng.GetResourceInfoValue().GetValue();
                                        }
                                        // m_iBuyCostValue keeps the full cost, while bai2 becomes
                                        // the shortfall that is converted. For example, a cost of
                                        // 1000 with 300 held converts 700.
                                        m_iBuyCostValue = bai2;
                                        bai2 -= mana;
                                        // GetCrystal gives the crystal price of the shortfall in
                                        // that kind. The kind and the price are kept for
                                        // BuyDialog.
                                        ann = m_pCrystalMng.GetCrystal(bai2, nTyp);
                                        m_pCrystalMng.SetLastCost(nTyp);
                                        m_pCrystalMng.SetLastCrystal(ann);

                                        string strTitle = msgMng.GetText(Msg.DLG_GOTO_SHOP_TITLE_01);
                                        // The dialog shows the kind name, the shortfall and the
                                        // crystal price, formatted by NumberSpacing.
                                        string strMsg = msgMng.GetText(Msg.DLG_RESOURCE_BUY_MSG, nHad, m_pGlobalMng.NumberSpacing(bai2), m_pGlobalMng.NumberSpacing(ann));
                                        m_pGlobalMng.ShowDialog(BtnType.CrystalBtn, strTitle, strMsg, ann, BtnItemType.Crystal);

                                        m_pSelectItem = pItem;
                                        m_eState = State.BuyDialog;
                                    }
                                    else //クリスタルが足りないだけ
                                    {
                                        // When only a crystal cost is short, no conversion is
                                        // offered. Workers get their own message, and the wording
                                        // otherwise depends on isNotEnough.
                                        if (pItem.GetItemID() == "Worker")
                                        {
                                            m_pGlobalMng.ShowDialog(BtnType.OkBtn, msgMng.GetText(Msg.DLG_SHOP_NOTBUY_TITLE, (notEnoughText[0] + notEnoughText[1])), msgMng.GetText(Msg.DLG_SHOP_NOTBUY_MAID_MSG, (notEnoughText[0] + notEnoughText[1])), false, string.Empty);
                                        }
                                        else if (!isNotEnough)
                                        {
                                            m_pGlobalMng.ShowDialog(BtnType.OkBtn, msgMng.GetText(Msg.DLG_SHOP_NOTBUY_TITLE, (notEnoughText[0] + notEnoughText[1])), msgMng.GetText(Msg.DLG_SHOP_NOTBUY_MSG, (notEnoughText[0] + notEnoughText[1])), false, string.Empty);
                                        }
                                        else
                                        {
                                            m_pGlobalMng.ShowDialog(BtnType.OkBtn, msgMng.GetText(Msg.DLG_SHOP_NOTBUY_TITLE_01, notEnoughText[0], notEnoughText[1]), msgMng.GetText(Msg.DLG_SHOP_NOTBUY_MSG_01, notEnoughText[0], notEnoughText[1]), false, string.Empty);
                                        }
                                        m_eState = State.NotBuy;
                                    }

                                    // Both branches opened the global dialog, which the new state
                                    // polls.
                                    m_pDialog = m_pGlobalMng.GetDialogBoxManager();
                                    m_pDialog.SetActivePointer(true);
                                    SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
                                }
                            }
                        }
					}
					else if (pItem.GetDispType() == DispType.Back) {
						// 戻る
						pItem.ReturnBtnClick();
                        SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
                    }
					break;
				}
			}
		}
	}



    // =========================================================================
    // コストが足りているか確認
    private bool _IsCostCheck(FacilityMenuBtn pItem)
    {
        // With IsCosts, both costs must be covered. Otherwise covering either set cost is enough.
        if (pItem.IsCosts())
        {
            if (GlobalVariable.Instance.IsSufficientAssetCost(pItem.GetCostType(), pItem.GetCostNum()) &&
                GlobalVariable.Instance.IsSufficientAssetCost(pItem.GetSecondCostType(), pItem.GetSecondCostNum()))
            {
                return true;
            }
        }
        else
        {
            // For example, an item costing 100 gold or 50 mana passes with 60 mana and no gold.
            AssetCostKind eType = pItem.GetCostType();
            if (eType != AssetCostKind.None)
            {
                if (GlobalVariable.Instance.IsSufficientAssetCost(eType, pItem.GetCostNum()))
                {
                    return true;
                }
            }

            eType = pItem.GetSecondCostType();
            if (eType != AssetCostKind.None)
            {
                if (GlobalVariable.Instance.IsSufficientAssetCost(eType, pItem.GetSecondCostNum()))
                {
                    return true;
                }
            }
        }

        // Also false when neither cost kind is set and IsCosts is false.
        return false;
    }

    // =========================================================================
    // 戻るボタン選択
    public void OnBackButtonClick()
	{
		// Routed through the tap handler, so the same state and tutorial checks apply.
		InuOnButtonClick(m_pBackButton);
	}

    // =========================================================================
    // 閉じるボタン選択
    public void OnCloseButtonClick()
	{
		InuOnButtonClick(m_pCloseButton);
	}

	public bool IsPurchaseProc()
	{
        // SendReceipt is not included in this check.
        return m_eState == State.PurchaseProc ||
               m_eState == State.ConsumeProc ||
               m_eState == State.PurchaseError;
	}

    // =========================================================================
    // 通信とか調べのタイミングのポーズ要求
    public void SetPauseState()
    {
        // Read only during PurchaseProc; starting a purchase resets it.
        m_bPauseState = true;
    }

    // =========================================================================
    // アイテムに複数コストがあり足りてないものを調べる
    public int CostOverCount(FacilityMenuBtn pItem)
    {
        // Counts the cost slots with a kind set that the player cannot cover, so the result is 0,
        // 1 or 2.
        int num = 0;
        for (int i = 0; i < 2; ++i)
        {
            int bai = pItem.GetCostNum();
            AssetCostKind itemCostType = pItem.GetCostType();
            
            if (i == 1)
            {
                bai = pItem.GetSecondCostNum();
                itemCostType = pItem.GetSecondCostType();
            }

            if (itemCostType == AssetCostKind.None)
            {
                continue;
            }

            if (!GlobalVariable.Instance.IsSufficientAssetCost(itemCostType, bai))
            {
                ++num;
            }
        }
        return num;
    }

    // =========================================================================
    // アイテムに複数コストなどの足りないものがあるときのエラーダイアログ表示
    public void MultiCostOver(FacilityMenuBtn pItem)
    {
        string strTitle = string.Empty;
        string strMsg = string.Empty;

        for (int i = 0; i < 2; ++i)
        {
            int bai = pItem.GetCostNum();
            AssetCostKind itemCostType = pItem.GetCostType();

            if (i == 1)
            {
                bai = pItem.GetSecondCostNum();
                itemCostType = pItem.GetSecondCostType();
            }

            int mana = 0; //木材不足判定用マナ

            int maxBai = 0;
            // A Crystal or None cost leaves both values at 0, so 0 <= 0 takes the capped branch
            // below.
            switch (itemCostType)
            {
                case AssetCostKind.Mana:
                    mana = m_pGlobalMng.GetManaValue().GetValue();
                    maxBai = m_pGlobalMng.GetManaValue().GetMaxValue();
                    break;
                case AssetCostKind.Gold:
                    mana = m_pGlobalMng.GetGoldValue().GetValue();
                    maxBai = m_pGlobalMng.GetGoldValue().GetMaxValue();
                    break;
                case AssetCostKind.Resource:
                    mana = m_pGlobalMng.GetResourceInfoValue().GetValue();
                    maxBai = m_pGlobalMng.GetResourceInfoValue().GetMaxValue();
                    break;
            }

            // If the resource is already at or above its cap, conversion cannot help, so only a
            // message is prepared. The loop then checks the second cost, which may open the
            // conversion dialog instead.
            if(maxBai <= mana)
            {
                // 上限まで持ってても不足しているなら
                strTitle = MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_TITLE_01);
                strMsg = MessageManager.Instance.GetText(Msg.DLG_RESOURECE_NOT_ENOUGH);
            }
            else
            {
                int iUpperValue = bai - mana;
                // The conversion is clamped to the space left under the cap. For example, a cost
                // of 1000 with 300 held and a cap of 800 gives 500 instead of 700.
                if(maxBai < mana + iUpperValue)
                {
                    iUpperValue = maxBai - mana;
                }
                // The clamped amount is stored, unlike the single-shortage path, which stores the
                // full cost.
                m_iBuyCostValue = iUpperValue;
                int ann = m_pCrystalMng.GetCrystal(iUpperValue, itemCostType);
                m_pCrystalMng.SetLastCost(itemCostType);
                m_pCrystalMng.SetLastCrystal(ann);

                // The kind name is held in strMsg briefly and then passed into the final message.
                switch (itemCostType)
                {
                    case AssetCostKind.Mana:
                        strMsg = MessageManager.Instance.GetText(Msg.IFO_MANA_NAME);
                        break;
                    case AssetCostKind.Gold:
                        strMsg = MessageManager.Instance.GetText(Msg.IFO_GOLD_NAME);
                        break;
                    case AssetCostKind.Resource:
                        strMsg = MessageManager.Instance.GetText(Msg.IFO_RESOURCE_NAME);
                        break;
                    case AssetCostKind.Crystal:
                        strMsg = MessageManager.Instance.GetText(Msg.IFO_CRYSTAL_NAME);
                        break;
                }
                strTitle = MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_TITLE_01);
                strMsg = MessageManager.Instance.GetText(Msg.DLG_RESOURCE_BUY_MSG,
                                                    strMsg,
                                                    m_pGlobalMng.NumberSpacing(iUpperValue),
                                                    m_pGlobalMng.NumberSpacing(ann));
                m_pGlobalMng.ShowDialog(BtnType.CrystalBtn, strTitle, strMsg, ann, BtnItemType.Crystal);
                m_pDialog = m_pGlobalMng.GetDialogBoxManager();
                m_pDialog.SetActivePointer(true);
                SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);

                m_pSelectItem = pItem;
                // BuyDialog handles the crystal button next.
                m_eState = State.BuyDialog;
                // The first cost that can be converted opens the dialog. The second is looked at
                // only when the first was at its cap.
                return;
            }
        }

        // Reached only when neither cost could be converted. The title and message come from the
        // last capped cost.
        m_pGlobalMng.ShowDialog(BtnType.OkBtn, strTitle, strMsg, false, string.Empty);
        m_pDialog = m_pGlobalMng.GetDialogBoxManager();
        m_pDialog.SetActivePointer(true);
        SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);

        m_eState = State.NotBuy;
    }

    // =========================================================================
    // App Store：トランザクションデータの送信
	public class _payment_verify_app_store_send_info
	{
		public string receipt;
	}

    // =========================================================================
    // Play署名検証：トランザクションデータの送信
    public class _payment_verify_play_signature_send_info
    {
        /// <summary>
        /// LitJson uses these field names as the JSON keys sent to payment_verify_play_signature.
        /// </summary>
        public string signed_data;
        public string signature;
    }

    // =========================================================================
    // PSN署名検証：トランザクションデータの送信
    public class _payment_verify_psn_signature_send_info
    {
        public string ticket_data;
    }

    // =========================================================================
    // トランザクションデータ送信のリザルト
    private class ResultSendReceipt : ResultBase
    {
        public int crystal;
        public int freecrystal;
        public int paycrystal;

        public ResultSendReceipt()
        {
           
        }

        protected override void _LoadFromJsonString()
        {
            // Parses data again as this type, then copies the base result and code and the crystal
            // counts onto this instance.
            ResultSendReceipt result = JsonMapper.ToObject<ResultSendReceipt>(data);

            // ベース部分をセット
            this.result = result.result;
            this.code = result.code;

            // 追加部分セット
            crystal = result.crystal;
            freecrystal = result.freecrystal;
            paycrystal = result.paycrystal;
        }

    }

    // =========================================================================
    // ブロポ確認のリザルト
    public class ResultPaymentCheck : ResultBase
    {
        /// <summary>
        /// Starts at 0; _SendPaymentCheckProc copies it into m_iTotalPayment after a successful
        /// check.
        /// </summary>
        public int total = 0;
    }

}
