/***************************************************************
 * WebViewの表示スタイル
 ***************************************************************/
public enum WebViewStyle
{
	/// <summary>
	/// Startup is 0, Capture is 1, and Max, value 2, counts them.
	/// </summary>
	Startup = 0
	,Capture

	,Max
}
