using System.Collections.Generic;

/// <summary>
/// The heroes a hero base is upgrading (ranking up).
/// </summary>
public class UpgradeHeroData
{
	public List<HeroInfo>	m_pHeroList = new List<HeroInfo>();	// 強化中のヒーロー

	public void ClearUpgradeHeroData()
	{
		m_pHeroList.Clear();
	}

	public int GetUpgradeHeroNum()
	{
		return m_pHeroList.Count;
	}

	/// <summary>
	/// null when there is no hero at that index.
	/// </summary>
	public HeroInfo GetUpgradeHeroData( int index )
	{
		if( index >= m_pHeroList.Count ){
			return null;
		}
		return m_pHeroList[index];
	}
}
