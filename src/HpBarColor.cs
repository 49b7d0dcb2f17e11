/// <summary>
/// Three HP bar colours, with Green as the zero default value.
/// </summary>
public enum HpBarColor
{
    Green,
    Blue,
    Red
}
