/// <summary>
/// Single-member enum whose only member, Value, carries the constant 10.
/// </summary>
public enum RecoveryFacilityTime
{
	Value = 10
}
