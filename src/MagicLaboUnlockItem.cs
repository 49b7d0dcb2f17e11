using System;

/// <summary>
/// The magic lab level from which a magic can be made.
/// Row layout: [0] MagicType name, [1] magic lab level.
/// </summary>
public class MagicLaboUnlockItem
{
	private MagicType	m_eMagicType;	// 魔法タイプ
	private int			m_iLevel;		// 解放レベル

	public void Initialize( string[] data )
	{
		m_eMagicType	= (MagicType)Enum.Parse( typeof(MagicType), data[0] );
		m_iLevel		= int.Parse( data[1] );
	}

	public MagicType GetMagicType()
	{
		return m_eMagicType;
	}

	public bool IsUnlock( int iLevel )
	{
		return m_iLevel <= iLevel;
	}
}
