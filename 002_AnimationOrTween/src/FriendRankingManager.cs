using UnityEngine;

/// <summary>
/// フレンド・ランキングメニュー: a list of players under "List/Grid", each item named by its player
/// ID. Tapping an item asks the owner (IsInfo) to show that player's profile; Close ends the menu.
/// </summary>
public class FriendRankingManager : MonoBehaviour {
	private GameObject				m_pCloseBtn;
	private GameObject				m_pGrid;
	private FriendRankingMenuType	m_eType;
	private string					m_strPlayerID;
	private bool					m_bClose;
	private bool					m_bInfo;

	void Awake() {
		m_pCloseBtn	= transform.FindChild( "Window/CloseBtn" ).gameObject;
		m_pGrid		= transform.FindChild( "List/Grid" ).gameObject;
	}

	public void Initialize( FriendRankingMenuType eType ) {
		m_eType = eType;
		m_bClose = false;
		Reset();
		gameObject.SetActive( true );
	}

	/// <summary>Clears the info request once the owner has opened the profile.</summary>
	public void Reset() {
		m_bInfo			= false;
		m_strPlayerID	= string.Empty;
	}

	public bool IsClose() {
		return m_bClose;
	}

	public bool IsInfo() {
		return m_bInfo;
	}

	public string GetPlayerID() {
		return m_strPlayerID;
	}

	public void InuOnButtonClick( GameObject obj ) {
		if( obj == m_pCloseBtn ) {
			m_bClose = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
		}
		else if( obj.transform.parent == m_pGrid.transform ) {
			m_strPlayerID	= obj.name;
			m_bInfo			= true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
		}
	}

	public void OnCloseButtonClick() {
		InuOnButtonClick( m_pCloseBtn );
	}
}
