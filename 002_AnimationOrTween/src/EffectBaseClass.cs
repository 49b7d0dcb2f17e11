using UnityEngine;

/// <summary>
/// One effect made by EffectManager. A one-shot effect (bAutoDestroy) ends by itself after
/// LIFE_FRAME frames; any effect ends when SetForceDestroy(true) is called. The magic that made
/// it gives it its damage and side through InitAttack, SetAddDamage and SetCharacterMode.
/// </summary>
public class EffectBaseClass : MonoBehaviour
{
	/// <summary>
	/// One second at the fixed 30 frames a second.
	/// </summary>
	public const int		LIFE_FRAME = 30;

	private EffectType		m_eType;
	private bool			m_bAutoDestroy;
	private bool			m_bForceDestroy;
	private int				m_iFrame;
	private MonoBehaviour	m_pOwner;
	private int				m_iAddDamage;
	private CharacterMode	m_eCharaMode;

	public void Initialize(EffectType eType, bool bAutoDestroy)
	{
		m_eType			= eType;
		m_bAutoDestroy	= bAutoDestroy;
		m_bForceDestroy	= false;
		m_iFrame		= 0;
	}

	/// <summary>
	/// The object (a magic) this effect attacks for.
	/// </summary>
	public void InitAttack(MonoBehaviour pOwner)
	{
		m_pOwner = pOwner;
	}

	public void SetAddDamage(int iDamage)
	{
		m_iAddDamage = iDamage;
	}

	public void SetCharacterMode(CharacterMode eMode)
	{
		m_eCharaMode = eMode;
	}

	public void SetForceDestroy(bool bFlag)
	{
		m_bForceDestroy = bFlag;
	}

	public Vector3 GetPosition()
	{
		return transform.position;
	}

	public void SetPosition(Vector3 vPos)
	{
		transform.position = vPos;
	}

	public EffectType GetEffectType()
	{
		return m_eType;
	}

	/// <summary>
	/// Counts one frame; true once the effect has ended and can be released.
	/// </summary>
	public bool UpdateEffect()
	{
		m_iFrame++;
		if(m_bAutoDestroy && LIFE_FRAME <= m_iFrame)
		{
			return true;
		}
		return m_bForceDestroy;
	}
}
