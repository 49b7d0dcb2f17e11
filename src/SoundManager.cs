using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps what is playing: the BGM, the looping SEs and the last SE, and the volumes. No sound is
/// heard here.
/// </summary>
public class SoundManager : SingletonMonoBehaviourBase<SoundManager>
{
	private int				m_iBgm = -1;		// 再生中のBGM_LIST (なしは-1)
	private bool			m_bBgmLoop;
	private int				m_iLastSe = -1;		// 最後に鳴らしたSE_LIST
	private List<int>		m_pLoopSeList = new List<int>();
	private float			m_fVolumeBGM = 1.0f;
	private float			m_fVolumeSE = 1.0f;

	/// <summary>
	/// bFade: the BGM fades in (nothing is heard here).
	/// </summary>
	public void PlayBGM( BGM_LIST eBgm, bool bLoop, bool bFade = true )
	{
		PlayBGM( (int)eBgm, bLoop );
	}

	public void PlayBGM( int iBgm, bool bLoop )
	{
		m_iBgm		= iBgm;
		m_bBgmLoop	= bLoop;
	}

	public void StopBGM()
	{
		m_iBgm = -1;
	}

	public void PlaySE( SE_LIST eSe, bool bLoop = false )
	{
		PlaySE( (int)eSe, bLoop );
	}

	public void PlaySE( int iSe, bool bLoop )
	{
		m_iLastSe = iSe;
		if( bLoop && !m_pLoopSeList.Contains( iSe ) )
		{
			m_pLoopSeList.Add( iSe );
		}
	}

	public void StopSE()
	{
		m_pLoopSeList.Clear();
	}

	public void StopSE( SE_LIST eSe )
	{
		m_pLoopSeList.Remove( (int)eSe );
	}

	/// <summary>
	/// Nothing starts a voice, so there is none to stop.
	/// </summary>
	public void StopVoice()
	{
	}

	public void SetVolumeBGM( float fVolume )	{ m_fVolumeBGM = fVolume; }
	public void SetVolumeSE( float fVolume )	{ m_fVolumeSE = fVolume; }
}
