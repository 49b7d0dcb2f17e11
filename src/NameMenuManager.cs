/*
 * Edits the player's display name with the on-screen keyboard, checks it, and sends it to the
 * server as JSON. A State value drives _Update. Tapping the name opens the keyboard, and tapping
 * OK validates the text and opens a dialog. Confirming a valid name stores it on the player info,
 * writes it to a file and starts the request. _SendProc polls the connection each frame: success
 * shows a dialog whose dismissal sets m_bGameReset, and failure shows an error dialog.
 * m_bErrorName carries the check result from OnClickOkBtnObj into the Dialog state.
 */
using UnityEngine;
using LitJson;

public class NameMenuManager : OptionMenuBase {
	/// <summary>
	/// Serialized by JsonMapper into the request body; name holds the Base64 form of the label
	/// text.
	/// </summary>
	private struct _name_change_send_info
	{
		public string	name;
	};

	//=========================================================================
	//	enum宣言
	//=========================================================================
	private enum State
	{
		None,				// 処理なし
		Wait,				// 待機
		Keyboard,			// キーこお津力中
		Dialog,				// ダイアログ表示中
		SendProc,			// 送信中
		SendFinish,			// 送信終わり。ダイアログ表示
		Error,				// エラー
		End,				// 終了
	};
	/// <summary>
	/// Set by _Init, _Update, the two click handlers and _SendProc.
	/// </summary>
	private State		m_eState;

	private GameObject	m_pOkBtnObj		= null;
	private GameObject	m_pNameWindowObj = null;

	private UILabel		m_pNameLabel = null;

	private ConnectionInfo		m_pConnectInfo = null;

	private NgWordManager		m_pNgWordManager = null;

	/// <summary>
	/// True when the last OK check rejected the name; confirming the dialog then returns to Wait
	/// without saving or sending.
	/// </summary>
	private bool		m_bErrorName = false;

	//=========================================================================
	//	メソッド
	//=========================================================================

	/*
	 * Awake.
	 */
	void Awake() {
		m_pOkBtnObj		= transform.FindChild( "OkBtn" ).gameObject;
		m_pNameWindowObj	= transform.FindChild( "Name" ).gameObject;

		m_pNameLabel		= m_pNameWindowObj.transform.FindChild( "Label" ).GetComponent< UILabel >();


		// ngワード管理クラス
		m_pNgWordManager = new NgWordManager();
		m_pNgWordManager.Initialize();

		// Set
		m_sTitle = MessageManager.Instance.GetText( Msg.OPT_NAME_SETTING_TITLE );
		transform.FindChild( "Label" ).GetComponent< UILabel >().text = MessageManager.Instance.GetText( Msg.OPT_NAME_SETTING_LABEL );
		m_pOkBtnObj.transform.FindChild( "Label" ).GetComponent< UILabel >().text = MessageManager.Instance.GetText( Msg.TIL_BTN_OK );
	}

	/*
	 * 項目名取得.
	 */
	public override string GetTitle() {
		return m_sTitle;
	}

	/*
	 * 初期化.
	 */
	public override void _Init( MapEditorProc pMapEditor ) {
		m_pNameLabel.text = GlobalVariable.Instance.GetUserName();
		m_bErrorName = false;

		// 再起動しない
		m_bGameReset = false;

		// m_bGameReset is cleared above so a previous successful change does not carry over; the
		// first _Update moves None to Wait.
		m_eState 	= State.None;
	}

	/*
	 * 更新.
	 */
	public override void _Update() {
		switch( m_eState )
		{
			case State.None:
			{
				m_eState = State.Wait;
			}
			break;

			case State.Wait:
			{
			}
			break;

			case State.Keyboard:
			{
				// キーボード入力確認
				if( ! InputManager.Instance.IsShowingKeyboard() )
				{
					GlobalVariable.Instance.DebugUID	= InputManager.Instance.GetKeyboardString();
					// The label takes whatever the keyboard returns, including empty text; checks
					// wait for the OK button.
					m_pNameLabel.text					= InputManager.Instance.GetKeyboardString();
					m_eState							= State.Wait;
				}
			}
			break;

			case State.Dialog:
			{
				DialogBoxManager	pDlgMng = GlobalVariable.Instance.GetDialogBoxManager();
				if( pDlgMng.IsOk() )
				{
					m_eState = State.Wait;

					if( m_bErrorName == false ) {
						GlobalVariable.Instance.GetPlayerInfo().SetPlayerName( m_pNameLabel.text );

						// ファイルへの保存
						FacilityDataManager.Instance.DebugFileSave( GlobalVariable.Instance.GetPlayerInfo() );

						GlobalVariable.Instance.LoadingObjDispOn();
						{
							// 送信
							_SendNameData();
						}

						// Overrides the Wait set above so the next frames poll the request.
						m_eState = State.SendProc;
					}

					// The dialog is closed for both a valid and an invalid name.
					GlobalVariable.Instance.CloseDialog();
				}
				else if( pDlgMng.IsClose() )
				{
					GlobalVariable.Instance.CloseDialog();
					m_eState = State.Wait;
				}
			}
			break;

			// 送信中
			case State.SendProc:
			{
				// Stays in SendProc while the request runs; on failure _SendProc has already
				// switched to Error, and that state takes over on the next frame.
				if( ! _SendProc() ) {
					return;
				}
				m_eState = State.SendFinish;

				string title = MessageManager.Instance.GetText( Msg.OPT_NAME_SETTING_TITLE );
				string message = MessageManager.Instance.GetText( Msg.OPT_NAME_CHANGE_GAME_RESET, m_pNameLabel.text );
				GlobalVariable.Instance.ShowDialog( BtnType.OkBtn, title, message );
				break;
			}

			// ダイアログ表示中
			case State.SendFinish:
			{
				DialogBoxManager	pDlgMng = GlobalVariable.Instance.GetDialogBoxManager();
				// Either button counts as acknowledgment and raises the inherited m_bGameReset
				// flag.
				if( pDlgMng.IsOk() || pDlgMng.IsClose() )
				{
					m_bGameReset = true;
					m_eState	 = State.Wait;
				}
				break;
			}

			// エラー
			case State.Error:
			{
				DialogBoxManager	pDlgMng = GlobalVariable.Instance.GetDialogBoxManager();
				if( pDlgMng.IsOk() )
				{
					GlobalVariable.Instance.CloseDialog();
					m_eState = State.Wait;
				}
				break;
			}
		}
	}


	void _SendNameData()
	{

		string jsonString = null;
		{
			_name_change_send_info		info = new _name_change_send_info();

			info.name = GlobalVariable.Instance.ConvertStringToBase64( m_pNameLabel.text );

			jsonString = JsonMapper.ToJson( info );
		}

		string uid = GlobalVariable.Instance.GetPlayerUID();
		string sid = GlobalVariable.Instance.GetServerSID();

		// The returned handle is kept so _SendProc can poll it on later frames.
		m_pConnectInfo = NetworkManager.Instance.Connect( "name_change" , uid , sid , jsonString );
	}

	bool _SendProc()
	{
		// Returns false both while waiting and on failure; the two are told apart by m_eState,
		// which only failure changes to Error.
		if( ! m_pConnectInfo.IsEnd() ) {
			return false;
		}

		//----------------
		// レスポンス
		ResultBase result = new ResultBase();
		{
			// The loading indicator shown before sending is hidden once the request has ended,
			// whatever the outcome.
			GlobalVariable.Instance.LoadingObjDispOff();

			try {
				// A response that fails to parse is handled like a server error and moves to
				// Error.
				result.LoadFromJsonString( m_pConnectInfo.GetDownloadText() );
			}
			catch {
				GlobalVariable.Instance.ShowErrorDialog( result.code );
				m_eState = State.Error;
				return false;
			}

			// エラー
			if( m_pConnectInfo.IsError() || result.code != "0000" )
			{
				// Reached on a transport error or any result code other than "0000"; the raw
				// response is logged.
				DebugLog.Log( m_pConnectInfo.GetDownloadText() );

				GlobalVariable.Instance.ShowErrorDialog( result.code );
				m_eState = State.Error;
				return false;
			}
		}

		return true;
	}

	/*
	 * ボタンイベント：名前変更
	 */
	public void OnClickNameObj()
	{
		// Opens with empty text, so the previous name is not prefilled.
		InputManager.Instance.ShowKeyboard( "" , TouchScreenKeyboardType.Default );
		m_eState = State.Keyboard;
	}

	/*
	 * ダイアログ：OK
	 */
	public void OnClickOkBtnObj()
	{
		// Checks run in order, and each failing one overwrites the message, so the last failing
		// check decides what is shown. Empty text, for example, passes the length check and fails
		// the empty check. Then, since 0 blanks equal length 0, the all-blank check replaces the
		// message again.
		m_bErrorName = false;
		string title = MessageManager.Instance.GetText( Msg.OPT_NAME_SETTING_TITLE );
		string message = MessageManager.Instance.GetText( Msg.TIL_NAME_CHECK_MES , m_pNameLabel.text );


		// 10文字以上ならエラー
		if( 10 < m_pNameLabel.text.Length ) {
			// More than 10 characters fails; exactly 10 passes.
			m_bErrorName = true;
			message = MessageManager.Instance.GetText( Msg.TIL_NAME_NUM_CHECK );
		}

		if( m_pNameLabel.text == string.Empty )
		{
			m_bErrorName = true;
			{
				message = MessageManager.Instance.GetText( Msg.TIL_NAME_TITLE );
			}
		}

		// 全部空文字ならダメに
		int i = 0, cc = 0;
		// Counts ASCII spaces and full-width spaces; when the count equals the length, the name is
		// all blanks.
		for( ; i < m_pNameLabel.text.Length; i++ )
		{
			if( m_pNameLabel.text[ i ] == ' ' ) {
				cc++;
			}
			else if( m_pNameLabel.text[ i ] == '　' ) {
				cc++;
			}
		}
		if( cc == m_pNameLabel.text.Length ) {
			m_bErrorName = true;
			{
				message = MessageManager.Instance.GetText( Msg.DLG_NGWORD_NAME_MSG );
			}
		}

		// ngワードチェック
		if (!m_pNgWordManager.CheckText(m_pNameLabel.text))
		{
			m_bErrorName = true;
			{
				message = MessageManager.Instance.GetText( Msg.DLG_NGWORD_NAME_MSG );
			}
		}

		GlobalVariable.Instance.ShowDialog(BtnType.OkBtn, title, message);
		// The Dialog state waits for the player's answer; m_bErrorName decides whether OK saves
		// and sends.
		m_eState = State.Dialog;
	}


	//=========================================================================
	//	MonoBehaviour
	//=========================================================================
	void Start () {
	
	}
	
	/// <summary>
	/// Empty Unity callbacks; the menu's work runs through _Init and _Update.
	/// </summary>
	void Update () {
	
	}
}
