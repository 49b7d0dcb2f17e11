/*******************************************************************************
 * プラットフォーム種類定義
 *******************************************************************************/
public enum PlatformType
{
	/// <summary>
	/// None is 0, so an unset platform field reads None, not Android.
	/// </summary>
	None

	,Android
	,Iphone
	,Vita

}
