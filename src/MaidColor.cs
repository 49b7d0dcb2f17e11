/// <summary>
/// Five colours plus Acquire numbered 0 to 5; Max is 6.
/// </summary>
public enum MaidColor
{
    Yellow,
    Red,
    Blue,
    Green,
    Purple,
    Acquire,
    Max,
}
