// Stand-in for the game's server (not the real one): the answer of each API that the game posts,
// as the JSON that the caller's Result… class reads, made from what the players sent before.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;

namespace GameServer
{
	/// <summary>The answers. An API not listed in Answer is a method "Api_<name>( pPlayer, pSend )" in
	/// one of the files Api.<area>.cs.</summary>
	public partial class Api
	{
		private Store m_pStore;

		public Api( Store pStore )
		{
			m_pStore = pStore;
		}

		public JsonData Answer( string strName, string strBody )
		{
			Dictionary<string, string> pForm = Codec.ParseForm( strBody );
			string strData = Codec.DecodeData( pForm );
			JsonData pSend = strData == null ? null : JsonMapper.ToObject( strData );
			string strUid = Codec.Field( pForm, "uid" );
			if( strName == "regist" ) return Regist( strUid, pSend );

			// The other APIs are for a registered player.
			JsonData pPlayer = m_pStore.Player( strUid );
			switch( strName )
			{
				case "login":			return pPlayer == null ? Reply( "0011", "unknown uid" ) : Login( pPlayer, pSend );
				case "status_resume":	return pPlayer == null ? Reply( "0011", "unknown uid" ) : Resume( pPlayer );
				case "status_sync":		return pPlayer == null ? Reply( "0011", "unknown uid" ) : Sync( pPlayer, pSend );
				// The receipt can't be checked here, so it is answered as not verified; the
				// caller takes 0160 as handled and drops it.
				case "payment_verify_play_signature":	return pPlayer == null ? Reply( "0011", "unknown uid" ) : Reply( "0160", "receipt not verified" );
			}
			System.Reflection.MethodInfo pMethod = GetType().GetMethod( "Api_" + strName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic );
			if( pMethod != null )
			{
				return pPlayer == null ? Reply( "0011", "unknown uid" ) : (JsonData)pMethod.Invoke( this, new object[]{ pPlayer, pSend } );
			}
			return Reply( "9999", "unknown api" );
		}

		/// <summary>The uid sent (the client's GUID, which it logs in with) becomes the player's.
		/// A uid already kept is answered 0100, on which the client makes a new GUID.</summary>
		private JsonData Regist( string strUid, JsonData pSend )
		{
			if( m_pStore.Player( strUid ) != null ) return Reply( "0100", "uid in use" );
			if( strUid == "" ) strUid = Guid.NewGuid().ToString();
			JsonData pPlayer = m_pStore.AddPlayer( strUid );
			Keep( pPlayer, pSend );
			m_pStore.Save();
			JsonData pReply = Reply( "0000", "success" );
			pReply[ "uid" ] = strUid;
			pReply[ "registnum" ] = pPlayer[ "pid" ];
			return pReply;
		}

		private JsonData Login( JsonData pPlayer, JsonData pSend )
		{
			Keep( pPlayer, pSend );
			pPlayer[ "sid" ] = Guid.NewGuid().ToString( "N" );
			m_pStore.Save();
			JsonData pReply = Reply( "0000", "success" );
			pReply[ "sid" ] = pPlayer[ "sid" ];
			pReply[ "uid" ] = pPlayer[ "uid" ];
			pReply[ "pid" ] = pPlayer[ "pid" ];
			pReply[ "time" ] = DateTime.UtcNow.ToBinary().ToString();
			// 防衛戦: the end of the battle against the player that battle_start kept, while it lies ahead
			bool bBattle = _Ahead( pPlayer, "battle" );
			pReply[ "battle" ] = bBattle ? "1" : "0";
			if( bBattle ) pReply[ "battle_expected" ] = pPlayer[ "battle" ];
			// シールド: the end time the client last synced, while it lies ahead
			bool bShield = _Ahead( pPlayer, "shield" );
			pReply[ "shield" ] = bShield ? "1" : "0";
			if( bShield ) pReply[ "shield_expected" ] = pPlayer[ "shield" ];
			pReply[ "gameconfig" ] = m_pStore.Config;
			JsonData pDefense = _DefenseReport( pPlayer );
			if( pDefense != null ) pReply[ "defense" ] = pDefense;
			_RankingAnnounce( pPlayer, pReply );
			m_pStore.Save();
			return pReply;
		}

		/// <summary>The save data last synced; a player who has synced none gets a new player's save
		/// data (NewPlayer.json, the game's own starting values) with the name from regist.</summary>
		private JsonData Resume( JsonData pPlayer )
		{
			JsonData pReply = Reply( "0000", "success" );
			if( pPlayer.ContainsKey( "player" ) )
			{
				pReply[ "fielddata" ] = JsonMapper.ToObject( (string)pPlayer[ "player" ] );
			}
			else
			{
				JsonData pNew = JsonMapper.ToObject( File.ReadAllText( Path.Combine( AppContext.BaseDirectory, "NewPlayer.json" ) ) );
				string strName = pPlayer.ContainsKey( "sName" ) ? (string)pPlayer[ "sName" ] : "";
				pNew[ "sNameArray" ] = strName;
				pNew[ "sName" ] = Encoding.UTF8.GetString( Convert.FromBase64String( strName ) );
				pReply[ "fielddata" ] = pNew;
			}
			pReply[ "notice" ] = new JsonData();
			pReply[ "notice" ][ "battle" ] = _NewDefenseCount( pPlayer );
			pReply[ "notice" ][ "present" ] = pPlayer.ContainsKey( "presents" ) ? pPlayer[ "presents" ].Count : 0;
			// No NPC takes a base here.
			pReply[ "notice" ][ "capture" ] = 0;
			pReply[ "notice" ][ "friend" ] = _FriendRequestCount( pPlayer );
			pReply[ "rentalcount" ] = _RentalCount( pPlayer );
			return pReply;
		}

		private JsonData Sync( JsonData pPlayer, JsonData pSend )
		{
			if( pSend.ContainsKey( "player" ) ) pPlayer[ "player" ] = pSend[ "player" ];
			foreach( JsonData pItem in pSend[ "sync" ] )
			{
				if( (string)pItem[ "type" ] == "SHIELD" ) pPlayer[ "shield" ] = pItem[ "time" ];
				if( (string)pItem[ "type" ] == "TUTORIAL" ) KeepTutorial( pPlayer, pItem );
			}
			KeepFacilities( pPlayer, pSend );
			m_pStore.Save();
			return Reply( "0000", "success" );
		}

		/// <summary>Whether the time kept under the key (DateTime.ToBinary text) lies ahead.</summary>
		private static bool _Ahead( JsonData pPlayer, string strKey )
		{
			return pPlayer.ContainsKey( strKey ) && DateTime.FromBinary( long.Parse( (string)pPlayer[ strKey ] ) ) > DateTime.UtcNow;
		}

		/// <summary>Keeps every field of the request on the player.</summary>
		private static void Keep( JsonData pPlayer, JsonData pSend )
		{
			if( pSend == null || !pSend.IsObject ) return;
			foreach( string strKey in pSend.Keys ) pPlayer[ strKey ] = pSend[ strKey ];
		}

		private static JsonData Reply( string strCode, string strResult )
		{
			JsonData pReply = new JsonData();
			pReply[ "code" ] = strCode;
			pReply[ "result" ] = strResult;
			return pReply;
		}
	}
}
