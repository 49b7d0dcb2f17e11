/***************************************************************
 * Vitaトロフィーの種類
 ***************************************************************/
public enum VitaTrophyType
{
	/// <summary>
	/// BaseLevel is 0; the fourteen trophy kinds take 0 to 13, so Max equals 14.
	/// </summary>
	BaseLevel = 0
	,HeroBaseLevel
	,GetGold
	,GetMana
	,GetResource
	,HeroRank
	,BreakRush
	,SingleMapClear
	,HeroRental
	,BaseBreaker
	,MultiWinCount
	,MultiPerfecrCount
	,RecoveryKing
	,DefenceWinCount

	,Max
}
