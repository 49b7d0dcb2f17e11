using System.IO;
using UnityEngine;

/// <summary>
/// キーチェーン保存. With no device keychain, each item is a file named by its key under
/// Application.persistentDataPath.
/// </summary>
public class LocalStorage
{
	/// <summary>
	/// 取得. An item never set reads as an empty string.
	/// </summary>
	public static string GetKeyChainItem( string key )
	{
		string strPath = _GetPath( key );
		return File.Exists( strPath ) ? File.ReadAllText( strPath ) : string.Empty;
	}

	/// <summary>
	/// 保存. service names the keychain's group, which a file does not need.
	/// </summary>
	public static void SetKeyChainItem( string key, string value, string service )
	{
		File.WriteAllText( _GetPath( key ), value );
	}

	private static string _GetPath( string key )
	{
		return Path.Combine( Application.persistentDataPath, "keychain_" + key );
	}
}
