/// <summary>
/// One item of a recovery battle: a rental hero (with its owner's ID) or a magic, with its level,
/// how many are left to place (UseItem takes one) and how many were placed.
/// </summary>
public class RecoveryItemInfo
{
	private string			m_strUserID;	// 貸主のユーザーID
	private CharacterType	m_eHeroType;	// ヒーロータイプ
	private MagicType		m_eMagicType;	// 魔法タイプ
	private int				m_iLevel;		// レベル
	private int				m_iNum;			// 残り数
	private int				m_iUseNum;		// 使用数

	public void Initialize( string strUserID, CharacterType eHeroType, MagicType eMagicType, int iLevel, int iNum )
	{
		m_strUserID		= strUserID;
		m_eHeroType		= eHeroType;
		m_eMagicType	= eMagicType;
		m_iLevel		= iLevel;
		m_iNum			= iNum;
		m_iUseNum		= 0;
	}

	public string GetUserID()
	{
		return m_strUserID;
	}

	public CharacterType GetHeroType()
	{
		return m_eHeroType;
	}

	public MagicType GetMagicType()
	{
		return m_eMagicType;
	}

	public int GetLevel()
	{
		return m_iLevel;
	}

	public int GetCapacityNum()
	{
		return m_iNum;
	}

	/// <summary>
	/// Takes one from the items left to place.
	/// </summary>
	public void UseItem()
	{
		m_iNum--;
	}

	public int GetUseNum()
	{
		return m_iUseNum;
	}

	public void SetUseNum( int iNum )
	{
		m_iUseNum = iNum;
	}
}
