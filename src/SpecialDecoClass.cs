/// <summary>
/// 特殊デコレーション.
/// </summary>
public class SpecialDecoClass : FacilityBaseClass
{
	public override bool IsStorageType()
	{
		return true;
	}

	/// <summary>
	/// Asks SpecialDecoManager on each call, keyed by m_eFacilityType; nothing is cached here.
	/// </summary>
	public SpecialDecoType GetSpDecoType()
	{
		return SpecialDecoManager.Instance.GetSpDecoType( m_eFacilityType );
	}
}
