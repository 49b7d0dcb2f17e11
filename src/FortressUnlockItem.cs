using System;

/// <summary>
/// How many of one facility type may be built at each fortress level.
/// Row layout: [0] FacilityType name, then the count for fortress level 0, 1, 2…
/// </summary>
public class FortressUnlockItem
{
	private FacilityType	m_eFacilityType;	// 施設タイプ
	private int[]			m_iUnlockNum;		// 拠点レベル毎の設置可能数

	public void Initialize( string[] data )
	{
		m_eFacilityType	= (FacilityType)Enum.Parse( typeof(FacilityType), data[0] );
		m_iUnlockNum	= new int[data.Length - 1];
		for( int i = 0; i < m_iUnlockNum.Length; i++ ){
			m_iUnlockNum[i] = int.Parse( data[i+1] );
		}
	}

	public FacilityType GetFacilityType()
	{
		return m_eFacilityType;
	}

	public int GetUnlockNum( int iFortressLevel )
	{
		return m_iUnlockNum[iFortressLevel];
	}
}
