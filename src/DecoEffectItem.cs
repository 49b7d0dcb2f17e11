using System;

/// <summary>
/// The effect of a decoration at one level: the effect types with their values (in percent) and
/// how long it lasts; a time of 0 means it never runs out.
/// </summary>
public class DecoEffectItem
{
	private DecoEffectType[]	m_eEffectType;	// 効果の種類
	private int[]				m_iValue;		// 効果値(%)
	private TimeSpan			m_tTime;		// 効果時間

	public DecoEffectItem( DecoEffectType[] eEffectType, int[] iValue, TimeSpan tTime )
	{
		m_eEffectType	= eEffectType;
		m_iValue		= iValue;
		m_tTime			= tTime;
	}

	public DecoEffectType[] GetEffectType()
	{
		return m_eEffectType;
	}

	public int[] GetValue()
	{
		return m_iValue;
	}

	public TimeSpan GetTime()
	{
		return m_tTime;
	}

	/// <summary>
	/// Whether the effect runs out after its time.
	/// </summary>
	public bool IsTimeActive()
	{
		return m_tTime.TotalSeconds > 0;
	}
}
