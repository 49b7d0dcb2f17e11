using System.Collections.Generic;

/// <summary>
/// サーバーから他プレイヤーのプロフィールを受け取ったときの解析 (profile_data): the player's save data
/// last synced, which holds the name, level, records and base, and the player's rank.
/// </summary>
public class ResultProfileData : ResultBase
{
	public string			pid;			// プレイヤーID
	public int				rank;			// ランキング順位
	public PlayerSaveData	fielddata;		// 相手プレイヤー情報

	/// <summary>
	/// プロフィール取得の通信開始: the player of the ID.
	/// </summary>
	public static ConnectionInfo Connect( string strPID )
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
		Dictionary<string, string> pSend = new Dictionary<string, string>();
		pSend[ "pid" ] = strPID;
		return NetworkManager.Instance.Connect( "profile_data", pGlobal.GetPlayerUID(), pGlobal.GetServerSID(), JsonMapper.ToJson( pSend ), false );
	}
}
