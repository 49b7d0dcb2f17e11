// Stand-in for the billing plugin's product: no store answers here, so a product has its ID and
// no description or price.
public class QrpgStoreItem
{
	private readonly string m_strProductID;

	public QrpgStoreItem(string productID) { m_strProductID = productID; }

	public string GetProductID() { return m_strProductID; }
	public string GetDescription() { return string.Empty; }
	public string GetPrice() { return string.Empty; }
	public float GetPriceNum() { return 0f; }
}
