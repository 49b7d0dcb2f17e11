using System.Collections.Generic;

/// <summary>
/// The items (rental heroes and magics) taken into a recovery battle, in the order added; the
/// index is the recovery menu's icon index.
/// </summary>
public class RecoveryItemManager
{
	private List<RecoveryItemInfo>	m_pItemList;

	public void Initialize()
	{
		m_pItemList = new List<RecoveryItemInfo>();
	}

	public void AddItem(RecoveryItemInfo pInfo)
	{
		m_pItemList.Add(pInfo);
	}

	public int GetRecoveryItemNum()
	{
		return m_pItemList.Count;
	}

	public RecoveryItemInfo GetRecoveryItem(int index)
	{
		if(index < 0 || m_pItemList.Count <= index)
		{
			return null;
		}
		return m_pItemList[index];
	}

	/// <summary>
	/// The first magic item of that type.
	/// </summary>
	public RecoveryItemInfo GetRecoveryItem(MagicType eType)
	{
		for(int i = 0; i < m_pItemList.Count; i++)
		{
			if(m_pItemList[i].GetMagicType() == eType)
			{
				return m_pItemList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// The first hero item of that type lent by that user.
	/// </summary>
	public RecoveryItemInfo GetRecoveryItem(string strUserID, CharacterType eType)
	{
		for(int i = 0; i < m_pItemList.Count; i++)
		{
			if(m_pItemList[i].GetUserID() == strUserID && m_pItemList[i].GetHeroType() == eType)
			{
				return m_pItemList[i];
			}
		}
		return null;
	}
}
