/// <summary>
/// Hero base menus WAIT through INFO, numbered 0 to 3; MAX equals their count, four.
/// </summary>
public enum HeroBaseMenuType
{
    WAIT,
    SET,
    REST,
    INFO,
    MAX
}
