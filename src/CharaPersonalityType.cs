/// <summary>
/// Behaviour kinds a character can have, with None as zero.
/// </summary>
public enum CharaPersonalityType
{
	None,
	SearchAndKill,
	Siege,
	Work,
}
