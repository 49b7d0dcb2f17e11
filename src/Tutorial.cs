// --------------------------------------------------
// チュートリアルのステップ。シーンを跨る場面で区別をつけるのにセーブする
// 
// --------------------------------------------------
public enum Tutorial {
	/// <summary>
	/// The step is saved, so the integer of each member must stay fixed; a new step goes before
	/// Max, never in the middle.
	/// </summary>
	None = 0,	// チュートリアル未完了
	Edit,	// ステージ編集チュートリアル完了
	Single1,	// はじめの１ステージ　その１完了
	ReEmploy,	// ステージ再挑戦チュートリアル完了
	Single2,	// はじめの１ステージ　その２完了
	PreMulti,	// はじめの１ステージ クリア直後 マルチ用
	Multi,	// 対人チュートリアル完了
	
	Ending,	// アイドルのログインプレゼントチュートリアル完了
	Single3,// ステージ３チュートリアル
	Single4,// ステージ４チュートリアル
	
	Recovery,	// 回復ゾーンチュートリアル
	Recovery2,	// 回復ゾーンチュートリアル ２(終了時lvup、その後die
	
	Sp1_begin,
	Sp1_end,
	
	// チュートリアル開始前の選択フェイズ()

	// とにかく学ぶ()
	Start01,
	// さっさと遊ぶ()
	Start02,
	// プレイヤー指名()
	Start03,
	
	// 獲得ステージ
	AcqStart,
	AcqStage5,
	AcqStage10,
	
	/// <summary>
	/// Max is 20, one past the last saved step.
	/// </summary>
	Max
}
