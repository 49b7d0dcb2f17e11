/// <summary>
/// Why crystals were spent; the editor tags syncs with all four.
/// </summary>
public enum CrystalKind
{
	Buy,
	FacilityShort,
	EtcShort,
	Boost,
}
