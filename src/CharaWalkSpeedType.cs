/// <summary>
/// Five walk speed steps, from VerySlow at zero to VeryFast.
/// </summary>
public enum CharaWalkSpeedType
{
	VerySlow,
	Slow,
	Normal,
	Fast,
	VeryFast,
}
