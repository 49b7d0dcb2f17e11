/// <summary>
/// Ranking menu kinds numbered from 0; Max, value 4, counts them.
/// </summary>
public enum RankingMenuType
{
	MENU_PER = 0,
	MENU_ALL,

	MENU_FRIEND,
	MENU_RIVAL,

	Max
}
