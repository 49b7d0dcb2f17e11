public enum ResultMode {
	/// <summary>
	/// None is 0, so a result not yet decided reads as None; Max is 4.
	/// </summary>
	None = 0,
	
	//神速、超特急　完璧パーフェクト
	Prefect,

	//勝利　WIN
	Win,

	//敗北　アウト
	Lose,
	
	Max
}
