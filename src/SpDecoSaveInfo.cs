/*
 * Pairs a facility type with a count. Initialize or SetNum sets the count, and AddNum raises it by
 * one.
 */
using UnityEngine;

public class SpDecoSaveInfo
{
	//各施設の数保持用
	public FacilityType	m_eType;
	/// <summary>
	/// Public like m_eType, so callers can read or write it directly as well as through the
	/// methods.
	/// </summary>
	public int m_iNum;

	public void Initialize(FacilityType eType,int iNum)
	{
		m_eType = eType;
		m_iNum = iNum;
	}

	//ゲッター類
	public FacilityType GetFacilityType()
	{
		return m_eType;
	}

	public void SetNum(int iNum)
	{
		m_iNum = iNum;
	}

	public void AddNum()
	{
		m_iNum++;
	}

	public int GetNum()
	{
		return m_iNum;
	}
}
