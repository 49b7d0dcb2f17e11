/*
 * Lets the player pick one of two interface languages, confirm the switch in a dialog, then save
 * it and restart. Awake caches the message source and both button objects, and _Init reads the
 * stored language into m_eType and m_ePrevType and draws the buttons. A click sets m_eType,
 * reloads messages in the new language so the dialog shows that language, opens the dialog and
 * blocks other input. _Update then polls the dialog each frame. On OK the choice is stored and
 * saved, and a restart is requested two levels up the hierarchy; on close the old language and
 * messages come back.
 */
using UnityEngine;

public class LanguageMenuManager : OptionMenuBase {
	//=========================================================================
	//	メンバ変数
	//=========================================================================
	MessageManager		m_pMessageManager;
	/// <summary>
	/// Index 0 is the English button and index 1 the Thai button; DispBtn and InuOnButtonClick both
	/// rely on this order.
	/// </summary>
	GameObject[]		m_pBtn;
	LanguageType		m_eType;
	/// <summary>
	/// Language in effect before a pending click; restored on cancel, and compared with m_eType to
	/// spot a change that needs a redraw.
	/// </summary>
	LanguageType		m_ePrevType;
	/// <summary>
	/// Non-null only while the confirmation dialog opened by InuOnButtonClick is up; _Update treats
	/// non-null as dialog mode.
	/// </summary>
	DialogBoxManager	m_pDialogMng;

	//=========================================================================
	//	メソッド
	//=========================================================================

	/*
	 * Awake.
	 */
	void Awake() {
		// 取得は１回
		m_pMessageManager = MessageManager.Instance;

		// ボタン
		m_pBtn = new GameObject[ 2 ];
		m_pBtn[ 0 ] = transform.FindChild( "English" ).gameObject;
		m_pBtn[ 1 ] = transform.FindChild( "Thai" ).gameObject;

		// Set
		m_sTitle = m_pMessageManager.GetText( Msg.OPT_LANG );
		transform.FindChild( "Message/Label" ).GetComponent< UILabel >().text = m_pMessageManager.GetText( Msg.OPT_LANG_MES );
		transform.FindChild( "Setting/Title" ).GetComponent< UILabel >().text = m_pMessageManager.GetText( Msg.OPT_LANG_NOW_SET );
	}

	/*
	 * 初期化.
	 */
	public override void _Init( MapEditorProc pMapEditor ) {
		// 言語情報取得
		m_eType			= GlobalVariable.Instance.GetSystemData().GetLanguage();
		// Starting equal means _Update sees no change until a click.
		m_ePrevType		= m_eType;

		// ボタン情報更新
		DispBtn();
		DispSettingText();
	}

	/*
	 * 更新.
	 */
	public override void _Update() {
		// ダイアログボックスに対する操作
		if( m_pDialogMng != null ) {
			// ダイアログボックスの返答
			if( m_pDialogMng.IsOk() == true ) {
				// ダイアログを閉じる
				GlobalVariable.Instance.CloseDialog();
				// Cleared before saving so the next _Update no longer polls a closed dialog.
				m_pDialogMng = null;

				// 変更後に対するフラグ値
				if( m_eType == LanguageType.English ) {
					// yes.
					GlobalVariable.Instance.GetSystemData().SetLanguage( LanguageType.English );
				}
				else if( m_eType == LanguageType.Thai ) {
					// yes.
					GlobalVariable.Instance.GetSystemData().SetLanguage( LanguageType.Thai );
				}

				// 言語情報保存
				FacilityDataManager.Instance.SaveSystemData();

				// 再起動
				transform.parent.parent.SendMessage( "InuOnRestart" );
			}
			else if( m_pDialogMng.IsClose() == true ) {
				// 元に戻しす
				m_eType = m_ePrevType;

				// ダイアログを閉じる
				GlobalVariable.Instance.CloseDialog();
				// Messages were switched to the candidate language for the dialog, so the next
				// step sets them back to m_ePrevType.
				m_pDialogMng = null;

				// 言語情報設定
				MessageManager.Instance.Initialize( m_ePrevType );

				// 操作を戻す
				SetOperation( false );
			}

			// Returning here keeps the redraw branch from running while a dialog is up; after a
			// cancel m_eType equals m_ePrevType again, so the buttons, never redrawn for the
			// rejected choice, stay as they were.
			return;
		}
		else if( m_ePrevType != m_eType ) {
			// ボタン情報更新
			DispBtn();
			DispSettingText();
			// Syncing stops the redraw from repeating every frame.
			m_ePrevType = m_eType;
		}
	}

	/*
	 * 項目名取得.
	 */
	public override string GetTitle() {
		return m_sTitle;
	}

	//=========================================================================
	//	その他
	//=========================================================================

	/*
	 * ボタン情報更新.
	 */
	void DispBtn() {
		// ボタン情報取得
		if( m_eType == LanguageType.English ) {
			// Each button has Btn_On and Btn_Off children; one of the pair is shown to mark which
			// language is selected.
			m_pBtn[ 0 ].transform.FindChild( "Btn_On"  ).gameObject.SetActive( true );
			m_pBtn[ 0 ].transform.FindChild( "Btn_Off" ).gameObject.SetActive( false );
			m_pBtn[ 1 ].transform.FindChild( "Btn_On"  ).gameObject.SetActive( false );
			m_pBtn[ 1 ].transform.FindChild( "Btn_Off" ).gameObject.SetActive( true );
		}
		else if( m_eType == LanguageType.Thai ) {
			m_pBtn[ 0 ].transform.FindChild( "Btn_On" ).gameObject.SetActive( false );
			m_pBtn[ 0 ].transform.FindChild( "Btn_Off" ).gameObject.SetActive( true );
			m_pBtn[ 1 ].transform.FindChild( "Btn_On" ).gameObject.SetActive( true );
			m_pBtn[ 1 ].transform.FindChild( "Btn_Off" ).gameObject.SetActive( false );
		}
		else {
			// Any other language hides both buttons and logs an error.
			m_pBtn[ 0 ].SetActive( false );
			m_pBtn[ 1 ].SetActive( false );
			Debug.LogError( "Invalid language : " + m_eType.ToString() );
		}
	}

	/*
	 * 説明洗濯欄更新.
	 */
	void DispSettingText() {
		UILabel pTxt = transform.FindChild( "Setting/Label" ).GetComponent<UILabel>();
		// A language other than the two keeps the English text set here.
		pTxt.text = m_pMessageManager.GetText( Msg.OPT_LANG_NOW_ENG );
		if( m_eType == LanguageType.English ) {

			pTxt.text = m_pMessageManager.GetText( Msg.OPT_LANG_NOW_ENG );
		}
		else if( m_eType == LanguageType.Thai ) {
			pTxt.text = m_pMessageManager.GetText( Msg.OPT_LANG_NOW_TH );
		}
	}

	/*
	 * 言語ボタンが押された場合の処理.
	 * ※残念ながら、名前が「InuOnButtonClick」だったので決め打ち
	 */
	public void InuOnButtonClick( GameObject obj ) {
		// Clicking the language already selected returns early, so no dialog opens and no sound
		// plays.
		if( obj == m_pBtn[ 0 ] ) {
			if( m_eType == LanguageType.English ) {
				return;
			}
			m_eType = LanguageType.English;
		}
		else if( obj == m_pBtn[ 1 ] ) {
			if( m_eType == LanguageType.Thai ) {
				return;
			}
			m_eType = LanguageType.Thai;
		}

		// 言語変更時のダイアログ発行
		{
			// 変更値に対し、文言を切り替えたいので
			MessageManager cMsgManager = MessageManager.Instance;
			// Messages are loaded in the candidate language before the dialog text is fetched, so
			// the prompt appears in the language being chosen.
			cMsgManager.Initialize( m_eType );

			GlobalVariable g = GlobalVariable.Instance;
			g.ShowDialog( BtnType.SelectBtn, cMsgManager.GetText( Msg.DLG_LANG_SWITCH_TITLE ), cMsgManager.GetText( Msg.DLG_LANG_SWITCH_MSG ) );
			// Polled by _Update, which closes the dialog and clears this field.
			m_pDialogMng = g.GetDialogBoxManager();

			// 操作を止める
			SetOperation( true );
		}

		// 選択音
		SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER , false );
	}
}
