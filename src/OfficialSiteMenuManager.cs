/*
 * Opens the official site through GlobalVariable.ShowBrowser with officialSiteUrl each time this
 * menu entry is initialized; Awake takes the title from the message table.
 */
using UnityEngine;

public class OfficialSiteMenuManager : OptionMenuBase {
	//=========================================================================
	//	定数定義
	//=========================================================================
	string	m_sURL_JP	= "http://www.studio-site.example/bgn/";
	string	m_sURL_US	= "http://www.studio-site.example/bgn/eng";
    string  officialSiteUrl = "http://www.official-site.example/";

    //=========================================================================
    //	メソッド
    //=========================================================================

    /*
	 * Awake.
	 */
    void Awake() {
		MessageManager cMsgManager = MessageManager.Instance;
		m_sTitle = cMsgManager.GetText( Msg.OPT_OFFICIAL_SITE_TITLE );
	}

	/*
	 * 初期化.
	 */
	public override void _Init( MapEditorProc pMapEditor ) {
        // 公式サイトは一つ
        GlobalVariable.Instance.ShowBrowser(officialSiteUrl);
	}

	/*
	 * 更新.
	 */
	public override void _Update() {
	}

	/*
	 * 項目名取得.
	 */
	public override string GetTitle() {
		return m_sTitle;
	}

	/// <summary>
	/// Does nothing; the browser opens from _Init, and _Update is empty too.
	/// </summary>
	public void InuOnButtonClick( GameObject obj ) {
	}
}
