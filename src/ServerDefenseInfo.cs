//---------------------------------------------------
//	更新：2012/10/09
//	拡張：サーバー防衛レポートクラス
//---------------------------------------------------
using UnityEngine;
using System.Collections.Generic;

/*---------------------------------------------------
	サーバー防衛レポートクラス
---------------------------------------------------*/
public class serverDefenseItem{
	/// <summary>
	/// Every field is a string, even the level, date, flag and point values, so any numeric or
	/// boolean use needs parsing by the caller.
	/// </summary>
	public string name;		// 名前

	public string changepoint; // 変化前防衛レポート
	public string btldate;	// 戦闘日
	public string unreadflg; // 未読フラグ
	public string vspid;	// 戦闘相手ID
	public string lv;		// レベル
	public string heropoint; // 現在持ってる防衛レポート
	public string oldheropoint; // 攻撃前の防衛レポート
}

public class ServerDefenseInfo
{
	public string oldheropoint; // 古い防衛レポート
	public string heropoint; // 防衛レポート
	
	/// <summary>
	/// Has no initializer, so it stays null until assigned.
	/// </summary>
	public List<serverDefenseItem> list; // アイテム
}
