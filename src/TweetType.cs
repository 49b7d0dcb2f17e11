/**
 * つぶやき
 */
public enum TweetType
{
	/// <summary>
	/// SHOP is explicitly 0; every later value follows its position in the list.
	/// </summary>
	SHOP = 0,		//!< ショップ画面から呟く
	MAINBASE,		//!< マイベース画面から呟く
	NO_MONEY,		//!< 資金が足りない
	WINNER,			//!< 勝利した
	BAGOOON,		//!< バグーン戦
	GOOD_LUCK,		//!< 幸運

	SINGLE,				//!< おひとり様
	REPLAY,				//!< リプレイ
	RECOVERY_1,	 		//!< 英雄拠点回復
	RECOVERY_2,	 		//!< 魔法拠点回復
	MAGIC_1,	 		//!< 魔法拠点回復
	MAGIC_2,	 		//!< 魔法拠点回復
	HERO_CHANGE,		//!< 英雄交代
	HERO_WAKEUP,		//!< 英雄起こす
	HELP,				//!< ヘルプ
	SUB_MENU,			//!< サブメニュー
	BLOCK_1,			//!< ブロック１設置済み
	BLOCK_2,			//!< ブロック２設置済み
	DEFENSE,			//!< 防衛された
	HERO_LEVELUP,		//!< 英雄LvUP
	OBSTACLE_1,			//!< 障害物１設置済み
	OBSTACLE_2,			//!< 障害物２設置済み
	RANKUP,				//!< ギルドランクアップした
	UNIT_LEVELUP,		//!< ユニットLvUPした
	EMPLOY,				//!< 戦闘中に雇用
	CAMP,				//!< 戦闘中に野営
	RANKING,			//!< ギルドランキングから呟く
	FRIEND_HERO,		//!< フレンドの英雄を続投させた
	/// <summary>
	/// STORAGE thresholds go from higher to lower as the number rises: 20000, 5000, 1000.
	/// </summary>
	STORAGE_1,			//!< 防衛時倉庫 20000以下
	STORAGE_2,			//!< 防衛時倉庫 5000以下
	STOREGE_3,			//!< 防衛時倉庫 1000以下
	BATTLE_TIME,		//!< 対戦時間
	BRAVEQUOISE,		//!< ブレーブクォーツ
	GANESUTON,			//!< ガーネストーン 1個か2個
	CORRECTION_EFFECT,	//!< 修正が着く
	SLIME,				//!< スライム合体している
	SINGLE_2,			//!< おひとり様
	SINGLE_3,			//!< おひとり様
	BAGOOON_2,			//!< バグーン戦
	BLOCK_3,			//!< ブロック３設置済み
	BLOCK_4,			//!< ブロック４設置済み
	MAINBASE_LEVEL2,	//!< マイベースLV２呟き
	BRAVEQUOISE_2,		//!< ブレーブクォーツ


	/// <summary>
	/// Max is 43, the count of post types.
	/// </summary>
	Max
}
