/// <summary>
/// Save data of the decorations: the base fields and the end of the decoration effect.
/// </summary>
public class FacilityDecoSaveData : FacilityBaseSaveData
{
	public string	sEndEffectTime;	// 効果終了日時(DateTime.ToBinary)
}
