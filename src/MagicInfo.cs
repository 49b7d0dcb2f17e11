/// <summary>
/// How many of one magic type the player holds; kept in PlayerSaveData.pMagic.
/// </summary>
public class MagicInfo
{
	public MagicType	m_eMagicType;	// 魔法タイプ
	public int			m_iNum;			// 所持数

	public MagicInfo()
	{
	}

	public void Initialize( MagicType eType, int iNum )
	{
		m_eMagicType	= eType;
		m_iNum			= iNum;
	}

	public MagicType GetMagicType()
	{
		return m_eMagicType;
	}

	public int GetCapacityNum()
	{
		return m_iNum;
	}

	public void AddCapacityNum( int iVal )
	{
		m_iNum += iVal;
	}

	/// <summary>
	/// The count does not go below 0, as with UnitInfo.
	/// </summary>
	public void SubCapacityNum( int iVal )
	{
		m_iNum -= iVal;
		if( m_iNum < 0 ){
			m_iNum = 0;
		}
	}
}
