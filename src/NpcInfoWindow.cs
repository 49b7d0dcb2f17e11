/*
 * Fills a popup with one stage's name, stamina and reward labels from either of two map data
 * sources, then records a single OK or Close choice that callers read through the getters. Both
 * Initialize overloads funnel into _Disp, and the click handler compares against buttons cached in
 * Awake.
 */
using UnityEngine;

/// <summary>
/// ステージ情報ウィンドウ: the chosen stage's name, stamina cost and rewards. OK ends it selected,
/// Close ends it not; Reset clears the flags but keeps the stage shown for the getters.
/// </summary>
public class NpcInfoWindow : MonoBehaviour {
	private GameObject	m_pOkBtn;
	private GameObject	m_pCloseBtn;
	private string		m_strStageName;
	private int			m_iStaminaNum;
	private bool		m_bShow;
	private bool		m_bEnd;
	private bool		m_bSelected;

	void Awake() {
		m_pOkBtn	= transform.FindChild( "Window/OkBtn" ).gameObject;
		m_pCloseBtn	= transform.FindChild( "Window/CloseBtn" ).gameObject;
	}

	public void Initialize( NpcInfoButton pButton, ResultNpcMapData pData ) {
		// NPC stages always pass 0 stamina, so the Stamina label shows "0".
		_Disp( pButton.GetStageName(), 0, pData.gold, pData.mana, pData.resource );
	}

	public void Initialize( SpeciaMapItem pItem, ResultSpecialMapData pData ) {
		// The special-map name is converted from pData.mapname before display, and its stamina
		// comes from the item.
		_Disp( GlobalVariable.Instance.ConvertBase64ToString( pData.mapname ), pItem.GetStaminaNum(), pData.gold, pData.mana, pData.resource );
	}

	private void _Disp( string strStageName, int iStamina, string strGold, string strMana, string strResource ) {
		m_strStageName	= strStageName;
		m_iStaminaNum	= iStamina;
		// Each display clears the end and selection flags, so a reused window starts without a
		// stale choice.
		m_bShow			= true;
		m_bEnd			= false;
		m_bSelected		= false;
		gameObject.SetActive( true );
		transform.FindChild( "Window/Name" ).GetComponent<UILabel>().text = m_strStageName;
		transform.FindChild( "Window/Stamina" ).GetComponent<UILabel>().text = m_iStaminaNum.ToString();
		transform.FindChild( "Window/Gold" ).GetComponent<UILabel>().text = strGold;
		transform.FindChild( "Window/Mana" ).GetComponent<UILabel>().text = strMana;
		transform.FindChild( "Window/Resource" ).GetComponent<UILabel>().text = strResource;
	}

	public void Reset() {
		m_bShow		= false;
		m_bEnd		= false;
		m_bSelected	= false;
	}

	public bool IsShow() {
		return m_bShow;
	}

	public bool IsEnd() {
		return m_bEnd;
	}

	public bool IsSelected() {
		return m_bSelected;
	}

	public string GetStageName() {
		return m_strStageName;
	}

	public int GetStaminaNum() {
		return m_iStaminaNum;
	}

	public void InuOnButtonClick( GameObject obj ) {
		// After the first choice, further clicks are ignored until _Disp or Reset clears m_bEnd.
		if( m_bEnd ) {
			return;
		}
		if( obj == m_pOkBtn ) {
			m_bSelected	= true;
			m_bEnd		= true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
		}
		else if( obj == m_pCloseBtn ) {
			m_bEnd = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
		}
	}

	/// <summary>
	/// These route through the same handler by passing the cached button.
	/// </summary>
	public void OnOkButtonClick() {
		InuOnButtonClick( m_pOkBtn );
	}

	public void OnCloseButtonClick() {
		InuOnButtonClick( m_pCloseBtn );
	}
}
