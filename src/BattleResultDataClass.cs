/// <summary>
/// What a battle earned, filled by the result screen and sent to the server.
/// </summary>
public class BattleResultDataClass
{
	public int				m_iHeroLevel;		// ヒーローレベル
	public int				m_iEXP;				// 獲得経験値
	public int				m_iGold;			// 獲得ゴールド
	public int				m_iMana;			// 獲得マナ
	public int				m_iResource;		// 獲得ブレイブコイズ
	public int				m_iCrystal;			// 獲得ガーネストン
	public int				m_iGoldBonus;		// ボーナスゴールド
	public int				m_iManaBonus;		// ボーナスマナ
	public int				m_iResourceBonus;	// ボーナスブレイブコイズ
	public float			m_fRecoveryRatio;	// 復興率
	public SpecialDecoType	m_eSpDecoType;		// 獲得した特殊デコ

	public int GetHeroLevel()		{ return m_iHeroLevel; }
	public int GetEXP()				{ return m_iEXP; }
	public int GetGold()			{ return m_iGold; }
	public int GetMana()			{ return m_iMana; }
	public int GetResource()		{ return m_iResource; }
	public int GetCrystal()			{ return m_iCrystal; }
	public int GetGoldBonus()		{ return m_iGoldBonus; }
	public int GetManaBonus()		{ return m_iManaBonus; }
	public int GetResourceBonus()	{ return m_iResourceBonus; }
	public float GetRecoveryRatio()	{ return m_fRecoveryRatio; }
	public SpecialDecoType GetSpDecoType()	{ return m_eSpDecoType; }
}
