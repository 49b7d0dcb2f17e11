using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 傭兵リスト beside the battle buttons: one label item per employed unit. The list opens with
/// Initalize and closes with SetDisp(false); IsClose tells that it is fully closed. IsTouch tells
/// the owner that the current touch is on the list, so releasing it there keeps the list open.
/// </summary>
public class EmployItemListManager : MonoBehaviour {
	private GameObject			m_pListObj;
	private GameObject			m_pItemBase;
	private List<GameObject>	m_pItemList = new List<GameObject>();
	private bool				m_bDisp;
	private bool				m_bTouch;

	void Awake() {
		m_pListObj	= transform.FindChild( "List" ).gameObject;
		m_pItemBase	= transform.FindChild( "List/Grid/item" ).gameObject;
		m_pItemBase.SetActive( false );
	}

	public void Initalize() {
		GlobalVariable pGlobal = GlobalVariable.Instance;
		foreach( GameObject pObj in m_pItemList ) {
			Destroy( pObj );
		}
		m_pItemList.Clear();
		for( int i = 0; i < pGlobal.GetEmployUnitDataNum(); i++ ) {
			UnitInfo pUnit = pGlobal.GetEmployUnitData( i );
			if( pUnit == null ) {
				continue;
			}
			GameObject pObj = ( GameObject )Instantiate( m_pItemBase );
			pObj.SetActive( true );
			pObj.name = "item" + i.ToString( "d3" );
			pObj.transform.parent = m_pItemBase.transform.parent;
			pObj.transform.FindChild( "Name" ).GetComponent<UILabel>().text = CharacterManager.Instance.GetCharaInfo( pUnit.GetCharacterType() ).GetName();
			pObj.transform.FindChild( "Num" ).GetComponent<UILabel>().text = pUnit.GetCapacityNum().ToString();
			m_pItemList.Add( pObj );
		}
		m_bTouch = false;
		SetDisp( true );
	}

	void LateUpdate() {
		// The owner reads IsTouch on the release frame; after it the touch is over.
		if( InputManager.Instance.GetState() == InputManager.State.Ended ) {
			m_bTouch = false;
		}
	}

	public void SetDisp( bool bDisp ) {
		m_bDisp = bDisp;
		m_pListObj.SetActive( bDisp );
	}

	public bool IsDisp() {
		return m_bDisp;
	}

	/// <summary>The list has no closing animation here, so it is closed as soon as it is hidden.</summary>
	public bool IsClose() {
		return !m_pListObj.activeSelf;
	}

	public bool IsTouch() {
		return m_bTouch;
	}

	/// <summary>Pressing the list (NGUI OnPress on its collider).</summary>
	public void OnListPress() {
		m_bTouch = true;
	}
}
