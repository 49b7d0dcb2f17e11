using UnityEngine;

/// <summary>
/// 管理画面のサブメニュー: the menu button opens and closes the icon menu (info, present, record,
/// option, friend ranking); an icon button, or a side button (shield, add worker), sets the flags
/// the owner polls while it is in its sub menu state. CloseSubMenu clears them.
/// </summary>
public class SubEditorMenuManager : MonoBehaviour {
	private enum Btn
	{
		Info,
		Present,
		Record,
		Option,
		FriendRank,
		Max,
	}
	// "IconMenu/<n>_<name>", in Btn order
	private static readonly string[] BTN_NAME = { "0_Info", "1_Present", "2_Record", "3_Option", "4_FriendRank" };

	private MapEditorProc	m_pMapEditor;
	private GameObject		m_pMenuBtn;
	private GameObject		m_pIconMenuObj;
	private GameObject[]	m_pIconBtn;
	private GameObject		m_pShieldBtn;
	private GameObject		m_pAddWorkerBtn;
	private Btn				m_eBtn;				// 押されたアイコン (Max: なし)
	private bool			m_bSubMenu;			// サブメニュー表示中
	private bool			m_bSideBtn;
	private bool			m_bBtn;
	private bool			m_bShield;
	private bool			m_bAddWorker;

	void Awake() {
		m_pMenuBtn		= transform.FindChild( "MenuBtn" ).gameObject;
		m_pIconMenuObj	= transform.FindChild( "IconMenu" ).gameObject;
		m_pIconBtn		= new GameObject[ (int)Btn.Max ];
		for( int i = 0; i < (int)Btn.Max; i++ ) {
			m_pIconBtn[ i ] = m_pIconMenuObj.transform.FindChild( BTN_NAME[ i ] ).gameObject;
		}
		m_pShieldBtn	= transform.FindChild( "SideBtn/ShieldBtn" ).gameObject;
		m_pAddWorkerBtn	= transform.FindChild( "SideBtn/AddWorkerBtn" ).gameObject;
	}

	public void Initialize( MapEditorProc pMapEditor ) {
		m_pMapEditor = pMapEditor;
		gameObject.SetActive( true );
		CloseSubMenu();
		UpdateBadge();
	}

	/// <summary>Taken over by the owner's sub menu state: the side button press is consumed.</summary>
	public void Reset( MapEditorProc pMapEditor ) {
		m_pMapEditor	= pMapEditor;
		m_bSideBtn		= false;
	}

	public void DispSubMenu() {
		m_bSubMenu = true;
		m_pIconMenuObj.SetActive( true );
	}

	public void CloseSubMenu() {
		m_bSubMenu		= false;
		m_bSideBtn		= false;
		m_bBtn			= false;
		m_bShield		= false;
		m_bAddWorker	= false;
		m_eBtn			= Btn.Max;
		m_pIconMenuObj.SetActive( false );
	}

	/// <summary>Present and friend counts from the server notice values.</summary>
	public void UpdateBadge() {
		ServerNoticeValue pNotice = GlobalVariable.Instance.GetNoticeValue();
		m_pIconBtn[ (int)Btn.Present ].transform.FindChild( "BadgeButton" ).GetComponent<BadgeButtonClass>().Initialize( pNotice.GetPresentValue() );
		m_pIconBtn[ (int)Btn.FriendRank ].transform.FindChild( "BadgeButton" ).GetComponent<BadgeButtonClass>().Initialize( pNotice.GetFriendValue() );
		m_pMenuBtn.transform.FindChild( "BadgeButton" ).GetComponent<BadgeButtonClass>().Initialize( pNotice.GetPresentValue() + pNotice.GetFriendValue() );
	}

	public bool IsSubMenu() {
		return m_bSubMenu;
	}

	public bool IsSideBtn() {
		return m_bSideBtn;
	}

	public bool IsBtn() {
		return m_bBtn;
	}

	public bool IsShield() {
		return m_bShield;
	}

	public bool IsAddWorkerBtn() {
		return m_bAddWorker;
	}

	public bool IsInfo() {
		return m_eBtn == Btn.Info;
	}

	public bool IsPresent() {
		return m_eBtn == Btn.Present;
	}

	public bool IsRecode() {
		return m_eBtn == Btn.Record;
	}

	public bool IsOption() {
		return m_eBtn == Btn.Option;
	}

	public bool IsFriendRank() {
		return m_eBtn == Btn.FriendRank;
	}

	public void InuOnButtonClick( GameObject obj ) {
		if( obj == m_pMenuBtn ) {
			if( m_bSubMenu ) {
				CloseSubMenu();
			}
			else {
				DispSubMenu();
			}
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
			return;
		}
		if( obj == m_pShieldBtn ) {
			m_bSideBtn	= true;
			m_bShield	= true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
			return;
		}
		if( obj == m_pAddWorkerBtn ) {
			m_bSideBtn		= true;
			m_bBtn			= true;
			m_bAddWorker	= true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
			return;
		}
		for( int i = 0; m_bSubMenu && i < (int)Btn.Max; i++ ) {
			if( obj == m_pIconBtn[ i ] ) {
				m_eBtn	= (Btn)i;
				m_bBtn	= true;
				SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
				return;
			}
		}
	}

	public void OnMenuButtonClick() {
		InuOnButtonClick( m_pMenuBtn );
	}
}
