/// <summary>
/// マナポンプ.
/// </summary>
public class ManaPompClass : PompBaseClass
{
	/// <summary>
	/// Sets the asset kind for the base class; adding and collecting go through its shared
	/// _AddValue and _Collect.
	/// </summary>
	public ManaPompClass()
	{
		m_eAssetKind = AssetCostKind.Mana;
	}

	public void AddManaValue( int iValue )
	{
		_AddValue( iValue );
	}

	public NumberInfo GetManaValue()
	{
		return m_pValue;
	}

	/// <summary>
	/// マナ回収.
	/// </summary>
	public void GetMana()
	{
		_Collect();
	}
}
