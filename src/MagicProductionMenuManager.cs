using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 魔獣生産メニュー (魔法研究所): one label item per magic the labo employs, with an info button.
/// Close ends it, Shop ends it asking for the shop, an info button asks the owner to show that
/// magic (IsInfo, GetSelectMagicType) until SelectReset. A tap on the item of a magic the labo's
/// level unlocks queues one of it at the labo for its making cost, as the inn's menu does a unit.
/// </summary>
public class MagicProductionMenuManager : MonoBehaviour {
	private GameObject			m_pCloseBtn;
	private GameObject			m_pShopBtn;
	private GameObject			m_pItemBase;
	private List<GameObject>	m_pItemList = new List<GameObject>();
	private List<MagicType>		m_eTypeList = new List<MagicType>();
	private FacilityBaseClass	m_pFacility;
	private List<MagicInfo>		m_pEmployData;
	private MagicType			m_eSelectType;
	private bool				m_bClose;
	private bool				m_bShop;
	private bool				m_bInfo;

	void Awake() {
		m_pCloseBtn	= transform.FindChild( "Window/CloseBtn" ).gameObject;
		m_pShopBtn	= transform.FindChild( "Window/ShopBtn" ).gameObject;
		m_pItemBase	= transform.FindChild( "List/Grid/item" ).gameObject;
		m_pItemBase.SetActive( false );
	}

	public void Initialize( List<MagicInfo> pEmployData, FacilityBaseClass pFacility ) {
		m_pFacility	= pFacility;
		m_pEmployData	= pEmployData;
		m_bClose	= false;
		m_bShop		= false;
		SelectReset();
		gameObject.SetActive( true );
		transform.FindChild( "Window/Message" ).GetComponent<UILabel>().text = string.Empty;

		foreach( GameObject pObj in m_pItemList ) {
			Destroy( pObj );
		}
		m_pItemList.Clear();
		m_eTypeList.Clear();
		for( int i = 0; i < pEmployData.Count; i++ ) {
			GameObject pObj = ( GameObject )Instantiate( m_pItemBase );
			pObj.SetActive( true );
			pObj.name = "item" + i.ToString( "d3" );
			pObj.transform.parent = m_pItemBase.transform.parent;
			pObj.transform.FindChild( "Name" ).GetComponent<UILabel>().text = MagicManager.Instance.GetMagicTypeInfo( pEmployData[ i ].GetMagicType() ).GetMagicName();
			pObj.transform.FindChild( "Num" ).GetComponent<UILabel>().text = pEmployData[ i ].GetCapacityNum().ToString();
			pObj.transform.FindChild( "Cost" ).GetComponent<UILabel>().text = MagicLaboClass.GetLevelInfo( pEmployData[ i ].GetMagicType() ).GetCostNum().ToString();
			pObj.transform.FindChild( "Queue" ).GetComponent<UILabel>().text = _GetQueueNum( pEmployData[ i ].GetMagicType() ).ToString();
			m_pItemList.Add( pObj );
			m_eTypeList.Add( pEmployData[ i ].GetMagicType() );
		}
	}

	/// <summary>How many of the magic wait in the labo's queue.</summary>
	private int _GetQueueNum( MagicType eType ) {
		UnitProduceData pQueue = ( ( MagicLaboClass )m_pFacility ).GetMagicProduceData();
		int iNum = 0;
		for( int i = 0; i < pQueue.GetProductionUnitNum(); i++ ) {
			if( pQueue.GetProductionUnit( i ).GetMagicType() == eType ) {
				iNum += pQueue.GetProductionUnit( i ).GetCapacityNum();
			}
		}
		return iNum;
	}

	/// <summary>Queues one of the magic if the labo's level unlocks it; short of the cost, only
	/// the message is shown.</summary>
	private void _Employ( MagicType eType ) {
		if( !FacilityItemManager.Instance.IsUnlock( m_pFacility.GetLevel(), eType ) ) {
			return;
		}
		if( !( ( MagicLaboClass )m_pFacility ).Employ( eType ) ) {
			transform.FindChild( "Window/Message" ).GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.DLG_RESOURECE_NOT_ENOUGH );
			return;
		}
		SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
		Initialize( m_pEmployData, m_pFacility );
	}

	public void SelectReset() {
		m_bInfo			= false;
		m_eSelectType	= MagicType.None;
	}

	public bool IsClose() {
		return m_bClose;
	}

	public bool IsShop() {
		return m_bShop;
	}

	public bool IsInfo() {
		return m_bInfo;
	}

	public MagicType GetSelectMagicType() {
		return m_eSelectType;
	}

	public void InuOnButtonClick( GameObject obj ) {
		if( obj == m_pCloseBtn ) {
			m_bClose = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
			return;
		}
		if( obj == m_pShopBtn ) {
			m_bShop		= true;
			m_bClose	= true;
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
			if( obj == m_pItemList[ i ] ) {
				_Employ( m_eTypeList[ i ] );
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
