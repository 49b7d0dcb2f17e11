/*
 * Shows a description text in a window and raises a close flag when its close button is pressed;
 * Awake must find that button before any click can match it.
 */
using UnityEngine;

/// <summary>
/// 遊び方ウィンドウ: shows an event's description; the owner polls IsClose.
/// </summary>
public class HowToPlayManager : MonoBehaviour {
	private GameObject	m_pCloseBtn;
	private int			m_iTextureVer;		// 説明画像のバージョン
	private bool		m_bClose;

	void Awake() {
		m_pCloseBtn = transform.FindChild( "Window/CloseBtn" ).gameObject;
	}

	public void Initialize( string strDesc, int iTextureVer ) {
		m_iTextureVer = iTextureVer;
		m_bClose = false;
		gameObject.SetActive( true );
		transform.FindChild( "Window/Label" ).GetComponent<UILabel>().text = strDesc;
	}

	public bool IsClose() {
		return m_bClose;
	}

	public void InuOnButtonClick( GameObject obj ) {
		if( obj == m_pCloseBtn ) {
			m_bClose = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
		}
	}

	/// <summary>
	/// Goes through the same handler, so the cancel sound plays too.
	/// </summary>
	public void OnCloseButtonClick() {
		InuOnButtonClick( m_pCloseBtn );
	}
}
