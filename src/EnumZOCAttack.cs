public enum EnumZOCAttack
{
	/// <summary>
	/// Not 0, so a marked cell differs from an empty one in the zero-filled table.
	/// </summary>
	ATK_Test = 1,
}
