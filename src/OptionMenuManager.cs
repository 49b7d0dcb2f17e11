using UnityEngine;

/// <summary>
/// オプションメニュー: one tab per page (name, language, official site, official community); the
/// chosen page is set up and updated each frame. A page restarts the game through InuOnRestart
/// (IsClose and IsRestart) or asks for a game reset (IsGameReset).
/// </summary>
public class OptionMenuManager : MonoBehaviour {
	private MapEditorProc		m_pMapEditor;
	private GameObject			m_pCloseBtn;
	private OptionMenuBase[]	m_pPage;
	private GameObject[]		m_pTabBtn;
	private int					m_iSelect = -1;		// 表示中のページ
	private bool				m_bClose;
	private bool				m_bRestart;

	void Awake() {
		m_pCloseBtn = transform.FindChild( "Window/CloseBtn" ).gameObject;
		// Pages sit two levels down ("Menu/<page>"): a page messages transform.parent.parent.
		m_pPage = new OptionMenuBase[]{
			transform.FindChild( "Menu/Name" ).GetComponent<NameMenuManager>(),
			transform.FindChild( "Menu/Language" ).GetComponent<LanguageMenuManager>(),
			transform.FindChild( "Menu/OfficialSite" ).GetComponent<OfficialSiteMenuManager>(),
			transform.FindChild( "Menu/OfficialCommunity" ).GetComponent<OfficialCommunityMenuManager>(),
		};
		m_pTabBtn = new GameObject[ m_pPage.Length ];
		for( int i = 0; i < m_pPage.Length; i++ ) {
			m_pTabBtn[ i ] = transform.FindChild( "Tab/" + i ).gameObject;
			m_pTabBtn[ i ].transform.FindChild( "Label" ).GetComponent<UILabel>().text = m_pPage[ i ].GetTitle();
		}
	}

	public void Initialize( MapEditorProc pMapEditor ) {
		m_pMapEditor	= pMapEditor;
		m_bClose		= false;
		m_bRestart		= false;
		gameObject.SetActive( true );
		_Select( 0 );
	}

	void Update() {
		if( 0 <= m_iSelect && !m_bClose ) {
			m_pPage[ m_iSelect ]._Update();
		}
	}

	private void _Select( int iIndex ) {
		m_iSelect = iIndex;
		for( int i = 0; i < m_pPage.Length; i++ ) {
			m_pPage[ i ].gameObject.SetActive( i == iIndex );
		}
		m_pPage[ iIndex ]._Init( m_pMapEditor );
	}

	public bool IsClose() {
		return m_bClose;
	}

	public bool IsRestart() {
		return m_bRestart;
	}

	public bool IsGameReset() {
		return 0 <= m_iSelect && m_pPage[ m_iSelect ].IsGameReset();
	}

	/// <summary>A page asks for a restart (the language was changed).</summary>
	public void InuOnRestart() {
		m_bRestart	= true;
		m_bClose	= true;
	}

	public void InuOnButtonClick( GameObject obj ) {
		if( obj == m_pCloseBtn ) {
			m_bClose = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
			return;
		}
		for( int i = 0; i < m_pTabBtn.Length; i++ ) {
			if( obj == m_pTabBtn[ i ] && i != m_iSelect ) {
				_Select( i );
				SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
				return;
			}
		}
	}

	public void OnCloseButtonClick() {
		InuOnButtonClick( m_pCloseBtn );
	}
}
