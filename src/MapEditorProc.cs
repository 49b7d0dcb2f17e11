/*
 * Holds the state of a MonoBehaviour that runs a map screen where facilities are placed, touched
 * and inspected, and wires it to its scene at startup. The fields hold manager singletons, the
 * facility being placed or touched, the camera position, lists of summoned characters, and a
 * GameObject with its manager component for each menu. Awake resolves the singletons and finds
 * each menu and button under the UI/Camera/Anchor object. It fills m_pButtonList by TouchObject
 * index, sets button captions from MessageManager and creates hidden helper prefabs. It then sets
 * the state to None, initializes fading, resets the time-skip clock and clears the battle NPC map
 * data. _StartLoad hands further setup to the _Initialize coroutine, so Awake must already have
 * run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameDataEditor;
using Master;


public partial class MapEditorProc : MonoBehaviour {

  //プロシージャの状態
  private GlobalVariable m_pGlobalVal;

  //マネージャ
  private InputManager m_pInputMng;
  /// <summary>
  /// Awake calls GetWorldBlockHeightNum on this to set m_iLimit, so this field must be assigned
  /// before that call.
  /// </summary>
  private MapManager m_pMapMng;
  /// <summary>
  /// Awake calls Initialize on this near its end, after every menu and helper object has been found
  /// or created.
  /// </summary>
  private FadeManager m_pFadeMng;
  private FacilityItemManager m_pFacilityItemMng;
  private EffectManager m_pEffMng;

  private NetworkManager m_pNetMng;
  private ConnectionInfo m_pConnectInfo;
  private TutorialManager m_pTutorialMng;
  private TutorialUiManager m_pTutorialUI;
  private MessageManager m_pMsg;
  /// <summary>
  /// Built with new in the field initializer, so, unlike the Instance singletons above, each
  /// MapEditorProc owns a separate CrystalManager.
  /// </summary>
  private CrystalManager m_pCrystalManager = new CrystalManager();

  /// <summary>
  /// Awake sets this to MapEditorState.None only after every scene lookup has succeeded; if a
  /// lookup throws, the field keeps its default value.
  /// </summary>
  private MapEditorState m_eState;

  private MapEditorCameraState m_eCameraState;

  //アプリ終了フラグ
  private bool m_bAppliQuit;

  private bool m_bFullEditMode;
  private bool m_bShowMapViewer;
  //閲覧モード(シーン MapViewer で他プレイヤーの拠点を見る)
  private bool m_bMapViewer;

  //TouchEvent
  private RaycastHit m_Hit;

  //TutorialArrow
  TutorialParam m_pMapArrowTutorial;
  GameObject m_pTutorialArrow2D;
  /// <summary>
  /// Instantiated at the scene root from Prefab/UI/TutorialArrow and deactivated in Awake.
  /// </summary>
  GameObject m_pTutorialArrow;
  GameObject m_pTutorialArrowParentObj;
  GameObject[] m_pSakabaTutorialArrow;

  //まだ施設を置ける場所のポイント用のオブジェクト
  GameObject m_pNewObjectArrow;
  /// <summary>
  /// Created from Prefab/UI/SelectBatu next to m_pNewObjectArrow and deactivated with it in Awake,
  /// so neither marker shows until other code activates it.
  /// </summary>
  GameObject m_pNewObjectXmark;

  private FacilityItem m_eNewItemID;
  private GameObject m_pNewObject;
  private FacilityBaseClass m_pNewObjectBaseClass;
  private Vector3 m_vOldBlockWorldPos;
  private FacilityBlockPos m_sOldBlockPos;
  private bool m_bCanNotMove;
  private int m_iOldMinX;
  private int m_iOldMaxX;
  private GameObject m_pTouchObject;
  private FacilityBaseClass m_pTouchModelBaseClass;

  /// <summary>
  /// Captured from Camera.main in Awake, so it holds the camera position the scene starts with.
  /// </summary>
  private Vector3 m_vCameraPos;
  private Vector3 m_vOldTouchPos;

  private Vector3 m_vTempCameraPos;
  private float m_fOrthoSize;

  //背景山オブジェクト
  private GameObject m_pMountainObj;
  //背景空オブジェクト
  private GameObject m_pSkyObj;

  //召喚している従業員
  private List<maid> m_pWorkerList;
  //召喚しているスライム
  private List<slime> m_pSlimeList;
  private List<slime> m_pRedSlimeList;
  private List<slime> m_pGoldSlimeList;

  //リメイク用施設の管理
  private List<FacilityBaseClass> m_pRemakeFacilityList;

  //施設定期アップロードのクラス
  private FacilityAutoUpload m_pAutoUploadProc;

  //情報表示UI
  private InfomationMenuManager m_pInfomationMenuMng;
  /// <summary>
  /// Parent for the profile, crystal, gold, mana, resource, stamina, skip and promotion lookups in
  /// Awake, so it must be assigned before any of them.
  /// </summary>
  private GameObject m_pInfomationUiObj;

  /// <summary>
  /// Parent for the eight top-menu buttons found in Awake; the badge lookups reach the same buttons
  /// through full paths from the anchor instead.
  /// </summary>
  private GameObject m_pTopMenuObj;
  private GameObject m_pDetailWindowObj;

  //操作UI
  private GameObject m_pOparationMenuObj;
  private OperationMenuManager m_pOparationMenuMng;

  //選択中ボタンステート
  private TouchObject m_eSelectButton;
  private TouchObject m_ePrevSelectBtn;
  private float m_fSelectColorVal;

  //タッチしたキャラの座標と位置
  private Vector3 m_vTouchMaidPos;
  private GameObject m_pTouchMaidObject;
  private maid m_pTouchMaidClass;
  private bool m_bMaidMoveMode;

  //ショップメニュー
  private GameObject m_pShopMenuObj;
  /// <summary>
  /// Each object/manager pair below follows one pattern: the GameObject comes from a fixed child
  /// path of the anchor, and the manager is a component on that same object.
  /// </summary>
  private ShopMenuManager m_pShopMenuMng;

  //施設メニュー
  private GameObject m_pFacilityMenuObj;
  private FacilityMenuManager m_pFacilityMenuMng;

  //レンタル英雄選択メニュー
  private GameObject m_pRentalHeroSelMenuObj;
  private RentalHeroSelectMenuManager m_pRentalHeroSelMenuMng;

  //討伐する英雄のランク選択メニュー
  private GameObject m_pBattleLevelSelMenuObj;
  private BattleLevelSelectMenuManager m_pBattleLevelSelMenuMng;

  //機人生産施設開放メニュー
  private GameObject m_pUnitProductionMenuObj;
  private UnitProductionMenuManager m_pUnitProductionMenuMng;
  //駐屯所研究施設開放メニュー
  private GameObject m_pGuardCampMenuObj;
  private GuardCampManager m_pGuardCampMenuMng;
  //魔獣生産施設開放メニュー
  private GameObject m_pMagicProductionObj;
  private MagicProductionMenuManager m_pMagicProductionMng;

  //研究所開放メニュー
  private GameObject m_pLaboMenuObj;
  private LaboMenuManager m_pLaboMenuMng;
  //発展研究所開放メニュー
  private GameObject m_pLaboAdvancedMenuObj;
  private LaboAdvanceMenuManager m_pLaboAdvancedMenuMng;

  //戦闘記録メニュー
  private GameObject m_pBattleLogMenuObj;
  private BattleLogMenuManager m_pBattleLogMenuMng;

  //施設情報表示画面
  private GameObject m_pFactoryInfoMenuObj;
  private FactoryInfomationMenuManager m_pFactoryInfoMenuMng;

  //英雄召喚画面
  private GameObject m_pHeroMenuObj;
  /// <summary>
  /// Three object/manager pairs for the hero menus, found at HeroMenu, HeroInfoMenu and
  /// HeroBaseInfoMenu under the anchor.
  /// </summary>
  private HeroMenuManager m_pHeroMenuMng;
  private GameObject m_pHeroInfoMenuObj;
  private HeroInfoMenuManager m_pHeroInfoMenuMng;
  private GameObject m_pHeroBaseInfoMenuObj;
  private HeroBaseInfoMenuManager m_pHeroBaseInfoMenuMng;

  //フレンドランキングメニュー
  private GameObject m_pFriendRankingMenuObj;
  private FriendRankingManager m_pFriendRankingMenuMng;

  //ダイアログボックス
  private GameObject m_pDialogBoxObj;
  private DialogBoxManager m_pDialogBoxMng;

  //自分のプロフィール
  private GameObject m_pProfileMenuObj;
  private ProfileMenuManager m_pProfileMenuMng;

  //戦績
  private GameObject m_pRecordMenuObj;
  private RecordMenuManager m_pRecordMenuMng;

  //オプションメニュー
  private GameObject m_pOptionMenuObj;
  private OptionMenuManager m_pOptionMenuMng;

  //管理画面
  private GameObject m_pSubEditorMenuObj;
  private SubEditorMenuManager m_pSubEditorMenuMng;

  //回復施設メニュー
  private GameObject m_pRecoveryMenuObj;
  private RecoveryMenuManager m_pRecoveryMenuMng;

  //1PMAP選択メニュー
  private GameObject m_pSingleMapMenuObj;
  private SingleMapManager m_pSingleMapMenuMng;

  //お知らせメニュー
  private GameObject m_pNewsMenuObj;
  /// <summary>
  /// This pair shares its caption with the next one but is the InfoWebViewManager on
  /// "InfoWebViewMenu"; the next pair is the NoticeManager on "InfomationMenu".
  /// </summary>
  private InfoWebViewManager m_pNewsMenuMng;

  //お知らせメニュー
  private GameObject m_pPresentMenuObj;
  /// <summary>
  /// "InfomationMenu" is a direct child of the anchor and a different object from the information
  /// UI at "Editor/InfoContainer/Information".
  /// </summary>
  private NoticeManager m_pPresentMenuMng;

  //機人生産メニュー
  private GameObject m_pEmployItemListObj;
  /// <summary>
  /// Found at Editor/UnitListContainer/UnitList, so it sits inside the "Editor" object that Awake
  /// activates first.
  /// </summary>
  private EmployItemListManager m_pEmployItemListMng;

  //倉庫メニュー
  private GameObject m_pStorageMenuObj;
  private StorageMenuManager m_pStorageMenuMng;

  //体力画面へ遷移ダイアログメニュー
  private GameObject m_pStaminaDlgObj;
  /// <summary>
  /// Awake sets this and m_pStaminaDlgMng to null instead of finding a scene object, so after Awake
  /// they refer to no dialog.
  /// </summary>
  private StaminaDialogBoxManager m_pStaminaDlgMng;

  //ログインボーナスメニュー
  private GameObject m_pLoginRewardObj;
  private LoginRewardManager m_pLoginRewardMng;

  //バッジボタンのクラス
  private BadgeButtonClass m_pShopBadgeBtn;
  /// <summary>
  /// The three badge components are found through full anchor paths ending in ShopBtn/BadgeButton,
  /// ReplayBtn/BadgeButton and StorageBtn/BadgeButton under the top menu.
  /// </summary>
  private BadgeButtonClass m_pReplayBadgeBtn;
  private BadgeButtonClass m_pStorageBadgeBtn;

  /// <summary>
  /// The "Window" child of the multiplayer button; Awake hides it and empties m_pMultiGoldLabel.
  /// </summary>
  private GameObject m_pMultiGoldWindow;
  private UILabel m_pMultiGoldLabel;

  //表示するショップメニュー
  private ShopMenuDisp m_eDispShopType;

  //表示しているメニューの種類
  private FacilityAssetMenuKind m_eShopMenuKind;

  //メッセージボックス
  private MessageBoxManager m_pMessageBoxMng;

  //新規回復施設かどうか
  private bool m_bIsRecoveryFacility;

  //ゾクが発動するまでの時間
  private DateTime m_tRecoveryFacilityTime;

  private int m_iDispZocTime;

  //Jsonに書かれている全施設
  private string m_strOldFacilityJsonString;

  //メニューを開く前に見ていたオブジェクト
  private GameObject m_pPrevObj;
  //メニューを開く前に見ていたモード
  private MapEditorState m_ePrevState;

  private int m_iLimit;
  /// <summary>
  /// Instance of Prefab/UI/StageLimitObj, created and deactivated in Awake; m_pStageLimitMng is the
  /// StageLimitManager component on it.
  /// </summary>
  private GameObject m_pStageLimitObj;
  private StageLimitManager m_pStageLimitMng;

  //間口
  private GameObject m_pWidthLimitObj;
  /// <summary>
  /// The WidthLimitObj prefab instance and its component, created hidden in the same way as the
  /// stage-limit pair.
  /// </summary>
  private WidthLimitManager m_pWidthLimitMng;

  /// <summary>
  /// One upgrade icon instance from Prefab/UI/UpgradeIcon, deactivated right after it is created.
  /// </summary>
  private GameObject m_pFctUpgradeIconObj;

  /// <summary>
  /// Read once in Awake from GlobalVariable.GetNoticeValue(), after m_pGlobalVal has been assigned.
  /// </summary>
  private ServerNoticeValue m_pServerNoticeValue;

  //珍しく初期化を両方でやる
  private bool m_bFirstFlag = true;

  private DateTime m_tWaitStartTime;

  //ボタンの種類分GameObjを定義
  private GameObject[] m_pButtonList = new GameObject[39];

  private DdmrManager m_pDdmrManager;

  private bool m_bStorageMenu;
  private int m_iStorageIndex; //現在倉庫にあるインデックスを測る
  private FacilityType m_eStorageFctType;
  private DateTime m_tStorageFctTime;
  private MonumentType m_eStorageMonument;
  private DateTime m_tStorageBoostTime;
  private PlayerSaveDataDownloadProc m_pPlayerSaveDataDownloadProc;
  private bool m_bTimeUpMessage;

  private GameObject m_pAnchorObj;

  //イベント実装対応
  private bool m_bSpEvent;
  /// <summary>
  /// The "Ribon" child of the single-play button; Awake deactivates it, so it stays hidden unless
  /// other code shows it.
  /// </summary>
  private GameObject m_pEventRibon;

  //体力時間表示
  private GameObject m_pStaminaTimeObj;
  /// <summary>
  /// The label under StaminaTime; Awake empties it and hides its parent object.
  /// </summary>
  private UILabel m_pStaminaTimeLabel;


  /// <summary>
  /// 初期化
  /// </summary>
  void Awake() {

    // Every FindChild below is a path relative to this anchor. If the object is renamed or moved
    // in the scene, Find returns null and the first dereference throws, so Awake stops before any
    // later field is set.
    m_pAnchorObj = GameObject.Find("UI/Camera/Anchor");

    //ゲームオーバーした際にエディターへ移動してくる
    m_pAnchorObj.transform.FindChild("Editor").gameObject.SetActive(true);

    // The managers are process-wide singletons fetched through Instance. They must be resolved
    // here, before any code below calls into them (m_pMsg for labels, m_pMapMng for the height
    // limit, m_pFadeMng for Initialize).
    m_pGlobalVal = GlobalVariable.Instance;

    m_pInputMng = InputManager.Instance;
    m_pMapMng = MapManager.Instance;
    m_pFadeMng = FadeManager.Instance;
    m_pFacilityItemMng = FacilityItemManager.Instance;
    m_pEffMng = EffectManager.Instance;
    m_pNetMng = NetworkManager.Instance;
    m_pTutorialMng = TutorialManager.Instance;
    // The tutorial UI is a component on the scene, not a singleton. Initialize is called right
    // away so it is ready before any tutorial step can run from this editor.
    m_pTutorialUI = m_pAnchorObj.transform.FindChild("TutorialSet").gameObject.GetComponent<TutorialUiManager>();
    m_pTutorialUI.Initialize();
    m_pMsg = MessageManager.Instance;

    // The crystal manager is created in the field initializer, so it exists before Awake. Only its
    // Initalize call belongs here.
    m_pCrystalManager.Initalize();

    //カメラ初期位置
    m_vCameraPos = Camera.main.transform.position;

    // Find(...) already returns a GameObject, so .gameObject adds nothing. A missing path still
    // throws here and is not returned as null.
    m_pMountainObj = GameObject.Find("bg/2D/Mountain").gameObject;
    // Both background objects are found by path from the scene root, not from the anchor, so they
    // lie outside the UI hierarchy.
    m_pSkyObj = GameObject.Find("bg/2D/Sky").gameObject;

    //施設自動アップロード
    m_pAutoUploadProc = FacilityAutoUpload.Instance;

    //インフォメーション
    m_pInfomationUiObj = m_pAnchorObj.transform.FindChild("Editor/InfoContainer/Information").gameObject;
    // The information object is kept in its own field because later lookups in Awake use it as
    // their parent.
    m_pInfomationMenuMng = m_pInfomationUiObj.GetComponent<InfomationMenuManager>();

    //ショップ
    m_pShopMenuObj = m_pAnchorObj.transform.FindChild("ShopMenu").gameObject;
    // GetComponent returns null when the object lacks that component, and Awake does not check, so
    // a mismatch only shows when the manager is first used.
    m_pShopMenuMng = m_pShopMenuObj.GetComponent<ShopMenuManager>();

    //施設メニュー
    m_pFacilityMenuObj = m_pAnchorObj.transform.FindChild("FacilityMenu").gameObject;
    m_pFacilityMenuMng = m_pFacilityMenuObj.GetComponent<FacilityMenuManager>();

    //レンタル英雄選択メニュー
    m_pRentalHeroSelMenuObj = m_pAnchorObj.transform.FindChild("RentalMenu").gameObject;
    m_pRentalHeroSelMenuMng = m_pRentalHeroSelMenuObj.GetComponent<RentalHeroSelectMenuManager>();

    //討伐する英雄のランク選択メニュー
    m_pBattleLevelSelMenuObj = m_pAnchorObj.transform.FindChild("BattleLevelSelectMenu").gameObject;
    m_pBattleLevelSelMenuMng = m_pBattleLevelSelMenuObj.GetComponent<BattleLevelSelectMenuManager>();

    //機人生産施設開放メニュー
    m_pUnitProductionMenuObj = m_pAnchorObj.transform.FindChild("UnitProductionMenu").gameObject;
    m_pUnitProductionMenuMng = m_pUnitProductionMenuObj.GetComponent<UnitProductionMenuManager>();
    //駐屯所研究施設開放メニュー
    m_pGuardCampMenuObj = m_pAnchorObj.transform.FindChild("GuardCampMenu").gameObject;
    m_pGuardCampMenuMng = m_pGuardCampMenuObj.GetComponent<GuardCampManager>();
    //魔獣生産施設開放メニュー
    m_pMagicProductionObj = m_pAnchorObj.transform.FindChild("MagicProductionMenu").gameObject;
    m_pMagicProductionMng = m_pMagicProductionObj.GetComponent<MagicProductionMenuManager>();

    //研究所開放メニュー
    m_pLaboMenuObj = m_pAnchorObj.transform.FindChild("LaboMenu").gameObject;
    m_pLaboMenuMng = m_pLaboMenuObj.GetComponent<LaboMenuManager>();
    //発展研究所開放メニュー
    m_pLaboAdvancedMenuObj = m_pAnchorObj.transform.FindChild("LaboAdvancedMenu").gameObject;
    m_pLaboAdvancedMenuMng = m_pLaboAdvancedMenuObj.GetComponent<LaboAdvanceMenuManager>();

    //戦闘記録メニュー
    m_pBattleLogMenuObj = m_pAnchorObj.transform.FindChild("BattleLogSelectMenu").gameObject;
    m_pBattleLogMenuMng = m_pBattleLogMenuObj.GetComponent<BattleLogMenuManager>();

    //施設情報表示画面
    m_pFactoryInfoMenuObj = m_pAnchorObj.transform.FindChild("FactoryInfomationMenu").gameObject;
    m_pFactoryInfoMenuMng = m_pFactoryInfoMenuObj.GetComponent<FactoryInfomationMenuManager>();

    //メッセージ
    m_pMessageBoxMng = m_pAnchorObj.transform.FindChild("Editor/MessageBox").gameObject.GetComponent<MessageBoxManager>();
    // Like the tutorial UI and the operation menu, this manager is initialized in Awake right
    // after lookup; the other menu managers here are only looked up.
    m_pMessageBoxMng.Initialize();

    //英雄召喚画面
    m_pHeroMenuObj = m_pAnchorObj.transform.FindChild("HeroMenu").gameObject;
    m_pHeroMenuMng = m_pHeroMenuObj.GetComponent<HeroMenuManager>();
    m_pHeroInfoMenuObj = m_pAnchorObj.transform.FindChild("HeroInfoMenu").gameObject;
    m_pHeroInfoMenuMng = m_pHeroInfoMenuObj.GetComponent<HeroInfoMenuManager>();
    m_pHeroBaseInfoMenuObj = m_pAnchorObj.transform.FindChild("HeroBaseInfoMenu").gameObject;
    m_pHeroBaseInfoMenuMng = m_pHeroBaseInfoMenuObj.GetComponent<HeroBaseInfoMenuManager>();

    //フレンドランキング
    m_pFriendRankingMenuObj = m_pAnchorObj.transform.FindChild("FriendRankingMenu").gameObject;
    m_pFriendRankingMenuMng = m_pFriendRankingMenuObj.GetComponent<FriendRankingManager>();

    //ダイアログボックス
    m_pDialogBoxObj = m_pAnchorObj.transform.FindChild("DialogBox").gameObject;
    m_pDialogBoxMng = m_pDialogBoxObj.GetComponent<DialogBoxManager>();

    //自分のプロフィール
    m_pProfileMenuObj = m_pAnchorObj.transform.FindChild("ProfileMenu").gameObject;
    m_pProfileMenuMng = m_pProfileMenuObj.GetComponent<ProfileMenuManager>();

    //戦績
    m_pRecordMenuObj = m_pAnchorObj.transform.FindChild("RecordMenu").gameObject;
    m_pRecordMenuMng = m_pRecordMenuObj.GetComponent<RecordMenuManager>();

    //オプションメニュー
    m_pOptionMenuObj = m_pAnchorObj.transform.FindChild("OptionMenu").gameObject;
    m_pOptionMenuMng = m_pOptionMenuObj.GetComponent<OptionMenuManager>();

    //管理画面
    m_pSubEditorMenuObj = m_pAnchorObj.transform.FindChild("Editor/SubMenu").gameObject;
    // Found under Editor/SubMenu, while most of the menus above are direct children of the anchor.
    m_pSubEditorMenuMng = m_pSubEditorMenuObj.GetComponent<SubEditorMenuManager>();

    //回復施設メニュー
    m_pRecoveryMenuObj = m_pAnchorObj.transform.FindChild("RecoveryMenu").gameObject;
    m_pRecoveryMenuMng = m_pRecoveryMenuObj.GetComponent<RecoveryMenuManager>();

    //1PMAP選択メニュー
    m_pSingleMapMenuObj = m_pAnchorObj.transform.FindChild("SingleMapMenu").gameObject;
    m_pSingleMapMenuMng = m_pSingleMapMenuObj.GetComponent<SingleMapManager>();

    //お知らせメニュー
    m_pNewsMenuObj = m_pAnchorObj.transform.FindChild("InfoWebViewMenu").gameObject;
    m_pNewsMenuMng = m_pNewsMenuObj.GetComponent<InfoWebViewManager>();

    //お知らせメニュー
    m_pPresentMenuObj = m_pAnchorObj.transform.FindChild("InfomationMenu").gameObject;
    m_pPresentMenuMng = m_pPresentMenuObj.GetComponent<NoticeManager>();

    //機人生産系
    m_pEmployItemListObj = m_pAnchorObj.transform.FindChild("Editor/UnitListContainer/UnitList").gameObject;
    m_pEmployItemListMng = m_pEmployItemListObj.GetComponent<EmployItemListManager>();

    //倉庫メニュー
    m_pStorageMenuObj = m_pAnchorObj.transform.FindChild("StorageMenu").gameObject;
    m_pStorageMenuMng = m_pStorageMenuObj.GetComponent<StorageMenuManager>();

    //体力画面へ遷移ダイアログメニュー
    m_pStaminaDlgObj = null;
    m_pStaminaDlgMng = null;

    //ログインボーナスメニュー
    m_pLoginRewardObj = m_pAnchorObj.transform.FindChild("LoginRewardMenu").gameObject;
    m_pLoginRewardMng = m_pLoginRewardObj.GetComponent<LoginRewardManager>();

    //バトルメニュー
    m_pTopMenuObj = m_pAnchorObj.transform.FindChild("Editor/TopMenuContainer/TopMenu").gameObject;

    //操作メニュー
    m_pOparationMenuObj = m_pAnchorObj.transform.FindChild("Editor/OparationContainer/Oparation").gameObject;
    // The operation menu is initialized here, after its object is found and before its children
    // are registered as buttons below.
    m_pOparationMenuMng = m_pOparationMenuObj.GetComponent<OperationMenuManager>();
    m_pOparationMenuMng.Initialize();

    //バッジボタンクラス取得
    m_pShopBadgeBtn = m_pAnchorObj.transform.FindChild("Editor/TopMenuContainer/TopMenu/ShopBtn/BadgeButton").gameObject.GetComponent<BadgeButtonClass>();
    m_pReplayBadgeBtn = m_pAnchorObj.transform.FindChild("Editor/TopMenuContainer/TopMenu/ReplayBtn/BadgeButton").gameObject.GetComponent<BadgeButtonClass>();
    m_pStorageBadgeBtn = m_pAnchorObj.transform.FindChild("Editor/TopMenuContainer/TopMenu/StorageBtn/BadgeButton").gameObject.GetComponent<BadgeButtonClass>();

    //メニューボタンを取得
    m_pButtonList[(int)TouchObject.BattleBtn] = m_pTopMenuObj.transform.FindChild("BattleBtn").gameObject;
    m_pButtonList[(int)TouchObject.ReplayBtn] = m_pTopMenuObj.transform.FindChild("ReplayBtn").gameObject;
    m_pButtonList[(int)TouchObject.ShopBtn] = m_pTopMenuObj.transform.FindChild("ShopBtn").gameObject;
    m_pButtonList[(int)TouchObject.SinglePlayBtn] = m_pTopMenuObj.transform.FindChild("SinglePlayBtn").gameObject;
    m_pButtonList[(int)TouchObject.MultiPlayBtn] = m_pTopMenuObj.transform.FindChild("MultiPlayBtn").gameObject;
    m_pButtonList[(int)TouchObject.RankingBtn] = m_pTopMenuObj.transform.FindChild("RankingBtn").gameObject;
    m_pButtonList[(int)TouchObject.FriendBtn] = m_pTopMenuObj.transform.FindChild("FriendBtn").gameObject;
    m_pButtonList[(int)TouchObject.StorageMenuBtn] = m_pTopMenuObj.transform.FindChild("StorageBtn").gameObject;

    // The ProfileBtn slot holds the whole NamePlateUI object under the information UI, not a child
    // named as a button.
    m_pButtonList[(int)TouchObject.ProfileBtn] = m_pInfomationUiObj.transform.FindChild("NamePlateUI").gameObject;

    // These entries come from the operation menu object, whose manager has already been
    // initialized at this point.
    m_pButtonList[(int)TouchObject.CrystalBtn] = m_pOparationMenuObj.transform.FindChild("CrystalBtn").gameObject;
    m_pButtonList[(int)TouchObject.InfoBtn] = m_pOparationMenuObj.transform.FindChild("InfoBtn").gameObject;
    m_pButtonList[(int)TouchObject.NoBtn] = m_pOparationMenuObj.transform.FindChild("NoBtn").gameObject;
    m_pButtonList[(int)TouchObject.OnBtn] = m_pOparationMenuObj.transform.FindChild("OnBtn").gameObject;
    m_pButtonList[(int)TouchObject.UpgradeBtn] = m_pOparationMenuObj.transform.FindChild("UpgradeBtn").gameObject;
    m_pButtonList[(int)TouchObject.ManaCollection] = m_pOparationMenuObj.transform.FindChild("ManaCollectionBtn").gameObject;
    m_pButtonList[(int)TouchObject.GoldCollection] = m_pOparationMenuObj.transform.FindChild("GoldCollectionBtn").gameObject;
    m_pButtonList[(int)TouchObject.Labo] = m_pOparationMenuObj.transform.FindChild("LaboBtn").gameObject;
    m_pButtonList[(int)TouchObject.Employ] = m_pOparationMenuObj.transform.FindChild("EmployBtn").gameObject;
    m_pButtonList[(int)TouchObject.Magic] = m_pOparationMenuObj.transform.FindChild("MagicBtn").gameObject;
    // TouchObject.DebugErase and TouchObject.NoBtn both hold the same "NoBtn" object. Anything done to
    // one slot (activation, color) shows on the other.
    m_pButtonList[(int)TouchObject.DebugErase] = m_pOparationMenuObj.transform.FindChild("NoBtn").gameObject;
    m_pButtonList[(int)TouchObject.Turn] = m_pOparationMenuObj.transform.FindChild("TurnBtn").gameObject;
    m_pButtonList[(int)TouchObject.Hero] = m_pOparationMenuObj.transform.FindChild("HeroBtn").gameObject;
    m_pButtonList[(int)TouchObject.HeroUp] = m_pOparationMenuObj.transform.FindChild("HeroUpBtn").gameObject;
    m_pButtonList[(int)TouchObject.Erase] = m_pOparationMenuObj.transform.FindChild("EraseBtn").gameObject;
    m_pButtonList[(int)TouchObject.BoostBtn] = m_pOparationMenuObj.transform.FindChild("BoostBtn").gameObject;
    m_pButtonList[(int)TouchObject.StairsBtn] = m_pOparationMenuObj.transform.FindChild("StairsBtn").gameObject;
    m_pButtonList[(int)TouchObject.TrapBtn] = m_pOparationMenuObj.transform.FindChild("TrapBtn").gameObject;
    m_pButtonList[(int)TouchObject.TrapAllBtn] = m_pOparationMenuObj.transform.FindChild("TrapAllBtn").gameObject;
    // This "StorageBtn" is the one under the operation menu. It is a different object from the
    // top-menu "StorageBtn" stored in TouchObject.StorageMenuBtn.
    m_pButtonList[(int)TouchObject.StorageBtn] = m_pOparationMenuObj.transform.FindChild("StorageBtn").gameObject;
    m_pButtonList[(int)TouchObject.RemovalBtn] = m_pOparationMenuObj.transform.FindChild("RemovalBtn").gameObject;
    m_pButtonList[(int)TouchObject.AlchemyBtn] = m_pOparationMenuObj.transform.FindChild("AlchemyBtn").gameObject;

    //情報ボタン
    m_pButtonList[(int)TouchObject.AddCrystalBtn] = m_pInfomationUiObj.transform.FindChild("CrystalNumUI/Button").gameObject;

    m_pButtonList[(int)TouchObject.GoldDetail] = m_pInfomationUiObj.transform.FindChild("GoldUI").gameObject;
    m_pButtonList[(int)TouchObject.ManaDetail] = m_pInfomationUiObj.transform.FindChild("ManaNumUI").gameObject;
    m_pButtonList[(int)TouchObject.ResourceDetail] = m_pInfomationUiObj.transform.FindChild("ResourceNumUI").gameObject;
    m_pButtonList[(int)TouchObject.AddStamina] = m_pInfomationUiObj.transform.FindChild("StaminaUI").gameObject;
    m_pButtonList[(int)TouchObject.SkipBtn] = m_pInfomationUiObj.transform.FindChild("SkipBtn").gameObject;

    m_pButtonList[(int)TouchObject.PromotionBtn] = m_pInfomationUiObj.transform.FindChild("PromotionBtn").gameObject;

    //メニュー全般
    m_pButtonList[(int)TouchObject.BattleBtn].transform.FindChild("Label").GetComponent<UILabel>().text = m_pMsg.GetText(Msg.IFO_BATTLE_NAME);
    m_pButtonList[(int)TouchObject.ShopBtn].transform.FindChild("Label").GetComponent<UILabel>().text = m_pMsg.GetText(Msg.IFO_SHOP_NAME);
    m_pButtonList[(int)TouchObject.SinglePlayBtn].transform.FindChild("Label").GetComponent<UILabel>().text = m_pMsg.GetText(Msg.IFO_SINGLE_NAME);
    m_pButtonList[(int)TouchObject.MultiPlayBtn].transform.FindChild("Label").GetComponent<UILabel>().text = m_pMsg.GetText(Msg.IFO_MULTI_NAME);
    m_pButtonList[(int)TouchObject.StorageMenuBtn].transform.FindChild("Label").GetComponent<UILabel>().text = m_pMsg.GetText(Msg.IFO_STORAGE_NAME);
    m_pButtonList[(int)TouchObject.RankingBtn].transform.FindChild("Label").GetComponent<UILabel>().text = m_pMsg.GetText(Msg.IFO_RANKING_NAME);
    // The replay caption uses Msg.IFO_REPLAY_LABLE; FriendBtn, ProfileBtn and the operation
    // buttons get no caption here.
    m_pButtonList[(int)TouchObject.ReplayBtn].transform.FindChild("Label").GetComponent<UILabel>().text = m_pMsg.GetText(Msg.IFO_REPLAY_LABLE);


    // The skip caption comes from the dialog key Msg.DLG_BTN_SKIP rather than an IFO_ key.
    m_pButtonList[(int)TouchObject.SkipBtn].transform.FindChild("Label").GetComponent<UILabel>().text = m_pMsg.GetText(Msg.DLG_BTN_SKIP);

    //イベント用リボン
    m_pEventRibon = m_pButtonList[(int)TouchObject.SinglePlayBtn].transform.FindChild("Ribon").gameObject;
    m_pEventRibon.SetActive(false);

    //スタミナ時間
    m_pStaminaTimeObj = m_pInfomationUiObj.transform.FindChild("StaminaTime").gameObject;
    m_pStaminaTimeLabel = m_pStaminaTimeObj.transform.FindChild("Label").GetComponent<UILabel>();
    // The label is cleared before its parent is hidden, so no stale time shows when it is
    // activated again.
    m_pStaminaTimeLabel.text = string.Empty;
    m_pStaminaTimeObj.SetActive(false);


    //マルチプレイ表示ウィンドウ
    m_pMultiGoldWindow = m_pButtonList[(int)TouchObject.MultiPlayBtn].transform.FindChild("Window").gameObject;
    m_pMultiGoldLabel = m_pMultiGoldWindow.transform.FindChild("Label").GetComponent<UILabel>();
    m_pMultiGoldWindow.SetActive(false);
    m_pMultiGoldLabel.text = string.Empty;

    //お試し配置オブジェクトの作製（表示は非表示に）
    m_pNewObjectArrow = (GameObject)Instantiate(GlobalVariable.ResourceLoad("Prefab/UI/SelectArrow"));
    m_pNewObjectXmark = (GameObject)Instantiate(GlobalVariable.ResourceLoad("Prefab/UI/SelectBatu"));

    //チュートリアル用の矢印（表示は非表示に）
    m_pTutorialArrow = (GameObject)Instantiate(GlobalVariable.ResourceLoad("Prefab/UI/TutorialArrow"));
    // transform.gameObject is the arrow itself, so the "parent" reference is the same object as
    // m_pTutorialArrow.
    m_pTutorialArrowParentObj = m_pTutorialArrow.transform.gameObject;
    // Hiding happens only after all three clones exist and acts on the clones, so the loaded
    // prefabs themselves are not changed.
    m_pNewObjectArrow.SetActive(false);
    m_pNewObjectXmark.SetActive(false);
    m_pTutorialArrow.SetActive(false);


    // Only the two-slot array is allocated here. Its elements stay null until arrows are created
    // elsewhere.
    m_pSakabaTutorialArrow = new GameObject[2];

    //ステージの限界をチェック実行
    m_pStageLimitObj = (GameObject)Instantiate(GlobalVariable.ResourceLoad("Prefab/UI/StageLimitObj"));
    m_pStageLimitMng = m_pStageLimitObj.GetComponent<StageLimitManager>();
    m_pStageLimitObj.SetActive(false);
    // The stage limit is the map's block height count. It is read after MapManager was fetched
    // above, so it reflects the map state when Awake runs.
    m_iLimit = m_pMapMng.GetWorldBlockHeightNum();

    //間口の表示
    m_pWidthLimitObj = (GameObject)Instantiate(GlobalVariable.ResourceLoad("Prefab/UI/WidthLimitObj"));
    m_pWidthLimitMng = m_pWidthLimitObj.GetComponent<WidthLimitManager>();
    m_pWidthLimitObj.SetActive(false);

    //状態表示用の施設の強化アイコンの作成（表示は非表示に）
    m_pFctUpgradeIconObj = (GameObject)Instantiate(GlobalVariable.ResourceLoad("Prefab/UI/UpgradeIcon"));
    m_pFctUpgradeIconObj.SetActive(false);

    //リメイク用施設管理リスト
    m_pRemakeFacilityList = new List<FacilityBaseClass>();

    //お知らせ用
    m_pServerNoticeValue = m_pGlobalVal.GetNoticeValue();

    //エディターステートを初期化状態に
    m_eState = MapEditorState.None;

    // Reset here, just before fading is initialized, the time-skip clock is reset and the battle
    // NPC map data is cleared.
    m_iDispZocTime = 0;

    //Fadeの初期化
    m_pFadeMng.Initialize();

    //タイムスキップの時間をリセット
    m_pGlobalVal.ResetTime();
    //マップエディタの更新が止まったのでここでNPCのｆ更新情報も止める
    m_pGlobalVal.SetBattleNpcMapData(null);
  }

  /// <summary>
  /// 初期化Load済みから行うと強制的にリロードされてしまう。
  /// </summary>
  void _StartLoad() {

    // _Initialize runs as a coroutine with a null argument. It works across frames, so code that
    // runs right after this call cannot assume initialization is complete.
    StartCoroutine(_Initialize(null));
  }
}
