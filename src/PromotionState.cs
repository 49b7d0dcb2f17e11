/// <summary>
/// Purchase flow states, with separate processing and error values for purchase and consume.
/// </summary>
public enum PromotionState
{
	None
	,QueryInventory

	,PurchaseProc
	,PurchaseError

	,ConsumeProc
	,ConsumeError

	,SendReceipt

	,PurchaseSuccess
}
