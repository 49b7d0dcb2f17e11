/// <summary>
/// Dialog button layouts; the editor uses OkBtn, SelectBtn, CrystalBtn, ShopBtn and PurchaseBtn.
/// </summary>
public enum BtnType
{
	OkBtn,
	SelectBtn,
	CrystalBtn,
	ShopBtn,
	PurchaseBtn,
	PresentBtn,
	ErrorBtn,
	Connecting,
	Langage,
}
