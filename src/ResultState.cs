/**********************************************
 * リザルト画面の状態
 **********************************************/
public enum ResultState
{
	/// <summary>
	/// Init is 0, the zero default; Max, value 5, counts the states.
	/// </summary>
	Init = 0
	,Wait00
	,Wait01
	,FriendRequest	//!< フレンド申請
	,RematchDialog	//!< 再戦ダイアログ

	,Max
}
