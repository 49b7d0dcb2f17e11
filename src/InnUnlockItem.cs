using System;

/// <summary>
/// The inn level from which a character can be employed.
/// Row layout: [0] CharacterType name, [1] inn level.
/// </summary>
public class InnUnlockItem
{
	private CharacterType	m_eCharaType;	// キャラタイプ
	private int				m_iLevel;		// 解放レベル

	public void Initialize( string[] data )
	{
		m_eCharaType	= (CharacterType)Enum.Parse( typeof(CharacterType), data[0] );
		m_iLevel		= int.Parse( data[1] );
	}

	public CharacterType GetCharacterType()
	{
		return m_eCharaType;
	}

	public bool IsUnlock( int iLevel )
	{
		return m_iLevel <= iLevel;
	}
}
