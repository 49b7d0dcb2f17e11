/// <summary>
/// CharaThinkBase casts the index of the priority slot it chose (0 to 4) to this type; Max is 5,
/// past the last slot, and stands for no slot chosen.
/// </summary>
public enum AI_Priority
{
	Max = 5,
}
