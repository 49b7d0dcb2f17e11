using UnityEngine;

/// <summary>
/// プロフィール: the player's own page (name and level) or another player's page by user ID. Close,
/// Back and Fort (view that fortress) set the flags the owner polls.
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
		if( m_eType == PageType.MyPage ) {
			pName.text	= pGlobal.GetUserName();
			pLevel.text	= pGlobal.GetLevelValue().GetValue().ToString();
		}
		else {
			pName.text	= m_strUserID;
			pLevel.text	= string.Empty;
		}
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
