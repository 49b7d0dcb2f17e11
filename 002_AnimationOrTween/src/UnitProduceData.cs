using System.Collections.Generic;

/// <summary>
/// An inn's production queue; the head (index 0) is made first and popped when done.
/// Saved with the inn.
/// </summary>
public class UnitProduceData
{
	public List<ProductionUnitInfo>	m_pUnitList = new List<ProductionUnitInfo>();	// 生産キュー

	public int GetProductionUnitNum()
	{
		return m_pUnitList.Count;
	}

	public ProductionUnitInfo GetProductionUnit( int index )
	{
		return m_pUnitList[index];
	}

	/// <summary>
	/// Takes the finished head order off the queue.
	/// </summary>
	public void PopUnitList()
	{
		m_pUnitList.RemoveAt( 0 );
	}

	public void ClearProductionUnitList()
	{
		m_pUnitList.Clear();
	}
}
