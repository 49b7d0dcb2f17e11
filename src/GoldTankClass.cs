/// <summary>
/// ゴールドタンク.
/// </summary>
public class GoldTankClass : TankBaseClass
{
	public GoldTankClass()
	{
		m_eAssetKind = AssetCostKind.Gold;
	}
}
