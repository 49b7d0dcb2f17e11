using UnityEngine;

/// <summary>
/// 端末情報. exFilePath is the app's external files folder, which is Application.persistentDataPath.
/// </summary>
public class AndroidDeviceInfo : SingletonMonoBehaviourBase<AndroidDeviceInfo>
{
	public string exFilePath;

	void Awake()
	{
		exFilePath = Application.persistentDataPath;
	}
}
