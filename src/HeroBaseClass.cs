using System;

/// <summary>
/// 英雄城. Holds the heroes being ranked up and whether the base itself is being upgraded; its
/// boost shortens the heroes' wait.
/// </summary>
public class HeroBaseClass : FacilityBaseClass
{
	private class HeroBaseSaveData : FacilityBaseSaveData
	{
		public UpgradeHeroData	pUpgradeData;
		public bool				bUpgrade;
		public string			sBoostEndTime;
		public bool				bBoost;
	}

	UpgradeHeroData	m_pUpgradeData = new UpgradeHeroData();	// ランクアップ中のヒーロー
	bool			m_bUpgrade;									// 施設強化中

	public override string ToJsonString()
	{
		HeroBaseSaveData pData = new HeroBaseSaveData();
		_SaveBase( pData );
		pData.pUpgradeData = m_pUpgradeData;
		pData.bUpgrade = m_bUpgrade;
		pData.sBoostEndTime = m_tBoostEndTime.ToBinary().ToString();
		pData.bBoost = m_bBoost;
		return JsonMapper.ToJson( pData );
	}

	public override void LoadFromJsonString( string data )
	{
		HeroBaseSaveData pData = JsonMapper.ToObject<HeroBaseSaveData>( data );
		if( _LoadBase( pData ) ){
			m_pUpgradeData = pData.pUpgradeData;
			m_bUpgrade = pData.bUpgrade;
			m_tBoostEndTime = DateTime.FromBinary( long.Parse( pData.sBoostEndTime ) );
			m_bBoost = pData.bBoost;
		}
	}

	/// <summary>
	/// Hands the boost to the heroes' wait, and ends the upgrade flag once the base is built.
	/// </summary>
	protected override void _Process()
	{
		if( m_bAllStop || m_eSceneType != SceneType.Main ){
			return;
		}
		GlobalVariable.Instance.SetHeroBeseInfo( this );
		if( m_bUpgrade && m_iMakingFlag == 0 ){
			m_bUpgrade = false;
		}
	}

	/// <summary>
	/// The hero among the player's units, CHR_NONE when none is set.
	/// </summary>
	public CharacterType GetHeroType()
	{
		for( int i = 0; i < GlobalVariable.Instance.GetEmployUnitDataNum(); i++ ){
			CharacterType eType = GlobalVariable.Instance.GetEmployUnitData( i ).GetCharacterType();
			if( CharacterManager.Instance.IsHeroType( eType ) ){
				return eType;
			}
		}
		return CharacterType.CHR_NONE;
	}

	/// <summary>
	/// With the boost menu open, a level that has a boost price (PramC) offers the boost.
	/// </summary>
	public override OperationMenuMode GetOperationMenuMode()
	{
		FacilityItem pItem = FacilityItemManager.Instance.GetItem( m_eFacilityType );
		if( GlobalVariable.Instance.IsBoostMenu() && 0 < FacilityItemManager.Instance.GetLevelInfo( pItem.GetItemID() ).GetItem( m_iLevel ).GetPramC() ){
			return OperationMenuMode.BoostHero;
		}
		return OperationMenuMode.Hero;
	}

	public UpgradeHeroData GetUpgradeData()
	{
		return m_pUpgradeData;
	}

	public bool IsHeroUpgrade()
	{
		return 0 < m_pUpgradeData.GetUpgradeHeroNum();
	}

	public void CanselHeroUpgrade()
	{
		m_pUpgradeData.ClearUpgradeHeroData();
	}

	public void SetUpgradeFlag( bool bFlag )
	{
		m_bUpgrade = bFlag;
	}
}
