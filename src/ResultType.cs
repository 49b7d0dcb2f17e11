public enum ResultType
{
	/// <summary>
	/// The battle log reads 2 as a loss; a result left at 0 (a perfect win) counts as a win.
	/// </summary>
	Win = 1,
	Lose,
}
