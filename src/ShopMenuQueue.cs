/// <summary>
/// Enum holding one value, Training, and no other case.
/// </summary>
public enum ShopMenuQueue
{
	Training,
}
