using System;
using System.Collections.Generic;

/// <summary>
/// One row of the magic table: a magic type, its cost and its levels.
/// Row layout: [0] MagicType name, [1] name text ID, [2] cost, then 10 columns per level
/// (power, A, B, C, making cost kind, cost and time, research cost kind, cost and time, as a
/// unit's level has them); the number of levels is the rank max.
/// </summary>
public class MagicTypeInfo
{
	private MagicType					m_eMagicType;	// 魔法タイプ
	private string						m_strName;		// 名前のテキストID
	private int							m_iCost;		// コスト
	private List<MagicTypeLevelInfo>	m_pLevelList;	// レベル毎の情報

	public void Initialize( string[] data )
	{
		m_eMagicType	= (MagicType)Enum.Parse( typeof(MagicType), data[0] );
		m_strName		= data[1];
		m_iCost			= int.Parse( data[2] );
		m_pLevelList	= new List<MagicTypeLevelInfo>();
		for( int i = 3; i + 9 < data.Length; i += 10 ){
			m_pLevelList.Add( new MagicTypeLevelInfo( data, i ) );
		}
	}

	public MagicType GetMagicType()
	{
		return m_eMagicType;
	}

	public string GetMagicName()
	{
		return MessageManager.Instance.GetText( m_strName );
	}

	public int GetCost()
	{
		return m_iCost;
	}

	public int GetRankMax()
	{
		return m_pLevelList.Count;
	}

	/// <summary>
	/// Past the last level an empty row, of no cost kind, as a unit's level table gives.
	/// </summary>
	public MagicTypeLevelInfo GetMagicTypeLevelInfo( int iLevel )
	{
		return iLevel < m_pLevelList.Count ? m_pLevelList[iLevel] : new MagicTypeLevelInfo();
	}
}
