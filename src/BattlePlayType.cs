/// <summary>
/// How a battle is played; multiplayer sets Multiplaye, spelled as it stands.
/// </summary>
public enum BattlePlayType
{
	Multiplaye,
	Singleplay,
	MyMap,
	Replay,
	Recovery,
}
