using System.Collections.Generic;

/// <summary>
/// 魔法研究所. Its production menu works on the player's magic list.
/// </summary>
public class MagicLaboClass : FacilityBaseClass
{
	public override OperationMenuMode GetOperationMenuMode()
	{
		return OperationMenuMode.Magic;
	}

	public List<MagicInfo> GetMagicEmployData()
	{
		return GlobalVariable.Instance.GetMagicInfoList();
	}
}
