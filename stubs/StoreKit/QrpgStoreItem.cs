// Stand-in for the billing plugin's product: no store answers here, so a product has its ID, no
// description, and the price that the game's own data gives it (FacilityDataList: the product ID in
// its column 11, the price in column 8), as the store would list it in yen.
public class QrpgStoreItem
{
	private readonly string m_strProductID;
	private readonly float m_fPrice;

	public QrpgStoreItem(string productID)
	{
		m_strProductID = productID;
		UnityEngine.TextAsset data = (UnityEngine.TextAsset)UnityEngine.Resources.Load("data/FacilityDataList");
		if (data == null) return;
		foreach (string line in data.text.Split('\n'))
		{
			string[] cells = line.Split(',');
			if (cells.Length > 11 && cells[11] == productID) float.TryParse(cells[8], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out m_fPrice);
		}
	}

	public string GetProductID() { return m_strProductID; }
	public string GetDescription() { return string.Empty; }
	public string GetPrice() { return m_fPrice > 0f ? "¥" + m_fPrice.ToString(System.Globalization.CultureInfo.InvariantCulture) : string.Empty; }
	public float GetPriceNum() { return m_fPrice; }
}
