using UnityEngine;

/// <summary>
/// キャラクター基本クラス: a unit, hero or worker on the map. It keeps its type, side (mode and
/// group mask), level, hit points, block and world position, walking direction and gait (sky
/// mode), and each Process carries out its CharaThinkBase plan: wait, walk to the next block,
/// or fall (dropped onto the map, thrown by a typhoon, or left without ground).
/// </summary>
public class CharaBaseClass : ModelBase
{
	/// <summary>
	/// Distance walked a frame, the data's normal walking speed.
	/// </summary>
	public const float			WALK_SPEED = 0.2f;

	/// <summary>
	/// Speed gained a frame while falling, as the typhoon throws with.
	/// </summary>
	public const float			FALL_GRAVITY = 0.18f;

	protected CharacterType		m_eCharaType = CharacterType.CHR_NONE;
	protected CharacterMode		m_eCharaMode;
	protected int				m_iGroupMask;
	protected int				m_iLevel;
	protected int				m_iHitPoint;
	protected bool				m_bDead;
	protected FacilityBlockPos	m_sBlockPos;
	protected Vector3			m_vWalkVector = new Vector3(1f, 0f, 0f);
	protected CharaGaitType		m_eSkyMode;
	protected bool				m_bStairsPriority = true;
	protected CharaThinkBase	m_pThink;
	protected CharaThinkState	m_eThinkState;
	protected FacilityBaseClass	m_pAttackObj;
	protected bool				m_bAllStop;
	protected bool				m_bBreakDownStop;
	protected float				m_fAnimationSpeed = 1f;
	protected int				m_iWaitCount;

	/// <summary>
	/// Frames a hero stays on the field; 0 is no limit.
	/// </summary>
	protected int				m_iActiveTime;
	protected SkillType			m_eSkillType;
	protected bool				m_bHeroSkill;
	protected bool				m_bCorrectionIcon;

	/// <summary>
	/// In the air (falling or thrown) towards m_sFallBlockPos; m_fFlySpeed is downwards.
	/// </summary>
	protected bool				m_bFly;
	protected float			m_fFlySpeed;
	protected float			m_fGravity;
	protected FacilityBlockPos	m_sFallBlockPos;
	protected int				m_iFlyingDamage;

	/// <summary>
	/// The facility being hit (the walk waits meanwhile) and the frames to the next blow.
	/// </summary>
	protected FacilityBaseClass	m_pHitTarget;
	protected int				m_iAttackCount;

	//--------------------------------------------------------
	// 初期化
	//--------------------------------------------------------
	/// <summary>
	/// Sets the type and takes its gait from the character data.
	/// </summary>
	public void Initialize(CharacterType eType)
	{
		m_eCharaType = eType;
		CharaInfo pInfo = CharacterManager.Instance.GetCharaInfo(eType);
		m_eSkyMode = pInfo != null ? pInfo.GetSkyMode() : CharaGaitType.Normal;
	}

	/// <summary>
	/// Battle start: full hit points for the level, the hero's time on the field, the attack plan
	/// (any facility first, then any character; the other slots empty) and a place in the hit
	/// checks.
	/// </summary>
	public void InitBattleMode()
	{
		CharacterManager pCharaMng = CharacterManager.Instance;
		CharaLevelInfo pLevelInfo = pCharaMng.GetCharaLevelInfo(m_eCharaType);
		if(pLevelInfo != null && 0 < pLevelInfo.GetItemNum())
		{
			m_iHitPoint = pLevelInfo.GetItem(Mathf.Min(m_iLevel, pLevelInfo.GetItemNum() - 1)).GetHP();
		}
		m_bDead = false;

		m_iActiveTime = 0;
		HeroLevelDataInfo pHeroInfo = pCharaMng.GetHeroLevelInfo(m_eCharaType);
		if(pHeroInfo != null && 0 < pHeroInfo.GetHeroNum())
		{
			m_iActiveTime = pHeroInfo.GetHeroLevelItem(Mathf.Min(m_iLevel, pHeroInfo.GetHeroNum() - 1)).GetActiveTime();
		}

		int[] iAiParamF = { (int)FacilityTypeForCheck.Full, (int)FacilityTypeForCheck.AllCharacter, (int)FacilityTypeForCheck.AllCharacter, (int)FacilityTypeForCheck.AllCharacter, (int)FacilityTypeForCheck.AllCharacter };
		int[] iAiParamC = { (int)CharacterType.CHR_NONE, (int)CharacterType.All, (int)CharacterType.CHR_NONE, (int)CharacterType.CHR_NONE, (int)CharacterType.CHR_NONE };
		_InitThink(iAiParamF, iAiParamC);

		CollisionManager.Instance.AddCollision(this);
	}

	/// <summary>
	/// Map editor: no targets (a character slot without a type is empty), so the plan is a
	/// random walk, or a worker's job.
	/// </summary>
	public void InitMapEditMode()
	{
		int[] iAiParamF = { (int)FacilityTypeForCheck.AllCharacter, (int)FacilityTypeForCheck.AllCharacter, (int)FacilityTypeForCheck.AllCharacter, (int)FacilityTypeForCheck.AllCharacter, (int)FacilityTypeForCheck.AllCharacter };
		int[] iAiParamC = { (int)CharacterType.CHR_NONE, (int)CharacterType.CHR_NONE, (int)CharacterType.CHR_NONE, (int)CharacterType.CHR_NONE, (int)CharacterType.CHR_NONE };
		_InitThink(iAiParamF, iAiParamC);
	}

	private void _InitThink(int[] iAiParamF, int[] iAiParamC)
	{
		m_pThink = GetComponent<CharaThinkBase>();
		m_pThink.InitThinkStatus(this, iAiParamF, iAiParamC);
		m_eThinkState = CharaThinkState.Wait;
	}

	/// <summary>
	/// A worker with no job walks about.
	/// </summary>
	public void InitWorkerState()
	{
		InitWorkerState(null);
	}

	/// <summary>
	/// Sends the worker to build at pFacility (null: no job).
	/// </summary>
	public void InitWorkerState(FacilityBaseClass pFacility)
	{
		m_pAttackObj = pFacility;
		m_pThink.InitWorkerMode(pFacility);
	}

	/// <summary>
	/// A worker already at work on pFacility, standing at pos.
	/// </summary>
	public void InitWorkerState(FacilityBaseClass pFacility, FacilityBlockPos pos)
	{
		SetBlockPos(pos);
		SetPosition(MapManager.Instance.GetBlockPoint2WorldPos(pos));
		InitWorkerState(pFacility);
	}

	/// <summary>
	/// Dropped at vPos, the character falls onto the block pos.
	/// </summary>
	public void InitFallState(Vector3 vPos, FacilityBlockPos pos)
	{
		SetPosition(vPos);
		m_sFallBlockPos	= pos;
		m_fFlySpeed		= 0f;
		m_fGravity		= FALL_GRAVITY;
		m_bFly			= true;
		m_eThinkState	= CharaThinkState.Fall;
	}

	/// <summary>
	/// Thrown: starts at fSpeed (negative is upwards) and lands on fallBlock. bAllStop holds the
	/// character in the air until AllStop(false).
	/// </summary>
	public void InitCharaFly(float fSpeed, FacilityBlockPos fallBlock, float fGravity, bool bAllStop)
	{
		m_sFallBlockPos	= fallBlock;
		m_fFlySpeed		= fSpeed;
		m_fGravity		= fGravity;
		m_bFly			= true;
		m_eThinkState	= CharaThinkState.Fall;
		AllStop(bAllStop);
	}

	/// <summary>
	/// The damage taken on landing; bAdd adds to what is already set.
	/// </summary>
	public void SetFlyingDamage(int iDamage, bool bAdd)
	{
		m_iFlyingDamage = bAdd ? m_iFlyingDamage + iDamage : iDamage;
	}

	/// <summary>
	/// The character's colour follows its level (a texture every three levels).
	/// </summary>
	public void ChangeModelColor(int iLevel)
	{
		m_iLevel = iLevel;
		string strPath = "texture/character/" + m_eCharaType.ToString().ToLower() + "_" + ((iLevel / 3) + 1).ToString("d2");
		Texture pTex = CharacterManager.Instance.GetTextureManager().GetTexture(strPath);
		Renderer[] pRenderers = GetComponentsInChildren<Renderer>(true);
		for(int i = 0; i < pRenderers.Length; i++)
		{
			pRenderers[i].material.mainTexture = pTex;
		}
	}

	public void SetDefaultShader()
	{
		Renderer[] pRenderers = GetComponentsInChildren<Renderer>(true);
		for(int i = 0; i < pRenderers.Length; i++)
		{
			pRenderers[i].material.shader = CharacterManager.Instance.GetDefaultShader();
		}
	}

	/// <summary>
	/// A hero takes the skill of its hero data.
	/// </summary>
	public void SetAbilitySkill()
	{
		HeroLevelDataInfo pHeroInfo = CharacterManager.Instance.GetHeroLevelInfo(m_eCharaType);
		m_eSkillType = pHeroInfo != null ? pHeroInfo.GetSkillType() : SkillType.None;
	}

	/// <summary>
	/// No time limit on the field (a recovery battle's characters).
	/// </summary>
	public void CheckActiveTime()
	{
		m_iActiveTime = 0;
	}

	//--------------------------------------------------------
	// 毎フレーム処理
	//--------------------------------------------------------
	public virtual void Process()
	{
		if(m_bDead || m_bAllStop || m_bBreakDownStop)
		{
			return;
		}

		if(0 < m_iActiveTime)
		{
			m_iActiveTime--;
			if(m_iActiveTime == 0)
			{
				m_bDead = true;
				return;
			}
		}

		if(m_pHitTarget != null)
		{
			return;
		}

		if(m_eThinkState == CharaThinkState.Fall)
		{
			_UpdateFall();
		}
		else if(m_pThink != null)
		{
			_UpdateAction();
		}
	}

	private void _UpdateAction()
	{
		_ACTION_VALUE_ av = m_pThink.GetAction();
		switch(av.m_eParam)
		{
		case CharaThinkState.Wait:
			m_iWaitCount++;
			if(av.m_iTime <= m_iWaitCount)
			{
				m_iWaitCount = 0;
				m_pThink.SetNextAction();
			}
			break;

		case CharaThinkState.Fall:
			m_pThink.SetNextAction();
			SetThinkState(CharaThinkState.Fall);
			break;

		default:
			// Walking and the stairs: straight on to the block's position.
			m_eThinkState = av.m_eParam;
			Vector3 vPos = GetPosition();
			Vector3 vTarget = MapManager.Instance.GetBlockPoint2WorldPos(av.m_sPos);
			vTarget.z = vPos.z;
			Vector3 vDiff = vTarget - vPos;
			float fStep = WALK_SPEED;
			if(vDiff.x != 0f)
			{
				m_vWalkVector.x = 0f < vDiff.x ? 1f : -1f;
			}
			if(vDiff.magnitude <= fStep)
			{
				SetPosition(vTarget);
				SetBlockPos(av.m_sPos);
				m_pThink.SetNextAction();
			}
			else
			{
				SetPosition(vPos + vDiff.normalized * fStep);
			}
			break;
		}
	}

	private void _UpdateFall()
	{
		Vector3 vPos = GetPosition();
		Vector3 vTarget = MapManager.Instance.GetBlockPoint2WorldPos(m_sFallBlockPos);

		vPos.y -= m_fFlySpeed;
		m_fFlySpeed += m_fGravity;
		float fStep = WALK_SPEED;
		vPos.x = Mathf.Abs(vTarget.x - vPos.x) <= fStep ? vTarget.x : vPos.x + (vTarget.x < vPos.x ? -fStep : fStep);

		if(0f <= m_fFlySpeed && vPos.y <= vTarget.y)
		{
			// 着地
			vPos.y = vTarget.y;
			SetPosition(vPos);
			SetBlockPos(m_sFallBlockPos);
			m_bFly			= false;
			m_fFlySpeed		= 0f;
			m_eThinkState	= CharaThinkState.Walk;
			if(0 < m_iFlyingDamage)
			{
				AddDamage(m_iFlyingDamage, false, null, false);
				m_iFlyingDamage = 0;
			}
			inuOnAiRenewal();
			return;
		}
		SetPosition(vPos);
	}

	/// <summary>
	/// Fall makes a character on the ground fall to the first block under it; one already in the
	/// air keeps its course.
	/// </summary>
	public void SetThinkState(CharaThinkState eState)
	{
		m_eThinkState = eState;
		if(eState != CharaThinkState.Fall || m_bFly)
		{
			return;
		}

		m_sFallBlockPos	= MapManager.Instance.GetFloorPos(GetPosition());
		m_fFlySpeed		= 0f;
		m_fGravity		= FALL_GRAVITY;
		m_bFly			= true;
	}

	/// <summary>
	/// Hits the facility within reach: the level's attack point once every attack interval
	/// (seconds of 30 frames). Once it falls the AI plans anew.
	/// </summary>
	public void Attack(FacilityBaseClass pTarget)
	{
		m_pHitTarget = pTarget;
		if(pTarget == null || 0 < m_iAttackCount--)
		{
			return;
		}
		CharaLevelInfo pLevelInfo = CharacterManager.Instance.GetCharaLevelInfo(m_eCharaType);
		CharaLevelItem pItem = pLevelInfo.GetItem(Mathf.Min(m_iLevel, pLevelInfo.GetItemNum() - 1));
		m_iAttackCount = (int)(pItem.GetAttackInterval() * 30f) - 1;
		pTarget.AddDamage(pItem.GetAttackPoint());
		if(pTarget.IsDead())
		{
			m_pHitTarget	= null;
			m_iAttackCount	= 0;
			inuOnAiRenewal();
		}
	}

	public void AddDamage(int iDamage, bool bCritical, ModelBase pAttacker, bool bForce)
	{
		if(m_bDead)
		{
			return;
		}
		m_iHitPoint -= iDamage;
		if(m_iHitPoint <= 0)
		{
			m_iHitPoint	= 0;
			m_bDead		= true;
		}
	}

	//--------------------------------------------------------
	// AI
	//--------------------------------------------------------
	/// <summary>
	/// Drops the plan; the next Process makes a new one.
	/// </summary>
	public void inuOnAiRenewal()
	{
		if(m_pThink != null)
		{
			m_pThink.DeleteAction();
		}
	}

	/// <summary>
	/// After the map changed: a walker whose block is gone falls, others re-plan.
	/// </summary>
	public void inuOnAiRenewalToFall()
	{
		if(!IsSkyMode() && !m_bFly && MapManager.Instance.GetBlockPosToBlockType(m_sBlockPos.x, m_sBlockPos.y) == FacilityType.None)
		{
			SetThinkState(CharaThinkState.Fall);
		}
		inuOnAiRenewal();
	}

	/// <summary>
	/// The plan led back to the character's own block: it turns round, so the next walk goes the
	/// other way.
	/// </summary>
	public void WalkCheckThink()
	{
		m_vWalkVector.x = -m_vWalkVector.x;
	}

	public void AllStop(bool bStop)
	{
		m_bAllStop = bStop;
	}

	public void inuOnAllStop()
	{
		AllStop(true);
	}

	public void inuOnResetAllStop()
	{
		AllStop(false);
	}

	public void inuOnBreakDownAllStop()
	{
		m_bBreakDownStop = true;
	}

	public void inuOnResetBreakDownAllStop()
	{
		m_bBreakDownStop = false;
	}

	public void SetAnimationSpeed(float fSpeed)
	{
		m_fAnimationSpeed = fSpeed;
	}

	/// <summary>
	/// Fires the hero's skill; a hero fires it once.
	/// </summary>
	public void _HeroSetSkill()
	{
		m_bHeroSkill = true;
		SkillManager.Instance.ExecSkill(m_eSkillType);
	}

	public bool GetHeroSkillFlag()
	{
		return m_bHeroSkill;
	}

	/// <summary>
	/// アイコンの補正完了: the character's correction icons are set.
	/// </summary>
	public void CorrectionIconSetting()
	{
		m_bCorrectionIcon = true;
	}

	//--------------------------------------------------------
	// 取得・設定
	//--------------------------------------------------------
	public CharacterType GetCharaType()
	{
		return m_eCharaType;
	}

	public CharacterMode GetCharacterMode()
	{
		return m_eCharaMode;
	}

	public void SetCharacterMode(CharacterMode eMode)
	{
		m_eCharaMode = eMode;
	}

	public int GetGroupMask()
	{
		return m_iGroupMask;
	}

	public void SetGroupMask(int iMask)
	{
		m_iGroupMask = iMask;
	}

	public bool IsDead()
	{
		return m_bDead;
	}

	public Vector3 GetPosition()
	{
		return transform.position;
	}

	public void SetPosition(Vector3 vPos)
	{
		transform.position = vPos;
	}

	public FacilityBlockPos GetBlockPos()
	{
		return m_sBlockPos;
	}

	public void SetBlockPos(FacilityBlockPos pos)
	{
		m_sBlockPos = pos;
	}

	/// <summary>
	/// The block (floor) under the current position; UInt16.MaxValue in both when off the map.
	/// </summary>
	public void CulcBlockPos(out FacilityBlockPos pos)
	{
		if(!MapManager.Instance.GetWorldPos2BlockPoint(GetPosition(), false, new Vector3(0f, 0f, 0f), out pos))
		{
			pos = new FacilityBlockPos(System.UInt16.MaxValue, System.UInt16.MaxValue);
		}
		else if(0 < pos.y)
		{
			pos.y--;
		}
	}

	/// <summary>
	/// Height of the character above its block.
	/// </summary>
	public float GetOffsetY()
	{
		return GetPosition().y - MapManager.Instance.GetBlockPoint2WorldPos(m_sBlockPos).y;
	}

	public Vector3 GetWalkVector()
	{
		return m_vWalkVector;
	}

	public void SetWalkVector(float fX)
	{
		m_vWalkVector = new Vector3(fX, 0f, 0f);
	}

	public CharaGaitType GetSkyMode()
	{
		return m_eSkyMode;
	}

	/// <summary>
	/// Floats or flies rather than walks.
	/// </summary>
	public bool IsSkyMode()
	{
		return m_eSkyMode != CharaGaitType.Normal;
	}

	/// <summary>
	/// Off the ground: by gait, or falling or thrown.
	/// </summary>
	public bool IsFlying()
	{
		return IsSkyMode() || m_bFly;
	}

	/// <summary>
	/// Heals its own side (the fairy) instead of attacking.
	/// </summary>
	public bool IsRecoveryType()
	{
		return m_eCharaType == CharacterType.PC_FAIRY;
	}

	/// <summary>
	/// Takes the stairs to targets on other floors (the data's default).
	/// </summary>
	public bool IsStairsPriority()
	{
		return m_bStairsPriority;
	}

	/// <summary>
	/// A worker's facility; null without a job.
	/// </summary>
	public FacilityBaseClass GetAttackObj()
	{
		return m_pAttackObj;
	}
}
