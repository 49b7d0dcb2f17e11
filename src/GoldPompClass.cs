/// <summary>
/// ゴールドポンプ.
/// </summary>
public class GoldPompClass : PompBaseClass
{
	/// <summary>
	/// Sets the asset kind for the base class; adding and collecting go through its shared
	/// _AddValue and _Collect.
	/// </summary>
	public GoldPompClass()
	{
		m_eAssetKind = AssetCostKind.Gold;
	}

	public void AddGoldValue( int iValue )
	{
		_AddValue( iValue );
	}

	public NumberInfo GetGoldValue()
	{
		return m_pValue;
	}

	/// <summary>
	/// ゴールド回収.
	/// </summary>
	public void GetGold()
	{
		_Collect();
	}
}
