using UnityEngine;

/// <summary>
/// One slot of the recovery menu's set list: a hero or a magic (SetImage), how many of it, at
/// which level and cost each. An empty slot (Initilaze) holds neither.
/// </summary>
public class ProductItemManager : MonoBehaviour
{
	private CharacterType	m_eHeroType = CharacterType.None;
	private MagicType		m_eMagicType = MagicType.None;
	private int				m_iNum;
	private int				m_iCost;
	private int				m_iLevel;
	private string			m_strUserID = string.Empty;

	/// <summary>
	/// Empties the slot.
	/// </summary>
	public void Initilaze()
	{
		m_eHeroType		= CharacterType.None;
		m_eMagicType	= MagicType.None;
		m_iCost			= 0;
		m_iLevel		= 0;
		m_strUserID		= string.Empty;
		transform.FindChild("Icon").gameObject.SetActive(false);
		transform.FindChild("DelBtn").gameObject.SetActive(false);
		SetNum(0);
	}

	/// <summary>
	/// Puts one hero of that type in the slot.
	/// </summary>
	public void SetImage(CharacterType eType)
	{
		m_eHeroType		= eType;
		m_eMagicType	= MagicType.None;
		_SetIcon("design/UI/CharaIcon/" + CharacterManager.Instance.CreateIconFileName(eType, m_iLevel));
	}

	/// <summary>
	/// Puts one magic of that type in the slot.
	/// </summary>
	public void SetImage(MagicType eType)
	{
		m_eHeroType		= CharacterType.None;
		m_eMagicType	= eType;
		_SetIcon("design/UI/MagicIcon/" + MagicManager.Instance.CreateIconFileName(eType, m_iLevel));
	}

	private void _SetIcon(string strPath)
	{
		GameObject pIcon = transform.FindChild("Icon").gameObject;
		pIcon.SetActive(true);
		pIcon.GetComponent<UITexture>().mainTexture = (Texture)Resources.Load(strPath, typeof(Texture2D));
		transform.FindChild("DelBtn").gameObject.SetActive(true);
		SetNum(1);
	}

	public bool IsSet()
	{
		return m_eHeroType != CharacterType.None || m_eMagicType != MagicType.None;
	}

	public CharacterType GetHeroType()
	{
		return m_eHeroType;
	}

	public MagicType GetMagicType()
	{
		return m_eMagicType;
	}

	public void SetNum(int iNum)
	{
		m_iNum = iNum;
		transform.FindChild("Num").GetComponent<UILabel>().text = iNum > 0 ? iNum.ToString() : string.Empty;
	}

	public void AddNum()
	{
		SetNum(m_iNum + 1);
	}

	public void SubNum()
	{
		SetNum(m_iNum - 1);
	}

	public int GetNum()
	{
		return m_iNum;
	}

	public void SetCost(int iCost)
	{
		m_iCost = iCost;
	}

	public int GetCost()
	{
		return m_iCost;
	}

	public void SetLevel(int iLevel)
	{
		m_iLevel = iLevel;
	}

	public int GetLevel()
	{
		return m_iLevel;
	}

	public GameObject GetDelBtnObj()
	{
		return transform.FindChild("DelBtn").gameObject;
	}

	/// <summary>
	/// The lender of the slot's hero (the pid of the hero list); empty for a magic.
	/// </summary>
	public string GetUserID()
	{
		return m_strUserID;
	}

	public void SetUserID(string strUserID)
	{
		m_strUserID = strUserID;
	}
}
