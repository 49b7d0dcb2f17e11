/// <summary>
/// Exchange rates of one resource at the exchange: [0] rate, [1] amount raised, and the crystal
/// prices.
/// </summary>
public class ConvRefValue
{
	public int[]	m_pValue;		// 変換レート
	public int[]	m_pCrystalVal;	// 購入値段
}
