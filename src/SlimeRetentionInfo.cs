//---------------------------------------------------
//	更新：2013/01/08
//	拡張：シリアライズ用スライム保有情報クラス
//---------------------------------------------------
using UnityEngine;

/*---------------------------------------------------
	シリアライズ用スライム保有情報クラス
---------------------------------------------------*/
public class SlimeRetentionInfo
{
	/// <summary>
	/// Element type of PlayerSaveData's slime lists; both fields default to zero until set.
	/// </summary>
	public int		iRank;	// ページ（ランク）
	public float	fConf;	// 出現確率
}
