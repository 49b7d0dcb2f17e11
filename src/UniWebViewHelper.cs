using UnityEngine;

/// <summary>
/// ウェブビュー用のヘルパー
/// </summary>
public class UniWebViewHelper
{
	/// <summary>
	///このメソッドは、使用することはお勧めしません
	/// </summary>
	/// <returns>常に<c>false</c></returns>
	[System.Obsolete("RunningOnRetinaIOS() is deprecated in ver1.7.0. Use ScreenHeight() and ScreenWidth() and set inset based on that instead.", true)]
	public static bool RunningOnRetinaIOS ()
	{
		// Obsolete with error set to true makes any call a compile error, so no compiled caller
		// reaches this return.
		return false;
	}
	
	/// <summary>
	/// スクリーンの高さを取得するための静的
	/// </summary>
	/// <value>スクリーンの高さ</value>
	public static int screenHeight {
		get {
			// Screen values are in pixels and are meant for working out insets.
			return Screen.height;
		}
	}
	
	/// <summary>
	/// スクリーンの幅を取得するための静的
	/// </summary>
	/// <value>スクリーンの幅</value>
	public static int screenWidth {
		get {
			return Screen.width;
		}
	}
}
