using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.GZip;

/// <summary>
/// 送信データのGZip圧縮. The text is taken as UTF-8; the server un-GZips the bytes (after
/// Base64 and, when ciphered, AES) to get it back.
/// </summary>
public class Zipper
{
	/// <summary>
	/// GZip圧縮したバイト列を返す
	/// </summary>
	public static byte[] ZipStringToMemory( string text )
	{
		byte[] pSrc = Encoding.UTF8.GetBytes( text );
		MemoryStream pOut = new MemoryStream();
		using( GZipOutputStream pZip = new GZipOutputStream( pOut ) )
		{
			pZip.Write( pSrc, 0, pSrc.Length );
		}
		return pOut.ToArray();
	}

	/// <summary>
	/// GZip圧縮してBase64文字列で返す
	/// </summary>
	public static string ZipString( string text )
	{
		return Convert.ToBase64String( ZipStringToMemory( text ) );
	}
}
