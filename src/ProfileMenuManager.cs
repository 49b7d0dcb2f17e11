using UnityEngine;

/// <summary>
/// プロフィール: the player's own page (name, level and records) or another player's page by user ID,
/// which the server answers with that player's save data and rank. Close, Back and Fort (view that
/// fortress, on another player's page once it has come) set the flags the owner polls.
/// </summary>
public class ProfileMenuManager : MonoBehaviour {
	private GameObject	m_pCloseBtn;
	private GameObject	m_pBackBtn;
	private GameObject	m_pFortBtn;
	private PageType	m_eType;
	private string		m_strUserID;
	private bool		m_bClose;
	private bool		m_bBack;
	private bool		m_bFort;
	private ConnectionInfo	m_pConnectInfo;	// 他プレイヤーのプロフィールの通信

	void Awake() {
		m_pCloseBtn	= transform.FindChild( "Window/CloseBtn" ).gameObject;
		m_pBackBtn	= transform.FindChild( "Window/BackBtn" ).gameObject;
		m_pFortBtn	= transform.FindChild( "Window/FortBtn" ).gameObject;
	}

	public void Initialize( PageType eType, string strUserID ) {
		GlobalVariable pGlobal = GlobalVariable.Instance;
		m_eType		= eType;
		m_strUserID	= strUserID;
		m_bClose	= false;
		m_bBack		= false;
		m_bFort		= false;
		gameObject.SetActive( true );

		UILabel pName	= transform.FindChild( "Window/Name" ).GetComponent<UILabel>();
		UILabel pLevel	= transform.FindChild( "Window/Level" ).GetComponent<UILabel>();
		transform.FindChild( "Window/Rank" ).GetComponent<UILabel>().text = string.Empty;
		// Another player's fort is shown once the page has come.
		m_pFortBtn.SetActive( m_eType == PageType.MyPage );
		if( m_eType == PageType.MyPage ) {
			pName.text	= pGlobal.GetUserName();
			pLevel.text	= ( pGlobal.GetLevelValue().GetValue() + 1 ).ToString();
			RecordMenuManager.SetRecord( transform.FindChild( "Window/Record" ), pGlobal.GetPlayerInfo() );
		}
		else {
			// The page fills once the server answers.
			pName.text	= string.Empty;
			pLevel.text	= string.Empty;
			m_pConnectInfo = ResultProfileData.Connect( m_strUserID );
		}
	}

	void Update() {
		if( m_pConnectInfo == null || !m_pConnectInfo.IsEnd() ) {
			return;
		}
		ConnectionInfo pConnectInfo = m_pConnectInfo;
		m_pConnectInfo = null;
		if( pConnectInfo.IsError() ) {
			return;
		}
		ResultProfileData pResult = new ResultProfileData();
		pResult.LoadFromJsonString( pConnectInfo.GetDownloadText() );
		if( pResult.code != "0000" || pResult.fielddata == null ) {
			return;
		}
		PlayerSaveData pData = pResult.fielddata;
		transform.FindChild( "Window/Name" ).GetComponent<UILabel>().text = pData.sName;
		transform.FindChild( "Window/Level" ).GetComponent<UILabel>().text = ( pData.sLevel.GetValue() + 1 ).ToString();
		transform.FindChild( "Window/Rank" ).GetComponent<UILabel>().text = pResult.rank.ToString();
		RecordMenuManager.SetRecord( transform.FindChild( "Window/Record" ), pData );
		m_pFortBtn.SetActive( true );
	}

	public bool IsClose() {
		return m_bClose;
	}

	public bool IsBack() {
		return m_bBack;
	}

	public bool IsFort() {
		return m_bFort;
	}

	public void InuOnButtonClick( GameObject obj ) {
		if( obj == m_pCloseBtn ) {
			m_bClose = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
		}
		else if( obj == m_pBackBtn ) {
			m_bBack = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
		}
		else if( obj == m_pFortBtn ) {
			// 閲覧するプレイヤー: the viewer shows this player's base, the player's own from my page
			GlobalVariable.Instance.SetMapViewPID( m_eType == PageType.UserPage ? m_strUserID : GlobalVariable.Instance.GetServerPID() );
			m_bFort = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
		}
	}

	public void OnCloseButtonClick() {
		InuOnButtonClick( m_pCloseBtn );
	}

	public void OnBackButtonClick() {
		InuOnButtonClick( m_pBackBtn );
	}

	public void OnFortButtonClick() {
		InuOnButtonClick( m_pFortBtn );
	}
}
