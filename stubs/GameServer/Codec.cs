// Stand-in for the game's server (not the real one): reads the form that NetworkManager.Connect
// posts and turns its "data" field back into JSON text: Base64, then AES-CBC/PKCS7 with
// NetworkManager's key and IV when cipher=1, then GZip (Zipper) when comp=1, then UTF-8.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
	public static class Codec
	{
		static readonly byte[] s_pKey = Encoding.ASCII.GetBytes( "KEY_PLACEHOLDER_0123456789ABCDEF" );
		static readonly byte[] s_pIV = Encoding.ASCII.GetBytes( "0000000000000000" );

		/// <summary>application/x-www-form-urlencoded の本文をフィールドに分ける</summary>
		public static Dictionary<string, string> ParseForm( string strBody )
		{
			Dictionary<string, string> pForm = new Dictionary<string, string>();
			foreach( string strPair in strBody.Split( '&', StringSplitOptions.RemoveEmptyEntries ) )
			{
				int i = strPair.IndexOf( '=' );
				string strKey = WebUtility.UrlDecode( i < 0 ? strPair : strPair.Substring( 0, i ) );
				pForm[ strKey ] = i < 0 ? "" : WebUtility.UrlDecode( strPair.Substring( i + 1 ) );
			}
			return pForm;
		}

		/// <summary>The JSON text of the form's data field, or null when it has none.</summary>
		public static string DecodeData( Dictionary<string, string> pForm )
		{
			string strData;
			if( !pForm.TryGetValue( "data", out strData ) ) return null;
			byte[] pBytes = Convert.FromBase64String( strData );
			if( Field( pForm, "cipher" ) == "1" )
			{
				using( Aes pAes = Aes.Create() )
				{
					pAes.Key = s_pKey;
					pBytes = pAes.DecryptCbc( pBytes, s_pIV, PaddingMode.PKCS7 );
				}
			}
			if( Field( pForm, "comp" ) == "1" )
			{
				MemoryStream pOut = new MemoryStream();
				using( GZipStream pZip = new GZipStream( new MemoryStream( pBytes ), CompressionMode.Decompress ) )
				{
					pZip.CopyTo( pOut );
				}
				pBytes = pOut.ToArray();
			}
			return Encoding.UTF8.GetString( pBytes );
		}

		public static string Field( Dictionary<string, string> pForm, string strKey )
		{
			string str;
			return pForm.TryGetValue( strKey, out str ) ? str : "";
		}
	}
}
