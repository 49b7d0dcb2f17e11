// Stand-in for the game's server (not the real one): profiles, the ranking by hero points and the
// friend list with its requests, made from the players it keeps.
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
	public partial class Api
	{
		const int RANKING_PERIOD_DAYS = 7;

		/// <summary>Another player's page (ResultProfile): the save data last synced, which holds the
		/// name, level, records and base, and the player's rank; 0505 when there is none.</summary>
		private JsonData Api_profile_data( JsonData pPlayer, JsonData pSend )
		{
			JsonData pOther = _PlayerOfPid( (string)pSend[ "pid" ] );
			if( pOther == null || !pOther.ContainsKey( "player" ) ) return Reply( "0505", "no such player" );
			JsonData pReply = Reply( "0000", "success" );
			pReply[ "pid" ] = pOther[ "pid" ];
			pReply[ "rank" ] = _RankOf( _Ranking( 1, new List<int>() ), (string)pOther[ "pid" ] );
			pReply[ "fielddata" ] = JsonMapper.ToObject( (string)pOther[ "player" ] );
			return pReply;
		}

		/// <summary>A ranking page (RankingMenuType): per period, all, friend (the player and
		/// friends), rival (the players ranked next to the player), by the points of the data type
		/// (RankingDataType: those won in the period, or the hero points).</summary>
		private JsonData Api_ranking_list( JsonData pPlayer, JsonData pSend )
		{
			int iType = (int)pSend[ "type" ];
			List<int> pPoints = new List<int>();
			List<JsonData> pRanking = _Ranking( (int)pSend[ "datatype" ], pPoints );
			string strPid = (string)pPlayer[ "pid" ];
			int iMine = _RankOf( pRanking, strPid );
			JsonData pList = _NewArray();
			for( int i = 0; i < pRanking.Count; i++ )
			{
				string strOther = (string)pRanking[ i ][ "pid" ];
				if( iType == 2 && strOther != strPid && !_Contains( _Array( pPlayer, "friends" ), strOther ) ) continue;
				if( iType == 3 && ( iMine == 0 || Math.Abs( i + 1 - iMine ) > 2 ) ) continue;
				JsonData pItem = _ListItem( pRanking[ i ] );
				pItem[ "rank" ] = i + 1;
				pItem[ "point" ] = pPoints[ i ];
				pList.Add( pItem );
			}
			JsonData pReply = Reply( "0000", "success" );
			pReply[ "list" ] = pList;
			return pReply;
		}

		/// <summary>The friend requests the player has received and not answered.</summary>
		private int _FriendRequestCount( JsonData pPlayer )
		{
			int iNum = 0;
			foreach( string strUid in m_pStore.Players.Keys )
			{
				if( _Contains( _Array( m_pStore.Players[ strUid ], "requests" ), (string)pPlayer[ "pid" ] ) ) iNum++;
			}
			return iNum;
		}

		/// <summary>A friend list page (FriendListItemType): the friends, the players one may ask,
		/// the requests sent and not answered, the requests received.</summary>
		private JsonData Api_friend_list( JsonData pPlayer, JsonData pSend )
		{
			int iType = (int)pSend[ "type" ];
			string strPid = (string)pPlayer[ "pid" ];
			JsonData pList = _NewArray();
			foreach( string strUid in m_pStore.Players.Keys )
			{
				JsonData pOther = m_pStore.Players[ strUid ];
				string strOther = (string)pOther[ "pid" ];
				if( strOther == strPid || !pOther.ContainsKey( "player" ) ) continue;
				bool bFriend = _Contains( _Array( pPlayer, "friends" ), strOther );
				bool bSent = _Contains( _Array( pPlayer, "requests" ), strOther );
				bool bGot = _Contains( _Array( pOther, "requests" ), strPid );
				bool bShow = iType == 0 ? bFriend : iType == 1 ? !bFriend && !bSent && !bGot : iType == 2 ? bSent : bGot;
				if( bShow ) pList.Add( _ListItem( pOther ) );
			}
			JsonData pReply = Reply( "0000", "success" );
			pReply[ "list" ] = pList;
			// フレンド枠: friends and requests sent take a slot each
			pReply[ "friendnum" ] = _Array( pPlayer, "friends" ).Count + _Array( pPlayer, "requests" ).Count;
			return pReply;
		}

		/// <summary>A friend request; 0561 when the player's friends and requests fill the friend
		/// slots (iFriendMax of the save data).</summary>
		private JsonData Api_friend_request( JsonData pPlayer, JsonData pSend )
		{
			JsonData pOther = _PlayerOfPid( (string)pSend[ "pid" ] );
			if( pOther == null ) return Reply( "0505", "no such player" );
			if( _FriendsFull( pPlayer ) ) return Reply( "0561", "friend slots full" );
			_Array( pPlayer, "requests" ).Add( pOther[ "pid" ] );
			m_pStore.Save();
			return Reply( "0000", "success" );
		}

		/// <summary>A request received, accepted: both are friends; 0561 when the player's slots
		/// are full.</summary>
		private JsonData Api_friend_accept( JsonData pPlayer, JsonData pSend )
		{
			JsonData pOther = _PlayerOfPid( (string)pSend[ "pid" ] );
			if( pOther == null || !_Remove( _Array( pOther, "requests" ), (string)pPlayer[ "pid" ] ) ) return Reply( "0505", "no such request" );
			if( _FriendsFull( pPlayer ) ) return Reply( "0561", "friend slots full" );
			_Array( pPlayer, "friends" ).Add( pOther[ "pid" ] );
			_Array( pOther, "friends" ).Add( pPlayer[ "pid" ] );
			m_pStore.Save();
			return Reply( "0000", "success" );
		}

		/// <summary>A friend removed on both sides, or a request, sent or received, withdrawn.</summary>
		private JsonData Api_friend_erase( JsonData pPlayer, JsonData pSend )
		{
			JsonData pOther = _PlayerOfPid( (string)pSend[ "pid" ] );
			if( pOther == null ) return Reply( "0505", "no such player" );
			_Remove( _Array( pPlayer, "friends" ), (string)pOther[ "pid" ] );
			_Remove( _Array( pOther, "friends" ), (string)pPlayer[ "pid" ] );
			_Remove( _Array( pPlayer, "requests" ), (string)pOther[ "pid" ] );
			_Remove( _Array( pOther, "requests" ), (string)pPlayer[ "pid" ] );
			m_pStore.Save();
			return Reply( "0000", "success" );
		}

		/// <summary>The ranks that login hands out (RankingAnnounceItem): today's count, the player's
		/// ranks in both rankings now and at the last login that found the player ranked (none
		/// before the first base is synced).</summary>
		private void _RankingAnnounce( JsonData pPlayer, JsonData pReply )
		{
			string strPid = (string)pPlayer[ "pid" ];
			pReply[ "countdate" ] = DateTime.UtcNow.ToString( "yyyyMMdd" );
			_RankNowOld( pPlayer, pReply, "total", _RankOf( _Ranking( 1, new List<int>() ), strPid ) );
			_RankNowOld( pPlayer, pReply, "period", _RankOf( _Ranking( 0, new List<int>() ), strPid ) );
		}

		private static void _RankNowOld( JsonData pPlayer, JsonData pReply, string strKey, int iRank )
		{
			string strNow = iRank.ToString();
			pReply[ strKey + "ranknow" ] = strNow;
			pReply[ strKey + "rankold" ] = pPlayer.ContainsKey( strKey + "rank" ) ? pPlayer[ strKey + "rank" ] : strNow;
			if( iRank > 0 ) pPlayer[ strKey + "rank" ] = strNow;
		}

		/// <summary>The players with a synced base, the most points first (by pid on a tie): the
		/// hero points (iData 1, RankingDataType.DATA_ALL) or those won in battles of the period
		/// (0, DATA_PER), which pPoints gets in the same order.</summary>
		private List<JsonData> _Ranking( int iData, List<int> pPoints )
		{
			List<JsonData> pList = new List<JsonData>();
			foreach( string strUid in m_pStore.Players.Keys )
			{
				JsonData pOther = m_pStore.Players[ strUid ];
				if( !pOther.ContainsKey( "player" ) ) continue;
				int iPoint = iData == 0 ? _PeriodPoint( (string)pOther[ "pid" ] ) : (int)JsonMapper.ToObject( (string)pOther[ "player" ] )[ "sHero" ][ "m_iValue" ];
				int i = 0;
				while( i < pList.Count && ( pPoints[ i ] > iPoint || ( pPoints[ i ] == iPoint && int.Parse( (string)pList[ i ][ "pid" ] ) < int.Parse( (string)pOther[ "pid" ] ) ) ) ) i++;
				pList.Insert( i, pOther );
				pPoints.Insert( i, iPoint );
			}
			return pList;
		}

		/// <summary>The hero points the player won attacking, less those lost defending, in the
		/// battles of the last days.</summary>
		private int _PeriodPoint( string strPid )
		{
			int iPoint = 0;
			foreach( JsonData pBattle in m_pStore.Battles )
			{
				if( DateTime.FromBinary( long.Parse( (string)pBattle[ "battlestartdate" ] ) ) < DateTime.Now.AddDays( -RANKING_PERIOD_DAYS ) ) continue;
				if( (string)pBattle[ "offpid" ] == strPid ) iPoint += (int)pBattle[ "heropoint" ];
				if( (string)pBattle[ "deffpid" ] == strPid ) iPoint -= (int)pBattle[ "heropoint" ];
			}
			return iPoint;
		}

		/// <summary>The player's rank from 1, or 0 when not ranked.</summary>
		private static int _RankOf( List<JsonData> pRanking, string strPid )
		{
			for( int i = 0; i < pRanking.Count; i++ )
			{
				if( (string)pRanking[ i ][ "pid" ] == strPid ) return i + 1;
			}
			return 0;
		}

		/// <summary>A player as a list item: pid, name (as the save data holds it), level (from 0)
		/// and hero points.</summary>
		private static JsonData _ListItem( JsonData pOther )
		{
			JsonData pSave = JsonMapper.ToObject( (string)pOther[ "player" ] );
			JsonData pItem = new JsonData();
			pItem[ "pid" ] = pOther[ "pid" ];
			pItem[ "name" ] = pSave[ "sNameArray" ];
			pItem[ "lv" ] = pSave[ "sLevel" ][ "m_iValue" ];
			pItem[ "heropoint" ] = pSave[ "sHero" ][ "m_iValue" ];
			return pItem;
		}

		private static bool _FriendsFull( JsonData pPlayer )
		{
			int iMax = pPlayer.ContainsKey( "player" ) ? (int)JsonMapper.ToObject( (string)pPlayer[ "player" ] )[ "iFriendMax" ] : 20;
			return _Array( pPlayer, "friends" ).Count + _Array( pPlayer, "requests" ).Count >= iMax;
		}

		private static bool _Remove( JsonData pList, string strValue )
		{
			for( int i = 0; i < pList.Count; i++ )
			{
				if( (string)pList[ i ] != strValue ) continue;
				( (System.Collections.IList)pList ).RemoveAt( i );
				return true;
			}
			return false;
		}

		private static JsonData _NewArray()
		{
			JsonData pList = new JsonData();
			pList.SetJsonType( JsonType.Array );
			return pList;
		}
	}
}
