using System;
using System.Collections.Generic;

/// <summary>
/// 魔法研究所. Makes magics as the inn employs units: a magic queued for its making cost waits in
/// the labo's queue (kept with its save data), the head one is made in its making time, each after
/// the one before it, and joins the player's magics. Its production menu works on the player's
/// magic list.
/// </summary>
public class MagicLaboClass : FacilityBaseClass
{
	private class MagicLaboSaveData : FacilityBaseSaveData
	{
		public UnitProduceData	magicData;		// 生産魔法データ
	}

	UnitProduceData	m_pProduceMagic = new UnitProduceData();	// 生産キュー

	public override string ToJsonString()
	{
		MagicLaboSaveData pData = new MagicLaboSaveData();
		_SaveBase( pData );
		pData.magicData = m_pProduceMagic;
		return JsonMapper.ToJson( pData );
	}

	public override void LoadFromJsonString( string data )
	{
		MagicLaboSaveData pData = JsonMapper.ToObject<MagicLaboSaveData>( data );
		if( _LoadBase( pData ) && pData.magicData != null ){
			m_pProduceMagic = pData.magicData;
		}
	}

	public override OperationMenuMode GetOperationMenuMode()
	{
		return OperationMenuMode.Magic;
	}

	/// <summary>
	/// Makes the head magic when its time has come; the next one's time runs from then.
	/// </summary>
	protected override void _Process()
	{
		if( m_bAllStop || m_eSceneType != SceneType.Main ){
			return;
		}
		bool bUpdate = false;
		ProductionUnitInfo pInfo = m_pProduceMagic.GetProductionUnit( 0 );
		while( pInfo != null && pInfo.GetCompleteTime() <= GlobalVariable.Instance.GetNowTime() ){
			DateTime tDone = pInfo.GetCompleteTime();
			GlobalVariable.Instance.AddMagicNum( pInfo.GetMagicType(), 1 );
			pInfo.SubCapacityNum( 1 );
			if( pInfo.GetCapacityNum() <= 0 ){
				m_pProduceMagic.PopUnitList();
				pInfo = m_pProduceMagic.GetProductionUnit( 0 );
			}
			if( pInfo != null ){
				pInfo.SetCompleteTime( tDone.Add( GetLevelInfo( pInfo.GetMagicType() ).GetCreateTime() ) );
			}
			bUpdate = true;
		}
		if( bUpdate ){
			FacilityAutoUpload.Instance.AddSyncMagicSaveData();
			FacilityAutoUpload.Instance.AddSyncData( SYNC_DATA_TYPE.UPDATE, GetBlockPos(), this );
		}
	}

	public List<MagicInfo> GetMagicEmployData()
	{
		return GlobalVariable.Instance.GetMagicInfoList();
	}

	public UnitProduceData GetMagicProduceData()
	{
		return m_pProduceMagic;
	}

	/// <summary>
	/// Takes the magic's making cost and puts one more of it at the end of the queue; false, taking
	/// nothing, when the player is short of the cost.
	/// </summary>
	public bool Employ( MagicType eType )
	{
		MagicTypeLevelInfo pLevel = GetLevelInfo( eType );
		if( !GlobalVariable.Instance.UseAssetCost( pLevel.GetCostKind(), pLevel.GetCostNum() ) ){
			return false;
		}
		List<ProductionUnitInfo> pQueue = m_pProduceMagic.m_pUnitList;
		ProductionUnitInfo pInfo = pQueue.Count > 0 ? pQueue[pQueue.Count - 1] : null;
		if( pInfo == null || pInfo.GetMagicType() != eType ){
			DateTime tNow = GlobalVariable.Instance.GetNowTime();
			pInfo = new ProductionUnitInfo();
			pInfo.m_eMagicType = eType;
			pInfo.SetLastUpdateTime( tNow );
			pInfo.SetCompleteTime( tNow.Add( pLevel.GetCreateTime() ) );
			pQueue.Add( pInfo );
		}
		pInfo.m_iNum++;
		FacilityAutoUpload.Instance.AddSyncData( SYNC_DATA_TYPE.UPDATE, GetBlockPos(), this );
		FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
		FacilityAutoUpload.Instance.SendAllData();
		return true;
	}

	/// <summary>
	/// The magic's row at the player's level of it.
	/// </summary>
	public static MagicTypeLevelInfo GetLevelInfo( MagicType eType )
	{
		return MagicManager.Instance.GetMagicTypeInfo( eType ).GetMagicTypeLevelInfo( MagicManager.Instance.GetMagicLevel( eType ) );
	}
}
