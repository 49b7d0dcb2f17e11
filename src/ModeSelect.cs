/// <summary>
/// Mode choice with None at zero, then Defiense and Offense.
/// </summary>
public enum ModeSelect
{
    None,
    Defiense,
    Offense,
}
