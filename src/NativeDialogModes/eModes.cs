namespace NativeDialogModes
{
	/// <summary>
	/// Ios の WebViewModeのモードに対応
	/// </summary>
	public enum eModes
	{
		///<summary>
		///  WebView モードを示す数値
		///</summary>
		WEBVIEW_DIALOG_MODE = 0, 	
		///<summary>
		///  Facebook/Twitter/Web などのアプリ間共有のShareダイアログモードを示す数値
		///</summary>
		FAST_APP_SWITCH_SHARE_DIALOG = 1 		
	}
}
