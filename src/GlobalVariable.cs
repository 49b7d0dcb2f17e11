/*
 * Keeps the game's shared runtime state in one scene object that survives scene loads. That state
 * covers the player's and opponent's save data, battle and replay settings, currencies, storage,
 * slimes, events and a seeded random source, plus helpers that spawn dialogs, menus and the
 * loading screen under "UI/Camera/Anchor". Awake marks extra copies for destruction, keeps the
 * first copy across scenes and builds its helpers; Initialize then creates default save data and
 * starts the other managers, and SetPlayerInfo later swaps in loaded data while backfilling units,
 * magic, heroes and decorations. Shield, event, stamina, slime and start-up checks read
 * GetNowTime, which adds device-elapsed UTC time to the value given to SetServerTime, so that call
 * belongs before time-based logic. Currency changes go through AddAssetCost and UseAssetCost,
 * which refresh the facility upgrade icons after each change, and every dialog method closes the
 * open dialog before creating its own.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using LitJson;

using UnityEngine;

/// <summary>
/// Apart from the constants, the image version numbers, GetGameObject and ResourceLoad, everything
/// here is instance state, so callers reach it through Instance. Field initializers anywhere in the
/// class, including those declared near the end, run when the component is created, before Awake.
/// </summary>
public class GlobalVariable : MonoBehaviour
{
    /** Replay speed, indexed as the battle's speed button cycles it. */
    public enum BattlePlaySpeed { x1, x2, x4 }

    /** サーバー通信を行わずにフロント側でデバッグする場合はtrue */
    private const bool m_bServerNotConnect = false;
    /** デバッグ用の各種機能を起動するフラグ */
    private const bool m_bDebugMode = true;
    /** IAP機能の有効フラグ */
    public const bool ENABLE_IAP = true;
    /** クリスタル購入時のレシート確認スキップフラグ */
    public const bool BuyCrystalSkipReceipt = false;

    /** デバック用フラグ(ファイル出力) */
    private bool m_bUseDebugOutput = false;
    /// <summary>
    /// Filled lazily by the Instance getter and never assigned by Awake. So the first Instance read
    /// after a scene load performs a FindObjectOfType search, and later reads reuse the cached
    /// reference.
    /// </summary>
    protected static GlobalVariable instance;

    /// <summary>
    /// Static numbers kept alongside the instance state and readable without Instance; no member of
    /// this class reads or writes them after these initializers.
    /// </summary>
    public static int TitleImageVersion = 2;
    public static int TutorialImageVersion = 7;
    public static int CharaImageVersion = 2;
    public static int SingleMapBannaerImageVersion = 1;

    /** モニュメントが表示されているかどうか */
    private bool m_bActiveMonument = false;
    /// <summary>
    /// Returns null when no GlobalVariable is loaded, and in that case repeats the search on every
    /// read because the cache stays null.
    /// </summary>
    public static GlobalVariable Instance {
        get {
            if (instance == null) {
                instance = (GlobalVariable)FindObjectOfType (typeof(GlobalVariable));
            }
            return instance;
        }
    }

    /** 決済機能のシャットダウンフラグ */
    private bool m_bPaymentServiceClosed = false;

    /** おしらせのウィンドウが開いているか */
    private bool m_bNoteScreen = false;

    /** ブーストメニューの有効フラグ */
    private bool m_bBoostMenuFlag = true;

    /// <summary>
    /// 決済機能が使用できるか確認
    /// </summary>
    /// <returns>クローズしていない:true クローズした:false</returns>
    public bool IsPaymentService()
    {
        // Inverted so callers ask whether payment is usable: true from start-up until
        // SetPaymentService receives a nonzero value.
        return !m_bPaymentServiceClosed;
    }

    /// <summary>
    /// 決済機能のクローズ状態を設定
    /// </summary>
    /// <param name="iVal">0:使用可能 0以外:クローズ</param>
    public void SetPaymentService(int iVal)
    {
        // Clearing first makes each call overwrite the earlier state, so SetPaymentService(2)
        // closes payment and a later SetPaymentService(0) reopens it.
        m_bPaymentServiceClosed = false;
        if (iVal != 0)
        {
            m_bPaymentServiceClosed = true;
        }
    }

    /**
     * @brief   子オブジェクトを名前で取得
     * @param   pParent 親オブジェクト
     * @param   name    子オブジェクト名
     * @return  見つからない場合はnull
     */
    public static GameObject GetGameObject(GameObject pParent, string name)
    {
        // Transform.FindChild looks only at direct children of pParent, or follows a '/'-separated
        // path, so a grandchild is not found by its bare name. A null pParent throws before any
        // search happens.
        Transform pChild = pParent.transform.FindChild(name);
        if (pChild != null)
        {
            return pChild.gameObject;
        }
        return null;
    }

    /** 最後の通信から20秒以上経過しているか */
    public bool CheckTimeOut()
    {
        // Measured with the device's local clock, matching ResetTime. Before ResetTime is ever
        // called the stored time is default(DateTime), so the difference is huge and this reports
        // a timeout. Example: after ResetTime at 10:00:00, a call at 10:00:19 returns false and
        // one at 10:00:20 returns true.
        if (DateTime.Now.Subtract(m_tUpdateLastDate).TotalSeconds >= 20d)
        {
            return true;
        }
        return false;
    }

    /** 起動から3時間以上経過しているか */
    public bool CheckGameTimeLimit()
    {
        // Both the start time and now come from GetNowTime, so any offset between the server and
        // device clocks cancels out. Example: SetStartUpTime at 09:00 server time makes this false
        // at 11:59 and true from 12:00. Without SetStartUpTime the start is default(DateTime) and
        // the result is true.
        if (GetNowTime().Subtract(m_tStartUpDate).TotalHours >= 3d)
        {
            return true;
        }
        return false;
    }

    /** 最後に通信した時間を更新 */
    public void ResetTime()
    {
        // Uses DateTime.Now rather than GetNowTime because CheckTimeOut compares against
        // DateTime.Now; stamping with the other clock would make the 20-second test compare two
        // different clocks.
        m_tUpdateLastDate = DateTime.Now;
    }

    /** 開始時間を設定 */
    public void SetStartUpTime()
    {
        // Recorded with GetNowTime so CheckGameTimeLimit measures in the same clock. Calling it
        // after SetServerTime keeps the start and the later readings on one server-based timeline.
        m_tStartUpDate = GetNowTime();
    }

    /** 最後に通信した時間を取得 */
    public DateTime GetUpdateLastTime()
    {
        return m_tUpdateLastDate;
    }

    /** ログ出力 */
    public void OutputLog(string log)
    {
    }

    /** サーバー通信を行わないかどうか */
    public bool IsServerNotConnect()
    {
        // m_bServerNotConnect is a compile-time constant, so this result changes only when that
        // constant is edited.
        return m_bServerNotConnect;
    }

    /** デバッグモードかどうか */
    public bool IsDebugMode()
    {
        return m_bDebugMode;
    }

    /** ブーストメニューが有効かどうか */
    public bool IsBoostMenu()
    {
        // No member of this class assigns m_bBoostMenuFlag after its initializer, so this returns
        // true.
        return m_bBoostMenuFlag;
    }

    /** モニュメントが表示されているかどうか */
    public bool IsActiveMonument()
    {
        // Like the boost flag, m_bActiveMonument is never assigned after its initializer in this
        // class, so this returns false.
        return m_bActiveMonument;
    }

    /** リマッチフラグの取得 */
    public bool IsRematchFlag()
    {
        return m_bRematchFlag;
    }

    /** リマッチフラグの設定 */
    public void SetRematchFlag(bool bFlag)
    {
        // Read by SetPlayerInfo and _AddUnitData. While it is true, rental units survive
        // SetPlayerInfo, and the employment placement reset and camp conversion are skipped, so
        // set it before passing in new player data.
        m_bRematchFlag = bFlag;
    }

    /** おしらせのウィンドウが開いているか */
    public bool IsNoteScreen()
    {
        return m_bNoteScreen;
    }

    /** おしらせのウィンドウの状態設定 */
    public void SetNoteScreen(bool bFlag)
    {
        m_bNoteScreen = bFlag;
    }

    //セーブデータ
    private PlayerSaveData m_pPlayerSaveData = null;
    /// <summary>
    /// Null until SetEnemyInfo or SetDummyEnemyInfo runs; GetEnemyInfo returns it as is, so callers
    /// before either call receive null.
    /// </summary>
    private PlayerSaveData m_pEnemySaveData = null;
    //保護時間が切れる時間
    private System.DateTime m_tShieldDateTime;
    //戦闘で死ぬ時間
    private System.DateTime m_tBattleDateTime;

    // 施設シールド情報
    private ServerDefenseInfo m_pServerDefenseInfo = null;

    //HpBarオブジェクト
    private GameObject m_pHpBarObj;
    //ZOCオブジェクト
    private GameObject m_pZocObject;
    //TypeIconオブジェクト
    private GameObject m_pTypeIconObj;

    /** バトルのプレイタイプ */
    private BattlePlayType m_eBattlePlayType;
    /** リプレイタイプ */
    private ReplayType m_eReplayType;

    /** 通常リプレイ用のID */
    public string m_strReplaySeqID;
    //必要マナ
    private int m_iMatchingCost;

    /** 廃棄プレイの必要コスト */
    private int m_iRecoveryCost;

    //戦闘で得られた素材
    private BattleGetMaterial m_pBattleGetMaterial;
    //戦闘での最大素材
    private BattleGetMaterial m_pBattleGetMaterialMax;

    /** 回収リプレイのアイテム管理 */
    private RecoveryItemManager m_pRecoveryItemManager;

    /** 戦闘リプレイ時の累積パラメーター */
    private ReplayResultMaxData m_pReplayResultData;

    /** システムデータ */
    private PlayerSystemData m_pPlayerSystemData;

    /** レンタルヒーローの情報 */
    private List<RentalHeroInfo> m_pRentalHeroList;

    /** 指定したサーバーのレンタルヒーロー情報 */
    private List<ServerHeroData> m_pServerRentalHeroList;

    /** リプレイデータから変換したプレイヤーのデータ */
    private ReplayPlayerData m_pReplayPlayerData;

    /** ダイアログボックスオブジェクト */
    private GameObject m_pDialogBoxObj;
    /** ダイアログボックスマネージャ */
    private DialogBoxManager m_pDialogBoxMng = null;

    //研究所の強化メニューオブジェクト
    private GameObject m_pLaboAdvanceMenuObj;
    //研究所の強化メニューマネージャ
    private LaboAdvanceMenuManager m_pLaboAdvanceMenuMng;

    //防衛結果オブジェクト
    private GameObject m_pDefenseMenuObj;
    //防衛結果マネージャ
    private DefenseMenuManager m_pDefenseMenuMng;

    //ロード中オブジェクト
    private GameObject m_pLoadingObj;

    // ヒーローのブースト情報
    private bool m_bheroBaseBoostFlag = false;
    /// <summary>
    /// Starts at 1, the same value IsHeroBaseBoost hands out when the boost flag is off, so callers
    /// see 1 until SetHeroBeseInfo copies a real boost value.
    /// </summary>
    private int m_iHeroBaseBoostValue = 1;

    // 戦闘相手のインデックス
    private int m_iNpcIndex = 0;

    // 戦闘相手のマップ情報
    private NpcMapData m_pNpcMapData;
    
    // スペシャルマップフラグ
    private bool m_bSpStageSelect = false;

    // イベント表示しているマップID
    private int m_iSpecialMapEventID = -1;

    // システム情報の表示フラグ
    private bool m_bDispInfomation = false;

    /** ランダムクラス */
    private InuRandom m_pRandomClass;

    // サーバーからのお知らせ情報
    private ServerNoticeValue m_pServerNoticeValue;

    // サーバーからレンタルヒーローの残数
    private List<ServerRentalCount> m_pServerRentalCount;

    // サーバーからの強制的にお知らせ表示フラグ
    private bool m_bForceNoticeFlag = false;

    // スライムの出現率補正
    private float m_fSlimeEmergenceCoefficient = 0f;
    /// <summary>
    /// The red and gold emergence corrections start at 0 like the blue one and change only through
    /// SetSlimeEmergenceCoefficient.
    /// </summary>
    private float m_fRedSlimeEmergenceCoefficient = 0f;
    private float m_fGoldSlimeEmergenceCoefficient = 0f;
    
    // スライムの最大数、獲得補正、出現間隔
    private int m_iSlimeMax = 6;
    /// <summary>
    /// Per-type caps, acquisition corrections and intervals. Each slime Get and Set method picks
    /// among the three fields of a group with a switch on SlimeType, so a new slime type needs a
    /// field in every group and a case in every switch.
    /// </summary>
    private int m_iRedSlimeMax = 6;
    private int m_iGoldSlimeMax = 6;
    private float m_fSlimeGetCoefficient = 5f;
    private float m_fRedSlimeGetCoefficient = 5f;
    private float m_fGoldSlimeGetCoefficient = 5f;
    /// <summary>
    /// Three-hour defaults, changed by SetSlimeInterval. GetSlimeLastDate also uses them to
    /// back-date a missing last time, and GetSlimeInterval falls back to the same three hours for
    /// an unlisted type.
    /// </summary>
    private TimeSpan m_tSlimeInterval = new TimeSpan(3, 0, 0);
    private TimeSpan m_tRedSlimeInterval = new TimeSpan(3, 0, 0);
    private TimeSpan m_tGoldSlimeInterval = new TimeSpan(3, 0, 0);

    // レートブレイクイベントのガーネストーン比率
    private float m_fBreakRushGarnestone;

    // 拠点レベル
    private int m_iFortressLevel = 0;

    // デバッグ用UID
    private string m_strDebugUID;

    // デバッグで使うカーソルオブジェクト
    private GameObject m_pCursorObj;
    // デバッグで使うカーソルコントローラ
    private ControlIconManager m_pControlIconMng;

    //デバック用のファイル情報
    private FileInfo m_pFileInfo;
    //デバック用　出力StreamWriter
    private StreamWriter m_pStreamWriter;

    //最後通信した時間
    private DateTime m_tUpdateLastDate;

    //開始時間
    private DateTime m_tStartUpDate;

    //アチーブメント達成状態Backup
    public int[] m_sAchieveBackup = null;
    //アチーブメント開放状態backup
    public int[] m_sAchieveOpenBackup = null;

    //戦闘での獲得リソース
    private BattleGetMaterial    m_pBatlleGetResource;
    
    //戦闘時間
    private int m_iBattleTime = 0;
    
    //特殊イベント情報
    private List<SpecialEventItem> m_pSpecialEventList = null;
    
    //1日のランキングお知らせ情報
    private RankingAnnounceItem m_pRankingAnnounceItem = null;
    
    //1日ランキングお知らせオブジェクト
    private GameObject m_pRankingAnnounceObj;
    
    //1日ランキングお知らせマネージャ
    private RankingAnnounceManager m_pRankingAnnounceMng;

    // リマッチのフラグ
    private bool m_bRematchFlag = false;

    //錬金術変換率パラメーター
    private int[]           m_pAlchemyParam = null;
    
    //換金所換算率パラメーター
    private ConvRefValue[]  m_pConvRefParam = null;

    //ランダム回数確認
    private ulong           m_ulRandomCount = 0;

    /** バトル難易度 */
    private BattleLevel m_eBattleLevel = BattleLevel.Easy;
    //サーバーセッションID
    private string m_pServerSID = string.Empty;
    //マップ閲覧中プレイヤーUID
    private string m_pMapViewPID = string.Empty;

    //最後に選択されているシーン情報
    private SceneMode m_eLastSceneMode = SceneMode.Title;

    //お知らせ用のURL
    private string m_strNoticeURL = "http://notice-storage.example/notice-stg/index.html";
    //ログインレワード表示フラグ
    private bool m_bLoginReward = true;

    // 解禁日数
    private int m_iAcquireChanOpenDays = 7;

    /**
	 * @brief	起動時の初期化
	 */
    void Awake()
    {
        // 既に存在する場合は破棄
        GameObject[] pObjList = GameObject.FindGameObjectsWithTag("GlovalVariable");
        // The count includes this object, so a value above 1 means another copy tagged
        // "GlovalVariable" already exists, such as the one kept from an earlier scene. The check
        // works only if every copy carries that exact tag.
        if (pObjList.Length > 1)
        {
            // Destroy takes effect at the end of the frame, so the rest of Awake still runs on the
            // copy being discarded.
            Destroy(gameObject);
        }
        else
        {
            // Keeps the surviving copy, and the HpBar2, ZocBlock and TypeIcon children found
            // below, alive across scene loads.
            DontDestroyOnLoad(gameObject);
        }

        // Caps rendering at 30 frames per second for the whole app, since this object is created
        // at start-up and persists.
        Application.targetFrameRate = 30;

        // Created here so GetSystemData is non-null before Initialize reads the language and
        // volumes; SetSystemData may later replace it with loaded data.
        m_pPlayerSystemData = new PlayerSystemData(true);

        // The three template children are looked up by name and hidden, and GetHpBarObject,
        // GetZocObject and GetTypeIconObject hand out these inactive objects. A missing child
        // makes FindChild return null and the .gameObject access throw.
        m_pHpBarObj = transform.FindChild("HpBar2").gameObject;
        m_pHpBarObj.SetActive(false);
        m_pZocObject = transform.FindChild("ZocBlock").gameObject;
        m_pZocObject.SetActive(false);
        m_pTypeIconObj = transform.FindChild("TypeIcon").gameObject;
        m_pTypeIconObj.SetActive(false);

        // Starting each UI slot at null lets IsShowDialog, CloseDialog and LoadingObjDispOn treat
        // the slot as empty until something is created.
        m_pDialogBoxObj = null;
        m_pDialogBoxMng = null;
        m_pLaboAdvanceMenuObj = null;
        m_pLaboAdvanceMenuMng = null;
        m_pDefenseMenuObj = null;
        m_pDefenseMenuMng = null;
        m_pCursorObj = null;
        m_pControlIconMng = null;
        m_pLoadingObj = null;

        // Only an exact 960 by 640 screen changes the UI root's manual size here; DisplayScaling
        // sets 1136 by 640 separately. On this path a scene without a "UI" object carrying
        // UIRootScale throws.
        if (Screen.width == 960 && Screen.height == 640)
        {
            UIRootScale pRootScale = GameObject.Find("UI").GetComponent<UIRootScale>();
            pRootScale.manualWidth = 960;
            pRootScale.manualHeight = 640;
        }

        // Both end times start at the moment of Awake, so IsShieldTime turns false as soon as
        // GetNowTime passes it. This lasts until SetShieldEndTime or SetBattleEndTime loads real
        // values.
        m_tShieldDateTime = GetNowTime();
        m_tBattleDateTime = GetNowTime();

        // These lists and helpers are allocated up front so Add, Clear and Count calls made before
        // any server data arrives do not meet null.
        m_pRentalHeroList = new List<RentalHeroInfo>();
        m_pServerRentalHeroList = new List<ServerHeroData>();
        m_pRandomClass = new InuRandom();
        m_pServerNoticeValue = new ServerNoticeValue();
        m_pServerRentalCount = new List<ServerRentalCount>();
        m_strNoticeURL = "http://notice-storage.example/notice-stg/index.html";
        m_pSpecialEventList = new List<SpecialEventItem>();
        m_pRankingAnnounceItem = null;
    }

    /**
	 * @brief	各マネージャーの初期化
	 */
    public void Initialize()
    {
        // Builds the default player before anything else. Doing so registers its level arrays with
        // CharacterManager and MagicManager ahead of their Initialize calls below.
        _SetDefaultSaveData();

        FacilityDataManager.Instance.DebugFileLoad();

        // Volumes are stored as whole numbers and scaled by 0.01 here: a bgmVolume of 80 becomes
        // 0.8f.
        MessageManager.Instance.Initialize(GetSystemData().GetLanguage());
        SoundManager.Instance.SetVolumeBGM(GetSystemData().bgmVolume * 0.01f);
        SoundManager.Instance.SetVolumeSE(GetSystemData().seVolume * 0.01f);
        CharacterManager.Instance.Initialize();
        SkillManager.Instance.Initialize();
        MonumentManager.Instance.Initialize();
        SpecialDecoManager.Instance.Initialize();
        MagicManager.Instance.Initialize();
        AchievementManager.Instance.Initialize();
        TutorialManager.Instance.Initialize();
        FacilityAutoUpload.Instance.Initialize();

        // One slot for each iType that SetConvRefParam accepts (0 gold, 1 mana, 2 resource per its
        // comment). The slots stay null until filled, so GetConvRefValue or GetConvRefCrystalValue
        // on an unfilled slot dereferences null.
        m_pConvRefParam = new ConvRefValue[3];
    }

    /**
	 * @brief	初期セーブデータの作成
	 */
    public void SetDefaultSaveData()
    {
        _SetDefaultSaveData();
    }

    /**
	 * @brief	初期セーブデータの作成
	 */
    void _SetDefaultSaveData()
    {
        // Replaces any current player data with a fresh object. Fields not assigned below, such as
        // pMonument, pSpDecoData, pStorageData, sWorker and sPushList, keep whatever the
        // PlayerSaveData constructor gives them.
        m_pPlayerSaveData = new PlayerSaveData();
        m_pPlayerSaveData.SetPlayerName();
        m_pPlayerSaveData.sLevel = new NumberInfo(1, 999);
        m_pPlayerSaveData.sHero = new NumberInfo(100, 100);
        m_pPlayerSaveData.sGold = new NumberInfo(0, 500);
        m_pPlayerSaveData.sMana = new NumberInfo(500, 500);
        m_pPlayerSaveData.sResource = new NumberInfo(69, 1000);
        m_pPlayerSaveData.sAchieveOpen = new int[100];
        m_pPlayerSaveData.sAchieve = new int[100];
        m_pPlayerSaveData.sNpcTable = new int[400];
        m_pPlayerSaveData.iFreeCrystal = 350;
        m_pPlayerSaveData.iCrystal = 0;
        // sTutorial is indexed without being allocated here, so the PlayerSaveData constructor
        // must already provide an array of at least six entries.
        m_pPlayerSaveData.sTutorial[0] = 0;
        m_pPlayerSaveData.sTutorial[5] = 14;
        m_pPlayerSaveData.iTutorialStep = 0;

        //キャラクターレベル情報
        m_pPlayerSaveData.pUnitLevel = new UnitLevelInfo[48];
        // One entry for each CharacterType value 0 to 47, created in enum order, so entry i
        // describes (CharacterType)i.
        for (int i = 0; i < 48; i++)
        {
            m_pPlayerSaveData.pUnitLevel[i] = new UnitLevelInfo();
            m_pPlayerSaveData.pUnitLevel[i].Initialize((CharacterType)i, 0);
        }
        // Registers the new level array with CharacterManager at once. SetPlayerInfo repeats this
        // for loaded data, and SetEnemyInfo uses the separate enemy method.
        CharacterManager.Instance.SetUnitLevelInfo(m_pPlayerSaveData.pUnitLevel);

        //キャラクター情報
        m_pPlayerSaveData.pUnit = new List<UnitInfo>();
        m_pPlayerSaveData.pEmployUnit = new List<EmploymentUnitInfo>();
        // Eight starting units, each with zero capacity, level zero and the rental flag off, in
        // the same argument order AddEmployUnit uses. _AddUnitData later adds any of these types
        // that loaded data lacks.
        CharacterType[] pUnitTypes = { CharacterType.PC_KNIGHT, CharacterType.PC_ARCHER, CharacterType.PC_SUCCUBUS, CharacterType.PC_GOLEM, CharacterType.PC_WIZARD, CharacterType.PC_DRAGONAR, CharacterType.PC_FAIRY, CharacterType.PC_CARBUNCLE };
        for (int i = 0; i < pUnitTypes.Length; i++)
        {
            UnitInfo pUnitData = new UnitInfo();
            pUnitData.Initialize(pUnitTypes[i], 0, 0, false);
            m_pPlayerSaveData.pUnit.Add(pUnitData);
        }

        //ヒーロー情報
        m_pPlayerSaveData.pHero = new List<HeroInfo>();
        m_pPlayerSaveData.pPossessHero = new List<HeroInfo>();
        // Sixteen starting heroes. The list index passed to Initialize becomes each hero's number,
        // and _AddHeroData continues that numbering by passing the current list count.
        CharacterType[] pHeroTypes = {
            CharacterType.HERO_MASTERKNIGHT, CharacterType.HERO_BARUKYURIA, CharacterType.HERO_MASTERMAHO, CharacterType.HERO_MASTERMICHAEL,
            CharacterType.HERO_NIGUGURATOFU_1, CharacterType.HERO_REDDRAGON, CharacterType.HERO_LEVIATHAN, CharacterType.HERO_ECHIDNA,
            CharacterType.HERO_VALKYRIE, CharacterType.HERO_NIGUGURATOFU_2, CharacterType.HERO_ACQUIRE_CHAN, CharacterType.HERO_WEDDINGANGEL,
            CharacterType.HERO_WEDDINGKNIGHT, CharacterType.HERO_AI, CharacterType.HERO_KIBA, CharacterType.HERO_BAKE };
        for (int i = 0; i < pHeroTypes.Length; i++)
        {
            HeroInfo pHeroInfo = new HeroInfo();
            pHeroInfo.Initialize(i, pHeroTypes[i]);
            m_pPlayerSaveData.pHero.Add(pHeroInfo);
        }

        //魔法レベル情報
        m_pPlayerSaveData.pMagicLevel = new MagicLevelInfo[7];
        // Seven magic level entries for MagicType values 0 to 6 in enum order, None included,
        // unlike _AddMagicData, which skips None.
        for (int i = 0; i < 7; i++)
        {
            m_pPlayerSaveData.pMagicLevel[i] = new MagicLevelInfo();
            m_pPlayerSaveData.pMagicLevel[i].Initialize((MagicType)i, 0);
        }
        // The level array is registered with MagicManager right after creation, mirroring the
        // CharacterManager call above.
        MagicManager.Instance.SetMagicLevelInfo(m_pPlayerSaveData.pMagicLevel);

        //魔法情報
        m_pPlayerSaveData.pMagic = new List<MagicInfo>();
        // Six starting magics at zero count; _AddMagicData later appends any other type in 0 to 6
        // apart from None.
        MagicType[] pMagicTypes = { MagicType.Explosion, MagicType.Rolling, MagicType.ClockUp, MagicType.Typhoon, MagicType.Fever, MagicType.FreshFlash };
        for (int i = 0; i < pMagicTypes.Length; i++)
        {
            MagicInfo pMagicData = new MagicInfo();
            pMagicData.Initialize(pMagicTypes[i], 0);
            m_pPlayerSaveData.pMagic.Add(pMagicData);
        }

        //施設情報
        FacilityDataManager.Instance.CreateDefaultSaveData(ref m_pPlayerSaveData.pFactoryData);
    }

    /**
	 * @brief	ダミーの敵データ作成
	 */
    public void SetDummyEnemyInfo()
    {
        // Sets only the name and the five counters; unit, hero, magic and facility lists are left
        // as the PlayerSaveData constructor makes them.
        m_pEnemySaveData = new PlayerSaveData();
        m_pEnemySaveData.SetPlayerName("敵");
        m_pEnemySaveData.sLevel = new NumberInfo(2, 2);
        m_pEnemySaveData.sHero = new NumberInfo(100, 100);
        m_pEnemySaveData.sGold = new NumberInfo(1000, 1000);
        m_pEnemySaveData.sMana = new NumberInfo(1000, 1000);
        m_pEnemySaveData.sResource = new NumberInfo(1000, 1000);
    }

    /**
	 * @brief	主キャラの保存用データのGET
	 */
    public PlayerSaveData GetPlayerInfo()
    {
        return m_pPlayerSaveData;
    }

    /**
	 * @brief	主キャラの保存用データのSET
	 */
    public void SetPlayerInfo(PlayerSaveData pData)
    {
        // Stores a new PlayerSaveData built from pData, then backfills and cleans it in a fixed
        // order: units, unit levels, magic, magic levels, heroes, hero timers, rental removal and
        // decorations. _AddUnitData and the rental step read m_eBattlePlayType and the rematch
        // flag, so both must be set before this call.
        m_pPlayerSaveData = new PlayerSaveData(pData);
        pData.SetPlayerNameFromBase64(pData.sNameArray);

        //キャラクター情報追加
        _AddUnitData();
        CharacterManager.Instance.SetUnitLevelInfo(m_pPlayerSaveData.pUnitLevel);

        //魔法の情報追加
        _AddMagicData();
        MagicManager.Instance.SetMagicLevelInfo(m_pPlayerSaveData.pMagicLevel);

        // Heroes are backfilled before the timer loop, so newly appended heroes also get
        // InitTimeFromData.
        _AddHeroData();
        //ヒーローの誕生日データ確認
        if (m_pPlayerSaveData.pHero != null)
        {
            for (int i = 0; i < m_pPlayerSaveData.pHero.Count; i++)
            {
                m_pPlayerSaveData.pHero[i].InitTimeFromData();
            }
        }

        if (m_pPlayerSaveData.pPossessHero != null)
        {
            for (int i = 0; i < m_pPlayerSaveData.pPossessHero.Count; i++)
            {
                m_pPlayerSaveData.pPossessHero[i].InitTimeFromData();
            }
        }

        // Outside replays, recovery plays and rematches, rented units from the saved data are
        // dropped; in those three modes they stay in the unit list.
        if (m_eBattlePlayType != BattlePlayType.Replay && m_eBattlePlayType != BattlePlayType.Recovery && !IsRematchFlag())
        {
            //レンタルキャラを除去
            int iCount = m_pPlayerSaveData.pUnit.Count;
            // Walks backwards so that RemoveAt cannot shift an unvisited entry into the current
            // index. Example: [Knight, RentalA, RentalB] removes index 2, then index 1, and keeps
            // Knight at 0.
            for (int i = iCount - 1; i >= 0; i--)
            {
                if (m_pPlayerSaveData.pUnit[i].IsRental())
                {
                    m_pPlayerSaveData.pUnit.RemoveAt(i);
                }
            }
        }

        // Decorations come last; among the save fields, _AddSpDecoData touches only pSpDecoData.
        _AddSpDecoData();
    }

    /**
	 * @brief	敵キャラの保存用データのGET
	 */
    public PlayerSaveData GetEnemyInfo()
    {
        return m_pEnemySaveData;
    }

    /**
	 * @brief	敵キャラの保存用データのSET
	 */
    public void SetEnemyInfo(PlayerSaveData pData)
    {
        // Unlike SetPlayerInfo, nothing is backfilled and rentals are kept; only the enemy level
        // array is registered and the hero timers are initialised.
        m_pEnemySaveData = new PlayerSaveData(pData);
        pData.SetPlayerNameFromBase64(pData.sNameArray);

        CharacterManager.Instance.SetEnemyUnitLevelInfo(m_pEnemySaveData.pUnitLevel);

        //ヒーローの誕生日データ確認
        if (m_pEnemySaveData.pHero != null)
        {
            for (int i = 0; i < m_pEnemySaveData.pHero.Count; i++)
            {
                m_pEnemySaveData.pHero[i].InitTimeFromData();
            }
        }

        if (m_pEnemySaveData.pPossessHero != null)
        {
            for (int i = 0; i < m_pEnemySaveData.pPossessHero.Count; i++)
            {
                m_pEnemySaveData.pPossessHero[i].InitTimeFromData();
            }
        }
    }

    /**
	 * @brief	キャラクター情報追加
	 */
    void _AddUnitData()
    {
        int iCapacity;
        bool bAdd;
        UnitInfo pUnitData;

        // The same eight types as the default roster, in a different order; the order only decides
        // where missing types are appended.
        CharacterType[] pAdd = { CharacterType.PC_KNIGHT, CharacterType.PC_ARCHER, CharacterType.PC_GOLEM, CharacterType.PC_DRAGONAR, CharacterType.PC_WIZARD, CharacterType.PC_SUCCUBUS, CharacterType.PC_CARBUNCLE, CharacterType.PC_FAIRY };
        for (int i = 0; i < pAdd.Length; i++)
        {
            bAdd = true;
            // Because of the break below, only the first unit of each type is examined, so a
            // second entry of the same type is not corrected here.
            for (int j = 0; j < m_pPlayerSaveData.pUnit.Count; j++)
            {
                pUnitData = m_pPlayerSaveData.pUnit[j];
                if (pUnitData.GetCharacterType() == pAdd[i])
                {
                    bAdd = false;
                    // A negative capacity is logged and clamped to zero before it is compared with
                    // the employment count.
                    if (pUnitData.GetCapacityNum() < 0)
                    {
                        DebugLog.Log("CharaID:" + (int)pUnitData.GetCharacterType() + "  CapacityNum:" + pUnitData.GetCapacityNum());
                        m_pPlayerSaveData.pUnit[j].SetCapacityNum(0);
                    }

                    // The capacity is resynchronised only when employment records exist; with
                    // none, the saved capacity stands until the zeroing pass below.
                    if (0 < GetEmploymentUnitCount())
                    {
                        // Counts records of this type that are not in camp. Example: three
                        // non-camp records and one camp record of this type give 3, which replaces
                        // any other saved capacity.
                        iCapacity = GetEmploymentUnitCount(pAdd[i], false);
                        if (iCapacity != pUnitData.GetCapacityNum())
                        {
                            DebugLog.Log("CharaID:" + (int)pUnitData.GetCharacterType() + "  SetCapacityNum:" + iCapacity);
                            m_pPlayerSaveData.pUnit[j].SetCapacityNum(iCapacity);
                        }
                    }

                    break;
                }
            }

            // A type with no entry at all is appended with zero capacity, level zero and the
            // rental flag off.
            if (bAdd)
            {
                pUnitData = new UnitInfo();
                pUnitData.Initialize(pAdd[i], 0, 0, false);
                m_pPlayerSaveData.pUnit.Add(pUnitData);
            }
        }

        // リプレイの場合は復元処理しない
        if (m_eBattlePlayType == BattlePlayType.Replay || m_eBattlePlayType == BattlePlayType.Recovery)
        {
            // In these modes the missing-type backfill and capacity resync above have already run;
            // only the placement handling below is skipped.
            return;
        }
       
        //ユニットの配置情報を復元
        if (m_bRematchFlag)
        {
            // A rematch returns here too, leaving capacities as the loop above produced them and
            // camp flags untouched.
            return;
        }

        //配置状態を0人にリセット
        if (m_pPlayerSaveData.pEmployUnit == null || m_pPlayerSaveData.pEmployUnit.Count <= 0)
        {
            // Reached only when there are no employment records: every non-hero unit's capacity
            // drops to zero, while hero entries keep theirs.
            for (int i = 0; i < m_pPlayerSaveData.pUnit.Count; ++i)
            {
                pUnitData = m_pPlayerSaveData.pUnit[i];
                // A hero has no employment record: the one set in the army stays.
                if (0 < pUnitData.GetCapacityNum() && !CharacterManager.Instance.IsHeroType(pUnitData.GetCharacterType()))
                {
                    pUnitData.SetCapacityNum(0);
                    DebugLog.Log("CharaID:" + (int)pUnitData.GetCharacterType() + "  Reset CapacityNum:");
                }
            }
        }

        // Each record still flagged as in camp is unflagged and adds one to the non-rental unit of
        // its type. Example: after the resync set a type to 3 from non-camp records, one camp
        // record of that type raises it to 4 and is no longer in camp.
        if (m_pPlayerSaveData.pEmployUnit != null && 0 <= m_pPlayerSaveData.pEmployUnit.Count)
        {
            EmploymentUnitInfo pEmployUnitInfo;
            for (int i = 0; i < m_pPlayerSaveData.pEmployUnit.Count; ++i)
            {
                pEmployUnitInfo = m_pPlayerSaveData.pEmployUnit[i];
                if (pEmployUnitInfo == null)
                {
                    continue;
                }
                if (pEmployUnitInfo.IsCamp())
                {
                    pEmployUnitInfo.SetCamp(false);
                    // AddEmployUnit creates a non-rental unit at zero capacity if the type has
                    // none, so every converted camp record lands in some unit's count.
                    AddEmployUnit(pEmployUnitInfo.GetCharacterType(), 1);
                }
            }
        }
    }
    /**
	 * @brief	魔法情報追加
	 */
    void _AddMagicData()
    {
        // Matches the seven-entry magic level array built in _SetDefaultSaveData.
        int iMax = 7;
        bool bAdd;
        MagicInfo pMagicData;
        MagicType eType;

        for (int i = 0; i < iMax; i++)
        {
            eType = (MagicType)i;
            // The loop covers MagicType values 0 to 6 and skips None.
            if (eType == MagicType.None)
            {
                continue;
            }
            bAdd = true;
            // Linear search of owned magic; a type is appended only when no entry of it exists, so
            // this pass adds no duplicates.
            for (int j = 0; j < m_pPlayerSaveData.pMagic.Count; j++)
            {
                pMagicData = m_pPlayerSaveData.pMagic[j];
                if (pMagicData.GetMagicType() == eType)
                {
                    bAdd = false;
                    break;
                }
            }
            // Missing types are appended with a zero count, after the entries already present.
            if (bAdd)
            {
                pMagicData = new MagicInfo();
                pMagicData.Initialize(eType, 0);
                m_pPlayerSaveData.pMagic.Add(pMagicData);
            }
        }
    }

    /**
	 * @brief	ヒーロー情報追加
	 */
    void _AddHeroData()
    {
        //ヘロータイプの数取得
        int iHeroMax = CharacterManager.Instance.GetHeroTypeNum();

        //マスターデータで存在しなくなったものを削除
        for (int i = 0; i < m_pPlayerSaveData.pHero.Count; i++)
        {
            HeroInfo pHeroInfo = m_pPlayerSaveData.pHero[i];
            if (!CharacterManager.Instance.IsHeroType(pHeroInfo.GetCharacterType()))
            {
                // Decrementing after RemoveAt makes the loop revisit the index that the next entry
                // moves into. Example: [HeroA, OldType, HeroB] removes index 1, steps back to 0,
                // then checks HeroB at index 1.
                m_pPlayerSaveData.pHero.RemoveAt(i);
                i--;
            }
        }

        //上記以外は不足していないのでチェックしない
        if (iHeroMax == m_pPlayerSaveData.pHero.Count)
        {
            // This shortcut compares counts only, so it relies on each hero type appearing at most
            // once in the list.
            return;
        }

        // Walks every hero type index that CharacterManager reports and appends each type with no
        // matching entry; null entries are passed over during the search.
        for (int i = 0; i < iHeroMax; i++)
        {
            bool bAdd = true;
            CharacterType eHeroType = CharacterManager.Instance.GetHeroType(i);
            for (int j = 0; j < m_pPlayerSaveData.pHero.Count; j++)
            {
                HeroInfo pHeroInfo = m_pPlayerSaveData.pHero[j];

                if (pHeroInfo == null)
                {
                    continue;
                }

                if (pHeroInfo.GetCharacterType() != eHeroType)
                {
                    continue;
                }

                bAdd = false;
                break;
            }

            if (bAdd)
            {
                HeroInfo pTmpInfo = new HeroInfo();
                // The new hero's number is the list count before it is added, continuing the
                // sequence started in _SetDefaultSaveData.
                pTmpInfo.Initialize(m_pPlayerSaveData.pHero.Count, eHeroType);
                m_pPlayerSaveData.pHero.Add(pTmpInfo);
            }
        }
    }

    /**
	 * @brief	モニュメント情報のFacilityDataに合わせた初期化処理
	 */
    public void AddMonumentData()
    {
        bool bRep = false;
        bool bAddData = false;
        // An empty list marks a first build, in which case every monument type is added whatever
        // the search below finds.
        if (m_pPlayerSaveData.pMonument.Count == 0)
        {
            bRep = true;
        }

        MonumentType eType;
        int iLevel = 0;
        int iMax = 0;
        int iFacilityDataNum = MapManager.Instance.GetFacilityDataCount();
        FacilityItem pItem = FacilityItemManager.Instance.GetItem(FacilityType.Fortress);
        FacilityLevelInfo pLevelInfo = FacilityItemManager.Instance.GetLevelInfo(pItem.GetItemID());

        // 拠点レベル取得
        for (int i = 0; i < iFacilityDataNum; i++)
        {
            FacilityBaseClass pBase = MapManager.Instance.GetFacilityData(i);

            if (pBase.GetFacilityType() != FacilityType.Fortress)
            {
                continue;
            }
            // The loop does not stop at the first Fortress, so iLevel ends as the level of the
            // last Fortress in map order; with no Fortress it stays 0.
            iLevel = pBase.GetLevel();
        }

        // Covers MonumentType values 0 to 2 and skips None; each type's cap comes from the
        // fortress level found above.
        for (int i = 0; i < 3; i++)
        {
            eType = (MonumentType)i;
            bool bAdd = true;
            //0が入ることはあってはいけないので弾く
            if (eType == MonumentType.None)
            {
                continue;
            }

            int iNum = 0;
            // The cap is looked up even for types that already exist; existing entries keep their
            // own maximum, which MonumentInfoMaxUpdate recomputes.
            iMax = FacilityItemManager.Instance.GetMonumentMax(iLevel, eType);

            MonumentSaveInfo pClass = new MonumentSaveInfo();
            for (int iMonumIndex = 0; iMonumIndex < m_pPlayerSaveData.pMonument.Count; iMonumIndex++)
            {
                MonumentSaveInfo pSaveInfo = m_pPlayerSaveData.pMonument[iMonumIndex];
                if (pSaveInfo == null)
                {
                    continue;
                }

                if (pSaveInfo.GetMonumentType() != eType)
                {
                    continue;
                }

                // Any existing entry of this type suppresses the add, not just the first one; null
                // entries are ignored.
                bAdd = false;
            }

            //未登録のモニュメントを追加
            if (bRep || bAdd)
            {
                // New entries start with a use count of zero and the fortress-based cap.
                pClass.Initialize(eType, iNum, iMax);
                m_pPlayerSaveData.pMonument.Add(pClass);
                bAddData = true;
            }
        }

        if (bAddData)
        {
            // The upload is queued once per call, and only when at least one monument entry was
            // added.
            FacilityAutoUpload.Instance.AddMonumentData();
        }
    }

    /**
	 * @brief	プレゼント情報のFacilityDataに合わせた初期化処理
	 */
    void _AddSpDecoData()
    {
        bool bRep = false;
        bool bAdd = false;

        // An empty decoration list is treated as a first build.
        if (m_pPlayerSaveData.pSpDecoData.Count == 0)
        {
            bRep = true;
        }

        // Scans FacilityType values 0 to 44 and keeps those that MapManager reports as special
        // decorations.
        for (int i = 0; i < 45; i++)
        {
            // bAdd is reset before the type filter, so each type starts as missing whatever the
            // previous type found.
            bAdd = true;

            FacilityType eType = (FacilityType)i;
            if (!MapManager.Instance.IsSpDeco(eType))
            {
                continue;
            }

            SpDecoSaveInfo pClass;
            for (int iSpDecoIdx = 0; iSpDecoIdx < m_pPlayerSaveData.pSpDecoData.Count; iSpDecoIdx++)
            {
                pClass = m_pPlayerSaveData.pSpDecoData[iSpDecoIdx];
                if (pClass == null)
                {
                    continue;
                }
                if (pClass.GetFacilityType() != eType)
                {
                    continue;
                }
                bAdd = false;
            }
            if (bRep || bAdd)
            {
                // Missing special decorations are added with a count of zero.
                pClass = new SpDecoSaveInfo();
                pClass.Initialize(eType, 0);
                m_pPlayerSaveData.pSpDecoData.Add(pClass);
            }
        }
    }
    
    /**
    * @brief    特別イベントの有効の有無
    */
    public bool CheckSpecialEvent()
    {
        // All four checks must pass: no tutorial running, a tutorial index that is neither 7 nor 5
        // or lower, and a Start tutorial index of 0. Example: index 6 or 8 with Start at 0 and no
        // running tutorial gives true, while index 7 gives false.
        if (TutorialManager.Instance.IsProcess())
        {
            return false;
        }
        
        if (GetPlayerInfo().GetTutorialIndex() == 7)
        {
            return false;
        }

        if (GetPlayerInfo().GetTutorialIndex() <= 5)
        {
            return false;
        }

        if (GetPlayerInfo().GetTutorialIndex( TutorialIndex.Start ) != 0)
        {
            return false;
        }
        return true;
    }

    /**
    * @brief    特別イベント情報のリセット
    * @note     毎回のマップ更新時にリセットする
    */
    public void ResetSpecialEventData()
    {
        // Empties the list; AddSpecialEventData then repopulates it, accepting only events that
        // are running at the moment of each add.
        m_pSpecialEventList.Clear();
    }

    /**
    * @brief    特別イベント情報の追加
    * @param    pItem  登録する情報
    */
    public void AddSpecialEventData(SpecialEventItem pItem)
    {
        // 開始前は登録しない
        if (GetNowTime() < pItem.GetStartTime())
        {
            return;
        }

        // 終了済みは登録しない
        if (pItem.GetEndTime() < GetNowTime())
        {
            return;
        }

        // Both guards use strict comparisons, so an event starting or ending exactly now is still
        // added. Example: with start 10:00 and end 12:00, it is added at 10:00 and at 12:00 but
        // not at 12:00:01.
        m_pSpecialEventList.Add(pItem);
    }

    /**
    * @brief    特別イベント情報の数を取得
    * @return   特別イベント情報数
    */
    public int GetSpecialEventNum()
    {
        return m_pSpecialEventList.Count;
    }

    /**
    * @brief    特別イベント情報の取得
    * @param    index  該当するイベント情報のインデックス
    * @return   特別イベント情報
    */
    public SpecialEventItem GetSpecialEvent(int index)
    {
        // List indexing throws ArgumentOutOfRangeException for an index outside 0 to
        // GetSpecialEventNum() minus one.
        return m_pSpecialEventList[index];
    }

    /**
    * @brief    特別イベント情報の取得
    * @param    eventID   該当するイベントのID
    * @param    eventKind 該当するイベント種類
    * @return   特別イベント情報
    */
    public SpecialEventItem GetSpecialEventFromEventID(int eventID, int eventKind)
    {
        // Returns the first event matching both ID and kind, so two events may share an ID as long
        // as their kinds differ; null when none matches.
        for (int i = 0; i < m_pSpecialEventList.Count; i++)
        {
            if (m_pSpecialEventList[i].GetEventID() == eventID && m_pSpecialEventList[i].GetEventKind() == eventKind)
            {
                return m_pSpecialEventList[i];
            }
        }
        return null;
    }
    
    /**
    * @brief    期間が終了した情報の再確認
    * @note     毎回のマップ更新時に更新する
    */
    public void RenewSpecialEvent()
    {
        // Removes events whose start and end are both at or before now, and restarts the scan from
        // the first element after each removal. Example: [ended, running, ended] removes the
        // first, rescans, keeps the running one and removes the last.
        for ( int i = 0; i < m_pSpecialEventList.Count; i++ )
        {
            // 開始前は残す
            if (GetNowTime() < m_pSpecialEventList[i].GetStartTime())
            {
                continue;
            }
            // 終了前は残す
            if (GetNowTime() < m_pSpecialEventList[i].GetEndTime())
            {
                continue;
            }
            
            // 終了した情報を削除して先頭から確認し直す
            m_pSpecialEventList.RemoveAt(i);
            // Setting -1 lets the loop increment bring i back to 0, so no element is skipped after
            // RemoveAt shifts the list.
            i = -1;
        }
    }

    /**
    * @brief    1日ランキングお知らせの有無
    * @return   true:情報有り  false:情報無し
    */
    public bool IsRankingAnnounce()
    {
        // Presence alone is the flag, so SetRankingAnnounceItem(null) clears the announcement.
        return !(m_pRankingAnnounceItem == null);
    }

    /**
    * @brief    1日ランキングお知らせ情報のセット
    * @param    pItem  登録する情報
    */
    public void SetRankingAnnounceItem( RankingAnnounceItem pItem )
    {
        m_pRankingAnnounceItem = pItem;
    }

    /**
    * @brief    1日ランキングお知らせ情報の取得
    * @return   1日ランキングお知らせ情報
    */
    public RankingAnnounceItem  GetRankingAnnounceItem()
    {
        return m_pRankingAnnounceItem;
    }

    /**
    * @brief    1日ランキングお知らせメニュー表示
    */
    public void ShowRankingAnnounceMenu()
    {
        // Loaded from Resources and instantiated on each call; the instance stays tracked in the
        // two ranking fields until ReleaseRankingAnnounceMenu.
        m_pRankingAnnounceObj = (GameObject)Instantiate(Resources.Load("Prefab/UI/RankingAnnounce"));
        // Setting transform.parent keeps the world position and scale, so local position and scale
        // are reset next to centre the menu under the anchor at its authored size.
        m_pRankingAnnounceObj.transform.parent = GameObject.Find("UI/Camera/Anchor").gameObject.transform;
        m_pRankingAnnounceObj.transform.localPosition = new Vector3(0f, 0f, 0f);
        m_pRankingAnnounceObj.transform.localScale = new Vector3(1f, 1f, 1f);
        m_pRankingAnnounceMng = m_pRankingAnnounceObj.GetComponent<RankingAnnounceManager>();
        m_pRankingAnnounceMng.Initialize();
    }

    /**
    * @brief    1日ランキングお知らせメニュー終了確認
    * @return   終了しているかどうか
    */
    public bool IsCloseRankingAnnounceMenu()
    {
        // Needs ShowRankingAnnounceMenu first; after ReleaseRankingAnnounceMenu the manager
        // reference is null and this call throws.
        return m_pRankingAnnounceMng.IsClose();
    }


    /**
    * @brief    1日ランキングお知らせメニュー破棄
    */
    public void ReleaseRankingAnnounceMenu()
    {
        if (m_pRankingAnnounceObj != null)
        {
            Destroy(m_pRankingAnnounceObj);
        }
        // The references are cleared at once, even though Destroy completes at the end of the
        // frame, so callers see the menu as gone immediately.
        m_pRankingAnnounceObj = null;
        m_pRankingAnnounceMng = null;
    }

    /**
    * @brief    雇用キャラクターリストの取得
    * @return   戦闘可能キャラクターリストの取得
    */
    public List<EmploymentUnitInfo> GetEmploymentUnitList()
    {
        return m_pPlayerSaveData.pEmployUnit;
    }

    /**
    * @brief    戦闘可能キャラ数の取得
    * @return   戦闘可能ユニット数の取得
    */
    public int GetEmploymentUnitCount()
    {
        // Treating a null list as empty lets _AddUnitData and the counting overloads run before
        // any employment list exists.
        if (m_pPlayerSaveData.pEmployUnit == null)
        {
            return 0;
        }
        return m_pPlayerSaveData.pEmployUnit.Count;
    }

    /**
    * @brief    戦闘可能キャラ数の取得
    * @param    bCamp    拠点にいるかどうか
    * @return   戦闘可能ユニット数の取得
    */
    public int GetEmploymentUnitCount(bool bCamp)
    {
        int iCount = 0;
        EmploymentUnitInfo pUnitInfo;

        // Counts through GetEmploymentUnit(i), which stays within bounds. Example: five records,
        // two of them in camp, give 2 for true and 3 for false.
        int iEmployCount = GetEmploymentUnitCount();
        for (int i = 0; i < iEmployCount; i++)
        {
            pUnitInfo = GetEmploymentUnit(i);
            if (pUnitInfo.IsCamp() == bCamp)
            {
                iCount++;
            }
        }

        return iCount;
    }

    /**
    * @brief    戦闘可能キャラ数の取得
    * @param    bCamp    拠点にいるかどうか
    * @return   戦闘可能ユニット数の取得
    */
    public int GetEmploymentUnitCount(CharacterType eType, bool bCamp)
    {
        int iCount = 0;
        EmploymentUnitInfo pUnitInfo;

        int iEmployCount = GetEmploymentUnitCount();
        for (int i = 0; i < iEmployCount; i++)
        {
            pUnitInfo = GetEmploymentUnit(i);
            if (pUnitInfo.GetCharacterType() == eType && pUnitInfo.IsCamp() == bCamp)
            {
                iCount++;
            }
        }

        return iCount;
    }


    /**
    * @brief    戦闘可能キャラの追加
    */
    public void AddEmploymentUnit(CharacterType eType)
    {
        EmploymentUnitInfo pInfo = new EmploymentUnitInfo();
        pInfo.Initalize(eType);
        // Unlike the count methods, this and the lookups below use pEmployUnit directly and need
        // it to be non-null.
        m_pPlayerSaveData.pEmployUnit.Add(pInfo);
    }

    /**
    * @brief    戦闘可能キャラの取得
    * @return   戦闘可能ユニット情報
    */
    public EmploymentUnitInfo GetEmploymentUnit(int index)
    {
        // Only an index at or past the end returns null; a negative index reaches the list indexer
        // and throws.
        if (m_pPlayerSaveData.pEmployUnit.Count <= index)
        {
            return null;
        }
        return m_pPlayerSaveData.pEmployUnit[index];
    }

    /**
    * @brief    戦闘可能キャラの取得
    * @return   戦闘可能ユニット情報
    */
    public EmploymentUnitInfo GetEmploymentUnit(CharacterType eType)
    {
        EmploymentUnitInfo pInfo;

        for (int i = 0; i < m_pPlayerSaveData.pEmployUnit.Count; i++)
        {
            pInfo = m_pPlayerSaveData.pEmployUnit[i];
            if (pInfo.GetCharacterType() == eType)
            {
                return pInfo;
            }
        }
        return null;
    }

    /**
    * @brief    戦闘可能キャラの取得
    * @param    eType   キャラの種類
    * @param    bCamp   拠点にいるかどうか
    * @param    bReverse 後ろから検索するかどうか
    * @return   戦闘可能ユニット情報
    */
    public EmploymentUnitInfo GetEmploymentUnit(CharacterType eType, bool bCamp, bool bReverse = false)
    {
        EmploymentUnitInfo pInfo;

        // The forward search returns the earliest matching record and the reverse search the
        // latest, which matters when several records share a type and camp flag.
        if (!bReverse)
        {
            for (int i = 0; i < m_pPlayerSaveData.pEmployUnit.Count; i++)
            {
                pInfo = m_pPlayerSaveData.pEmployUnit[i];
                if (pInfo.GetCharacterType() == eType && pInfo.IsCamp() == bCamp)
                {
                    return pInfo;
                }
            }
        }
        else
        {
            for (int i = m_pPlayerSaveData.pEmployUnit.Count - 1; 0 <= i; i--)
            {
                pInfo = m_pPlayerSaveData.pEmployUnit[i];
                if (pInfo.GetCharacterType() == eType && pInfo.IsCamp() == bCamp)
                {
                    return pInfo;
                }
            }
        }
        return null;
    }

    /**
    * @brief    戦闘可能キャラの取得
    * @param    iIndex   配置キャラインデックス
    * @param    bCamp   拠点にいるかどうか
    * @return   戦闘可能ユニット情報
    */
    public EmploymentUnitInfo GetEmploymentUnit(int iIndex, bool bCamp)
    {
        // iIndex counts only records whose camp flag matches bCamp. Example: for records [camp,
        // field, camp, field], iIndex 1 with bCamp true returns the third record.
        int iCount = 0;
        EmploymentUnitInfo pInfo;

        for (int i = 0; i < m_pPlayerSaveData.pEmployUnit.Count; i++)
        {
            pInfo = GetEmploymentUnit(i);
            if (pInfo.IsCamp() != bCamp)
            {
                continue;
            }

            if (iCount == iIndex)
            {
                return pInfo;
            }
            iCount++;
        }
        return null;
    }



    /**
    * @brief    雇用データのインデックス取得
    * @param    eType   取得するタイプ
    * @param    bCamp    拠点にいるかどうか
    * @return   雇用データのインデックス
    */
    public int GetEmploymentUnitIndex(CharacterType eType, bool bCamp)
    {
        EmploymentUnitInfo pInfo;

        // Returns a position in the whole list, usable with SubEmploymentUnit; -1 means no record
        // has that type and camp state.
        for (int i = 0; i < m_pPlayerSaveData.pEmployUnit.Count; i++)
        {
            pInfo = m_pPlayerSaveData.pEmployUnit[i];
            if (pInfo.GetCharacterType() == eType && pInfo.IsCamp() == bCamp)
            {
                return i;
            }
        }

        return -1;
    }

    /**
    * @brief    戦闘可能キャラの削除
    * @param    index    戦闘可能キャラインデックス
    */
    public void SubEmploymentUnit(int index)
    {
        // RemoveAt throws for an index outside the list, including the -1 that
        // GetEmploymentUnitIndex returns when nothing matches.
        m_pPlayerSaveData.pEmployUnit.RemoveAt(index);
    }

    /**
	 * @brief	攻撃力アップ値の取得
	 */
    public int GetAttackUpValue()
    {
        return m_pPlayerSaveData.iAttackUp;
    }

    /**
	 * @brief	攻撃力アップ値の設定
	 */
    public void SetAttackUpValue(int iValue)
    {
        m_pPlayerSaveData.iAttackUp = iValue;
    }

    /**
    * @brief    モニュメントセーブ情報の取得
    * @return   モニュメントセーブ情報
    */
    public List<MonumentSaveInfo> GetMonumentSaveData()
    {
        return m_pPlayerSaveData.pMonument;
    }

    /**
    * @brief    モニュメントセーブ情報の数取得
    * @note     インデックス指定した情報があるかどうかをチェックする際に使う
    * @return   モニュメントセーブ情報の数
    */
    public int GetMonumentSaveInfoCount()
    {
        return m_pPlayerSaveData.pMonument.Count;
    }

    /**
    * @brief    モニュメントセーブ情報の取得
    * @param    index   セーブ情報検索用インデックス
    * @return   モニュメントセーブ情報
    */
    public MonumentSaveInfo GetMonumentSaveInfo(int index)
    {
        // Both ends are checked, so any out-of-range index yields null rather than an exception.
        if (index < 0 || m_pPlayerSaveData.pMonument.Count <= index)
        {
            return null;
        }

        return m_pPlayerSaveData.pMonument[index];
    }

    /**
    * @brief    モニュメントセーブ情報の取得
    * @param    eType   検索タイプ
    * @return   モニュメントセーブ情報
    */
    public MonumentSaveInfo GetMonumentSaveInfo(MonumentType eType)
    {
        int iMax = GetMonumentSaveInfoCount();
        MonumentSaveInfo pInfo;

        // Returns the first non-null entry of the type, or null when none exists.
        for (int i = 0; i < iMax; i++)
        {
            pInfo = GetMonumentSaveInfo(i);
            if (pInfo == null)
            {
                continue;
            }

            if (pInfo.GetMonumentType() != eType)
            {
                continue;
            }

            return pInfo;
        }

        return null;
    }

    /**
    * @brief    モニュメントを使用した回数加算
    * @param    pInfo   モニュメントセーブ情報
    */
    public void AddMonumentNum(MonumentSaveInfo pInfo)
    {
        if (pInfo == null)
        {
            return;
        }

        pInfo.AddNum(1);
    }

    /**
    * @brief    モニュメントを使用した回数加算
    * @param    eType   検索タイプ
    */
    public void AddMonumentNum(MonumentType eType)
    {
        int iMax = GetMonumentSaveInfoCount();
        MonumentSaveInfo pInfo; 

        // Adds one use to the first entry of the type and stops; if no entry exists, nothing
        // changes.
        for (int i = 0; i < iMax; i++)
        {
            pInfo = GetMonumentSaveInfo(i);
            if (pInfo == null)
            {
                continue;
            }

            if (pInfo.GetMonumentType() != eType)
            {
                continue;
            }

            AddMonumentNum(pInfo);
            break;
        }

    }

    /**
    * @brief    モニュメント最大値初期化
    */
    public void MonumentInfoMaxUpdate()
    {
        int iInfoCount, iNow, iMax;
        MonumentSaveInfo pInfo;
        // Without a Fortress on the map, the saved maxima stay as they are.
        FacilityBaseClass pFacility = MapManager.Instance.GetFacilityData(FacilityType.Fortress);
        if (pFacility == null)
        {
            return;
        }

        iNow = pFacility.GetLevel();
        iInfoCount = GetMonumentSaveInfoCount();
        for (int i = 0; i < iInfoCount; i++)
        {
            pInfo = GetMonumentSaveInfo(i);
            if (pInfo == null)
            {
                continue;
            }

            // Every saved monument's cap is recomputed from the current fortress level, replacing
            // the value AddMonumentData stored.
            iMax = FacilityItemManager.Instance.GetMonumentMax(iNow, pInfo.GetMonumentType());
            pInfo.SetMax(iMax);
        }
    }

    /**
    * @brief    プレゼント情報の取得
    * @return   プレゼント情報
    */
    public List<SpDecoSaveInfo> GetSpDecoSaveInfoList()
    {
        return m_pPlayerSaveData.pSpDecoData;
    }

    public int GetSpDecoSaveInfoNum()
    {
        return m_pPlayerSaveData.pSpDecoData.Count;
    }

    /**
    * @brief    プレゼント情報の取得
    * @param    index   プレゼント情報検索用インデックス
    * @return   プレゼント情報
    */
    public SpDecoSaveInfo GetSpDecoSaveInfo(int index)
    {
        // An out-of-range index at either end gives null.
        if (index < 0 || m_pPlayerSaveData.pSpDecoData.Count <= index)
        {
            return null;
        }
        return m_pPlayerSaveData.pSpDecoData[index];
    }

    /**
    * @brief    プレゼント情報の取得
    * @param    eType   検索タイプ
    * @return   プレゼント情報
    */
    public SpDecoSaveInfo GetSpDecoSaveInfo(FacilityType eType)
    {
        SpDecoSaveInfo pInfo;
        for (int i = 0; i < m_pPlayerSaveData.pSpDecoData.Count; i++)
        {
            pInfo = m_pPlayerSaveData.pSpDecoData[i];
            if (pInfo.GetFacilityType() == eType)
            {
                return pInfo;
            }
        }
        return null;
    }

    /**
    * @brief    プレゼント設置数の取得
    * @return   プレゼント設置数
    */
    public List<SpDecoSaveInfo> GetSpDecoPutData()
    {
        return m_pPlayerSaveData.pSpDecoPutData;
    }

    /**
    * @brief    プレゼント設置数の初期化
    */
    public void InitSpDecoNumList()
    {
        // Replaces the placement counts with a fresh zero entry for each special decoration type,
        // using the same 0 to 44 scan as _AddSpDecoData.
        m_pPlayerSaveData.pSpDecoPutData = new List<SpDecoSaveInfo>();
        for (int i = 0; i < 45; i++)
        {
            FacilityType eType = (FacilityType)i;
            if (!MapManager.Instance.IsSpDeco(eType))
            {
                continue;
            }
            SpDecoSaveInfo pInfo = new SpDecoSaveInfo();
            pInfo.Initialize(eType, 0);
            m_pPlayerSaveData.pSpDecoPutData.Add(pInfo);
        }
    }

    /**
    * @brief    プレゼント設置数の設定
    * @param    eType プレゼントタイプ
    * @param    iNum　プレゼント設置数
    */
    public void SetSpDecoNumList(FacilityType eType, int iNum)
    {
        for (int i = 0; i < m_pPlayerSaveData.pSpDecoPutData.Count; i++)
        {
            SpDecoSaveInfo pInfo = m_pPlayerSaveData.pSpDecoPutData[i];
            if (pInfo == null)
            {
                continue;
            }

            if (pInfo.GetFacilityType() != eType)
            {
                continue;
            }

            // Only the first entry of the type is updated; a type missing from the list built by
            // InitSpDecoNumList is ignored without error.
            pInfo.SetNum(iNum);
            break;
        }
    }

    /**
    * @brief    プレゼント設置数の取得
    * @param    eType プレゼントタイプ
    * @return   プレゼント設置数
    */
    public int GetSpDecoNumList(FacilityType eType)
    {
        for (int i = 0; i < m_pPlayerSaveData.pSpDecoPutData.Count; i++)
        {
            SpDecoSaveInfo pInfo = m_pPlayerSaveData.pSpDecoPutData[i];
            if (pInfo == null)
            {
                continue;
            }

            if (pInfo.GetFacilityType() != eType)
            {
                continue;
            }

            return pInfo.GetNum();
        }

        // A type with no entry reads as 0, the same as a type whose count was set to zero.
        return 0;
    }

    //攻撃側キャラクターが拠点に入れる数
    private int m_iOffenceCapacity = 0;

    /**
	 * @brief	攻撃側キャラクター数の設定
	 * @param	iVal	攻撃側キャラクター数
	 */
    public void SetOffenceCapacity(int iVal)
    {
        // Overwrites whatever UpdateOffenceCapacity or FacilityDataOffenceCapacity computed;
        // whichever of the three runs last decides GetOffenceCapacity.
        m_iOffenceCapacity = iVal;
    }

    //施設更新が行われた時
    public void UpdateOffenceCapacity()
    {
        // Sums PramB over every GuardCamp on the live map, each read at its own level. Example:
        // two camps whose level rows give 5 and 8 set the capacity to 13; with no camps it is 0.
        int facilityNum, iParam = 0;
        MapManager pMapData = MapManager.Instance;
        //キャンプの数追加
        facilityNum = pMapData.GetFacilityDataCount();
        for (int index = 0; index < facilityNum; index++)
        {
            FacilityBaseClass pItem = pMapData.GetFacilityData(index);
            if (pItem == null)
            {
                continue;
            }
            if (pItem.GetFacilityType() == FacilityType.GuardCamp)
            {
                FacilityItem item  = FacilityItemManager.Instance.GetItem(FacilityType.GuardCamp);
                FacilityLevelInfo pLevelItem = FacilityItemManager.Instance.GetLevelInfo(item.GetItemID());
                FacilityLevelItem pNextInfo = pLevelItem.GetItem(pItem.GetLevel());
                iParam += pNextInfo.GetPramB();
            }
        }

         m_iOffenceCapacity = iParam;
    }

    /**
	 * @brief	施設データから、攻撃側キャラクター数を取得
	 */
    public void FacilityDataOffenceCapacity()
    {
        // Takes the same sum as UpdateOffenceCapacity but reads the saved facility list, without
        // touching MapManager.
        int work = 0;
        m_iOffenceCapacity = 0;
        FacilitySaveItem tmpData;
        FacilityBaseSaveData data;

        FacilityItem item;
        FacilityLevelInfo pLevelItem;
        FacilityLevelItem pNextInfo;
        List<FacilitySaveItem> pFactoryList = GetFactoryList();

        item = FacilityItemManager.Instance.GetItem(FacilityType.GuardCamp);
        pLevelItem = FacilityItemManager.Instance.GetLevelInfo(item.GetItemID());

        for (int i = 0; i < pFactoryList.Count; i++)
        {
            tmpData = pFactoryList[i];
            // Each saved item's raw data is wrapped in FacilityBaseSaveData so its type and level
            // can be read.
            data = new FacilityBaseSaveData(tmpData.GetData());
            if (data.GetFacilityType() == FacilityType.GuardCamp)
            {
                pNextInfo = pLevelItem.GetItem(data.GetLevel());
                work += pNextInfo.GetPramB();
            }
        }
        m_iOffenceCapacity = work;
    }

    /**
	 * @brief	最大容量取得
	 * @note	バトル時に参照
	 * @return	最大容量
	 */
    public int GetOffenceCapacity()
    {
        return m_iOffenceCapacity;
    }


    /**
	 * @brief	四捨五入
	 */
    public Vector3 RoundVecotr3( Vector3 inVec )
    {
        // Mathf.Round sends exact halves to the even neighbour: (2.5, 3.5, 1.4) becomes (2, 4, 1),
        // not (3, 4, 1).
        Vector3 outVec = new Vector3( Mathf.Round( inVec.x ), Mathf.Round( inVec.y ), Mathf.Round( inVec.z ) );

        return outVec;
    }

    /**
    * 
    *              ステータス取得クラス
    * 
    * @class ユーザー名
    * @function GetUserName
    * @param
    * @brief  ユーザー名取得関数
    */
    public string GetUserName()
    {
        return m_pPlayerSaveData.GetPlayerName();
    }
    /**
    * 
    *              ステータス取得クラス
    * 
    * @class ゴールド
    * @function GetGoldValue
    * @param
    * @brief  ゴールド取得関数
    */
    public NumberInfo GetGoldValue()
    {
        return m_pPlayerSaveData.sGold;
    }
    /**
    * 
    *              ステータス取得クラス
    * 
    * @class マジックポイント
    * @function GetManaValue
    * @param
    * @brief  マジックポイント取得関数
    */
    public NumberInfo GetManaValue()
    {
        return m_pPlayerSaveData.sMana;
    }

    public NumberInfo GetResourceInfoValue()
    {
        return m_pPlayerSaveData.sResource;
    }

    /** 全リソース比 */
    public float GetAllResourceRatio()
    {
        // Sums current amounts and caps of gold, mana and resource before dividing, so larger
        // pools weigh more. Example: gold 250/500, mana 500/500 and resource 250/1000 give
        // 1000/2000 = 0.5. If all three caps are 0, the float division yields NaN.
        float fMax = 0f;
        float fNum = 0f;

        fMax += GetGoldValue().GetMaxValue();
        fNum += GetGoldValue().GetValue();

        fMax += GetManaValue().GetMaxValue();
        fNum += GetManaValue().GetValue();

        fMax += GetResourceInfoValue().GetMaxValue();
        fNum += GetResourceInfoValue().GetValue();

        return fNum / fMax;
    }

    public NumberInfo GetLevelValue()
    {
        return m_pPlayerSaveData.sLevel;
    }

    public NumberInfo GetHeroValue()
    {
        return m_pPlayerSaveData.sHero;
    }

    public int GetCrystalValue()
    {
        // Total of paid and free crystals; IsSufficientAssetCost compares crystal costs against
        // this sum.
        return m_pPlayerSaveData.iCrystal + m_pPlayerSaveData.iFreeCrystal;
    }

    // 無料クリスタル数取得
    public int GetFreeCrystalValue()
    {
        return m_pPlayerSaveData.iFreeCrystal;
    }

    public NumberInfo GetWorkerValue()
    {
        return m_pPlayerSaveData.sWorker;
    }

    /** スライムのLoginTimeを設定 */
    public void SetSlimeLastDate(SlimeType eSlimeType, DateTime date)
    {
        switch (eSlimeType)
        {
            // Stored as the string form of DateTime.ToBinary so the DateTimeKind survives;
            // GetSlimeLastDate reverses it with FromBinary.
            case SlimeType.Blue: m_pPlayerSaveData.sSlimeLastTime = date.ToBinary().ToString(); break;
            case SlimeType.Red: m_pPlayerSaveData.sRedSlimeLastTime = date.ToBinary().ToString(); break;
            case SlimeType.Gold: m_pPlayerSaveData.sGoldSlimeLastTime = date.ToBinary().ToString(); break;
        }
    }

    /** スライムのLoginTimeを取得 */
    public DateTime GetSlimeLastDate(SlimeType eSlimeType)
    {
        // An unlisted SlimeType returns this default(DateTime).
        DateTime date = new DateTime();

        switch (eSlimeType)
        {
            case SlimeType.Blue:
                // An empty stored value is replaced by now minus the interval and saved, so a
                // first reading is exactly one interval old. With the three-hour default, a call
                // at 15:00 stores 12:00.
                if (m_pPlayerSaveData.sSlimeLastTime == string.Empty)
                {
                    date = GetNowTime().Subtract(m_tSlimeInterval);
                    m_pPlayerSaveData.sSlimeLastTime = date.ToBinary().ToString();
                }
                date = System.DateTime.FromBinary(long.Parse(m_pPlayerSaveData.sSlimeLastTime));
                break;

            case SlimeType.Red:
                if (m_pPlayerSaveData.sRedSlimeLastTime == string.Empty)
                {
                    date = GetNowTime().Subtract(m_tRedSlimeInterval);
                    m_pPlayerSaveData.sRedSlimeLastTime = date.ToBinary().ToString();
                }
                date = System.DateTime.FromBinary(long.Parse(m_pPlayerSaveData.sRedSlimeLastTime));
                break;

            case SlimeType.Gold:
                if (m_pPlayerSaveData.sGoldSlimeLastTime == string.Empty)
                {
                    date = GetNowTime().Subtract(m_tGoldSlimeInterval);
                    m_pPlayerSaveData.sGoldSlimeLastTime = date.ToBinary().ToString();
                }
                date = System.DateTime.FromBinary(long.Parse(m_pPlayerSaveData.sGoldSlimeLastTime));
                break;
        }
        return date;
    }

    /** Get slime info from list */
    public int GetSlimeNum(SlimeType eSlimeType)
    {
        switch (eSlimeType)
        {
            // Unlisted types report zero here, and GetSlimeInfo returns null for them.
            // GetSlimeInfo indexes the list directly, so an out-of-range index throws.
            case SlimeType.Blue: return m_pPlayerSaveData.pSlimeList.Count;
            case SlimeType.Red: return m_pPlayerSaveData.pRedSlimeList.Count;
            case SlimeType.Gold: return m_pPlayerSaveData.pGoldSlimeList.Count;
        }
        return 0;
    }

    public SlimeRetentionInfo GetSlimeInfo(SlimeType eSlimeType, int index)
    {
        switch (eSlimeType)
        {
            case SlimeType.Blue: return m_pPlayerSaveData.pSlimeList[index];
            case SlimeType.Red: return m_pPlayerSaveData.pRedSlimeList[index];
            case SlimeType.Gold: return m_pPlayerSaveData.pGoldSlimeList[index];
        }
        return null;
    }

    /** slime data setting */
    public void AddSlimeInfo(SlimeType eSlimeType, SlimeRetentionInfo pVal)
    {
        switch (eSlimeType)
        {
            // Adding and removing ignore an unlisted type.
            case SlimeType.Blue: m_pPlayerSaveData.pSlimeList.Add(pVal); break;
            case SlimeType.Red: m_pPlayerSaveData.pRedSlimeList.Add(pVal); break;
            case SlimeType.Gold: m_pPlayerSaveData.pGoldSlimeList.Add(pVal); break;
        }
    }

    public void RemoveSlimeInfo(SlimeType eSlimeType, SlimeRetentionInfo pVal)
    {
        switch (eSlimeType)
        {
            // List.Remove drops the first entry that Equals matches and does nothing when none
            // does.
            case SlimeType.Blue: m_pPlayerSaveData.pSlimeList.Remove(pVal); break;
            case SlimeType.Red: m_pPlayerSaveData.pRedSlimeList.Remove(pVal); break;
            case SlimeType.Gold: m_pPlayerSaveData.pGoldSlimeList.Remove(pVal); break;
        }
    }

    /** Slime Maximum value*/
    public void SetSlimeMaxNum(SlimeType eSlimeType, int iValue)
    {
        switch (eSlimeType)
        {
            case SlimeType.Blue: m_iSlimeMax = iValue; break;
            case SlimeType.Red: m_iRedSlimeMax = iValue; break;
            case SlimeType.Gold: m_iGoldSlimeMax = iValue; break;
        }
    }

    /** Slime Maximum value*/
    public int GetSlimeMaxNum(SlimeType eSlimeType)
    {
        switch (eSlimeType)
        {
            case SlimeType.Blue: return m_iSlimeMax;
            case SlimeType.Red: return m_iRedSlimeMax;
            case SlimeType.Gold: return m_iGoldSlimeMax;
        }
        return 0;
    }

    /** Slime emergence coefficient */
    public void SetSlimeEmergenceCoefficient(SlimeType eSlimeType, float fValue)
    {
        switch (eSlimeType)
        {
            case SlimeType.Blue: m_fSlimeEmergenceCoefficient = fValue; break;
            case SlimeType.Red: m_fRedSlimeEmergenceCoefficient = fValue; break;
            case SlimeType.Gold: m_fGoldSlimeEmergenceCoefficient = fValue; break;
        }
    }
    public float GetSlimeEmergenceCoefficient(SlimeType eSlimeType)
    {
        switch (eSlimeType)
        {
            case SlimeType.Blue: return m_fSlimeEmergenceCoefficient;
            case SlimeType.Red: return m_fRedSlimeEmergenceCoefficient;
            case SlimeType.Gold: return m_fGoldSlimeEmergenceCoefficient;
        }
        return 0f;
    }

    /** Slime acquisition correction */
    public void SetSlimeGetCoefficient(SlimeType eSlimeType, float fValue)
    {
        switch (eSlimeType)
        {
            case SlimeType.Blue: m_fSlimeGetCoefficient = fValue; break;
            case SlimeType.Red: m_fRedSlimeGetCoefficient = fValue; break;
            case SlimeType.Gold: m_fGoldSlimeGetCoefficient = fValue; break;
        }
    }
    public float GetSlimeGetCoefficient(SlimeType eSlimeType)
    {
        switch (eSlimeType)
        {
            case SlimeType.Blue: return m_fSlimeGetCoefficient;
            case SlimeType.Red: return m_fRedSlimeGetCoefficient;
            case SlimeType.Gold: return m_fGoldSlimeGetCoefficient;
        }
        return 0f;
    }

    /** Slime acquisition interval time */
    public void SetSlimeInterval(SlimeType eSlimeType, int iValue)
    {
        switch (eSlimeType)
        {
            // The value is taken as whole hours: 5 becomes a five-hour interval.
            case SlimeType.Blue: m_tSlimeInterval = new TimeSpan(iValue, 0, 0); break;
            case SlimeType.Red: m_tRedSlimeInterval = new TimeSpan(iValue, 0, 0); break;
            case SlimeType.Gold: m_tGoldSlimeInterval = new TimeSpan(iValue, 0, 0); break;
        }
    }
    public TimeSpan GetSlimeInterval(SlimeType eSlimeType)
    {
        switch (eSlimeType)
        {
            case SlimeType.Blue: return m_tSlimeInterval;
            case SlimeType.Red: return m_tRedSlimeInterval;
            case SlimeType.Gold: return m_tGoldSlimeInterval;
        }
        return new TimeSpan(3, 0, 0);
    }

    /** Serverからのお知らせ強制表示フラグ */
    public bool ForceNoticeFlag
    {
        // SetDispInfomationFlag also clears this flag when it marks the information as shown.
        set { m_bForceNoticeFlag = value; }
        get { return m_bForceNoticeFlag; }
    }

    /// <summary>
    /// お知らせURL
    /// </summary>
    public string NoticeURL
    {
        set { m_strNoticeURL = value; }
        get { return m_strNoticeURL; }
    }
    /// <summary>
    /// ログインレワードの表示
    /// </summary>
    public bool EnableLoginReward
    {
        set { m_bLoginReward = value; }
        get { return m_bLoginReward; }
    }

    /**
    * 
    *              施設データリスト
    * 
    * @class 施設データリスト
    * @function GetFactoryList
    * @return 施設データリスト
    */
    public List<FacilitySaveItem> GetFactoryList()
    {
        return m_pPlayerSaveData.pFactoryData;
    }

    /**
    * 
    *              倉庫データリスト
    * 
    * @class 倉庫データリスト
    * @function GetStorageList
    * @return 倉庫データリスト
    */
    public List<StorageSaveItem> GetStorageList()
    {
        return m_pPlayerSaveData.pStorageData;
    }

    /**
    * 
    *              倉庫設置数
    * 
    * @class 倉庫設置数
    * @function GetStorageItemNum
    */
    public int GetStorageItemNum()
    {
        return m_pPlayerSaveData.pStorageData.Count;
    }

    /**
    * 
    *              倉庫データ取得
    * 
    * @class 倉庫データ取得
    * @function GetStorageItem
    * @param 倉庫データ番号
    * @return 倉庫データ
    */
    public StorageSaveItem GetStorageItem(int index)
    {
        int iMax = this.GetStorageItemNum();
        // Only the upper bound is checked; a negative index throws from the list indexer.
        if (iMax <= index)
        {
            return null;
        }
        return m_pPlayerSaveData.pStorageData[index];
    }

    /**
    * 
    *              倉庫データ追加
    * 
    * @class 倉庫データ追加
    * @function AddStorageItem
    * @param pBase　倉庫に追加するデータ
    */
    public void AddStorageItem(FacilityBaseClass pBase)
    {
        int iMax;
        bool bFind = false;
        StorageSaveItem pItem = null;
        MonumentType eType = MonumentType.None;
        System.DateTime time = GetNowTime();

        // Monuments record their monument type on the stored entry; every other facility stores
        // MonumentType.None.
        if (pBase.IsMonumentObject())
        {
            MonumentClass pObj = (MonumentClass)pBase;
            eType = pObj.GetMonumentType();
        }

        iMax = GetStorageItemNum();
        // Boosted facilities skip the merge loop because its bound becomes 0, so they get their
        // own entry, stamped with now plus the remaining boost duration.
        if (pBase.IsBoost())
        {//ブースト施設の場合は、新規データ作成
            iMax = 0;
            //ブースト終了時間を設定
            time = time.Add(pBase.GetBoostEndTime());
        }
        for (int i = 0; i < iMax; i++)
        {
            pItem = GetStorageItem(i);
            if (pItem.GetFacilityType() != pBase.GetFacilityType())
            {
                continue;
            }
            if (pItem.GetLevel() != pBase.GetLevel())
            {
                continue;
            }
            // Merging needs the same type, level and trap-use state; the checks below add further
            // exclusions.
            if (pItem.IsUse() != pBase.IsTrapUse())
            {
                continue;
            }
            // Inns never merge, so each stored inn keeps its own entry.
            if (pItem.GetFacilityType() == FacilityType.Inn)
            {
                continue;
            }
            // Special decorations never merge; ordinary decorations merge only when the incoming
            // facility's effect has already ended by GetNowTime.
            if (MapManager.Instance.IsFacilityDecoType(pBase.GetFacilityType()))
            {
                if (pBase.IsSpDecoObject())
                {
                    //終了時間に関係なく、引き出す時新規データで引き出せるようにする
                    continue;
                }
                else
                {//通常施設の場合
                    DecoEffectInfo pDecoInfo = FacilityItemManager.Instance.GetDecoEffectInfo(pBase.GetFacilityType());
                    DecoEffectItem pEffectItem = pDecoInfo.GetLevelItem(pBase.GetLevel());

                    if (GlobalVariable.Instance.GetNowTime() < pBase.GetEndEffectTime())
                    {
                        continue;
                    }
                }
            }
            // A monument merges only into an entry of the same monument type, and only when its
            // effect has ended; one still running gets a new entry.
            if (pBase.IsMonumentObject())
            {
                MonumentClass pTmp = (MonumentClass)pBase;
                if (pItem.GetMonumentType() != pTmp.GetMonumentType())
                {
                    continue;
                }
                //効果時間中なら新規データ作成
                if (!pTmp.IsEndTime())
                {
                    continue;
                }
            }
            bFind = true;
            break;
        }

        if (bFind)
        {
            // A merge only raises the count of the matched entry; its stored times and flags stay
            // as they were.
            pItem.AddNum();
        }
        else
        {
            // A new entry records type, level, the facility's effect end time, trap use, monument
            // type and the time computed above.
            pItem = new StorageSaveItem(pBase.GetFacilityType(), pBase.GetLevel(), pBase.GetEndEffectTime(), pBase.IsTrapUse(), eType, time);
            m_pPlayerSaveData.pStorageData.Add(pItem);
        }
    }

    /**
    * 
    *              倉庫データ削除
    * 
    * @class 倉庫データ削除
    * @function SubStorageItem
    * @param 倉庫データ削除用id
    */
    public void SubStorageItem(int index)
    {
        if (GetStorageItemNum() < index)
        {
            return;
        }

        // An index equal to the count passes the first check and stops here, since GetStorageItem
        // returns null for it.
        StorageSaveItem pItem = GetStorageItem(index);
        if (pItem == null)
        {
            return;
        }

        pItem.SubNum();

        // An entry whose count reaches zero or below is removed from storage.
        if (pItem.GetNum() <= 0)
        {
            m_pPlayerSaveData.pStorageData.Remove(pItem);
        }
    }

    /**
    * 
    *              倉庫データ削除
    * 
    * @class 倉庫データ削除
    * @function SubStorageItem
    * @param 施設タイプとレベル
    */
    public void SubStorageItem(FacilityType eType, int iLevel)
    {
        int iMax = 0;
        StorageSaveItem pItem = null;

        iMax = GetStorageItemNum();
        // Decrements the first entry that matches both type and level, then stops.
        for (int i = 0; i < iMax; i++ )
        {
            pItem = GetStorageItem(i);
            if (pItem.GetFacilityType() != eType)
            {
                continue;
            }
            if (pItem.GetLevel() != iLevel)
            {
                continue;
            }

            pItem.SubNum();
            break;
        }
        
        if (pItem != null && pItem.GetNum() <= 0)
        {
            m_pPlayerSaveData.pStorageData.Remove(pItem);
        }
    }

    /**
    * 
    *              NPCテーブル取得
    * 
    * @function GetNpcTable
    * @return NPCテーブル
    */
    public int[] GetNpcTable()
    {
        return m_pPlayerSaveData.sNpcTable;
    }

    public int GetNpcTable( int index)
    {
        return m_pPlayerSaveData.sNpcTable[index];
    }

    /**
    * 
    *              NPCテーブル設定
    * 
    * @function SetNpcTable
    * @param index              ステージ番号
    * @param iSuppressionValue  制圧値
    * @param bFortressBreak     拠点を破壊したか
    */
    public void SetNpcTable( int index, int iSuppressionValue, bool bFortressBreak )
    {
        // Picks the highest status the result earns. Suppression of 100 or more gives
        // CompleteStage; 50 or more with a broken fortress gives ReleaseStage2; 50 or more, or a
        // broken fortress alone, gives ReleaseStage; anything else gives NewStage.
        NpcReleaseStatus eSetValue = NpcReleaseStatus.NewStage;

        //探索完了していたらスルー
        if (m_pPlayerSaveData.sNpcTable[index] == 3)
        {
            return;
        }

        if (iSuppressionValue >= 100)
        {
            eSetValue = NpcReleaseStatus.CompleteStage;
        }
        else if (iSuppressionValue >= 50 && bFortressBreak)
        {
            eSetValue = NpcReleaseStatus.ReleaseStage2;
        }
        else if (iSuppressionValue >= 50 || bFortressBreak)
        {
            eSetValue = NpcReleaseStatus.ReleaseStage;
        }

        // Stored values only rise here. Example: a stage already at ReleaseStage2 keeps it after a
        // later result that earns only ReleaseStage.
        if (m_pPlayerSaveData.sNpcTable[index] < (int)eSetValue)
        {
            m_pPlayerSaveData.sNpcTable[index] = (int)eSetValue;
        }

        //最後のステージは100まで見られるように、情報を分けて圧制100の時探索完了に持っていく
        if (eSetValue == NpcReleaseStatus.CompleteStage)
        {
            // A CompleteStage result is stored as 3 whatever CompleteStage's own value is, and the
            // early return at the top then skips the stage on every later call.
            m_pPlayerSaveData.sNpcTable[index] = 3;
        }
    }

    public void SetNpcTable(int index, NpcReleaseStatus eType)
    {
        // Writes the status directly, bypassing the only-rise rule and the early return of the
        // other overload.
        m_pPlayerSaveData.sNpcTable[index] = (int)eType;
    }

    public int GetRemainingCompleteNpcState()
    {
        int iNum = 0;
        // Counts entries equal to 3 among the first 29. Example: four such entries give 25.
        for (int i = 0; i < 29; i++)
        {
            //探索完了のステージを数える
            if (GetNpcTable(i) == 3)
            {
                iNum++;
            }
        }
        return 29 - iNum;
    }

    /**
    *              アセットの加算
    * 
    * @function AddAssetCost
    * @brief  アセットの加算
    * @param  eCostKind 加算するコストの種類
    * @param  iValue    加算値
    * @return 加算後の所持額
    */
    public int AddAssetCost(AssetCostKind eCostKind, int iValue)
    {
        int iRes = 0;
        // The return value is the new amount of the affected pool; an unhandled kind returns 0 but
        // still triggers the icon refresh.
        if (eCostKind == AssetCostKind.Gold)
        {
            iRes = GetGoldValue().AddValue(iValue);
        }
        else if (eCostKind == AssetCostKind.Mana)
        {
            iRes = GetManaValue().AddValue(iValue);
        }
        else if (eCostKind == AssetCostKind.Crystal)
        {
            // Crystals granted here go to the free pool, and iRes is the new free count, not the
            // free-plus-paid total.
            iRes = m_pPlayerSaveData.iFreeCrystal += iValue;
        }
        else if (eCostKind == AssetCostKind.Resource)
        {
            iRes = GetResourceInfoValue().AddValue(iValue);
        }

        // Every change re-evaluates the facility upgrade icons, since what the player can afford
        // may have changed.
        MapManager.Instance.UpdateFacilityUpgradeIcon();

        return iRes;
    }

    public void AddPaymentCrystal(int iValue)
    {
        // Purchased crystals go to the paid pool, which UseAssetCost spends only after the free
        // pool.
        m_pPlayerSaveData.iCrystal += iValue;
        MapManager.Instance.UpdateFacilityUpgradeIcon();
    }

    public bool FullCheckAssetCost(AssetCostKind eCostKind, int iValue)
    {
        bool bRes = false;
        int iNum = 0, iMax = 0;
        // Returns true when adding iValue would exceed the cap. Example: gold at 450/500 counts as
        // full for +60 (510 > 500) but not for +50 (exactly 500).
        if (eCostKind == AssetCostKind.Gold)
        {
            iNum = GetGoldValue().GetValue();
            iMax = GetGoldValue().GetMaxValue();
        }
        else if (eCostKind == AssetCostKind.Mana)
        {
            iNum = GetManaValue().GetValue();
            iMax = GetManaValue().GetMaxValue();
        }
        else if (eCostKind == AssetCostKind.Resource)
        {
            iNum = GetResourceInfoValue().GetValue();
            iMax = GetResourceInfoValue().GetMaxValue();
        }
        else if (eCostKind == AssetCostKind.Crystal)
        {
            // Crystals have no cap here, so they are never reported as full.
            return false;
        }

        if (iValue + iNum > iMax)
        {
            bRes = true;
        }
        return bRes;
    }

    /**
    *              アセットの減算
    * 
    * @function UseAssetCost
    * @brief  アセットの減算
    * @param  eCostKind 消費するコストの種類
    * @param  iValue    消費する量
    * @return true:成功   false:失敗
    */
    public bool UseAssetCost(AssetCostKind eCostKind, int iValue, bool bNotCheck = false)
    {
        // With bNotCheck the balance test is skipped; gold, mana and resource are then clamped at
        // zero after the subtraction.
        if( !bNotCheck && !IsSufficientAssetCost(eCostKind, iValue) )
        {
            return false;
        }

        if (eCostKind == AssetCostKind.Gold)
        {
            GetGoldValue().SubValue(iValue);
            if (GetGoldValue().GetValue() < 0)
            {
                GetGoldValue().SetValue(0);
            }
        }
        else if (eCostKind == AssetCostKind.Mana)
        {
            GetManaValue().SubValue(iValue);
            if (GetManaValue().GetValue() < 0)
            {
                GetManaValue().SetValue(0);
            }
        }
        else if (eCostKind == AssetCostKind.Crystal)
        {
            // 無料クリスタルを優先消費
            if (m_pPlayerSaveData.iFreeCrystal > 0)
            {
                // Free crystals are spent first, and a shortfall leaves a negative free count,
                // which the next step moves to the paid pool. Example: free 30, paid 100 and cost
                // 50 make free -20, then paid 80 and free 0.
                m_pPlayerSaveData.iFreeCrystal -= iValue;
                // 不足分は有償クリスタルから消費
                if (m_pPlayerSaveData.iFreeCrystal < 0)
                {
                    m_pPlayerSaveData.iCrystal += m_pPlayerSaveData.iFreeCrystal;
                    m_pPlayerSaveData.iFreeCrystal = 0;
                }
            }
            else
            {
                // With no free crystals, the whole cost comes from the paid pool.
                m_pPlayerSaveData.iCrystal -= iValue;
            }
        }
        else if (eCostKind == AssetCostKind.Resource)
        {
            GetResourceInfoValue().SubValue(iValue);
            if (GetResourceInfoValue().GetValue() < 0)
            {
                GetResourceInfoValue().SetValue(0);
            }
        }
        MapManager.Instance.UpdateFacilityUpgradeIcon();

        return true;
    }

    /**
    *              アセットの所持確認
    * 
    * @function IsSufficientAssetCost
    * @brief  アセットが足りているか確認
    * @return true:足りている false:足りない
    */
    public bool IsSufficientAssetCost(AssetCostKind eCostKind, int iValue)
    {
        // Sufficient means the held amount is at least iValue; an unhandled kind is always
        // insufficient.
        if (eCostKind == AssetCostKind.Gold)
        {
            if (iValue <= GetGoldValue().GetValue())
            {
                return true;
            }
        }
        else if (eCostKind == AssetCostKind.Mana)
        {
            if (iValue <= GetManaValue().GetValue())
            {
                return true;
            }
        }
        else if (eCostKind == AssetCostKind.Crystal)
        {
            if (iValue <= GetCrystalValue())
            {
                return true;
            }
        }
        else if (eCostKind == AssetCostKind.Resource)
        {
            if (iValue <= GetResourceInfoValue().GetValue())
            {
                return true;
            }
        }

        return false;
    }


    /**
    * 
    *              プレイヤー経験値取得
    * 
    * @function GetPlayerExp
    * @brief  プレイヤー経験値取得
    * @param  なし
    * @return iExp
    */
    public int GetPlayerExp()
    {
        return GetPlayerInfo().iExp;
    }

    /**
    * 
    *              プレイヤー経験値加算
    * 
    * @function AddPlayerExp
    * @brief  プレイヤー経験値加算
    * @param  iValue
    * @return なし
    */
    public void AddPlayerExp(int iValue)
    {
        // Experience is only accumulated here; UpdatePlayerLevelValue derives the level from it.
        GetPlayerInfo().iExp += iValue;
    }

    /**
    * 
    *              最大MP値更新
    * 
    * @function UpdateMaxManaValue
    * @brief  最大MP値更新
    * @param  なし
    * @return なし
    */
    public void UpdateMaxManaValue()
    {
        MapManager pMapData = MapManager.Instance;
        int iMax, i;
        int iVal = 0;
        FacilityBaseClass pData;
        ManaTankClass pClass;

        //マップデータからマナタンクの数を割り出す
        FacilityItem pItem = FacilityItemManager.Instance.GetItem(FacilityType.ManaTank);
        // The level table is fetched once and indexed by each tank's level.
        FacilityLevelInfo pLevelInfo = FacilityItemManager.Instance.GetLevelInfo(pItem.GetItemID());
        iMax = pMapData.GetFacilityDataCount();

        for (i = 0; i < iMax; i++)
        {
            pData = pMapData.GetFacilityData(i);

            // Every ManaTank on the map contributes its level's PramB. Example: two tanks giving
            // 1000 and 1500 make the mana cap 2500.
            if (pData.GetFacilityType() == FacilityType.ManaTank)
            {
                // The cast expects each facility that reports ManaTank to be a ManaTankClass; each
                // tank's animation is also switched while the sum is taken.
                pClass = (ManaTankClass)pData;
                pClass.ChengeWaitAnime();
                FacilityLevelItem pNextInfo = pLevelInfo.GetItem(pClass.GetLevel());
                iVal += pNextInfo.GetPramB();
            }
        }

        // The cap is replaced outright; the current mana value is not touched here.
        m_pPlayerSaveData.sMana.SetMaxValue(iVal);

        // The save data is updated even when no "Information" HUD exists; only the on-screen
        // number is skipped then.
        GameObject pInfoObj = GameObject.Find("Information");
        if (pInfoObj == null)
        {
            return;
        }
        PlateMenuBase pPlateBase = (PlateMenuBase)pInfoObj.transform.FindChild("ManaNumUI").GetComponent("PlateMenuBase");
        pPlateBase.SetMaxNumber(iVal);
    }


    /**
    * 
    *              最大ゴールド値更新
    * 
    * @function UpdateMaxGoldValue
    * @brief  最大ゴールド値更新
    * @param  なし
    * @return なし
    */
    public void UpdateMaxGoldValue()
    {
        MapManager pMapData = MapManager.Instance;
        int iMax, i;
        int iVal = 0;
        FacilityBaseClass pData;
        GoldTankClass pClass;

        //マップデータからゴールドの数を割り出す
        FacilityItem pItem = FacilityItemManager.Instance.GetItem(FacilityType.GoldTank);
        FacilityLevelInfo pLevelInfo = FacilityItemManager.Instance.GetLevelInfo(pItem.GetItemID());
        iMax = pMapData.GetFacilityDataCount();

        for (i = 0; i < iMax; i++)
        {
            pData = pMapData.GetFacilityData(i);

            // Same scheme as the mana cap, summing PramB over every GoldTank.
            if (pData.GetFacilityType() == FacilityType.GoldTank)
            {
                pClass = (GoldTankClass)pData;
                pClass.ChengeWaitAnime();
                FacilityLevelItem pNextInfo = pLevelInfo.GetItem(pClass.GetLevel());
                iVal += pNextInfo.GetPramB();
            }
        }

        m_pPlayerSaveData.sGold.SetMaxValue(iVal);

        GameObject pInfoObj = GameObject.Find("Information");
        if (pInfoObj == null)
        {
            return;
        }
        PlateMenuBase pPlateBase = (PlateMenuBase)pInfoObj.transform.FindChild("GoldUI").GetComponent("PlateMenuBase");
        pPlateBase.SetMaxNumber(iVal);
    }

    /**
    * 
    *              最大素材値更新
    * 
    * @function UpdateMaxResourceValue
    * @brief  最大素材値更新
    * @param  なし
    * @return なし
    */
    public void UpdateMaxResourceValue()
    {
        int iMax, i;
        MapManager pMapData = MapManager.Instance;
        FacilityBaseClass pData;
        FacilityItem pItem;
        FacilityLevelInfo pLevelInfo;
        FacilityLevelItem pNextInfo;
        int iVal = 0;

        //マップデータから拠点の数を割り出す
        pItem = FacilityItemManager.Instance.GetItem(FacilityType.Fortress);
        pLevelInfo = FacilityItemManager.Instance.GetLevelInfo(pItem.GetItemID());

        iMax = pMapData.GetFacilityDataCount();
        for (i = 0; i < iMax; i++)
        {
            pData = pMapData.GetFacilityData(i);
            // Unlike the tank sums, only the first Fortress counts, and its PramB becomes the cap
            // directly; with no Fortress the cap is set to 0.
            if (pData.GetFacilityType() == FacilityType.Fortress)
            {
                pNextInfo = pLevelInfo.GetItem(pData.GetLevel());
                iVal = pNextInfo.GetPramB();
                break;
            }
        }

        m_pPlayerSaveData.sResource.SetMaxValue(iVal);

        GameObject pInfoObj = GameObject.Find("Information");
        if (pInfoObj == null)
        {
            return;
        }
        PlateMenuBase pPlateBase = pInfoObj.transform.FindChild("ResourceNumUI").GetComponent<PlateMenuBase>();
        // The HUD number and slider are re-initialised with the current value and the new cap, not
        // just given a new maximum.
        pPlateBase.InitNumber(m_pPlayerSaveData.sResource.GetValue(), iVal, true);
        pPlateBase.UpdateSlider(m_pPlayerSaveData.sResource.GetValue());
    }

    /**
    * 
    *              プレイヤーレベル値更新
    * 
    * @function UpdatePlayerLevelValue
    * @brief  プレイヤーレベル値更新
    * @param  なし
    * @return なし
    */
    public void UpdatePlayerLevelValue()
    {
        // The level is recomputed from total experience on each call, so repeated calls are
        // harmless; nothing changes unless the value differs.
        int iVal = FacilityItemManager.Instance.GetPlayerLevel(GetPlayerExp());
        if (GetLevelValue().GetValue() != iVal)
        {
            // Cap and value are set to the same level, so the level counter stays full.
            GetLevelValue().SetMaxValue(iVal);
            GetLevelValue().SetValue(iVal);
            // A level change is queued for the server sync and announced with the level-up sound.
            FacilityAutoUpload.Instance.AddSyncLevel();
            SoundManager.Instance.PlaySE(SE_LIST.EFFECT_LEVELUP, false);

            // The displayed level is the stored value plus one. The "ReachLv5" event is logged on
            // every level change that lands on a displayed level of 5 or more while the language
            // is not Japanese.
            if ((iVal + 1) >= 5 && Instance.GetSystemData().GetLanguage() != LanguageType.Japanese) { FacebookManager.Instance.LogEvent("ReachLv5"); }
        }

        GameObject pInfoObj = GameObject.Find("Information");
        if (pInfoObj == null)
        {
            return;
        }
        PlateMenuBase pPlateBase = pInfoObj.transform.FindChild("NamePlateUI").GetComponent<PlateMenuBase>();
        // Shows the stored level plus one: a stored 4 appears as "5".
        pPlateBase.UpdateSliderText((GetLevelValue().GetValue() + 1).ToString());
    }

    /**
    * 
    *              作業員加算
    * 
    * @function AddWorker
    * @brief  作業員加算
    * @param  加算する人数
    * @return なし
    */
    public void AddWorker(int iAddVal)
    {
        int iVal = m_pPlayerSaveData.sWorker.GetValue();

        //上限オーバー分の人数分を引いておく
        if ((iVal + iAddVal) >= 5)
        {
            // Caps the total at 5. Example: 3 workers plus 4 gives iAddVal 2 and a total of 5, and
            // 5 plus 1 gives an addition of 0.
            iAddVal = 5 - iVal;
        }

        // Cap and current count both become the new total, measured from the current count.
        m_pPlayerSaveData.sWorker.SetMaxValue(iVal + iAddVal);
        m_pPlayerSaveData.sWorker.SetValue(iVal + iAddVal);
    }

    /**
	 * @brief	作業員使用
	 * @function UseWorker
	 * @param  なし
	 * @return なし
	 */
    public void UseWorker()
    {
        int iVal = m_pPlayerSaveData.sWorker.GetValue();
        m_pPlayerSaveData.sWorker.SetValue(iVal - 1);
    }


    /**
	 * @brief	作業員取得
	 * @param  なし
	 * @return 作業員人数
	 */
    public int GetWorkerNum()
    {
        return m_pPlayerSaveData.sWorker.GetValue();
    }

    /**
	 * @brief	倉庫アイテム最大数取得
	 * @param  なし
	 * @return 倉庫アイテム数
	 */
    public int GetStorageNum()
    {
        return m_pPlayerSaveData.iStorageMax;
    }

    /**
	 * @brief	倉庫アイテム最大数設定
	 * @param  iNum 倉庫アイテム数
	 * @return なし
	 */
    public void SetStorageNum(int iNum)
    {
        m_pPlayerSaveData.iStorageMax = iNum;
    }


    /**
	 * @brief	HPバーオブジェクト取得
	 * @param  なし
	 * @return なし
	 */
    public GameObject GetHpBarObject()
    {
        return m_pHpBarObj;
    }
    /**
	 * @brief	ZOCオブジェクト取得
	 * @param  なし
	 * @return なし
	 */
    public GameObject GetZocObject()
    {
        return m_pZocObject;
    }
    /**
	 * @brief	TypeIconオブジェクト取得
	 * @param  なし
	 * @return なし
	 */
    public GameObject GetTypeIconObject()
    {
        return m_pTypeIconObj;
    }

    /**
	 * @brief	バトルタイプ取得
	 */
    public BattlePlayType GetBattlePlayType()
    {
        return m_eBattlePlayType;
    }
    /**
	 * @brief	バトルタイプ設定
	 */
    public void SetBattlePlayType(BattlePlayType eType)
    {
        // SetPlayerInfo and _AddUnitData read this, so set the play type before loading player
        // data for a replay or recovery play.
        m_eBattlePlayType = eType;
    }

    /** バトルのリプレイ用タイプ取得 */
    public ReplayType GetReplayType()
    {
        return m_eReplayType;
    }
    /** バトルのリプレイ用タイプ設定 */
    public void SetReplayType(ReplayType eType)
    {
        m_eReplayType = eType;
    }

    /**
	 * @brief	回収プレイ消費アセットの設定
	 */
    public void SetRecoveryPlayCost(int iValue)
    {
        m_iRecoveryCost = iValue;
    }

    /**
	 * @brief	回収プレイ消費アセットの取得
	 */
    public int GetRecoveryPlayCost()
    {
        return m_iRecoveryCost;
    }

    /**
	 * @brief	バトルのレベルを取得
	 */
    public BattleLevel GetBattleLevel()
    {
        return m_eBattleLevel;
    }

    /**
	 * @brief	バトルのレベルをセット
	 */
    public void SetBattleLevel(BattleLevel eType)
    {
        m_eBattleLevel = eType;
    }

    /**
	 * @brief	マッチ時に消費するマナ取得
	 */
    public int GetMatchingCost()
    {
        return m_iMatchingCost;
    }

    /**
	 * @brief	マッチ時に消費するマナセット
	 */
    public void SetMatchingCost( int iVal )
    {
        m_iMatchingCost = iVal;
    }

    //-------------------------
    // Battle情報
    //--------------------------
    /**
	 * @brief	バトル相手のインデックスを取得
	 */
    public int GetBattleNpcIndex()
    {
        return m_iNpcIndex;
    }

    /**
	 * @brief	バトル相手のインデックスを設定
	 */
    public void SetBattleNpcIndex( int index )
    {
        m_iNpcIndex = index;
    }

    //----------------------
    // スペシャルステージ用情報
    //----------------------

    /**
	 * @brief	バトル相手のマップ情報を取得
	 */
    public NpcMapData GetBattleNpcMapData()
    {
        return m_pNpcMapData;
    }

    /**
	 * @brief	バトル相手のマップ情報を設定
	 */
    public void SetBattleNpcMapData( NpcMapData pResult )
    {
        m_pNpcMapData = pResult;
    }

    /**
     * @brief	スペシャルステージが選択されているかのフラグ設定
     * @param   bFlag フラグ
     */
    public void SetSpStage(bool bFlag)
    {
        m_bSpStageSelect = bFlag;
    }

    /**
     * @brief	スペシャルステージが選択されているかのフラグ取得
     */
    public bool IsSpStageSelect()
    {
        return m_bSpStageSelect;
    }

    /**
     * @brief   イベント情報表示しているマップIDを登録
     * @param   iEventID   マップID
     */
    public void SetEventID( int iEventID )
    {
        m_iSpecialMapEventID = iEventID;
    }

    /**
     * @brief   イベント情報表示しているマップIDを取得
     * @return  マップID
     */
    public int GetEventID()
    {
        return m_iSpecialMapEventID;
    }

    /**
     * @brief   戦闘素材獲得管理クラスの初期化
     */
    public void InitializeBattleMaterial()
    {
        // Replaces any earlier battle material tracker; SetBattleMaterialMaxLimit and
        // GetBattleMaterial need this to have run.
        m_pBattleGetMaterial = new BattleGetMaterial();
        m_pBattleGetMaterial.Initialize();
    }

    /**
     * @brief   戦闘素材獲得管理クラスの取得
     * @return  戦闘獲得素材管理クラス
     */
    public BattleGetMaterial GetBattleMaterial()
    {
        return m_pBattleGetMaterial;
    }

    /**
     * @brief   戦闘素材獲得管理クラスの手持ち容量設定
     * @param   fMana     マナの容量
     * @param   fGold     ゴールドの容量
     * @param   fResource 素材の容量
     */
    public void SetBattleMaterialMaxLimit(float fMana, float fGold, float fResource)
    {
        // SetLimitValue takes gold first, so the gold and mana arguments appear here in swapped
        // positions relative to this method's parameters.
        m_pBattleGetMaterial.SetLimitValue(fGold, fMana, fResource);
    }

    /**
     * @brief   戦闘素材保持最大容量管理クラスの初期化
     * @param   iMana     マナの容量
     * @param   iGold     ゴールドの容量
     * @param   iResource 素材の容量
     */
    public void InitializeBattleMaterialMax(int iMana, int iGold, int iResource)
    {
        // The maxima are kept as a second BattleGetMaterial whose amounts are the capacities,
        // built by adding to a freshly initialised tracker.
        m_pBattleGetMaterialMax = new BattleGetMaterial();
        m_pBattleGetMaterialMax.Initialize();
        m_pBattleGetMaterialMax.AddMana(iMana);
        m_pBattleGetMaterialMax.AddGold(iGold);
        m_pBattleGetMaterialMax.AddResource(iResource);
    }

    /**
     * @brief   戦闘素材保持最大容量管理クラスの取得
     * @return  戦闘獲得素材管理クラス
     */
    public BattleGetMaterial GetBattleMaterialMax()
    {
        return m_pBattleGetMaterialMax;
    }

    /**
     * @brief   リプレイ用のリザルト累積
     * @param   iHeroLevel ヒーローのレベル
     * @param   eMode　リザルトのモード
     */
    public void InitializeReplayResultData(int iHeroLevel, ResultMode eMode)
    {
        m_pReplayResultData = new ReplayResultMaxData();
        m_pReplayResultData.Initialize(iHeroLevel, eMode);
    }

    /**
     * @brief   リプレイ用のリザルト累積
     * @return  リザルト累積クラス
     */
    public ReplayResultMaxData GetReplayResultData()
    {
        return m_pReplayResultData;
    }

    /** リプレイ用のアイテム管理クラスの初期化 */
    public void InitializeRecoveryItem()
    {
        m_pRecoveryItemManager = new RecoveryItemManager();
        m_pRecoveryItemManager.Initialize();
    }

    /** リプレイ用のアイテム情報をセットする */
    public void SetRecoveryItemList(ProductItemManager[] pItemList)
    {
        // Needs InitializeRecoveryItem first. Entries that name neither a hero nor a magic are
        // skipped, and an entry naming a hero takes the hero path even if a magic is also set.
        int iItemCount = pItemList.Length;
        for (int i = 0; i < iItemCount; i++)
        {
            string strUID = pItemList[i].GetUserID();
            CharacterType eChara = pItemList[i].GetHeroType();
            MagicType eMagic = pItemList[i].GetMagicType();
            int iCount = pItemList[i].GetNum();
            int iLevel = pItemList[i].GetLevel();

            if (eChara == CharacterType.NONE && eMagic == MagicType.None)
            {
                continue;
            }

            if (eChara != CharacterType.NONE)
            {
                // Each hero copy becomes its own item with count 1 and its own rental record.
                // Example: iCount 3 adds three items and three RentalHeroInfo entries.
                for (int n = 0; n < iCount; n++)
                {
                    RecoveryItemInfo pInfo = new RecoveryItemInfo();
                    pInfo.Initialize(strUID, eChara, eMagic, iLevel, 1);
                    m_pRecoveryItemManager.AddItem(pInfo);

                    // Rented from its lender: the recovery's result reports it (herodata).
                    RentalHeroInfo pRental = new RentalHeroInfo();
                    pRental.Initialize(strUID, eChara, iLevel, pItemList[i].GetCost(), 0);
                    AddRentalHeroInfo(pRental);
                }
            }
            else
            {
                // A magic entry stays a single item carrying the whole count.
                RecoveryItemInfo pInfo = new RecoveryItemInfo();
                pInfo.Initialize(strUID, eChara, eMagic, iLevel, iCount);
                m_pRecoveryItemManager.AddItem(pInfo);
            }
        }
    }

    /** リプレイ用のアイテム管理クラスの取得 */
    public RecoveryItemManager GetRecoveryItemManager()
    {
        return m_pRecoveryItemManager;
    }

    /** リプレイ用のIDを取得する */
    public string GetReplaySeqID()
    {
        return m_strReplaySeqID;
    }

    /** リプレイ用のIDをセットする */
    public void SetReplaySeqID(string value)
    {
        m_strReplaySeqID = value;
    }

    /** シードの取得 */
    public int GetSeedValue()
    {
        return m_pRandomClass.GetSeed();
    }

    /** シードの設定 */
    public void SetSeedValue(int iVal)
    {
        // Zero is never passed to SetSeed; it is replaced by 123.
        if (iVal == 0)
        {
            iVal = 123;
        }
        m_pRandomClass.SetSeed(iVal);
        // Resetting the draw counter makes the numbers in the debug output count draws since this
        // seed.
        m_ulRandomCount = 0;

        if (m_bUseDebugOutput)
        {
            DebugOutput("SeedValue [" + iVal.ToString("d5") + "]");
        }
    }

    /**
     * @brief   ゲーム固有の範囲ランダム値の取得
     * @param   min 最小値
     * @param   max 最大値
     */
    public int GetRandom(int min, int max)
    {
        int iVal = m_pRandomClass.GetRandomRange(min, max);
        // Each draw through this method advances the counter that the debug output prints.
        m_ulRandomCount++;
        return iVal;
    }

    /**
     * @brief   ゲーム固有の範囲ランダム値の取得 デバッグ用
     * @param   min 最小値
     * @param   max 最大値
     * @param   text 
     */
    public int GetRandom(int min, int max, string text)
    {
        int iVal = GetRandom(min, max);
        iVal = m_pRandomClass.GetRandomRange(min, max);

        if (m_bUseDebugOutput)
        {
            DebugOutput("seed:" + GetSeedValue().ToString());
            DebugOutput("min:" + min.ToString() + "  max:" + max.ToString());
            DebugOutput("Random" + text + " [" + m_ulRandomCount.ToString("d5") + "] " + iVal.ToString());
        }
        return iVal;
    }

    #region [保有データ系]

    /**
    * @brief    保有データ数を取得
    * @return   保有データ数を返す
    */
    public int GetUnitDataNum()
    {
        return m_pPlayerSaveData.pUnit.Count;
    }

    /**
    * @brief    保有データを取得 
    * @param    index   データ番号
    * @return   保有データを返す
    */
    public UnitInfo GetUnitData(int index)
    {
        // Both bounds are checked, so out-of-range indexes give null.
        if (index < 0)
        {
            return null;
        }

        if (index >= GetUnitDataNum())
        {
            return null;
        }

        return m_pPlayerSaveData.pUnit[index];
    }

    /**
    * @brief    保有データを取得 
    * @param    eType  探すキャラクターの種類
    * @return   保有データを返す
    */
    public UnitInfo GetUnitData(CharacterType eType)
    {
        // Returns the first unit of the type, rental or not; GetEmployUnitData tells the two
        // apart.
        if (eType == CharacterType.NONE)
        {
            return null;
        }

        for (int i = 0; i < m_pPlayerSaveData.pUnit.Count; i++)
        {
            if (eType == m_pPlayerSaveData.pUnit[i].GetCharacterType())
            {
                return m_pPlayerSaveData.pUnit[i];
            }
        }

        return null;
    }

    /**
    * @brief    雇用データ数を取得 
    * @return   雇用データ数を返す
    */
    public int GetEmployUnitDataNum()
    {
        return m_pPlayerSaveData.pUnit.Count;
    }

    /** ユニットリストを取得 */
    public List<UnitInfo> GetUnitInfoList()
    {
        return m_pPlayerSaveData.pUnit;
    }

    /** 雇用リストを取得 */
    public List<EmploymentUnitInfo> GetEmployUnitList()
    {
        return m_pPlayerSaveData.pEmployUnit;
    }

    /**
    * @brief    雇用データを取得 
    * @param    index  データ番号
    * @return   雇用データを返す
    */
    public UnitInfo GetEmployUnitData(int index)
    {
        // Reads the same unit list with the same bounds as GetUnitData(int).
        if (index < 0)
        {
            return null;
        }

        if (index >= GetUnitDataNum())
        {
            return null;
        }

        return m_pPlayerSaveData.pUnit[index];
    }

    /**
     * @brief    雇用データを取得 
     * @param    eCharaType  キャラの種類
     * @param    bRental     レンタルキャラかどうか
     * @return   雇用データを返す
     */
    public UnitInfo GetEmployUnitData(CharacterType eCharaType, bool bRental = false)
    {
        if (eCharaType == CharacterType.NONE)
        {
            return null;
        }

        for (int i = 0; i < m_pPlayerSaveData.pUnit.Count; i++)
        {
            // The rental flag must match, so an owned unit and a rented unit of one type are
            // separate entries, and each lookup finds only its own kind.
            if (bRental != m_pPlayerSaveData.pUnit[i].IsRental())
            {
                continue;
            }
            if (eCharaType == m_pPlayerSaveData.pUnit[i].GetCharacterType())
            {
                return m_pPlayerSaveData.pUnit[i];
            }
        }

        return null;
    }

    /**
    * @brief    雇用ユニットの追加
    * @param    eCharaType    キャラクタータイプ
    * @param    iNum            キャラクターの数値
    */
    public void AddEmployUnit(CharacterType eCharaType, int iNum, int iLevel = 0, bool bRental = false)
    {
        // Merges into an existing entry with the same type and rental flag, or creates one at zero
        // capacity and the given level. Example: AddEmployUnit(type, 2, 3, true) with no rented
        // unit of that type adds one at level 3 with capacity 2.
        UnitInfo pUnitData = GetEmployUnitData(eCharaType, bRental);
        if (pUnitData == null)
        {
            pUnitData = new UnitInfo();
            pUnitData.Initialize(eCharaType, 0, iLevel, bRental);
            m_pPlayerSaveData.pUnit.Add(pUnitData);
        }
        // iNum is added to the entry's capacity; the level argument matters only when a new entry
        // is created.
        pUnitData.AddCapacityNum(iNum);
    }

    /**
    * @brief    雇用ユニットの削除
    * @param    eCharaType    キャラクタータイプ
    */
    public void SubEmployUnit(CharacterType eCharaType)
    {
        // Removes the whole non-rental entry of the type rather than lowering its capacity.
        UnitInfo pUnitData = GetEmployUnitData(eCharaType);
        if (pUnitData != null)
        {
            m_pPlayerSaveData.pUnit.Remove(pUnitData);
        }
    }

    /** レンタルフラグがONになっている雇用データを削除 */
    public void EraseRentalEmployUnit()
    {
        // Iterating backwards keeps RemoveAt from skipping entries.
        for (int i = m_pPlayerSaveData.pUnit.Count - 1; i >= 0; i--)
        {
            if (m_pPlayerSaveData.pUnit[i].IsRental())
            {
                m_pPlayerSaveData.pUnit.RemoveAt(i);
            }
        }
    }

    /** プレイヤーキャラからヒーローキャラに入れ替えを行う */
    public bool ChangeHeroData(CharacterType eHeroType)
    {
        // The first unit whose type is a hero is rewritten in place as the given hero, with
        // capacity 1, level 0 and no rental flag; false means no hero unit existed.
        for (int i = 0; i < GetEmployUnitDataNum(); i++)
        {
            UnitInfo pUnit = GetEmployUnitData(i);
            if (CharacterManager.Instance.IsHeroType(pUnit.GetCharacterType()))
            {
                pUnit.Initialize(eHeroType, 1, 0, false);
                return true;
            }
        }
        return false;
    }

    /** ヒーローブーストのセット */
    public void SetHeroBeseInfo(HeroBaseClass pBaseClass)
    {
        // Copies the boost value and flag from the hero base so that IsHeroBaseBoost can answer
        // without it.
        m_iHeroBaseBoostValue = pBaseClass.GetBoostValue();
        m_bheroBaseBoostFlag  = pBaseClass.IsBoost();
    }


    /** ヒーローブーストを取得 */
    public bool IsHeroBaseBoost(out int iBoostValue)
    {
        // The out value is 1 whenever the boost is off, so callers can use it without checking the
        // return.
        iBoostValue = 1;

        if (m_bheroBaseBoostFlag)
        {
            iBoostValue = m_iHeroBaseBoostValue;
            return true;
        }
        return false;
    }

    /**
    * @brief    保有ヒーローのデータ数を取得
    * @return   保有データ数を返す
    */
    public int GetHeroDataNum()
    {
        return m_pPlayerSaveData.pHero.Count;
    }

    /**
    * @brief    ヒーローのリスト取得
    * @return   ヒーローリストを返す
    */
    public List<HeroInfo> GetHeroInfoList()
    {
        return m_pPlayerSaveData.pHero;
    }

    /**
    * @brief    保有ヒーローのデータを取得 
    * @param    iIndex   データ番号
    * @return   保有データを返す
    */
    public HeroInfo GetHeroData(int iIndex)
    {
        // Both bounds are checked; out-of-range gives null.
        if (iIndex < 0)
        {
            return null;
        }

        if (iIndex >= GetHeroDataNum())
        {
            return null;
        }

        return m_pPlayerSaveData.pHero[iIndex];
    }

    /** ヒーロー情報の取得 */
    public HeroInfo GetHeroData(CharacterType eType)
    {
        // Returns the first hero of the type, or null.
        int iNum = GetHeroDataNum();
        for (int i = 0; i < iNum; i++)
        {
            HeroInfo pInfo = m_pPlayerSaveData.pHero[i];
            if (eType == pInfo.GetCharacterType())
            {
                return pInfo;
            }
        }
        return null;
    }

    /**
    * @brief    所持ヒーローのデータ数を取得
    * @return   所持データ数を返す
    */
    public int GetPossessHeroDataNum()
    {
        return m_pPlayerSaveData.pPossessHero.Count;
    }

    /**
    * @brief    所持ヒーローのリスト取得
    * @return   ヒーローリストを返す
    */
    public List<HeroInfo> GetPossessHeroList()
    {
        return m_pPlayerSaveData.pPossessHero;
    }


    public HeroInfo GetPossessHeroData(int index)
    {
        HeroInfo info = m_pPlayerSaveData.pPossessHero[index];
        if (info != null)
        {
            return info;
        }
        else
        {
            return null;
        }
    }

    public HeroInfo GetPossessHeroData(CharacterType eType)
    {
        int iNum = GetPossessHeroDataNum();
        for (int i = 0; i < iNum; i++)
        {
            HeroInfo pInfo = m_pPlayerSaveData.pPossessHero[i];
            if (eType == pInfo.GetCharacterType())
            {
                return pInfo;
            }
        }
        return null;
    }

    /// <summary>
    /// Keeps at most one possessed hero per type: when the type is present, the existing entry is
    /// returned and heroInfo is not stored, so callers should use the returned object.
    /// </summary>
    public HeroInfo AddPossessHeroData(HeroInfo heroInfo)
    {
        int iNum = GetPossessHeroDataNum();
        for (int i = 0; i < iNum; i++)
        {
            HeroInfo pInfo = m_pPlayerSaveData.pPossessHero[i];
            if (pInfo.GetCharacterType() == heroInfo.GetCharacterType())
            {
                return pInfo;
            }
        }

        m_pPlayerSaveData.pPossessHero.Add(heroInfo);
        return heroInfo;
    }

    /**
    * @brief    保有魔法のデータ数を取得
    * @return   保有データ数を返す
    */
    public int GetMagicDataNum()
    {
        return m_pPlayerSaveData.pMagic.Count;
    }

    /**
    * @brief    魔法情報のリストを取得
    * @return   魔法情報リスト
    */
    public List<MagicInfo> GetMagicInfoList()
    {
        return m_pPlayerSaveData.pMagic;
    }

    /**
    * @brief    保有魔法のデータを取得 
    * @param    index   データ番号
    * @return   保有データを返す
    */
    public MagicInfo GetMagicData(int index)
    {
        if (index < 0)
        {
            return null;
        }

        if (index >= GetMagicDataNum())
        {
            return null;
        }

        return m_pPlayerSaveData.pMagic[index];
    }

    /**
    * @brief    保有魔法のデータを取得 
    * @param    eMagicType  魔法の種類
    * @return   保有データを返す
    */
    public MagicInfo GetMagicData(MagicType eMagicType)
    {
        if (eMagicType == MagicType.None)
        {
            return null;
        }

        for (int i = 0; i < m_pPlayerSaveData.pMagic.Count; i++)
        {
            if (eMagicType == m_pPlayerSaveData.pMagic[i].GetMagicType())
            {
                return m_pPlayerSaveData.pMagic[i];

            }
        }

        return null;
    }

    /**
    * @brief    魔法の所持数追加
    * @param    eMagicType    魔法タイプ
    * @param    iNum          増加する数
    */
    public void AddMagicNum(MagicType eMagicType, int iNum)
    {
        // Creates the magic entry at zero when it is missing, then adds iNum.
        MagicInfo pMagicData = GetMagicData(eMagicType);
        if (pMagicData == null)
        {
            pMagicData = new MagicInfo();
            pMagicData.Initialize(eMagicType, 0);
            m_pPlayerSaveData.pMagic.Add(pMagicData);
        }
        pMagicData.AddCapacityNum(iNum);
    }

    /**
    * @brief    魔法の削除
    * @param    eMagicType    魔法の種類
    */
    public void SubEmployMagic(MagicType eMagicType)
    {
        // Removes the whole entry of that type rather than lowering its count.
        MagicInfo pMagicData = GetMagicData(eMagicType);
        if (pMagicData != null)
        {
            m_pPlayerSaveData.pMagic.Remove(pMagicData);
        }
    }

    #endregion

    /**
    * 
    *              システムデータ取得クラス
    * 
    * @brief システムデータ取得クラス
    * @return システムデータ返す
    */
    public PlayerSystemData GetSystemData()
    {
        return m_pPlayerSystemData;
    }

    /** システムデータの設定 */
    public void SetSystemData(PlayerSystemData pData)
    {
        // GUID, user ID and player ID live inside this object, so replacing it replaces those
        // values too; the session ID and map-view ID are separate fields.
        m_pPlayerSystemData = pData;
    }

    /** GUIDの取得 */
    public string GetPlayerGUID()
    {
        return m_pPlayerSystemData.GetGUID();
    }

    /** GUIDのセット */
    public void SetPlayerGUID(string val)
    {
        m_pPlayerSystemData.SetGUID(val);
    }

    /** ユーザーIDの取得 */
    public string GetPlayerUID()
    {
        return m_pPlayerSystemData.GetUserID();
    }

    /** ユーザーIDのセット */
    public void SetPlayerUID(string val)
    {
        m_pPlayerSystemData.SetUserID(val);
    }

    /** サーバーセッションIDの取得 */
    public string GetServerSID()
    {
        // Kept outside PlayerSystemData, so SetSystemData leaves it unchanged.
        return m_pServerSID;
    }

    /** サーバーセッションIDのセット */
    public void SetServerSID(string val)
    {
        m_pServerSID = val;
    }

    /** プレイヤーIDの取得 */
    public string GetServerPID()
    {
        return m_pPlayerSystemData.GetPlayerID();
    }

    /** プレイヤーIDのセット */
    public void SetServerPID(string val)
    {
        m_pPlayerSystemData.SetPlayerID(val);
    }

    /** マップ閲覧中プレイヤーUIDを取得 */
    public string GetMapViewPID()
    {
        return m_pMapViewPID;
    }

    /** マップ閲覧中プレイヤーUIDを設定 */
    public void SetMapViewPID(string val)
    {
        m_pMapViewPID = val;
    }

    /**
    * @brief   ログインレワード情報 設定
    * @param   weekIndex    現在 何週目か
    * @param   dayIndex     貰ったインデックスが何日目のかを
    * @param   lastCollectedTime   貰った日
    */
    public void SetLoginRewardInfo(int weekIndex, int dayIndex, DateTime lastCollectedTime )
    {
        LoginRewardInfo data = new LoginRewardInfo( weekIndex, dayIndex, lastCollectedTime );
        // Serialized with LitJson into the save data string, which GetLoginRewardInfo reads back.
        m_pPlayerSaveData.sLastLoginReward = JsonMapper.ToJson(data);
    }

    /**
    * @brief    ログインレワード情報 取得
    * @return   ログインレワード情報
    */
    public LoginRewardInfo GetLoginRewardInfo()
    {
        // Deserializes on every call, so changes to the returned object are kept only by calling
        // SetLoginRewardInfo.
        LoginRewardInfo data = JsonMapper.ToObject<LoginRewardInfo>(m_pPlayerSaveData.sLastLoginReward);
        // When deserialization yields null, a default LoginRewardInfo is written back so the next
        // call reads it.
        if (data == null)
        {
            LoginRewardInfo rewardInfo = new LoginRewardInfo();
            m_pPlayerSaveData.sLastLoginReward = JsonMapper.ToJson(rewardInfo);
            data = rewardInfo;
        }
        return data;
    }

    /**
    * @brief    ログインレワード情報 JSON文字取得
    * @return   ログインレワード情報JSON文字
    */
    public string GetLoginRewardInfoStr()
    {
        return m_pPlayerSaveData.sLastLoginReward;
    }

    /**
    * @brief    ダイアログチェック判定
    * @function IsShowDialog
    * @param  なし
    * @return true :表示してる faluse:表示していない
    */
    public bool IsShowDialog()
    {
        // The comparison uses Unity's overloaded equality, so a dialog destroyed elsewhere counts
        // as not shown even if the field still holds it.
        if (m_pDialogBoxObj != null)
        {
            return true;
        }
        return false;
    }

    /**
	 * @brief	施設シールド中かどうか
	 */
    public bool IsShieldTime()
    {
        // The end moment itself counts as shielded. Example: with an end of 12:00, the shield
        // holds at 12:00:00 and not at 12:00:01.
        DateTime tShieldEndDateTime = this.GetShieldEndTime();
        DateTime tNowDateTime = GetNowTime();

        if (tShieldEndDateTime >= tNowDateTime)
        {
            // 施設シールド時間内
            return true;
        }

        return false;
    }

    /**
	 * @brief	施設シールドが切れる時間取得
	 */
    public DateTime GetShieldEndTime()
    {
        return m_tShieldDateTime;
    }

    /**
     * @brief   施設シールドが切れる時間設定
     * @param   timeBinary  時間の文字列
     */
    public void SetShieldEndTime(string timeBinary)
    {
        // Expects the decimal string of a DateTime.ToBinary value; a non-numeric string makes
        // long.Parse throw FormatException.
        m_tShieldDateTime = DateTime.FromBinary(long.Parse(timeBinary));
    }

    /**
	 * @brief	戦闘が終了する時間取得
	 */
    public DateTime GetBattleEndTime()
    {
        return m_tBattleDateTime;
    }

    /**
     * @brief   戦闘が終了する時間設定
     * @param   timeBinary  時間の文字列
     */
    public void SetBattleEndTime(string timeBinary)
    {
        // Same string format as SetShieldEndTime.
        m_tBattleDateTime = DateTime.FromBinary(long.Parse(timeBinary));
    }

    /// <summary>
    /// サーバーから指定された施設シールドのデータを取得する
    /// </summary>
    /// <returns>サーバーから指定された施設シールドのデータ</returns>
    public ServerDefenseInfo GetDefenseInfo()
    {
        return m_pServerDefenseInfo;
    }

    /// <summary>
    /// サーバーから送られてきた施設シールド情報の格納
    /// </summary>
    public void SetDefenseInfo(ServerDefenseInfo info)
    {
        m_pServerDefenseInfo = info;
    }

    /// <summary>
    /// サーバーから送られてきている施設シールド情報が有るかどうか
    /// </summary>
    /// <returns></returns>
    public bool IsDefenseInfo()
    {
        // Needs a non-null object with a non-empty list; a null object, a null list and an empty
        // list all count as no data.
        if (m_pServerDefenseInfo == null)
        {
            return false;
        }
        if (m_pServerDefenseInfo.list == null)
        {
            return false;
        }
        if (m_pServerDefenseInfo.list.Count <= 0)
        {
            return false;
        }
        return true;
    }

    /** レンタルヒーローの数の取得 */
    public int GetRentalHeroCount()
    {
        if (m_pRentalHeroList == null)
        {
            return 0;
        }
        return m_pRentalHeroList.Count;
    }

    /** レンタルヒーロー管理クラスの追加 */
    public void AddRentalHeroInfo(RentalHeroInfo pData)
    {
        m_pRentalHeroList.Add(pData);
    }

    /** レンタルヒーロー管理クラスの取得 */
    public RentalHeroInfo GetRentalHeroInfo(int index)
    {
        // Only emptiness is guarded; an index past the end of a non-empty list throws.
        if (GetRentalHeroCount() <= 0)
        {
            return null;
        }

        return m_pRentalHeroList[index];
    }

    /** レンタルヒーローIDリストの初期化 */
    public void ResetRentalHeroInfo()
    {
        // Clears only the server-format list; the rental hero list and the rental units stay.
        m_pServerRentalHeroList.Clear();
    }

    /** レンタルヒーロー管理クラスのリセット */
    public void ReleaseRentalHeroInfo()
    {
        // Clears both lists, then removes rental units from the unit list.
        m_pRentalHeroList.Clear();
        m_pServerRentalHeroList.Clear();
        EraseRentalEmployUnit();
    }

    /** サーバー環境のレンタルヒーローIDリストの取得 */
    public List<ServerHeroData> GetRentalHeroList()
    {
        // Appends a converted entry for each rental hero to the server list and returns it;
        // entries from earlier calls remain until ResetRentalHeroInfo or ReleaseRentalHeroInfo
        // clears the list.
        for (int i = 0; i < m_pRentalHeroList.Count; i++)
        {
            m_pServerRentalHeroList.Add(m_pRentalHeroList[i].CreateServerHeroData());
        }
        return m_pServerRentalHeroList;
    }

    /** リプレイプレイヤー情報の初期化 */
    public void InitReplayPlayerData()
    {
        m_pReplayPlayerData = new ReplayPlayerData();
    }

    /** リプレイプレイヤー情報の取得 */
    public ReplayPlayerData GetReplayPlayerData()
    {
        return m_pReplayPlayerData;
    }


    /**
    * @brief    ダイアログメッセージボード表示
    * @function ShowDialog
    * @param  eBtnType ボタンのタイプ
    * @param  text 表示する文字列
    * @param  num ダイアログに置ける数値
    * @return なし
    */
    public void ShowDialog( BtnType eBtnType, string strTitle, string text, int num, BtnItemType eItemType )
    {
        // Any open dialog is destroyed first, so the single dialog slot tracks only the newest
        // one.
        if( IsShowDialog() )
        {
            CloseDialog();
        }

        // Instantiated from Resources on each call and parented under "UI/Camera/Anchor", which
        // must exist in the scene.
        m_pDialogBoxObj = (GameObject)Instantiate(Resources.Load("Prefab/UI/DialogBox"));
        m_pDialogBoxObj.transform.parent = GameObject.Find("UI/Camera/Anchor").gameObject.transform;
        // Setting the parent keeps world position and scale, so local position and scale are reset
        // to centre the dialog at its authored size.
        m_pDialogBoxObj.transform.localPosition = new Vector3(0f, 0f, 0f);
        m_pDialogBoxObj.transform.localScale = new Vector3(1f, 1f, 1f);
        // Only this overload raises the panel depth to 50; the other dialog methods keep the
        // prefab's depth.
        m_pDialogBoxObj.GetComponent<UIPanel>().depth = 50;
        m_pDialogBoxMng = m_pDialogBoxObj.GetComponent<DialogBoxManager>();
        // Passes no direct font and an empty warning text, with the caller's number and item type.
        m_pDialogBoxMng.Initialize( eBtnType,strTitle, text, false, num, eItemType, string.Empty );
    }

    /**
    * @brief    ダイアログメッセージボード表示
    * @function ShowDialog
    * @param  eBtnType ボタンのタイプ
    * @param  text 表示する文字列
    * @return ダイアログメッセージボード管理オブジェクト
    */
    public DialogBoxManager ShowDialog(BtnType eBtnType, string strTitle, string text, bool bDirectFont = false, string sWarningText = "")
    {
        if (IsShowDialog())
        {
            CloseDialog();
        }

        m_pDialogBoxObj = (GameObject)Instantiate(Resources.Load("Prefab/UI/DialogBox"));
        m_pDialogBoxObj.transform.parent = GameObject.Find("UI/Camera/Anchor").gameObject.transform;
        m_pDialogBoxObj.transform.localPosition = new Vector3(0f, 0f, 0f);
        m_pDialogBoxObj.transform.localScale = new Vector3(1f, 1f, 1f);
        m_pDialogBoxMng = m_pDialogBoxObj.GetComponent<DialogBoxManager>();
        // Passes zero as the number and Crystal as the item type, since this overload has no such
        // parameters.
        m_pDialogBoxMng.Initialize( eBtnType, strTitle, text, bDirectFont, 0, BtnItemType.Crystal, sWarningText );

        // The manager is returned so the caller can read button results; GetDialogBoxManager
        // returns the same object until CloseDialog.
        return m_pDialogBoxMng;
    }

    public void ShowFriendRequestDialog( string pid, string userName, Msg eType = Msg.DLG_FRIEND_REQUEST_MSG)
    {
        if (IsShowDialog())
        {
            CloseDialog();
        }

        m_pDialogBoxObj = (GameObject)Instantiate(Resources.Load( "Prefab/UI/DialogBox" ));
        m_pDialogBoxObj.transform.parent                = GameObject.Find( "UI/Camera/Anchor" ).gameObject.transform;
        m_pDialogBoxObj.transform.localPosition =new Vector3( 0f, 0f, 0f );
        m_pDialogBoxObj.transform.localScale        =new Vector3( 1f, 1f, 1f );
        m_pDialogBoxMng                     =m_pDialogBoxObj.GetComponent <DialogBoxManager>();
        // Same creation steps as ShowDialog, ending in the friend request initialiser; eType
        // chooses the message.
        m_pDialogBoxMng.InitFriendRequestDialog( pid, userName,eType );
    }

    /**
     * @brief   エラーダイアログの表示
     * @param   code    エラーコード
     */
    public void ShowErrorDialog(string code, string text = "")
    {
        if (IsShowDialog())
        {
            CloseDialog();
        }

        m_pDialogBoxObj = (GameObject)Instantiate(Resources.Load("Prefab/UI/DialogBox"));
        m_pDialogBoxObj.transform.parent = GameObject.Find("UI/Camera/Anchor").gameObject.transform;
        m_pDialogBoxObj.transform.localPosition = new Vector3(0f, 0f, 0f);
        m_pDialogBoxObj.transform.localScale = new Vector3(1f, 1f, 1f);
        m_pDialogBoxMng = m_pDialogBoxObj.GetComponent<DialogBoxManager>();
        // Same creation steps, initialised as an error dialog with the code and the optional text.
        m_pDialogBoxMng.InitErrorDialog(code, text);
    }
    /**
    * @brief    ダイアログメッセージボード表示管理オブジェクトの取得
    * @function GetDialogBoxManager
    * @return ダイアログメッセージボード管理オブジェクト
    */
    public DialogBoxManager GetDialogBoxManager()
    {
        return m_pDialogBoxMng;
    }

    /**
    * @brief    ダイアログメッセージボード非表示
    * @function CloseDialog
    * @return なし
    */
    public void CloseDialog()
    {
        // The implicit bool test treats a destroyed object as false, so an object that is already
        // destroyed is not passed to Destroy again.
        if (m_pDialogBoxObj)
        {
            Destroy(m_pDialogBoxObj);
        }
        // Both references are cleared at once, so IsShowDialog reports false in the same frame
        // even though Destroy completes later.
        m_pDialogBoxObj = null;
        m_pDialogBoxMng = null;
    }


    /**
    * @brief    強化メニュー表示
    * @function ShowAdvancedMenu
    * @param  eCharaType 強化するキャラの種類
    * @param  eMagicType 強化する魔法の種類
    * @param  iLevel  レベル
    * @return なし
    */
    public void ShowAdvancedMenu(CharacterType eCharaType, MagicType eMagicType, int iLevel)
    {
        // Creates a new menu on every call and overwrites the tracked references;
        // CloseLaboAdvanceMenu destroys the tracked one.
        m_pLaboAdvanceMenuObj = (GameObject)Instantiate(Resources.Load("Prefab/UI/LaboAdvancedMenu"));
        m_pLaboAdvanceMenuObj.transform.parent = GameObject.Find("UI/Camera/Anchor").gameObject.transform;
        m_pLaboAdvanceMenuObj.transform.localPosition = new Vector3(0f, 0f, 0f);
        m_pLaboAdvanceMenuObj.transform.localScale = new Vector3(1f, 1f, 1f);
        m_pLaboAdvanceMenuMng = m_pLaboAdvanceMenuObj.GetComponent<LaboAdvanceMenuManager>();
        m_pLaboAdvanceMenuMng.Initialize(eCharaType, eMagicType, iLevel);
    }


    /**
    * @brief    強化メニュー表示管理オブジェクトの取得
    * @function GetLaboAdvanceMenuManager
    * @return 強化メニュー管理オブジェクト
    */
    public LaboAdvanceMenuManager GetLaboAdvanceMenuManager()
    {
        return m_pLaboAdvanceMenuMng;
    }

    /**
    * @brief    強化メニュー非表示
    * @function CloseLaboAdvanceMenu
    * @return なし
    */
    public void CloseLaboAdvanceMenu()
    {
        Destroy(m_pLaboAdvanceMenuObj);
        m_pLaboAdvanceMenuObj = null;
        m_pLaboAdvanceMenuMng = null;
    }

    /**
    * @brief    防衛結果メニュー表示
    * @return なし
    */
    public void ShowDefenseResultMenu()
    {
        // The result view and the ongoing-defence view share the "Defense" prefab and the same two
        // fields, differing only in the initialiser called.
        m_pDefenseMenuObj = (GameObject)Instantiate(Resources.Load("Prefab/UI/Defense"));
        m_pDefenseMenuObj.transform.parent = GameObject.Find("UI/Camera/Anchor").gameObject.transform;
        m_pDefenseMenuObj.transform.localPosition = new Vector3(0f, 0f, 0f);
        m_pDefenseMenuObj.transform.localScale = new Vector3(1f, 1f, 1f);
        m_pDefenseMenuMng = m_pDefenseMenuObj.GetComponent<DefenseMenuManager>();
        m_pDefenseMenuMng.InitDefenseResult();
    }

    /**
    * @brief    防衛中メニュー表示
    * @return なし
    */
    public void ShowDefenseNowMenu( DateTime tEndTime)
    {
        m_pDefenseMenuObj = (GameObject)Instantiate(Resources.Load("Prefab/UI/Defense"));
        m_pDefenseMenuObj.transform.parent = GameObject.Find("UI/Camera/Anchor").gameObject.transform;
        m_pDefenseMenuObj.transform.localPosition = new Vector3(0f, 0f, 0f);
        m_pDefenseMenuObj.transform.localScale = new Vector3(1f, 1f, 1f);
        m_pDefenseMenuMng = m_pDefenseMenuObj.GetComponent<DefenseMenuManager>();
        // InitDefense receives the end time the caller passed in.
        m_pDefenseMenuMng.InitDefense(tEndTime);
    }

    /**
    * @brief    防衛メニュー管理オブジェクトの取得
    * @return 防衛メニュー管理オブジェクト
    */
    public DefenseMenuManager GetDefenseMenuManager()
    {
        return m_pDefenseMenuMng;
    }

    /**
    * @brief    ロード中オブジェクト表示
    * @function LoadingObjDispOn
    * @return なし
    */
    public void LoadingObjDispOn()
    {
        // ローディングオブジェクトが無い場合
        if (m_pLoadingObj == null)
        {
            // ローディングオブジェクトを生成
            m_pLoadingObj = (GameObject)Instantiate(Resources.Load("Prefab/UI/Loading"));
            // The loading object is created once and reused; later calls only reposition,
            // re-initialise and show it.
            m_pLoadingObj.transform.parent = GameObject.Find("UI/Camera/Anchor").gameObject.transform;
            m_pLoadingObj.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        // Position is reset to the centre on every show, so SetLoadingObjPosition takes effect
        // only when called after LoadingObjDispOn.
        m_pLoadingObj.transform.localPosition = new Vector3(0f, 0f, 0f);

        LoadingItemManager pLoading = m_pLoadingObj.GetComponent<LoadingItemManager>();
        // The loading item manager is re-initialised each time the object is shown.
        pLoading.Initailize();

        m_pLoadingObj.SetActive(true);
    }

    /**
    * @brief    ロード中オブジェクト非表示
    * @function LoadingObjDispOff
    * @return なし
    */
    public void LoadingObjDispOff()
    {
        if (m_pLoadingObj == null)
        {
            return;
        }

        // Hiding keeps the object for reuse; this method does not destroy it.
        m_pLoadingObj.SetActive(false);
    }

    /**
    * @brief    ローディングオブジェクトの位置設定
    * @param    ローディングオブジェクトの位置
    * @return なし
    */
    public void SetLoadingObjPosition( Vector3 pos )
    {
        if (m_pLoadingObj != null)
        {
            m_pLoadingObj.transform.localPosition = pos;
        }
    }

    /** カーソルの生成 */
    public void CreateCursor()
    {
        // Creates the debug cursor under the UI anchor and caches its ControlIconManager for
        // GetControlIconManager.
        m_pCursorObj = (GameObject)Instantiate(Resources.Load("Prefab/UI/ControlIcon"));
        m_pCursorObj.transform.parent = GameObject.Find("UI/Camera/Anchor").gameObject.transform;
        m_pCursorObj.transform.localPosition = new Vector3(0f, 0f, 0f);
        m_pCursorObj.transform.localScale = new Vector3(1f, 1f, 1f);
        m_pControlIconMng = m_pCursorObj.GetComponent<ControlIconManager>();
    }

    /** カーソルの破棄 */
    public void DestoryCursor()
    {
        Destroy(m_pCursorObj);
    }

    /**
	 * @brief	カーソルコントローラーの取得
	 */
    public ControlIconManager GetControlIconManager()
    {
        return m_pControlIconMng;
    }

    /**
    * @brief    防衛メニュー非表示
    * @function CloseDefenseMenu
    * @return なし
    */
    public void CloseDefenseMenu()
    {
        Destroy(m_pDefenseMenuObj);
        m_pDefenseMenuObj = null;
        m_pDefenseMenuMng = null;
    }

    /// <summary>
    /// ブラウザーを開く処理
    /// </summary>
    /// <param name="url">URL</param>
    public void ShowBrowser(string url)
    {
        // Application.OpenURL passes the address to the platform.
        Application.OpenURL(url);
    }

    /** デバック用ファイル出力 初期化 */
    public void InitDebugOutput(string fileName)
    {
        // The file lives under Application.dataPath; FileInfo.CreateText creates it, or overwrites
        // an existing file of the same name.
        m_pFileInfo = new FileInfo(Application.dataPath + "/" + fileName);
        m_pStreamWriter = m_pFileInfo.CreateText();
        // Debug output is switched on only after the writer exists.
        m_bUseDebugOutput = true;
    }

    /** デバック用ファイル出力 */
    public void DebugOutput(string text)
    {
        // Both the flag and the writer must be set. After ReleaseDebugOutput the flag is false, so
        // writes stop even though the field still holds the closed writer.
        if (m_bUseDebugOutput)
        {
            if (m_pStreamWriter != null)
            {
                m_pStreamWriter.WriteLine(text);
                // Flushing after every line keeps the file complete if the app stops without
                // ReleaseDebugOutput.
                m_pStreamWriter.Flush();
            }
        }
    }

    /** デバック用ファイル出力 終了処理 */
    public void ReleaseDebugOutput()
    {
        if (m_pStreamWriter != null)
        {
            m_pStreamWriter.Flush();
            m_pStreamWriter.Close();
        }

        m_bUseDebugOutput = false;
    }

    /// <summary>
    /// BASE64から文字列に変換
    /// </summary>
    /// <param name="base64"></param>
    public string ConvertBase64ToString(string base64)
    {
        // A null input returns an empty string instead of throwing; invalid Base64 still makes
        // Convert.FromBase64String throw FormatException.
        if (base64 == null)
        {
            return string.Empty;
        }

        // Decodes the bytes as UTF-8, the same encoding ConvertStringToBase64 uses, so the two
        // round-trip.
        Byte[] byteArray = Convert.FromBase64String(base64);
        return Encoding.UTF8.GetString(byteArray);
    }

    /// <summary>
    /// 文字列をBASE64に変換
    /// </summary>
    public string ConvertStringToBase64(string text)
    {
        if (text == null)
        {
            return string.Empty;
        }

        // Encodes as UTF-8 so ConvertBase64ToString recovers the same text; a null input gives an
        // empty string.
        Byte[] textArray = Encoding.UTF8.GetBytes(text);
        return Convert.ToBase64String(textArray);
    }

    /** サーバーの現在時刻を設定する為の特殊関数 */
    private DateTime m_tServerTime;
    private DateTime m_tAppStartTime;

    /** サーバー時刻を設定する。以後の現在時刻はこの時刻と端末の経過時間から算出する */
    public void SetServerTime(string strTime)
    {
        // The server time arrives as a DateTime.ToBinary value in string form; the device's UTC
        // time at that same moment is kept as the reference for elapsed time.
        m_tServerTime = DateTime.FromBinary(long.Parse(strTime));//開始時点でのサーバー時刻
        m_tAppStartTime = DateTime.UtcNow;//開始時点での端末時刻（GMT）
    }

    /** 現在時刻を取得する。サーバー時刻に設定してからの経過時間を加算する */
    public DateTime GetNowTime()
    {
        // Example: the server time is set to 12:00:00 while the device's UTC clock reads 03:00:00;
        // at device 03:10:00 this returns 12:10:00. Before SetServerTime both fields are
        // default(DateTime), so the result has the same ticks as the device's UTC time.
        System.TimeSpan nAppLifeTime = DateTime.UtcNow.Subtract(m_tAppStartTime);//サーバー時刻設定からの経過時間
        return m_tServerTime.Add( nAppLifeTime ); //サーバー時刻＋経過時間。端末時刻は正確でなくてもよい。
    }

    /** UTCの現在時刻を取得する */
    public DateTime GetNowUtcTime()
    {
        // Device UTC time directly, without the server offset that GetNowTime applies.
        return DateTime.UtcNow;
    }

    /// <summary>
    /// True when the span's day and hour components are both zero or negative, which for a positive
    /// span means under an hour: 0:59:59 gives true and 1:00:00 gives false.
    /// </summary>
    public bool IsDispTimeSecond( TimeSpan tTime )
    {
        // 1時間を切ったら
        if( tTime.Days <= 0
                && tTime.Hours <= 0 )
        {
            return true;
        }

        return false;
    }

    /**
    * @brief 残り時間を "○日 ○時間 ○分 ○秒" で返す
    * @param tTime : 残り時間
    * @param bSeconds : 秒を返すか
    * @param bBefore : 文字の後に "残り" を付ける
    * @param bDefence : 防衛専用の表示(秒は1秒以上の場合のみ表示)
    * @param bOneLabel : 最上位の単位のみ表示
    * @param bNotSeconds : 秒を表示しない
    * @retval 残り時間テキスト
    */
    public string GetTimeStr( TimeSpan tTime, bool bSeconds = true, bool bBefore = false, bool bDefence = false, 
                              bool bOneLabel = false, bool bNotSeconds = false)
    {
        // Builds days, hours, minutes and seconds text from separate message IDs, one space
        // between parts, skipping zero units except seconds in the default mode.
        string strResult = string.Empty;
        bool bWriteFlag = false;

        MessageManager pMsg = MessageManager.Instance; 
        
        // Uses the span's components rather than totals, so 26 hours reads as one day and two
        // hours.
        if (1 <= tTime.Days)
        {
            strResult += (!bWriteFlag ? string.Empty : " ") + pMsg.GetText(Msg.IFO_TIME_STRING_00, tTime.Days.ToString());
            bWriteFlag = true;
        }

        // With bOneLabel, smaller units are skipped once any unit has been written. Example: 1 day
        // 0 hours 5 minutes 3 seconds shows only the day with bOneLabel, and the day, minutes and
        // seconds without it.
        if (!bWriteFlag || !bOneLabel)
        {
        
            if (1 <= tTime.Hours)
            {
                strResult += (!bWriteFlag ? string.Empty : " ") + pMsg.GetText(Msg.IFO_TIME_STRING_01, tTime.Hours.ToString());
                bWriteFlag = true;
            }
        
        }
    
        if (!bWriteFlag || !bOneLabel)
        {
            
            if (1 <= tTime.Minutes)
            {
                strResult += (!bWriteFlag ? string.Empty : " ") + pMsg.GetText(Msg.IFO_TIME_STRING_02, tTime.Minutes.ToString());
                bWriteFlag = true;
            }
            
        }

        // bNotSeconds overrides bSeconds and bDefence and drops seconds entirely.
        if( !bNotSeconds )
        {
            // Outside defence mode, seconds are written even when zero, so a zero span yields a
            // seconds part for 0. In defence mode they appear only from one second up.
            if (!bWriteFlag || !bOneLabel)
            {

                // defence以外の場合で秒表示ありの場合
                if (!bDefence && bSeconds)
                {
        
                    // 秒
                    strResult += (!bWriteFlag ? string.Empty : " ") + pMsg.GetText(Msg.IFO_TIME_STRING_03, tTime.Seconds.ToString());
                    bWriteFlag = true;

                }
                //　defenceの場合、秒は最低１秒を表示する
                else if(bDefence)
                {
        
                    // 秒
                    if (1 <= tTime.Seconds)
                    {
                        strResult += (!bWriteFlag ? string.Empty : " ") + pMsg.GetText(Msg.IFO_TIME_STRING_03, tTime.Seconds.ToString());
                        bWriteFlag = true;
                    }
                }

            }
        }

        // "残り"を付ける
        if (bBefore)
        {
            // The "before" suffix is appended even when no time part was written.
            strResult += (!bWriteFlag ? string.Empty : " ") + pMsg.GetText(Msg.IFO_TIME_BEFORE);
        }

        // The result is empty when no unit qualified and bBefore is false, for example a zero span
        // with bSeconds false.
        return strResult;
    }

    /// <summary>
    /// Shows at most days and hours; minutes appear only when both are zero. Example: 2 days 3
    /// hours gives two parts, and 45 minutes gives only minutes.
    /// </summary>
    public string GetTimeShortStr( TimeSpan tTime )
    {
        string strResult = string.Empty;
        bool bWriteFlag = false;
        int iFlagCount = 0;

        MessageManager pMsg = MessageManager.Instance; 
        if (1 <= tTime.Days)
        {
            strResult += (!bWriteFlag ? string.Empty : " ") + pMsg.GetText(Msg.IFO_TIME_STRING_00, tTime.Days.ToString());
            bWriteFlag = true;
            iFlagCount++;
        }
        if (1 <= tTime.Hours)
        {
            strResult += (!bWriteFlag ? string.Empty : " ") + pMsg.GetText(Msg.IFO_TIME_STRING_01, tTime.Hours.ToString());
            iFlagCount++;
        }
        if( iFlagCount == 0 )
        {
            strResult += (!bWriteFlag ? string.Empty : " ") + pMsg.GetText(Msg.IFO_TIME_STRING_02, tTime.Minutes.ToString());
            bWriteFlag = true;
        }

        return strResult;
    }

    /// <summary>
    /// AndroidのBackキーの検知
    /// </summary>
    public bool IsPressBackKey()
    {
        // Unity reports the Android back button as KeyCode.Escape. GetKeyDown is true only in the
        // frame the press starts, and the platform check ignores Escape on other platforms.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            return true;
        }
        return false;
    }

    // システム情報の表示フラグを取得
    public bool GetDispInfomationFlag()
    {
        return m_bDispInfomation;
    }

    /** システム情報の表示済みを設定し、強制表示フラグを解除する */
    public void SetDispInfomationFlag()
    {
        // Marking the information as shown also clears the server's force-display flag, so a
        // forced notice shows once per setting of that flag.
        m_bDispInfomation = true;
        m_bForceNoticeFlag = false;
    }

    // 座標判定
    public bool CheckVector3(Vector3 vOrig, Vector3 vCheck, float fRange = 10f)
    {
        // Tests a square of side fRange centred on vOrig, ignoring z; lower edges are inclusive
        // and upper edges exclusive. Example: with fRange 10 around (0, 0), x = -5 is accepted and
        // x = 5 is rejected.
        float fHitRange = fRange * 0.5f;
        if ((vOrig.x - fHitRange <= vCheck.x && vCheck.x < vOrig.x + fHitRange)
                && (vOrig.y - fHitRange <= vCheck.y && vCheck.y < vOrig.y + fHitRange))
        {
            //XとYの範囲チェック
            return true;
        }
        else
        {
            return false;
        }
    }


    /** 拠点のレベル数を格納しておく */
    public int FortressLevel { set { m_iFortressLevel = value; } get { return m_iFortressLevel; } }

    /** レートブレイクイベント限定で使う、現在のガーネストーン比率 */
    public float GetBreakRushGarnestone() { return m_fBreakRushGarnestone; }
    public void SetBreakRushGarnestone(float fVal) { m_fBreakRushGarnestone = fVal; }

    /** デバッグ予約UID */
    public string DebugUID { set { m_strDebugUID = value; } get { return m_strDebugUID; } }

    private static Dictionary<string, int>   bs;

    /// <summary>
    /// 画面解像度に合わせてUIの基準サイズを設定する
    /// </summary>
    public void DisplayScaling()
    {
        // Sets the UI root's reference size to 1136 by 640; a "UI" object with UIRootScale must
        // exist.
        UIRootScale objFaAnchor = GameObject.Find("UI").GetComponent<UIRootScale>();
        objFaAnchor.manualWidth  = 1136;
        objFaAnchor.manualHeight = 640;

        if ((Screen.width == 2048 && Screen.height == 1536) || (Screen.width == 1024 && Screen.height == 768))
        {
            int iWork0 = 1136, iWork1 = 640;
            objFaAnchor.manualWidth     = iWork0;
            objFaAnchor.manualHeight    = iWork1;
        }
    }

    /// <summary>
    /// アンドロイドのナビゲーションバーの表示をON・OFF切り替える
    /// </summary>
    public  void    SetAndroidNavigationBar( bool    bHide )
    {
        // Runs only on Android; on other platforms the call does nothing.
        if (Application.platform == RuntimePlatform.Android)
        {
            // Any exception from the Java calls is caught and dropped, leaving the bars as they
            // were.
            try
            {
                    // Each Java reference sits in a using block, so it is disposed as soon as the
                    // chain finishes; a null at any step ends the call.
                    using( AndroidJavaClass pClassUnityPlayer = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) )
                    {
                    if (pClassUnityPlayer == null)
                    {
                        return;
                    }

                    using( AndroidJavaObject pObjActivity = pClassUnityPlayer.GetStatic< AndroidJavaObject >( "currentActivity" ) )
                    {
                        if (pObjActivity == null)
                        {
                            return;
                        }

                        using( AndroidJavaObject pObjWindow = pObjActivity.Call< AndroidJavaObject >( "getWindow" ) )
                        {
                            if (pObjWindow == null)
                            {
                                return;
                            }

                            using( AndroidJavaObject pObjView= pObjWindow.Call< AndroidJavaObject >( "getDecorView" ) )
                            {
                                if (pObjView == null)
                                {
                                    return;
                                }

                                //以下マジックナンバーexplanation
                                //SYSTEM_UI_FLAG_LOW_PROFILE          0x00000001
                                //SYSTEM_UI_FLAG_HIDE_NAVIGATION      0x00000002
                                //SYSTEM_UI_FLAG_FULLSCREEN           0x00000004
                                //SYSTEM_UI_FLAG_LAYOUT_STABLE        0x00000100
                                //SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION   0x00000200
                                //SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN        0x00000400
                                //SYSTEM_UI_FLAG_IMMERSIVE                0x00000800
                                //SYSTEM_UI_FLAG_IMMERSIVE_STICKY         0x00001000
                                int    iFlag=0;
                                // With bHide the listed system UI flags are combined; otherwise 0,
                                // Android's visible state, is passed and the bars return.
                                if (bHide)
                                {
                                    iFlag = 0x00000002|0x00000004|0x00000100|0x00000200|0x00000800|0x00001000;
                                }

                                // Applied to the window's decor view through JNI.
                                pObjView.Call( "setSystemUiVisibility",iFlag );
                            }
                        }
                    }
                }
            }catch {
                
            }
        }
    }

    /// <summary>
    /// UILabelのフォントの差し替え
    /// </summary>
    public void ChangeUILabelFont()
    {
        // Applies to everything under "UI/Camera/Anchor"; the overload can target another root.
        GameObject baseObject = GameObject.Find("UI/Camera/Anchor");
        ChangeUILabelFont( baseObject );
    }

    /// <summary>
    /// UILabelのフォントの差し替え
    /// </summary>
    public void ChangeUILabelFont( GameObject baseObject )
    {
        GameObject pFontPrefab;
        string sWorkPath;
        UIFont desfari;
        int intArg = 0;
        // Languages other than English, Traditional Chinese and Thai keep "KUROKANE" with zero
        // letter spacing.
        sWorkPath = "KUROKANE";

        if (GetSystemData().GetLanguage() == LanguageType.English)
        {
            sWorkPath = "Ranchers";
            intArg = 2;
        }
        else if (GetSystemData().GetLanguage() == LanguageType.TraditionalChinese)
        {
            sWorkPath = "NotoSansJP_36";
            intArg = 0;
        }
        else if (GetSystemData().GetLanguage() == LanguageType.Thai) 
        {
            sWorkPath = "SuperSpace";
            intArg = 2;
        }

        // Loaded from Resources under "AtlasFont/"; if the prefab is missing, the GetComponent
        // call throws.
        pFontPrefab = (GameObject)Resources.Load("AtlasFont/" + sWorkPath);
        desfari = pFontPrefab.GetComponent <UIFont>();
        // Inactive labels are included, so hidden screens switch font as well.
        UILabel[] tt = baseObject.GetComponentsInChildren <UILabel>( true );
        for (int i = 0;i<tt.Length;i++)
        {
            if(tt[i] == null)
            {
                continue;
            }
            
            // Fontが指定されていないい場合は切り替えない。
            if (tt[ i ].ambigiousFont == null)
            {
                continue;
            }    
            
            // タイトルロゴは切り替えない
            if (tt[ i ].ambigiousFont.name == "NotoSansJP_36")
            {
                continue;
            }

            // 説明文の目次も切り替えない
            if (tt[ i ].ambigiousFont.name == "NotoSansCJKjp-Black")
            {
                continue;
            }

            // フォントと文字間隔を差し替える
            tt[ i ].ambigiousFont = desfari;
            // Font and letter spacing change together; labels without a font and labels using
            // either excluded font keep both.
            tt[i].spacingX = intArg;
        }
    }

    /// <summary>
    /// UIButtonScaleの拡大率と時間の設定
    /// </summary>
    public void ChangeUIButtonScale()
    {
        GameObject baseObject     = GameObject.Find("UI/Camera/Anchor");
        // Inactive buttons are included, and every button gets the same hover, press and duration
        // values, replacing its own settings.
        UIButtonScale[] buttons = baseObject.GetComponentsInChildren <UIButtonScale>( true );
        for (int i = 0;i<buttons.Length;i++)
        {
            buttons[ i ].hover      = new Vector3( 1.3f, 1.3f, 1.3f );
            buttons[ i ].pressed    = new Vector3( 0.9f, 0.9f, 0.9f );
            buttons[ i ].duration   = 0.1f;
        }
    }

    /** 画面に表示するバージョン文字取得 */
    public string GetAppVersion()
    {
        // Built as "Ver :major.minor.decimal Build(n)" from the three getters and a fixed build
        // number.
        string result = "Ver :" + GetMajorVersion().ToString() + "." + GetMinorVersion().ToString() + "." + GetMinearDecimalVersion();
        result += " Build(" + 102 + ")";
        return result;
    }

    /** メジャーバージョン */
    public int GetMajorVersion()
    {
        int iMajor = 1;
        return iMajor;
    }

    /** マイナーバージョン */
    public int GetMinorVersion()
    {
        int iMinor = 1;
        return iMinor;
    }
    
    /** 少数2桁バージョン */
    public int GetMinearDecimalVersion()
    {
        int iMinordecimal = 4;
        return iMinordecimal;
    }

    public ServerNoticeValue GetNoticeValue()
    {
        return m_pServerNoticeValue;
    }

    public List<ServerRentalCount> GetServerRentalCount()
    {
        return m_pServerRentalCount;
    }

    /** 特定のヒーローのレンタル残数を設定 */
    public void SetServerRentalCount( List<ServerRentalCount> pList )
    {
        m_pServerRentalCount = pList;
    }

    /** 指定したヒーローのレンタル残数を取得する */
    public int GetHeroRentalCount( CharacterType eHeroType )
    {
        // The first matching entry wins; a hero missing from the server list reports 0.
        for (int i = 0; i < m_pServerRentalCount.Count; ++i)
        {
            if (eHeroType == m_pServerRentalCount[ i ].GetCharaType())
            {
                return m_pServerRentalCount[ i ].GetRentalCount();
            }
        }
        return 0;
    }


    /**
     * @brief 3桁ごとにスペースを入れた文字列取得
     * @param     val      更新する値
     * @return    値
     */
    public string NumberSpacing(int val, bool bSpacing = true)
    {
        if (!bSpacing)
        {
            return val.ToString();
        }
        
        // "#,0" groups thousands with the current culture's separator, then commas become spaces:
        // 1234567 turns into "1 234 567" in a culture that groups with commas.
        string str = string.Format("{0:#,0}", val);

        // 日本語、英語共通で半角スペース
        str = str.Replace(',', ' ');

        return str;
    }               

    /**
     * @brief プッシュ通知配信設定取得
     * @param index
     * @return push config
     */
    public int GetPushConfig(int index)
    {
        // Indexes sPushList directly; an index outside it throws.
        return m_pPlayerSaveData.sPushList[ index ];
    }
    /**
     * @brief プッシュ通知配信設定
     * @param index   Sound Type
     * @param value   on/off
     */
    public void SetPushConfig(int index, int value)
    {
        // Writes into sPushList directly; an index outside it throws.
        m_pPlayerSaveData.sPushList[ index ] = value;
    }

    /**
     * @brief 最後に選択していたシーン情報を取得
     * @return SceneMode
     */
    public SceneMode LastSceneMode
    {
        set { m_eLastSceneMode = value; }
        get { return m_eLastSceneMode; }
    }

    /**
     * @brief  リソースからプレハブファイルを探す
     * @param path
     * @return オブジェクトが居なかった時は null
     */
    public static UnityEngine.Object ResourceLoad(string path)
    {
        // Resources.Load returns null when nothing exists at the path.
        UnityEngine.Object pObj = Resources.Load(path);

        return pObj;
    }

    /**
     * @brief  アプリケーションのポーズ処理
     * @param isPause　フラグ
     */
    void OnApplicationPause(bool isPause)
    {
        // Unity calls this on both pause and resume; isPause is not checked, so the badge reset
        // runs in both cases.
        SocialManager.Instance.ResetBadge();
    }

    public int[] GetAchieveBackup()
    {
        return m_sAchieveBackup;
    }

    public int[] GetAchieveOpenBackup()
    {
        return m_sAchieveOpenBackup;
    }

    public void SaveAchieveBackup()
    {
        // Clone gives new int arrays, so later changes to the save data's achievement arrays leave
        // the backup unchanged.
        m_sAchieveBackup     = (int[])GetPlayerInfo().sAchieve.Clone();
        m_sAchieveOpenBackup = (int[])GetPlayerInfo().sAchieveOpen.Clone();
    }

    public void AddAchievBackupProgress(int index, int iCount)
    {
        // 救済措置、アチーブメント数が増えてもデータが足りない場合は入れない
        if( index >= 69 )
        {
            return;
        }
        // Needs SaveAchieveBackup first; an index of 69 or more is ignored, and a negative index
        // throws.
        m_sAchieveBackup[ index ] += iCount;
    }

    public void InitBattleGetResource()
    {
        // Must run before any Add, Sub, Get or IsAddResource call, since they all use this
        // tracker.
        m_pBatlleGetResource = new BattleGetMaterial();
    }

    public void AddBattleGetResource(float fValue, AssetCostKind eType)
    {
        switch (eType)
        {
            // Unlisted kinds are ignored by the add, subtract and get switches, and the getter
            // reports 0 for them.
            case AssetCostKind.Mana: m_pBatlleGetResource.AddMana(fValue); break;
            case AssetCostKind.Gold: m_pBatlleGetResource.AddGold(fValue); break;
            case AssetCostKind.Resource: m_pBatlleGetResource.AddResource(fValue); break;
        }
    }
    public void SubBattleGetResource(float fValue, AssetCostKind eType)
    {
        switch (eType)
        {
            case AssetCostKind.Mana: m_pBatlleGetResource.SubMana(fValue); break;
            case AssetCostKind.Gold: m_pBatlleGetResource.SubGold(fValue); break;
            case AssetCostKind.Resource: m_pBatlleGetResource.SubResource(fValue); break;
        }
    }

    public float GetBattleGetResource(AssetCostKind eType)
    {
        float fValue = 0f;
        switch (eType)
        {
            case AssetCostKind.Mana: fValue = m_pBatlleGetResource.GetMana(); break;
            case AssetCostKind.Gold: fValue = m_pBatlleGetResource.GetGold(); break;
            case AssetCostKind.Resource: fValue = m_pBatlleGetResource.GetResource(); break;
        }

        return fValue;
    }

    /// <summary>
    /// Moves only whole units out of the fractional tally. Example: 2.7 gold gives iValue 2 and
    /// true and leaves 0.7, while 0.9 gives 0 and false and leaves it for later.
    /// </summary>
    public bool IsAddResource(AssetCostKind eType, out int iValue)
    {
        iValue = 0;

        float fNum = GetBattleGetResource(eType);
        iValue = (int)Mathf.Floor(fNum);

        //整数分を獲得し、その分だけ引いて次へ
        if (0 < iValue)
        {
            SubBattleGetResource(iValue, eType);
            return true;
        }
        return false;
    }

    public void InitBattleTime()
    {
        // A map without a Fortress makes this call throw.
        int iNum = MapManager.Instance.GetFacilityData(FacilityType.Fortress).GetLevel();

        // The base time comes from the fortress level, and each BattleTime monument whose effect
        // has not ended adds that monument type's power times 30. Example: a base of 180 with two
        // running BattleTime monuments of power 2 gives 180 + 2 × 2 × 30 = 300.
        m_iBattleTime = FacilityItemManager.Instance.GetBattleTime(iNum);
        int iDataCount = MapManager.Instance.GetFacilityDataCount();

        for (int i = 0; i < iDataCount; i++)
        {
            FacilityBaseClass pBase = MapManager.Instance.GetFacilityData(i);
            if (pBase == null)
            {
                continue;
            }

            // モニュメント以外は無視
            if (!pBase.IsMonumentObject())
            {
                continue;
            }

            MonumentClass pTmp = (MonumentClass)pBase;
            if (pTmp.GetMonumentType() != MonumentType.BattleTime)
            {
                continue;
            }

            // 効果時間が終了していたら無視
            if (pTmp.IsEndTime())
            {
                continue;
            }

            // モニュメントの効果分バトル時間を延長
            m_iBattleTime += MonumentManager.Instance.GetMonumentInfo(MonumentType.BattleTime).GetPower() * 30;
        }

    }

    public int GetBattleTime()
    {
        return m_iBattleTime;
    }

    /// <summary>
    /// プラットフォーム判定
    /// </summary>
    public PlatformType GetPlatformType(string type)
    {
        PlatformType ePlatform = PlatformType.None;

        // Any other code gives PlatformType.None.
        switch (type)
        {
            case "4":      // android
                ePlatform = PlatformType.Android; break;
            case "5":      // IOS
                ePlatform = PlatformType.Iphone; break;
            case "6":      // VITA
                ePlatform = PlatformType.Vita; break;
        }
        return ePlatform;
    }

    /// <summary>
    /// スタミナ全回復までの時間を取得 (4時間 * 不足しているスタミナ数 - 経過してる時間)
    /// </summary>
    public string GetStaminaMaxTime()
    {
        // Only stamina below 3 produces text; 3 or more returns an empty string.
        StaminaClass pStamina = GetPlayerInfo().GetStamina();
        // 全回復しているかチェック
        if (pStamina.staminaNum < 3)
        {
            // スタミナ回復時間計算
            DateTime tDt;
            long lTime = 0L;
            // An unparsable stored time is replaced with now and saved, so the span is computed
            // from the current moment.
            if (!long.TryParse(GetPlayerInfo().GetStaminaLastTime(), out lTime))
            {
                tDt = GetNowTime();
                GetPlayerInfo().UpdateStaminaLastTime(tDt);
            }
            else
            {
                tDt = DateTime.FromBinary(lTime);
            }
            
            // 最後にスタミナ回復時刻 - 現在の日時
            TimeSpan tSimpanSinceTime = tDt.Subtract(GetNowTime());
            // tDt minus now is negative when the last recovery lies in the past, which subtracts
            // the time already elapsed from four hours per missing point. Example: stamina 1 with
            // the last recovery an hour ago gives -1 h + 8 h = 7 h.
            TimeSpan tSimpanSinceMaxTime = new TimeSpan((3 - pStamina.staminaNum) * 4, 0, 0) + tSimpanSinceTime;

            // スタミナ回復までの時間文字列取得
            return GetTimeStr(tSimpanSinceMaxTime,  false, false, false, false, true);
        }

        return string.Empty;
    }

    /**
    * @brief   錬金術変換レートのセット
    * @param   pValue    変換レートの配列[0]:Gold [1]:Mana [2]:Resource
    */
    public void SetAlchemyParam(int[] pValue)
    {
        // The caller's array is stored by reference, unlike SetConvRefParam, which clones.
        m_pAlchemyParam = pValue;
    }

    /**
    * @brief   錬金術変換レートの取得
    * @return   変換レートの配列[0]:Gold [1]:Mana [2]:Resource
    */
    public int[] GetAlchemyParam()
    {
        return m_pAlchemyParam;
    }

    /**
    * @brief   換金所変換レートのセット
    * @param   iType     0:金 1:魔力 2:素材
    * @param   pValue    変換レートの配列[0]:変換割合 [1]:上がる金額
    * @param   pCrystalVal 購入値段の配列
    */
    public void SetConvRefParam(int iType, int[] pValue, int[] pCrystalVal)
    {
        m_pConvRefParam[ iType ]                 = new ConvRefValue();
        // Cloning keeps later changes to the caller's arrays out of the stored rates.
        m_pConvRefParam[ iType ].m_pValue        = (int[])pValue.Clone();
        m_pConvRefParam[ iType ].m_pCrystalVal   = (int[])pCrystalVal.Clone();
    }

    /**
    * @brief   換金所変換レートの配列取得
    * @param   iType     0:金 1:魔力 2:素材
    * @return  変換レートの配列
    */
    public int[] GetConvRefValue(int iType)
    {
        // iType must be 0 to 2 and already set by SetConvRefParam.
        return m_pConvRefParam[ iType ].m_pValue;
    }

    /**
     * @brief   換金所購入値段の配列取得
     * @param   iType     0:金 1:魔力 2:素材
     * @return  購入値段の配列
     */
    public int[] GetConvRefCrystalValue( int iType)
    {
        return m_pConvRefParam[ iType ].m_pCrystalVal;
    }

    /** 解禁日数を設定 */
    public void SetAcquireChanOpenDays(int iVal)
    {
        // Overrides the default of seven days.
        m_iAcquireChanOpenDays = iVal;
    }
    /** 解禁日数を取得 */
    public int GetAcquireChanOpenDays()
    {
        return m_iAcquireChanOpenDays;
    }
}
