/**
 * スライムタイプ
 */
public enum SlimeType
{
	/// <summary>
	/// Max is 3, the number of slime colours.
	/// </summary>
	Blue = 0,	//!< 青
	Red,		//!< 赤
	Gold,		//!< 金
	Max
}
