/*
 * Shows an inn's production queue and lets the player add units to it; the owner reads the results
 * through flags. Initialize sets the shared employ count to the queue's size against the capacity
 * of the inn's level. It then rebuilds the unit buttons and the queue items from hidden templates.
 * A unit button goes through _Employ, which checks room and cost, adds to the queue, queues the
 * syncs and calls Initialize again to redraw. Close, Shop and info buttons only set flags and the
 * selected type for the owner to read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 雇用メニュー (酒場): the inn's production queue, one label item per queued unit with an info
/// button, and its employ count. Close ends it, Shop ends it asking for the shop, an info button
/// asks the owner to show that unit (IsInfo, GetSelectCharaType) until SelectReset. A button per
/// unit the inn's level unlocks queues one of it for its cost while the queue has room: the employ
/// count is the queue's units by their size against the capacity of the inn's level.
/// </summary>
public class UnitProductionMenuManager : MonoBehaviour {
	private GameObject			m_pCloseBtn;
	private GameObject			m_pShopBtn;
	private GameObject			m_pItemBase;
	private List<GameObject>	m_pItemList = new List<GameObject>();
	/// <summary>
	/// The character type of each queue item, at the same index as m_pItemList, so an info button's
	/// index gives its type.
	/// </summary>
	private List<CharacterType>	m_eTypeList = new List<CharacterType>();
	private GameObject			m_pUnitBase;
	private List<GameObject>	m_pUnitList = new List<GameObject>();
	/// <summary>
	/// The type each unit button employs, kept parallel to m_pUnitList.
	/// </summary>
	private List<CharacterType>	m_eUnitTypeList = new List<CharacterType>();
	private UnitProduceData		m_pProduceData;
	/// <summary>
	/// Owned by the caller; every Initialize overwrites its max and value, so the caller also sees
	/// the current count.
	/// </summary>
	private NumberInfo			m_pEmployNum;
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
		// The templates stay hidden; clones are made from them and parented under the same grid.
		m_pItemBase.SetActive( false );
		m_pUnitBase	= transform.FindChild( "Units/Grid/item" ).gameObject;
		m_pUnitBase.SetActive( false );
	}

	public void Initialize( int iLevel, UnitProduceData pProduceData, NumberInfo pEmployNum, FacilityBaseClass pFacility ) {
		m_iLevel	= iLevel;
		m_pFacility	= pFacility;
		m_pProduceData	= pProduceData;
		m_pEmployNum	= pEmployNum;
		m_bEnd		= false;
		m_bShop		= false;
		SelectReset();
		gameObject.SetActive( true );
		// The capacity is parameter A of the inn level's row in the facility level table.
		pEmployNum.SetMaxValue( FacilityItemManager.Instance.GetLevelInfo( FacilityItemManager.Instance.GetItem( FacilityType.Inn ).GetItemID() ).GetItem( iLevel ).GetPramA() );
		pEmployNum.SetValue( _GetQueueNum() );
		// Shown as value/max, for example 11/20.
		transform.FindChild( "Window/EmployNum" ).GetComponent<UILabel>().text = pEmployNum.GetValue() + "/" + pEmployNum.GetMaxValue();
		// Clearing here also removes an earlier refusal message once an employ succeeds, because
		// _Employ redraws through Initialize.
		transform.FindChild( "Window/Message" ).GetComponent<UILabel>().text = string.Empty;
		_SetUnitList();

		// Clones from an earlier call are destroyed first, so calling Initialize again does not
		// duplicate items.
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
			// Named by queue index with three digits, so index 7 gives item007.
			pObj.name = "item" + i.ToString( "d3" );
			pObj.transform.parent = m_pItemBase.transform.parent;
			pObj.transform.FindChild( "Name" ).GetComponent<UILabel>().text = CharacterManager.Instance.GetCharaInfo( pInfo.GetCharacterType() ).GetName();
			pObj.transform.FindChild( "Num" ).GetComponent<UILabel>().text = pInfo.GetCapacityNum().ToString();
			m_pItemList.Add( pObj );
			m_eTypeList.Add( pInfo.GetCharacterType() );
		}
	}

	/// <summary>A button for each unit of the inn's unlock table that its level unlocks.</summary>
	private void _SetUnitList() {
		foreach( GameObject pObj in m_pUnitList ) {
			Destroy( pObj );
		}
		m_pUnitList.Clear();
		m_eUnitTypeList.Clear();
		UnlockInfo pUnlock = FacilityItemManager.Instance.GetUnloCkInfo( FacilityType.Inn );
		for( int i = 0; i < pUnlock.GetItemNum(); i++ ) {
			InnUnlockItem pItem = pUnlock.GetInnUnlockItem( i );
			// Rows the inn's level does not unlock get no button, so button indexes need not match
			// table indexes.
			if( pItem == null || !pItem.IsUnlock( m_iLevel ) ) {
				continue;
			}
			CharacterType eType = pItem.GetCharacterType();
			CharaLevelItem pLevel = CharacterManager.Instance.GetCharaInfo( eType ).GetLevelItem( CharacterManager.Instance.GetUnitLevel( eType ) );
			GameObject pObj = ( GameObject )Instantiate( m_pUnitBase );
			pObj.SetActive( true );
			pObj.name = "unit" + m_pUnitList.Count.ToString( "d3" );
			pObj.transform.parent = m_pUnitBase.transform.parent;
			pObj.transform.FindChild( "Name" ).GetComponent<UILabel>().text = CharacterManager.Instance.GetCharaInfo( eType ).GetName();
			pObj.transform.FindChild( "Cost" ).GetComponent<UILabel>().text = pLevel.GetCostNum().ToString();
			m_pUnitList.Add( pObj );
			m_eUnitTypeList.Add( eType );
		}
	}

	/// <summary>The queue's units, each by its size.</summary>
	private int _GetQueueNum() {
		int iNum = 0;
		for( int i = 0; i < m_pProduceData.GetProductionUnitNum(); i++ ) {
			ProductionUnitInfo pInfo = m_pProduceData.GetProductionUnit( i );
			// Each order counts its unit number times the unit's size. Example: one order of 3
			// units of size 2 and another of 1 unit of size 5 give 6 + 5 = 11.
			iNum += pInfo.GetCapacityNum() * CharacterManager.Instance.GetCharaInfo( pInfo.GetCharacterType() ).GetRecastSize();
		}
		return iNum;
	}

	/// <summary>Takes the unit's cost and puts one more of it at the end of the inn's queue; with no
	/// room for it or short of the cost, only the message is shown.</summary>
	private void _Employ( CharacterType eType ) {
		CharaLevelItem pLevel = CharacterManager.Instance.GetCharaInfo( eType ).GetLevelItem( CharacterManager.Instance.GetUnitLevel( eType ) );
		// Room is checked before the cost is taken, so a full queue never spends resources.
		// Example: max 20, queue 18, size 3 gives 21, which is over 20, so it is refused.
		if( m_pEmployNum.GetMaxValue() < _GetQueueNum() + CharacterManager.Instance.GetCharaInfo( eType ).GetRecastSize() ) {
			transform.FindChild( "Window/Message" ).GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.FCT_SET_LIMIT );
			return;
		}
		// UseAssetCost both checks and takes the cost; when it returns false only the message
		// changes.
		if( !GlobalVariable.Instance.UseAssetCost( pLevel.GetCostKind(), pLevel.GetCostNum() ) ) {
			transform.FindChild( "Window/Message" ).GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.DLG_RESOURECE_NOT_ENOUGH );
			return;
		}
		List<ProductionUnitInfo> pQueue = m_pProduceData.m_pUnitList;
		ProductionUnitInfo pInfo = pQueue.Count > 0 ? pQueue[ pQueue.Count - 1 ] : null;
		// A unit of the same type as the last order joins that order; otherwise a new order is
		// appended, finishing at now plus this level's create time.
		if( pInfo == null || pInfo.GetCharacterType() != eType ) {
			DateTime tNow = GlobalVariable.Instance.GetNowTime();
			pInfo = new ProductionUnitInfo();
			pInfo.m_eCharaType = eType;
			pInfo.SetLastUpdateTime( tNow );
			pInfo.SetCompleteTime( tNow.Add( pLevel.GetCreateTime() ) );
			pQueue.Add( pInfo );
		}
		pInfo.m_iNum++;
		FacilityAutoUpload.Instance.AddSyncData( SYNC_DATA_TYPE.UPDATE, m_pFacility.GetBlockPos(), m_pFacility );
		FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
		// The facility and player save data are queued first, then everything is sent at once.
		FacilityAutoUpload.Instance.SendAllData();
		SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
		// Redraws the lists and the count; this also resets the end, shop and info flags and the
		// selection.
		Initialize( m_iLevel, m_pProduceData, m_pEmployNum, m_pFacility );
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
			// Shop sets the end flag too; IsShop tells this end apart from Close.
			m_bEnd	= true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
			return;
		}
		for( int i = 0; i < m_pItemList.Count; i++ ) {
			// A queue item is matched through its InfoBtn child, not the item object itself.
			if( obj == m_pItemList[ i ].transform.FindChild( "InfoBtn" ).gameObject ) {
				m_eSelectType	= m_eTypeList[ i ];
				m_bInfo			= true;
				SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
				return;
			}
		}
		for( int i = 0; i < m_pUnitList.Count; i++ ) {
			if( obj == m_pUnitList[ i ] ) {
				_Employ( m_eUnitTypeList[ i ] );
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
