using UnityEngine;
/// <summary>
/// UniWebViewを表示するためのCubeクラス
/// </summary>
public class UniWebViewCube : MonoBehaviour {
	public UniWebDemo webViewDemo;// デモ用webクラス
	/// <summary>
	/// 開始時に発動する
	/// </summary>
	void Start () {
		// 開始時刻を記録
		startTime = Time.time;
	}
	
	/// <summary>
	/// Cubeが何かに衝突した時に発動する
	/// </summary>
	void OnCollisionEnter(Collision col) {
		 // ターゲットの名前を探す
		 if(col.gameObject.name == "Target") {
				 // 経過時間をalertウィンドウにして表示する
				 webViewDemo.ShowAlertInWebview(Time.time - startTime, firstHit);
				 // Only the first collision with Target passes true; every later one passes false.
				 firstHit = false;
	 }
	}
	
	/// <summary>
	/// Set in Start, so elapsed time counts from when this script starts, not from scene load.
	/// </summary>
	private float startTime;// 開始時刻
private bool firstHit = true; // ファーストヒット
}
