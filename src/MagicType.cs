/// <summary>
/// Six magic kinds after None at zero; Max is 7, one past Fever.
/// </summary>
public enum MagicType
{
    None,
    Explosion,
    FreshFlash,
    ClockUp,
    Rolling,
    Typhoon,
    Fever,

    Max,
}
