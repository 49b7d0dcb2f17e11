/// <summary>
/// Two hero info menus: INFOMATION is 0 and UPGRADE is 1.
/// </summary>
public enum HeroInfoMenuType
{
    INFOMATION,
    UPGRADE
}
