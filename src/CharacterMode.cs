public enum CharacterMode
{
	Player,
	Enemy,
	Recovery,
	/// <summary>
	/// None indexes CharacterManager's shared bucket of all characters, which is also reached as
	/// CharacterType.CHR_NONE and as the literal 6, so it takes that value.
	/// </summary>
	None = (int)CharacterType.CHR_NONE,
}
