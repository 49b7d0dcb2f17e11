/**
 * チュートリアルのパラメータ
 */
public enum TutorialParam
{
	/// <summary>
	/// None is 0, so an unset parameter targets nothing; other values are implicit and follow their
	/// position.
	/// </summary>
	None = 0,
	NPC998_BTN,			// NPC998のボタン
	NPC999_BTN,			// NPC999のボタン

	GOLEM_ICON,		// ゴーレムアイコン
	// ゴーレムが近づいてくるまで待つ
	TAP_WAIT,	
	/// <summary>
	/// The entries suffixed 2 repeat an earlier step name for a second pass through that step.
	/// </summary>
	GOLEM_FALL_WAIT_2,	// -2
	TYPHOON_ICON,		// 竜巻アイコン
	TAP_WAIT_2,			// ゴーレムが近づいてくるまで待つ
	BREAK_RUSH,			// 城崩し表示
	FADE_OUT,			// ブラックフェードアウト
	WAIT_5SECONDS,		// 5秒待つ

	OK_BUTTON,			// OKボタン

	SKIP_DLG,			// スキップするか聞く

	SHOP_BTN,	// ショップボタン
	
	SHOP_DECO_BTN,	// 装飾ボタン
	
	SHOP_ITEM_BLOCK_BTN,	// マス目アイテム購入
	
	CREATE_RIGHT_BLOCK_BTN,	// Rightブロック
	CREATE_LEFT_BLOCK_BTN,	// Leftブロック

	BRIDGE_MODEL,	// 橋モデル
	LEFT_BLOCK_MODEL,	//左向きブロックモデル
	STAIRS_BTN,	// 階段ボタン
	
	SHOP_FACTORY_BTN,	// 工房ボタン
	
	SHOP_ITEM_GOLDPOMP_BTN,	// ゴールドポンプ購入

	CREATE_BTN,	// 生産するボタン

	GARNESTONE,	// ゴールドポンプアイコン
	GOLDPOMP_MODEL,	// ゴールドポンプのモデル
	GOLDPOMP_CRYSTAL_BTN,	// クリスタル購入経由のためのボタン
	GOLDPOMP_DIALOG_YES_BTN,// ゴールドポンプ購入後のダイアログYESボタン

	MONEY_FUKIDASHI,	// お金ふきだし
	GET_MONEY,	// 資金取得説明

	SHOP_ITEM_MANAPOMP_BTN,	// マナポンプ購入
	MANAPOMP_MODEL,	// マナポンプモデル
	MANAPOMP_CRYSTAL_BTN,	// クリスタル購入経由のためのボタン
	MANAPOMP_DIALOG_YES_BTN,// マナポンプ購入後のダイアログYESボタン

	MANA_FUKIDASHI,	// マナふきだし
	GET_MANA,	// 資金または資源取得説明
	
	SAKABA_ETC_PLACE,	// 酒場の場所を指示するパーティクル
	SAKABA_MODEL,	// 酒場モデル

	KOYOU_BTN,	// 雇用ボタン
	
	KOYOU_KNIGHT_BTN,	// 雇用メニュ内ナイトボタン
	
	KOYOU_KNIGHT_CRYSTAL_BTN,	// クリスタル購入経由のためのボタン
	KOYOU_KNIGHT_DIALOG_YES_BTN,// 雇用キャラ購入後のダイアログYESボタン

	SUB_MENU_BTN,	// 機能メニューボタン

	BATTLE_BTN,	// 戦闘メニューボタン

	SINGLE_BTN, // シングルボタン

	BATTLE_START,	// 戦闘開始
	NPC001_BTN,			// NPC001のボタン
	NPC002_BTN,			// NPC002のボタン

	INFO_OK_BTN,			//情報ボタン
	KOYOU_ARCHER_BTN,	//雇用ボタン(徴兵)
	KOYOU_ARCHER_CRYSTAL_BTN,	// クリスタル購入経由のためのボタン
	KOYOU_ARCHER_DIALOG_YES_BTN,// 雇用キャラ購入後のダイアログYESボタン

	SHOP_OFFENSE_BTN,				// 攻撃ボタン
	SHOP_ITEM_HEROBASE_BTN,			// 英雄拠点購入
	HEROBASE_CREATE_BTN,			// 英雄拠点配置ボタン
	HEROBASE_CRYSTAL_BTN,			// クリスタル購入経由のためのボタン
	HEROBASE_DIALOG_YES_BTN,		// 英雄拠点購入後のダイアログYESボタン
	HEROBASE_MODEL,					//英雄拠点モデル

	HERO_BTN,						// 英雄ボタン
	RECALL_BTN,						// リコールボタン
	HERO_ITEM_BTN,					// アイテムＧＥＴボタン
	HERO_NEXT_PAGE_BTN,				// 次ページボタン
	HERO_BUY_BTN,					// 雇用ボタン
	HERO_BASE_SETTING_BTN,			// スタンバイ設定ボタン
	HERO_ICON,						// 英雄アイコン	
	TAP_START,						//タップ開始
	HERO_FALL_WAIT,					// 英雄が近づてくるまで待つ
	ARCHER_ICON,					//弓兵アイコン
	TAP_5,							//５秒タップ
	DORMANT_HERO,					// 寝てる英雄発見！
	DORMANT_HERO_CRYSTAL_BTN,		// 寝てる英雄のクリスタル
	DORMANT_HERO_DIALOG_YES_BTN,	// 寝てる英雄　ダイアログ　YES
	
	SLIME_MODEL,					//スライム　モデル
	SHIELD_ICON,					//盾　アイコン
	MAINBASE_MODEL,					// メインベース　モデル
	UPGRADE_BTN,					// 強化　ボタン
	INFO_UPGRADE_BTN,				// 強化ボタン　情報
	MAINBASE_CRYSTAL_BTN,			// メインベース　クリスタルボタン
	MAINBASE_DIALOG_YES_BTN,		// メインベース　YES　ボタン
	
	CREATE_BLOCK_BTN,				// 配置するボタン
	
	SHOP_SPECIAL_BTN,					// 装飾ボタン
	SHOP_ITEM_WORKER_BTN,				// 狂戦士　ボタン
	BUY_WORKER_BTN,						// 購入ボタン

	SHOP_DIFENSE_BTN,				// 防御ボタン
	SHOP_ITEM_ARCHER_TOWER_BTN,		// 弓塔兵士　ボタン
	ARCHERTOWER_CREATE_BTN,			// 配置ボタン
	ARCHERTOWER_MODEL,				// 弓塔モデル
	ARCHERTOWER_CRYSTAL_BTN,		// 弓塔　クリスタル　
	ARCHERTOWER_DIALOG_YES_BTN,		// YES　ボタン
	ARCHERTOWER_BLOCK_MODEL,		// 障害物のモデル

	MULTIPLAY_BTN,					//マルチプレイボタン
	HERO_RENTAL_MENU,				// レンタル　メニュー
	HERO001_BTN,					// 英雄001　ボタン
	ENEMY_SHIGEN,					// 敵　資金ゲージ
	MY_HERO_RANK,					// 自分の英雄　ランク
	BATTLE_HERO_RANK,				// 対戦相手の英雄　ランク
	TIMER,							// タイマー
	NEXT_MATCHING,					// もう一回対人戦　ボタン
	EXIT_BTN,						// ゲームを終了　ボタン
	BATTLE_PRE_START,				// 開始する
	RENTAL_HERO_ICON,				// レンタル英雄　アイコン
	HERO_MODEL,						// 英雄モデル
	TAP_START_2,					// -2	タップ開始
	HERO_FALL_WAIT_2,				// -2	英雄が近づてくるまで待つ
	ENEMY_UNIT,						// 敵ユニット
	REPLAY_BTN,						// リプレイボタン
	SETTING_BTN,					// 設定
	DROP_UNIT,						// ユニットが出てくる
	FORTRESS_DAMAGE, 				// 拠点が破壊される
	CAMP_MODEL,						// 野営テント
	DROP_UNIT2,						// あれこれユニット
	SHAKE, 							// 画面に衝撃
	SHAKE_END, 						// 衝撃終了
	REPLAY_DOWNLOAD,				// リプレイをダウンロードする
	DEFENSE_REPLAY_BTN,				// 防御リプレイを見る
	RANK_EASY_BTN,					// ランクボタン
	BATTLE_END,						// 戦闘終了
	BATTLE_BACK_BTN,				// 戦略表示へ戻る
	FRIEND_OK_BUTTON,
	FRIEND_END,
	FRIEND_END_BUTTON,

	/// <summary>
	/// Max equals the count of parameters including None.
	/// </summary>
	Max
}
