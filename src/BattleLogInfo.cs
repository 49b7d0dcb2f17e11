/// <summary>
/// One entry of the replay log: at which frame which icon (unit, magic or skill) was used where.
/// </summary>
public class BattleLogInfo
{
	public int	m_iFrame;	// フレーム
	public int	m_iX;		// 位置X
	public int	m_iY;		// 位置Y
	public int	m_iIndex;	// アイコン番号
	public bool	m_bSkill;	// スキル発動

	public BattleLogInfo()
	{
	}

	public BattleLogInfo( int iFrame, int iX, int iY, int iIndex, bool bSkill )
	{
		m_iFrame	= iFrame;
		m_iX		= iX;
		m_iY		= iY;
		m_iIndex	= iIndex;
		m_bSkill	= bSkill;
	}

	public int GetX()
	{
		return m_iX;
	}

	public int GetY()
	{
		return m_iY;
	}

	public int GetIndex()
	{
		return m_iIndex;
	}

	public bool IsSkill()
	{
		return m_bSkill;
	}
}
