/***********************************************************
 * 体力ダイアログに表示するボタンのタイプ
 ***********************************************************/
public enum StaminaDialogBtnType
{
	/// <summary>
	/// None is 0, CanselBtn 1, One through Three take 2 to 4, and Max is 5.
	/// </summary>
	None = 0	//!< なし
	,CanselBtn	//!< キャンセルボタン

	,One	//!< <<
	,Tow	//!< >>
	,Three	//!< >>>

	,Max
}
