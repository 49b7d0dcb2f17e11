/*
 * Sends API requests to one server as HTTP POST forms and encrypts or decrypts their payloads.
 * Connect turns the payload into a Base64 or compressed string, encrypting it with AES while the
 * cipher flag is set. It posts that string with fields describing the encoding, then starts the
 * Download coroutine. Download polls the request each frame and fills the ConnectionInfo that
 * Connect already returned. Callers poll bConnectEnd, then read strDownloadText, which holds
 * either the server body or a JSON error result. The Encrypt and Decode helpers wrap AES-CBC with
 * padding, optionally adding Base64 and a fixed default key and IV.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using ICSharpCode.SharpZipLib.GZip;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;

public class NetworkManager : MonoBehaviour
{
	public const string SERVER_URL = "https://203.0.113.10/apiendpoint/";	// 稼動サーバー
	protected static NetworkManager instance;

	/// <summary>
	/// Selects the encrypted path in Connect and is sent as the cipher field. Nothing in this class
	/// changes it after initialization.
	/// </summary>
	private bool m_bCipherFlag = true;
	
	//----------------------------------------
	#region [ ネットワークマネージャー ]
	//----------------------------------------
	public static NetworkManager Instance
	{
		get{
			// Looked up lazily on first access. When no NetworkManager exists, an error is logged
			// and null is returned, and the search runs again on the next access.
			if(instance == null){
				instance = (NetworkManager)FindObjectOfType(typeof(NetworkManager));
				if(instance == null){
					DebugLog.LogError("NetworkManager Instance Error");
				}
			}
			return instance;
		}
	}

	private void Awake()
	{
		GameObject[] obj = GameObject.FindGameObjectsWithTag( "NetworkManager" );
		// Whenever more than one tagged object exists, the newly awakened copy destroys itself. A
		// lone instance is kept alive across scene loads instead.
		if( 1 < obj.Length )
		{
			Destroy( this.gameObject );
		}
		else
		{
			DontDestroyOnLoad( gameObject );
		}

		// Stops .NET web requests from sending an Expect: 100-continue header and waiting for the
		// interim reply. The setting is process-wide, not per request.
		System.Net.ServicePointManager.Expect100Continue = false;	// サーバ向けのバグ対応
	}
	#endregion
	
	//!----------------------------------------------------------------------------
	/*!
		接続開始 送信パラメータ指定
		return :コネクト情報
	 */
	//!----------------------------------------------------------------------------
	public ConnectionInfo Connect( string apiName, string uid, string sid, string data, bool bComp = false )
	{
		WWWForm fm = new WWWForm();

		// 暗号化やZipを行う
		string tmp = data;
		byte[] datamemory = null;
		if ( tmp != null )
		{
			// データが 512 文字より大きかったら Zip する
			if( data.Length > 512 )
			{
				// Length counts characters, not bytes. A 600-character payload turns compression
				// on even when the caller passed false, and the comp field then reports 1.
				bComp = true;

				DebugLog.Log( "Force Comp Mode. Size["+  data.Length + "]" );
			}
			if( m_bCipherFlag )
			{
				// Uncompressed text is UTF-8 encoded, AES-encrypted and Base64-encoded. Compressed
				// text is zipped to bytes first and those bytes are encrypted, so the receiver has
				// to decrypt before unzipping.
				if( !bComp )
				{
					tmp = EncryptEncode( tmp );
				}
				else
				{
					datamemory = Zipper.ZipStringToMemory( tmp );
					tmp = EncryptEncodeFromMemory( datamemory );
				}
			}
			else
			{
				// With the cipher off, a non-null payload is either zipped by Zipper.ZipString or
				// Base64-encoded by GlobalVariable.
				if( bComp )
				{
					tmp = Zipper.ZipString( tmp );
				}
				else
				{
					tmp = GlobalVariable.Instance.ConvertStringToBase64( tmp );
				}
			}
		}

		fm.AddField( "uid", uid );
		// The sid and data fields are left out of the form entirely when null, while uid is added
		// as given.
		if( sid != null)
			fm.AddField ( "sid", sid );
		int cipher = m_bCipherFlag ? 1 : 0;
		fm.AddField( "cipher", cipher );

		// Reports bComp after the size check may have forced it on. With null data it is simply
		// the caller's argument.
		int comp = bComp ? 1 : 0;
		fm.AddField( "comp", comp );
		if( tmp != null)
			fm.AddField( "data", tmp );

		// POST用データ
		ConnectionInfo connection = new ConnectionInfo();

		connection.strConnectURL = SERVER_URL+ apiName;

		// サーバ通信開始
		connection.www = new WWW( connection.strConnectURL, fm );
		// Download relies on these start values: iTime is its frame counter, and bConnectEnd stays
		// false until it finishes or times out.
		connection.bConnectEnd = false;
		connection.bError = false;
		connection.iTime = 0;

		// ダウンロードコルーチン開始
		StartCoroutine( Download( connection ) );

		// Returns before any response arrives. Callers should poll bConnectEnd rather than the www
		// field, which Download sets to null once it is done.
		return( connection );
	}
	
	
	//!--------------------------------------------
	/*!
		応答待ち
	 */
	//!--------------------------------------------
	IEnumerator Download( ConnectionInfo pNewConnectInfo )
	{
		DebugLog.Log( pNewConnectInfo.strConnectURL );

		for (; ; )
		{
			// The check uses the value before the increment. Passes with iTime 0 through 900
			// continue, and the 902nd pass, seeing 901, marks the timeout. Because it counts
			// frames, the real wait depends on frame rate.
			if( (pNewConnectInfo.iTime ++) > 900 )
			{
				pNewConnectInfo.bError = true;

				ResultBase result = new ResultBase();
				result.code = "0001";
				result.result = "TimeOut";
				pNewConnectInfo.strDownloadText = JsonMapper.ToJson( result );
				// After a timeout the loop keeps waiting for isDone and repeats these assignments
				// each frame. When the request finally completes, the branches below overwrite
				// strDownloadText.
				pNewConnectInfo.bConnectEnd = true;
			}
			

			// ダウンロードが終わったら終了
			if (pNewConnectInfo.www.isDone == true)
				break;

			yield return null;
		}


		// A transport error is reported in the same JSON shape and code as a timeout, with the
		// error text as the result. Callers therefore parse strDownloadText the same way in every
		// case.
		if (pNewConnectInfo.www.error != null)
		{
			DebugLog.Log( "Error![" + pNewConnectInfo.www.error +"]" );
			pNewConnectInfo.bError = true;

			ResultBase result = new ResultBase();
			result.code = "0001";
			result.result =  new string(pNewConnectInfo.www.error.ToCharArray());
			pNewConnectInfo.strDownloadText = JsonMapper.ToJson( result );
		}
		else
		{
			pNewConnectInfo.strDownloadText =  pNewConnectInfo.www.text;
		}

		pNewConnectInfo.bConnectEnd = true;
		// The request is released here, so only strDownloadText and the flags stay valid on the
		// connection afterwards.
		pNewConnectInfo.www.Dispose();
		pNewConnectInfo.www = null;
		
	}
	


	
	//!------------------------------
	/*!
		暗号化 (byte)
	 */
	//!------------------------------
	public static byte[] EncryptRC564( byte[] key, byte[] iv, string text )
	{
		byte[] dataByte = System.Text.Encoding.UTF8.GetBytes( text );
		int dataByteLength = System.Text.Encoding.UTF8.GetByteCount( text );

		// AES in CBC mode with block padding. The key must be a valid AES length and the IV one
		// 16-byte block, or Init throws.
		Org.BouncyCastle.Crypto.Engines.AesEngine engine = new Org.BouncyCastle.Crypto.Engines.AesEngine();
		PaddedBufferedBlockCipher aes = new PaddedBufferedBlockCipher(new CbcBlockCipher(engine));

		Org.BouncyCastle.Crypto.Parameters.KeyParameter keyParam = new Org.BouncyCastle.Crypto.Parameters.KeyParameter(key);
		Org.BouncyCastle.Crypto.Parameters.ParametersWithIV param = new Org.BouncyCastle.Crypto.Parameters.ParametersWithIV(keyParam, iv);
		
		aes.Init(true, param);
		// The buffer is sized at twice GetOutputSize, then trimmed to the bytes actually written.
		// With PKCS#7 padding, 5 bytes of input give 16 bytes of output, and exactly 16 bytes give
		// 32.
		byte[] outBytes = new byte[aes.GetOutputSize(dataByteLength)*2];
		int length = aes.ProcessBytes(dataByte, 0, dataByteLength, outBytes, 0);

		length += aes.DoFinal(outBytes, length);

		Array.Resize<byte>(ref outBytes, length);
		return outBytes;
	}


	//!------------------------------
	/*!
		暗号化(byte)
	 */
	//!------------------------------
	public static byte[] EncryptRC564( byte[] key, byte[] iv, byte[] data )
	{
		// Same transform as the string overload, but the bytes are encrypted as given, with no
		// UTF-8 step. Connect uses this path for zipped payloads.
		byte[] dataByte = data;
		int dataByteLength = data.Length;

		Org.BouncyCastle.Crypto.Engines.AesEngine engine = new Org.BouncyCastle.Crypto.Engines.AesEngine();
		PaddedBufferedBlockCipher aes = new PaddedBufferedBlockCipher(new CbcBlockCipher(engine));

		Org.BouncyCastle.Crypto.Parameters.KeyParameter keyParam = new Org.BouncyCastle.Crypto.Parameters.KeyParameter(key);
		Org.BouncyCastle.Crypto.Parameters.ParametersWithIV param = new Org.BouncyCastle.Crypto.Parameters.ParametersWithIV(keyParam, iv);
		
		aes.Init(true, param);
		byte[] outBytes = new byte[aes.GetOutputSize(dataByteLength)*2];
		int length = aes.ProcessBytes(dataByte, 0, dataByteLength, outBytes, 0);

		length += aes.DoFinal(outBytes, length);

		Array.Resize<byte>(ref outBytes, length);
		return outBytes;
	}



	//!------------------------------
	/*!
		復号化(string)
	 */
	//!------------------------------
	public static string DecryptRC564( byte[] key, byte[] iv, byte[] data )
	{
		int dataByteLength = data.Length;

		Org.BouncyCastle.Crypto.Engines.AesEngine engine = new Org.BouncyCastle.Crypto.Engines.AesEngine();
		PaddedBufferedBlockCipher aes = new PaddedBufferedBlockCipher(new CbcBlockCipher(engine));
		
		Org.BouncyCastle.Crypto.Parameters.KeyParameter keyParam = new Org.BouncyCastle.Crypto.Parameters.KeyParameter(key);
		Org.BouncyCastle.Crypto.Parameters.ParametersWithIV param = new Org.BouncyCastle.Crypto.Parameters.ParametersWithIV(keyParam, iv);
		
		// Decrypts with the same mode and padding. DoFinal removes the padding and throws when it
		// is malformed, for example after a wrong key or IV.
		aes.Init(false, param);
		byte[] outBytes = new byte[aes.GetOutputSize(dataByteLength)*2];
		int length = aes.ProcessBytes( data, 0, dataByteLength, outBytes, 0);

		length += aes.DoFinal(outBytes, length);

		Array.Resize<byte>(ref outBytes, length);
		// Assumes the plaintext was UTF-8 text. Compressed payloads should use
		// DecryptRC564ToMemory instead, which returns the raw bytes.
		return System.Text.Encoding.UTF8.GetString( outBytes );
	}

	//!------------------------------
	/*!
		復号化(byte)
	 */
	//!------------------------------
	public static byte[] DecryptRC564ToMemory( byte[] key, byte[] iv, byte[] data )
	{
		int dataByteLength = data.Length;
		
		Org.BouncyCastle.Crypto.Engines.AesEngine engine = new Org.BouncyCastle.Crypto.Engines.AesEngine();
		PaddedBufferedBlockCipher aes = new PaddedBufferedBlockCipher(new CbcBlockCipher(engine));
		
		Org.BouncyCastle.Crypto.Parameters.KeyParameter keyParam = new Org.BouncyCastle.Crypto.Parameters.KeyParameter(key);
		Org.BouncyCastle.Crypto.Parameters.ParametersWithIV param = new Org.BouncyCastle.Crypto.Parameters.ParametersWithIV(keyParam, iv);
		
		aes.Init(false, param);
		byte[] outBytes = new byte[aes.GetOutputSize(dataByteLength)*2];
		int length = aes.ProcessBytes( data, 0, dataByteLength, outBytes, 0);
		
		length += aes.DoFinal(outBytes, length);
		
		Array.Resize<byte>(ref outBytes, length);
		return outBytes;
	}

	//!------------------------------
	/*!
		デフォルト
	 */
	//!------------------------------
	public string EncryptEncode( string text )
	{
		// The default key and IV are the ASCII bytes of fixed strings shared by every default
		// overload. Data encrypted here only decrypts with that same pair.
		return ( EncryptEncode( System.Text.Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_0123456789ABCDEF"),
		                       System.Text.Encoding.ASCII.GetBytes("0000000000000000"), text ) );
	}
    //!----------------------------------------------------------------
    /*!
        バイトアレイ文字列と初期化ベクターをバイトアレイに変換して暗号化後Base64に変換
    */
    //!----------------------------------------------------------------
    public static string EncryptEncode(byte[] key, byte[] iv, string text)
    {
        // Base64 makes the ciphertext fit a form field. 16 encrypted bytes become 24 characters.
        return (Convert.ToBase64String(EncryptRC564(key, iv, text)));
    }

	//!------------------------------
	/*!
		デフォルト
	 */
	//!------------------------------
	public byte[] EncryptEncodeToMemory( string text )
	{
		return ( EncryptEncodeToMemory( System.Text.Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_0123456789ABCDEF"),
		                       System.Text.Encoding.ASCII.GetBytes("0000000000000000"), text ) );
	}

	//!------------------------------
	/*!
		メモリに戻し
	 */
	//!------------------------------
	public static byte[] EncryptEncodeToMemory( byte[] key, byte[] iv, string text )
	{
		return ( EncryptRC564( key, iv, text ) );
	}



	//!------------------------------
	/*!
		デフォルト
	 */
	//!------------------------------
	public string EncryptEncodeFromMemory( byte[] data )
	{
		return ( EncryptEncodeFromMemory( System.Text.Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_0123456789ABCDEF"),
		                       System.Text.Encoding.ASCII.GetBytes("0000000000000000"), data ) );
	}
    //!----------------------------------------------------------------
    /*!
        バイトアレイ文字列と初期化ベクターをバイトアレイに変換して暗号化後Base64に変換
    */
    //!----------------------------------------------------------------
    public static string EncryptEncodeFromMemory(byte[] key, byte[] iv, byte[] data)
    {
        return (Convert.ToBase64String(EncryptRC564(key, iv, data)));
    }



	//!--------------------------------------
	/*!
		デフォルト
	 */
	//!--------------------------------------
	public string DecodeDecrypt( string text )
	{
		return ( DecodeDecrypt( System.Text.Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_0123456789ABCDEF"),
		                       System.Text.Encoding.ASCII.GetBytes("0000000000000000"), text ) );

	}

	//!--------------------------------------
	/*!
		デフォルト
	 */
	//!--------------------------------------
	public byte[] DecodeDecryptToMemory( string text )
	{
		return ( DecodeDecryptToMemory( System.Text.Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_0123456789ABCDEF"),
		                       System.Text.Encoding.ASCII.GetBytes("0000000000000000"), text ) );
		
	}


	//!--------------------------------------
	/*!
		デフォルト
	 */
	//!--------------------------------------
	public string DecodeDecryptFromMemory( byte[] data )
	{
		return ( DecodeDecryptFromMemory( System.Text.Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_0123456789ABCDEF"),
		                       System.Text.Encoding.ASCII.GetBytes("0000000000000000"), data ) );
		
	}
	
	
	//!---------------------------------------------------
	/*!
		Base64を中間して復号化.
	 */
	//!---------------------------------------------------
	public static string DecodeDecrypt( byte[] key, byte[] iv, string text )
	{
		// Convert.FromBase64String throws FormatException when the text is not valid Base64.
		return( DecryptRC564( key, iv, Convert.FromBase64String( text )) );
	}

	//!---------------------------------------------------
	/*!
		Base64を中間して復号化.
	 */
	//!---------------------------------------------------
	public static byte[] DecodeDecryptToMemory( byte[] key, byte[] iv, string text )
	{
		return( DecryptRC564ToMemory( key, iv, Convert.FromBase64String( text )) );
	}


	
	//!--------------------------------------------------------------------------
	/*!
		直でメモリから取得.
	 */
	//!--------------------------------------------------------------------------
	public static string DecodeDecryptFromMemory( byte[] key, byte[] iv, byte[] data )
	{
		// Skips the Base64 step and expects raw ciphertext bytes, decoding the result as UTF-8
		// text.
		return( DecryptRC564( key, iv, data ) );
	}
}
