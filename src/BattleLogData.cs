/// <summary>
/// One battle in the battle log list, as the server sends it; values stay strings as received,
/// except recoverycost. name holds Base64 text, unitdata a JSON list of SendUnitInfo.
/// </summary>
public class BattleLogData
{
	public string	replayseq;		// リプレイID
	public string	vspid;			// 対戦相手のユーザーID
	public string	name;			// 対戦相手の名前
	public string	lv;				// 対戦相手のレベル
	public string	deffpoint;		// 防衛ポイント
	public string	battledate;		// 対戦日時
	public string	result;			// 勝敗
	public string	point;			// 獲得ポイント
	public string	percent;		// 破壊率
	public string	gold;			// ゴールド
	public string	mana;			// マナ
	public string	resource;		// ブレイブコイズ
	public string	recoveryflg;	// 復興可能フラグ
	public int		recoverycost;	// 復興コスト
	public string	rematchflg;		// 復讐フラグ
	public string	unitdata;		// 使用ユニット
}
