// Stand-in for the game's server (not the real one): battles between players. Matching picks another
// player whose base the server keeps; each result is kept as a battle (both bases before it, the seed
// and the replay log) that both players' battle logs list, and takes what was won from the defender.
using System;
using LitJson;

namespace GameServer
{
	public partial class Api
	{
		/// <summary>Another player with a kept base, not one passed over since the last reset
		/// nor one whose shield runs (ResultEnemyDownload); no fielddata when there is none. A
		/// search's first try (reset 0) takes its cost from the searcher's kept gold, as the client
		/// takes it once for the search and its retry.</summary>
		private JsonData Api_matching_search( JsonData pPlayer, JsonData pSend )
		{
			JsonData pSkip = _Array( pPlayer, "skip" );
			if( (int)pSend[ "reset" ] == 1 ) pSkip.Clear();
			if( (int)pSend[ "reset" ] == 0 && pPlayer.ContainsKey( "player" ) )
			{
				JsonData pSave = JsonMapper.ToObject( (string)pPlayer[ "player" ] );
				_AddValue( pSave, "sGold", -(int)pSend[ "cost" ] );
				pPlayer[ "player" ] = pSave.ToJson();
			}
			JsonData pReply = Reply( "0000", "success" );
			foreach( string strUid in m_pStore.Players.Keys )
			{
				JsonData pOther = m_pStore.Players[ strUid ];
				if( strUid == (string)pPlayer[ "uid" ] || !pOther.ContainsKey( "player" ) || _Contains( pSkip, (string)pOther[ "pid" ] ) || _Ahead( pOther, "shield" ) ) continue;
				pReply[ "pid" ] = pOther[ "pid" ];
				pReply[ "rankerflg" ] = 0;
				pReply[ "fielddata" ] = JsonMapper.ToObject( (string)pOther[ "player" ] );
				break;
			}
			m_pStore.Save();
			return pReply;
		}

		/// <summary>The player passed over is not matched again until a search resets; a cancel
		/// with none (a single-map battle's Stop) passes nobody over.</summary>
		private JsonData Api_matching_cancel( JsonData pPlayer, JsonData pSend )
		{
			if( pSend.ContainsKey( "cancelpid" ) && pSend[ "cancelpid" ] != null ) _Array( pPlayer, "skip" ).Add( (string)pSend[ "cancelpid" ] );
			m_pStore.Save();
			return Reply( "0000", "success" );
		}

		/// <summary>The defender is under attack until the longest battle (6600 frames, 220 s) could
		/// end; login tells the defender so until then, or until the result is reflected.</summary>
		private JsonData Api_battle_start( JsonData pPlayer, JsonData pSend )
		{
			JsonData pDeff = _PlayerOfPid( (string)pSend[ "deffpid" ] );
			if( pDeff == null ) return Reply( "0505", "no such player" );
			pDeff[ "battle" ] = DateTime.UtcNow.AddSeconds( 220 ).ToBinary().ToString();
			m_pStore.Save();
			return Reply( "0000", "success" );
		}

		private JsonData Api_battle_result_reflection( JsonData pPlayer, JsonData pSend )
		{
			return _Reflect( pPlayer, pSend, (string)pSend[ "offpredata" ], (string)pSend[ "deffpredata" ], "0" );
		}

		/// <summary>The last player this one attacked, both bases as they are now
		/// (ResultRematchDownload); 0536 when there was none.</summary>
		private JsonData Api_rematch_start( JsonData pPlayer, JsonData pSend )
		{
			JsonData pDeff = pPlayer.ContainsKey( "lastdeffpid" ) ? _PlayerOfPid( (string)pPlayer[ "lastdeffpid" ] ) : null;
			if( pDeff == null ) return Reply( "0536", "no battle to rematch" );
			JsonData pReply = Reply( "0000", "success" );
			pReply[ "offpredata" ] = pPlayer[ "player" ];
			pReply[ "deffpredata" ] = pDeff[ "player" ];
			pReply[ "deffpid" ] = pDeff[ "pid" ];
			pPlayer[ "rematch" ] = pReply;
			m_pStore.Save();
			return pReply;
		}

		/// <summary>A rematch's result, kept with the bases that rematch_start handed out.</summary>
		private JsonData Api_rematch_result_reflection( JsonData pPlayer, JsonData pSend )
		{
			JsonData pRematch = pPlayer[ "rematch" ];
			return _Reflect( pPlayer, pSend, (string)pRematch[ "offpredata" ], (string)pRematch[ "deffpredata" ], "1" );
		}

		/// <summary>The battle's bases, seed and log to play it again (ResultReplayDownload).</summary>
		private JsonData Api_battle_play( JsonData pPlayer, JsonData pSend )
		{
			JsonData pBattle = _Battle( (string)pSend[ "replayseq" ] );
			if( pBattle == null ) return Reply( "0502", "no such battle" );
			JsonData pReply = Reply( "0000", "success" );
			foreach( string strKey in new[]{ "offpredata", "deffpredata", "historydata" } ) pReply[ strKey ] = pBattle[ strKey ];
			pReply[ "randomvariable" ] = pBattle[ "randomvariable" ].ToString();
			pReply[ "recoveryflg" ] = int.Parse( (string)pBattle[ "recoveryflg" ] );
			return pReply;
		}

		/// <summary>A recovery is for the defender, once, of a battle that took from the base.</summary>
		private JsonData Api_recovery_start( JsonData pPlayer, JsonData pSend )
		{
			JsonData pBattle = _Battle( (string)pSend[ "replayseq" ] );
			if( pBattle == null || (string)pBattle[ "deffpid" ] != (string)pPlayer[ "pid" ] || (string)pBattle[ "recoveryflg" ] != "1" ) return Reply( "0540", "no recovery" );
			return Reply( "0000", "success" );
		}

		/// <summary>The recovery takes back what it won, at most what the battle took, into the
		/// player's base; the battle can't be recovered again.</summary>
		private JsonData Api_recovery_result_reflection( JsonData pPlayer, JsonData pSend )
		{
			JsonData pBattle = _Battle( (string)pSend[ "replayseq" ] );
			if( pBattle == null || (string)pBattle[ "recoveryflg" ] != "1" ) return Reply( "0540", "no recovery" );
			pBattle[ "recoveryflg" ] = "0";
			_KeepRentals( pSend.ContainsKey( "herodata" ) ? pSend[ "herodata" ] : null );
			JsonData pSave = JsonMapper.ToObject( (string)pPlayer[ "player" ] );
			_AddValue( pSave, "sGold", Math.Min( (int)pSend[ "gold" ], (int)pBattle[ "gold" ] ) );
			_AddValue( pSave, "sMana", Math.Min( (int)pSend[ "mana" ], (int)pBattle[ "mana" ] ) );
			_AddValue( pSave, "sResource", Math.Min( (int)pSend[ "resource" ], (int)pBattle[ "resource" ] ) );
			pPlayer[ "player" ] = pSave.ToJson();
			m_pStore.Save();
			return Reply( "0000", "success" );
		}

		/// <summary>The player's battles as the battle log lists them (BattleLogData): those against
		/// the player, then those by the player, the latest first.</summary>
		private JsonData Api_battle_log_list( JsonData pPlayer, JsonData pSend )
		{
			JsonData pReply = Reply( "0000", "success" );
			pReply[ "defenselist" ] = new JsonData();
			pReply[ "defenselist" ].SetJsonType( JsonType.Array );
			pReply[ "offenselist" ] = new JsonData();
			pReply[ "offenselist" ].SetJsonType( JsonType.Array );
			string strPid = (string)pPlayer[ "pid" ];
			for( int i = m_pStore.Battles.Count - 1; i >= 0; i-- )
			{
				JsonData pBattle = m_pStore.Battles[ i ];
				if( (string)pBattle[ "deffpid" ] == strPid )
				{
					pReply[ "defenselist" ].Add( _LogItem( pBattle, true ) );
					pBattle[ "listed" ] = true;
				}
				else if( (string)pBattle[ "offpid" ] == strPid ) pReply[ "offenselist" ].Add( _LogItem( pBattle, false ) );
			}
			m_pStore.Save();
			return pReply;
		}

		/// <summary>The battles against the player that the battle log has not listed yet, which the
		/// log button's badge counts.</summary>
		private int _NewDefenseCount( JsonData pPlayer )
		{
			int iCount = 0;
			foreach( JsonData pBattle in m_pStore.Battles )
			{
				if( (string)pBattle[ "deffpid" ] == (string)pPlayer[ "pid" ] && !pBattle.ContainsKey( "listed" ) ) iCount++;
			}
			return iCount;
		}

		/// <summary>The defence report that login hands out (ServerDefenseInfo): the battles against
		/// the player since the last report, or null when there are none.</summary>
		private JsonData _DefenseReport( JsonData pPlayer )
		{
			JsonData pList = new JsonData();
			pList.SetJsonType( JsonType.Array );
			JsonData pInfo = new JsonData();
			foreach( JsonData pBattle in m_pStore.Battles )
			{
				if( (string)pBattle[ "deffpid" ] != (string)pPlayer[ "pid" ] || !(bool)pBattle[ "unread" ] ) continue;
				pBattle[ "unread" ] = false;
				JsonData pSave = JsonMapper.ToObject( (string)pBattle[ "offpredata" ] );
				JsonData pItem = new JsonData();
				pItem[ "name" ] = pSave[ "sNameArray" ];
				pItem[ "changepoint" ] = ( -(int)pBattle[ "heropoint" ] ).ToString();
				pItem[ "btldate" ] = pBattle[ "battlestartdate" ];
				pItem[ "unreadflg" ] = "1";
				pItem[ "vspid" ] = pBattle[ "offpid" ];
				pItem[ "lv" ] = pSave[ "sLevel" ][ "m_iValue" ].ToString();
				pItem[ "heropoint" ] = pBattle[ "newheropoint" ].ToString();
				pItem[ "oldheropoint" ] = pBattle[ "oldheropoint" ].ToString();
				if( pList.Count == 0 ) pInfo[ "oldheropoint" ] = pItem[ "oldheropoint" ];
				pInfo[ "heropoint" ] = pItem[ "heropoint" ];
				pList.Add( pItem );
			}
			if( pList.Count == 0 ) return null;
			pInfo[ "list" ] = pList;
			return pInfo;
		}

		/// <summary>Keeps the battle and takes what the attacker won, and the points, from the
		/// defender's base; the attacker's own base comes with its next sync.</summary>
		private JsonData _Reflect( JsonData pPlayer, JsonData pSend, string strOffPre, string strDeffPre, string strRematch )
		{
			JsonData pDeff = _PlayerOfPid( (string)pSend[ "deffpid" ] );
			if( pDeff == null ) return Reply( "0505", "no such player" );
			JsonData pBattle = new JsonData();
			pBattle[ "replayseq" ] = ( m_pStore.Battles.Count + 1 ).ToString();
			pBattle[ "offpid" ] = pPlayer[ "pid" ];
			foreach( string strKey in new[]{ "deffpid", "result", "percent", "heropoint", "gold", "mana", "resource", "historydata", "randomvariable", "unitdata", "battlestartdate" } ) pBattle[ strKey ] = pSend[ strKey ];
			pBattle[ "offpredata" ] = strOffPre;
			pBattle[ "deffpredata" ] = strDeffPre;
			pBattle[ "rematchflg" ] = strRematch;
			// Recovery is offered for what the battle took, won or lost.
			pBattle[ "recoveryflg" ] = (int)pSend[ "gold" ] + (int)pSend[ "mana" ] + (int)pSend[ "resource" ] > 0 ? "1" : "0";
			pBattle[ "unread" ] = true;

			JsonData pSave = JsonMapper.ToObject( (string)pDeff[ "player" ] );
			pBattle[ "oldheropoint" ] = pSave[ "sHero" ][ "m_iValue" ];
			_AddValue( pSave, "sGold", -(int)pSend[ "gold" ] );
			_AddValue( pSave, "sMana", -(int)pSend[ "mana" ] );
			_AddValue( pSave, "sResource", -(int)pSend[ "resource" ] );
			// The best hero points are kept as their maximum.
			pSave[ "sHero" ][ "m_iMaxValue" ] = Math.Max( (int)pSave[ "sHero" ][ "m_iMaxValue" ], (int)pSave[ "sHero" ][ "m_iValue" ] - (int)pSend[ "heropoint" ] );
			_AddValue( pSave, "sHero", -(int)pSend[ "heropoint" ] );
			pBattle[ "newheropoint" ] = pSave[ "sHero" ][ "m_iValue" ];
			pDeff[ "player" ] = pSave.ToJson();
			( (System.Collections.IDictionary)pDeff ).Remove( "battle" );
			_KeepRentals( pSend.ContainsKey( "rentalherodata" ) ? pSend[ "rentalherodata" ] : null );

			pPlayer[ "lastdeffpid" ] = pSend[ "deffpid" ];
			m_pStore.Battles.Add( pBattle );
			m_pStore.Save();
			return Reply( "0000", "success" );
		}

		/// <summary>One battle as a battle log item, seen by the defender or the attacker; the other
		/// player's name, level (from 0) and points as the battle found them.</summary>
		private JsonData _LogItem( JsonData pBattle, bool bDefense )
		{
			JsonData pSave = JsonMapper.ToObject( (string)pBattle[ bDefense ? "offpredata" : "deffpredata" ] );
			JsonData pItem = new JsonData();
			pItem[ "replayseq" ] = pBattle[ "replayseq" ];
			pItem[ "vspid" ] = pBattle[ bDefense ? "offpid" : "deffpid" ];
			pItem[ "name" ] = pSave[ "sNameArray" ];
			pItem[ "lv" ] = ( (int)pSave[ "sLevel" ][ "m_iValue" ] - 1 ).ToString();
			pItem[ "deffpoint" ] = pSave[ "sHero" ][ "m_iValue" ].ToString();
			pItem[ "battledate" ] = pBattle[ "battlestartdate" ];
			foreach( string strKey in new[]{ "result", "percent", "gold", "mana", "resource" } ) pItem[ strKey ] = pBattle[ strKey ].ToString();
			pItem[ "point" ] = pBattle[ "heropoint" ].ToString();
			pItem[ "recoveryflg" ] = bDefense ? pBattle[ "recoveryflg" ] : "0";
			pItem[ "recoverycost" ] = 0;
			pItem[ "rematchflg" ] = pBattle[ "rematchflg" ];
			pItem[ "unitdata" ] = pBattle[ "unitdata" ];
			return pItem;
		}

		/// <summary>Adds to a NumberInfo of the save data, kept from 0 to its maximum.</summary>
		private static void _AddValue( JsonData pSave, string strKey, int iAdd )
		{
			int iValue = (int)pSave[ strKey ][ "m_iValue" ] + iAdd;
			pSave[ strKey ][ "m_iValue" ] = Math.Max( 0, Math.Min( iValue, (int)pSave[ strKey ][ "m_iMaxValue" ] ) );
		}

		private JsonData _PlayerOfPid( string strPid )
		{
			foreach( string strUid in m_pStore.Players.Keys )
			{
				if( (string)m_pStore.Players[ strUid ][ "pid" ] == strPid ) return m_pStore.Players[ strUid ];
			}
			return null;
		}

		private JsonData _Battle( string strSeq )
		{
			foreach( JsonData pBattle in m_pStore.Battles )
			{
				if( (string)pBattle[ "replayseq" ] == strSeq ) return pBattle;
			}
			return null;
		}

		/// <summary>The player's list of the key, made empty when there is none.</summary>
		private static JsonData _Array( JsonData pPlayer, string strKey )
		{
			if( !pPlayer.ContainsKey( strKey ) )
			{
				pPlayer[ strKey ] = new JsonData();
				pPlayer[ strKey ].SetJsonType( JsonType.Array );
			}
			return pPlayer[ strKey ];
		}

		private static bool _Contains( JsonData pList, string strValue )
		{
			foreach( JsonData pItem in pList )
			{
				if( (string)pItem == strValue ) return true;
			}
			return false;
		}
	}
}
