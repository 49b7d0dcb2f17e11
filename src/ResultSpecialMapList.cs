/// <summary>
/// サーバーから特殊マップ一覧を受け取ったときの解析
/// </summary>
public class ResultSpecialMapList : ResultBase
{
	public SpecialMapData	SpecialMapList;		// 特殊マップ一覧
}
