using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// レンタル英雄選択メニュー (before a multiplayer battle): lists the heroes that other players lend,
/// as hero_rental_data answers them (as the recovery menu lists them). A tap on one chooses it (a
/// second tap lets it go). OK ends the menu with a select ID that starts the battle, the chosen
/// hero handed on with AddRentalHeroInfo and taken into the army as a rental unit; Close ends it
/// with NONE_ID, Shop asks the owner to open the shop.
/// </summary>
public class RentalHeroSelectMenuManager : MonoBehaviour {
	public const int	NONE_ID = 65535;	// 未選択

	private GameObject	m_pOkBtn;
	private GameObject	m_pCloseBtn;
	private GameObject	m_pShopBtn;
	private GameObject	m_pItemBase;
	private List<HeroItemManager>	m_pHeroItemList = new List<HeroItemManager>();
	private List<HeroListInfo>		m_pHeroList = new List<HeroListInfo>();
	private ConnectionInfo	m_pConnectInfo;		// hero_rental_data の通信
	private int			m_iSelectIndex;		// 選んだヒーローのリスト番号(-1 で未選択)
	private int			m_iSelectID;
	private bool		m_bEnd;
	private bool		m_bShop;

	void Awake() {
		m_pOkBtn	= transform.FindChild( "Window/OkBtn" ).gameObject;
		m_pCloseBtn	= transform.FindChild( "Window/CloseBtn" ).gameObject;
		m_pShopBtn	= transform.FindChild( "Window/ShopBtn" ).gameObject;
		m_pItemBase	= transform.FindChild( "List/Grid/item" ).gameObject;
		m_pItemBase.SetActive( false );
	}

	/// <summary>Opens the menu empty and asks the server for the heroes lent.</summary>
	public void Reset() {
		m_iSelectID	= NONE_ID;
		m_bEnd		= false;
		m_bShop		= false;
		gameObject.SetActive( true );

		m_iSelectIndex = -1;
		for( int i = 0; i < m_pHeroItemList.Count; i++ ) {
			Destroy( m_pHeroItemList[ i ].gameObject );
		}
		m_pHeroItemList.Clear();
		m_pHeroList.Clear();
		UILabel pLabel = transform.FindChild( "List/Label" ).GetComponent<UILabel>();
		pLabel.text = MessageManager.Instance.GetText( Msg.RTL_NOT_RENTAL_LABEL );
		pLabel.gameObject.SetActive( true );

		GlobalVariable lv = GlobalVariable.Instance;
		m_pConnectInfo = NetworkManager.Instance.Connect( "hero_rental_data", lv.GetPlayerUID(), lv.GetServerSID(), null, false );
	}

	void Update() {
		if( m_pConnectInfo == null || !m_pConnectInfo.IsEnd() ) {
			return;
		}
		ResultRentalHeroDownload pResult = new ResultRentalHeroDownload();
		try {
			pResult.LoadFromJsonString( m_pConnectInfo.GetDownloadText() );
		}
		catch {
			pResult.code = string.Empty;
		}
		m_pConnectInfo = null;
		// 0150 (対象データなし) or an error: nobody is listed, and the battle starts without one.
		if( pResult.code != "0000" || pResult.list == null ) {
			DebugLog.Log( "hero_rental_data: " + pResult.code );
			return;
		}
		_SetList( pResult.list );
	}

	/// <summary>An item of the list for each hero lent, as the recovery menu shows it.</summary>
	private void _SetList( List<HeroListInfo> pList ) {
		for( int i = 0; i < pList.Count; i++ ) {
			CharacterType eType = ( CharacterType )int.Parse( pList[ i ].unitid );
			if( !CharacterManager.Instance.IsHeroType( eType ) ) {
				continue;
			}
			GameObject pObj = ( GameObject )Instantiate( m_pItemBase );
			pObj.SetActive( true );
			pObj.name = "item" + m_pHeroItemList.Count.ToString( "d3" );
			pObj.transform.parent = m_pItemBase.transform.parent;
			pObj.transform.localPosition = Vector3.zero;
			pObj.transform.localScale = Vector3.one;
			HeroItemManager pItem = pObj.GetComponent<HeroItemManager>();
			pItem.Initilaze( GlobalVariable.Instance.ConvertBase64ToString( pList[ i ].name ), eType, int.Parse( pList[ i ].unitrank ),
				_GetCost( eType, int.Parse( pList[ i ].unitrank ) ), int.Parse( pList[ i ].lv ), int.Parse( pList[ i ].borrownum ), int.Parse( pList[ i ].friendflg ) != 0 );
			m_pHeroItemList.Add( pItem );
			m_pHeroList.Add( pList[ i ] );
		}
		transform.FindChild( "List/Grid" ).GetComponent<UIGrid>().repositionNow = true;
		transform.FindChild( "List/Label" ).gameObject.SetActive( m_pHeroItemList.Count == 0 );
	}

	/// <summary>The rental money of the hero's level (its rank).</summary>
	private int _GetCost( CharacterType eType, int iRank ) {
		return CharacterManager.Instance.GetHeroLevelInfo( eType ).GetHeroLevelItem( iRank ).GetRentalMoney();
	}

	/// <summary>The chosen hero (none at -1) goes to the next battle, replacing any left from an
	/// earlier choice.</summary>
	private void _SetRentalHero() {
		GlobalVariable.Instance.ReleaseRentalHeroInfo();
		if( m_iSelectIndex < 0 ) {
			return;
		}
		HeroListInfo pHero = m_pHeroList[ m_iSelectIndex ];
		HeroItemManager pItem = m_pHeroItemList[ m_iSelectIndex ];
		int iRank = int.Parse( pHero.unitrank );
		RentalHeroInfo pInfo = new RentalHeroInfo();
		pInfo.Initialize( pHero.pid, pItem.GetHeroType(), iRank, pItem.GetCost(), 0 );
		GlobalVariable.Instance.AddRentalHeroInfo( pInfo );
		GlobalVariable.Instance.AddEmployUnit( pItem.GetHeroType(), 1, iRank, true );
	}

	public bool IsEnd() {
		return m_bEnd;
	}

	public bool IsShop() {
		return m_bShop;
	}

	/// <summary>After OK, the chosen hero's place in the list, or 0 with none chosen.</summary>
	public int GetSelectID() {
		return m_iSelectID;
	}

	public void InuOnButtonClick( GameObject obj ) {
		if( m_bEnd || m_bShop ) {
			return;
		}
		if( obj == m_pOkBtn ) {
			_SetRentalHero();
			m_iSelectID	= m_iSelectIndex < 0 ? 0 : m_iSelectIndex;
			m_bEnd		= true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
		}
		else if( obj == m_pCloseBtn ) {
			m_bEnd = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
		}
		else if( obj == m_pShopBtn ) {
			m_bShop = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
		}
		else {
			for( int i = 0; i < m_pHeroItemList.Count; i++ ) {
				if( obj != m_pHeroItemList[ i ].gameObject ) {
					continue;
				}
				// One hero at a time: the one tapped is chosen, or let go when it was.
				m_iSelectIndex = m_iSelectIndex == i ? -1 : i;
				for( int j = 0; j < m_pHeroItemList.Count; j++ ) {
					m_pHeroItemList[ j ].DistSetWindow( j == m_iSelectIndex );
				}
				SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
			}
		}
	}

	public void OnOkButtonClick() {
		InuOnButtonClick( m_pOkBtn );
	}

	public void OnCloseButtonClick() {
		InuOnButtonClick( m_pCloseBtn );
	}

	public void OnShopButtonClick() {
		InuOnButtonClick( m_pShopBtn );
	}
}
