/// <summary>
/// NONE is 0, the making flag of a facility with no work under way.
/// </summary>
public enum FacilityWorkConst
{
	NONE,
}
