using System;

/// <summary>
/// One row of the facility (shop item) table, with its level table (FacilityLevelInfo of the
/// same item ID) set by SetLevelInfo. Row layout:
/// [0] item ID, [1] name text ID, [2] description text ID, [3] FacilityType, [4] FacilityAssetKind,
/// [5] FacilityAssetMenuKind, [6] cost AssetCostKind, [7] cost amount, [8] money (price, or percent
/// for treasure), [9] AssetCostKind paid out (treasure), [10] CrystalBuyTarget, [11] store
/// product ID, [12] store item (1 or 0), [13] block size, [14] ZOC size, [15] split level,
/// [16] boost time, [17] param2, [18] param3, [19] param4 (a time), [20] param5.
/// Enums are given by name, times as TimeSpan text.
/// </summary>
public class FacilityItem
{
	private string					m_strItemID;			// アイテムID
	private string					m_strName;				// 名前(テキストID)
	private string					m_strDesc;				// 説明文(テキストID)
	private FacilityType			m_eFacilityType;		// 施設タイプ
	private FacilityAssetKind		m_eKind;				// 施設の種類
	private FacilityAssetMenuKind	m_eMenuKind;			// ショップのメニュー
	private AssetCostKind			m_eCostKind;			// コストの種類
	private int						m_iCostNum;				// コストの量
	private int						m_iMoney;				// 値段
	private AssetCostKind			m_eRealizationCostKind;	// 換金先の種類
	private CrystalBuyTarget		m_eCrystalBuyTarget;	// クリスタル購入対象
	private string					m_strMobileID;			// ストアの商品ID
	private bool					m_bStoreItem;			// ストア商品
	private int						m_iBlockSize;			// ブロックサイズ
	private int						m_iZocSize;				// ZOCサイズ
	private int						m_iSplitLevel;			// 分割レベル
	private TimeSpan				m_tBoostTime;			// ブースト時間
	private int						m_iParam2;				// パラメータ2
	private int						m_iParam3;				// パラメータ3
	private TimeSpan				m_tParam4;				// パラメータ4
	private string					m_strParam5;			// パラメータ5
	private FacilityLevelInfo		m_pLevelInfo;			// レベル情報

	public void Initialize( string[] data )
	{
		m_strItemID				= data[0];
		m_strName				= data[1];
		m_strDesc				= data[2];
		m_eFacilityType			= (FacilityType)Enum.Parse( typeof(FacilityType), data[3] );
		m_eKind					= (FacilityAssetKind)Enum.Parse( typeof(FacilityAssetKind), data[4] );
		m_eMenuKind				= (FacilityAssetMenuKind)Enum.Parse( typeof(FacilityAssetMenuKind), data[5] );
		m_eCostKind				= (AssetCostKind)Enum.Parse( typeof(AssetCostKind), data[6] );
		m_iCostNum				= int.Parse( data[7] );
		m_iMoney				= int.Parse( data[8] );
		m_eRealizationCostKind	= (AssetCostKind)Enum.Parse( typeof(AssetCostKind), data[9] );
		m_eCrystalBuyTarget		= (CrystalBuyTarget)Enum.Parse( typeof(CrystalBuyTarget), data[10] );
		m_strMobileID			= data[11];
		m_bStoreItem			= data[12] == "1";
		m_iBlockSize			= int.Parse( data[13] );
		m_iZocSize				= int.Parse( data[14] );
		m_iSplitLevel			= int.Parse( data[15] );
		m_tBoostTime			= TimeSpan.Parse( data[16] );
		m_iParam2				= int.Parse( data[17] );
		m_iParam3				= int.Parse( data[18] );
		m_tParam4				= TimeSpan.Parse( data[19] );
		m_strParam5				= data[20];
	}

	public void SetLevelInfo( FacilityLevelInfo pInfo )
	{
		m_pLevelInfo = pInfo;
	}

	public string GetItemID()						{ return m_strItemID; }
	public string GetName()							{ return MessageManager.Instance.GetText( m_strName ); }
	public string GetDesc()							{ return MessageManager.Instance.GetText( m_strDesc ); }
	public FacilityType GetFacilityType()			{ return m_eFacilityType; }
	public FacilityAssetKind GetKind()				{ return m_eKind; }
	public FacilityAssetMenuKind GetMenuKind()		{ return m_eMenuKind; }
	public AssetCostKind GetCostKind()				{ return m_eCostKind; }
	public int GetCostNum()							{ return m_iCostNum; }
	public int GetMoney()							{ return m_iMoney; }
	public void SetMoney( int iMoney )				{ m_iMoney = iMoney; }
	public AssetCostKind GetRealizationCostKind()	{ return m_eRealizationCostKind; }
	public CrystalBuyTarget GetCrystalBuyTarget()	{ return m_eCrystalBuyTarget; }
	public string GetMobileID()						{ return m_strMobileID; }
	public bool IsStoreItem()						{ return m_bStoreItem; }
	public int GetBlockSize()						{ return m_iBlockSize; }
	public int GetZocSize()							{ return m_iZocSize; }
	public int GetSplitLevel()						{ return m_iSplitLevel; }
	public TimeSpan GetBoostTime()					{ return m_tBoostTime; }
	public int GetParam2()							{ return m_iParam2; }
	public int GetParam3()							{ return m_iParam3; }
	public TimeSpan GetParam4()						{ return m_tParam4; }
	public string GetParam5()						{ return m_strParam5; }

	/// <summary>
	/// The number of levels in the level table.
	/// </summary>
	public int GetMaxLevel()
	{
		return m_pLevelInfo.GetItemNum();
	}

	public int GetHP( int iLevel )
	{
		return m_pLevelInfo.GetItem( iLevel ).GetHP();
	}

	public int GetAttackPoint( int iLevel )
	{
		return m_pLevelInfo.GetItem( iLevel ).GetAttackPoint();
	}

	/// <summary>
	/// The build time of a level.
	/// </summary>
	public TimeSpan CreateTimeSpan( int iLevel )
	{
		return m_pLevelInfo.GetItem( iLevel ).GetTimeSpan();
	}
}
