/*
 * Downloads the player's pending presents from the server, lists them in a scroll view and claims
 * one when the player selects it. Initialize starts the cycle, and Update runs a state machine
 * that requests the list, polls it and builds the rows. It then waits for the back key or a
 * selected row, warns when the asset is full, sends the claim, credits the asset and shows a
 * result dialog before reloading. A failure in any request ends in an OK dialog that sets the
 * close flag the owner polls.
 */
using UnityEngine;

/// <summary>
/// Parsed present-list response; presentcnt stays a string and becomes a row count only in
/// _DispPresent.
/// </summary>
public class ResultPresentData : ResultBase
{
    public string pid;
    public string presentcnt;
    public System.Collections.Generic.List<ServerPresentItem> presentdata = null;

    protected override void _LoadFromJsonString()
    {
        // LitJson builds a separate instance from the raw text and its fields are copied onto this
        // one, so a malformed response throws here and the callers catch it.
        ResultPresentData st = LitJson.JsonMapper.ToObject<ResultPresentData>(data);
        result = st.result;
        code = st.code;
        pid = st.pid;
        presentcnt = st.presentcnt;
        presentdata = st.presentdata;
    }
}

public class NoticeManager : MonoBehaviour {
	enum	State {
		None,
		Initialize,
		Download,
        PresentGetInit,
        PresentGetWarn,
        PresentGetProc,
        PresentGetEndDialog,
        Waiting,
        ErrorDialog,
        Error,
        End,
	}

    enum    MenuMode
    {
        None,
        Present,
        News,

    };

    GlobalVariable              m_pGlobalMng         = null;
    ConnectionInfo              m_pConnectInfo       = null;
    private ResultPresentData   m_pResultPresentData = null;

    bool                        m_bClose             = false;
    State                       m_eState             = State.None;
    /// <summary>
    /// Both modes start as Present; in Waiting, Update reloads the list whenever they differ and
    /// then copies the current mode into the previous one.
    /// </summary>
    MenuMode                    m_eMenuMode          = MenuMode.Present;
    MenuMode                    m_ePrevMenuMode      = MenuMode.Present;

    GameObject	    m_pCloseBtn;
    UIScrollView    m_pScrollPanel         = null;
    UIGrid          m_pScrollGrid          = null;
    GameObject      m_pScrollItemBase;
    System.Collections.Generic.List<PresentItem>
                    m_pPresentItemList;
    /// <summary>
    /// The row being claimed: set in Waiting, cleared after a successful claim or a cancelled
    /// warning.
    /// </summary>
    PresentItem     m_pGetPresentItem       = null;

    /// <summary>
    /// Holds the open warning or result dialog and is set back to null once that dialog closes.
    /// </summary>
    DialogBoxManager    m_pDialog           = null;
    GameObject          m_pNoPresentObj;

    /// <summary>
    /// JSON body of a claim request; LitJson uses the field names as the keys.
    /// </summary>
    private struct _present_get_send_info
    {
        public string presentseq;
        public string presentid;
        public int presentnum;
    }

	//----------------------------------------------------------------------------
	// @brief	初期設定関数.
	//----------------------------------------------------------------------------
	void	Awake()
	{		
		MessageManager		pMsg	= MessageManager.Instance;

		m_pGlobalMng	= GlobalVariable.Instance;

		// Close button
		m_pCloseBtn	= transform.FindChild( "Window/CloseBtn" ).gameObject;

        // "No notice / presents
        m_pNoPresentObj = transform.FindChild("NoPresentLabel").gameObject;
        m_pNoPresentObj.GetComponent<UILabel>().text = pMsg.GetText(Msg.DLG_NO_PRESENT);

        // Title
        UILabel label   = transform.FindChild("Window/Label").GetComponent<UILabel>();
        label.text      = pMsg.GetText(Msg.DLG_PRESENT_TITLE);

        // present_data
        m_pScrollPanel = transform.FindChild("Present/ScrollPanel").GetComponent<UIScrollView>();
        m_pScrollGrid = m_pScrollPanel.transform.FindChild("Grid").GetComponent<UIGrid>();
        // The single row under the grid is the template for every present row.
        m_pScrollItemBase = m_pScrollGrid.transform.FindChild("item").gameObject;
        m_pPresentItemList = new System.Collections.Generic.List<PresentItem>();

        for (int i = 1; i < m_pPresentItemList.Count; i++)
        {
            Destroy(m_pPresentItemList[i].gameObject);
        }
        m_pPresentItemList.Clear();

        // The template stays hidden until _DispPresent builds rows from it.
        m_pScrollItemBase.SetActive(false);
	}

	//----------------------------------------------------------------------------
	// @brief	初期化処理.
	//----------------------------------------------------------------------------
	public void	Initialize()
	{
		m_bClose= false;
        _DispOff();

        m_pNoPresentObj.SetActive(false);
        
        // The next Update sees Initialize and sends the download request.
        m_eState	= State.Initialize;
	}

	void Update () {
		switch( m_eState )
		{
		case State.None:
			break;

		case State.Initialize:
            // _DownloadData has already switched the state to Download, so this case runs only
            // once per load.
            _DownloadData(m_eMenuMode);
            
            // "No notice / presents
            m_pNoPresentObj.SetActive(false);

            GlobalVariable.Instance.LoadingObjDispOn();
			break;

		case State.Download:
			if( _DownloadProc() )
			{
                GlobalVariable.Instance.LoadingObjDispOff();

                m_eState = State.Waiting;
			}
			break;

        case State.PresentGetInit:
            // When FullCheckAssetCost returns true for the present's cost kind and amount, a
            // warning dialog asks for confirmation instead of claiming at once.
            if (m_pGlobalMng.FullCheckAssetCost(m_pGetPresentItem.GetCostKind(),
                m_pGetPresentItem.GetPresentNum()))
            {
				SoundManager.Instance.StopSE(SE_LIST.SYS_PURCHASE);
				SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL );
                // Defaults to the mana name, so any cost kind outside the four listed below also
                // shows as mana.
                Msg cost_msg = Msg.IFO_MANA_NAME;
                
                if (m_pGetPresentItem.GetCostKind() == AssetCostKind.Mana)
                { cost_msg = Msg.IFO_MANA_NAME; }
                else if (m_pGetPresentItem.GetCostKind() == AssetCostKind.Gold)
                { cost_msg = Msg.IFO_GOLD_NAME; }
                else if (m_pGetPresentItem.GetCostKind() == AssetCostKind.Resource)
                { cost_msg = Msg.IFO_RESOURCE_NAME; }
                else if (m_pGetPresentItem.GetCostKind() == AssetCostKind.Crystal)
                { cost_msg = Msg.IFO_CRYSTAL_NAME; }

                string cost_type = MessageManager.Instance.GetText(cost_msg);
                string title = MessageManager.Instance.GetText(Msg.DLG_FULL_WARN_TITLE);
                string msg   = MessageManager.Instance.GetText(Msg.DLG_FULL_WARN_MSG, cost_type, cost_type);

                m_pGlobalMng.ShowDialog(BtnType.PurchaseBtn, title,
                    msg, false, string.Empty);

                m_pDialog = m_pGlobalMng.GetDialogBoxManager();

                // Scrolling is disabled while the warning is open and re-enabled in PresentGetWarn
                // once the dialog closes.
                m_pScrollPanel.enabled = false;
                m_eState = State.PresentGetWarn;
                return;
            }

            _ServerPresentGet(m_pGetPresentItem);

            break;

        case State.PresentGetWarn:
            // OK claims the present and closing cancels back to Waiting; the dialog is closed
            // either way.
            if (m_pDialog.IsOk() || m_pDialog.IsClose())
            {
                if (m_pDialog.IsOk())
                {
                    _ServerPresentGet(m_pGetPresentItem);
                }
                else
                {
                    m_pGetPresentItem = null;
                    m_eState = State.Waiting;
                }
                m_pGlobalMng.CloseDialog();
                m_pDialog = null;

                m_pScrollPanel.enabled = true;
            }
            break;

        case State.PresentGetProc:
            // Polled every frame until the claim response arrives; it sets the next state itself.
            _ServerPresentGetProc();
            break;

        case State.PresentGetEndDialog:
            if (m_pDialog.IsOk() || m_pDialog.IsClose())
            {
                m_pGlobalMng.CloseDialog();
                m_pDialog = null;
                // This Waiting is replaced at once by the Initialize call below, which downloads
                // the list again.
                m_eState = State.Waiting;

                // リロード
                Initialize();
            }
            break;

		case State.Waiting:
			// Androidの「Back」ボタンが押された
			if( GlobalVariable.Instance.IsPressBackKey() )
			{
				InuOnButtonClick( m_pCloseBtn );
				return;
			}

            if (m_ePrevMenuMode != m_eMenuMode)
            {
                m_ePrevMenuMode = m_eMenuMode;
                _DispOff();
                m_eState = State.Initialize;
            }
            else
            {
                if(m_eMenuMode == MenuMode.Present)
                {
                    // 受取条件チェック
                    for(int i = 0; i < m_pPresentItemList.Count; i++)
                    {
                        // The loop does not stop at the first selected row, so when several rows
                        // report a selection, the last one is claimed.
                        if(m_pPresentItemList[i].GetSelect())
                        {
                            m_pGetPresentItem   = m_pPresentItemList[i];
                            m_pGetPresentItem.Reset();
                            m_eState            = State.PresentGetInit;
                        }
                    }
                }
            }
            break;

		case State.Error:
			{
				// Reached after any failed download or claim; only OK on the error dialog leaves
				// it, by setting the close flag.
				DialogBoxManager		pDialog	= m_pGlobalMng.GetDialogBoxManager();
				
				// 確認画面
				if( pDialog.IsOk() )
				{
					m_pGlobalMng.CloseDialog();
					m_bClose	= true;
				}
			}
			break;
		}
	}
	
	//////////////////////////////////////////////////////////////////////////////
	// チェック.
	//////////////////////////////////////////////////////////////////////////////
	//----------------------------------------------------------------------------
	// @brief	閉じるチェック.
	//----------------------------------------------------------------------------
	public bool	IsClose()
	{
		return m_bClose;
	}

	//////////////////////////////////////////////////////////////////////////////
	// 処理.
	//////////////////////////////////////////////////////////////////////////////
	//----------------------------------------------------------------------------
	// @brief	データダウンロード
	//----------------------------------------------------------------------------
	void	_DownloadData( MenuMode eMode )
	{
		string		gurl = string.Empty;

        if (eMode == MenuMode.Present)
        {
            gurl = "present_data";
        }
        else if(eMode == MenuMode.News)
        {
        }

		// Connects with the player UID, the server SID and no body; _DownloadProc polls the
		// returned connection.
		m_pConnectInfo	= NetworkManager.Instance.Connect( gurl, m_pGlobalMng.GetPlayerUID(), m_pGlobalMng.GetServerSID(), null );
		m_eState		= State.Download;
	}

	bool	_DownloadProc()
	{
		string	errCode = string.Empty;
		// Returns false both while the request is pending and on failure. Only a successful load
		// returns true, after the rows are built and the state is set to Waiting.
		if( m_pConnectInfo.IsEnd() == false )
		{
			return false;
		}

        if (m_eMenuMode == MenuMode.Present)
        {
            m_pResultPresentData = new ResultPresentData();
            // A response that fails to parse shows an error dialog with a fixed code instead of
            // the server's code.
            try
            {
                m_pResultPresentData.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
            }
            catch
            {
                m_pGlobalMng.ShowErrorDialog("0517", string.Empty);
                m_eState = State.Error;
                GlobalVariable.Instance.LoadingObjDispOff();
                return false;
            }
            errCode = m_pResultPresentData.code;
        }
        else if(m_eMenuMode == MenuMode.News) {
        }

		// 失敗
		if( m_pConnectInfo.IsError() || errCode != "0000" )
		{
			// A transport error or any server code other than "0000" shows the server's code. The
			// loading indicator is hidden on every failure path because the caller hides it only
			// on success.
			m_pGlobalMng.ShowErrorDialog( errCode, string.Empty );
			m_eState	= State.Error;
            GlobalVariable.Instance.LoadingObjDispOff();
            return false;
		}

        _DispPresent();

		m_eState		= State.Waiting;

		return true;
	}

    //----------------------------------------------------------------------
	// @brief	プレゼント接続
	//----------------------------------------------------------------------
    void    _ServerPresentGet( PresentItem pItem )
	{
		_present_get_send_info	sendInfo;

		sendInfo = new _present_get_send_info();

        // Sends the row's sequence, id and amount to present_get and moves to PresentGetProc,
        // where the response is polled.
        sendInfo.presentseq = pItem.GetPresentSEQ();
        sendInfo.presentid = pItem.GetPresentID();
        sendInfo.presentnum = pItem.GetPresentNum();

        m_pConnectInfo = NetworkManager.Instance.Connect("present_get", m_pGlobalMng.GetPlayerUID(), m_pGlobalMng.GetServerSID(), LitJson.JsonMapper.ToJson(sendInfo));
		m_eState		= State.PresentGetProc;
	}
	
	bool	_ServerPresentGetProc()
    {
        if (m_pConnectInfo.IsEnd() == false)
        {
            return false;
        }

        DebugLog.Log(m_pConnectInfo.GetDownloadText());

        // Only result and code are checked, so the base result type is enough for parsing.
        ResultBase result = new ResultBase();
        try
        {
            result.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
        }
        catch
        {
            m_pGlobalMng.ShowErrorDialog("0518", string.Empty);
            m_eState = State.Error;
            return false;
        }

        // 失敗
        if (m_pConnectInfo.IsError() || result.code != "0000")
        {
            m_pGlobalMng.ShowErrorDialog(result.code, string.Empty);
            m_eState = State.Error;
            return false;
        }

        // プレゼント・アイテム受取ダイアログ表示
        int presentNum = m_pGetPresentItem.GetPresentNum();
        // The dialog icon follows the present id: "2" gives Gold, "3" Resource, "4" Crystal, and
        // anything else Mana.
        BtnItemType itemType = BtnItemType.Mana;

        if (m_pGetPresentItem.GetPresentID() == "2")
        {
            itemType = BtnItemType.Gold;
        }
        else if (m_pGetPresentItem.GetPresentID() == "3")
        {
            itemType = BtnItemType.Resource;
        }
        else if (m_pGetPresentItem.GetPresentID() == "4")
        {
            itemType = BtnItemType.Crystal;
        }

        m_pGlobalMng.ShowDialog(BtnType.PresentBtn,
            MessageManager.Instance.GetText(Msg.DLG_RECEIVE_CONFIRMATION_TITLE),
            string.Empty, presentNum, itemType);
        m_pDialog = m_pGlobalMng.GetDialogBoxManager();

        // プレゼント・アイテム受取
        // 4はクリスタル
        if (m_pGetPresentItem.GetCostKind() == AssetCostKind.Crystal && m_pGetPresentItem.GetPaycrystalFlg() == 1)
        {
            // Crystals flagged as paid (flag exactly 1) go to the paid-crystal balance.
            m_pGlobalMng.AddPaymentCrystal(m_pGetPresentItem.GetPresentNum());
        }
        else
        {
            // All other presents, unflagged crystals included, are credited to the asset of their
            // cost kind, and only after the server has accepted the claim.
            m_pGlobalMng.AddAssetCost(m_pGetPresentItem.GetCostKind(), m_pGetPresentItem.GetPresentNum());
        }

        // 受取数を減らす
        m_pGlobalMng.GetNoticeValue().SubPresentValue();

        _DispOff();

        // Cleared only after every read of the row above; clearing it earlier would make those
        // reads fail.
        m_pGetPresentItem = null;
        
        // 受取終わりダイアログ
        m_eState = State.PresentGetEndDialog;
        return true;
	}

	//----------------------------------------------------------------------------
	// @brief	非表示
	//----------------------------------------------------------------------------
	void	_DispOff()
	{
	}

    //----------------------------------------------------------------------------
    // @brief	プレゼント表示
    //----------------------------------------------------------------------------
    void    _DispPresent()
    {
        // "No notice / presents
        m_pNoPresentObj.SetActive(true);

        //----------------
        // item clear
        for (int i = 1; i < m_pPresentItemList.Count; i++)
        {
            // Starts at 1 because index 0 is the template object itself, which must survive to be
            // reused.
            Destroy(m_pPresentItemList[i].gameObject);
        }
        m_pPresentItemList.Clear();
        m_pScrollItemBase.SetActive(false);

        // OBJ作成
        int presentNum      = int.Parse(m_pResultPresentData.presentcnt);

        // int.Parse throws if presentcnt is not a number, and presentdata must hold at least that
        // many entries. Example: presentcnt "3" reuses the template for row 0 and clones it twice.
        // The no-present label stays visible only when the count is 0.
        for (int i = 0; i < presentNum; i++)
        {
            GameObject obj;
            if (i == 0)
            {
                // 1個目は複製せず代用
                obj = m_pScrollItemBase;
            }
            else
            {
                obj = (GameObject)Instantiate(m_pScrollItemBase);
            }

            obj.SetActive(true);
            // Each row is moved under the grid with a zeroed position and unit scale;
            // repositionNow below lays the rows out.
            obj.transform.parent = m_pScrollGrid.transform;
            obj.transform.localPosition = new Vector3(0, 0, 0);
            obj.transform.localScale = new Vector3(1, 1, 1);

            UIDragScrollView drag = obj.GetComponent<UIDragScrollView>();
            // Links the row to the scroll view so that dragging a row scrolls the list.
            drag.scrollView = m_pScrollPanel;
            
            PresentItem component = obj.GetComponent<PresentItem>();

            //プレゼントファイル受け取り関数Select
            component.Initialize(m_pResultPresentData.presentdata[i]);

            m_pPresentItemList.Add(component);
        }

        if (0 < presentNum)
        {
            m_pNoPresentObj.SetActive(false);
        }

        // Position and clip offset are reset to fixed values on every rebuild, so the view does
        // not keep the previous scroll position.
        m_pScrollPanel.transform.localPosition = new Vector3(0, 148, 0);
        UIPanel panel = m_pScrollPanel.GetComponent<UIPanel>();
        panel.clipOffset    = new Vector2(0, -87);
        m_pScrollGrid.repositionNow = true;
    }

	//////////////////////////////////////////////////////////////////////////////
	// ボタン.
	//////////////////////////////////////////////////////////////////////////////
	//----------------------------------------------------------------------
	// @brief	ボタンイベント
	//----------------------------------------------------------------------
	void	InuOnButtonClick( GameObject obj )
	{
		// Clicks are ignored outside Waiting, so the window cannot close during a download, a
		// claim or an open dialog.
		if( m_eState != State.Waiting )
			return;

		// 終了する
		if( m_pCloseBtn == obj )
		{
			m_bClose	= true;
			
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL );
		}
	}

	public void	OnCloseButtonClick()
	{
		// Same path as the back key in Waiting.
		InuOnButtonClick( m_pCloseBtn );
	}
}
