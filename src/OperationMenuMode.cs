/**
 * 操作メニューのメニュー状態
 */
public enum OperationMenuMode
{
	/// <summary>
	/// None is the last entry, with value 27; a field left at its zero default holds Default
	/// instead.
	/// </summary>
	Default,
	Create,
	CreateStairs,
	ManaCollection,
	GoldCollection,
	Labo,
	LaboCansel,
	Employ,
	Magic,
	InfoOnly,
	Erase,
	Turn,
	TurnOnly,
	Hero,
	BlockStairs,
	BlockStairsTurn,
	Trap,
	RecyclingTrap,
	RecyclingTrapAll,
	RecyclingTrapSelectBtn,
	RemovalBtn,
	AlchemyBtn,
	CanselAlchemyBtn,
	BoostMana,
	BoostGold,
	BoostInn,
	BoostHero,
	None,
};
