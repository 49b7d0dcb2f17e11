using System.Collections;

/// <summary>
/// One character of the character table (data/CharaDataListJson), with its level table
/// (CharaLevelInfo) set by SetLevelInfo.
/// </summary>
public class CharaInfo
{
	private CharacterType	m_eType;		// キャラタイプ
	private string			m_strName;		// 名前(テキストID)
	private CharaGaitType	m_eSkyMode;		// 移動タイプ
	private int				m_iRecastSize;	// 宿泊サイズ
	private CharaLevelInfo	m_pLevelInfo;	// レベル情報

	public CharaInfo( IDictionary dataDict )
	{
		m_eType			= Utility.ParseEnum<CharacterType>( dataDict, "characterType" );
		m_strName		= Utility.ParseString( dataDict, "characterName" );
		m_eSkyMode		= Utility.ParseEnum<CharaGaitType>( dataDict, "moveType" );
		m_iRecastSize	= Utility.ParseInt( dataDict, "recastSize" );
	}

	public void SetLevelInfo( CharaLevelInfo pInfo )
	{
		m_pLevelInfo = pInfo;
	}

	public CharacterType GetCharaType()
	{
		return m_eType;
	}

	public string GetName()
	{
		return MessageManager.Instance.GetText( m_strName );
	}

	public CharaGaitType GetSkyMode()
	{
		return m_eSkyMode;
	}

	public int GetRecastSize()
	{
		return m_iRecastSize;
	}

	public CharaLevelItem GetLevelItem( int iLevel )
	{
		return m_pLevelInfo.GetItem( iLevel );
	}
}
