using UnityEngine;

/// <summary>
/// A debug NPC icon on the title screen: the save data it loads and its NPC number.
/// </summary>
public class NpcListItem : MonoBehaviour
{
	public PlayerSaveData	m_pData;	// セーブデータ(nullならデフォルト)
	public int				m_iIndex;	// NPC番号

	public PlayerSaveData GetData()
	{
		return m_pData;
	}

	public int GetIndex()
	{
		return m_iIndex;
	}
}
