/*
 * 特殊デコレーションのタイプ
 */
public enum SpecialDecoType {
	/// <summary>
	/// None, 0, marks an invalid decoration, so a default-initialised value is always invalid.
	/// </summary>
	None = 0,	//!< 不正
	HeroTimeUp,	//!< 英雄の稼働時間アップ
	HeroSkillUp,//!< 英雄スキル効果アップ
	HeroRankUp,	//!< 英雄のギルドランクアップ
	Max,
}
