/// <summary>
/// Monument model kinds after None at zero; Max is 3, one past Vita.
/// </summary>
public enum MonumentModelType
{
    None,
    Mobile,
    Vita,

    Max,
}
