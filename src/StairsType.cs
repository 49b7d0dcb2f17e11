/**
 * 階段タイプ
 */
public enum StairsType {
	/// <summary>
	/// None is 0; the four stair directions follow as 1 through 4.
	/// </summary>
	None = 0,
	LeftUp,
	RightUp,
	LeftDown,
	RightDown
}
