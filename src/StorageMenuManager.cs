using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 倉庫メニュー: one label item per stored facility stack of the player's save data (name, level,
/// count). Tapping an item selects it for placing (IsSelect and the GetSelect… getters); Close and
/// the full edit button end the menu. IsWindowTouch tells the owner that the current touch began
/// on the window, so releasing it there does not close the menu.
/// </summary>
public class StorageMenuManager : MonoBehaviour {
	private GameObject			m_pCloseBtn;
	private GameObject			m_pFullEditBtn;
	private GameObject			m_pItemBase;
	private List<GameObject>	m_pItemList = new List<GameObject>();
	private int					m_iSelectIndex;
	private StorageSaveItem		m_pSelectItem;
	private bool				m_bClose;
	private bool				m_bFullEditMode;
	private bool				m_bSelect;
	private bool				m_bWindowTouch;

	void Awake() {
		m_pCloseBtn		= transform.FindChild( "Window/CloseBtn" ).gameObject;
		m_pFullEditBtn	= transform.FindChild( "Window/FullEditBtn" ).gameObject;
		m_pItemBase		= transform.FindChild( "List/Grid/item" ).gameObject;
		m_pItemBase.SetActive( false );
	}

	public void Initialize() {
		GlobalVariable pGlobal = GlobalVariable.Instance;
		m_bClose		= false;
		m_bFullEditMode	= false;
		m_bSelect		= false;
		m_bWindowTouch	= false;
		m_iSelectIndex	= -1;
		m_pSelectItem	= null;
		gameObject.SetActive( true );

		foreach( GameObject pObj in m_pItemList ) {
			Destroy( pObj );
		}
		m_pItemList.Clear();
		for( int i = 0; i < pGlobal.GetStorageItemNum(); i++ ) {
			StorageSaveItem pItem = pGlobal.GetStorageItem( i );
			GameObject pObj = ( GameObject )Instantiate( m_pItemBase );
			pObj.SetActive( true );
			pObj.name = "item" + i.ToString( "d3" );
			pObj.transform.parent = m_pItemBase.transform.parent;
			pObj.transform.FindChild( "Name" ).GetComponent<UILabel>().text = FacilityItemManager.Instance.GetItem( pItem.GetFacilityType() ).GetName();
			pObj.transform.FindChild( "Level" ).GetComponent<UILabel>().text = pItem.GetLevel().ToString();
			pObj.transform.FindChild( "Num" ).GetComponent<UILabel>().text = pItem.GetNum().ToString();
			m_pItemList.Add( pObj );
		}
	}

	void LateUpdate() {
		// The owner reads IsWindowTouch on the release frame; after it the touch is over.
		if( InputManager.Instance.GetState() == InputManager.State.Ended ) {
			m_bWindowTouch = false;
		}
	}

	public bool IsClose() {
		return m_bClose;
	}

	public bool IsFullEditMode() {
		return m_bFullEditMode;
	}

	public bool IsSelect() {
		return m_bSelect;
	}

	public bool IsWindowTouch() {
		return m_bWindowTouch;
	}

	public int GetSelectFacilityIndex() {
		return m_iSelectIndex;
	}

	public FacilityType GetSelectFacilityType() {
		return m_pSelectItem.GetFacilityType();
	}

	public int GetSelectFacilityLevel() {
		return m_pSelectItem.GetLevel();
	}

	/// <summary>デコ・モニュメントの効果終了日時.</summary>
	public DateTime GetSelectFacilityTime() {
		return m_pSelectItem.GetEndEffectTime();
	}

	public MonumentType GetSelectMonumentType() {
		return m_pSelectItem.GetMonumentType();
	}

	/// <summary>ブースト施設のブースト終了日時 (the time the stack was stored).</summary>
	public DateTime GetSelectFacilityBoostTime() {
		return m_pSelectItem.GetTime();
	}

	public bool IsUse() {
		return m_pSelectItem.IsUse();
	}

	public void InuOnButtonClick( GameObject obj ) {
		if( obj == m_pCloseBtn ) {
			m_bClose = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
			return;
		}
		if( obj == m_pFullEditBtn ) {
			m_bFullEditMode = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
			return;
		}
		int i = m_pItemList.IndexOf( obj );
		if( 0 <= i ) {
			m_iSelectIndex	= i;
			m_pSelectItem	= GlobalVariable.Instance.GetStorageItem( i );
			m_bSelect		= true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
		}
	}

	/// <summary>Pressing the window (NGUI OnPress on its collider).</summary>
	public void OnWindowPress() {
		m_bWindowTouch = true;
	}

	public void CloseButtonClick() {
		InuOnButtonClick( m_pCloseBtn );
	}
}
