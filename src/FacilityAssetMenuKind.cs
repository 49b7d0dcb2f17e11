/// <summary>
/// Shop menu tabs; the editor maps six ShopMenuItem choices onto Treasure through Shield.
/// </summary>
public enum FacilityAssetMenuKind
{
	Treasure,
	Factory,
	Decoration,
	Offense,
	Defense,
	Shield,
	Crystal,
	Alchemy,
}
