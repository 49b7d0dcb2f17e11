using UnityEngine;

/// <summary>
/// The black cover over the screen. A black fade or a transition moves its alpha over frames, and
/// IsFade is true while one runs. A transition covers the screen (TransitionIn), stays covered
/// over a scene change (TransitionWait) and uncovers it at EndTransition (TransitionOut).
/// </summary>
public class FadeManager : SingletonMonoBehaviourBase<FadeManager>
{
	private const float	TRANSITION_TIME = 0.5f;		// トランジションの秒数

	private UISprite	m_pFadeSprite;
	private FadeState	m_eState;
	private float		m_fAlpha;
	private float		m_fTime;					// 実行中のフェードの秒数

	void Awake()
	{
		Initialize();
	}

	/// <summary>
	/// Finds the cover and shows the present alpha on it.
	/// </summary>
	public void Initialize()
	{
		m_pFadeSprite = transform.FindChild( "Fade" ).GetComponent<UISprite>();
		m_pFadeSprite.color = Color.black;
		_Apply();
	}

	/// <summary>
	/// Stops any fade and uncovers the screen.
	/// </summary>
	public void Release()
	{
		m_eState = FadeState.None;
		m_fAlpha = 0.0f;
		_Apply();
	}

	/// <summary>Covers the screen in black over fTime seconds (at once for 0).</summary>
	public void StartBlackFadeOut( float fTime )	{ _Start( FadeState.FadeOut, fTime ); }
	/// <summary>Uncovers the screen from black over fTime seconds (at once for 0).</summary>
	public void StartBlackFadeIn( float fTime )		{ _Start( FadeState.FadeIn, fTime ); }
	public void StartTransitionIn()					{ _Start( FadeState.TransitionIn, TRANSITION_TIME ); }
	public void EndTransition()						{ _Start( FadeState.TransitionOut, TRANSITION_TIME ); }

	/// <summary>
	/// The screen starts covered, waiting for EndTransition.
	/// </summary>
	public void StartTransitionWait()
	{
		m_eState = FadeState.TransitionWait;
		m_fAlpha = 1.0f;
		_Apply();
	}

	public bool IsFade()
	{
		return m_eState != FadeState.None && m_eState != FadeState.TransitionWait;
	}

	public float GetAlphaValue()
	{
		return m_fAlpha;
	}

	public void SetGUIActive( bool bActive )
	{
		m_pFadeSprite.gameObject.SetActive( bActive );
	}

	void Update()
	{
		if( !IsFade() )
		{
			return;
		}
		bool bCover = m_eState == FadeState.FadeOut || m_eState == FadeState.TransitionIn;
		float fStep = m_fTime > 0.0f ? Time.deltaTime / m_fTime : 1.0f;
		m_fAlpha = Mathf.Clamp01( m_fAlpha + ( bCover ? fStep : -fStep ) );
		if( m_fAlpha == ( bCover ? 1.0f : 0.0f ) )
		{
			m_eState = m_eState == FadeState.TransitionIn ? FadeState.TransitionWait : FadeState.None;
		}
		_Apply();
	}

	private void _Start( FadeState eState, float fTime )
	{
		m_eState	= eState;
		m_fTime		= fTime;
		if( fTime <= 0.0f )
		{
			Update();
		}
	}

	private void _Apply()
	{
		m_pFadeSprite.alpha = m_fAlpha;
	}
}
