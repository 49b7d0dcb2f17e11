using UnityEngine;
using System;

/// <summary>
/// Crystal prices: of a resource shortfall, from the exchange tables, and of the time left to a
/// completion, at SetParam's rate. Keeps the last price and resource kind shown in a dialog.
/// </summary>
public class CrystalManager
{
	private int				m_iMinute;		// 何分ごとに
	private int				m_iCrystal;		// 何個のクリスタルか
	private int				m_iLastCrystal;
	private AssetCostKind	m_eLastCost;

	public void Initalize()
	{
		SetParam( 5, 1 );
		m_iLastCrystal = 0;
		m_eLastCost = AssetCostKind.None;
	}

	/// <summary>The time price: iCrystal crystals for every iMinute minutes begun.</summary>
	public void SetParam( int iMinute, int iCrystal )
	{
		m_iMinute = iMinute;
		m_iCrystal = iCrystal;
	}

	public int GetCrystalToCompTime( DateTime tComplete )
	{
		double dMinute = tComplete.Subtract( GlobalVariable.Instance.GetNowTime() ).TotalMinutes;
		if( dMinute <= 0.0 ){
			return 0;
		}
		return Mathf.CeilToInt( (float)( dMinute / m_iMinute ) ) * m_iCrystal;
	}

	/// <summary>
	/// Crystals for iValue of the resource, on the line between the exchange table's steps
	/// around it (as the shop's exchange buttons price it); brave coins cost 15 times more.
	/// </summary>
	public int GetCrystal( int iValue, AssetCostKind eKind )
	{
		if( eKind == AssetCostKind.Crystal ) return iValue;
		if( iValue <= 0 ) return 0;
		int iType = eKind == AssetCostKind.Mana ? 0 : eKind == AssetCostKind.Gold ? 1 : 2;
		int[] pValue = GlobalVariable.Instance.GetConvRefValue( iType );
		int[] pCrystal = GlobalVariable.Instance.GetConvRefCrystalValue( iType );
		int i = 0;
		while( i < pValue.Length - 2 && pValue[ i + 1 ] <= iValue ) i++;
		float fCrystal = ( iValue - pValue[ i ] ) / ( (float)( pValue[ i + 1 ] - pValue[ i ] ) / ( pCrystal[ i + 1 ] - pCrystal[ i ] ) ) + pCrystal[ i ];
		int iCrystal = Mathf.CeilToInt( fCrystal );
		return eKind == AssetCostKind.Resource ? Mathf.CeilToInt( iCrystal * 15.0f ) : iCrystal;
	}

	public void SetLastCrystal( int iCrystal )
	{
		m_iLastCrystal = iCrystal;
	}

	public int GetLastCrystal()
	{
		return m_iLastCrystal;
	}

	public void SetLastCost( AssetCostKind eKind )
	{
		m_eLastCost = eKind;
	}

	public AssetCostKind GetLastCost()
	{
		return m_eLastCost;
	}

	/// <summary>The purchase the last price buys: the resource of the last cost kind.</summary>
	public CrystalBuyTarget GetCrystalBuyTarget()
	{
		return m_eLastCost == AssetCostKind.Gold ? CrystalBuyTarget.Gold : m_eLastCost == AssetCostKind.Mana ? CrystalBuyTarget.Mana : CrystalBuyTarget.Resource;
	}
}
