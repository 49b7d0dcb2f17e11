/// <summary>
/// Decoration effect kinds, with None at zero and four others.
/// </summary>
public enum DecoEffectType
{
	None,
	HitPoint,
	AttackPoint,
	ManaProduct,
	GoldProduct,
}
