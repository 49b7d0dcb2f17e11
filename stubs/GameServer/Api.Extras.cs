// Stand-in for the game's server (not the real one): presents, name change and the monthly payment
// total, answered from what the player sent before.
using System;
using System.Text;
using LitJson;

namespace GameServer
{
	public partial class Api
	{
		/// <summary>A present for the player (the login reward), kept until present_get takes it.</summary>
		private JsonData Api_insert_present_data( JsonData pPlayer, JsonData pSend )
		{
			if( !pPlayer.ContainsKey( "presents" ) )
			{
				pPlayer[ "presents" ] = new JsonData();
				pPlayer[ "presents" ].SetJsonType( JsonType.Array );
				pPlayer[ "presentseq" ] = 0;
			}
			pPlayer[ "presentseq" ] = (int)pPlayer[ "presentseq" ] + 1;
			JsonData pItem = new JsonData();
			pItem[ "presentseq" ] = pPlayer[ "presentseq" ].ToString();
			pItem[ "receipttimeflg" ] = pSend[ "receipttimeflg" ].ToString();
			pItem[ "limittime" ] = "";
			pItem[ "headline" ] = pSend[ "headline" ];
			pItem[ "presentid" ] = pSend[ "presentid" ];
			pItem[ "presentnum" ] = pSend[ "presentnum" ].ToString();
			pItem[ "paycrystalflg" ] = 0;
			pPlayer[ "presents" ].Add( pItem );
			m_pStore.Save();
			return Reply( "0000", "success" );
		}

		private JsonData Api_present_data( JsonData pPlayer, JsonData pSend )
		{
			JsonData pList = new JsonData();
			pList.SetJsonType( JsonType.Array );
			if( pPlayer.ContainsKey( "presents" ) ) pList = pPlayer[ "presents" ];
			JsonData pReply = Reply( "0000", "success" );
			pReply[ "pid" ] = pPlayer[ "pid" ];
			pReply[ "presentcnt" ] = pList.Count.ToString();
			pReply[ "presentdata" ] = pList;
			return pReply;
		}

		/// <summary>Takes the present of the sequence number into the kept save data, as PresentItem
		/// reads its id (1 mana, 2 gold, 3 resource, 4 crystals); one not kept is answered 0500.</summary>
		private JsonData Api_present_get( JsonData pPlayer, JsonData pSend )
		{
			JsonData pList = pPlayer.ContainsKey( "presents" ) ? pPlayer[ "presents" ] : null;
			for( int i = 0; pList != null && i < pList.Count; i++ )
			{
				if( (string)pList[ i ][ "presentseq" ] != (string)pSend[ "presentseq" ] ) continue;
				JsonData pRest = new JsonData();
				pRest.SetJsonType( JsonType.Array );
				for( int j = 0; j < pList.Count; j++ ) if( j != i ) pRest.Add( pList[ j ] );
				pPlayer[ "presents" ] = pRest;
				if( pPlayer.ContainsKey( "player" ) )
				{
					JsonData pSave = JsonMapper.ToObject( (string)pPlayer[ "player" ] );
					string strId = (string)pList[ i ][ "presentid" ];
					int iNum = int.Parse( (string)pList[ i ][ "presentnum" ] );
					string strCrystal = (int)pList[ i ][ "paycrystalflg" ] == 1 ? "iCrystal" : "iFreeCrystal";
					if( strId == "4" ) pSave[ strCrystal ] = (int)pSave[ strCrystal ] + iNum;
					else _AddValue( pSave, strId == "2" ? "sGold" : strId == "3" ? "sResource" : "sMana", iNum );
					pPlayer[ "player" ] = pSave.ToJson();
				}
				m_pStore.Save();
				return Reply( "0000", "success" );
			}
			return Reply( "0500", "no such present" );
		}

		/// <summary>The new name (Base64, as regist sends it) replaces the kept one, in the kept save
		/// data too.</summary>
		private JsonData Api_name_change( JsonData pPlayer, JsonData pSend )
		{
			pPlayer[ "sName" ] = pSend[ "name" ];
			if( pPlayer.ContainsKey( "player" ) )
			{
				JsonData pSave = JsonMapper.ToObject( (string)pPlayer[ "player" ] );
				pSave[ "sNameArray" ] = pSend[ "name" ];
				pSave[ "sName" ] = Encoding.UTF8.GetString( Convert.FromBase64String( (string)pSend[ "name" ] ) );
				pPlayer[ "player" ] = pSave.ToJson();
			}
			m_pStore.Save();
			return Reply( "0000", "success" );
		}

		/// <summary>The month's paid total: purchases are never verified here, so it stays 0.</summary>
		private JsonData Api_payment_monthly_check( JsonData pPlayer, JsonData pSend )
		{
			JsonData pReply = Reply( "0000", "success" );
			pReply[ "total" ] = 0;
			return pReply;
		}
	}
}
