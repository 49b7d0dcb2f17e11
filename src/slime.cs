/// <summary>
/// スライム: a slime walking about the map editor, which the player taps to collect. A waiting
/// slime (InitSlimeWaitFlag) lands and then stays where it is.
/// </summary>
public class slime : CharaBaseClass
{
	public SlimeRetentionInfo	RentInfo;

	private SlimeType			m_eSlimeType;
	private bool				m_bWait;

	public void InitSlime()
	{
		m_bWait = false;
	}

	public void InitSlimeWaitFlag()
	{
		m_bWait = true;
	}

	public void SetSlimeType(SlimeType eType)
	{
		m_eSlimeType = eType;
	}

	public SlimeType GetSlimeType()
	{
		return m_eSlimeType;
	}

	public override void Process()
	{
		if(m_bWait && !m_bFly)
		{
			return;
		}
		base.Process();
	}
}
