/// <summary>
/// Ranking data kinds numbered from 0; MAX, value 2, counts them.
/// </summary>
public enum RankingDataType
{
	DATA_PER = 0,
	DATA_ALL,
	MAX
}
