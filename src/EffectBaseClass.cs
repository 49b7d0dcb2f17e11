using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One effect made by EffectManager. A one-shot effect (bAutoDestroy) ends by itself after
/// LIFE_FRAME frames; any effect ends when SetForceDestroy(true) is called. The magic that made
/// it gives it its damage and side through InitAttack, SetAddDamage and SetCharacterMode: the
/// rolling's effect rolls along its floor towards the middle of the map, deals its damage once to
/// each character and facility of the other side that it touches, and at the rolling's time ends
/// the magic and itself.
/// </summary>
public class EffectBaseClass : MonoBehaviour
{
	/// <summary>
	/// One second at the fixed 30 frames a second.
	/// </summary>
	public const int		LIFE_FRAME = 30;

	/// <summary>
	/// Distance rolled a frame: a block every twenty frames.
	/// </summary>
	public const float		ROLL_SPEED = 0.3f;

	private EffectType		m_eType;
	private bool			m_bAutoDestroy;
	private bool			m_bForceDestroy;
	private int				m_iFrame;
	private MonoBehaviour	m_pOwner;
	private int				m_iAddDamage;
	private CharacterMode	m_eCharaMode;
	private int				m_iRollLine;		// 転がる段
	private float			m_fRollVector;		// 転がる向き
	private List<ModelBase>	m_pHitList = new List<ModelBase>();	// 当てた相手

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
		m_pHitList.Clear();

		// The floor under the effect, as a character falling there finds it.
		FacilityBlockPos pos = MapManager.Instance.GetFloorPos(GetPosition());
		m_iRollLine		= pos.y;
		m_fRollVector	= pos.x < MapManager.Instance.GetWorldBlockWidthNum() / 2 ? 1f : -1f;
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
		RollingClass pRolling = m_pOwner as RollingClass;
		if(pRolling != null)
		{
			if(pRolling.GetExFrame() <= m_iFrame)
			{
				pRolling.MagicDestroy();
				return true;
			}
			_UpdateRolling();
		}
		return m_bForceDestroy;
	}

	/// <summary>
	/// Rolls on and hits what stands on its floor in the column it has reached.
	/// </summary>
	private void _UpdateRolling()
	{
		MapManager pMapMng = MapManager.Instance;
		Vector3 vPos = GetPosition();
		vPos.x += ROLL_SPEED * m_fRollVector;
		SetPosition(vPos);
		FacilityBlockPos pos;
		if(!pMapMng.GetWorldPos2BlockPoint(vPos, false, new Vector3(0f, 0f, 0f), out pos))
		{
			return;
		}

		CharacterManager pCharaMng = CharacterManager.Instance;
		for(int i = 0; i < pCharaMng.GetCharaCount(CharacterType.All); i++)
		{
			CharaBaseClass pChara = pCharaMng.GetChara(CharacterType.All, i);
			FacilityBlockPos cpos;
			pChara.CulcBlockPos(out cpos);
			if(pChara.GetCharacterMode() != m_eCharaMode && cpos == new FacilityBlockPos(pos.x, m_iRollLine) && !m_pHitList.Contains(pChara))
			{
				m_pHitList.Add(pChara);
				pChara.AddDamage(m_iAddDamage, false, null, false);
			}
		}
		for(int i = 0; i < pMapMng.GetFacilityDataCount(); i++)
		{
			FacilityBaseClass pFacility = pMapMng.GetFacilityData(i);
			FacilityBlockPos fpos = pFacility.GetBlockPos();
			if(pFacility.GetCharacterMode() != m_eCharaMode && !pFacility.IsBlockObject() && fpos.y == m_iRollLine
				&& fpos.x <= pos.x && pos.x < fpos.x + pFacility.GetBlockSize() && !m_pHitList.Contains(pFacility))
			{
				m_pHitList.Add(pFacility);
				pFacility.AddDamage(m_iAddDamage);
			}
		}
	}
}
