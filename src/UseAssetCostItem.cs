/// <summary>
/// A cost the facility menu collected, spent when the placement is done; crystal costs are also
/// sent as a crystal purchase for m_eCrystalBuyTarget.
/// </summary>
public class UseAssetCostItem
{
	public AssetCostKind	CostKind;	// コストの種類
	public int				CostNum;	// コストの量
	private CrystalBuyTarget	m_eCrystalBuyTarget;	// クリスタル購入対象

	public UseAssetCostItem( AssetCostKind eKind, int iNum )
	{
		CostKind	= eKind;
		CostNum		= iNum;
	}

	public CrystalBuyTarget GetCrystalBuyTarget()
	{
		return m_eCrystalBuyTarget;
	}
}
