// Stand-in for the game's server (not the real one): the players, each under its uid, and the
// game settings that login hands out, kept in one JSON file, read at start and written on each change.
using System.IO;
using LitJson;

namespace GameServer
{
	public class Store
	{
		// The first file gets the settings the game itself starts with (GlobalVariable, ConfigInfo),
		// and the boost prices, which the game has only from the server.
		const string DEFAULT_CONFIG = "{\"sNoticeUrl\":\"http://notice-storage.example/notice-stg/index.html\","
			+ "\"dSlimeEncount\":0.0,\"iSlimeGarnestone\":5.0,\"iSlimeMax\":6,\"iSlimeInterval\":3,"
			+ "\"dRedSlimeEncount\":0.0,\"iRedSlimeGarnestone\":5.0,\"iRedSlimeMax\":6,\"iRedSlimeInterval\":3,"
			+ "\"dGoldSlimeEncount\":0.0,\"iGoldSlimeGarnestone\":5.0,\"iGoldSlimeMax\":6,\"iGoldSlimeInterval\":3,"
			+ "\"iAcquireChanOpenDays\":7,\"dBreakRushGarnestone\":0.0,"
			// The boost prices in crystals of each level of the pomps, the inn and the hero base, which
			// the title puts into the facility data (PramC): the operation menu offers a boost where
			// its level has a price.
			+ "\"iBoostManaPonp\":[10,15,20,25,30,35,40,45,50,55],\"iBoostGoldPit\":[10,15,20,25,30,35,40,45,50,55],"
			+ "\"iBoostBraveTavern\":[10,15,20,25,30,35,40,45,50,55],\"iBoostHeroBase\":[10,15,20,25,30,35,40,45,50,55]}";

		private string m_strPath;
		private JsonData m_pRoot;

		public Store( string strPath )
		{
			m_strPath = strPath;
			if( File.Exists( strPath ) )
			{
				m_pRoot = JsonMapper.ToObject( File.ReadAllText( strPath ) );
				return;
			}
			m_pRoot = new JsonData();
			m_pRoot[ "gameconfig" ] = JsonMapper.ToObject( DEFAULT_CONFIG );
			m_pRoot[ "players" ] = new JsonData();
			m_pRoot[ "players" ].SetJsonType( JsonType.Object );
			Save();
		}

		public JsonData Config	{ get { return m_pRoot[ "gameconfig" ]; } }

		/// <summary>Every player, under its uid.</summary>
		public JsonData Players	{ get { return m_pRoot[ "players" ]; } }

		/// <summary>Every battle between players, in the order fought.</summary>
		public JsonData Battles
		{
			get
			{
				if( !m_pRoot.ContainsKey( "battles" ) )
				{
					m_pRoot[ "battles" ] = new JsonData();
					m_pRoot[ "battles" ].SetJsonType( JsonType.Array );
				}
				return m_pRoot[ "battles" ];
			}
		}

		/// <summary>The player of the uid, or null when none is kept.</summary>
		public JsonData Player( string strUid )
		{
			return m_pRoot[ "players" ].ContainsKey( strUid ) ? m_pRoot[ "players" ][ strUid ] : null;
		}

		/// <summary>A new player with the uid and the next player number (pid).</summary>
		public JsonData AddPlayer( string strUid )
		{
			JsonData pPlayer = new JsonData();
			pPlayer[ "uid" ] = strUid;
			pPlayer[ "pid" ] = ( m_pRoot[ "players" ].Count + 1 ).ToString();
			m_pRoot[ "players" ][ strUid ] = pPlayer;
			return pPlayer;
		}

		public void Save()
		{
			JsonWriter pWriter = new JsonWriter();
			pWriter.PrettyPrint = true;
			m_pRoot.ToJson( pWriter );
			File.WriteAllText( m_strPath, pWriter.ToString() );
		}
	}
}
