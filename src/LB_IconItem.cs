using UnityEngine;

/// <summary>
/// One unit or magic icon of the laboratory menu. An icon that cannot be researched yet is not
/// pushable and grayed: dark while its facility lacks it, thin with the level that unlocks it
/// while the training facility's level is too low.
/// </summary>
public class LB_IconItem : MonoBehaviour
{
	private CharacterType	m_eCharaType = CharacterType.CHR_NONE;
	private MagicType		m_eMagicType = MagicType.None;
	private int				m_iLevel;
	private bool			m_bPush;

	public void Initialize(int index, CharacterType eType, int iLevel)
	{
		_Initialize(index, eType, MagicType.None, iLevel, "design/UI/CharaIcon/" + CharacterManager.Instance.CreateIconFileName(eType, iLevel));
	}

	public void Initialize(int index, MagicType eType, int iLevel)
	{
		_Initialize(index, CharacterType.CHR_NONE, eType, iLevel, "design/UI/MagicIcon/" + MagicManager.Instance.CreateIconFileName(eType, iLevel));
	}

	private void _Initialize(int index, CharacterType eChara, MagicType eMagic, int iLevel, string strIcon)
	{
		m_eCharaType	= eChara;
		m_eMagicType	= eMagic;
		m_iLevel		= iLevel;
		m_bPush			= true;
		UITexture pIcon = transform.FindChild("Icon").GetComponent<UITexture>();
		pIcon.mainTexture	= (Texture)Resources.Load(strIcon, typeof(Texture2D));
		pIcon.color			= Color.white;
		transform.FindChild("Level").GetComponent<UILabel>().text = iLevel.ToString();
		transform.FindChild("UnlockLabel").gameObject.SetActive(false);
	}

	public void SetPush(bool bPush)
	{
		m_bPush = bPush;
	}

	public bool IsPush()
	{
		return m_bPush;
	}

	public void SetDarkGray()
	{
		transform.FindChild("Icon").GetComponent<UITexture>().color = new Color(0.25f, 0.25f, 0.25f);
	}

	/// <summary>
	/// Grays the icon lightly and shows the level that unlocks it.
	/// </summary>
	public void SetThinGray(int iUnlockLevel)
	{
		transform.FindChild("Icon").GetComponent<UITexture>().color = Color.gray;
		GameObject pLabel = transform.FindChild("UnlockLabel").gameObject;
		pLabel.SetActive(true);
		pLabel.GetComponent<UILabel>().text = iUnlockLevel.ToString();
	}

	public GameObject GetInfoBtnObj()
	{
		return transform.FindChild("InfoBtn").gameObject;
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
}
