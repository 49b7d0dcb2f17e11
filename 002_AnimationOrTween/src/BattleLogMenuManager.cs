using UnityEngine;

/// <summary>
/// 戦闘記録メニュー: holds one BtlLogInfomationItem per logged battle under "List/Grid". The menu
/// ends when an item closes (recovery, replay or player info) or on Close; for a replay or a
/// recovery it hands the item's data to GlobalVariable before the owner moves on.
/// </summary>
public class BattleLogMenuManager : MonoBehaviour {
	private GameObject				m_pCloseBtn;
	private GameObject				m_pGrid;
	private BtlLogInfomationItem	m_pSelectItem;		// 閉じた項目
	private bool					m_bEnd;

	void Awake() {
		m_pCloseBtn	= transform.FindChild( "Window/CloseBtn" ).gameObject;
		m_pGrid		= transform.FindChild( "List/Grid" ).gameObject;
	}

	public void Initialize() {
		// Items from the last opening are dropped; the list is built anew.
		foreach( BtlLogInfomationItem pItem in m_pGrid.GetComponentsInChildren<BtlLogInfomationItem>( true ) ) {
			Destroy( pItem.gameObject );
		}
		m_pSelectItem	= null;
		m_bEnd			= false;
		gameObject.SetActive( true );
	}

	/// <summary>
	/// Shown again after the profile it opened: the menu waits anew, and the item already handled
	/// (it stays closed) is not taken again.
	/// </summary>
	void OnEnable() {
		m_bEnd = false;
	}

	void Update() {
		if( m_bEnd ) {
			return;
		}
		foreach( BtlLogInfomationItem pItem in m_pGrid.GetComponentsInChildren<BtlLogInfomationItem>() ) {
			if( !pItem.IsClose() || pItem == m_pSelectItem ) {
				continue;
			}
			m_pSelectItem	= pItem;
			m_bEnd			= true;
			if( pItem.IsReplayFlag() ) {
				GlobalVariable.Instance.SetReplaySeqID( pItem.GetReplaySeqID() );
				GlobalVariable.Instance.InitializeReplayResultData( pItem.GetHeroLevel(), pItem.GetResultMode() );
			}
			else if( pItem.IsRecoveryFlag() ) {
				GlobalVariable.Instance.SetRecoveryPlayCost( pItem.GetRecoveryCost() );
			}
			return;
		}
	}

	public bool IsEnd() {
		return m_bEnd;
	}

	public bool IsRecoveryFlag() {
		return m_pSelectItem != null && m_pSelectItem.IsRecoveryFlag();
	}

	public bool IsReplayFlag() {
		return m_pSelectItem != null && m_pSelectItem.IsReplayFlag();
	}

	public bool IsInfoFlag() {
		return m_pSelectItem != null && m_pSelectItem.IsInfoFlag();
	}

	public string GetUserID() {
		return m_pSelectItem.GetPID();
	}

	public void InuOnButtonClick( GameObject obj ) {
		if( obj == m_pCloseBtn ) {
			m_pSelectItem	= null;
			m_bEnd			= true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
		}
	}

	public void OnCloseButtonClick() {
		InuOnButtonClick( m_pCloseBtn );
	}
}
