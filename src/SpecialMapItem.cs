/// <summary>
/// One stage of a special event map as the server sends it.
/// </summary>
public class SpecialMapItem
{
	public string	StageId;		// マップID
	public string	StageName;		// ステージ名
	public int		iStageOpenFlg;	// 公開フラグ
	public int		iStageStamina;	// 消費スタミナ
}
