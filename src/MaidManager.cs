using UnityEngine;

/// <summary>
/// A tutorial character: its colour is the child named after the MaidColor, and Play fades it in
/// (forward) or out over the duration.
/// </summary>
public class MaidManager : MonoBehaviour
{
	private UIWidget	m_pWidget;
	private float		m_fDuration = 1.0f;
	private float		m_fTime;
	private bool		m_bForward;
	private bool		m_bPlaying;

	void Awake()
	{
		m_pWidget = GetComponent<UISprite>();
	}

	public void ChangeColor( MaidColor eColor )
	{
		for( MaidColor e = MaidColor.Yellow; e < MaidColor.Max; e++ )
		{
			transform.FindChild( e.ToString() ).gameObject.SetActive( e == eColor );
		}
	}

	public void Play( bool bForward )
	{
		m_bForward	= bForward;
		m_fTime		= 0.0f;
		m_bPlaying	= true;
	}

	public void SetDuration( float fDuration )
	{
		m_fDuration = fDuration;
	}

	public bool IsPlaying()
	{
		return m_bPlaying;
	}

	void Update()
	{
		if( !m_bPlaying )
		{
			return;
		}
		m_fTime += Time.deltaTime;
		float fRate = Mathf.Clamp01( m_fTime / m_fDuration );
		m_pWidget.alpha = m_bForward ? fRate : 1.0f - fRate;
		m_bPlaying = fRate < 1.0f;
	}
}
