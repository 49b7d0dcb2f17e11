using UnityEngine;
using System;

/// <summary>
/// 防衛メニュー: either the defence still running (until its end time) or the defence report, one
/// label per battle; the owner polls IsClose, which the running defence also sets at its end time.
/// </summary>
public class DefenseMenuManager : MonoBehaviour {
	private GameObject	m_pCloseBtn;
	private GameObject	m_pItemBase;
	private UILabel		m_pLabel;
	private DateTime	m_tEndTime;
	private bool		m_bDefense;			// 防衛中表示
	private bool		m_bClose;

	void Awake() {
		m_pCloseBtn	= transform.FindChild( "Window/CloseBtn" ).gameObject;
		m_pLabel	= transform.FindChild( "Window/Label" ).GetComponent<UILabel>();
		m_pItemBase	= transform.FindChild( "List/Grid/item" ).gameObject;
		m_pItemBase.SetActive( false );
	}

	/// <summary>防衛中: the time left is shown until the end time passes.</summary>
	public void InitDefense( DateTime tEndTime ) {
		m_tEndTime	= tEndTime;
		m_bDefense	= true;
		m_bClose	= false;
		gameObject.SetActive( true );
		Update();
	}

	/// <summary>防衛結果: the report points and the name of each attacker.</summary>
	public void InitDefenseResult() {
		ServerDefenseInfo pInfo = GlobalVariable.Instance.GetDefenseInfo();
		m_bDefense	= false;
		m_bClose	= false;
		gameObject.SetActive( true );
		if( pInfo == null ) {
			return;
		}
		m_pLabel.text = pInfo.oldheropoint + " > " + pInfo.heropoint;
		for( int i = 0; pInfo.list != null && i < pInfo.list.Count; i++ ) {
			GameObject pObj = ( GameObject )Instantiate( m_pItemBase );
			pObj.SetActive( true );
			pObj.name = "item" + i.ToString( "d3" );
			pObj.transform.parent = m_pItemBase.transform.parent;
			pObj.transform.FindChild( "Name" ).GetComponent<UILabel>().text = GlobalVariable.Instance.ConvertBase64ToString( pInfo.list[ i ].name );
			pObj.transform.FindChild( "Point" ).GetComponent<UILabel>().text = pInfo.list[ i ].changepoint;
		}
	}

	void Update() {
		if( !m_bDefense ) {
			return;
		}
		TimeSpan tRest = m_tEndTime - GlobalVariable.Instance.GetNowTime();
		if( tRest.Ticks <= 0 ) {
			m_bClose = true;
			return;
		}
		m_pLabel.text = GlobalVariable.Instance.GetTimeStr( tRest );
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
