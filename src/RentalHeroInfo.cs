/// <summary>
/// A hero borrowed from another player for a battle: whose it is, which hero, its level and
/// costs. Sent to the server as a ServerHeroData.
/// </summary>
public class RentalHeroInfo
{
	private string			m_strUserID;	// 貸主のユーザーID
	private CharacterType	m_eCharaType;	// ヒーロータイプ
	private int				m_iLevel;		// レベル
	private int				m_iCost;		// コスト
	private int				m_iCost2;		// コスト2

	public void Initialize( string strUserID, CharacterType eType, int iLevel, int iCost, int iCost2 )
	{
		m_strUserID		= strUserID;
		m_eCharaType	= eType;
		m_iLevel		= iLevel;
		m_iCost			= iCost;
		m_iCost2		= iCost2;
	}

	public string GetUserID()
	{
		return m_strUserID;
	}

	public ServerHeroData CreateServerHeroData()
	{
		ServerHeroData pData = new ServerHeroData();
		pData.pid	= m_strUserID;
		pData.id	= ((int)m_eCharaType).ToString();
		pData.lv	= m_iLevel.ToString();
		pData.cost	= m_iCost.ToString();
		pData.cost2	= m_iCost2.ToString();
		return pData;
	}
}
