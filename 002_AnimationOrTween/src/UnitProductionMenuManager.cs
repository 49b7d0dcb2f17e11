using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 雇用メニュー (酒場): the inn's production queue, one label item per queued unit with an info
/// button, and its employ count. Close ends it, Shop ends it asking for the shop, an info button
/// asks the owner to show that unit (IsInfo, GetSelectCharaType) until SelectReset.
/// </summary>
public class UnitProductionMenuManager : MonoBehaviour {
	private GameObject			m_pCloseBtn;
	private GameObject			m_pShopBtn;
	private GameObject			m_pItemBase;
	private List<GameObject>	m_pItemList = new List<GameObject>();
	private List<CharacterType>	m_eTypeList = new List<CharacterType>();
	private FacilityBaseClass	m_pFacility;
	private int					m_iLevel;
	private CharacterType		m_eSelectType;
	private bool				m_bEnd;
	private bool				m_bShop;
	private bool				m_bInfo;

	void Awake() {
		m_pCloseBtn	= transform.FindChild( "Window/CloseBtn" ).gameObject;
		m_pShopBtn	= transform.FindChild( "Window/ShopBtn" ).gameObject;
		m_pItemBase	= transform.FindChild( "List/Grid/item" ).gameObject;
		m_pItemBase.SetActive( false );
	}

	public void Initialize( int iLevel, UnitProduceData pProduceData, NumberInfo pEmployNum, FacilityBaseClass pFacility ) {
		m_iLevel	= iLevel;
		m_pFacility	= pFacility;
		m_bEnd		= false;
		m_bShop		= false;
		SelectReset();
		gameObject.SetActive( true );
		transform.FindChild( "Window/EmployNum" ).GetComponent<UILabel>().text = pEmployNum.GetValue() + "/" + pEmployNum.GetMaxValue();

		foreach( GameObject pObj in m_pItemList ) {
			Destroy( pObj );
		}
		m_pItemList.Clear();
		m_eTypeList.Clear();
		for( int i = 0; i < pProduceData.GetProductionUnitNum(); i++ ) {
			ProductionUnitInfo pInfo = pProduceData.GetProductionUnit( i );
			if( pInfo == null ) {
				continue;
			}
			GameObject pObj = ( GameObject )Instantiate( m_pItemBase );
			pObj.SetActive( true );
			pObj.name = "item" + i.ToString( "d3" );
			pObj.transform.parent = m_pItemBase.transform.parent;
			pObj.transform.FindChild( "Name" ).GetComponent<UILabel>().text = CharacterManager.Instance.GetCharaInfo( pInfo.GetCharacterType() ).GetName();
			pObj.transform.FindChild( "Num" ).GetComponent<UILabel>().text = pInfo.GetCapacityNum().ToString();
			m_pItemList.Add( pObj );
			m_eTypeList.Add( pInfo.GetCharacterType() );
		}
	}

	public void SelectReset() {
		m_bInfo			= false;
		m_eSelectType	= CharacterType.CHR_NONE;
	}

	public bool IsEnd() {
		return m_bEnd;
	}

	public bool IsShop() {
		return m_bShop;
	}

	public bool IsInfo() {
		return m_bInfo;
	}

	public CharacterType GetSelectCharaType() {
		return m_eSelectType;
	}

	public void InuOnButtonClick( GameObject obj ) {
		if( obj == m_pCloseBtn ) {
			m_bEnd = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
			return;
		}
		if( obj == m_pShopBtn ) {
			m_bShop	= true;
			m_bEnd	= true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
			return;
		}
		for( int i = 0; i < m_pItemList.Count; i++ ) {
			if( obj == m_pItemList[ i ].transform.FindChild( "InfoBtn" ).gameObject ) {
				m_eSelectType	= m_eTypeList[ i ];
				m_bInfo			= true;
				SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
				return;
			}
		}
	}

	public void OnCloseButtonClick() {
		InuOnButtonClick( m_pCloseBtn );
	}

	public void OnShopButtonClick() {
		InuOnButtonClick( m_pShopBtn );
	}
}
