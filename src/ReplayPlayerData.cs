//---------------------------------------------------
//	更新：2012/09/13
//	拡張：リプレイプレイヤーデータクラス
//---------------------------------------------------
using UnityEngine;
using System;

/*---------------------------------------------------
	リプレイプレイヤーデータクラス
---------------------------------------------------*/
public class ReplayPlayerData
{
	/// <summary>
	/// Plain data holder with no logic or defaults, so every NumberInfo here stays null until a
	/// caller assigns it.
	/// </summary>
	public	NumberInfo		sGold;
	public	NumberInfo		sMana;
	public	NumberInfo		sResource;
	public	int				iMaxGold; 		// ゴールド最大保有量
	public	int				iMaxMana;		// マナ最大保有量
	public	int				iMaxResource;	// リソース最大保有量
	/// <summary>
	/// Defaults to DateTime.MinValue until set.
	/// </summary>
	public	DateTime		tStartDate;		// 始めた時間
}
