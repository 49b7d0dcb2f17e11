using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 戦闘記録メニュー: asks the server for the battles fought against the player (defence) and by the
/// player (offence) and holds one BtlLogInfomationItem per battle under "List/Grid", copied from its
/// "item". The menu ends when an item closes (recovery, replay or player info) or on Close; for a
/// replay or a recovery it hands the battle to GlobalVariable before the owner moves on.
/// </summary>
public class BattleLogMenuManager : MonoBehaviour {
	/// <summary>
	/// バトルログ一覧ダウンロード情報クラス
	/// </summary>
	private class ResultBattleLogList : ResultBase {
		public List<BattleLogData>	defenselist;	// 防衛
		public List<BattleLogData>	offenselist;	// 攻撃
	}

	private GameObject				m_pCloseBtn;
	private GameObject				m_pGrid;
	private GameObject				m_pItemBase;
	private ConnectionInfo			m_pConnectInfo;		// 一覧の通信
	private BtlLogInfomationItem	m_pSelectItem;		// 閉じた項目
	private bool					m_bEnd;

	void Awake() {
		m_pCloseBtn	= transform.FindChild( "Window/CloseBtn" ).gameObject;
		m_pGrid		= transform.FindChild( "List/Grid" ).gameObject;
		m_pItemBase	= transform.FindChild( "List/Grid/item" ).gameObject;
		m_pItemBase.SetActive( false );
	}

	public void Initialize() {
		// Items from the last opening are dropped; the list is built anew from the server's.
		foreach( BtlLogInfomationItem pItem in m_pGrid.GetComponentsInChildren<BtlLogInfomationItem>( true ) ) {
			if( pItem.gameObject != m_pItemBase ) {
				Destroy( pItem.gameObject );
			}
		}
		m_pSelectItem	= null;
		m_bEnd			= false;
		gameObject.SetActive( true );
		GlobalVariable pGlobal = GlobalVariable.Instance;
		m_pConnectInfo = NetworkManager.Instance.Connect( "battle_log_list", pGlobal.GetPlayerUID(), pGlobal.GetServerSID(), null, false );
	}

	/// <summary>
	/// Shown again after the profile it opened: the menu waits anew, and the item already handled
	/// (it stays closed) is not taken again.
	/// </summary>
	void OnEnable() {
		m_bEnd = false;
	}

	void Update() {
		if( m_pConnectInfo != null ) {
			_ListDownloadProc();
			return;
		}
		if( m_bEnd ) {
			return;
		}
		foreach( BtlLogInfomationItem pItem in m_pGrid.GetComponentsInChildren<BtlLogInfomationItem>() ) {
			if( !pItem.IsClose() || pItem == m_pSelectItem ) {
				continue;
			}
			m_pSelectItem	= pItem;
			m_bEnd			= true;
			if( pItem.IsReplayFlag() || pItem.IsRecoveryFlag() ) {
				_SetReplayData( pItem );
			}
			return;
		}
	}

	/// <summary>
	/// 一覧の受信: defence battles first, then offence; an answer that fails leaves the list empty.
	/// </summary>
	private void _ListDownloadProc() {
		if( !m_pConnectInfo.IsEnd() ) {
			return;
		}
		ConnectionInfo pConnectInfo = m_pConnectInfo;
		m_pConnectInfo = null;
		if( pConnectInfo.IsError() ) {
			return;
		}
		ResultBattleLogList pResult = new ResultBattleLogList();
		pResult.LoadFromJsonString( pConnectInfo.GetDownloadText() );
		if( pResult.code != "0000" ) {
			return;
		}
		int iIndex = 0;
		foreach( BattleLogData pData in pResult.defenselist ?? new List<BattleLogData>() ) {
			_AddItem( iIndex++, ModeSelect.Defiense, pData );
		}
		foreach( BattleLogData pData in pResult.offenselist ?? new List<BattleLogData>() ) {
			_AddItem( iIndex++, ModeSelect.Offense, pData );
		}
	}

	private void _AddItem( int iIndex, ModeSelect eMode, BattleLogData pData ) {
		GameObject pObj = ( GameObject )Instantiate( m_pItemBase );
		pObj.SetActive( true );
		pObj.name = "item" + iIndex.ToString( "d3" );
		pObj.transform.parent = m_pGrid.transform;
		pObj.GetComponent<BtlLogInfomationItem>().Initialize( iIndex, eMode, pData );
	}

	/// <summary>
	/// リプレイ・復興の準備: the battle to play (its ID), the result it had, and the player's resources
	/// with what the battle took as their limits, from the battle's start time.
	/// </summary>
	private void _SetReplayData( BtlLogInfomationItem pItem ) {
		GlobalVariable pGlobal = GlobalVariable.Instance;
		pGlobal.SetBattlePlayType( pItem.IsReplayFlag() ? BattlePlayType.Replay : BattlePlayType.Recovery );
		pGlobal.SetReplaySeqID( pItem.GetReplaySeqID() );
		pGlobal.InitializeReplayResultData( pItem.GetHeroLevel(), pItem.GetResultMode() );
		if( pItem.IsRecoveryFlag() ) {
			pGlobal.SetRecoveryPlayCost( pItem.GetRecoveryCost() );
		}
		pGlobal.InitReplayPlayerData();
		ReplayPlayerData pReplay = pGlobal.GetReplayPlayerData();
		pReplay.sGold		= new NumberInfo( pGlobal.GetGoldValue() );
		pReplay.sMana		= new NumberInfo( pGlobal.GetManaValue() );
		pReplay.sResource	= new NumberInfo( pGlobal.GetResourceInfoValue() );
		pReplay.iMaxGold	= pItem.GetGoldValue();
		pReplay.iMaxMana	= pItem.GetManaValue();
		pReplay.iMaxResource = pItem.GetResourceValue();
		pReplay.tStartDate	= DateTime.FromBinary( long.Parse( pItem.GetLogData().battledate ) );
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
