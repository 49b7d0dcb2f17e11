/// <summary>
/// Declared values number from 0 up, so Max equals the count of real states and can size arrays
/// indexed by this enum.
/// </summary>
public enum NpcReleaseStatus
{
	None,

	// 新規解放ステージ
	NewStage,

	// 解放されたキャラクター
	ReleaseStage,

	// クリア済みのキャラクター
	CompleteStage,

	ReleaseStage2,

	Max,
}
