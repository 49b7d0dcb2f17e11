using UnityEngine;

/// <summary>
/// 討伐する英雄のランク選択メニュー: a level button sets the battle level and ends the menu with
/// that level as the select ID; Close ends it with NONE_ID, Back asks for the rental menu again.
/// </summary>
public class BattleLevelSelectMenuManager : MonoBehaviour {
	public const int		NONE_ID = 65535;	// 未選択

	private GameObject[]	m_pLevelBtn;		// BattleLevel順
	private GameObject		m_pCloseBtn;
	private GameObject		m_pBackBtn;
	private int				m_iSelectID;
	private bool			m_bEnd;
	private bool			m_bBack;

	void Awake() {
		m_pLevelBtn = new GameObject[]{
			transform.FindChild( "Button/" + BattleLevel.Easy.ToString() ).gameObject,
			transform.FindChild( "Button/" + BattleLevel.Normal.ToString() ).gameObject,
		};
		m_pCloseBtn	= transform.FindChild( "Window/CloseBtn" ).gameObject;
		m_pBackBtn	= transform.FindChild( "Window/BackBtn" ).gameObject;
	}

	public void Reset() {
		m_iSelectID	= NONE_ID;
		m_bEnd		= false;
		m_bBack		= false;
		gameObject.SetActive( true );
	}

	public bool IsEnd() {
		return m_bEnd;
	}

	public bool IsBack() {
		return m_bBack;
	}

	public int GetSelectID() {
		return m_iSelectID;
	}

	public void InuOnButtonClick( GameObject obj ) {
		if( m_bEnd || m_bBack ) {
			return;
		}
		for( int i = 0; i < m_pLevelBtn.Length; i++ ) {
			if( obj == m_pLevelBtn[ i ] ) {
				m_iSelectID	= i;
				m_bEnd		= true;
				GlobalVariable.Instance.SetBattleLevel( (BattleLevel)i );
				SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
				return;
			}
		}
		if( obj == m_pCloseBtn ) {
			m_bEnd = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
		}
		else if( obj == m_pBackBtn ) {
			m_bBack = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
		}
	}

	public void OnCloseButtonClick() {
		InuOnButtonClick( m_pCloseBtn );
	}

	public void OnBackButtonClick() {
		InuOnButtonClick( m_pBackBtn );
	}
}
