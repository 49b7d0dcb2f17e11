/***************************************************************
 * UniWebviewで使用する画面方向
 ***************************************************************/
public enum UniWebViewOrientation {
	/// <summary>
	/// Portrait is 0 and LandScape 1; there is no count or None entry.
	/// </summary>
	Portrait,	//!< 縦固定
	LandScape,	//!< 横固定

}
