using System.Collections.Generic;

/// <summary>
/// スキル管理: the hero skills running in the battle. A skill started by ExecSkill runs for
/// SKILL_FRAME frames of UpdateSkill; GetExecSkillNum tells how many still run.
/// </summary>
public class SkillManager
{
	/// <summary>
	/// Five seconds at the fixed 30 frames a second.
	/// </summary>
	public const int		SKILL_FRAME = 150;

	private static SkillManager	instance;

	private List<SkillType>	m_pSkillList = new List<SkillType>();
	private List<int>		m_pFrameList = new List<int>();

	public static SkillManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new SkillManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// Stops every skill.
	/// </summary>
	public void Initialize()
	{
		m_pSkillList.Clear();
		m_pFrameList.Clear();
	}

	public void ExecSkill(SkillType eType)
	{
		m_pSkillList.Add(eType);
		m_pFrameList.Add(SKILL_FRAME);
	}

	/// <summary>
	/// One frame of every running skill; a skill whose time is up ends.
	/// </summary>
	public void UpdateSkill()
	{
		for(int i = m_pFrameList.Count - 1; i >= 0; i--)
		{
			m_pFrameList[i]--;
			if(m_pFrameList[i] <= 0)
			{
				m_pSkillList.RemoveAt(i);
				m_pFrameList.RemoveAt(i);
			}
		}
	}

	public int GetExecSkillNum()
	{
		return m_pSkillList.Count;
	}
}
