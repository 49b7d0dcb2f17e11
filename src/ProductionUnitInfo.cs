using System;

/// <summary>
/// One order in an inn's production queue: how many of a character are still to be made, when
/// the counting last moved on and when the next one is done. Saved with the inn.
/// </summary>
public class ProductionUnitInfo
{
	public CharacterType	m_eCharaType;		// キャラタイプ
	public int				m_iNum;				// 残り生産数
	public string			m_sLastUpdateTime;	// 最終更新日時(DateTime.ToBinary)
	public string			m_sCompleteTime;	// 完成日時(DateTime.ToBinary)
	public MagicType		m_eMagicType;		// 魔法タイプ(魔法研究所のキュー)

	public ProductionUnitInfo()
	{
	}

	public CharacterType GetCharacterType()
	{
		return m_eCharaType;
	}

	public MagicType GetMagicType()
	{
		return m_eMagicType;
	}

	public int GetCapacityNum()
	{
		return m_iNum;
	}

	public void SubCapacityNum( int iVal )
	{
		m_iNum -= iVal;
	}

	public DateTime GetLastUpdateTime()
	{
		return DateTime.FromBinary( long.Parse( m_sLastUpdateTime ) );
	}

	public void SetLastUpdateTime( DateTime tTime )
	{
		m_sLastUpdateTime = tTime.ToBinary().ToString();
	}

	public DateTime GetCompleteTime()
	{
		return DateTime.FromBinary( long.Parse( m_sCompleteTime ) );
	}

	public void SetCompleteTime( DateTime tTime )
	{
		m_sCompleteTime = tTime.ToBinary().ToString();
	}
}
