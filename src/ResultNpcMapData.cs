/// <summary>
/// サーバーからNPCマップ情報を受け取ったときの解析. The amounts come as strings, which
/// NpcMapData parses.
/// </summary>
public class ResultNpcMapData : ResultBase
{
	public string			mapid;			// マップID
	public string			mapname;		// マップ名 (Base64)
	public PlayerSaveData	mapdata;		// 相手プレイヤー情報
	public string			mana;			// 獲得マナ
	public string			gold;			// 獲得金貨
	public string			resource;		// 獲得職人資材
	public string			garnestone;		// 獲得魔晶石
}
