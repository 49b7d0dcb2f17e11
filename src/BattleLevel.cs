/// <summary>
/// Battle difficulty levels; the editor's multiplayer path always sets Normal.
/// </summary>
public enum BattleLevel
{
	Easy,
	Normal,
}
