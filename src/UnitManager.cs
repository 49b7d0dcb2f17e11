using System.Collections.Generic;

/// <summary>
/// ユニット管理: the units taken into the battle. CreateEmployUnitList copies them from the
/// player's save data: each unit type with the number of its employed units that are out of
/// the guard camp, and the heroes and rental heroes with their own count and level. Only units
/// with a count are listed, so the list index is the battle menu's icon index.
/// </summary>
public class UnitManager
{
	private static UnitManager	instance;

	private List<UnitInfo>		m_pEmployUnitList = new List<UnitInfo>();

	public static UnitManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new UnitManager();
			}
			return instance;
		}
	}

	public void CreateEmployUnitList()
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
		m_pEmployUnitList.Clear();

		for(int i = 0; i < pGlobal.GetUnitDataNum(); i++)
		{
			UnitInfo pData = pGlobal.GetUnitData(i);
			CharacterType eType = pData.GetCharacterType();
			int iNum = pData.GetCapacityNum();
			if(!pData.IsRental() && !CharacterManager.Instance.IsHeroType(eType))
			{
				iNum = pGlobal.GetEmploymentUnitCount(eType, false);
			}
			if(iNum <= 0)
			{
				continue;
			}

			UnitInfo pInfo = new UnitInfo();
			pInfo.Initialize(eType, iNum, pData.GetLevel(), pData.IsRental());
			pInfo.SetIndex(m_pEmployUnitList.Count);
			m_pEmployUnitList.Add(pInfo);
		}
	}

	public int GetEmployUnitNum()
	{
		return m_pEmployUnitList.Count;
	}

	public UnitInfo GetEmployUnit(int index)
	{
		if(index < 0 || m_pEmployUnitList.Count <= index)
		{
			return null;
		}
		return m_pEmployUnitList[index];
	}

	/// <summary>
	/// The player's own (not rental) unit of that type.
	/// </summary>
	public UnitInfo GetEmployUnit(CharacterType eType)
	{
		for(int i = 0; i < m_pEmployUnitList.Count; i++)
		{
			if(m_pEmployUnitList[i].GetCharacterType() == eType && !m_pEmployUnitList[i].IsRental())
			{
				return m_pEmployUnitList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// How many units are left to place, all types together.
	/// </summary>
	public int GetEmployAllUnitNum()
	{
		int iNum = 0;
		for(int i = 0; i < m_pEmployUnitList.Count; i++)
		{
			iNum += m_pEmployUnitList[i].GetCapacityNum();
		}
		return iNum;
	}
}
