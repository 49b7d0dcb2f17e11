/// <summary>
/// Hero states; REST and SET are ordered opposite to HeroBaseMenuType, so casting between them
/// swaps those two.
/// </summary>
public enum HeroStatusType
{
    WAIT,
    REST,
    SET,
    LOCK
}
