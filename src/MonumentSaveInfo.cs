/// <summary>
/// Tracks how many of one monument type are held against a cap; AddNum clamps down to the cap, so
/// max 5, count 4, adding 3 gives 5.
/// </summary>
public class MonumentSaveInfo 
{
	public MonumentType m_eType;
	public int m_iNum;
	public int m_iMax;

	public MonumentSaveInfo()
	{
	
	}
	
	public void Initialize(MonumentType eType, int iNum, int iMax)
	{
		m_eType = eType;
		m_iNum = iNum;
		m_iMax = iMax;
	}

	public MonumentType GetMonumentType()
	{
		return m_eType;
	}
	public int GetNum()
	{
		return m_iNum;
	}
	public void AddNum(int iValue)
	{
		m_iNum += iValue;
		if(m_iMax < m_iNum)
		{
			m_iNum = m_iMax;
		}
	}
	public void SetMax(int iValue)
	{
		m_iMax = iValue;
	}
	public int GetMax()
	{
		return m_iMax;
	}
	public bool IsMaxNum()
	{
		return (m_iMax <= m_iNum);
	}

}
