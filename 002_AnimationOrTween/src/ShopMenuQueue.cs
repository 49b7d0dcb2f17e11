public enum ShopMenuQueue
{
	Training,
}
