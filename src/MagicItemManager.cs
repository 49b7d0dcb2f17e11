using UnityEngine;

/// <summary>
/// One magic of the recovery menu's magic list: its cost, whether it is unlocked and whether
/// the budget allows it (On/Off).
/// </summary>
public class MagicItemManager : MonoBehaviour
{
	private MagicType			m_eMagicType;
	private int					m_iCost;
	private bool				m_bUnlock;
	private RecoveryItemType	m_eItemType = RecoveryItemType.On;

	public void Initilaze(MagicType eType, int iCost, bool bUnlock)
	{
		m_eMagicType	= eType;
		m_iCost			= iCost;
		m_bUnlock		= bUnlock;
		transform.FindChild("Icon").GetComponent<UITexture>().mainTexture =
			(Texture)Resources.Load("design/UI/MagicIcon/" + MagicManager.Instance.CreateIconFileName(eType, MagicManager.Instance.GetMagicLevel(eType)), typeof(Texture2D));
		DispCost();
	}

	public MagicType GetMagicType()
	{
		return m_eMagicType;
	}

	public int GetCost()
	{
		return m_iCost;
	}

	public bool IsUnlock()
	{
		return m_bUnlock;
	}

	public GameObject GetInfoBtnObj()
	{
		return transform.FindChild("InfoBtn").gameObject;
	}

	public void SetItemType(RecoveryItemType eType)
	{
		m_eItemType = eType;
	}

	public RecoveryItemType GetItemType()
	{
		return m_eItemType;
	}

	/// <summary>
	/// Shows the cost, grayed while the magic cannot be taken.
	/// </summary>
	public void DispCost()
	{
		UILabel pLabel = transform.FindChild("Cost").GetComponent<UILabel>();
		pLabel.text		= m_iCost.ToString();
		pLabel.color	= m_eItemType == RecoveryItemType.On ? Color.white : Color.gray;
	}
}
