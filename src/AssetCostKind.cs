/// <summary>
/// The real kinds are 1 to 4 in the fixed currency order (Gold, Mana, Resource, Crystal); the cost
/// icon loops run over the values below 5.
/// </summary>
public enum AssetCostKind
{
	None,
	Gold,
	Mana,
	Resource,
	Crystal,
	Max,
}
