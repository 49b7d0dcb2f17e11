/// <summary>
/// Background music tracks, numbered from 0; the editor passes them to PlayBGM.
/// </summary>
public enum BGM_LIST : int
{
	BATTLE_01 = 0,
	BATTLE_02,
	EDIT_01,
	SELECT_01,
	TITLE,
}
