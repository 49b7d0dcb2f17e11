/// <summary>
/// Things a crystal purchase can be spent on, numbered from zero.
/// </summary>
public enum CrystalBuyTarget
{
	Maid,
	FriendBox,
	StorageBox,
	Shield,
	Gold,
	Mana,
	Resource,
}
