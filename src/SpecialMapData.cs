using System.Collections.Generic;

/// <summary>
/// The stages of a special event map as the server sends them; iStartIndex is the first stage's
/// slot in the NPC table.
/// </summary>
public class SpecialMapData
{
	public int					iStageNum;		// ステージ数
	public int					iStartIndex;	// NPCテーブルの開始番号
	public List<SpecialMapItem>	StageList;		// ステージ一覧
}
