/// <summary>
/// Wait is 0, so a new _ACTION_VALUE_ starts as a wait.
/// </summary>
public enum CharaThinkState
{
	Wait,
	Walk,
	StaircaseLeftUp,
	StaircaseRightUp,
	StaircaseLeftDown,
	StaircaseRightDown,
	Fall,
}
