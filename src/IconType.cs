/// <summary>
/// Offence and Defence icons; Max, value 2, equals their count.
/// </summary>
public enum IconType
{
    Offence,
    Defence,

    Max,
}
