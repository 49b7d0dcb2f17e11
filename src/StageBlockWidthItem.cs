using System;

/// <summary>
/// One row of the stage width table: what removing an obstacle of a level costs.
/// Row layout: [0] AssetCostKind name, [1] cost.
/// </summary>
public class StageBlockWidthItem
{
	private AssetCostKind	m_eCostType;	// コストの種類
	private int				m_iCost;		// コスト

	public void Initialize( string[] data )
	{
		m_eCostType	= (AssetCostKind)Enum.Parse( typeof(AssetCostKind), data[0] );
		m_iCost		= int.Parse( data[1] );
	}

	public AssetCostKind GetCostType()
	{
		return m_eCostType;
	}

	public int GetCost()
	{
		return m_iCost;
	}
}
