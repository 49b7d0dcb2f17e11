using System;

/// <summary>
/// One recipe of the alchemy lab: gold and mana worth a percent of the resource cap turn into
/// resource over a time. Row layout: [0] item ID, [1] lab level, [2] cost (percent),
/// [3] convert time (TimeSpan text), [4] description text ID.
/// </summary>
public class AlchemyLabItem
{
	private string		m_strItemID;	// アイテムID
	private int			m_iLevel;		// 必要レベル
	private int			m_iCost;		// コスト(%)
	private TimeSpan	m_tConvertTime;	// 変換時間
	private string		m_strDesc;		// 説明文(テキストID)

	public void Initialize( string[] data )
	{
		m_strItemID		= data[0];
		m_iLevel		= int.Parse( data[1] );
		m_iCost			= int.Parse( data[2] );
		m_tConvertTime	= TimeSpan.Parse( data[3] );
		m_strDesc		= data[4];
	}

	public string GetItemID()
	{
		return m_strItemID;
	}

	public int GetLevel()
	{
		return m_iLevel;
	}

	public int GetCost()
	{
		return m_iCost;
	}

	public TimeSpan GetConvertTime()
	{
		return m_tConvertTime;
	}

	public string GetDesc()
	{
		return MessageManager.Instance.GetText( m_strDesc );
	}
}
