using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

/// <summary>
/// Turns the save data's facility list into facilities on the map and back, and keeps the
/// device's copies: the system data and the debug save of the player data.
/// </summary>
public class FacilityDataManager
{
	private static FacilityDataManager	m_pInstance;

	private string	m_strDebugFileName = "PlayerSaveData.txt";	// デバッグ保存ファイル
	private const string	SYSTEM_FILE_NAME = "SystemData.txt";

	public static FacilityDataManager Instance
	{
		get{
			if( m_pInstance == null ){
				m_pInstance = new FacilityDataManager();
			}
			return m_pInstance;
		}
	}

	/// <summary>
	/// The first pass (bCreate) puts the saved facility on the map; the second one, when every
	/// facility stands, sets it up for the scene.
	/// </summary>
	public void LoadFacility( SceneMode eMode, FacilitySaveItem pSaveItem, bool bCreate, DateTime tNow )
	{
		MapManager pMap = MapManager.Instance;
		FacilityBaseSaveData pData = new FacilityBaseSaveData( pSaveItem.GetData() );
		FacilityBlockPos pos = pSaveItem.GetBlockPos();
		if( bCreate ){
			FacilityBaseClass pNew = pMap.CreateFacilityFromBlockPos( pos.x, pos.y, pData.GetFacilityType(), pData.GetLevel() );
			pNew.LoadFromJsonString( pSaveItem.GetData() );
			return;
		}
		FacilityBaseClass pBase = pMap.IsBlockType( pData.GetFacilityType() ) ? pMap.GetBlockData( pos.x, pos.y ) : pMap.GetFacilityData( pos.x, pos.y, false );
		pBase.InitFacility();
		if( eMode == SceneMode.Battle ){
			pBase.SetCharacterMode( CharacterMode.Enemy );
		}else{
			// Set up, the player's facility takes its saved state again, as a remade one does
			// (an inn its production queue).
			pBase.LoadFromJsonString( pSaveItem.GetData() );
			pBase.InitEditMode();
			pBase.SetGroupMask( 1 );
		}
	}

	/// <summary>Rewrites the list with every block and facility on the map.</summary>
	public void CreateSaveData( ref List<FacilitySaveItem> pList )
	{
		MapManager pMap = MapManager.Instance;
		pList.Clear();
		for( int i = 0; i < pMap.GetBlockDataCount(); i++ ){
			pList.Add( new FacilitySaveItem( pMap.GetBlockData( i ).GetBlockPos(), pMap.GetBlockData( i ).ToJsonString() ) );
		}
		for( int i = 0; i < pMap.GetFacilityDataCount(); i++ ){
			pList.Add( new FacilitySaveItem( pMap.GetFacilityData( i ).GetBlockPos(), pMap.GetFacilityData( i ).ToJsonString() ) );
		}
	}

	/// <summary>A new player's base, from data/DefaultFacilityList rows: type, x, y, level.</summary>
	public void CreateDefaultSaveData( ref List<FacilitySaveItem> pList )
	{
		pList = new List<FacilitySaveItem>();
		TextAsset pText = (TextAsset)Resources.Load( "data/DefaultFacilityList" );
		foreach( string strLine in pText.text.Split( new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries ) ){
			string[] data = strLine.Split( ',' );
			FacilityBaseSaveData pData = new FacilityBaseSaveData();
			pData.Ver	= 1;
			pData.Type	= (int)(FacilityType)Enum.Parse( typeof( FacilityType ), data[0] );
			pData.Lv	= int.Parse( data[3] );
			pData.Date	= "0";	// 完成済み
			pList.Add( new FacilitySaveItem( new FacilityBlockPos( int.Parse( data[1] ), int.Parse( data[2] ) ), JsonMapper.ToJson( pData ) ) );
		}
	}

	public void SetDebugFileName( string strName )
	{
		m_strDebugFileName = strName;
	}

	/// <summary>Reads back the saved system data and the debug save of the player, where they exist.</summary>
	public void DebugFileLoad()
	{
		string strPath = _GetPath( SYSTEM_FILE_NAME );
		if( File.Exists( strPath ) ){
			GlobalVariable.Instance.SetSystemData( JsonMapper.ToObject<PlayerSystemData>( File.ReadAllText( strPath ) ) );
		}
		strPath = _GetPath( m_strDebugFileName );
		if( File.Exists( strPath ) ){
			GlobalVariable.Instance.SetPlayerInfo( JsonMapper.ToObject<PlayerSaveData>( File.ReadAllText( strPath ) ) );
		}
	}

	public void DebugFileSave( PlayerSaveData pData )
	{
		_Write( m_strDebugFileName, JsonMapper.ToJson( pData ) );
	}

	public void SaveSystemData()
	{
		_Write( SYSTEM_FILE_NAME, JsonMapper.ToJson( GlobalVariable.Instance.GetSystemData() ) );
	}

	private string _GetPath( string strName )
	{
		return Path.Combine( Application.persistentDataPath, strName );
	}

	private void _Write( string strName, string strText )
	{
		string strPath = _GetPath( strName );
		Directory.CreateDirectory( Path.GetDirectoryName( strPath ) );
		File.WriteAllText( strPath, strText );
	}
}
