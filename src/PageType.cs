/// <summary>
/// Names page kinds; Max, value 2, counts the entries before it.
/// </summary>
public enum PageType
{
	MyPage	//!< マイページ
	,UserPage
	,Max
}
