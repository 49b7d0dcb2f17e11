/// <summary>
/// One level of a magic type: its power and the three parameters its magic reads
/// (e.g. rolling: seconds, units, unit level).
/// </summary>
public class MagicTypeLevelInfo
{
	private int	m_iPower;	// 威力
	private int	m_iPramA;	// パラメータA
	private int	m_iPramB;	// パラメータB
	private int	m_iPramC;	// パラメータC

	public MagicTypeLevelInfo( int iPower, int iPramA, int iPramB, int iPramC )
	{
		m_iPower	= iPower;
		m_iPramA	= iPramA;
		m_iPramB	= iPramB;
		m_iPramC	= iPramC;
	}

	public int GetPower()
	{
		return m_iPower;
	}

	public int GetPramA()
	{
		return m_iPramA;
	}

	public int GetPramB()
	{
		return m_iPramB;
	}

	public int GetPramC()
	{
		return m_iPramC;
	}
}
