/**********************************************
 * リザルトランク
 **********************************************/
public enum ResultRank
{
	/// <summary>
	/// Rank_UP is 0, so a default value means rank up rather than no change; Max is 3.
	/// </summary>
	Rank_UP		//!< ランクアップ
	,Rank_DOWN	//!< ランクダウン
	,Rank_NONE	//!< 変動無し

	,Max
}
