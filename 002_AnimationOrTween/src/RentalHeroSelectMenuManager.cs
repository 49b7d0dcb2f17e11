using UnityEngine;

/// <summary>
/// レンタル英雄選択メニュー (before a multiplayer battle): OK ends the menu with a select ID that
/// starts the battle, Close ends it with NONE_ID, Shop asks the owner to open the shop.
/// </summary>
public class RentalHeroSelectMenuManager : MonoBehaviour {
	public const int	NONE_ID = 65535;	// 未選択

	private GameObject	m_pOkBtn;
	private GameObject	m_pCloseBtn;
	private GameObject	m_pShopBtn;
	private int			m_iSelectID;
	private bool		m_bEnd;
	private bool		m_bShop;

	void Awake() {
		m_pOkBtn	= transform.FindChild( "Window/OkBtn" ).gameObject;
		m_pCloseBtn	= transform.FindChild( "Window/CloseBtn" ).gameObject;
		m_pShopBtn	= transform.FindChild( "Window/ShopBtn" ).gameObject;
	}

	public void Reset() {
		m_iSelectID	= NONE_ID;
		m_bEnd		= false;
		m_bShop		= false;
		gameObject.SetActive( true );
	}

	public bool IsEnd() {
		return m_bEnd;
	}

	public bool IsShop() {
		return m_bShop;
	}

	public int GetSelectID() {
		return m_iSelectID;
	}

	public void InuOnButtonClick( GameObject obj ) {
		if( m_bEnd || m_bShop ) {
			return;
		}
		if( obj == m_pOkBtn ) {
			// No rental hero is listed here, so OK starts with the first slot (none rented).
			m_iSelectID	= 0;
			m_bEnd		= true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
		}
		else if( obj == m_pCloseBtn ) {
			m_bEnd = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
		}
		else if( obj == m_pShopBtn ) {
			m_bShop = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
		}
	}

	public void OnOkButtonClick() {
		InuOnButtonClick( m_pOkBtn );
	}

	public void OnCloseButtonClick() {
		InuOnButtonClick( m_pCloseBtn );
	}

	public void OnShopButtonClick() {
		InuOnButtonClick( m_pShopBtn );
	}
}
