/// <summary>
/// Enum holding one value, BATTLE_POWER, and no other case.
/// </summary>
public enum TutorialStep
{
	BATTLE_POWER,
}
