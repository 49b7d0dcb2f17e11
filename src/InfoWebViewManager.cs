/*
 * Shows a web page in a UniWebView under a title bar and, when the page sends a promotion message,
 * runs a store purchase and grants its rewards. Awake caches the bar widgets and hooks the web
 * view callbacks, and Initialize loads a URL and shows the window. A promotion message stores the
 * product id and the reward arguments in fields, asks the store for its product list and hides the
 * page. Update then polls the store each frame through m_eState: inventory query, purchase,
 * consume, reward grant and result dialog. The page returns once the player confirms.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using LitJson;

public class InfoWebViewManager : MonoBehaviour {
	GlobalVariable	m_pGlobalMng;
    UniWebView webView;

	GameObject	m_pCloseBtn;
	UISprite	m_pWindow;
	UILabel		m_pTitle;
	UISprite	m_pDispBtn;
	UILabel		m_pDispBtnTitle;

	/// <summary>
	/// Set by the close button or the back key and cleared only by the next Initialize; the owner
	/// polls it through IsClose.
	/// </summary>
	bool		m_bClose;
    bool        m_bShowDialog;

    /// <summary>
    /// Product id of the package in progress; it stays set across the frames of one purchase so
    /// Update can pass it to the purchase and consume steps.
    /// </summary>
    private string              m_strProductID;
    /// <summary>
    /// Drives the purchase polling in Update, which does nothing but check the back key while this
    /// is None.
    /// </summary>
    private PromotionState      m_eState;
    /// <summary>
    /// Reward arguments from the promotion message, meaning every argument except id;
    /// OnCompletePurchasePackage reads them after the product is consumed.
    /// </summary>
    private Dictionary<string, string>
                                m_dItemDict;
	private ConnectionInfo		m_pConnectInfo;
    private int                 m_iErrorCount;

	//----------------------------------------------------------------------------
	// @brief	初期設定関数.
	//----------------------------------------------------------------------------
	void	Awake() 
	{
		MessageManager		pMsg	= MessageManager.Instance;

		m_pGlobalMng	= GlobalVariable.Instance;

		// Each child path must exist under this object: FindChild returns null for a missing path
		// and the chained GetComponent call then throws.
		m_pWindow	= transform.FindChild( "Bar" ).GetComponent<UISprite>();
		m_pTitle	= transform.FindChild( "Bar/Label" ).GetComponent<UILabel>();
		m_pTitle.text	= pMsg.GetText( Msg.DLG_NOTICE_TITLE );
		m_pCloseBtn		= transform.FindChild ("Bar/CloseBtn").gameObject;

		m_pDispBtn		= transform.FindChild( "Bar/DispBtn" ).GetComponent<UISprite>();

		m_pDispBtnTitle	= transform.FindChild( "Bar/DispBtn/Label" ).GetComponent<UILabel>();
		m_pDispBtnTitle.text	= pMsg.GetText( Msg.DLG_SHOW_IN_GAME_START );

		// The display toggle and its label start hidden; _UpdateShowInfomationBtn changes only
		// their enabled flags, sprite and text.
		m_pDispBtn.cachedGameObject.SetActive( false );
		m_pDispBtnTitle.cachedGameObject.SetActive( false );

        // register webview delegate functions.
        webView = this.GetComponent<UniWebView>();
        // Callbacks are attached once here, so Initialize can run again on the same component
        // without registering them twice.
        webView.OnLoadComplete       += OnLoadComplete;
        webView.OnReceivedMessage    += OnReceiveMessage;
        webView.OnWebViewShouldClose += OnWebViewShouldClose;
        webView.InsetsForScreenOreitation += InsetsForScreenOreitation;

        // Add url schemes
        webView.AddUrlScheme("fortraiders");

        // With the web view's own back handling off, the Android back key is left to Update, which
        // routes it through the close-button path.
        webView.backButtonEnable = false;

		m_iErrorCount	= 0;
	}

	//----------------------------------------------------------------------------
	// @brief	初期化処理.
	//----------------------------------------------------------------------------
	public void	Initialize( WebViewStyle eStyle, string url )
	{
		// Resets both flags so a reused window does not report the previous session's close.
		m_bClose		= false;
        m_bShowDialog   = false;

		if( eStyle == WebViewStyle.Startup ) {

		}
		else if( eStyle == WebViewStyle.Capture ) {
			_UpdateCaptureMode();
		}

		DebugLog.Log( "DisplaySize Width=" + Screen.width + " / Height=" + Screen.height );

		int	margin = 70;

		// 800×480
		if( Screen.width == 800 && Screen.height == 480  ) {
			margin = 56;
		}
		// Nexus 7
		else if( Screen.height == 720 ) {
			margin = 78;
		}
		// iPhone 5 (s)
		else if( Screen.height == 1080 || Screen.height == 984 ) {
			margin = 128;
		}
		// Nexus 10
		else if( Screen.height == 1200 || Screen.height == 1104 ) {
			margin = 136;
		}
		// iPad
		else if( Screen.height == 1536 || Screen.height == 1504 || Screen.height == 1440 ) {	// Screen.height2が1440になる事があった
			margin = 166;
		}

        // set webview
		webView.url = url;
        // Load reads the URL assigned just above, so the assignment must come first.
        webView.Load();
        webView.Show();

		m_iErrorCount	= 0;

		// display on
		EnableWindow( true );
	}

    /*================================================================*/
    /// <summary>
    /// ウインドウ閉じのチェック
    /// </summary>
    /// <returns></returns>
    public bool IsClose()
    {
        return m_bClose;
    }

    /*================================================================*/
    /// <summary>
    /// ダイアログボックス表示中？
    /// </summary>
    /// <returns></returns>
    public bool IsShowDialog()
    {
        return m_bShowDialog;
	}

	//----------------------------------------------------------------------------
	// @brief	情報画面表示ボタンを更新
	//----------------------------------------------------------------------------
	void	_UpdateShowInfomationBtn()
	{
		MessageManager		pMsg	= MessageManager.Instance;
		bool				flag	= false;

		m_pTitle.text	= pMsg.GetText( Msg.DLG_NOTICE_TITLE );

		m_pDispBtn.enabled		= true;
		m_pDispBtnTitle.enabled	= true;

		m_pDispBtn.spriteName	= "btn_0229";
		// Only a showInfo of exactly 1 gives the ON sprite and label; 0 or any other value shows
		// OFF.
		if( m_pGlobalMng.GetSystemData().showInfo == 1 ) {
			m_pDispBtn.spriteName	= "btn_0202";
			flag = true;
		}

		// Example: with showInfo 1 the label is the localized text followed by " ON".
		m_pDispBtnTitle.text	= pMsg.GetText( Msg.DLG_SHOW_IN_GAME_START ) + " " + ( flag ? "ON" : "OFF" );
	}

	//----------------------------------------------------------------------------
	// @brief	キャプチャモードの表示
	//----------------------------------------------------------------------------
	void	_UpdateCaptureMode()
	{
		m_pTitle.text	= string.Empty;

		m_pDispBtn.enabled		= false;
		m_pDispBtnTitle.enabled	= false;
	}

	//----------------------------------------------------------------------------
	// @brief	タイトル設定
	//----------------------------------------------------------------------------
	public void	SetTitle( string title )
	{
		// Looks the label up by path on every call; it is the same child that Awake cached in
		// m_pTitle.
		transform.FindChild( "Bar/Label" ).GetComponent<UILabel>().text = title;
	}

	//----------------------------------------------------------------------------
	// @brief	表示
	//----------------------------------------------------------------------------
	public void	EnableWindow( bool enabled )
	{
		// Only the bar object is toggled; the web view itself is shown and hidden separately
		// through Show and Hide.
		m_pWindow.cachedGameObject.SetActive( enabled );
	}

	/// <summary>
	/// Runs once per frame: the back key first, then one step of the purchase flow chosen by
	/// m_eState. Each store step returns while its operation is still running and advances the
	/// state when it finishes. Because the back key comes first, it closes the window even in the
	/// middle of a purchase.
	/// </summary>
	void Update () {
        // Android Backボタンが押された
        if (GlobalVariable.Instance.IsPressBackKey())
        {
            InuOnButtonClick(m_pCloseBtn);
            return;
        }

        if (m_eState == PromotionState.None)
        {
            return;
        }

        // Waits until the store has finished downloading the product list, then requests the
        // purchase, which moves the state to PurchaseProc.
        if (m_eState == PromotionState.QueryInventory)
        {
            if (QrpgStoreKitManager.Instance.IsProcessDownloadingStoreItemList())
            {
                return;
            }

            OnRequestPurchasePackage(m_strProductID, m_dItemDict);
            return;
        }

        if (m_eState == PromotionState.PurchaseProc)
        {
            if (QrpgStoreKitManager.Instance.IsProcessPurchaseProduct())
            {
                return;
            }

            // On a store error, text containing "response: -1005" returns to the page with no
            // dialog. Text containing "response: 7" is not treated as a failure and goes on to the
            // consume step below. Any other error shows an error dialog and re-initializes the
            // store manager.
            if (QrpgStoreKitManager.Instance.GetError())
            {
                string error = QrpgStoreKitManager.Instance.GetErrorString();
                if (error.Contains("response: -1005"))
                {
                    m_eState = PromotionState.None;
                    webView.Show();
                    EnableWindow(true);
                    return;
                }
                else if (!error.Contains("response: 7"))
                {
                    m_pGlobalMng.ShowDialog(BtnType.ErrorBtn,
                        MessageManager.Instance.GetText(Msg.DLG_SHOP_MENU_TITLE),
                        error,
                        true, string.Empty);
                    m_eState = PromotionState.PurchaseError;
                    QrpgStoreKitManager.Instance.Initialize();
                    return;
                }
            }
            // The connecting dialog stays up while the product is being consumed.
            m_pGlobalMng.ShowDialog(BtnType.Connecting,
                MessageManager.Instance.GetText(Msg.DLG_SHOP_MENU_TITLE),
                MessageManager.Instance.GetText(Msg.DLG_CONNECTING),
                false, string.Empty);

            QrpgStoreKitManager.Instance.ConsumeProduct(m_strProductID);
            m_eState = PromotionState.ConsumeProc;
            return;
        }

        if (m_eState == PromotionState.PurchaseError)
        {
            // Both purchase and consume errors end here; the page and bar come back only after the
            // player presses OK.
            DialogBoxManager d = m_pGlobalMng.GetDialogBoxManager();
            if (d.IsOk())
            {
                m_pGlobalMng.CloseDialog();
                m_eState = PromotionState.None;
                webView.Show();
                EnableWindow(true);
            }
            return;
        }

        if (m_eState == PromotionState.ConsumeProc)
        {
            if (QrpgStoreKitManager.Instance.IsConsumePurchaseProduct())
            {
                return;
            }

            // A consume error skips the reward grant entirely and goes to the same OK-to-return
            // state as a purchase error.
            if (QrpgStoreKitManager.Instance.GetError())
            {
                m_pGlobalMng.ShowDialog(BtnType.ErrorBtn,
                    MessageManager.Instance.GetText(Msg.DLG_SHOP_MENU_TITLE),
                    QrpgStoreKitManager.Instance.GetErrorString(),
                    false, string.Empty);
                m_eState = PromotionState.PurchaseError;
                return;
            }

            OnCompletePurchasePackage(m_strProductID, m_dItemDict);
            return;
        }

        if (m_eState == PromotionState.PurchaseSuccess)
        {
            DialogBoxManager d = m_pGlobalMng.GetDialogBoxManager();
            if (d.IsOk())
            {
                m_pGlobalMng.CloseDialog();
                m_eState = PromotionState.None;
                webView.Show();
                EnableWindow(true);
            }
            return;
        }
    }

    //----------------------------------------------------------------------
	// @brief	ボタンイベント
	//----------------------------------------------------------------------
	void	InuOnButtonClick( GameObject obj )
	{
        // Every button press first replaces the page with an empty document, the display toggle
        // included.
        webView.LoadHTMLString("<html></html>", null);
		// 表示設定
		if( m_pDispBtn.gameObject == obj )
		{
			// Flips showInfo between 0 and 1 and saves it; any other stored value is left as it is
			// but still saved.
			if( m_pGlobalMng.GetSystemData().showInfo == 0 ) {
				m_pGlobalMng.GetSystemData().showInfo	= 1;
			}
			else if( m_pGlobalMng.GetSystemData().showInfo == 1 ) {
				m_pGlobalMng.GetSystemData().showInfo	= 0;
			}
			FacilityDataManager.Instance.SaveSystemData();
			_UpdateShowInfomationBtn();

			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER );
		}
		// 終了する
		else if( m_pCloseBtn == obj )
		{
			m_bClose	= true;
            webView.Hide();
			
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL );
		}

		// Once m_bClose is set it stays true until Initialize, so every later click also hides the
		// view.
		if (m_bClose)
		{
            webView.Hide();
		}
	}

	public void	OnCloseButtonClick()
	{
		// Public entry for the close action; it takes the same path as the back key.
		InuOnButtonClick( m_pCloseBtn );
	}
	
    void OnLoadComplete(UniWebView webView,bool success, string errorMessage) {
        if (success) {

        } else {
            // Load failures are only logged; the window stays open.
            Debug.LogError("Something wrong in webview loading: " + errorMessage);
        }
    }

    void OnReceiveMessage(UniWebView webView, UniWebViewMessage message)
    {
        m_bShowDialog = false;

        int z = 0;
        int r = 0;

        // Only a message whose path is exactly "promotion" starts a purchase; every other message
        // just clears the dialog flag.
        if (string.Equals(message.path, "promotion"))
        {
            Dictionary<string, string> d = message.args;
            // Without an id the message is dropped before any product field changes, so the stored
            // product and rewards keep their previous values.
            if (!d.ContainsKey("id"))
            {
                Debug.LogError("There is no \"id\" on the selected package");
                return;
            }
            string m_strProductId = Utility.ParseString(d, "id");

            // Every argument except id becomes a reward entry: for arguments id=X, crystal=100,
            // maid=2, the item dictionary becomes crystal=100, maid=2.
            Dictionary<string, string> e = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> pair in d)
            {
                if (pair.Key == "id")
                {
                    continue;
                }
                Utility.TryAdd(e, pair.Key, pair.Value);
            }
            m_strProductID = m_strProductId;
            m_dItemDict    = e;

            this.OnQueryInventory(m_strProductID, m_dItemDict);
        }
    }

    void OnQueryInventory(string productId, Dictionary<string, string> itemDict)
    {
        // The store is always asked for the same fixed list of twenty product ids, whatever
        // package was chosen; Update waits on this download in the QueryInventory state.
        QrpgStoreKitManager.Instance.ListupProductData(new string[] {
            "com.drareza.promotion1",
            "com.drareza.promotion2",
            "com.drareza.promotion3",
            "com.drareza.promotion4",
            "com.drareza.promotion5",
            "com.drareza.promotion6",
            "com.drareza.promotion7",
            "com.drareza.promotion8",
            "com.drareza.promotion9",
            "com.drareza.promotion10",
            "com.drareza.promotion11",
            "com.drareza.promotion12",
            "com.drareza.promotion13",
            "com.drareza.promotion14",
            "com.drareza.promotion15",
            "com.drareza.promotion16",
            "com.drareza.promotion17",
            "com.drareza.promotion18",
            "com.drareza.promotion19",
            "com.drareza.promotion20",
        });
        m_eState = PromotionState.QueryInventory;

        // The page and bar stay hidden for the whole store flow and are shown again only where
        // Update sets the state back to None.
        webView.Hide();
        EnableWindow(false);
    }

    void OnRequestPurchasePackage(string productId, Dictionary<string, string> itemDict)
    {
        // Update polls the purchase from the PurchaseProc state on the next frames.
        QrpgStoreKitManager.Instance.PurchaseProduct(productId);
        m_eState = PromotionState.PurchaseProc;
    }

    void OnCompletePurchasePackage(string productId, Dictionary<string, string> itemDict)
    {
        // Grants each reward key found in itemDict (crystal, maid, shield, hero) and queues the
        // matching sync uploads. It builds one message line per reward, then sends everything and
        // shows an OK dialog.
        string title = "Congratulations!";
        StringBuilder sb = new StringBuilder();

        if (itemDict.ContainsKey("crystal"))
        {
            int crystal = Utility.ParseInt(itemDict, "crystal");
            GlobalVariable.Instance.AddAssetCost(AssetCostKind.Crystal, crystal);
            FacilityAutoUpload.Instance.AddSyncGetCrystal(crystal);

            sb.Append("You've got ");
            sb.Append(crystal);
            // The plural is used only above 1, so 0 reads as "0 crystal".
            sb.Append(crystal > 1 ? " crystals\n" : " crystal\n");
        }

        if (itemDict.ContainsKey("maid"))
        {
            int maid = Utility.ParseInt(itemDict, "maid");
            GlobalVariable.Instance.AddWorker(maid);
            FacilityAutoUpload.Instance.AddSyncPlayerSaveData();

            sb.Append("You've got ");
            sb.Append(maid);
            sb.Append(maid > 1 ? " maids\n" : " maid\n");
        }

        if (itemDict.ContainsKey("shield"))
        {
            System.TimeSpan span = Utility.ParseTimeSpan(itemDict, "shield");
            System.DateTime startTime;
            System.DateTime endTime;
            // An active shield is extended from its current end time; otherwise the span starts
            // now. Example: a shield ending at 12:00 plus a 2-hour span ends at 14:00.
            if (m_pGlobalMng.IsShieldTime())
            {
                startTime = m_pGlobalMng.GetShieldEndTime();
                endTime   = startTime + span;
            }
            else
            {
                startTime = m_pGlobalMng.GetNowTime();
                endTime   = startTime + span;
            }
            FacilityAutoUpload.Instance.AddSyncShieldTime(endTime);
            // The end time is stored as the string form of DateTime.ToBinary.
            m_pGlobalMng.SetShieldEndTime(endTime.ToBinary().ToString());

            sb.Append("You've activated shield for ");
            // Hours come from TotalHours, so whole days fold in, while minutes and seconds are the
            // span's own components. A span of 1 day 2 hours 30 minutes prints "26h 30m ". Zero
            // parts are skipped, so a zero span prints only the prefix and the newline.
            int hours = (int)span.TotalHours;
            if (hours > 0)
            {
                sb.Append(hours);
                sb.Append("h ");
            }
            int minutes = span.Minutes;
            if (minutes > 0)
            {
                sb.Append(minutes);
                sb.Append("m ");
            }
            int seconds = span.Seconds;
            if (seconds > 0)
            {
                sb.Append(seconds);
                sb.Append("s");
            }
            sb.Append("\n");
        }

        if (itemDict.ContainsKey("hero"))
        {
            string heroes = Utility.ParseString(itemDict, "hero");
            // The hero value is a comma-separated list of CharacterType names. Enum.Parse throws
            // on a name that does not match, after the heroes earlier in the list have already
            // been added.
            string[] heroList = heroes.Split(new string[] { "," }, System.StringSplitOptions.None);
            for (int i = 0; i < heroList.Length; i++)
            {
                CharacterType type = (CharacterType)System.Enum.Parse(typeof(CharacterType), heroList[i]);
                HeroInfo hero = GlobalVariable.Instance.GetHeroData(type);
                GlobalVariable.Instance.AddPossessHeroData(hero);

                CharaInfo chara = CharacterManager.Instance.GetCharaInfo(type);
                sb.Append("You've unlocked ");
                sb.Append(chara.GetName());
                sb.Append("\n");
            }
            // The unit sync is queued once, after all listed heroes are added.
            FacilityAutoUpload.Instance.AddSyncUnitSaveData();
        }

        // All syncs queued by the rewards above are sent together before the dialog appears.
        FacilityAutoUpload.Instance.SendAllData();

        m_pGlobalMng.ShowDialog(BtnType.OkBtn, title, sb.ToString(), false, string.Empty);
        m_eState = PromotionState.PurchaseSuccess;
    }

    bool OnWebViewShouldClose(UniWebView webView) {
        // Closing is allowed only for this component's own web view; any other view is refused.
        if (this.webView == webView) {
            webView = null;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Ignores the orientation and always returns the same insets. The first value is 11.5% of the
    /// screen height: 1080 × 0.115 = 124.2, rounded to 124. The other values are 4, 0 and 4.
    /// </summary>
    UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation) {
        // on portrait, we will have top and bottom spacing to fullfill the window height.
        return new UniWebViewEdgeInsets(Mathf.RoundToInt(UniWebViewHelper.screenHeight * 0.115f), 4, 0, 4);
    }

    //================================================================================
    // FortRaidersサーバ
    //================================================================================
    /*
     *  StoreKit または Play Home
     */
    public class _payment_verify_play_signature_send_info
    {
        /// <summary>
        /// Payload that pairs signed data with its signature; the field names serve as the keys
        /// when it is serialized.
        /// </summary>
        public string signed_data;
        public string signature;
    }

    /*
     *  結果：レシート送信
     */
    class ResultSendReceipt : ResultBase
    {
        public int crystal;
        public int freecrystal;
        public int paycrystal;

        protected override void _LoadFromJsonString()
        {
            // LitJson builds a separate instance from the raw data text, and its fields are copied
            // onto this object, result and code included.
            ResultSendReceipt st = JsonMapper.ToObject<ResultSendReceipt>(data);
            result = st.result;
            code   = st.code;
            crystal = st.crystal;
            freecrystal = st.freecrystal;
            paycrystal = st.paycrystal;
        }
    }

}
