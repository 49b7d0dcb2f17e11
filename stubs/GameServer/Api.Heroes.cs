// Stand-in for the game's server (not the real one): the heroes area's APIs.
using LitJson;

namespace GameServer
{
	public partial class Api
	{
		/// <summary>The heroes other players lend (ResultRentalHeroDownload): each other player whose
		/// synced units hold a hero (a type of the save's hero list), with the player's name and level
		/// and the hero's level; 0150 when there is none.</summary>
		private JsonData Api_hero_rental_data( JsonData pPlayer, JsonData pSend )
		{
			JsonData pList = new JsonData();
			pList.SetJsonType( JsonType.Array );
			foreach( string strUid in m_pStore.Players.Keys )
			{
				JsonData pOther = m_pStore.Players[ strUid ];
				if( strUid == (string)pPlayer[ "uid" ] || !pOther.ContainsKey( "player" ) ) continue;
				JsonData pSave = JsonMapper.ToObject( (string)pOther[ "player" ] );
				JsonData pHero = _LentHero( pSave );
				if( pHero == null ) continue;
				JsonData pItem = new JsonData();
				pItem[ "pid" ] = pOther[ "pid" ];
				pItem[ "lv" ] = pSave[ "sLevel" ][ "m_iValue" ].ToString();
				pItem[ "name" ] = pSave[ "sNameArray" ];
				pItem[ "borrownum" ] = _Count( _Object( pOther, "rentals" ), pHero[ "m_eCharaType" ].ToString() ).ToString();
				pItem[ "unitid" ] = pHero[ "m_eCharaType" ].ToString();
				pItem[ "unitrank" ] = pHero[ "m_iLevel" ].ToString();
				// A lender who is the player's friend.
				pItem[ "friendflg" ] = _Contains( _Array( pPlayer, "friends" ), (string)pOther[ "pid" ] ) ? "1" : "0";
				pList.Add( pItem );
			}
			if( pList.Count == 0 ) return Reply( "0150", "no data" );
			JsonData pReply = Reply( "0000", "success" );
			pReply[ "list" ] = pList;
			return pReply;
		}

		/// <summary>Counts each rental hero a result reflected (rentalherodata: ServerHeroData, the
		/// lender's pid and the hero's id) on its lender.</summary>
		private void _KeepRentals( JsonData pRental )
		{
			if( pRental == null || (string)pRental == "" ) return;
			foreach( JsonData pHero in JsonMapper.ToObject( (string)pRental ) )
			{
				JsonData pLender = _PlayerOfPid( (string)pHero[ "pid" ] );
				if( pLender == null ) continue;
				JsonData pRentals = _Object( pLender, "rentals" );
				pRentals[ (string)pHero[ "id" ] ] = _Count( pRentals, (string)pHero[ "id" ] ) + 1;
			}
		}

		/// <summary>The times each of the player's heroes was rented (ServerRentalCount).</summary>
		private static JsonData _RentalCount( JsonData pPlayer )
		{
			JsonData pList = new JsonData();
			pList.SetJsonType( JsonType.Array );
			JsonData pRentals = _Object( pPlayer, "rentals" );
			foreach( string strId in pRentals.Keys )
			{
				JsonData pItem = new JsonData();
				pItem[ "id" ] = strId;
				pItem[ "count" ] = pRentals[ strId ].ToString();
				pList.Add( pItem );
			}
			return pList;
		}

		private static int _Count( JsonData pRentals, string strId )
		{
			return pRentals.ContainsKey( strId ) ? (int)pRentals[ strId ] : 0;
		}

		/// <summary>The player's object of the key, made empty when there is none.</summary>
		private static JsonData _Object( JsonData pPlayer, string strKey )
		{
			if( !pPlayer.ContainsKey( strKey ) )
			{
				pPlayer[ strKey ] = new JsonData();
				pPlayer[ strKey ].SetJsonType( JsonType.Object );
			}
			return pPlayer[ strKey ];
		}

		/// <summary>The first hero among the save's units, or null.</summary>
		private static JsonData _LentHero( JsonData pSave )
		{
			foreach( JsonData pUnit in pSave[ "pUnit" ] )
			{
				if( (int)pUnit[ "m_iNum" ] <= 0 ) continue;
				foreach( JsonData pHero in pSave[ "pHero" ] )
				{
					if( (int)pHero[ "m_eCharaType" ] == (int)pUnit[ "m_eCharaType" ] ) return pUnit;
				}
			}
			return null;
		}
	}
}
