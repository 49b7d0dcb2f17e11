/**
 * チュートリアルのアクション
 */
public enum TutorialAction
{
	/// <summary>
	/// None is 0, the zero default; WAIT follows at 1.
	/// </summary>
	None = 0,
	WAIT,
	
	// メイドキャラクターの色を変える
	CHANGE_MAID_COLOR,	

	// メイドキャラクターのウィンドウインアニメ
	MAID_FRAME_IN,	
	
	MAID_FRAME_OUT,

	// メイドキャラクターの吹き出しインアニメ
	FUKIDASHI_IN,	
	
	FUKIDASHI_OUT,	

	// 騎士ウィンドウインアニメ
	KNIGHT_FRAME_IN,
	
	KNIGHT_FRAME_OUT,

	KNIGHT_FUKIDASHI_IN,
	KNIGHT_FUKIDASHI_OUT,

	// 獲得さんのウィンドウインアニメ
	ACQ_FRAME_IN,	
	
	ACQ_FRAME_OUT,

	// 獲得さんの吹き出しインアニメ
	ACQ_FUKIDASHI_IN,	
	ACQ_FUKIDASHI_OUT,	


	// 誰かしらのウィンドウインアニメ
	KNIGHT2_FRAME_IN,
	
	/// <summary>
	/// KNIGHT2 has no out entry of its own; MAID_KNIGHT2_FRAME_OUT is the out action that follows
	/// KNIGHT2_FRAME_IN.
	/// </summary>
	MAID_KNIGHT2_FRAME_OUT,
	
	 
	/////////////////////////////
	// 会話

	// 「誰かしら」
	TALK,

	// 騎士の会話
	KNIGHT_TALK,

	// 獲得さんの会話
	ACQ_TALK,

	// ウィンドウを閉じるボタンを表示状態にする
	DISP_OK_BTN,	
	// 矢印を表示する
	YAJIRUSHI,	
	/// <summary>
	/// YAJIRUSHI_OFF is the off counterpart of YAJIRUSHI above.
	/// </summary>
	YAJIRUSHI_OFF,
	// 指定コマンド以外のコマンドボタンを無効にする
	DISABLE_ALL_KOYOU_BTN,
	// 指定コマンド以外のショップコマンドボタンを無効にする
	DISABLE_ALL_SHOP_BTN,
	DISABLE_YAJIRUSHI,	
	// ボタン有効化
	ENABLE_BTN,	

	// テキストウィンドウの表示を消す
	DISP_OFF,

	// 画面中央に絵が入ってくる
	IMAGE_WINDOW_IN,
	
	// Texture変更
	IMAGE_WINDOW_CHANGE_TEX,

	// 画面中央にある絵が出ていく
	IMAGE_WINDOW_OUT,

	// 資金増やし＋SE再生
	GOLD_POMP_ADD_MONEY,

	// マナ増やし＋SE再生
	MANA_POMP_ADD_MONEY,

	SELECT,

	/// <summary>
	/// SELECT_OFF pairs with SELECT, as the other OFF entries pair with their on entries.
	/// </summary>
	SELECT_OFF,
	
	// 機能するコマンドボタンを表示
	DISP_SUBMENU,

	// 機能するコマンドボタンを表示を外す
	DISP_OFF_SUBMENU,
	
	DISP_DIALOG,

	///////////////////////////////////////////////
	// OPTION
	ETC_FUKIDASHI_IN,
	/// <summary>
	/// Three balloon slots, unsuffixed, 2 and 3, each get an in, a talk and an out action.
	/// </summary>
	ETC_FUKIDASHI2_IN,
	ETC_FUKIDASHI3_IN,
	ETC_FUKIDASHI_TALK,	
	ETC_FUKIDASHI2_TALK,	
	ETC_FUKIDASHI3_TALK,	
	ETC_FUKIDASHI_OUT,	
	ETC_FUKIDASHI2_OUT,	
	ETC_FUKIDASHI3_OUT,

	DISP_ETC_FUKIDASHI_OK_BTN,

	///////////////////////////////////////////////
	// パーツ単位のアクション

	WHITE_FADE_OUT,		// 白フェードアウト

	///////////////////////////////////////////////
	// 特殊

	// 画面中央にテキストを表示する
	DISP_CENTER_LABEL,

	/// <summary>
	/// END and NEXT_STEP close the list before Max, which counts every entry.
	/// </summary>
	END,
	NEXT_STEP,

	Max
}
