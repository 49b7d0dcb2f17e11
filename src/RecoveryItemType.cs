/**
 * 回復アイテムタイプ
 */
public enum RecoveryItemType
{
	/// <summary>
	/// On is 0, so a default value means on; Max is 2.
	/// </summary>
	On = 0	//!< オン
	,Off	//!< オフ
	,Max
}
