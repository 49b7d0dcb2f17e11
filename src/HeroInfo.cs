using System;

/// <summary>
/// One hero of the player (PlayerSaveData.pHero / pPossessHero): its type, the end of its
/// limited period and the end of its wait after a battle. Times are saved as DateTime.ToBinary
/// strings; InitTimeFromData reads the period back after loading.
/// </summary>
public class HeroInfo
{
	public int				m_iIndex;		// データ番号
	public CharacterType	m_eCharaType;	// ヒーロータイプ
	public string			m_sPeriod;		// 期間終了日時
	public string			m_sWaitTime;	// 待機終了日時

	private DateTime		m_tPeriod;		// 期間終了日時

	public HeroInfo()
	{
	}

	public void Initialize( int iIndex, CharacterType eType )
	{
		m_iIndex		= iIndex;
		m_eCharaType	= eType;
		m_sPeriod		= null;
		m_sWaitTime		= null;
		m_tPeriod		= DateTime.MinValue;
	}

	/// <summary>
	/// Reads the saved period into its DateTime; no saved period gives none.
	/// </summary>
	public void InitTimeFromData()
	{
		m_tPeriod = DateTime.MinValue;
		if( !string.IsNullOrEmpty( m_sPeriod ) ){
			m_tPeriod = DateTime.FromBinary( long.Parse( m_sPeriod ) );
		}
	}

	public CharacterType GetCharacterType()
	{
		return m_eCharaType;
	}

	public void SetPeriod( DateTime tTime )
	{
		m_tPeriod	= tTime;
		m_sPeriod	= tTime.ToBinary().ToString();
	}

	public long GetPeriodValue()
	{
		return m_tPeriod.ToBinary();
	}

	/// <summary>
	/// Whether the period is still running by the game's clock.
	/// </summary>
	public bool IsPeriod()
	{
		return GlobalVariable.Instance.GetNowTime() < m_tPeriod;
	}

	/// <summary>
	/// The time left in the period as text; 0 once it has ended.
	/// </summary>
	public string GetRestPeriodTime()
	{
		TimeSpan tRest = m_tPeriod.Subtract( GlobalVariable.Instance.GetNowTime() );
		if( tRest < TimeSpan.Zero ){
			tRest = TimeSpan.Zero;
		}
		return GlobalVariable.Instance.GetTimeStr( tRest );
	}

	public void SetWaitTime( DateTime tTime )
	{
		m_sWaitTime = tTime.ToBinary().ToString();
	}

	/// <summary>
	/// The end of the wait as DateTime.ToBinary text, or null when the hero never waited.
	/// </summary>
	public string GetWaitTime()
	{
		return m_sWaitTime;
	}
}
