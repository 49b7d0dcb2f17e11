using UnityEngine;

/// <summary>
/// One rental hero of the recovery menu's hero list: who lends it, its cost, whether the budget
/// allows it (On/Off) and whether it is already in the set list.
/// </summary>
public class HeroItemManager : MonoBehaviour
{
	private CharacterType		m_eHeroType;
	private int					m_iCost;
	private int					m_iLevel;
	private RecoveryItemType	m_eItemType = RecoveryItemType.On;
	private bool				m_bSet;
	private string				m_strUserID = string.Empty;	// 貸主のユーザーID

	public void Initilaze(string strName, CharacterType eType, int iRank, int iCost, int iLevel, int iBorrowNum, bool bFriend)
	{
		m_eHeroType		= eType;
		m_iCost			= iCost;
		m_iLevel		= iLevel;
		m_bSet			= false;

		transform.FindChild("Name").GetComponent<UILabel>().text = strName;
		transform.FindChild("Level").GetComponent<UILabel>().text = iLevel.ToString();
		transform.FindChild("Rank").GetComponent<UILabel>().text = iRank.ToString();
		transform.FindChild("Cost").GetComponent<UILabel>().text = iCost.ToString();
		transform.FindChild("BorrowNum").GetComponent<UILabel>().text = iBorrowNum.ToString();
		transform.FindChild("Friend").gameObject.SetActive(bFriend);
		transform.FindChild("Icon").GetComponent<UITexture>().mainTexture =
			(Texture)Resources.Load("design/UI/CharaIcon/" + CharacterManager.Instance.CreateIconFileName(eType, iLevel), typeof(Texture2D));
		DistSetWindow(false);
	}

	public CharacterType GetHeroType()
	{
		return m_eHeroType;
	}

	public void SetUserID(string strUserID)
	{
		m_strUserID = strUserID;
	}

	public string GetUserID()
	{
		return m_strUserID;
	}

	public int GetHeroLevel()
	{
		return m_iLevel;
	}

	public int GetCost()
	{
		return m_iCost;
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
	/// The play button shows while the hero can be taken.
	/// </summary>
	public void DispBase()
	{
		transform.FindChild("PlayBtn").gameObject.SetActive(m_eItemType == RecoveryItemType.On);
	}

	/// <summary>
	/// The rank decoration is grayed while the hero cannot be taken.
	/// </summary>
	public void DispColor()
	{
		transform.FindChild("Rank").GetComponent<UILabel>().color = m_eItemType == RecoveryItemType.On ? Color.white : Color.gray;
	}

	/// <summary>
	/// Marks the hero as placed in the set list (or no longer).
	/// </summary>
	public void DistSetWindow(bool bSet)
	{
		m_bSet = bSet;
		transform.FindChild("SetWindow").gameObject.SetActive(bSet);
	}

	public bool IsSet()
	{
		return m_bSet;
	}
}
