/// <summary>
/// Two stamina display sizes: Small is 0 and Big is 1.
/// </summary>
public enum StaminaDispSize
{
	Small = 0,
	Big
}
