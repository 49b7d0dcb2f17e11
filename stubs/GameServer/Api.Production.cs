// Stand-in for the game's server (not the real one): the facility changes that status_sync carries
// (FacilityAutoUpload's CREATE, MOVE, UPDATE and REMOVE items) kept in the player's save data.
using LitJson;

namespace GameServer
{
	public partial class Api
	{
		/// <summary>Each item names the cell the facility stood on (x, y), the one it stands on now
		/// (nx, ny) and its save string; a block and the facility on it share a cell, so an item
		/// changes the entry of its own kind there (a removal, which carries no data, the facility
		/// first).</summary>
		private void KeepFacilities( JsonData pPlayer, JsonData pSend )
		{
			if( !pPlayer.ContainsKey( "player" ) || !pSend.ContainsKey( "sync" ) ) return;
			JsonData pSave = JsonMapper.ToObject( (string)pPlayer[ "player" ] );
			JsonData pList = pSave[ "pFactoryData" ];
			foreach( JsonData pItem in pSend[ "sync" ] )
			{
				string strType = (string)pItem[ "type" ];
				if( strType != "CREATE" && strType != "MOVE" && strType != "UPDATE" && strType != "REMOVE" ) continue;
				string strData = (string)pItem[ "data" ];
				int iKind = strData == "" ? -1 : ( IsBlock( strData ) ? 1 : 0 );
				if( strType == "MOVE" || strType == "REMOVE" )
				{
					int i = Find( pList, (int)pItem[ "x" ], (int)pItem[ "y" ], iKind == -1 ? 0 : iKind );
					if( i < 0 && iKind == -1 ) i = Find( pList, (int)pItem[ "x" ], (int)pItem[ "y" ], 1 );
					if( i >= 0 ) Remove( pList, i );
				}
				if( strType == "REMOVE" ) continue;
				int j = Find( pList, (int)pItem[ "nx" ], (int)pItem[ "ny" ], iKind );
				JsonData pEntry = j >= 0 ? pList[ j ] : new JsonData();
				pEntry[ "m_iX" ] = (int)pItem[ "nx" ];
				pEntry[ "m_iY" ] = (int)pItem[ "ny" ];
				pEntry[ "m_sData" ] = strData;
				if( j < 0 ) pList.Add( pEntry );
			}
			pPlayer[ "player" ] = pSave.ToJson();
		}

		/// <summary>Blocks and staircase blocks (FacilityType 8 to 10).</summary>
		private static bool IsBlock( string strData )
		{
			int iType = (int)JsonMapper.ToObject( strData )[ "Type" ];
			return 8 <= iType && iType <= 10;
		}

		private static int Find( JsonData pList, int iX, int iY, int iKind )
		{
			for( int i = 0; i < pList.Count; i++ )
			{
				JsonData p = pList[ i ];
				if( (int)p[ "m_iX" ] == iX && (int)p[ "m_iY" ] == iY && ( IsBlock( (string)p[ "m_sData" ] ) ? 1 : 0 ) == iKind ) return i;
			}
			return -1;
		}

		private static void Remove( JsonData pList, int iIndex )
		{
			JsonData pKeep = new JsonData();
			pKeep.SetJsonType( JsonType.Array );
			for( int i = 0; i < pList.Count; i++ ) if( i != iIndex ) pKeep.Add( pList[ i ] );
			pList.Clear();
			foreach( JsonData p in pKeep ) pList.Add( p );
		}
	}
}
