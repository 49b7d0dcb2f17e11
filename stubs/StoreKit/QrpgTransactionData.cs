// Stand-in for the billing plugin's purchase record: the signed purchase data and its signature.
public class QrpgTransactionData
{
	private readonly string m_strPurchaseData;
	private readonly string m_strSignature;

	public QrpgTransactionData(string purchaseData, string signature)
	{
		m_strPurchaseData = purchaseData;
		m_strSignature = signature;
	}

	public string GetPurchaseData() { return m_strPurchaseData; }
	public string GetSignature() { return m_strSignature; }
}
