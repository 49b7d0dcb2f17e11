using System;

/// <summary>
/// The last login reward collected: week, day of the week and when. Kept as JSON in
/// PlayerSaveData.sLastLoginReward; day -1 means none yet, so the next reward is day 0.
/// </summary>
public class LoginRewardInfo
{
	public int		lastWeekIndex;		// 何週目か
	public int		lastDayIndex;		// 何日目か
	public DateTime	lastCollectedTime;	// 貰った日時

	public LoginRewardInfo() : this( 0, -1, DateTime.MinValue )
	{
	}

	public LoginRewardInfo( int weekIndex, int dayIndex, DateTime collectedTime )
	{
		lastWeekIndex		= weekIndex;
		lastDayIndex		= dayIndex;
		lastCollectedTime	= collectedTime;
	}
}
