using System;

/// <summary>
/// One stack of stored (put away) facilities in PlayerSaveData.pStorageData: facilities of the
/// same type, level, trap use and monument type share a stack and count up in m_iNum.
/// </summary>
public class StorageSaveItem
{
	public FacilityType	m_eFacilityType;	// 施設タイプ
	public int			m_iLevel;			// レベル
	public string		m_sEndEffectTime;	// デコ効果終了日時(DateTime.ToBinary)
	public bool			m_bUse;				// トラップ使用済み
	public MonumentType	m_eMonumentType;	// モニュメントタイプ
	public string		m_sTime;			// 格納日時(ブースト施設はブースト終了日時)
	public int			m_iNum;				// 個数

	public StorageSaveItem()
	{
	}

	public StorageSaveItem( FacilityType eType, int iLevel, DateTime tEndEffectTime, bool bUse, MonumentType eMonumentType, DateTime tTime )
	{
		m_eFacilityType		= eType;
		m_iLevel			= iLevel;
		m_sEndEffectTime	= tEndEffectTime.ToBinary().ToString();
		m_bUse				= bUse;
		m_eMonumentType		= eMonumentType;
		m_sTime				= tTime.ToBinary().ToString();
		m_iNum				= 1;
	}

	public FacilityType GetFacilityType()
	{
		return m_eFacilityType;
	}

	public int GetLevel()
	{
		return m_iLevel;
	}

	public bool IsUse()
	{
		return m_bUse;
	}

	public MonumentType GetMonumentType()
	{
		return m_eMonumentType;
	}

	public DateTime GetEndEffectTime()
	{
		return DateTime.FromBinary( long.Parse( m_sEndEffectTime ) );
	}

	public DateTime GetTime()
	{
		return DateTime.FromBinary( long.Parse( m_sTime ) );
	}

	public int GetNum()
	{
		return m_iNum;
	}

	public void AddNum()
	{
		m_iNum++;
	}

	public void SubNum()
	{
		m_iNum--;
	}
}
