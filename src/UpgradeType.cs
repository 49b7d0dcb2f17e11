public enum UpgradeType
{
	/// <summary>
	/// Making flag of a facility still being built new; 0 means no work.
	/// </summary>
	New = 1,
}
