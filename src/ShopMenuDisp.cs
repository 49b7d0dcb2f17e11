public enum ShopMenuDisp
{
	/// <summary>
	/// ShopTopMenu is 0, so a default value shows the top menu.
	/// </summary>
	ShopTopMenu
	,ShopFactory	//!< 工房メニュー
	,ShopTreasure	//!< 財源メニュー
	,ShopShield		//!< 盾メニュー
}
