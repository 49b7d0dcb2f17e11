// Stand-in for the game's server (not the real one): the base's facility records that status_sync
// carries, kept in the player's save data so that the next start shows them.
using LitJson;

namespace GameServer
{
	public partial class Api
	{
		/// <summary>
		/// Applies the facility records of a sync (CREATE, MOVE, UPDATE, REMOVE: the facility from
		/// cell x,y to nx,ny with its save JSON) to the kept save data's facilities. The record's
		/// layer (block or facility) gives way at x,y, and at nx,ny where the facility then stands.
		/// </summary>
		private void KeepFacilities( JsonData pPlayer, JsonData pSend )
		{
			if( !pPlayer.ContainsKey( "player" ) ) return;
			JsonData pSave = JsonMapper.ToObject( (string)pPlayer[ "player" ] );
			JsonData pList = pSave[ "pFactoryData" ];
			foreach( JsonData pItem in pSend[ "sync" ] )
			{
				string strType = (string)pItem[ "type" ];
				if( strType != "CREATE" && strType != "MOVE" && strType != "UPDATE" && strType != "REMOVE" ) continue;
				bool bRemove = strType == "REMOVE";
				bool bBlock = IsBlock( (string)pItem[ "data" ] );
				JsonData pNew = new JsonData();
				pNew.SetJsonType( JsonType.Array );
				foreach( JsonData pFct in pList )
				{
					bool bAt = At( pFct, pItem[ "x" ], pItem[ "y" ] ) || ( !bRemove && At( pFct, pItem[ "nx" ], pItem[ "ny" ] ) );
					if( !bAt || IsBlock( (string)pFct[ "m_sData" ] ) != bBlock ) pNew.Add( pFct );
				}
				if( !bRemove )
				{
					JsonData pFct = new JsonData();
					pFct[ "m_iX" ] = (int)pItem[ "nx" ];
					pFct[ "m_iY" ] = (int)pItem[ "ny" ];
					pFct[ "m_sData" ] = pItem[ "data" ];
					pNew.Add( pFct );
				}
				pList = pNew;
			}
			pSave[ "pFactoryData" ] = pList;
			pPlayer[ "player" ] = pSave.ToJson();
		}

		private static bool At( JsonData pFct, JsonData x, JsonData y )
		{
			return (int)pFct[ "m_iX" ] == (int)x && (int)pFct[ "m_iY" ] == (int)y;
		}

		/// <summary>Blocks (Block, BlockStaircaseL, BlockStaircaseR: types 8 to 10) share their cells with the facilities on them.</summary>
		private static bool IsBlock( string strData )
		{
			int iType = (int)JsonMapper.ToObject( strData )[ "Type" ];
			return 8 <= iType && iType <= 10;
		}
	}
}
