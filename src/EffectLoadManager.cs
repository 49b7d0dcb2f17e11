/*
 * Preloads effect and UI prefabs so that battles and the map editor can show them without waiting.
 * Three fixed lists (first load, map editor, battle) each start one ResourcesLoadInfo coroutine
 * per path and keep those loaders in m_pLoadList, which IsLoadAsync polls until every loader
 * reports done. Separately, BattleLoadInit gathers into m_HsLoadPath the effect paths needed by
 * the player's sortie units, the equipped magic, and the enemy's camp units and heroes. The
 * ResourcesLoad coroutine then loads that set one path per frame through ResourcesLoadManager.
 * GetEffectPath is the single table that turns an EffectType plus an optional suffix into a
 * Resources path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectLoadManager : MonoBehaviour {

	/// <summary>
	/// Cached by the Instance getter the first time it finds a live component; nothing here ever
	/// clears it.
	/// </summary>
	protected static EffectLoadManager instance;

	/// <summary>
	/// Set once MapEditorEffectLoadInit has started its batch, so later calls return at once for
	/// the rest of this component's life.
	/// </summary>
	private bool					m_bMapEditorEffect;
	/// <summary>
	/// One-shot guard of the same kind for BattleEffectLoadInit.
	/// </summary>
	private bool					m_bBattleEffect;

	/// <summary>
	/// Effect paths collected by BattleLoadInit. Because this is a set, a path requested by several
	/// units or magic types is stored once and later loaded once.
	/// </summary>
	private HashSet<string>			m_HsLoadPath = new HashSet<string>();

	/// <summary>
	/// Loaders of the most recently started fixed batch. Each Init method clears it first, so
	/// IsLoadAsync reports only on that batch, although coroutines from earlier batches keep
	/// running.
	/// </summary>
	private List<ResourcesLoadInfo> m_pLoadList = new List<ResourcesLoadInfo>();

	/// <summary>
	/// Finds the scene's EffectLoadManager with FindObjectOfType on first access. If none exists it
	/// logs an error and returns null, and the search is repeated on the next access.
	/// </summary>
	public static EffectLoadManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (EffectLoadManager)FindObjectOfType(typeof(EffectLoadManager));
				if (instance == null)
				{
					Debug.LogError("EffectLoadManager Instance Error");
				}
			}

			return instance;
		}
	}

	/// <summary>
	/// This object survives scene loads only when a GameObject named "EffectLoadManagerObj" can be
	/// found at Awake. Otherwise it is destroyed with its scene like any other object.
	/// </summary>
	void Awake()
	{
		GameObject SoundObj = GameObject.Find("EffectLoadManagerObj");
		if( null != SoundObj )
		{
			DontDestroyOnLoad(this.gameObject);
		}
	}

	/// <summary>
	/// Empties only the collected path set; callers clear the loader list separately.
	/// </summary>
	private void Reset()
	{
		m_HsLoadPath.Clear();
	}

	/// <summary>
	/// 最初期のロードを開始する.
	/// </summary>
	public void FirstLoadInit()
	{
		// Both the battle path set and the loader list are emptied before the five UI prefabs are
		// queued. This batch has no guard flag, so every call starts these loads again.
		Reset();
		m_pLoadList.Clear();

		List<string> loadPath = new List<string>(){
			"Prefab/UI/TransitionIn3",
			"Prefab/UI/TransitionWait2",
			"Prefab/UI/TransitionOut2",
			"Prefab/UI/DialogBox",
			"Prefab/UI/LaboAdvancedMenu"
		};

		// Each path gets its own loader and coroutine started on this MonoBehaviour, so all loads
		// run in parallel. The loader is then added to m_pLoadList for IsLoadAsync to check.
		for(int i = 0 ; i < loadPath.Count ; ++i)
		{
			ResourcesLoadInfo info = new ResourcesLoadInfo();
			StartCoroutine( info.Load(loadPath[i]) );
			m_pLoadList.Add( info );
		}
	}

	/// <summary>
	/// MapEditorのロードを開始する.
	/// </summary>
	public void MapEditorEffectLoadInit()
	{
		// Returns before clearing m_pLoadList, so a repeated call leaves IsLoadAsync reporting on
		// whichever batch was started last.
		if( m_bMapEditorEffect) { return; }

		// マップエディタに必要なものを読み込む

		m_pLoadList.Clear();

		// GetCrystal and GetGarnestone resolve to the same prefab, as do GetResource and
		// GetBravequoise, so those prefabs are each requested twice in this batch.
		List<string> loadPath = new List<string>(){
			GetEffectPath(EffectType.GetMana),
			GetEffectPath(EffectType.GetGold),
			GetEffectPath(EffectType.GetResource),
			GetEffectPath(EffectType.GetCrystal),
			GetEffectPath(EffectType.GetGarnestone),
			GetEffectPath(EffectType.GetBravequoise),
			GetEffectPath(EffectType.HeroAura),
			GetEffectPath(EffectType.Training),
			GetEffectPath(EffectType.HeroBase),
			GetEffectPath(EffectType.MagicLabo),
			GetEffectPath(EffectType.HeroWaitTime),
			GetEffectPath(EffectType.FacilityBoost),
			GetEffectPath(EffectType.SlimeBreak),
			GetEffectPath(EffectType.RedSlimeBreak),
			GetEffectPath(EffectType.UpgradeComp)
		};

		for(int i = 0 ; i < loadPath.Count ; ++i)
		{
			ResourcesLoadInfo info = new ResourcesLoadInfo();
			StartCoroutine( info.Load(loadPath[i]) );
			m_pLoadList.Add( info );
		}
		
		// The flag is set right after the coroutines start, not when they finish; completion must
		// be checked with IsLoadAsync.
		m_bMapEditorEffect = true;
	}

	/// <summary>
	/// Battleのロードを開始する.
	/// </summary>
	public void BattleEffectLoadInit()
	{
		// Returns early like the map editor batch, leaving the list untouched when the battle
		// effects were already requested.
		if( m_bBattleEffect) { return; }

		m_pLoadList.Clear();

		// バトルで必要なものを読み込む
		List<string> loadPath = new List<string>(){
			GetEffectPath(EffectType.Break),
			GetEffectPath(EffectType.DamageObject),
			GetEffectPath(EffectType.DamageUnit),
			GetEffectPath(EffectType.Arrow),
			GetEffectPath(EffectType.Cannonball),
			GetEffectPath(EffectType.MagicShooter),
			GetEffectPath(EffectType.MortarBom),
			GetEffectPath(EffectType.MagicThunder00, "04"),
			GetEffectPath(EffectType.BreakStage),
			GetEffectPath(EffectType.BreakRush01),
			GetEffectPath(EffectType.BreakRush02),
			GetEffectPath(EffectType.FctStun),
			GetEffectPath(EffectType.Muzzle),
			GetEffectPath(EffectType.MagicSquare),
			GetEffectPath(EffectType.Portal_02),
			GetEffectPath(EffectType.SkillSquare),
			GetEffectPath(EffectType.MetalCage),
			GetEffectPath(EffectType.ThreeNuts),
			GetEffectPath(EffectType.ThreeNutsEx),
			GetEffectPath(EffectType.BreakDownBG_02),
			GetEffectPath(EffectType.BreakDownBG_03),
			GetEffectPath(EffectType.BreakDownBG_04),
			GetEffectPath(EffectType.BreakDownBG_Front),
			GetEffectPath(EffectType.ResultFever)
		};

		// MagicThunder00 with "04" resolves to ef_atk_magic_04 in this list.
		for(int i = 0 ; i < loadPath.Count ; ++i)
		{
			ResourcesLoadInfo info = new ResourcesLoadInfo();
			StartCoroutine( info.Load(loadPath[i]) );
			m_pLoadList.Add( info );
		}

		m_bBattleEffect = true;
	}

	/// <summary>
	/// ロード中かAsyncで取得.
	/// </summary>
	public bool IsLoadAsync()
	{
		// Returns true only when every loader in the current batch has set its done flag. An empty
		// list, as before any Init method runs, counts as loaded.
		for(int i = 0 ; i < m_pLoadList.Count ; ++i)
		{
			if(!m_pLoadList[i].IsLoad())
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// ロード対象のパスを集める.
	/// </summary>
	public void BattleLoadInit()
	{
		// 使用予定のエフェクト情報を集める

		GlobalVariable gv = GlobalVariable.Instance;
		UnitManager um = UnitManager.Instance;
		PlayerSaveData enemyData = gv.GetEnemyInfo();
		// Holds enemy camp units merged to one entry per character type, plus enemy heroes. Their
		// effects are added after the player's.
		List<UnitInfo> pAmbushList = new List<UnitInfo>();

		// Only the path set is reset; m_pLoadList and the guard flags are untouched. ResourcesLoad
		// must not be running at this point, because clearing a HashSet while it is being
		// enumerated makes the enumerator throw.
		m_HsLoadPath.Clear();

		// 出撃リストからセット
		for(int i = 0 ; i < um.GetEmployUnitNum() ; ++i)
		{
			UnitInfo info = um.GetEmployUnit(i);
			
			// Units with no capacity left are skipped, so their effects are not queued.
			if(info.GetCapacityNum() <= 0)
				continue;
			
			// The level selects level-dependent effects in SetCharaEfPath. Owned units use
			// CharacterManager's level for their type, while rental units use the level stored on
			// the unit itself.
			int iLevel = CharacterManager.Instance.GetUnitLevel(info.GetCharacterType());
			if(info.IsRental())
			{
				iLevel = info.GetLevel();
			}
			
			CharacterType eType = info.GetCharacterType();
			SetCharaEfPath(m_HsLoadPath, eType, iLevel);
		}
		
		// マジックセットから
		for(int i = 0 ; i < gv.GetMagicDataNum() ; ++i)
		{
			MagicInfo magicInfo = gv.GetMagicData(i);
			
			// Magic with zero capacity is skipped in the same way.
			if(magicInfo.GetCapacityNum() <= 0)
				continue;
			
			MagicType eType = magicInfo.GetMagicType();
			SetMagicEfPath(m_HsLoadPath, eType);
		}
		
		// 敵情報からセット
		for(int i = 0 ; i < enemyData.pEmployUnit.Count ; ++i)
		{
			bool bNew = true;
			
			EmploymentUnitInfo info = enemyData.pEmployUnit[i];
			
			// Null entries in the enemy's employ list are skipped.
			if(info == null)
				continue;
			
			// Only camp units are gathered; other entries add no effects.
			if(info.IsCamp())
			{
				// If an entry of the same character type already exists, its capacity goes up by
				// one. As a result a type appears once in pAmbushList however many camp units
				// share it.
				for(int j = 0 ; j < pAmbushList.Count ; ++j)
				{
					if(pAmbushList[j].GetCharacterType() == info.GetCharacterType())
					{
						bNew = false;
						pAmbushList[j].AddCapacityNum(1);
					}
				}
				
				if(bNew)
				{
					// The first camp unit of a type creates a fresh UnitInfo for that type.
					UnitInfo infoData1 = new UnitInfo();
					infoData1.Initialize(info.GetCharacterType(), 1, 0, false);
					pAmbushList.Add(infoData1);
				}
			}
		}
		
		// 敵ユニット情報からセット
		for(int i = 0 ; i < enemyData.pUnit.Count ; ++i)
		{
			UnitInfo info = enemyData.pUnit[i];
			
			// Hero-type enemy units are added as they are, without the merging done for camp
			// units, so a type can appear twice. The path set drops the resulting duplicate paths.
			if(CharacterManager.Instance.IsHeroType(info.GetCharacterType()))
			{
				pAmbushList.Add(info);
			}
		}
		
		// 敵ユニットのエフェクトをセット
		for(int i = 0 ; i < pAmbushList.Count ; ++i)
		{
			UnitInfo info = pAmbushList[i];
			
			// Enemy units take their level from GetEnemyUnitLevel by type, so every enemy of one
			// type gets the same effect choice whatever level the entry itself holds.
			int iLevel = CharacterManager.Instance.GetEnemyUnitLevel(info.GetCharacterType());
			
			CharacterType eType = info.GetCharacterType();
			SetCharaEfPath(m_HsLoadPath, eType, iLevel);
		}
	}

	/// <summary>
	/// 集めたパスを順にロードする.
	/// </summary>
	public IEnumerator ResourcesLoad()
	{
		// Each path is loaded synchronously through ResourcesLoadManager, which stores the result
		// by path, and the yield spreads the loads over one frame per path. The returned object is
		// discarded, leaving it only in ResourcesLoadManager's table. The order follows HashSet
		// enumeration, which is not promised to match insertion order.
		foreach (string path in m_HsLoadPath)
		{
			ResourcesLoadManager.Load(path);
			yield return true;
		}
	}

	/// <summary>
	/// キャラのエフェクトを設定する
	/// </summary>
	/// <param name="hs">Hs.</param>
	/// <param name="type">Type.</param>
	/// <param name="level">Level.</param>
	private void SetCharaEfPath(HashSet<string> hs, CharacterType type, int level = 0)
	{
		// Types without a case add nothing, and neither do PC_GOLEM and PC_DRAGONAR. The level
		// defaults to 0, which adds only the base effects.
		switch(type)
		{
		case CharacterType.PC_KNIGHT:
			hs.Add(GetEffectPath(EffectType.AttackHatk01,"L"));
			hs.Add(GetEffectPath(EffectType.AttackHatk01,"R"));
			break;
		case CharacterType.PC_ARCHER:
			hs.Add(GetEffectPath(EffectType.CupidArrow));
			// Levels 12 to 17 add FireArrow, levels 18 and above add DarkArrow instead, and levels
			// below 12 get only CupidArrow. For example, level 15 gives CupidArrow and FireArrow,
			// and level 20 gives CupidArrow and DarkArrow.
			if(12 <= level && level <= 17)
			{
				hs.Add(GetEffectPath(EffectType.FireArrow));
			}
			if(18 <= level)
			{
				hs.Add(GetEffectPath(EffectType.DarkArrow));
			}
			break;
		case CharacterType.PC_GOLEM:
			break;
		case CharacterType.PC_DRAGONAR:
			break;
		case CharacterType.PC_WIZARD:
			hs.Add(GetEffectPath(EffectType.MagicThunderBall,"01"));
			break;
		case CharacterType.PC_SUCCUBUS:
			hs.Add(GetEffectPath(EffectType.HeartBom,"01"));
			// From level 18 the succubus also needs the "03" heart bomb (ef_atk_succubus_03A) in
			// addition to "01".
			if(18 <= level)
			{
				hs.Add(GetEffectPath(EffectType.HeartBom,"03"));
			}
			break;
		case CharacterType.PC_CARBUNCLE:
			hs.Add(GetEffectPath(EffectType.Storm));
			break;
		case CharacterType.PC_FAIRY:
			// The suffix carries its own underscore because Recovery appends it directly to
			// ef_heal, giving ef_heal_03.
			hs.Add(GetEffectPath(EffectType.Recovery,"_03"));
			break;
		case CharacterType.HERO_MASTERKNIGHT:
			hs.Add(GetEffectPath(EffectType.SkillSonic));
			hs.Add(GetEffectPath(EffectType.Skill_Range,"01"));
			break;
		case CharacterType.HERO_BARUKYURIA:
			hs.Add(GetEffectPath(EffectType.AttackStormG));
			hs.Add(GetEffectPath(EffectType.SkillStorm));
			hs.Add(GetEffectPath(EffectType.Skill_Range,"02"));
			break;
		case CharacterType.HERO_MASTERMAHO:
			hs.Add(GetEffectPath(EffectType.MagicThunderBall,"01"));
			// At level 18 or more the "03" thunder ball is loaded as well as "01".
			if(18 <= level)
			{
				hs.Add(GetEffectPath(EffectType.MagicThunderBall,"03"));
			}
			hs.Add(GetEffectPath(EffectType.SkillUniverse));
			hs.Add(GetEffectPath(EffectType.Skill_Range,"03"));
			break;
		case CharacterType.HERO_MASTERMICHAEL:
			hs.Add(GetEffectPath(EffectType.SkillHeal));
			hs.Add(GetEffectPath(EffectType.Skill_Range,"04"));
			break;
		case CharacterType.HERO_NIGUGURATOFU_1:
			hs.Add(GetEffectPath(EffectType.SkillProce));
			hs.Add(GetEffectPath(EffectType.Skill_Range,"05"));
			break;
		case CharacterType.HERO_REDDRAGON:
			hs.Add(GetEffectPath(EffectType.AttackFlame));
			hs.Add(GetEffectPath(EffectType.SkillMeteo));
			hs.Add(GetEffectPath(EffectType.Skill_Range,"06"));
			break;
		case CharacterType.HERO_LEVIATHAN:
			hs.Add(GetEffectPath(EffectType.AttackStormB));
			hs.Add(GetEffectPath(EffectType.SkillCascade));
			hs.Add(GetEffectPath(EffectType.Skill_Range,"07"));
			break;
		case CharacterType.HERO_ECHIDNA:
			hs.Add(GetEffectPath(EffectType.HeartBom,"03"));
			hs.Add(GetEffectPath(EffectType.HeartBomExplostion,"03"));
			hs.Add(GetEffectPath(EffectType.SkillWind));
			hs.Add(GetEffectPath(EffectType.SkillWindBom));
			hs.Add(GetEffectPath(EffectType.Skill_Range,"08"));
			break;
		case CharacterType.HERO_VALKYRIE:
			hs.Add(GetEffectPath(EffectType.AttackThunder));
			hs.Add(GetEffectPath(EffectType.SkillGrand));
			hs.Add(GetEffectPath(EffectType.Skill_Range,"09"));
			break;
		case CharacterType.HERO_NIGUGURATOFU_2:
			hs.Add(GetEffectPath(EffectType.AttackHatk02,"L"));
			hs.Add(GetEffectPath(EffectType.AttackHatk02,"R"));
			hs.Add(GetEffectPath(EffectType.SkillDead));
			hs.Add(GetEffectPath(EffectType.Skill_Range,"10"));
			break;
		// Uses exactly the Valkyrie set. HERO_WEDDINGKNIGHT, HERO_AI, HERO_KIBA and HERO_BAKE
		// likewise repeat another hero's paths, which collapse in the set.
		case CharacterType.HERO_WEDDINGANGEL:
			hs.Add(GetEffectPath(EffectType.AttackThunder));
			hs.Add(GetEffectPath(EffectType.SkillGrand));
			hs.Add(GetEffectPath(EffectType.Skill_Range,"09"));
			break;
		case CharacterType.HERO_WEDDINGKNIGHT:
			hs.Add(GetEffectPath(EffectType.AttackHatk02,"L"));
			hs.Add(GetEffectPath(EffectType.AttackHatk02,"R"));
			hs.Add(GetEffectPath(EffectType.SkillDead));
			hs.Add(GetEffectPath(EffectType.Skill_Range,"10"));
			break;
		case CharacterType.HERO_AI:
			hs.Add(GetEffectPath(EffectType.HeartBom,"03"));
			hs.Add(GetEffectPath(EffectType.HeartBomExplostion,"03"));
			hs.Add(GetEffectPath(EffectType.SkillWind));
			hs.Add(GetEffectPath(EffectType.SkillWindBom));
			hs.Add(GetEffectPath(EffectType.Skill_Range,"08"));
			break;
		case CharacterType.HERO_KIBA:
			hs.Add(GetEffectPath(EffectType.AttackStormG));
			hs.Add(GetEffectPath(EffectType.SkillStorm));
			hs.Add(GetEffectPath(EffectType.Skill_Range,"02"));
			break;
		case CharacterType.HERO_BAKE:
			hs.Add(GetEffectPath(EffectType.AttackFlame));
			hs.Add(GetEffectPath(EffectType.SkillMeteo));
			hs.Add(GetEffectPath(EffectType.Skill_Range,"06"));
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// マジックのエフェクトを設定する
	/// </summary>
	/// <param name="hs">Hs.</param>
	/// <param name="type">Type.</param>
	private void SetMagicEfPath(HashSet<string> hs, MagicType type)
	{
		// Each equipped magic type adds its effect paths; types without a case add nothing.
		switch(type)
		{
		case MagicType.Explosion:
			hs.Add(GetEffectPath(EffectType.MagicExplosion));
			hs.Add(GetEffectPath(EffectType.MagicExplosionCenter));
			break;
		case MagicType.FreshFlash:
			// FreshFlash loads the plain ef_heal prefab, not the MagicFresh one.
			hs.Add(GetEffectPath(EffectType.Heal));
			break;
		case MagicType.ClockUp:
			hs.Add(GetEffectPath(EffectType.MagicClockUp));
			break;
		case MagicType.Rolling:
			// Rolling needs five numbered prefabs, mgc_rolling_01 through mgc_rolling_05.
			hs.Add(GetEffectPath(EffectType.MagicRolling,"01"));
			hs.Add(GetEffectPath(EffectType.MagicRolling,"02"));
			hs.Add(GetEffectPath(EffectType.MagicRolling,"03"));
			hs.Add(GetEffectPath(EffectType.MagicRolling,"04"));
			hs.Add(GetEffectPath(EffectType.MagicRolling,"05"));
			break;
		case MagicType.Typhoon:
			hs.Add(GetEffectPath(EffectType.MagicTyphoon));
			break;
		case MagicType.Fever:
			hs.Add(GetEffectPath(EffectType.MagicFever01));
			hs.Add(GetEffectPath(EffectType.MagicFever02));
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// エフェクトのパスを取得
	/// </summary>
	/// <returns>The effect path.</returns>
	/// <param name="eType">E type.</param>
	/// <param name="sAddPath">S add path.</param>
	public string GetEffectPath(EffectType eType,string sAddPath = "")
	{
		// Any EffectType without a case below leaves the result as string.Empty.
		string EfPath = string.Empty;
		
		// Only the cases that concatenate sAddPath use it; the others ignore it. Several types
		// share one prefab: Smoke and DamageObject, Heal and Upgrade, MagicExplosion and
		// SkillUniverse, GetCrystal and GetGarnestone, GetResource and GetBravequoise.
		switch(eType)
		{
		case EffectType.Break:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_break_object 1";
			break;
		case EffectType.Bom:
			EfPath = "prefab/Effect/bom";
			break;
		case EffectType.Smoke:
		case EffectType.DamageObject:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_damage_object";
			break;
		case EffectType.DamageUnit:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_damage_unit";
			break;
		case EffectType.Arrow:
			EfPath = "prefab/Effect/arrow";
			break;
		case EffectType.FireArrow:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_atk_bow_01";
			break;
		case EffectType.DarkArrow:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_atk_bow_02";
			break;
		case EffectType.Cannonball:
			EfPath = "prefab/Effect/cannonball";
			break;
		case EffectType.CupidArrow:
			EfPath = "prefab/Effect/cupidArrow";
			break;
		case EffectType.HeartBom:
			// The suffix sits between the base name and the A/B letter. HeartBom with "03" gives
			// ef_atk_succubus_03A, and HeartBomExplostion with "03" gives ef_atk_succubus_03B.
			EfPath = "design/effect/xxxeffect/Prefabs/ef_atk_succubus_" + sAddPath + "A";
			break;
		case EffectType.HeartBomExplostion:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_atk_succubus_" + sAddPath + "B";
			break;
		case EffectType.Storm:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_atk_leviathan";
			break;
		case EffectType.MagicShooter:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_atk_magic_04B";
			break;
		case EffectType.MortarBom:
			EfPath = "prefab/Effect/IronBall";
			break;
		case EffectType.GetMana:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_get_mana";
			break;
		case EffectType.GetGold:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_get_money";
			break;
		case EffectType.GetResource:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_get_brave";
			break;
		case EffectType.GetCrystal:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_get_crystal_02";
			break;
		case EffectType.Heal:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_heal";
			break;
		case EffectType.Recovery:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_heal" + sAddPath;
			break;
		case EffectType.MagicThunderBall:
			// MagicThunderBall with "01" gives ef_atk_magic_01B, whereas MagicThunder00 below
			// appends no letter.
			EfPath = "design/effect/xxxeffect/Prefabs/ef_atk_magic_" + sAddPath + "B";
			break;
		case EffectType.MagicThunder00:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_atk_magic_" + sAddPath;
			break;
		case EffectType.BreakStage:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_break_stage";
			break;
		case EffectType.GetGarnestone:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_get_crystal_02";
			break;
		case EffectType.GetBravequoise:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_get_brave";
			break;
		case EffectType.HeroAura:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_hero_aura";
			break;
		case EffectType.BreakRush01:
			EfPath = "prefab/Effect/BreakRush001";
			break;
		case EffectType.BreakRush02:
			EfPath = "prefab/Effect/BreakRush002";
			break;
		case EffectType.FctStun:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_paralysis_02";
			break;
		case EffectType.Muzzle:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_atk_muzzle";
			break;
		case EffectType.MagicSquare:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_magic_start_01";
			break;
		case EffectType.MagicExplosion:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_magic_explosion_01";
			break;
		case EffectType.MagicExplosionCenter:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_magic_explosion_03";
			break;
		case EffectType.MagicRolling:
			EfPath = "prefab/Effect/mgc_rolling_" + sAddPath;
			break;
		case EffectType.MagicTyphoon:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_magic_typhoon_01";
			break;
		case EffectType.MagicClockUp:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_magic_clockUP_01";
			break;
		case EffectType.MagicFever01:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_magic_pachi_01";
			break;
		case EffectType.MagicFever02:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_magic_pachi_02";
			break;
		case EffectType.MagicFresh:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_magic_FreshFlash_01";
			break;
		case EffectType.Portal_01:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_portal_01";
			break;
		case EffectType.Portal_02:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_portal_02";
			break;
		case EffectType.Upgrade:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_heal";
			break;
		case EffectType.SkillSquare:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_hero_skill_01";
			break;
		case EffectType.SkillSonic:
			EfPath = "design/effect/xxxeffect/Prefabs/hero/ef_skill_01";
			break;
		case EffectType.SkillHeal:
			EfPath = "design/effect/xxxeffect/Prefabs/hero/ef_skill_02_heal";
			break;
		case EffectType.SkillProce:
			EfPath = "design/effect/xxxeffect/Prefabs/hero/ef_skill_03_explosion";
			break;
		case EffectType.SkillUniverse:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_magic_explosion_01";
			break;
		case EffectType.SkillStorm:
			EfPath = "design/effect/xxxeffect/Prefabs/hero/ef_skill_02_tornado";
			break;
		case EffectType.SkillMeteo:
			EfPath = "design/effect/xxxeffect/Prefabs/hero/ef_skill_meteo";
			break;
		case EffectType.SkillCascade:
			EfPath = "design/effect/xxxeffect/Prefabs/hero/ef_skill_07_tornado";
			break;
		case EffectType.SkillGrand:
			EfPath = "design/effect/xxxeffect/Prefabs/hero/ef_skill_09_thunder";
			break;
		case EffectType.SkillWindBom:
			EfPath = "design/effect/xxxeffect/Prefabs/hero/ef_skill_08_hart_bomb";
			break;
		case EffectType.SkillWind:
			EfPath = "design/effect/xxxeffect/Prefabs/hero/ef_skill_05_heart";
			break;
		case EffectType.SkillDead:
			EfPath = "design/effect/xxxeffect/Prefabs/hero/ef_skill_10_laser";
			break;
		case EffectType.Skill_Range:
			// Hero range markers are numbered by the suffix, so "06" gives hero/ef_hero_range_06.
			EfPath = "design/effect/xxxeffect/Prefabs/hero/ef_hero_range_" + sAddPath;
			break;
		case EffectType.AttackHatk01:
			// The suffix "L" or "R" picks the side, as in ef_hatk_01_L.
			EfPath = "design/effect/xxxeffect/Prefabs/ef_hatk_01_" + sAddPath;
			break;
		case EffectType.AttackHatk02:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_hatk_02_" + sAddPath;
			break;
		case EffectType.AttackStormG:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_atk_carbuncle_01";
			break;
		case EffectType.AttackStormB:
			EfPath = "design/effect/xxxeffect/Prefabs/hero/ef_skill_tornado_01";
			break;
		case EffectType.AttackFlame:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_atk_reddragon_01";
			break;
		case EffectType.AttackThunder:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_atk_thunder";
			break;
		case EffectType.MetalCage:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_hero_sealed";
			break;
		case EffectType.ThreeNuts:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_atk_S_torrent_01A";
			break;
		case EffectType.ThreeNutsEx:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_atk_S_torrent_01B";
			break;
		case EffectType.Training:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_obj_labo_01";
			break;
		case EffectType.MagicLabo:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_obj_magicLabo_01";
			break;
		case EffectType.HeroBase:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_portal_04";
			break;
		case EffectType.HeroWaitTime:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_z";
			break;
		case EffectType.FacilityBoost:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_obj_manapump_01";
			break;
		case EffectType.BreakDownBG_02:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_BK_01";
			break;
		case EffectType.BreakDownBG_03:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_BK_02";
			break;
		case EffectType.BreakDownBG_04:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_BK_03";
			break;
		case EffectType.BreakDownBG_Front:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_BK_front";
			break;
		case EffectType.ResultFever:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_result_01";
			break;
		case EffectType.SlimeBreak:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_break_slime";
			break;
		case EffectType.RedSlimeBreak:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_break_redslime";
			break;
		case EffectType.UpgradeComp:
			EfPath = "design/effect/xxxeffect/Prefabs/ef_obj_rank_UP";
			break;
		}
		
		return EfPath;
	}
}
