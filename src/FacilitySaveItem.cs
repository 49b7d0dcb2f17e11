/// <summary>
/// One placed facility in PlayerSaveData.pFactoryData: its block position and its save JSON
/// (the facility's ToJsonString, read with FacilityBaseSaveData).
/// </summary>
public class FacilitySaveItem
{
	public int		m_iX;		// ブロック位置X
	public int		m_iY;		// ブロック位置Y
	public string	m_sData;	// 施設のJSONデータ

	public FacilitySaveItem()
	{
	}

	public FacilitySaveItem( FacilityBlockPos pos, string data )
	{
		m_iX	= pos.x;
		m_iY	= pos.y;
		m_sData	= data;
	}

	public FacilityBlockPos GetBlockPos()
	{
		return new FacilityBlockPos( m_iX, m_iY );
	}

	public string GetData()
	{
		return m_sData;
	}
}
