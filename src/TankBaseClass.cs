using UnityEngine;

/// <summary>
/// タンク施設の共通処理. Holds its share of the player's resource, and its wait animation shows
/// how full the store is.
/// </summary>
public class TankBaseClass : FacilityBaseClass
{
	protected AssetCostKind	m_eAssetKind;		// 貯めるリソース
	int						m_iResourceValue;	// このタンクの分

	protected override void _Initialize()
	{
		_InitModel();
		m_eMenuMode = OperationMenuMode.Default;
		_initFacilityBase();
		SetGroupMask( 2 );
	}

	public void SetRespurceValue( int iValue )
	{
		m_iResourceValue = iValue;
	}

	public int GetResourceValue()
	{
		return m_iResourceValue;
	}

	/// <summary>
	/// The wait animation for the player's own store.
	/// </summary>
	public void ChengeWaitAnime()
	{
		NumberInfo pValue = ( m_eAssetKind == AssetCostKind.Mana ) ? GlobalVariable.Instance.GetManaValue() : GlobalVariable.Instance.GetGoldValue();
		ChengeWaitAnime( (float)pValue.GetValue(), (float)pValue.GetMaxValue() );
	}

	/// <summary>
	/// Plays "Wait00" (nearly empty) to "Wait03" (nearly full) by how full the store is.
	/// </summary>
	public void ChengeWaitAnime( float fValue, float fMax )
	{
		int iStage = 0;
		if( 0.0f < fMax ){
			iStage = Mathf.Min( 3, (int)( fValue / fMax * 4.0f ) );
		}
		m_pAnimation.Play( "Wait" + iStage.ToString( "d2" ) );
	}
}
