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

	/// <summary>The order at index, or null past the queue's end (an emptied queue has no head).</summary>
	public ProductionUnitInfo GetProductionUnit( int index )
	{
		return index < m_pUnitList.Count ? m_pUnitList[index] : null;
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
