using UnityEngine;

/// <summary>
/// One icon of the battle menus (units, magics, recovery items): what it places, its count
/// label and whether it is grayed out. A hero icon also keeps the index of the hero it placed,
/// so a second tap can fire that hero's skill.
/// </summary>
public class CharaBtnIconBase : MonoBehaviour
{
	private int				m_iIndex;
	private CharacterType	m_eCharaType = CharacterType.CHR_NONE;
	private MagicType		m_eMagicType = MagicType.None;
	private int				m_iLevel;
	private bool			m_bRental;
	private bool			m_bGray;
	private int				m_iHeroIndex = -1;
	private string			m_strUserID = string.Empty;

	/// <summary>
	/// A unit icon.
	/// </summary>
	public void Initialize(int index, CharacterType eType, int iLevel, bool bRental)
	{
		m_iIndex		= index;
		m_eCharaType	= eType;
		m_eMagicType	= MagicType.None;
		m_iLevel		= iLevel;
		m_bRental		= bRental;
		m_bGray			= false;
		_SetIcon("design/UI/CharaIcon/" + CharacterManager.Instance.CreateIconFileName(eType, iLevel));
	}

	/// <summary>
	/// A magic icon.
	/// </summary>
	public void Initialize(int index, MagicType eType, int iLevel)
	{
		m_iIndex		= index;
		m_eCharaType	= CharacterType.CHR_NONE;
		m_eMagicType	= eType;
		m_iLevel		= iLevel;
		m_bRental		= false;
		m_bGray			= false;
		_SetIcon("design/UI/MagicIcon/" + MagicManager.Instance.CreateIconFileName(eType, iLevel));
	}

	private void _SetIcon(string strPath)
	{
		transform.FindChild("Icon").GetComponent<UITexture>().mainTexture = (Texture)Resources.Load(strPath, typeof(Texture2D));
	}

	/// <summary>
	/// Shows the icon grayed while it cannot be used.
	/// </summary>
	public void Process()
	{
		transform.FindChild("Icon").GetComponent<UITexture>().color = m_bGray ? Color.gray : Color.white;
	}

	public void SetLabel(string strText)
	{
		transform.FindChild("Label").GetComponent<UILabel>().text = strText;
	}

	public void SetLabelActive(bool bActive)
	{
		transform.FindChild("Label").gameObject.SetActive(bActive);
	}

	public void SetGray(bool bGray)
	{
		m_bGray = bGray;
	}

	public bool IsGray()
	{
		return m_bGray;
	}

	public void SetHeroIndex(int index)
	{
		m_iHeroIndex = index;
	}

	public int GetHeroIndex()
	{
		return m_iHeroIndex;
	}

	public int GetIndex()
	{
		return m_iIndex;
	}

	public CharacterType GetCharacterType()
	{
		return m_eCharaType;
	}

	public MagicType GetMagicType()
	{
		return m_eMagicType;
	}

	public int GetLevel()
	{
		return m_iLevel;
	}

	public bool IsRental()
	{
		return m_bRental;
	}

	/// <summary>
	/// The lender of a recovery item's hero; no icon is given one, so it is empty.
	/// </summary>
	public string GetUserID()
	{
		return m_strUserID;
	}
}
