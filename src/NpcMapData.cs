/*
 * Holds the setup of one NPC battle map and, for special maps, its gimmick rules. NpcMapData is
 * filled from a server result object through one of two Initialize overloads. Only the special-map
 * overload builds an NpcGimmickData, which parses a newline-separated text block into a stage
 * code, on/off rule flags, a tap start position, a ZOC grid and a list of gimmick facilities.
 * NpcMapData's rule queries forward to that gimmick object and fall back to permissive defaults
 * when there is none. The ZOC grid's dimensions come from MapManager, so MapManager.Instance must
 * be available before gimmick data is parsed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WsWebService.Ws.VsFriend;


//----------------------------------------------------------------------------------------------
/*
	@brief	NPCギミック情報データ
*/
//----------------------------------------------------------------------------------------------
public class NpcGimmickData
{
	private int			m_iStageNo = 0;						//!< ステージコード
	private bool		m_bDisableBreakRush = false;		//!< ブレイクラッシュ禁止
	private bool		m_bDisableZocLimit = false;			//!< ZOC制限禁止
	private bool		m_bDisableTyphoon = false;			//!< タイフーン台風禁止
	private bool		m_bDisableHero = false;				//!< ヒーロー禁止
	private bool		m_bMainBase = false;				//!< 本拠地破壊勝利

	private FacilityBlockPos	m_sTapStartPos;				//!< タップ開始座標
	/// <summary>
	/// Indexed as [row, column]. Rows are allocated from MapManager's ZOC height, but only rows 0
	/// to 11 are filled and reachable through GetZocTable(x, y).
	/// </summary>
	private int[,]				m_iZocTable = null;			//!< ZOCテーブル
	private List<NpcGimmickFacilityData> m_pFacilityList = null;	//!< 施設データ
	
	
	//----------------------------------------------------------------------------------------------
	/*
		@brief	コンストラクタ
	*/
	//----------------------------------------------------------------------------------------------
    public NpcGimmickData()
    {
	      
    }
    
    
    //----------------------------------------------------------------------------------------------
    /*
		@brief	初期化
		@param[in]	data	ギミックデータ
    */
    //----------------------------------------------------------------------------------------------
    public void		Initialize( string data )
    {
        int     i;
        int iFacilityNum;
        string[] ret = data.Split(new string[]{"\n"}, StringSplitOptions.None);

        //ステージコード
        int.TryParse(ret[0], out m_iStageNo);

        //ブレイクラッシュ禁止状態
        m_bDisableBreakRush = false;
        // Only the exact text ON enables a flag. Any other value, including lowercase on or
        // surrounding spaces, leaves it false. Each flag is reset first, so initializing again
        // keeps no old values.
        if (ret[1] == "ON") m_bDisableBreakRush = true;

        //ZOC制限状態
        m_bDisableZocLimit = false;
        if( ret[2] == "ON" ) m_bDisableZocLimit = true;

		//タイフーン状態
        m_bDisableTyphoon = false;
        if( ret[3] == "ON" ) m_bDisableTyphoon = true;

		//ヒーロー状態
        m_bDisableHero = false;
        if( ret[4] == "ON" ) m_bDisableHero = true;
        
        //本拠地を破壊されたら勝利状態
        m_bMainBase = false;
        if (ret[5] == "ON") m_bMainBase = true;

        // タップ開始座標.
		string[] piro = ret[6].Split(new string[]{","}, StringSplitOptions.None);
        // A new position object is created on each parse. Unparsable coordinates become 0 because
        // TryParse writes 0 on failure, and a line without a comma throws when piro[1] is read.
        m_sTapStartPos = new FacilityBlockPos();
        int.TryParse(piro[0], out m_sTapStartPos.x);
        int.TryParse(piro[1], out m_sTapStartPos.y);

        //　ZOCテーブル.
		m_iZocTable = new int[MapManager.Instance.GetZocHeightNum(),MapManager.Instance.GetWorldBlockWidthNum()];
        string[] zoc = ret[7].Split(new string[] { "\t" }, StringSplitOptions.None);
        for (i = 0; i < 12; ++i)
        {
            string[] raw = zoc[i].Split(new string[] { "," }, StringSplitOptions.None);

            int j;
            for( j=0; j<MapManager.Instance.GetWorldBlockWidthNum(); ++j )
            {
				// Rows are stored upside down: text row i goes to grid row 11 - i. So the first
				// tab-separated row becomes row 11 and the twelfth becomes row 0. Cells that fail
				// to parse are stored as 0.
				int.TryParse( raw[j], out m_iZocTable[11-i,j] );
            }
        }
        
        //施設データ
        iFacilityNum = 0;
        // The list is replaced on every call, so facilities from a previous parse are dropped.
        m_pFacilityList = new List<NpcGimmickFacilityData>();
        int.TryParse(ret[8], out iFacilityNum);
        for( i=0; i<iFacilityNum; i++ )
        {
            NpcGimmickFacilityData  data2 = new NpcGimmickFacilityData();
            // Each facility line is handed whole to NpcGimmickFacilityData.Initialize and appended
            // in file order. That is the order GetGimmickData(index) uses.
            data2.Initialize( ret[9+i] );
            m_pFacilityList.Add( data2 );
        }
    }
    
    
    //----------------------------------------------------------------------------------------------
    /*
		@brief	ブレイクラッシュが禁止状態か?
		@retval	true	禁止状態
		@retval	false	禁止状態ではない
    */
    //----------------------------------------------------------------------------------------------
    public bool		IsDisableBreakRush()
    {
        return m_bDisableBreakRush;
    }
    
    //----------------------------------------------------------------------------------------------
    /*
		@brief	ZOC制限が禁止状態か?
		@retval	true	禁止状態
		@retval	false	禁止状態ではない
    */
    //----------------------------------------------------------------------------------------------
    public bool		IsDisableZocLimit()
    {
        return m_bDisableZocLimit;
    }
    
    //----------------------------------------------------------------------------------------------
    /*
		@brief	タイフーンが禁止状態か?
		@retval	true	禁止状態
		@retval	false	禁止状態ではない
    */
    //----------------------------------------------------------------------------------------------
    public bool		IsDisableTyphoon()
    {
        return m_bDisableTyphoon;
    }

    //----------------------------------------------------------------------------------------------
    /*
		@brief	ヒーローが禁止状態か?
		@retval	true	禁止状態
		@retval	false	禁止状態ではない
    */
    //----------------------------------------------------------------------------------------------
    public bool		IsDisableHero()
    {
        return m_bDisableHero;
    }

    //----------------------------------------------------------------------------------------------
    /*
		@brief	本拠地を破壊したら勝利状態か?
		@retval	true	可能
		@retval	false	不可能
    */
    //----------------------------------------------------------------------------------------------
	public bool		IsWinToBreakMainBase()
	{
		return m_bMainBase;
	}
    
    //----------------------------------------------------------------------------------------------
    /*
		@brief	ZOCテーブルを返す
		@retval	ZOCテーブル
    */
    //----------------------------------------------------------------------------------------------
    public int[,]		GetZocTable()
    {
        // Returns the array itself, not a copy, so a caller writing to it changes this map's ZOC
        // data. It is null before Initialize.
        return m_iZocTable;
    }

    //----------------------------------------------------------------------------------------------
    /*
		@brief	タップ開始座標
		@return	タップ開始座標
    */
    //----------------------------------------------------------------------------------------------
    public FacilityBlockPos	GetTapStartPos()
    {
        return m_sTapStartPos;
    }
    
    //----------------------------------------------------------------------------------------------
    /*
		@brief	指定された座標のZOC値を返す
		@param[in]	x	X座標
		@param[in]	y	Y座標
		@return	ZOC値
    */
    //----------------------------------------------------------------------------------------------
    public int		GetZocTable( int x, int y )
    {
        // Coordinates outside the 12 rows or the world width yield 0 instead of throwing. The
        // arguments are (x, y), while the array is indexed [y, x]. Example: GetZocTable(3, 0)
        // reads m_iZocTable[0, 3], which came from the twelfth text row.
        if( y < 0 || 12 <= y )  return 0;
        if( x < 0 || MapManager.Instance.GetWorldBlockWidthNum() <= x )  return 0;
        return m_iZocTable[y,x];
    }
	
    //----------------------------------------------------------------------------------------------
    /*
		@brief	ギミック施設の個数の取得
		@return	個数
    */
    //----------------------------------------------------------------------------------------------
    public int      GetGimmickCount()
    {
        // Throws NullReferenceException before Initialize, because the list is created there.
        return m_pFacilityList.Count;
    }
    
    //----------------------------------------------------------------------------------------------
    /*
		@brief	ギミック施設データの取得
		@param[in]	index		インデックス
		@return	ギミック施設データ
    */
    //----------------------------------------------------------------------------------------------
    public NpcGimmickFacilityData     GetGimmickData( int index )
    {
        // An index outside the list throws ArgumentOutOfRangeException.
        return m_pFacilityList[index];
    }
    
    public List<NpcGimmickFacilityData>     GetGimmickData()
    {
        // Returns the list itself, so additions or removals by callers affect this object.
        return m_pFacilityList;
    }
    
};

//----------------------------------------------------------------------------------------------
/*
	@brief	NPCマップ
*/
//----------------------------------------------------------------------------------------------
public class NpcMapData
{
    private string			m_strMapID = string.Empty;				//!< マップID
    private string			m_strEventID = string.Empty;			//!< イベントID
    private string			m_strEventKind = string.Empty;			//!< イベント種別
    private string			m_strMapName = string.Empty;			//!< マップ名
    
    private int			m_iGold = 0;							//!< ゴールドポンプ
    private int			m_iMana = 0;							//!< マナポンプ
    private int			m_iResource = 0;						//!< リソースポンプ
    private int			m_iCrystal = 0;							//!< クリスタル施設
    /// <summary>
    /// Empty for non-special maps. Special maps copy the server's item ID list.
    /// </summary>
    private List<int>	m_iGetItemID;							//!< 取得アイテムIDリスト
    /// <summary>
    /// Both factors stay 0.0 from the constructor unless the special-map Initialize sets them. That
    /// overload uses 3.0 and 0.6 when the server sends no factors.
    /// </summary>
    private double		m_dGetFactorWin;						//!< アイテム取得確率.勝ち.
    private double		m_dGetFactorLose;						//!< アイテム取得確率.負け.
    private bool		m_bSpLastStage = false;					//!< スペシャルマップ最終ステージチェック
    private int			m_iStageBG = 0;							//!< マップで使用する背景
    private bool		m_bNotBreakRush = false;				//!< BreakRushが行われたかの状態
    /// <summary>
    /// Only the special-map Initialize creates this. Null means no gimmick rules, and every rule
    /// query then returns its default.
    /// </summary>
    private NpcGimmickData			m_pGimmickData = null;						//!< ギミック
    
    
    //----------------------------------------------------------------------------------------------
    /*
		@brief	コンストラクタ
    */
    //----------------------------------------------------------------------------------------------
    public NpcMapData()
    {
        m_strMapID = string.Empty;
        m_strEventID = string.Empty;
        m_strEventKind = string.Empty;
        m_strMapName = string.Empty;
        
        m_iGold = 0;
        m_iMana = 0;
        m_iResource = 0;
        m_iCrystal = 0;
        // The item list is created here so that GetItemNum and GetItemID work even before any
        // Initialize call.
        m_iGetItemID = new List<int>();
        m_dGetFactorWin = 0.0;
        m_dGetFactorLose = 0.0;
        m_bSpLastStage = false;
        m_iStageBG = 0;
        m_bNotBreakRush = false;
    }
    
    //----------------------------------------------------------------------------------------------
    /*
		@brief	初期化
		@param[in]	pMapData		マップデータ
    */
    //----------------------------------------------------------------------------------------------
    public void		Initialize( ResultNpcMapData pMapData )
    {
        // A null result returns early and leaves every field as it was. Otherwise the event fields
        // are cleared, so GetEventID and GetEventKind return 0 for this map.
        if( pMapData == null )  return;
        
        m_strMapID = pMapData.mapid;
        m_strEventID = string.Empty;
        m_strEventKind = string.Empty;
        // The map name arrives Base64-encoded and is decoded through GlobalVariable.
        m_strMapName = GlobalVariable.Instance.ConvertBase64ToString(pMapData.mapname);
        
        // int.Parse throws on a missing or non-numeric value. The fields assigned above stay
        // changed when that happens.
        m_iGold = int.Parse( pMapData.gold );
        m_iMana = int.Parse( pMapData.mana );
        m_iResource = int.Parse( pMapData.resource );
        m_iCrystal = int.Parse( pMapData.garnestone );
        m_iGetItemID = new List<int>();
        m_iStageBG = 0;
        // Item factors, the special last-stage flag and gimmick data are not touched here, so they
        // keep whatever an earlier call set.
        m_bNotBreakRush = false;
    }
    
    //----------------------------------------------------------------------------------------------
    /*
		@brief	スペシャルマップ初期化
		@param[in]	pMapData		マップデータ
    */
    //----------------------------------------------------------------------------------------------
    public void		Initialize( ResultSpecialMapData pMapData )
    {
        if( pMapData == null )  return;
        
        m_strMapID = pMapData.mapid;
        // Event ID and kind are stored as text and parsed back to int by GetEventID and
        // GetEventKind.
        m_strEventID = pMapData.eventid.ToString();
        m_strEventKind = pMapData.eventkind.ToString();
        m_strMapName = GlobalVariable.Instance.ConvertBase64ToString(pMapData.mapname);
        m_iGold = int.Parse( pMapData.gold );
        m_iMana = int.Parse( pMapData.mana );
        m_iResource = int.Parse( pMapData.resource );
        m_iCrystal = int.Parse( pMapData.garnestone );
        m_iStageBG = int.Parse( pMapData.stagebg );
        
        m_iGetItemID = new List<int>();
        if( pMapData.itemid != null )
        {
			// The server list is copied into a new List, so later changes to pMapData.itemid do
			// not affect this map.
			m_iGetItemID = new List<int>(pMapData.itemid);
		}
        // These fallback factors apply when the server sends no itemgetfactor list or an empty
        // one.
        m_dGetFactorWin = 3.0;
        m_dGetFactorLose = 0.6;
        
        if( pMapData.itemgetfactor != null && pMapData.itemgetfactor.Count > 0 )
        {
			// A non-empty list must hold at least two values, because index 1 is read as the loss
			// factor.
			m_dGetFactorWin = pMapData.itemgetfactor[0];
			m_dGetFactorLose = pMapData.itemgetfactor[1];
        }
        m_bNotBreakRush = false;
		// Gimmick data is rebuilt or cleared on every call, so an old gimmick never survives a
		// reload that has no gimmickdata.
		m_pGimmickData = null;
		if (pMapData.gimmickdata != null) {
			m_pGimmickData = new NpcGimmickData();
			m_pGimmickData.Initialize(pMapData.gimmickdata);
		}
    }
    
    //----------------------------------------------------------------------------------------------
    /*
		@brief	スペシャルマップ最終ステージ状態のセット
		@param[in]	bVal		状態
    */
    //----------------------------------------------------------------------------------------------
    public void		SetSpecialMapLastStage( bool bVal )
    {
        m_bSpLastStage = bVal;
    }
    
    //----------------------------------------------------------------------------------------------
    /*
		@brief	ステージ名称の設定
		@param[in]	name		名称
    */
    //----------------------------------------------------------------------------------------------
    public void		SetStageName( string name )
    {
        // Replaces the name decoded from the server.
        m_strMapName = name;
    }
    
    //----------------------------------------------------------------------------------------------
    /*
		@brief		イベントIDの取得
		@return	イベントID
    */
    //----------------------------------------------------------------------------------------------
    public int		GetEventID()
    {
        int     iRet = 0;
        // TryParse yields 0 when the stored text is not a number. That includes maps set up by the
        // non-special Initialize.
        int.TryParse( m_strEventID, out iRet );
        return iRet;
    }
    
    //----------------------------------------------------------------------------------------------
    /*
		@brief		イベント種別の取得
		@return	イベント種別
    */
    //----------------------------------------------------------------------------------------------
    public int		GetEventKind()
    {
        int     iRet = 0;
        int.TryParse( m_strEventKind, out iRet );
        return iRet;
    }
    
    //----------------------------------------------------------------------------------------------
    /*
		@brief	マップIDの取得
		@return	マップID
    */
    //----------------------------------------------------------------------------------------------
    public string		GetMapID()
    {
        return m_strMapID;
    }
    
    //----------------------------------------------------------------------------------------------
    /*
		@brief	ステージ名称の取得
		@return		名称
    */
    //----------------------------------------------------------------------------------------------
    public string	GetStageName()
    {
        return m_strMapName;
    }
    
    //----------------------------------------------------------------------------------------------
    /*
		@brief		ゴールドの取得
		@return	ゴールド
    */
    //----------------------------------------------------------------------------------------------
    public int		GetGold()
    {
        return m_iGold;
    }
    
    //----------------------------------------------------------------------------------------------
    /*
		@brief	マナの取得
		@return	マナ
    */
    //----------------------------------------------------------------------------------------------
    public int		GetMana()
    {
        return m_iMana;
    }
    
    //----------------------------------------------------------------------------------------------
    /*
		@brief	リソースの取得
		@return	リソース
    */
    //----------------------------------------------------------------------------------------------
    public int		GetResource()
    {
        return m_iResource;
    }
    
    //----------------------------------------------------------------------------------------------
    /*
		@brief	クリスタルの取得
		@return	クリスタル
    */
    //----------------------------------------------------------------------------------------------
    public int		GetCrystal()
    {
        return m_iCrystal;
    }
    
    //----------------------------------------------------------------------------------------------
    /*
		@brief	スペシャルマップ最終ステージ状態を返す
		@return	状態
    */
    //----------------------------------------------------------------------------------------------
    public bool		IsSpecialMapLastStage()
    {
        return m_bSpLastStage;
    }
    
    //----------------------------------------------------------------------------------------------
    /*
		@brief	使用背景
		@return		背景
    */
    //----------------------------------------------------------------------------------------------
    public int		GetStageBG()
    {
        return m_iStageBG;
    }
    
    
    //----------------------------------------------------------------------------------------------
    /*
		@brief	アイテムIDの個数
		@return		個数
    */
    //----------------------------------------------------------------------------------------------
    public int		GetItemNum()
    {
        return m_iGetItemID.Count;
    }
    
    //----------------------------------------------------------------------------------------------
    /*
		@brief	アイテムIDの取得
		@param[in]	index		インデックス
		@return	アイテムID
    */
    //----------------------------------------------------------------------------------------------
    public int		GetItemID( int index )
    {
        // An index at or past the count returns 0 instead of throwing, but a negative index still
        // throws.
        if( m_iGetItemID.Count <= index )   return 0;
        return m_iGetItemID[index];
    }
    
    //----------------------------------------------------------------------------------------------
    /*
		@brief	アイテム確率.勝ち
		@return	確率
    */
    //----------------------------------------------------------------------------------------------
    public double		GetItemFactorWin()
    {
        return m_dGetFactorWin;
    }
    
    //----------------------------------------------------------------------------------------------
    /*
		@brief	アイテム確率.負け
		@return	確率
    */
    //----------------------------------------------------------------------------------------------
    public double		GetItemFactorLose()
    {
        return m_dGetFactorLose;
    }

	//----------------------------------------------------------------------------------------------
	/*
		@brief	ブレイクラッシュの禁止状態か?
		@retval	true	禁止状態	
		@retval	false	禁止状態ではない
	*/
	//----------------------------------------------------------------------------------------------
	public bool IsDisableBreakRush()
	{
		// Without gimmick data no rule is disabled, so this query and the ones below default to
		// false.
		if( m_pGimmickData == null )	return false;
		return m_pGimmickData.IsDisableBreakRush();
	}

	//----------------------------------------------------------------------------------------------
	/*
		@brief	ZOC制限が禁止状態か?
		@retval	true	禁止状態
		@retval	false	禁止状態ではない
	*/
	//----------------------------------------------------------------------------------------------
	public bool IsDisableZocLimit()
	{
		if( m_pGimmickData == null )	return false;
		return m_pGimmickData.IsDisableZocLimit();
	}

	//----------------------------------------------------------------------------------------------
	/*
		@brief	タイフーンが禁止状態か?
		@retval	true	禁止状態
		@retval	false	禁止状態ではない
	*/
	//----------------------------------------------------------------------------------------------
	public bool IsDisableTyphoon()
	{
		if( m_pGimmickData == null )	return false;
		return m_pGimmickData.IsDisableTyphoon();
	}

	//----------------------------------------------------------------------------------------------
	/*
		@brief	ヒーローが禁止状態か?
		@retval	true	禁止状態
		@retval	false	禁止状態ではない
	*/
	//----------------------------------------------------------------------------------------------
	public bool IsDisableHero()
	{
		if( m_pGimmickData == null )	return false;
		return m_pGimmickData.IsDisableHero();
	}

	//----------------------------------------------------------------------------------------------
	/*
		@brief	本拠地を破壊したら勝利状態か?
		@retval	true	可能
		@retval	false	不可能
	*/
	//----------------------------------------------------------------------------------------------
	public bool		IsWinToBreakMainBase()
	{
		if( m_pGimmickData == null )	return false;
		return m_pGimmickData.IsWinToBreakMainBase();
	}


	//----------------------------------------------------------------------------------------------
	/*
		@brief	タップ開始座標
		@return	タップ開始座標
	*/
	//----------------------------------------------------------------------------------------------
	public FacilityBlockPos	GetTapStartPos()
	{
		// Without gimmick data, each call returns a freshly constructed FacilityBlockPos.
		if( m_pGimmickData == null )	return new FacilityBlockPos();
		return m_pGimmickData.GetTapStartPos();
	}

	//----------------------------------------------------------------------------------------------
	/*
		@brief	ギミックデータを返す
		@return	ギミックデータ
	*/
	//----------------------------------------------------------------------------------------------
	public NpcGimmickData	GetGimmickData()
	{
		// Null for maps set up by the non-special Initialize, or when the server sent no gimmick
		// block, so callers must check.
		return m_pGimmickData;
	}
};
