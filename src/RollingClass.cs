/*
 * Rolling magic that, on InitAttack, reads its level data and spawns a level-specific rolling
 * effect with its damage bonus and side. The getters turn the level parameters into a duration in
 * frames, a unit count and a unit level limit.
 */
using UnityEngine;

public class RollingClass : MagicBaseClass
{
	private EffectManager m_pEffectManager;
	private MagicTypeLevelInfo m_pMagicTypeLevelInfo;
	private EffectBaseClass m_pEffectBaseClass;
	/** フレームレート */
	private int m_iFPS;

	// Use this for initialization
	public override void InitAttack(MonoBehaviour obj)
	{
		MagicManager mm = MagicManager.Instance;
		m_pEffectManager = EffectManager.Instance;

		// レベルの取得
		MagicType mtype = MagicType.Rolling;
		m_iLevel = GetLevel();
		MagicTypeInfo mti = mm.GetMagicTypeInfo(mtype);
		m_pMagicTypeLevelInfo = mti.GetMagicTypeLevelInfo(m_iLevel);
		// フレームレートの指定
		m_iFPS = 30;
		// エフェクトの作成
		int level_split = mti.GetRankMax() / 5;
		// Maps the level onto five effect variants: with a rank max of 50 the step is 10, so level
		// 0 gives "01", 25 gives "03", and 50 gives 6, capped to "05".
		int level = (m_iLevel + level_split) / level_split;
		if(level >= 6)
		{
			level = 5;
		}
		string strname = level.ToString("d2");
		m_pEffectBaseClass = m_pEffectManager.CreateEffect(EffectType.MagicRolling, GetPosition(), false, false, strname);
		// 初期設定
		m_pEffectBaseClass.InitAttack(this);
		// 攻撃力を元にダメージ増加量を割り出す
		m_pEffectBaseClass.SetAddDamage(GetAddDamage());
		// キャラクターのユニットかモンスターのユニットかの設定
		m_pEffectBaseClass.SetCharacterMode(m_eCharaMode);
	}

	/** エフェクト座標設定 */
	public override void SetEffectPosition(Vector3 pos)
	{
		if(null != m_pEffectBaseClass)
		{
			Vector3 vpos = m_pEffectBaseClass.GetPosition();
			// Only the height follows the caller; the effect keeps its own x and z.
			vpos.y = pos.y;
			m_pEffectBaseClass.SetPosition(vpos);
		}
	}

	// Update is called once per frame
	public override void Process()
	{
		_Update();
	}

	public void MagicDestroy()
	{
		m_bAllEnd = true;
	}

	/** 実行フレーム取得 */
	public int GetExFrame()
	{
		// Parameter A is read as seconds: 10 becomes 300 frames at the fixed 30 fps.
		return (m_pMagicTypeLevelInfo.GetPramA() * m_iFPS);
	}
	/** 転がせるユニット数取得 */
	public int GetUnitMax()
	{
		return m_pMagicTypeLevelInfo.GetPramB();
	}
	/** 転がせるユニットレベル取得 */
	public int GetUnitLevelMax()
	{
		return m_pMagicTypeLevelInfo.GetPramC();
	}

	void Start()
	{
	
	}

	void Update()
	{

	}
}
