/*
 * Awake keeps the close button so that a click can be matched against it. Initialize clears the
 * close flag and shows the window, then fills the date and the total and period rank labels. Both
 * OnCloseButtonClick and a click on that button set the flag and play the cancel sound.
 */
using UnityEngine;

/// <summary>
/// 1日ランキングお知らせ: shows the current and previous ranks of GlobalVariable's
/// RankingAnnounceItem; the owner polls IsClose.
/// </summary>
public class RankingAnnounceManager : MonoBehaviour {
	private GameObject	m_pCloseBtn;
	private bool		m_bClose;

	void Awake() {
		m_pCloseBtn = transform.FindChild( "Window/CloseBtn" ).gameObject;
	}

	public void Initialize() {
		RankingAnnounceItem pItem = GlobalVariable.Instance.GetRankingAnnounceItem();
		m_bClose = false;
		gameObject.SetActive( true );
		// With no item the window still opens, and its labels keep whatever text they held before.
		if( pItem == null ) {
			return;
		}
		transform.FindChild( "Window/Date" ).GetComponent<UILabel>().text = pItem.countdate;
		transform.FindChild( "Window/Total/Now" ).GetComponent<UILabel>().text = pItem.totalRankNow.ToString();
		transform.FindChild( "Window/Total/Old" ).GetComponent<UILabel>().text = pItem.totalRankOld.ToString();
		transform.FindChild( "Window/Period/Now" ).GetComponent<UILabel>().text = pItem.periodRankNow.ToString();
		transform.FindChild( "Window/Period/Old" ).GetComponent<UILabel>().text = pItem.periodRankOld.ToString();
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
