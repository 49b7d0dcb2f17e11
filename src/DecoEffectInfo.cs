using System;
using System.Collections.Generic;

/// <summary>
/// One row of the decoration effect table: a decoration type and its effect per level.
/// Row layout: [0] FacilityType name, then 3 columns per level: time (TimeSpan text, 0 for
/// none), DecoEffectType names and values, both split by "/".
/// </summary>
public class DecoEffectInfo
{
	private FacilityType			m_eFacilityType;	// 施設タイプ
	private List<DecoEffectItem>	m_pItemList;		// レベル毎の効果

	public void Initialize( string[] data )
	{
		m_eFacilityType	= (FacilityType)Enum.Parse( typeof(FacilityType), data[0] );
		m_pItemList		= new List<DecoEffectItem>();
		for( int i = 1; i + 2 < data.Length; i += 3 ){
			string[] pType	= data[i+1].Split( '/' );
			string[] pValue	= data[i+2].Split( '/' );
			DecoEffectType[] eType	= new DecoEffectType[pType.Length];
			int[] iValue			= new int[pType.Length];
			for( int j = 0; j < pType.Length; j++ ){
				eType[j]	= (DecoEffectType)Enum.Parse( typeof(DecoEffectType), pType[j] );
				iValue[j]	= int.Parse( pValue[j] );
			}
			m_pItemList.Add( new DecoEffectItem( eType, iValue, TimeSpan.Parse( data[i] ) ) );
		}
	}

	public FacilityType GetFacilityType()
	{
		return m_eFacilityType;
	}

	/// <summary>
	/// The effect at a level; null past the last level.
	/// </summary>
	public DecoEffectItem GetLevelItem( int iLevel )
	{
		if( iLevel >= m_pItemList.Count ){
			return null;
		}
		return m_pItemList[iLevel];
	}
}
