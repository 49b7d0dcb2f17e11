public enum FactoryInfoMenuType
{
	Normal,
	Upgrade,
	Upgrading,
	/// <summary>
	/// Infomation is the plain info screen that FactoryInfomationMenuManager shows as Normal.
	/// </summary>
	Infomation = Normal,
}
