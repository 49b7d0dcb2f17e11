using System;

/// <summary>
/// One level of a magic type: its power and the three parameters its magic reads
/// (e.g. rolling: seconds, units, unit level); and, as a unit's level has them, what making one
/// costs and takes and what researching this level costs and takes.
/// </summary>
public class MagicTypeLevelInfo
{
	private int	m_iPower;	// 威力
	private int	m_iPramA;	// パラメータA
	private int	m_iPramB;	// パラメータB
	private int	m_iPramC;	// パラメータC
	private AssetCostKind	m_eCostKind;		// 生産コスト種別
	private int				m_iCostNum;			// 生産コスト
	private TimeSpan		m_tCreateTime;		// 生産時間
	private AssetCostKind	m_eLaboCostKind;	// 研究コスト種別
	private int				m_iLaboCostNum;		// 研究コスト
	private TimeSpan		m_tLaboCreateTime;	// 研究時間

	/// <summary>
	/// The empty row past the last level, of no cost kind.
	/// </summary>
	public MagicTypeLevelInfo()
	{
	}

	/// <summary>
	/// The level's 10 columns of a row, from index i.
	/// </summary>
	public MagicTypeLevelInfo( string[] data, int i ) : this( int.Parse( data[i] ), int.Parse( data[i+1] ), int.Parse( data[i+2] ), int.Parse( data[i+3] ) )
	{
		m_eCostKind			= (AssetCostKind)Enum.Parse( typeof(AssetCostKind), data[i+4] );
		m_iCostNum			= int.Parse( data[i+5] );
		m_tCreateTime		= TimeSpan.Parse( data[i+6] );
		m_eLaboCostKind		= (AssetCostKind)Enum.Parse( typeof(AssetCostKind), data[i+7] );
		m_iLaboCostNum		= int.Parse( data[i+8] );
		m_tLaboCreateTime	= TimeSpan.Parse( data[i+9] );
	}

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

	public AssetCostKind GetCostKind()
	{
		return m_eCostKind;
	}

	public int GetCostNum()
	{
		return m_iCostNum;
	}

	public TimeSpan GetCreateTime()
	{
		return m_tCreateTime;
	}

	public AssetCostKind GetLaboCostKind()
	{
		return m_eLaboCostKind;
	}

	public int GetLaboCostNum()
	{
		return m_iLaboCostNum;
	}

	public TimeSpan GetLaboCreateTime()
	{
		return m_tLaboCreateTime;
	}
}
