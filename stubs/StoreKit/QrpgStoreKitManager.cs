// Stand-in for the billing plugin: no store is here. It lists the products asked for and answers
// every purchase unpaid, with a billing-unavailable error. Only a test's own call to
// SetPurchaseForTest makes the next purchase of a product go through.
using System.Collections.Generic;

public class QrpgStoreKitManager
{
	/// <summary>What every purchase answers: the store's "billing unavailable" response.</summary>
	private const string UNPAID_ERROR = "Billing is not available; nothing was paid. (response: 3)";

	private static QrpgStoreKitManager s_pInstance;
	private static readonly Dictionary<string, QrpgTransactionData> s_pTestPurchases = new Dictionary<string, QrpgTransactionData>();

	private readonly List<QrpgStoreItem> m_pItemList = new List<QrpgStoreItem>();
	private QrpgTransactionData m_pTransaction;
	private bool m_bError;
	private string m_strError = string.Empty;

	public static QrpgStoreKitManager Instance
	{
		get
		{
			if (s_pInstance == null) s_pInstance = new QrpgStoreKitManager();
			return s_pInstance;
		}
	}

	/// <summary>For tests only: the next purchase of productID goes through with this record.</summary>
	public static void SetPurchaseForTest(string productID, string purchaseData, string signature)
	{
		s_pTestPurchases[productID] = new QrpgTransactionData(purchaseData, signature);
	}

	/// <summary>Clears the error and the last purchase.</summary>
	public void Initialize()
	{
		m_bError = false;
		m_strError = string.Empty;
		m_pTransaction = null;
	}

	/// <summary>Lists the products asked for, at once.</summary>
	public void ListupProductData(string[] productIDList)
	{
		Initialize();
		m_pItemList.Clear();
		foreach (string id in productIDList) m_pItemList.Add(new QrpgStoreItem(id));
	}

	public bool IsProcessDownloadingStoreItemList() { return false; }
	public List<QrpgStoreItem> GetStoreItemList() { return m_pItemList; }

	public void PurchaseProduct(string productID)
	{
		Initialize();
		if (s_pTestPurchases.TryGetValue(productID, out m_pTransaction))
		{
			s_pTestPurchases.Remove(productID);
			return;
		}
		m_bError = true;
		m_strError = UNPAID_ERROR;
	}

	public bool IsProcessPurchaseProduct() { return false; }

	/// <summary>Consumes the purchase just made; with none, the answer is the unpaid error.</summary>
	public void ConsumeProduct(string productID)
	{
		if (m_pTransaction != null) return;
		m_bError = true;
		m_strError = UNPAID_ERROR;
	}

	public bool IsConsumePurchaseProduct() { return false; }
	public bool GetError() { return m_bError; }
	public string GetErrorString() { return m_strError; }
	public QrpgTransactionData GetTransactionData() { return m_pTransaction; }
}
