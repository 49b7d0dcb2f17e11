/// <summary>
/// マナタンク.
/// </summary>
public class ManaTankClass : TankBaseClass
{
	public ManaTankClass()
	{
		m_eAssetKind = AssetCostKind.Mana;
	}
}
