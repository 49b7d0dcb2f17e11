using UnityEngine;

/// <summary>
/// 戦績メニュー: shows the player's name and level; the owner polls IsClose.
/// </summary>
public class RecordMenuManager : MonoBehaviour {
	private GameObject	m_pCloseBtn;
	private bool		m_bClose;

	void Awake() {
		m_pCloseBtn = transform.FindChild( "Window/CloseBtn" ).gameObject;
	}

	public void Initialize() {
		GlobalVariable pGlobal = GlobalVariable.Instance;
		m_bClose = false;
		gameObject.SetActive( true );
		transform.FindChild( "Window/Name" ).GetComponent<UILabel>().text = pGlobal.GetUserName();
		transform.FindChild( "Window/Level" ).GetComponent<UILabel>().text = pGlobal.GetLevelValue().GetValue().ToString();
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

	public void OnCloseButtonClick() {
		InuOnButtonClick( m_pCloseBtn );
	}
}
