// Stand-in for the game's server (not the real one): the single and event maps and the battle's
// result. An NPC stage is the file NPC/<mapid>.json beside the server: its name, its rewards and
// the NPC's base as save data.
using System;
using System.IO;
using LitJson;

namespace GameServer
{
	public partial class Api
	{
		/// <summary>The events on now (ResultEventListData): the list in NPC/EventList.json.</summary>
		private JsonData Api_map_event_list( JsonData pPlayer, JsonData pSend )
		{
			JsonData pReply = Reply( "0000", "success" );
			pReply[ "eventlist" ] = JsonMapper.ToObject( File.ReadAllText( Path.Combine( AppContext.BaseDirectory, "NPC", "EventList.json" ) ) );
			return pReply;
		}

		/// <summary>An event's stages (ResultSpecialMapList): NPC/Event_<eventid>.json.</summary>
		private JsonData Api_map_special_list( JsonData pPlayer, JsonData pSend )
		{
			string strPath = Path.Combine( AppContext.BaseDirectory, "NPC", "Event_" + (int)pSend[ "eventid" ] + ".json" );
			if( !File.Exists( strPath ) ) return Reply( "0525", "no such event" );
			JsonData pReply = JsonMapper.ToObject( File.ReadAllText( strPath ) );
			pReply[ "code" ] = "0000";
			pReply[ "result" ] = "success";
			return pReply;
		}

		/// <summary>An event stage (ResultSpecialMapData): its NPC map with the event's ids.</summary>
		private JsonData Api_map_special_data( JsonData pPlayer, JsonData pSend )
		{
			JsonData pReply = Api_map_data( pPlayer, pSend );
			pReply[ "eventid" ] = ( (int)pSend[ "eventid" ] ).ToString();
			pReply[ "eventkind" ] = ( (int)pSend[ "eventkind" ] ).ToString();
			return pReply;
		}

		/// <summary>The NPC stage of the map ID sent (ResultNpcMapData).</summary>
		private JsonData Api_map_data( JsonData pPlayer, JsonData pSend )
		{
			string strPath = Path.Combine( AppContext.BaseDirectory, "NPC", Path.GetFileName( (string)pSend[ "mapid" ] ) + ".json" );
			if( !File.Exists( strPath ) ) return Reply( "0525", "no such map" );
			JsonData pReply = JsonMapper.ToObject( File.ReadAllText( strPath ) );
			pReply[ "code" ] = "0000";
			pReply[ "result" ] = "success";
			pReply[ "mapid" ] = pSend[ "mapid" ];
			return pReply;
		}

		/// <summary>Keeps the battle's result under the map ID: the best percent, whether the base
		/// fell, and what was won.</summary>
		private JsonData Api_map_result_reflection( JsonData pPlayer, JsonData pSend )
		{
			if( !pPlayer.ContainsKey( "maps" ) )
			{
				pPlayer[ "maps" ] = new JsonData();
				pPlayer[ "maps" ].SetJsonType( JsonType.Object );
			}
			string strMap = (string)pSend[ "mapid" ];
			JsonData pMap = pPlayer[ "maps" ].ContainsKey( strMap ) ? pPlayer[ "maps" ][ strMap ] : null;
			if( pMap == null || (int)pMap[ "percent" ] < (int)pSend[ "percent" ] )
			{
				pMap = new JsonData();
				foreach( string strKey in new[]{ "percent", "basebreak", "mana", "gold", "resource", "garnestone" } ) pMap[ strKey ] = pSend[ strKey ];
				pPlayer[ "maps" ][ strMap ] = pMap;
			}
			m_pStore.Save();
			return Reply( "0000", "success" );
		}
	}
}
