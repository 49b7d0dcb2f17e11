using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// フレンド・ランキングメニュー: a list of players under "List/Grid", each item named by its player
/// ID, from the server. The ranking has its pages (RankingMenuType: per period, all, friend, rival)
/// and the friend list its own (FriendListItemType: friends, players to ask, requests sent, requests
/// received), chosen by the tabs under "Window/RankingTab" and "Window/FriendTab", each named by its
/// page. An item's buttons (FriendListItemButtonItem, named so) ask for that player's profile
/// (IsInfo), send a friend request, withdraw a friend or a request, or accept one; a request needs a
/// free friend slot (iFriendMax, bought with crystals in the shop). Close ends the menu.
/// </summary>
public class FriendRankingManager : MonoBehaviour {
	/// <summary>
	/// 一覧の1人分
	/// </summary>
	private class FriendRankingData {
		public string	pid;
		public string	name;		// Base64
		public int		lv;			// 0から
		public int		heropoint;
		public int		rank;
		public int		point;		// 順位を決めたポイント
	}

	/// <summary>
	/// 一覧ダウンロード情報クラス
	/// </summary>
	private class ResultFriendRankingList : ResultBase {
		public List<FriendRankingData>	list;
		public int						friendnum;	// フレンドと申請中の人数
	}

	private GameObject				m_pCloseBtn;
	private GameObject				m_pGrid;
	private GameObject				m_pItemBase;
	private GameObject				m_pRankingTab;
	private GameObject				m_pFriendTab;
	private ConnectionInfo			m_pConnectInfo;		// 一覧の通信
	private ConnectionInfo			m_pActionConnect;	// 申請・承認・削除の通信
	private FriendRankingMenuType	m_eType;
	private RankingMenuType			m_eRankingPage;
	private FriendListItemType		m_eFriendPage;
	private int						m_iFriendNum;		// フレンド枠の使用数
	private string					m_strPlayerID;
	private bool					m_bClose;
	private bool					m_bInfo;

	void Awake() {
		m_pCloseBtn		= transform.FindChild( "Window/CloseBtn" ).gameObject;
		m_pGrid			= transform.FindChild( "List/Grid" ).gameObject;
		m_pItemBase		= transform.FindChild( "List/Grid/item" ).gameObject;
		m_pItemBase.SetActive( false );
		m_pRankingTab	= transform.FindChild( "Window/RankingTab" ).gameObject;
		m_pFriendTab	= transform.FindChild( "Window/FriendTab" ).gameObject;
	}

	public void Initialize( FriendRankingMenuType eType ) {
		m_eType = eType;
		m_bClose = false;
		Reset();
		gameObject.SetActive( true );
		m_pRankingTab.SetActive( m_eType == FriendRankingMenuType.Ranking );
		m_pFriendTab.SetActive( m_eType == FriendRankingMenuType.Friend );
		m_eRankingPage	= RankingMenuType.MENU_PER;
		m_eFriendPage	= FriendListItemType.List;
		_LoadList();
	}

	/// <summary>Clears the info request once the owner has opened the profile.</summary>
	public void Reset() {
		m_bInfo			= false;
		m_strPlayerID	= string.Empty;
	}

	/// <summary>
	/// 一覧の要求: the page shown now, the items of the last one dropped.
	/// </summary>
	private void _LoadList() {
		foreach( Transform pItem in m_pGrid.transform ) {
			if( pItem.gameObject != m_pItemBase ) {
				Destroy( pItem.gameObject );
			}
		}
		GlobalVariable pGlobal = GlobalVariable.Instance;
		Dictionary<string, int> pSend = new Dictionary<string, int>();
		string strApi = "friend_list";
		pSend[ "type" ] = (int)m_eFriendPage;
		if( m_eType == FriendRankingMenuType.Ranking ) {
			strApi = "ranking_list";
			pSend[ "type" ] = (int)m_eRankingPage;
			// The per period and all pages rank by their own data type, the others by all.
			pSend[ "datatype" ] = m_eRankingPage <= RankingMenuType.MENU_ALL ? (int)m_eRankingPage : (int)RankingDataType.DATA_ALL;
		}
		m_pConnectInfo = NetworkManager.Instance.Connect( strApi, pGlobal.GetPlayerUID(), pGlobal.GetServerSID(), JsonMapper.ToJson( pSend ), false );
	}

	void Update() {
		if( m_pActionConnect != null && m_pActionConnect.IsEnd() ) {
			m_pActionConnect = null;
			_LoadList();
		}
		if( m_pConnectInfo == null || !m_pConnectInfo.IsEnd() ) {
			return;
		}
		ConnectionInfo pConnectInfo = m_pConnectInfo;
		m_pConnectInfo = null;
		if( pConnectInfo.IsError() ) {
			return;
		}
		ResultFriendRankingList pResult = new ResultFriendRankingList();
		pResult.LoadFromJsonString( pConnectInfo.GetDownloadText() );
		if( pResult.code != "0000" || pResult.list == null ) {
			return;
		}
		m_iFriendNum = pResult.friendnum;
		if( m_eType == FriendRankingMenuType.Friend ) {
			transform.FindChild( "Window/Count" ).GetComponent<UILabel>().text = pResult.friendnum + "/" + GlobalVariable.Instance.GetPlayerInfo().iFriendMax;
		}
		foreach( FriendRankingData pData in pResult.list ) {
			_AddItem( pData );
		}
	}

	/// <summary>
	/// 1人分の項目: name, level, points and rank, with the buttons of the page.
	/// </summary>
	private void _AddItem( FriendRankingData pData ) {
		GameObject pObj = ( GameObject )Instantiate( m_pItemBase );
		pObj.SetActive( true );
		pObj.name = pData.pid;
		pObj.transform.parent = m_pGrid.transform;
		pObj.transform.FindChild( "Name" ).GetComponent<UILabel>().text = GlobalVariable.Instance.ConvertBase64ToString( pData.name );
		pObj.transform.FindChild( "Level" ).GetComponent<UILabel>().text = ( pData.lv + 1 ).ToString();
		pObj.transform.FindChild( "Point" ).GetComponent<UILabel>().text = ( pData.rank == 0 ? pData.heropoint : pData.point ).ToString();
		pObj.transform.FindChild( "Rank" ).GetComponent<UILabel>().text = pData.rank == 0 ? string.Empty : pData.rank.ToString();
		bool bFriend = m_eType == FriendRankingMenuType.Friend;
		_AddButton( pObj, FriendListItemButtonItem.BTN_NAMEPLATE, true );
		_AddButton( pObj, FriendListItemButtonItem.BTN_INFO, true );
		_AddButton( pObj, FriendListItemButtonItem.BTN_REGIST, bFriend && m_eFriendPage == FriendListItemType.Regist && m_iFriendNum < GlobalVariable.Instance.GetPlayerInfo().iFriendMax );
		_AddButton( pObj, FriendListItemButtonItem.BTN_ERASE, bFriend && m_eFriendPage != FriendListItemType.Regist );
		_AddButton( pObj, FriendListItemButtonItem.BTN_APP, bFriend && m_eFriendPage == FriendListItemType.FriendApp );
	}

	private void _AddButton( GameObject pItem, FriendListItemButtonItem eButton, bool bActive ) {
		pItem.transform.FindChild( eButton.ToString() ).gameObject.SetActive( bActive );
	}

	public bool IsClose() {
		return m_bClose;
	}

	public bool IsInfo() {
		return m_bInfo;
	}

	public string GetPlayerID() {
		return m_strPlayerID;
	}

	public void InuOnButtonClick( GameObject obj ) {
		if( obj == m_pCloseBtn ) {
			m_bClose = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
		}
		else if( obj.transform.parent == m_pRankingTab.transform ) {
			m_eRankingPage = (RankingMenuType)System.Enum.Parse( typeof( RankingMenuType ), obj.name );
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
			_LoadList();
		}
		else if( obj.transform.parent == m_pFriendTab.transform ) {
			m_eFriendPage = (FriendListItemType)System.Enum.Parse( typeof( FriendListItemType ), obj.name );
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
			_LoadList();
		}
		else if( obj.transform.parent != null && obj.transform.parent.parent == m_pGrid.transform && m_pActionConnect == null ) {
			_ItemButton( obj.transform.parent.name, (FriendListItemButtonItem)System.Enum.Parse( typeof( FriendListItemButtonItem ), obj.name ) );
		}
	}

	/// <summary>
	/// 項目のボタン: the name plate and info open the profile; the others go to the server, and the
	/// page loads again when it answers.
	/// </summary>
	private void _ItemButton( string strPlayerID, FriendListItemButtonItem eButton ) {
		SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
		if( eButton == FriendListItemButtonItem.BTN_NAMEPLATE || eButton == FriendListItemButtonItem.BTN_INFO ) {
			m_strPlayerID	= strPlayerID;
			m_bInfo			= true;
			return;
		}
		string strApi = "friend_erase";
		if( eButton == FriendListItemButtonItem.BTN_REGIST ) {
			strApi = "friend_request";
		}
		else if( eButton == FriendListItemButtonItem.BTN_APP ) {
			strApi = "friend_accept";
		}
		GlobalVariable pGlobal = GlobalVariable.Instance;
		Dictionary<string, string> pSend = new Dictionary<string, string>();
		pSend[ "pid" ] = strPlayerID;
		m_pActionConnect = NetworkManager.Instance.Connect( strApi, pGlobal.GetPlayerUID(), pGlobal.GetServerSID(), JsonMapper.ToJson( pSend ), false );
	}

	public void OnCloseButtonClick() {
		InuOnButtonClick( m_pCloseBtn );
	}
}
