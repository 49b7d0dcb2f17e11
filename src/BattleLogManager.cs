using System.Collections.Generic;

/// <summary>
/// バトルログ管理: the replay log of a battle, one BattleLogInfo for each icon used (a unit or
/// magic placed, a hero skill fired) and one end marker (index 65535) at the last frame. It is
/// sent to the server as JSON and read back from it to replay the battle. The seed and the map
/// (block table, facilities) travel beside the log, so the log keeps only the frames.
/// </summary>
public class BattleLogManager
{
	/// <summary>
	/// The icon index of the end marker.
	/// </summary>
	public const int			END_INDEX = 65535;

	private static BattleLogManager	instance;

	private List<BattleLogInfo>	m_pLogList = new List<BattleLogInfo>();

	public static BattleLogManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new BattleLogManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// Starts an empty log for a new battle.
	/// </summary>
	public void Initialize(int iSeed, int[,] pBlockTable, List<FacilitySaveItem> pFacilityList)
	{
		m_pLogList = new List<BattleLogInfo>();
	}

	/// <summary>
	/// Reads a recorded log (GetBattleLogJsonString's text) to replay it.
	/// </summary>
	public void Initialize(int iSeed, string strLog)
	{
		m_pLogList = new List<BattleLogInfo>();
		if(!string.IsNullOrEmpty(strLog))
		{
			m_pLogList = JsonMapper.ToObject<List<BattleLogInfo>>(strLog);
		}
	}

	public void AddFrame(int iFrame, int iX, int iY, int iIndex, bool bSkill)
	{
		m_pLogList.Add(new BattleLogInfo(iFrame, iX, iY, iIndex, bSkill));
	}

	/// <summary>
	/// The entry recorded at that frame; false when none was.
	/// </summary>
	public bool GetBattleLog(int iFrame, out BattleLogInfo pInfo)
	{
		for(int i = 0; i < m_pLogList.Count; i++)
		{
			if(m_pLogList[i].m_iFrame == iFrame)
			{
				pInfo = m_pLogList[i];
				return true;
			}
		}
		pInfo = null;
		return false;
	}

	public string GetBattleLogJsonString()
	{
		return JsonMapper.ToJson(m_pLogList);
	}

	/// <summary>
	/// The battle time of a replay: up to the frame the battle ended at (the end marker's, else the
	/// last entry's) and that frame's own update, which the battle timer runs out before when the
	/// time is the frame itself.
	/// </summary>
	public int GetEndTime()
	{
		int iFrame = 0;
		for(int i = 0; i < m_pLogList.Count; i++)
		{
			iFrame = m_pLogList[i].m_iFrame;
			if(m_pLogList[i].GetIndex() == END_INDEX)
			{
				break;
			}
		}
		return iFrame + 1;
	}
}
