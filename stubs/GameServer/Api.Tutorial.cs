// Stand-in for the game's server (not the real one): the tutorial skip, answered from and written to
// the player's stored save data.
using LitJson;

namespace GameServer
{
	public partial class Api
	{
		/// <summary>Marks the tutorial of the stored save data done, as the game's own end of the
		/// tutorial leaves it (main index 10, no start tutorial, step 0), so the base that reloads
		/// is free; answers the shield the player last synced (ResultTutorialSkip).</summary>
		private JsonData Api_tutorial_skip( JsonData pPlayer, JsonData pSend )
		{
			JsonData pSave = Resume( pPlayer )[ "fielddata" ];
			pSave[ "sTutorial" ][ 0 ] = 10;
			pSave[ "sTutorial" ][ 5 ] = 0;
			pSave[ "iTutorialStep" ] = 0;
			pPlayer[ "player" ] = pSave.ToJson();
			m_pStore.Save();
			JsonData pReply = Reply( "0000", "success" );
			if( pPlayer.ContainsKey( "shield" ) ) pReply[ "shield_expected" ] = pPlayer[ "shield" ];
			return pReply;
		}

		/// <summary>A TUTORIAL entry of status_sync (a battle tutorial's early exit): its flags and
		/// step replace those of the kept save data, so a player who leaves during the result talk
		/// resumes at the next tutorial.</summary>
		private void KeepTutorial( JsonData pPlayer, JsonData pItem )
		{
			if( !pPlayer.ContainsKey( "player" ) ) return;
			JsonData pSave = JsonMapper.ToObject( (string)pPlayer[ "player" ] );
			pSave[ "sTutorial" ] = pItem[ "flags" ];
			pSave[ "iTutorialStep" ] = pItem[ "step" ];
			pPlayer[ "player" ] = pSave.ToJson();
		}
	}
}
