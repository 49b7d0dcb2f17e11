/// <summary>
/// Monument kinds BattleTime and HeroDown after None at zero; Max is 3.
/// </summary>
public enum MonumentType
{
    None,
    BattleTime,
    HeroDown,
    Max,
}
