using UnityEngine;

/// <summary>
/// One cast magic, made and run by MagicManager. The magic types with a class of their own
/// (RollingClass, TyphoonClass) override InitAttack, Process and SetEffectPosition; a type
/// without one ends on its first Process.
/// </summary>
public class MagicBaseClass : MonoBehaviour
{
	protected MagicType			m_eMagicType;
	protected int				m_iLevel;
	protected CharacterMode		m_eCharaMode;
	protected FacilityBlockPos	m_sBlockPos;
	protected bool				m_bAllEnd;

	/// <summary>
	/// Places the magic at vPos (and on the block there) with its level.
	/// </summary>
	public void Initialize(MagicType eType, Vector3 vPos, int iLevel)
	{
		m_eMagicType	= eType;
		m_iLevel		= iLevel;
		m_bAllEnd		= false;
		SetPosition(vPos);
		MapManager.Instance.GetWorldPos2BlockPoint(vPos, false, new Vector3(0f, 0f, 0f), out m_sBlockPos);
	}

	public virtual void InitAttack(MonoBehaviour obj)
	{
	}

	public virtual void Process()
	{
		m_bAllEnd = true;
	}

	public virtual void SetEffectPosition(Vector3 pos)
	{
	}

	/// <summary>
	/// The step every magic ends its Process with: its effect follows the magic's position.
	/// </summary>
	protected void _Update()
	{
		SetEffectPosition(GetPosition());
	}

	public bool IsEnd()
	{
		return m_bAllEnd;
	}

	public MagicType GetMagicType()
	{
		return m_eMagicType;
	}

	public int GetLevel()
	{
		return m_iLevel;
	}

	public void SetCharacterMode(CharacterMode eMode)
	{
		m_eCharaMode = eMode;
	}

	public Vector3 GetPosition()
	{
		return transform.position;
	}

	public void SetPosition(Vector3 vPos)
	{
		transform.position = vPos;
	}

	public void SetBlockPos(FacilityBlockPos pos)
	{
		m_sBlockPos = pos;
	}

	/// <summary>
	/// The damage the magic adds: the power of its type at its level.
	/// </summary>
	public int GetAddDamage()
	{
		return MagicManager.Instance.GetMagicTypeInfo(m_eMagicType).GetMagicTypeLevelInfo(m_iLevel).GetPower();
	}
}
