/// <summary>
/// MAX is 5, the number of correction icons (BattleManager loads the same five).
/// </summary>
public enum CorrectionType
{
	MAX = 5,
}
