using UnityEngine;
using System;

/// <summary>
/// ポンプ施設の共通処理. Produces its resource each minute by the level's PramA (times the
/// boost) up to the level's PramB, and hands it to the player when collected.
/// </summary>
public class PompBaseClass : FacilityBaseClass
{
	private class PompSaveData : FacilityBaseSaveData
	{
		public int		iValue;
		public string	sLastUpdateDate;
		public string	sBoostEndTime;
		public bool		bBoost;
	}

	protected AssetCostKind	m_eAssetKind;					// 生産するリソース
	protected NumberInfo	m_pValue = new NumberInfo();	// 貯まっている量
	DateTime				m_tLastUpdateDate;				// 最後に生産を数えた時刻

	public override string ToJsonString()
	{
		PompSaveData pData = new PompSaveData();
		_SaveBase( pData );
		pData.iValue = m_pValue.GetValue();
		pData.sLastUpdateDate = m_tLastUpdateDate.ToBinary().ToString();
		pData.sBoostEndTime = m_tBoostEndTime.ToBinary().ToString();
		pData.bBoost = m_bBoost;
		return JsonMapper.ToJson( pData );
	}

	public override void LoadFromJsonString( string data )
	{
		PompSaveData pData = JsonMapper.ToObject<PompSaveData>( data );
		if( _LoadBase( pData ) ){
			m_pValue.m_iValue = pData.iValue;
			m_tLastUpdateDate = DateTime.FromBinary( long.Parse( pData.sLastUpdateDate ) );
			m_tBoostEndTime = DateTime.FromBinary( long.Parse( pData.sBoostEndTime ) );
			m_bBoost = pData.bBoost;
		}
	}

	protected override void _Initialize()
	{
		_InitModel();
		m_pValue.SetMaxValue( _GetLevelItem().GetPramB() );
		// A pomp not read from save data starts counting now.
		if( m_tLastUpdateDate == DateTime.MinValue ){
			m_tLastUpdateDate = GlobalVariable.Instance.GetNowTime();
		}

		m_eMenuMode = ( m_eAssetKind == AssetCostKind.Mana ) ? OperationMenuMode.ManaCollection : OperationMenuMode.GoldCollection;
		_initFacilityBase();
		SetGroupMask( 2 );
	}

	/// <summary>
	/// With the boost menu open, a level that has a boost price (PramC) offers the boost.
	/// </summary>
	public override OperationMenuMode GetOperationMenuMode()
	{
		bool bMana = ( m_eAssetKind == AssetCostKind.Mana );
		m_eMenuMode = bMana ? OperationMenuMode.ManaCollection : OperationMenuMode.GoldCollection;
		if( GlobalVariable.Instance.IsBoostMenu() && 0 < _GetLevelItem().GetPramC() ){
			m_eMenuMode = bMana ? OperationMenuMode.BoostMana : OperationMenuMode.BoostGold;
		}
		return m_eMenuMode;
	}

	/// <summary>
	/// Counts the whole units made since the last count; a full pomp or one being built makes
	/// nothing, so that time is not counted later.
	/// </summary>
	protected override void _Process()
	{
		if( m_bAllStop || m_eSceneType == SceneType.Infomation ){
			return;
		}
		DateTime tNow = GlobalVariable.Instance.GetNowTime();
		if( !IsCompleteData() || m_pValue.IsMax() ){
			m_tLastUpdateDate = tNow;
			return;
		}
		// Seconds per unit: PramA units a minute, e.g. 20 a minute boosted x2 gives 1.5 s; a
		// decoration's 10% makes it 22 a minute.
		double dUnitSec = 60.0 / ( _GetLevelItem().GetPramA() * GetBoostValue() * ( 100 + _GetDecoBonusPer() ) / 100.0 );
		int iNum = (int)( tNow.Subtract( m_tLastUpdateDate ).TotalSeconds / dUnitSec );
		if( 0 < iNum ){
			m_pValue.AddValue( iNum );
			m_tLastUpdateDate = m_tLastUpdateDate.AddSeconds( iNum * dUnitSec );
		}
	}

	public void SetLastUpdateDate( DateTime tDate )
	{
		m_tLastUpdateDate = tDate;
	}

	protected void _AddValue( int iValue )
	{
		m_pValue.AddValue( iValue );
	}

	/// <summary>
	/// Moves what is stored to the player, up to the player's free room.
	/// </summary>
	protected void _Collect()
	{
		NumberInfo pPlayer = ( m_eAssetKind == AssetCostKind.Mana ) ? GlobalVariable.Instance.GetManaValue() : GlobalVariable.Instance.GetGoldValue();
		int iAdd = Math.Min( m_pValue.GetValue(), pPlayer.GetMaxValue() - pPlayer.GetValue() );
		if( iAdd <= 0 ){
			return;
		}
		m_pValue.SubValue( iAdd );
		GlobalVariable.Instance.AddAssetCost( m_eAssetKind, iAdd );

		Vector3 vPos = new Vector3( 0.0f, GetModelSize().y, 0.0f );
		EffectBaseClass pEffect = m_pEffMng.CreateEffect( ( m_eAssetKind == AssetCostKind.Mana ) ? EffectType.GetMana : EffectType.GetGold, vPos, true, false, string.Empty );
		pEffect.gameObject.transform.parent = transform;
		pEffect.SetPosition( vPos );

		GameObject pObj = (GameObject)Instantiate( Resources.Load( "Prefab/UI/UpNumber" ) );
		Color32 cColor = ( m_eAssetKind == AssetCostKind.Mana ) ? new Color32( 0xc0, 0x40, 0xff, 255 ) : new Color32( 0xff, 0xd0, 0x00, 255 );
		pObj.GetComponent<UpNumberClass>().Initialize( iAdd, cColor, transform.position );
		SoundManager.Instance.PlaySE( ( m_eAssetKind == AssetCostKind.Mana ) ? SE_LIST.EFFECT_MANA : SE_LIST.EFFECT_GOLD, false );

		FacilityAutoUpload.Instance.AddSyncData( SYNC_DATA_TYPE.UPDATE, GetBlockPos(), this );
		FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
	}

	/// <summary>
	/// 装飾効果の生産補正(%): the first effect of each active decoration, as the facility's info
	/// menu adds it.
	/// </summary>
	int _GetDecoBonusPer()
	{
		DecoEffectType eEffect = ( m_eAssetKind == AssetCostKind.Mana ) ? DecoEffectType.ManaProduct : DecoEffectType.GoldProduct;
		int iPer = 0;
		for( int i = 0; i < MapManager.Instance.GetFacilityDataCount(); i++ ){
			FacilityBaseClass pDeco = MapManager.Instance.GetFacilityData( i );
			if( pDeco == null || !MapManager.Instance.IsFacilityDecoType( pDeco.GetFacilityType() ) || !pDeco.IsDecoEffect() ){
				continue;
			}
			DecoEffectItem pItem = FacilityItemManager.Instance.GetDecoEffectInfo( pDeco.GetFacilityType() ).GetLevelItem( pDeco.GetLevel() );
			if( pItem != null && pItem.GetEffectType()[0] == eEffect ){
				iPer += getBonusProduction( pItem );
			}
		}
		return iPer;
	}

	FacilityLevelItem _GetLevelItem()
	{
		FacilityItem pItem = FacilityItemManager.Instance.GetItem( m_eFacilityType );
		return FacilityItemManager.Instance.GetLevelInfo( pItem.GetItemID() ).GetItem( m_iLevel );
	}
}
