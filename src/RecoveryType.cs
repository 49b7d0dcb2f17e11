/**
 * 回復アイテム
 */
public enum RecoveryType
{
	/// <summary>
	/// Max is 2, the number of recovery kinds.
	/// </summary>
	Magic = 0	//!< 魔法
	,Hero		//!< 英雄

	,Max
}
