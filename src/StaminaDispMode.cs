/// <summary>
/// Stamina display modes numbered from 0; Max, value 3, counts them.
/// </summary>
public enum StaminaDispMode
{
	Fix = 0,
	MyParam,
	Comp,
	Max
}
