using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The base's block map: which block and which facility stand on which cell, the model cache,
/// the ZOC tables and the map-wide updates. Cells are [y, x]; a facility at (x, y) stands on
/// the block at (x, y) and covers its block size to the right. The staircase of a staircase
/// block at (x, y) is a facility at (x, y-1), so it shares the room of the facilities there.
/// </summary>
public class MapManager : SingletonMonoBehaviourBase<MapManager>
{
	private const int	WORLD_BLOCK_WIDTH_NUM	= 32;	// 横ブロック数
	private const int	WORLD_BLOCK_HEIGHT_NUM	= 12;	// 縦ブロック数
	private const int	ZOC_HEIGHT_NUM			= 12;	// ZOCテーブルの段数
	private const float	BLOCK_WIDTH				= 6.0f;
	private const float	BLOCK_HEIGHT			= 11.0f;	// 階段がブロックの下 -11 に付くのと同じ高さ
	private const int	BREAK_EVENT_FRAME		= 90;	// 崩落演出のフレーム数

	private SceneMode					m_eSceneMode;
	private List<FacilityBaseClass>		m_pFacilityList = new List<FacilityBaseClass>();
	private List<FacilityBaseClass>		m_pBlockList = new List<FacilityBaseClass>();
	private Dictionary<string, GameObject>	m_pCacheList = new Dictionary<string, GameObject>();
	private int[,]						m_iBlockTable = new int[WORLD_BLOCK_HEIGHT_NUM, WORLD_BLOCK_WIDTH_NUM];
	private int[,]						m_iFacilityTable = new int[WORLD_BLOCK_HEIGHT_NUM, WORLD_BLOCK_WIDTH_NUM];
	private bool[,]						m_bBridgeTable = new bool[WORLD_BLOCK_HEIGHT_NUM, WORLD_BLOCK_WIDTH_NUM];
	private int[,]						m_iZocTable = new int[ZOC_HEIGHT_NUM, WORLD_BLOCK_WIDTH_NUM];
	private int[,]						m_iAttackZocTable;
	private int[]						m_iHeight = new int[WORLD_BLOCK_WIDTH_NUM];	// 列ごとの最上段ブロック+1
	private List<FacilityBaseClass>		m_pObstacleBlockList = new List<FacilityBaseClass>();	// 障害物の下のブロック
	private List<FacilityBaseClass>		m_pRemovalEndList = new List<FacilityBaseClass>();		// 撤去して良い障害物
	private List<GameObject>			m_pSideBlockList = new List<GameObject>();
	private GameObject[]				m_pCorrectionIcon;
	private GameObject					m_pZocObj;
	private GameObject					m_pAttackZocObj;
	private GameObject					m_pTimeFontObj;
	private bool						m_bCollectButtonTouch;
	private bool						m_bCameraShake;
	private bool						m_bFirstBreakRush;
	private Vector3						m_vCameraPos;
	private int							m_iAnimSpeed = 1;
	private int							m_iBravePoint;
	private int							m_iBlockLevelAvarage;
	private int							m_iBreakLine;		// 崩落判定を行う最上段
	private int							m_iBreakEventCount;	// 崩落演出の残りフレーム

	void Awake()
	{
		// モデルキャッシュはタイトルからエディタへ持ち越す
		DontDestroyOnLoad( gameObject );
		m_pZocObj = new GameObject( "Zoc" );
		m_pZocObj.transform.parent = transform;
		m_pAttackZocObj = new GameObject( "AttackZoc" );
		m_pAttackZocObj.transform.parent = transform;
		m_pAttackZocObj.SetActive( false );
	}

	#region 初期化・解放
	public void InitializeMapData( SceneMode eMode )
	{
		ReleaseFacilityData();
		m_eSceneMode = eMode;
		m_iBreakEventCount = 0;
	}

	public SceneMode GetSceneMode()
	{
		return m_eSceneMode;
	}

	/// <summary>配置中の施設とブロックをすべて破棄する</summary>
	public void ReleaseFacilityData()
	{
		foreach( FacilityBaseClass f in _GetAllList() ){
			if( f != null ) Destroy( f.gameObject );
		}
		foreach( GameObject p in m_pSideBlockList ) Destroy( p );
		m_pFacilityList.Clear();
		m_pBlockList.Clear();
		m_pSideBlockList.Clear();
		m_pObstacleBlockList.Clear();
		m_pRemovalEndList.Clear();
		ReleaseAttackZoneZoc();
		CreateFaciiltyTable();
		DeleteRainbowBridgeBlock( -1 );
		System.Array.Clear( m_iZocTable, 0, m_iZocTable.Length );
	}

	/// <summary>バトルで使わないモデルキャッシュを破棄する</summary>
	public void ReleaseMapData()
	{
		foreach( GameObject p in m_pCacheList.Values ) Destroy( p );
		m_pCacheList.Clear();
	}
	#endregion

	#region モデル
	public string GetModelFileName( FacilityType eType, int iLevel )
	{
		return "Prefab/Facility/" + eType + "/" + eType + "_" + ( iLevel + 1 ).ToString( "d2" );
	}

	public GameObject GetCacheFacility( FacilityType eType, int iLevel )
	{
		GameObject pObj;
		m_pCacheList.TryGetValue( GetModelFileName( eType, iLevel ), out pObj );
		return pObj;
	}

	public void AddCacheFacility( FacilityBaseClass pBase )
	{
		DontDestroyOnLoad( pBase.gameObject );
		m_pCacheList[ GetModelFileName( pBase.GetFacilityType(), pBase.GetLevel() ) ] = pBase.gameObject;
	}

	/// <summary>
	/// Makes a facility object of the type and level at world (x, y), from the cached model or the
	/// model file, holding the facility class of its type. It is not put on the map.
	/// </summary>
	public GameObject CreateFacility( float x, float y, FacilityType eType, int iLevel, bool bModelOnly = false, bool bVita = false )
	{
		if( bVita && eType == FacilityType.Monument_Mobile ){
			eType = FacilityType.Monument_Vita;
		}
		GameObject pModel = GetCacheFacility( eType, iLevel );
		if( pModel == null ){
			pModel = (GameObject)Resources.Load( GetModelFileName( eType, iLevel ) );
		}
		GameObject pObj = (GameObject)Instantiate( pModel );
		pObj.SetActive( true );
		pObj.name = eType.ToString();
		pObj.transform.localPosition = new Vector3( x, y, 0.0f );
		System.Type tClass = _GetFacilityClass( eType );
		// A model cached before its class was known holds the base class; it gets the class of its type.
		FacilityBaseClass[] pHeld = pObj.GetComponents<FacilityBaseClass>();
		if( pHeld.Length > 0 && pHeld[0].GetType() != tClass ){
			DestroyImmediate( pHeld[0] );
		}
		FacilityBaseClass pBase = (FacilityBaseClass)pObj.GetComponent( tClass );
		pBase.SetFacilityType( eType );
		pBase.SetLevel( iLevel );
		// The model's touch box over the cells it covers: a block is the ground slab under its row, a facility stands on it.
		BoxCollider pBox = pObj.GetComponent<BoxCollider>();
		float fHeight = IsBlockType( eType ) ? 2.0f : BLOCK_HEIGHT - 2.0f;
		pBox.size = new Vector3( _GetBlockSize( pBase ) * BLOCK_WIDTH, fHeight, 1.0f );
		pBox.center = new Vector3( ( _GetBlockSize( pBase ) - 1 ) * BLOCK_WIDTH * 0.5f, IsBlockType( eType ) ? -fHeight * 0.5f : fHeight * 0.5f, 0.0f );
		return pObj;
	}

	/// <summary>Makes a facility on block (x, y) and puts it on the map.</summary>
	public FacilityBaseClass CreateFacilityFromBlockPos( int x, int y, FacilityType eType, int iLevel )
	{
		FacilityBlockPos pos = new FacilityBlockPos( x, y );
		Vector3 v = GetBlockPoint2WorldPos( pos );
		FacilityBaseClass pBase = CreateFacility( v.x, v.y, eType, iLevel ).GetComponent<FacilityBaseClass>();
		if( IsBlockType( eType ) ){
			pBase.Initialize( eType, iLevel );
			pBase.SetBlockType( eType );
		}
		pBase.SetBlockPos( pos );
		_AddFacility( pBase, true );
		return pBase;
	}

	/// <summary>
	/// Puts a new facility made from the edited object (type, level, block position) on the map;
	/// a "Staircase" child returns to the map as the facility under the block.
	/// </summary>
	public FacilityBaseClass CreateFacility( GameObject pObj, bool bUpdateTable = true )
	{
		FacilityBaseClass pOld = pObj.GetComponent<FacilityBaseClass>();
		FacilityBlockPos pos = pOld.GetBlockPos();
		FacilityBaseClass pBase = CreateFacility( pObj.transform.position.x, pObj.transform.position.y, pOld.GetFacilityType(), pOld.GetLevel() ).GetComponent<FacilityBaseClass>();
		pBase.SetBlockPos( pos );
		if( IsBlockType( pOld.GetFacilityType() ) ){
			pBase.SetBlockType( pOld.GetFacilityType() );
		}
		_AddFacility( pBase, bUpdateTable );
		for( int i = 0; i < pObj.transform.childCount; i++ ){
			Transform pChild = pObj.transform.GetChild( i );
			if( pChild.gameObject.name != "Staircase" ) continue;
			FacilityBaseClass pStair = pChild.GetComponent<FacilityBaseClass>();
			pStair.SetBlockPos( new FacilityBlockPos( pos.x, pos.y - 1 ) );
			pChild.parent = null;
			_AddFacility( pStair, bUpdateTable );
			break;
		}
		return pBase;
	}

	/// <summary>Takes the object off the map; the caller destroys it.</summary>
	public void DeleteFacility( GameObject pObj, bool bUpdateTable = true )
	{
		FacilityBaseClass pBase = pObj.GetComponent<FacilityBaseClass>();
		m_pFacilityList.Remove( pBase );
		m_pBlockList.Remove( pBase );
		m_pRemovalEndList.Remove( pBase );
		if( bUpdateTable ){
			CreateFaciiltyTable();
		}
	}

	private void _AddFacility( FacilityBaseClass pBase, bool bUpdateTable )
	{
		pBase.transform.parent = transform;
		pBase.transform.localPosition = GetBlockPoint2WorldPos( pBase.GetBlockPos() );
		if( IsBlockType( pBase.GetFacilityType() ) ){
			m_pBlockList.Add( pBase );
		}else{
			m_pFacilityList.Add( pBase );
		}
		if( bUpdateTable ){
			CreateFaciiltyTable();
		}
	}

	/// <summary>The width of a facility in cells, from its item as the facility sets it up (one without an item).</summary>
	private int _GetBlockSize( FacilityBaseClass pBase )
	{
		FacilityItem pItem = FacilityItemManager.Instance.GetItem( pBase.GetFacilityType() );
		return pItem == null ? 1 : pItem.GetBlockSize();
	}

	private System.Type _GetFacilityClass( FacilityType eType )
	{
		switch( eType ){
		case FacilityType.Fortress:			return typeof( FortressClass );
		case FacilityType.ManaPomp:			return typeof( ManaPompClass );
		case FacilityType.ManaTank:			return typeof( ManaTankClass );
		case FacilityType.GoldPomp:			return typeof( GoldPompClass );
		case FacilityType.GoldTank:			return typeof( GoldTankClass );
		case FacilityType.Inn:				return typeof( InnClass );
		case FacilityType.Training:			return typeof( TrainingClass );
		case FacilityType.MagicLabo:		return typeof( MagicLaboClass );
		case FacilityType.HeroBase:			return typeof( HeroBaseClass );
		case FacilityType.ArrowTower:		return typeof( ArrowTowerClass );
		case FacilityType.GuardCamp:		return typeof( GuardCampClass );
		case FacilityType.DecoFountain:		return typeof( DecoFountainClass );
		case FacilityType.DecoWindmill:		return typeof( DecoWindmillClass );
		case FacilityType.DecoFlowerbed:	return typeof( DecoFlowerbedClass );
		case FacilityType.DecoPlanting:		return typeof( DecoPlantingClass );
		case FacilityType.AlchemyLab:		return typeof( AlchemyClass );
		case FacilityType.Gimmick:			return typeof( GimmickClass );
		case FacilityType.Monument_Mobile:
		case FacilityType.Monument_Vita:	return typeof( MonumentClass );
		case FacilityType.SpecialDeco_00:
		case FacilityType.SpecialDeco_01:	return typeof( SpecialDecoClass );
		}
		return typeof( FacilityBaseClass );
	}

	public GameObject GetTimeFontObject()
	{
		if( m_pTimeFontObj == null ){
			m_pTimeFontObj = (GameObject)Resources.Load( "Prefab/TimeFont" );
		}
		return m_pTimeFontObj;
	}

	public void ResetCorrectionIcon()
	{
		if( m_pCorrectionIcon != null ){
			foreach( GameObject p in m_pCorrectionIcon ) Destroy( p );
		}
		m_pCorrectionIcon = new GameObject[ (int)CorrectionType.MAX ];
	}

	public void LoadCorrectionIcon( int iIndex )
	{
		GameObject pObj = (GameObject)Instantiate( Resources.Load( "Prefab/UI/CorrectionIcon" + iIndex.ToString( "d2" ) ) );
		pObj.transform.parent = transform;
		pObj.SetActive( false );
		m_pCorrectionIcon[ iIndex ] = pObj;
	}
	#endregion

	#region 種類判定
	public bool IsBlockType( FacilityType eType )
	{
		return eType == FacilityType.Block || IsBlockStaircaseType( eType );
	}

	public bool IsBlockTypeBlockOnly( FacilityType eType )
	{
		return eType == FacilityType.Block;
	}

	public bool IsBlockStaircaseType( FacilityType eType )
	{
		return eType == FacilityType.BlockStaircaseL || eType == FacilityType.BlockStaircaseR;
	}

	public bool IsFacilityWallType( FacilityType eType )
	{
		return eType == FacilityType.Wall_L || eType == FacilityType.Wall_R;
	}

	public bool IsFacilityWallType( int x, int y )
	{
		return IsFacilityWallType( (FacilityType)_GetTable( m_iFacilityTable, x, y ) );
	}

	public bool IsFacilityTrapType( FacilityType eType )
	{
		return FacilityType.TrapTrabasami <= eType && eType <= FacilityType.TrapMetalCage;
	}

	public bool IsFacilityDecoType( FacilityType eType )
	{
		return ( FacilityType.DecoFountain <= eType && eType <= FacilityType.DecoBonfire ) || IsSpDeco( eType );
	}

	public bool IsMonument( FacilityType eType )
	{
		return eType == FacilityType.Monument_Mobile || eType == FacilityType.Monument_Vita;
	}

	public bool IsSpDeco( FacilityType eType )
	{
		return eType == FacilityType.SpecialDeco_00 || eType == FacilityType.SpecialDeco_01;
	}

	public bool IsRemovalObstacleType( FacilityType eType )
	{
		return eType == FacilityType.Obstacle01 || eType == FacilityType.Obstacle02;
	}

	/// <summary>The AI's facility kind of a facility type; None when the AI has no such kind.</summary>
	public FacilityTypeForCheck ChangeFacilityTypeTable( FacilityType eType )
	{
		FacilityTypeForCheck eCheck;
		if( System.Enum.TryParse( eType.ToString(), out eCheck ) && eCheck < FacilityTypeForCheck.All ){
			return eCheck;
		}
		return FacilityTypeForCheck.None;
	}

	private bool _IsCheckType( FacilityTypeForCheck eCheck, FacilityBaseClass f )
	{
		FacilityType eType = f.GetFacilityType();
		FacilityTypeForCheck eTmp = ChangeFacilityTypeTable( eType );
		switch( eCheck ){
		case FacilityTypeForCheck.All:
			return !IsFacilityTrapType( eType ) && !IsRemovalObstacleType( eType ) &&
				eType != FacilityType.FacilityStart && eType != FacilityType.StaircaseR && eType != FacilityType.Gimmick;
		case FacilityTypeForCheck.Full:
			return !IsFacilityTrapType( eType );
		case FacilityTypeForCheck.PompTankAll:
			return eTmp == FacilityTypeForCheck.Fortress || ( FacilityTypeForCheck.ManaPomp <= eTmp && eTmp <= FacilityTypeForCheck.GoldTank );
		case FacilityTypeForCheck.AttackFacility:
			return FacilityTypeForCheck.CannonTower <= eTmp && eTmp <= FacilityTypeForCheck.Mortar;
		case FacilityTypeForCheck.Wall:
			return IsFacilityWallType( eType );
		}
		return eCheck != FacilityTypeForCheck.None && eTmp == eCheck;
	}
	#endregion

	#region 施設・ブロックの取得
	public int GetFacilityDataCount()
	{
		return m_pFacilityList.Count;
	}

	public FacilityBaseClass GetFacilityData( int iIndex )
	{
		return m_pFacilityList[ iIndex ];
	}

	public FacilityBaseClass GetFacilityData( FacilityType eType )
	{
		return GetFacilityData( eType, 0 );
	}

	public FacilityBaseClass GetFacilityData( FacilityType eType, int iIndex )
	{
		foreach( FacilityBaseClass f in m_pFacilityList ){
			if( f.GetFacilityType() == eType && iIndex-- == 0 ) return f;
		}
		return null;
	}

	/// <summary>The facility at (x, y); with bCover, the one whose width covers cell x.</summary>
	public FacilityBaseClass GetFacilityData( int x, int y, bool bCover )
	{
		if( bCover ) return _FindCover( m_pFacilityList, x, y );
		foreach( FacilityBaseClass f in m_pFacilityList ){
			if( f.GetBlockPos() == new FacilityBlockPos( x, y ) ) return f;
		}
		return null;
	}

	public int GetFacilityCount( FacilityType eType )
	{
		return GetFacilityDataNum( eType, true );
	}

	public int GetFacilityNum( FacilityType eType )
	{
		return GetFacilityDataNum( eType, true );
	}

	/// <summary>Facilities of the type; without bAll only those with no work under way.</summary>
	public int GetFacilityDataNum( FacilityType eType, bool bAll )
	{
		int iNum = 0;
		foreach( FacilityBaseClass f in m_pFacilityList ){
			if( f.GetFacilityType() == eType && ( bAll || f.GetMakingFlag() == (int)FacilityWorkConst.NONE ) ) iNum++;
		}
		return iNum;
	}

	public int GetAchievementCompleteFacilityNum( FacilityType eType )
	{
		return GetFacilityDataNum( eType, false );
	}

	/// <summary>The highest level among iLevel and the finished facilities of the type.</summary>
	public int GetFacilityMaxLevel( FacilityType eType, int iLevel )
	{
		foreach( FacilityBaseClass f in m_pFacilityList ){
			if( f.GetFacilityType() == eType && f.GetMakingFlag() == (int)FacilityWorkConst.NONE ) iLevel = Mathf.Max( iLevel, f.GetLevel() );
		}
		return iLevel;
	}

	public int GetFacilityWallCount()
	{
		return GetFacilityDataNum( FacilityType.Wall_L, true ) + GetFacilityDataNum( FacilityType.Wall_R, true );
	}

	public int GetFacilityNum( FacilityTypeForCheck eCheck, bool bAlive = false )
	{
		int iNum = 0;
		foreach( FacilityBaseClass f in m_pFacilityList ){
			if( _IsCheckType( eCheck, f ) && ( !bAlive || !f.IsDead() ) ) iNum++;
		}
		return iNum;
	}

	public FacilityBaseClass GetFacilityItem( FacilityTypeForCheck eCheck, int iIndex )
	{
		foreach( FacilityBaseClass f in m_pFacilityList ){
			if( _IsCheckType( eCheck, f ) && iIndex-- == 0 ) return f;
		}
		return null;
	}

	public int GetTrapDataCount()
	{
		int iNum = 0;
		foreach( FacilityBaseClass f in m_pFacilityList ){
			if( IsFacilityTrapType( f.GetFacilityType() ) ) iNum++;
		}
		return iNum;
	}

	public int GetTrapDataCount( FacilityType eType )
	{
		return GetFacilityDataNum( eType, true );
	}

	public FacilityBaseClass GetTrapData( int iIndex )
	{
		foreach( FacilityBaseClass f in m_pFacilityList ){
			if( IsFacilityTrapType( f.GetFacilityType() ) && iIndex-- == 0 ) return f;
		}
		return null;
	}

	public int GetBlockDataCount()
	{
		return m_pBlockList.Count;
	}

	public int GetBlockNum()
	{
		return m_pBlockList.Count;
	}

	public FacilityBaseClass GetBlockData( int iIndex )
	{
		return m_pBlockList[ iIndex ];
	}

	public FacilityBaseClass GetBlockData( int x, int y )
	{
		foreach( FacilityBaseClass f in m_pBlockList ){
			if( f.GetBlockPos() == new FacilityBlockPos( x, y ) ) return f;
		}
		return null;
	}

	/// <summary>The gimmick of the battle map's gimmick data with the id.</summary>
	public GimmickClass GetGimmickData( string strID )
	{
		NpcGimmickData pData = GlobalVariable.Instance.GetBattleNpcMapData().GetGimmickData();
		for( int i = 0; i < pData.GetGimmickCount(); i++ ){
			NpcGimmickFacilityData pItem = pData.GetGimmickData( i );
			if( pItem.GetID() == strID ){
				return (GimmickClass)GetFacilityData( pItem.GetBlockPos().x, pItem.GetBlockPos().y, false );
			}
		}
		return null;
	}

	/// <summary>Facilities and blocks with work under way, which the workers are sent to.</summary>
	public List<FacilityBaseClass> GetConstructionFacilityList()
	{
		List<FacilityBaseClass> pList = new List<FacilityBaseClass>();
		foreach( FacilityBaseClass f in _GetAllList() ){
			if( f.GetMakingFlag() != (int)FacilityWorkConst.NONE ) pList.Add( f );
		}
		return pList;
	}

	private List<FacilityBaseClass> _GetAllList()
	{
		List<FacilityBaseClass> pList = new List<FacilityBaseClass>( m_pBlockList );
		pList.AddRange( m_pFacilityList );
		return pList;
	}
	#endregion

	#region テーブル
	public int GetWorldBlockWidthNum()
	{
		return WORLD_BLOCK_WIDTH_NUM;
	}

	public int GetWorldBlockHeightNum()
	{
		return WORLD_BLOCK_HEIGHT_NUM;
	}

	public int GetZocHeightNum()
	{
		return ZOC_HEIGHT_NUM;
	}

	public float GetBlockWidth()
	{
		return BLOCK_WIDTH;
	}

	public float GetBlockHeight()
	{
		return BLOCK_HEIGHT;
	}

	public int[,] GetBlockTable()
	{
		return m_iBlockTable;
	}

	public int[,] GetFacilityTable()
	{
		return m_iFacilityTable;
	}

	public void CreateFaciiltyTable()
	{
		for( int y = 0; y < WORLD_BLOCK_HEIGHT_NUM; y++ ) UpdateTable( y );
	}

	/// <summary>Refills row y of the block and facility tables with the types standing there.</summary>
	public void UpdateTable( int y )
	{
		if( y < 0 || WORLD_BLOCK_HEIGHT_NUM <= y ) return;
		for( int x = 0; x < WORLD_BLOCK_WIDTH_NUM; x++ ){
			m_iBlockTable[ y, x ] = 0;
			m_iFacilityTable[ y, x ] = 0;
		}
		_FillRow( m_iBlockTable, m_pBlockList, y );
		_FillRow( m_iFacilityTable, m_pFacilityList, y );
	}

	private void _FillRow( int[,] pTable, List<FacilityBaseClass> pList, int y )
	{
		foreach( FacilityBaseClass f in pList ){
			FacilityBlockPos pos = f.GetBlockPos();
			if( pos.y != y ) continue;
			for( int x = pos.x; x < pos.x + _GetBlockSize( f ); x++ ){
				if( 0 <= x && x < WORLD_BLOCK_WIDTH_NUM ) pTable[ y, x ] = (int)f.GetFacilityType();
			}
		}
	}

	private int _GetTable( int[,] pTable, int x, int y )
	{
		if( x < 0 || pTable.GetLength( 1 ) <= x || y < 0 || pTable.GetLength( 0 ) <= y ) return 0;
		return pTable[ y, x ];
	}

	public FacilityType GetBlockPosToBlockType( int x, int y )
	{
		return (FacilityType)_GetTable( m_iBlockTable, x, y );
	}

	/// <summary>A rainbow bridge cell, on which characters stand as on a block.</summary>
	public bool IsBlockPosToStandBlock( int x, int y )
	{
		return 0 <= x && x < WORLD_BLOCK_WIDTH_NUM && 0 <= y && y < WORLD_BLOCK_HEIGHT_NUM && m_bBridgeTable[ y, x ];
	}

	/// <summary>Row y still holds a staircase block (row 0 stands on the ground).</summary>
	public bool CheckToBlockStaircase( int y )
	{
		if( y <= 0 ) return true;
		foreach( FacilityBaseClass f in m_pBlockList ){
			if( f.GetBlockPos().y == y && IsBlockStaircaseType( f.GetFacilityType() ) ) return true;
		}
		return false;
	}

	/// <summary>Row y still holds blocks.</summary>
	public bool CheckToBlock( int y )
	{
		foreach( FacilityBaseClass f in m_pBlockList ){
			if( f.GetBlockPos().y == y ) return true;
		}
		return false;
	}

	/// <summary>The highest block of each column, used when characters fall.</summary>
	public void CulcHeightLength()
	{
		for( int x = 0; x < WORLD_BLOCK_WIDTH_NUM; x++ ){
			m_iHeight[ x ] = 0;
			for( int y = 0; y < WORLD_BLOCK_HEIGHT_NUM; y++ ){
				if( m_iBlockTable[ y, x ] != 0 ) m_iHeight[ x ] = y + 1;
			}
		}
	}

	/// <summary>Bridges the gaps between the blocks of every row, or of row y.</summary>
	public void CreateRainbowBridgeBlock( int y = -1 )
	{
		for( int iRow = 0; iRow < WORLD_BLOCK_HEIGHT_NUM; iRow++ ){
			if( y >= 0 && iRow != y ) continue;
			int iMin = WORLD_BLOCK_WIDTH_NUM, iMax = -1;
			for( int x = 0; x < WORLD_BLOCK_WIDTH_NUM; x++ ){
				if( m_iBlockTable[ iRow, x ] == 0 ) continue;
				iMin = Mathf.Min( iMin, x );
				iMax = x;
			}
			for( int x = iMin; x <= iMax; x++ ){
				m_bBridgeTable[ iRow, x ] = m_iBlockTable[ iRow, x ] == 0;
			}
		}
	}

	public void DeleteRainbowBridgeBlock( int y )
	{
		for( int iRow = 0; iRow < WORLD_BLOCK_HEIGHT_NUM; iRow++ ){
			if( y >= 0 && iRow != y ) continue;
			for( int x = 0; x < WORLD_BLOCK_WIDTH_NUM; x++ ) m_bBridgeTable[ iRow, x ] = false;
		}
	}

	/// <summary>Edge pieces at both ends of each run of blocks, of every row or of row y.</summary>
	public void CreateSideBlock( int y = -1 )
	{
		for( int i = m_pSideBlockList.Count - 1; i >= 0; i-- ){
			GameObject p = m_pSideBlockList[ i ];
			if( y >= 0 && p.name != "SideBlock" + y ) continue;
			Destroy( p );
			m_pSideBlockList.RemoveAt( i );
		}
		for( int iRow = 0; iRow < WORLD_BLOCK_HEIGHT_NUM; iRow++ ){
			if( y >= 0 && iRow != y ) continue;
			for( int x = 0; x < WORLD_BLOCK_WIDTH_NUM; x++ ){
				bool bBlock = m_iBlockTable[ iRow, x ] != 0;
				if( bBlock != ( _GetTable( m_iBlockTable, x - 1, iRow ) != 0 ) ) _AddSideBlock( "SideBlock" + iRow, x - ( bBlock ? 1 : 0 ), iRow );
				if( bBlock && x == WORLD_BLOCK_WIDTH_NUM - 1 ) _AddSideBlock( "SideBlock" + iRow, x + 1, iRow );
			}
		}
	}

	/// <summary>The ground stacked under the bottom row in battle.</summary>
	public void CreateStacdBlock()
	{
		for( int x = 0; x < WORLD_BLOCK_WIDTH_NUM; x++ ){
			if( m_iBlockTable[ 0, x ] != 0 ) _AddSideBlock( "StacdBlock", x, -1 );
		}
	}

	private void _AddSideBlock( string strName, int x, int y )
	{
		GameObject pObj = new GameObject( strName );
		pObj.transform.parent = transform;
		pObj.transform.localPosition = GetBlockPoint2WorldPos( x, y );
		m_pSideBlockList.Add( pObj );
	}

	/// <summary>The run of blocks on row pos.y around pos.x.</summary>
	public void GetSectionFacilityEdgePos( FacilityBlockPos pos, out int iMin, out int iMax )
	{
		for( iMin = pos.x; _GetTable( m_iBlockTable, iMin - 1, pos.y ) != 0; iMin-- ) {}
		for( iMax = pos.x; _GetTable( m_iBlockTable, iMax + 1, pos.y ) != 0; iMax++ ) {}
	}

	/// <summary>
	/// How far a character on row pos.y can walk from pos.x over blocks and bridges; a flying one
	/// the whole row. With bWallCheck walls stop it.
	/// </summary>
	public void GetBlockEdgePos( FacilityBlockPos pos, bool bWallCheck, bool bSky, out int iMin, out int iMax )
	{
		for( iMin = pos.x; _IsWalk( iMin - 1, pos.y, bWallCheck, bSky ); iMin-- ) {}
		for( iMax = pos.x; _IsWalk( iMax + 1, pos.y, bWallCheck, bSky ); iMax++ ) {}
	}

	private bool _IsWalk( int x, int y, bool bWallCheck, bool bSky )
	{
		if( x < 0 || WORLD_BLOCK_WIDTH_NUM <= x ) return false;
		if( bWallCheck && IsFacilityWallType( x, y ) ) return false;
		return bSky || GetBlockPosToBlockType( x, y ) != FacilityType.None || IsBlockPosToStandBlock( x, y );
	}

	/// <summary>
	/// The stairs at block pos, as bits 1 &lt;&lt; StairsType: LeftUp climbs to the left staircase
	/// block up right, RightUp to the right one up left, LeftDown and RightDown go down the
	/// staircase block at pos itself. eType None takes every kind.
	/// </summary>
	public bool IsStartStaircase( FacilityBlockPos pos, StairsType eType, out ulong ulInfo )
	{
		ulInfo = 0;
		if( GetBlockPosToBlockType( pos.x + 1, pos.y + 1 ) == FacilityType.BlockStaircaseL ) ulInfo |= 1UL << (int)StairsType.LeftUp;
		if( GetBlockPosToBlockType( pos.x - 1, pos.y + 1 ) == FacilityType.BlockStaircaseR ) ulInfo |= 1UL << (int)StairsType.RightUp;
		if( GetBlockPosToBlockType( pos.x, pos.y ) == FacilityType.BlockStaircaseL && GetBlockPosToBlockType( pos.x - 1, pos.y - 1 ) != FacilityType.None ) ulInfo |= 1UL << (int)StairsType.LeftDown;
		if( GetBlockPosToBlockType( pos.x, pos.y ) == FacilityType.BlockStaircaseR && GetBlockPosToBlockType( pos.x + 1, pos.y - 1 ) != FacilityType.None ) ulInfo |= 1UL << (int)StairsType.RightDown;
		if( eType != StairsType.None ) ulInfo &= 1UL << (int)eType;
		return ulInfo != 0;
	}
	#endregion

	#region 座標
	public Vector3 GetBlockPoint2WorldPos( FacilityBlockPos pos )
	{
		return GetBlockPoint2WorldPos( pos.x, pos.y );
	}

	/// <summary>The map's middle column stands at world x 0, where the editor's camera pans around.</summary>
	public Vector3 GetBlockPoint2WorldPos( int x, int y )
	{
		return new Vector3( ( x - WORLD_BLOCK_WIDTH_NUM / 2 ) * BLOCK_WIDTH, y * BLOCK_HEIGHT, 0.0f );
	}

	public bool GetWorldPos2BlockPoint( Vector3 vPos, bool bClamp, Vector3 vOffset, out FacilityBlockPos pos )
	{
		bool bIn = GetWorldPos2BlockPoint( vPos, bClamp, vOffset, out pos.x, out pos.y );
		return bIn;
	}

	/// <summary>The cell over the first block under the world position: where a character falling
	/// there lands, row 0 at the lowest.</summary>
	public FacilityBlockPos GetFloorPos( Vector3 vPos )
	{
		FacilityBlockPos pos;
		GetWorldPos2BlockPoint( vPos, false, Vector3.zero, out pos );
		pos.y -= 1;
		while( 0 < pos.y && GetBlockPosToBlockType( pos.x, pos.y ) == FacilityType.None ){
			pos.y -= 1;
		}
		pos.y = Mathf.Max( pos.y, 0 );
		return pos;
	}

	/// <summary>The cell holding the world position; false outside the map unless bClamp.</summary>
	public bool GetWorldPos2BlockPoint( Vector3 vPos, bool bClamp, Vector3 vOffset, out int x, out int y )
	{
		x = Mathf.FloorToInt( ( vPos.x + vOffset.x ) / BLOCK_WIDTH + 0.5f ) + WORLD_BLOCK_WIDTH_NUM / 2;
		y = Mathf.FloorToInt( ( vPos.y + vOffset.y ) / BLOCK_HEIGHT );
		bool bIn = 0 <= x && x < WORLD_BLOCK_WIDTH_NUM && 0 <= y && y < WORLD_BLOCK_HEIGHT_NUM;
		if( bClamp ){
			x = Mathf.Clamp( x, 0, WORLD_BLOCK_WIDTH_NUM - 1 );
			y = Mathf.Clamp( y, 0, WORLD_BLOCK_HEIGHT_NUM - 1 );
		}
		return bIn || bClamp;
	}

	public Vector3 GetMousePosToWorldPos( Vector3 vScreen )
	{
		Vector3 v = Camera.main.ScreenToWorldPoint( vScreen );
		v.z = 0.0f;
		return v;
	}

	/// <summary>
	/// The cell a character dropped at vPos stands on: the first block or bridge under it, or
	/// the cell itself for a flyer. With bGround only the bottom row takes it; without bNoZoc a
	/// ZOC cell refuses it.
	/// </summary>
	public bool GetCharacterFallPos( Vector3 vPos, out FacilityBlockPos pos, bool bNoZoc, bool bFly, bool bGround )
	{
		pos = new FacilityBlockPos();
		int x, y;
		if( !GetWorldPos2BlockPoint( vPos, false, Vector3.zero, out x, out y ) ) return false;
		int iFloor = y - 1;
		while( !bFly && iFloor >= 0 && GetBlockPosToBlockType( x, iFloor ) == FacilityType.None && !IsBlockPosToStandBlock( x, iFloor ) ) iFloor--;
		if( iFloor < 0 && !bFly ) return false;
		if( bGround && iFloor != 0 ) return false;
		if( !bNoZoc && 0 <= iFloor && _GetTable( m_iZocTable, x, iFloor ) != 0 ) return false;
		pos = new FacilityBlockPos( x, iFloor + 1 );
		return true;
	}

	/// <summary>Where a block of the size may be put under the touch: free, inside the map, on ground or a block.</summary>
	public bool GetBuildingBlockPosFromMousePos( Vector3 vScreen, int iSize, bool bStaircase, bool bUnused, out Vector3 vWorld, out FacilityBlockPos pos )
	{
		GetWorldPos2BlockPoint( GetMousePosToWorldPos( vScreen ), true, Vector3.zero, out pos );
		vWorld = GetBlockPoint2WorldPos( pos );
		if( pos.x + iSize > WORLD_BLOCK_WIDTH_NUM || ( bStaircase && pos.y < 1 ) ) return false;
		for( int x = pos.x; x < pos.x + iSize; x++ ){
			if( _FindCover( m_pBlockList, x, pos.y ) != null || _IsObstacleCell( x, pos.y ) ) return false;
			if( pos.y > 0 && _FindCover( m_pBlockList, x, pos.y - 1 ) == null ) return false;
			if( bStaircase && _FindCover( m_pFacilityList, x, pos.y - 1 ) != null ) return false;
		}
		return true;
	}

	/// <summary>Where a facility of the size may stand under the touch: on blocks, with no other facility there.</summary>
	public bool GetBuildingMapPosFromMousePos( FacilityType eType, Vector3 vScreen, int iSize, bool bUnused, out Vector3 vWorld, out FacilityBlockPos pos )
	{
		GetWorldPos2BlockPoint( GetMousePosToWorldPos( vScreen ), true, Vector3.zero, out pos );
		pos.y = Mathf.Max( pos.y - 1, 0 );
		vWorld = GetBlockPoint2WorldPos( pos );
		if( pos.x + iSize > WORLD_BLOCK_WIDTH_NUM ) return false;
		for( int x = pos.x; x < pos.x + iSize; x++ ){
			if( _FindCover( m_pBlockList, x, pos.y ) == null || _FindCover( m_pFacilityList, x, pos.y ) != null || _IsObstacleCell( x, pos.y ) ) return false;
		}
		return true;
	}

	/// <summary>A block may be moved when no facility or block stands on it and no obstacle covers it.</summary>
	public bool IsSelectOkFacilityBlock( GameObject pObj )
	{
		FacilityBaseClass pBase = pObj.GetComponent<FacilityBaseClass>();
		if( pBase == null || !IsBlockType( pBase.GetFacilityType() ) ) return true;
		FacilityBlockPos pos = pBase.GetBlockPos();
		for( int x = pos.x; x < pos.x + _GetBlockSize( pBase ); x++ ){
			if( _FindCover( m_pFacilityList, x, pos.y ) != null || _FindCover( m_pBlockList, x, pos.y + 1 ) != null ) return false;
		}
		return !IsBlockOnRemovalObstacle( pBase );
	}

	/// <summary>The block or facility of the list covering cell (x, y) now.</summary>
	private FacilityBaseClass _FindCover( List<FacilityBaseClass> pList, int x, int y )
	{
		foreach( FacilityBaseClass f in pList ){
			if( f.GetBlockPos().y == y && f.GetBlockPos().x <= x && x < f.GetBlockPos().x + _GetBlockSize( f ) ) return f;
		}
		return null;
	}

	/// <summary>Turns the facility round; a wall or staircase block becomes the other side's.</summary>
	public void FacilityTurnOver( FacilityBaseClass pBase )
	{
		Vector3 vScale = pBase.transform.localScale;
		pBase.transform.localScale = new Vector3( -vScale.x, vScale.y, vScale.z );
		FacilityType eType = pBase.GetFacilityType();
		if( eType == FacilityType.Wall_L ) eType = FacilityType.Wall_R;
		else if( eType == FacilityType.Wall_R ) eType = FacilityType.Wall_L;
		else if( eType == FacilityType.BlockStaircaseL ) eType = FacilityType.BlockStaircaseR;
		else if( eType == FacilityType.BlockStaircaseR ) eType = FacilityType.BlockStaircaseL;
		pBase.SetFacilityType( eType );
		if( IsBlockType( eType ) ) pBase.SetBlockType( eType );
		UpdateTable( pBase.GetBlockPos().y );
	}

	public void UpdateCameraPos( Vector3 vPos )
	{
		m_vCameraPos = vPos;
	}

	public void SetCameraShake( bool bShake )
	{
		m_bCameraShake = bShake;
	}
	#endregion

	#region 障害物
	/// <summary>Marks the blocks that the removal obstacles stand on.</summary>
	public void CreateObstacle( SceneMode eMode )
	{
		BlockOnRemovalObstacle();
	}

	public void BlockOnRemovalObstacle()
	{
		m_pObstacleBlockList.Clear();
		foreach( FacilityBaseClass f in m_pBlockList ){
			FacilityBlockPos pos = f.GetBlockPos();
			for( int x = pos.x; x < pos.x + _GetBlockSize( f ); x++ ){
				if( _IsObstacleCell( x, pos.y ) ){
					m_pObstacleBlockList.Add( f );
					break;
				}
			}
		}
	}

	/// <summary>The obstacle is gone: its blocks are free again.</summary>
	public void BlockOnRemovalObstacle( FacilityBaseClass pObstacle )
	{
		FacilityBlockPos pos = pObstacle.GetBlockPos();
		for( int i = m_pObstacleBlockList.Count - 1; i >= 0; i-- ){
			FacilityBaseClass f = m_pObstacleBlockList[ i ];
			if( f.GetBlockPos().y == pos.y && f.GetBlockPos().x < pos.x + _GetBlockSize( pObstacle ) && pos.x < f.GetBlockPos().x + _GetBlockSize( f ) ){
				m_pObstacleBlockList.RemoveAt( i );
			}
		}
	}

	public bool IsBlockOnRemovalObstacle( FacilityBaseClass pBase )
	{
		return m_pObstacleBlockList.Contains( pBase );
	}

	/// <summary>Finds the obstacles at the edge of the open ground, the ones that may be removed.</summary>
	public void ReCreateRemovalObstacle()
	{
		ReCreateRemovalObstacle( null );
	}

	public void ReCreateRemovalObstacle( FacilityBaseClass pRemoved )
	{
		m_pRemovalEndList.Clear();
		foreach( FacilityBaseClass f in m_pFacilityList ){
			if( f == pRemoved || !IsRemovalObstacleType( f.GetFacilityType() ) ) continue;
			FacilityBlockPos pos = f.GetBlockPos();
			int iRight = pos.x + _GetBlockSize( f );
			if( ( pos.x > 0 && !_IsObstacleCell( pos.x - 1, pos.y, pRemoved ) ) || ( iRight < WORLD_BLOCK_WIDTH_NUM && !_IsObstacleCell( iRight, pos.y, pRemoved ) ) ){
				m_pRemovalEndList.Add( f );
			}
		}
	}

	public bool IsRemovalObstacleEnd( FacilityBaseClass pBase, bool bUnused )
	{
		return m_pRemovalEndList.Contains( pBase );
	}

	public void CreateRemovalObstacleEnd( FacilityBaseClass pBase )
	{
		if( !m_pRemovalEndList.Contains( pBase ) ) m_pRemovalEndList.Add( pBase );
	}

	private bool _IsObstacleCell( int x, int y, FacilityBaseClass pIgnore = null )
	{
		foreach( FacilityBaseClass f in m_pFacilityList ){
			FacilityBlockPos pos = f.GetBlockPos();
			if( f != pIgnore && IsRemovalObstacleType( f.GetFacilityType() ) && pos.y == y && pos.x <= x && x < pos.x + _GetBlockSize( f ) ) return true;
		}
		return false;
	}
	#endregion

	#region ZOC
	/// <summary>The cells where no unit may be dropped: the battle map's own table, or each facility and its ZOC size around it.</summary>
	public void CreateZocTable()
	{
		System.Array.Clear( m_iZocTable, 0, m_iZocTable.Length );
		NpcMapData pNpc = GlobalVariable.Instance.GetBattleNpcMapData();
		NpcGimmickData pGimmick = pNpc == null ? null : pNpc.GetGimmickData();
		if( m_eSceneMode == SceneMode.Battle && pGimmick != null ){
			if( !pGimmick.IsDisableZocLimit() ) System.Array.Copy( pGimmick.GetZocTable(), m_iZocTable, m_iZocTable.Length );
			return;
		}
		foreach( FacilityBaseClass f in m_pFacilityList ){
			FacilityItem pItem = FacilityItemManager.Instance.GetItem( f.GetFacilityType() );
			int iZoc = pItem == null ? 0 : pItem.GetZocSize();
			FacilityBlockPos pos = f.GetBlockPos();
			for( int y = pos.y - iZoc; y <= pos.y + iZoc; y++ ){
				for( int x = pos.x - iZoc; x < pos.x + _GetBlockSize( f ) + iZoc; x++ ){
					if( 0 <= x && x < WORLD_BLOCK_WIDTH_NUM && 0 <= y && y < ZOC_HEIGHT_NUM ) m_iZocTable[ y, x ] = 1;
				}
			}
		}
	}

	public void UpdateZocTable( int y, bool bDisp )
	{
		CreateZocTable();
		if( bDisp ) DispZoc( true );
	}

	public void DispZoc( bool bDisp )
	{
		m_pZocObj.SetActive( bDisp );
	}

	/// <summary>The right-most ZOC cell, where the attack starts.</summary>
	public bool GetMostRightZocPos( out FacilityBlockPos pos )
	{
		pos = new FacilityBlockPos();
		for( int x = WORLD_BLOCK_WIDTH_NUM - 1; x >= 0; x-- ){
			for( int y = 0; y < ZOC_HEIGHT_NUM; y++ ){
				if( m_iZocTable[ y, x ] == 0 ) continue;
				pos = new FacilityBlockPos( x, y );
				return true;
			}
		}
		return false;
	}

	/// <summary>The cells the facility reaches, shown while it is edited.</summary>
	public void CreateAttackZoneZoc( FacilityBaseClass pBase )
	{
		m_iAttackZocTable = new int[ WORLD_BLOCK_HEIGHT_NUM, WORLD_BLOCK_WIDTH_NUM ];
		pBase.CreateAttackZoneZoc( ref m_iAttackZocTable );
	}

	public void DispAttackZoc( bool bDisp )
	{
		m_pAttackZocObj.SetActive( bDisp && m_iAttackZocTable != null );
	}

	public void ReleaseAttackZoneZoc()
	{
		m_iAttackZocTable = null;
		m_pAttackZocObj.SetActive( false );
	}
	#endregion

	#region 施設の状態
	/// <summary>Shows the effect mark on the facilities that an active decoration reaches.</summary>
	public void SetDecoEffect()
	{
		foreach( FacilityBaseClass pDeco in m_pFacilityList ){
			if( !IsFacilityDecoType( pDeco.GetFacilityType() ) || !pDeco.IsDecoEffect() ) continue;
			int[,] pTable = new int[ WORLD_BLOCK_HEIGHT_NUM, WORLD_BLOCK_WIDTH_NUM ];
			pDeco.CreateAttackZoneZoc( ref pTable );
			foreach( FacilityBaseClass f in m_pFacilityList ){
				FacilityBlockPos pos = f.GetBlockPos();
				if( f == pDeco || IsFacilityDecoType( f.GetFacilityType() ) ) continue;
				for( int x = pos.x; x < pos.x + _GetBlockSize( f ); x++ ){
					if( _GetTable( pTable, x, pos.y ) == 0 ) continue;
					new GameObject( "DecoEffect" ).transform.parent = f.transform;
					break;
				}
			}
		}
	}

	public void InitDecoEffect()
	{
		foreach( FacilityBaseClass f in m_pFacilityList ){
			for( int i = f.transform.childCount - 1; i >= 0; i-- ){
				if( f.transform.GetChild( i ).gameObject.name == "DecoEffect" ) DestroyImmediate( f.transform.GetChild( i ).gameObject );
			}
		}
	}

	/// <summary>Shows the upgrade icon on the finished facilities the player can upgrade now.</summary>
	public void UpdateFacilityUpgradeIcon()
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
		foreach( FacilityBaseClass f in _GetAllList() ){
			FacilityType eType = IsBlockType( f.GetFacilityType() ) ? FacilityType.Block : f.GetFacilityType();
			FacilityItem pItem = FacilityItemManager.Instance.GetItem( eType );
			bool bOn = pItem != null && f.GetMakingFlag() == (int)FacilityWorkConst.NONE && f.GetLevel() + 1 < pItem.GetMaxLevel();
			if( bOn ){
				FacilityLevelItem pNext = FacilityItemManager.Instance.GetLevelInfo( pItem.GetItemID() ).GetItem( f.GetLevel() + 1 );
				bOn = pNext.GetNeedLevel() <= pGlobal.GetLevelValue().GetValue();
				for( int i = 0; bOn && i < pNext.GetCostKind().Length; i++ ){
					bOn = pNext.GetCostKind()[ i ] == AssetCostKind.None || pGlobal.IsSufficientAssetCost( pNext.GetCostKind()[ i ], pNext.GetCostNum()[ i ] );
				}
			}
			Transform pIcon = null;
			for( int i = 0; i < f.transform.childCount; i++ ){
				if( f.transform.GetChild( i ).gameObject.name == "UpgradeIcon" ) pIcon = f.transform.GetChild( i );
			}
			if( pIcon == null && bOn ){
				pIcon = ( (GameObject)Instantiate( Resources.Load( "Prefab/UI/UpgradeIcon" ) ) ).transform;
				pIcon.gameObject.name = "UpgradeIcon";
				pIcon.parent = f.transform;
			}
			if( pIcon != null ) pIcon.gameObject.SetActive( bOn );
		}
	}

	public void SetCollectButtonTouch( bool bTouch )
	{
		m_bCollectButtonTouch = bTouch;
	}

	public bool IsBrokenFacility()
	{
		foreach( FacilityBaseClass f in _GetAllList() ){
			if( f.IsDead() ) return true;
		}
		return false;
	}

	/// <summary>Brings the broken facilities back to full hit points.</summary>
	public void RecoveryFacility()
	{
		foreach( FacilityBaseClass f in _GetAllList() ){
			if( f.IsDead() ) f.SetHitPoint( f.GetMaxHitPoint() );
		}
	}

	/// <summary>The defended base starts the battle with full hit points.</summary>
	public void ChangeHP()
	{
		foreach( FacilityBaseClass f in _GetAllList() ) f.SetHitPoint( f.GetMaxHitPoint() );
	}

	public void SetBravePoint( int iPoint )
	{
		m_iBravePoint = iPoint;
	}

	public void InitBlockLevelAvarage()
	{
		int iSum = 0;
		foreach( FacilityBaseClass f in m_pBlockList ) iSum += f.GetLevel();
		m_iBlockLevelAvarage = m_pBlockList.Count == 0 ? 0 : iSum / m_pBlockList.Count;
	}

	public void SendFacilityAllStop( bool bStop )
	{
		foreach( FacilityBaseClass f in _GetAllList() ) f.AllStop( bStop );
	}

	public void SetFacilityAnimSpeed( int iSpeed )
	{
		m_iAnimSpeed = iSpeed;
	}
	#endregion

	#region 崩落
	/// <summary>The top row with blocks is the first line that can break.</summary>
	public void InitBreakLineCount()
	{
		CulcHeightLength();
		m_iBreakLine = System.Linq.Enumerable.Max( m_iHeight ) - 1;
	}

	public void SetFirstBreakRush( bool bFirst )
	{
		m_bFirstBreakRush = bFirst;
	}

	public bool IsBreakEvent()
	{
		return m_iBreakEventCount > 0;
	}

	public void ImmediatelyBreakEvent()
	{
		m_iBreakEventCount = 0;
	}

	/// <summary>Runs the facilities one frame; in battle a top line whose facilities are all broken collapses.</summary>
	public void UpdateAll()
	{
		foreach( FacilityBaseClass f in _GetAllList() ) f.Process();
		if( m_eSceneMode != SceneMode.Battle ) return;
		if( m_iBreakEventCount > 0 ){
			if( m_bCameraShake ) Camera.main.transform.position = m_vCameraPos + new Vector3( ( m_iBreakEventCount % 2 ) * 0.5f, 0.0f, 0.0f );
			m_iBreakEventCount--;
			return;
		}
		if( m_iBreakLine < 0 ) return;
		int iLive = 0, iAll = 0;
		foreach( FacilityBaseClass f in m_pFacilityList ){
			if( f.GetBlockPos().y != m_iBreakLine || !_IsCheckType( FacilityTypeForCheck.All, f ) ) continue;
			iAll++;
			if( !f.IsDead() ) iLive++;
		}
		if( iAll == 0 ){
			m_iBreakLine--;
		}else if( iLive == 0 ){
			m_iBreakEventCount = m_bFirstBreakRush ? BREAK_EVENT_FRAME * 2 : BREAK_EVENT_FRAME;
			m_bFirstBreakRush = false;
			m_iBreakLine--;
		}
	}
	#endregion
}
