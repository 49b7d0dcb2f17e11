using System;

/// <summary>
/// One step of a tutorial, one CSV row of data/Tutorial&lt;name&gt;: the TutorialAction name, its
/// parameter (a TutorialParam name, or a message key, colour or texture name) and the save step.
/// </summary>
public class TutorialContent
{
	private TutorialAction	m_eAction;
	private TutorialParam	m_eParam;
	private string			m_strParam;
	private int				m_iSaveStep;

	public void Initialize( string[] pRow )
	{
		Enum.TryParse( pRow[ 0 ], out m_eAction );
		m_strParam = pRow.Length > 1 ? pRow[ 1 ] : string.Empty;
		if( !Enum.TryParse( m_strParam, out m_eParam ) ) {
			m_eParam = TutorialParam.None;
		}
		if( pRow.Length <= 2 || !int.TryParse( pRow[ 2 ], out m_iSaveStep ) ) {
			m_iSaveStep = 0;
		}
	}

	public TutorialAction GetAction()
	{
		return m_eAction;
	}

	public TutorialParam GetParam()
	{
		return m_eParam;
	}

	public string GetParamString()
	{
		return m_strParam;
	}

	public int GetSaveStep()
	{
		return m_iSaveStep;
	}
}
