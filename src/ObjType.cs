public enum ObjType
{
	/// <summary>
	/// None is 0, so a default-initialised field reads as no object.
	/// </summary>
	None				//!< なし
	,Facility			//!< 設備
	,Character			//!< キャラクター

}
