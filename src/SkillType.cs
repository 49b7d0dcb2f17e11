public enum SkillType
{
	/// <summary>
	/// Members run 0 to 9 implicitly, and Grand is pinned to 10 and Dead to 11, matching that
	/// sequence; Max is 12.
	/// </summary>
	None,
	Sonic,	//! 神速隊のスキル	工兵を交代させる
	Storm,	//! 疾風隊のスキル	ゴブリンを交代させる
	Universe,	//! 流星隊のスキル	魔弾兵を交代させる
	Heal,	//! 聖拳隊のスキル	英雄を蘇生させる
	HealAuto,	//! 聖拳隊のスキル	英雄を自動蘇生させる
	Processor,	//! 機械兵のスキル	魔法生物を交代させる
	Meteo,	//! 隕石落としスキル
	Cascade,	//! 滝のスキル
	Wind,	//! 魔人兵のスキル	魔人兵を交代させる
	/// <summary>
	/// Writing these numbers out keeps them at 10 and 11 even if a member is added above them.
	/// </summary>
	Grand = 10,	//! スキル発動時間を延長する
	Dead = 11,	//! 次の死亡演出を変更する
	Max
}
