using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The facility tables read from Resources/data: the facility items, their level tables, the
/// workers, the stage width costs, the alchemy menu, the decoration effects, the unlock tables
/// (UnlockDataList_ and the facility type) and the number tables (FacilityParamList: a name,
/// then the values by index).
/// </summary>
public class FacilityItemManager
{
	private static FacilityItemManager	m_pInstance;

	private List<FacilityItem>			m_pItemList = new List<FacilityItem>();
	private Dictionary<string, FacilityLevelInfo>	m_pLevelInfoList = new Dictionary<string, FacilityLevelInfo>();
	private List<FacilityWorkerItem>	m_pWorkerList = new List<FacilityWorkerItem>();
	private List<StageBlockWidthItem>	m_pWidthList = new List<StageBlockWidthItem>();
	private List<AlchemyLabItem>		m_pAlchemyList = new List<AlchemyLabItem>();
	private Dictionary<FacilityType, DecoEffectInfo>	m_pDecoEffectList = new Dictionary<FacilityType, DecoEffectInfo>();
	private Dictionary<FacilityType, UnlockInfo>		m_pUnlockList = new Dictionary<FacilityType, UnlockInfo>();
	private Dictionary<string, int[]>	m_pParamList = new Dictionary<string, int[]>();

	public static FacilityItemManager Instance
	{
		get{
			if( m_pInstance == null ){
				m_pInstance = new FacilityItemManager();
			}
			return m_pInstance;
		}
	}

	/// <summary>(Re)reads every table.</summary>
	public void LoadFromFile()
	{
		m_pItemList.Clear();
		m_pLevelInfoList.Clear();
		m_pWorkerList.Clear();
		m_pWidthList.Clear();
		m_pAlchemyList.Clear();
		m_pDecoEffectList.Clear();
		m_pUnlockList.Clear();
		m_pParamList.Clear();
		foreach( string[] data in _ReadRows( "data/FacilityDataList" ) ){
			FacilityItem pItem = new FacilityItem();
			pItem.Initialize( data );
			m_pItemList.Add( pItem );
		}
		foreach( string[] data in _ReadRows( "data/FacilityLevelDataList" ) ){
			FacilityLevelInfo pInfo = new FacilityLevelInfo();
			pInfo.Initialize( data );
			m_pLevelInfoList[ pInfo.GetItemID() ] = pInfo;
		}
		// 拡張分は基本のレベル情報に書き込む
		foreach( string[] data in _ReadRows( "data/FacilityLevelExtendDataList" ) ){
			new FacilityLevelExtendDataInfo().Initialize( data );
		}
		foreach( FacilityItem pItem in m_pItemList ){
			pItem.SetLevelInfo( GetLevelInfo( pItem.GetItemID() ) );
		}
		foreach( string[] data in _ReadRows( "data/FacilityWorkerDataList" ) ){
			FacilityWorkerItem pItem = new FacilityWorkerItem();
			pItem.Initialize( data );
			m_pWorkerList.Add( pItem );
		}
		foreach( string[] data in _ReadRows( "data/StageBlockWidthList" ) ){
			StageBlockWidthItem pItem = new StageBlockWidthItem();
			pItem.Initialize( data );
			m_pWidthList.Add( pItem );
		}
		foreach( string[] data in _ReadRows( "data/AlchemyDataList" ) ){
			AlchemyLabItem pItem = new AlchemyLabItem();
			pItem.Initialize( data );
			m_pAlchemyList.Add( pItem );
		}
		foreach( string[] data in _ReadRows( "data/DecoEffectDataList" ) ){
			DecoEffectInfo pInfo = new DecoEffectInfo();
			pInfo.Initialize( data );
			m_pDecoEffectList[ pInfo.GetFacilityType() ] = pInfo;
		}
		// 解放テーブルは施設ごとのファイル
		foreach( FacilityType eType in new FacilityType[] { FacilityType.Fortress, FacilityType.Inn, FacilityType.MagicLabo } ){
			TextAsset pText = Resources.Load( "data/UnlockDataList_" + eType ) as TextAsset;
			if( pText == null ) continue;
			m_pUnlockList[ eType ] = new UnlockInfo();
			m_pUnlockList[ eType ].Initialize( eType, pText.text.Split( new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries ) );
		}
		foreach( string[] data in _ReadRows( "data/FacilityParamList" ) ){
			int[] pValue = new int[ data.Length ];
			for( int i = 0; i < data.Length; i++ ){
				int.TryParse( data[ i ], out pValue[ i ] );
			}
			m_pParamList[ data[0] ] = pValue;
		}
	}

	/// <summary>The rows of a CRLF, comma separated table; none when the file is absent.</summary>
	private List<string[]> _ReadRows( string strPath )
	{
		List<string[]> pRows = new List<string[]>();
		TextAsset pText = Resources.Load( strPath ) as TextAsset;
		if( pText == null ){
			return pRows;
		}
		foreach( string strLine in pText.text.Split( new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries ) ){
			pRows.Add( strLine.Split( new string[] { "," }, StringSplitOptions.None ) );
		}
		return pRows;
	}

	/// <summary>Value iIndex of a number table (its first column is the name), the last one past the end.</summary>
	private int _GetParam( string strName, int iIndex )
	{
		int[] pValue;
		if( !m_pParamList.TryGetValue( strName, out pValue ) || pValue.Length < 2 ){
			return 0;
		}
		return pValue[ Mathf.Clamp( iIndex + 1, 1, pValue.Length - 1 ) ];
	}

	/// <summary>How many leading values of a number table are at most iValue.</summary>
	private int _CountParam( string strName, int iValue )
	{
		int[] pValue;
		int iNum = 0;
		if( m_pParamList.TryGetValue( strName, out pValue ) ){
			while( iNum + 1 < pValue.Length && pValue[ iNum + 1 ] <= iValue ) iNum++;
		}
		return iNum;
	}

	#region 施設アイテム
	public FacilityItem GetItem( FacilityType eType )
	{
		foreach( FacilityItem pItem in m_pItemList ){
			if( pItem.GetFacilityType() == eType ) return pItem;
		}
		return null;
	}

	public FacilityItem GetItem( FacilityAssetMenuKind eKind, int iIndex )
	{
		List<FacilityItem> pKindList = new List<FacilityItem>();
		foreach( FacilityItem pItem in m_pItemList ){
			if( pItem.GetMenuKind() == eKind ) pKindList.Add( pItem );
		}
		return pKindList[ iIndex ];
	}

	public FacilityItem GetItem( FacilityAssetMenuKind eKind, string strItemID )
	{
		foreach( FacilityItem pItem in m_pItemList ){
			if( pItem.GetMenuKind() == eKind && pItem.GetItemID() == strItemID ) return pItem;
		}
		return null;
	}

	public int GetItemNum( FacilityAssetMenuKind eKind )
	{
		int iNum = 0;
		foreach( FacilityItem pItem in m_pItemList ){
			if( pItem.GetMenuKind() == eKind ) iNum++;
		}
		return iNum;
	}

	public FacilityItem GetItemFromMobileProductID( string strProductID )
	{
		foreach( FacilityItem pItem in m_pItemList ){
			if( pItem.GetMobileID() == strProductID ) return pItem;
		}
		return null;
	}

	public FacilityLevelInfo GetLevelInfo( string strItemID )
	{
		FacilityLevelInfo pInfo;
		m_pLevelInfoList.TryGetValue( strItemID, out pInfo );
		return pInfo;
	}

	public FacilityLevelInfo GetLevelInfo( FacilityType eType )
	{
		return GetLevelInfo( GetItem( eType ).GetItemID() );
	}

	public FacilityWorkerItem GetWorkerItem( int iIndex )
	{
		return m_pWorkerList[ iIndex ];
	}

	public AlchemyLabItem GetAlchemyData( int iIndex )
	{
		return m_pAlchemyList[ iIndex ];
	}

	public int GetAlchemyDataNum()
	{
		return m_pAlchemyList.Count;
	}

	public DecoEffectInfo GetDecoEffectInfo( FacilityType eType )
	{
		DecoEffectInfo pInfo;
		m_pDecoEffectList.TryGetValue( eType, out pInfo );
		return pInfo;
	}

	/// <summary>The width cost of removing an obstacle of the level.</summary>
	public StageBlockWidthItem GetStageBlockWidthItem( int iLevel )
	{
		return m_pWidthList[ iLevel ];
	}

	/// <summary>An obstacle of the level can be removed when the width table prices it.</summary>
	public bool IsRemovalObstacle( int iLevel )
	{
		return 0 <= iLevel && iLevel < m_pWidthList.Count;
	}
	#endregion

	#region 数値テーブル
	/// <summary>Rows that can be built with the hero total: the rows whose needed total is reached.</summary>
	public int GetStageLimit( int iHeroMax )
	{
		return _CountParam( "StageLimit", iHeroMax );
	}

	/// <summary>The hero total the next row needs.</summary>
	public int GetStagePoint( int iHeroMax )
	{
		return GetStageLimitFromHeight( GetStageLimit( iHeroMax ) );
	}

	public int GetStageLimitFromHeight( int iHeight )
	{
		return _GetParam( "StageLimit", iHeight );
	}

	/// <summary>Battle frames at the fortress level.</summary>
	public int GetBattleTime( int iFortressLevel )
	{
		return _GetParam( "BattleTime", iFortressLevel );
	}

	/// <summary>Gold that a match costs at the player's level.</summary>
	public int GetMatchingCost()
	{
		return _GetParam( "MatchingCost", GlobalVariable.Instance.GetLevelValue().GetValue() );
	}

	/// <summary>The level reached with the experience: the levels whose total is reached.</summary>
	public int GetPlayerLevel( int iExp )
	{
		return Mathf.Max( _CountParam( "PlayerExp", iExp ) - 1, 0 );
	}

	/// <summary>Crystals for the stamina purchase of the index (0 is the first of the day).</summary>
	public int GetStaminaData( int iIndex )
	{
		return _GetParam( "Stamina", iIndex );
	}

	public int GetMonumentMax( int iFortressLevel, MonumentType eType )
	{
		return _GetParam( "MonumentMax" + (int)eType, iFortressLevel );
	}
	#endregion

	#region 解禁
	public UnlockInfo GetUnloCkInfo( FacilityType eType )
	{
		UnlockInfo pInfo;
		m_pUnlockList.TryGetValue( eType, out pInfo );
		return pInfo;
	}

	/// <summary>
	/// Whether a facility of the type may be built with the fortress level and the count built;
	/// iRemain gets how many more. A type the fortress table does not list has no limit.
	/// </summary>
	public bool IsFacilityCreate( int iFortressLevel, int iCount, FacilityType eType, out int iRemain )
	{
		iRemain = 0;
		UnlockInfo pInfo = GetUnloCkInfo( FacilityType.Fortress );
		FortressUnlockItem pItem = pInfo == null ? null : pInfo.GetFortressUnlockItem( eType );
		if( pItem == null ){
			return true;
		}
		iRemain = pItem.GetUnlockNum( iFortressLevel ) - iCount;
		return iRemain > 0;
	}

	/// <summary>How many kinds of the fortress table can be built now (the shop badge).</summary>
	public int GetCanMakeNowFacility()
	{
		MapManager pMap = MapManager.Instance;
		FacilityBaseClass pFortress = pMap.GetFacilityData( FacilityType.Fortress );
		UnlockInfo pInfo = GetUnloCkInfo( FacilityType.Fortress );
		int iNum = 0, iRemain;
		foreach( FacilityItem pItem in m_pItemList ){
			FacilityType eType = pItem.GetFacilityType();
			if( pFortress == null || pInfo == null || pInfo.GetFortressUnlockItem( eType ) == null ) continue;
			int iCount = pMap.IsBlockType( eType ) ? pMap.GetBlockNum() : pMap.IsFacilityWallType( eType ) ? pMap.GetFacilityWallCount() : pMap.GetFacilityCount( eType );
			if( IsFacilityCreate( pFortress.GetLevel(), iCount, eType, out iRemain ) ) iNum++;
		}
		return iNum;
	}

	public bool IsUnlock( int iLevel, FacilityType eType, int iItemLevel, CharacterType eChara )
	{
		return _IsUnlock( iLevel, eType, iItemLevel, eChara, MagicType.None );
	}

	public bool IsUnlock( int iLevel, FacilityType eType, int iItemLevel, MagicType eMagic )
	{
		return _IsUnlock( iLevel, eType, iItemLevel, CharacterType.CHR_NONE, eMagic );
	}

	public bool IsUnlock( int iLevel, MagicType eMagic )
	{
		return _IsUnlock( iLevel, FacilityType.MagicLabo, 0, CharacterType.CHR_NONE, eMagic );
	}

	/// <summary>The first facility level at which the unit or magic unlocks.</summary>
	public int GetUnlockLevel( FacilityType eType, int iItemLevel, CharacterType eChara, MagicType eMagic )
	{
		int iMax = GetItem( eType ).GetMaxLevel();
		int iLevel = 0;
		while( iLevel < iMax && !_IsUnlock( iLevel, eType, iItemLevel, eChara, eMagic ) ) iLevel++;
		return iLevel;
	}

	/// <summary>
	/// The unit's (or, for a magic other than None, the magic's) row of the facility's unlock
	/// table. A facility with no table, the training ground, trains up to its own level.
	/// </summary>
	private bool _IsUnlock( int iLevel, FacilityType eType, int iItemLevel, CharacterType eChara, MagicType eMagic )
	{
		UnlockInfo pInfo = GetUnloCkInfo( eType );
		if( pInfo == null ){
			return iItemLevel <= iLevel;
		}
		for( int i = 0; i < pInfo.GetItemNum(); i++ ){
			InnUnlockItem pUnit = pInfo.GetInnUnlockItem( i );
			MagicLaboUnlockItem pMagic = pInfo.GetMagicLaboUnlockItem( i );
			if( eMagic == MagicType.None && pUnit != null && pUnit.GetCharacterType() == eChara ){
				return pUnit.IsUnlock( iLevel );
			}
			if( eMagic != MagicType.None && pMagic != null && pMagic.GetMagicType() == eMagic ){
				return pMagic.IsUnlock( iLevel );
			}
		}
		return false;
	}
	#endregion
}
