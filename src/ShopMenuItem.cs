/**
 * ショップメニューダイアログ用項目
 */
public enum ShopMenuItem
{
	/// <summary>
	/// Close is a member, so it counts toward Max, which is 7.
	/// </summary>
	Treasure	//!< 財源
	,Shield		//!< 盾
	,Decoration	//!< 装飾
	,Factory	//!< 工房
	,Offense	//!< 攻めアイテム
	,Defense	//!< 護り設備
	,Close		//!< 閉じるボタン
	,Max
	,Stamina = 8	//!< stamina bought with crystals; SpecialMapManager logs the same buy as 8
}
