/// <summary>
/// Four languages numbered 0 to 3; Max is 4, and NONE is explicitly -1 so it falls outside that
/// range.
/// </summary>
public enum LanguageType
{
    Japanese,
    English,
    TraditionalChinese,
    Thai,
    Max,
    NONE = -1,
}
