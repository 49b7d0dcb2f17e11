/// <summary>
/// Currency named on a dialog's price button; stamina purchases pass Crystal.
/// </summary>
public enum BtnItemType
{
	Gold,
	Mana,
	Resource,
	Crystal,
}
