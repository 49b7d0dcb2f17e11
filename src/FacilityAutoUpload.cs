using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Gathers the changes of the facilities and of the player's data and sends them to the
/// server ("status_sync") every few seconds while auto update runs, or at once on SendAllData.
/// A change of a player part sends the whole save data along, named by its kinds.
/// </summary>
public class FacilityAutoUpload : SingletonMonoBehaviourBase<FacilityAutoUpload>
{
	private const string	API_NAME = "status_sync";

	private List<JsonData>	m_pSyncList = new List<JsonData>();	// 送信待ちの変更
	private List<string>	m_pKindList = new List<string>();	// 送信待ちのプレイヤーデータの種類
	private ConnectionInfo	m_pConnectInfo;
	private Action			m_pSendBeforeCallback;
	private int[]			m_pSentTutorial;	// 送信したTUTORIALのフラグ (ahead of the player's own until it catches up)
	private int				m_iSentTutorialStep;
	private SceneMode		m_eSceneMode;
	private bool			m_bAutoUpdate;
	private bool			m_bSendReserve;
	private bool			m_bError;
	private bool			m_bErrorSkip;
	private float			m_fInterval;
	private float			m_fTime;

	void Awake()
	{
		DontDestroyOnLoad( gameObject );
	}

	public void Initialize()
	{
		ClearData();
		m_pConnectInfo = null;
		m_bAutoUpdate = false;
		m_bSendReserve = false;
		m_bError = false;
		m_bErrorSkip = false;
	}

	public void ClearData()
	{
		m_pSyncList.Clear();
		m_pKindList.Clear();
	}

	public void SetSceneMode( SceneMode eMode )
	{
		m_eSceneMode = eMode;
	}

	public void SetSendBeforeCallback( Action pCallback )
	{
		m_pSendBeforeCallback = pCallback;
	}

	public void StartAutoUpdate( int iSec )
	{
		m_fInterval = iSec;
		m_fTime = 0.0f;
		m_bAutoUpdate = true;
	}

	public void StopAutoUpdate()
	{
		m_bAutoUpdate = false;
	}

	public bool IsWaitingMode()
	{
		return m_pConnectInfo == null;
	}

	public bool IsError()
	{
		return m_bError;
	}

	public bool IsErrorSkip()
	{
		return m_bErrorSkip;
	}

	public void SetErrorState()
	{
		m_bError = true;
	}

	/// <summary>The session ran out while the game was paused: back to the title without a dialog.</summary>
	public void SetSessionTimeout()
	{
		m_bError = true;
		m_bErrorSkip = true;
	}

	#region 変更の登録
	/// <summary>A facility made, moved (pos is where it stood), changed or removed at pos.</summary>
	public void AddSyncData( SYNC_DATA_TYPE eType, FacilityBlockPos pos, FacilityBaseClass pBase )
	{
		// バトル中の施設は相手のもの
		if( m_eSceneMode == SceneMode.Battle ) return;
		JsonData pData = _Add( eType.ToString() );
		pData["x"] = pos.x;
		pData["y"] = pos.y;
		pData["nx"] = pBase.GetBlockPos().x;
		pData["ny"] = pBase.GetBlockPos().y;
		pData["data"] = pBase.ToJsonString();
	}

	public void AddRemovalObstacleData( FacilityBaseClass pBase )
	{
		AddSyncData( SYNC_DATA_TYPE.REMOVE, pBase.GetBlockPos(), pBase );
	}

	/// <summary>The facility at pos went into storage.</summary>
	public void AddStoragePush( FacilityBlockPos pos, FacilityBaseClass pBase )
	{
		AddSyncData( SYNC_DATA_TYPE.REMOVE, pos, pBase );
		_AddKind( "storage" );
	}

	/// <summary>A stored facility of the type and level came out of storage.</summary>
	public void AddStoragePop( FacilityBaseClass pBase )
	{
		JsonData pData = _Add( "STORAGE_POP" );
		pData["facility"] = (int)pBase.GetFacilityType();
		pData["lv"] = pBase.GetLevel();
		_AddKind( "storage" );
	}

	public void AddSyncUseCrystal( int iNum, CrystalKind eKind, int iTarget )
	{
		JsonData pData = _Add( SYNC_DATA_TYPE.USE_CRYSTAL.ToString() );
		pData["num"] = iNum;
		pData["kind"] = (int)eKind;
		pData["target"] = iTarget;
		_AddKind( "crystal" );
	}

	public void AddSyncGetCrystal( int iNum )
	{
		_Add( SYNC_DATA_TYPE.GET_CRYSTAL.ToString() )["num"] = iNum;
		_AddKind( "crystal" );
	}

	public void AddSyncShieldTime( DateTime tEnd )
	{
		_Add( "SHIELD" )["time"] = tEnd.ToBinary().ToString();
		_AddKind( "shield" );
	}

	public void AddSlimeUpdate( int iResource, int iGold, int iMana )
	{
		JsonData pData = _Add( "SLIME" );
		pData["resource"] = iResource;
		pData["gold"] = iGold;
		pData["mana"] = iMana;
		_AddKind( "slime" );
	}

	public void AddSyncTutorial()
	{
		_AddKind( "tutorial" );
	}

	/// <summary>Tutorial flags that differ from the local ones, with the step.</summary>
	public void AddSyncTutorial( int[] iFlags, int iStep )
	{
		JsonData pData = _Add( "TUTORIAL" );
		pData["step"] = iStep;
		pData["flags"] = LitJson.JsonMapper.ToObject( JsonMapper.ToJson( iFlags ) );
		m_pSentTutorial = iFlags;
		m_iSentTutorialStep = iStep;
	}

	public void AddSyncPlayerSaveData()			{ _AddKind( SYNC_DATA_TYPE.PLAYER_DATA.ToString() ); }
	public void AddSyncUnitSaveData()			{ _AddKind( "unit" ); }
	public void AddSyncMagicSaveData()			{ _AddKind( "magic" ); }
	public void AddSyncAchievementData( bool bRecovery )	{ _AddKind( bRecovery ? "achievement_recovery" : SYNC_DATA_TYPE.ACHIEVEMENT_UPDATE.ToString() ); }
	public void AddSyncLevel()					{ _AddKind( "level" ); }
	public void AddSyncFriendMax()				{ _AddKind( "friendmax" ); }
	public void AddSyncStorageMax()				{ _AddKind( "storagemax" ); }
	public void AddStaminaUpdate()				{ _AddKind( "stamina" ); }
	public void AddSpecialEventFlagUpdate()		{ _AddKind( "specialevent" ); }
	public void AddNpcListUpdate()				{ _AddKind( "npclist" ); }
	public void AddMonumentData()				{ _AddKind( "monument" ); }
	public void AddSpDecoData()					{ _AddKind( "spdeco" ); }
	public void AddSpDecoPutData()				{ _AddKind( "spdecoput" ); }

	private JsonData _Add( string strType )
	{
		JsonData pData = new JsonData();
		pData["type"] = strType;
		m_pSyncList.Add( pData );
		return pData;
	}

	private void _AddKind( string strKind )
	{
		if( !m_pKindList.Contains( strKind ) ) m_pKindList.Add( strKind );
	}
	#endregion

	#region 送信
	/// <summary>Sends what is gathered now; during a send it goes out once that send ends.</summary>
	public void SendAllData()
	{
		if( m_pConnectInfo != null ){
			m_bSendReserve = true;
			return;
		}
		_Send();
	}

	void Update()
	{
		if( m_pConnectInfo != null ){
			if( !m_pConnectInfo.IsEnd() ) return;
			ResultBase pResult = new ResultBase();
			pResult.LoadFromJsonString( m_pConnectInfo.GetDownloadText() );
			if( m_pConnectInfo.IsError() || pResult.code != "0000" ){
				m_bError = true;
			}
			m_pConnectInfo = null;
			if( m_bSendReserve ){
				m_bSendReserve = false;
				_Send();
			}
			return;
		}
		if( !m_bAutoUpdate ) return;
		m_fTime += Time.deltaTime;
		if( m_fTime >= m_fInterval ){
			m_fTime = 0.0f;
			_Send();
		}
	}

	private void _Send()
	{
		if( m_pSendBeforeCallback != null ) m_pSendBeforeCallback();
		if( m_pSyncList.Count == 0 && m_pKindList.Count == 0 ) return;
		JsonData pSend = new JsonData();
		pSend["sync"] = new JsonData();
		pSend["sync"].SetJsonType( JsonType.Array );
		foreach( JsonData pData in m_pSyncList ) pSend["sync"].Add( pData );
		pSend["kind"] = LitJson.JsonMapper.ToObject( JsonMapper.ToJson( m_pKindList ) );
		// In a replay or a recovery the player's data is the attacker's, not this player's to send.
		BattlePlayType eType = GlobalVariable.Instance.GetBattlePlayType();
		bool bOther = m_eSceneMode == SceneMode.Battle && ( eType == BattlePlayType.Replay || eType == BattlePlayType.Recovery );
		if( m_pKindList.Count > 0 && !bOther ){
			pSend["player"] = _PlayerSaveData();
		}
		ClearData();
		if( GlobalVariable.Instance.IsServerNotConnect() ) return;
		GlobalVariable pGlobal = GlobalVariable.Instance;
		m_pConnectInfo = NetworkManager.Instance.Connect( API_NAME, pGlobal.GetPlayerUID(), pGlobal.GetServerSID(), pSend.ToJson(), false );
	}

	/// <summary>
	/// The player's save data; while a TUTORIAL record sent is further on than the player's own
	/// tutorial (a battle tutorial's early exit), it holds the tutorial of that record.
	/// </summary>
	private string _PlayerSaveData()
	{
		PlayerSaveData pSave = GlobalVariable.Instance.GetPlayerInfo();
		if( m_pSentTutorial == null || m_pSentTutorial[(int)TutorialIndex.FirstDesc] <= pSave.GetTutorialIndex() ) return JsonMapper.ToJson( pSave );
		int[] pOwnTutorial = pSave.sTutorial;
		int iOwnStep = pSave.iTutorialStep;
		pSave.sTutorial = m_pSentTutorial;
		pSave.iTutorialStep = m_iSentTutorialStep;
		string strJson = JsonMapper.ToJson( pSave );
		pSave.sTutorial = pOwnTutorial;
		pSave.iTutorialStep = iOwnStep;
		return strJson;
	}
	#endregion
}
