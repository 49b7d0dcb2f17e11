/// <summary>
/// Broad facility categories, from Home at zero through Other last.
/// </summary>
public enum FacilityAssetKind
{
	Home,
	Resource,
	Gold,
	Attack,
	Trap,
	Facility,
	Product,
	Decoration,
	Obstacle,
	Other,
}
