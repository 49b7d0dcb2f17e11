/***************************************
 * リプレイタイプ
 ***************************************/
public enum ReplayType
{
	/// <summary>
	/// Max is 3, counting None as one of the entries.
	/// </summary>
	None	//!< なし
	,Defence	//!< 防衛戦リプレイ
	,Offence	//!< 攻撃戦リプレイ

	,Max
}
