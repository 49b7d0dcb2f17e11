using UnityEngine;

/// <summary>
/// サーバー接続情報. NetworkManager.Connect fills it and its Download coroutine sets the end,
/// the error and the reply text.
/// </summary>
public class ConnectionInfo
{
	public string	strConnectURL;		// 接続先URL
	public WWW		www;				// 通信
	public bool		bConnectEnd;		// 通信終了
	public bool		bError;				// エラー
	public int		iTime;				// 経過フレーム
	public string	strDownloadText;	// 受信テキスト

	public bool IsEnd()
	{
		return bConnectEnd;
	}

	public bool IsError()
	{
		return bError;
	}

	public string GetDownloadText()
	{
		return strDownloadText;
	}
}
