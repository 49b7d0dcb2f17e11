/// <summary>
/// One employed unit: its character type and whether it waits in the guard camp.
/// Kept in PlayerSaveData.pEmployUnit.
/// </summary>
public class EmploymentUnitInfo
{
	public CharacterType	m_eCharaType;	// キャラタイプ
	public bool				m_bCamp;		// 駐屯中

	public EmploymentUnitInfo()
	{
	}

	public void Initalize( CharacterType eType )
	{
		m_eCharaType	= eType;
		m_bCamp			= false;
	}

	public CharacterType GetCharacterType()
	{
		return m_eCharaType;
	}

	public bool IsCamp()
	{
		return m_bCamp;
	}

	public void SetCamp( bool bCamp )
	{
		m_bCamp = bCamp;
	}
}
