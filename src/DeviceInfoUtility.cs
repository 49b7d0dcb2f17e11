using System.IO;
using UnityEngine;

/// <summary>
/// 外部ストレージ情報. The external storage is the folder of Application.persistentDataPath.
/// </summary>
public class DeviceInfoUtility
{
	/// <summary>
	/// 状態: "mounted" when the folder is there, else "removed" (Android's words).
	/// </summary>
	public static string GetExStorageState()
	{
		return Directory.Exists( Application.persistentDataPath ) ? "mounted" : "removed";
	}

	public static string GetExDirPath()
	{
		return Application.persistentDataPath;
	}
}
