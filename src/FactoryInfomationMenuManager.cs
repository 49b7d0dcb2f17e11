/*
 * Runs the information menu for one selected map facility. Awake caches widget references by
 * hierarchy path; Initialize must then be called with the map editor, the facility and a menu
 * mode. Initialize fills the title and description, builds a fresh preview model, and enables only
 * the stat panels for the facility's kind: column 0 shows current values and column 1 shows the
 * gain at the next level. Upgrade mode also checks costs and the fortress level, picks a cost
 * button, and lists newly unlocked characters or magic for Inn and MagicLabo. Clicks go through
 * InuOnButtonClick, which sets flags the caller polls through the Is methods, and which spends the
 * upgrade cost when an upgrade is accepted and a worker is free.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//==========================================================================
// Script providing display processing such as factory information display menus
//--------------------------------------------------------------------------
public class FactoryInfomationMenuManager : MonoBehaviour
{
	// ==========================================================================
	// Variables
	// ==========================================================================
	private FactoryInfoMenuType	m_eMenuType;				// Menu mode
	/// <summary>
	/// Zero-based level read from the facility. The title shows this value plus one, and next-level
	/// data is always read at this value plus one.
	/// </summary>
	private int m_iLevel;									// level
	private FacilityItem m_pFacilityItem;					// Target facility item data
	private FacilityLevelInfo m_pFacilityLevelInfo;			// Target facility level data list
	/// <summary>
	/// Level row for m_iLevel. Its PramB is the capacity shown by the home gauge and the base of
	/// the capacity gain labels.
	/// </summary>
	private FacilityLevelItem m_pFacilityLevelItem;			// Target facility level data
	/// <summary>
	/// Facility type after Initialize has swapped block types for the type they are sold as. It
	/// drives the preview model, the staircase attachment and _GetUpgradeLevelInfo.
	/// </summary>
	private FacilityType m_eFacilityType;					// Target facility type
	/// <summary>
	/// Preview model owned by this menu. Each Initialize destroys the previous one before creating
	/// another, and Release destroys it.
	/// </summary>
	private GameObject m_pModelObject;						// Model data object for menu display
	private FacilityBaseClass m_pBaseClass;					// Facility Data Class

	/// <summary>
	/// Every panel array has two entries. Index 0 is the panel for current values; index 1 is that
	/// panel's child named Upgrade, which shows the difference to the next level.
	/// </summary>
	private AttackInfo[] m_pAttackInfo = new AttackInfo[2];							// UI attack information
	private GoldInfo[] m_pGoldInfo = new GoldInfo[2];								// UI Information on gold pumps
	private HomeInfo[] m_pHomeInfo = new HomeInfo[2];								// UI information on the number of places of residence
	private	ProdactInfo[] m_pProdactInfo = new ProdactInfo[2];						// UI facility information
	private ResourceInfo[] m_pResourceInfo = new ResourceInfo[2];					// UI Information on the number of production facilities
	private	TrapInfo[] m_pTrapInfo = new TrapInfo[2];								// UI Trap Information
	private FacilityInfo[] m_pFacilityInfo = new FacilityInfo[2];					// UI Infrastructure
	private DecoInfo[] m_pDecoInfo = new DecoInfo[2];								// UI decoration facilities

	/// <summary>
	/// Polled by the caller through IsClose. The close button, an accepted or refused upgrade, a
	/// worker shortage, cancel and crystal all set it; AllFlagOff clears it at the end of a
	/// completed Initialize.
	/// </summary>
	private bool m_bClose;							// Close flag
	/// <summary>
	/// Set only by the close button. While it is true, IsUpgrade, IsUpgradeCansel and IsUpgradeDis
	/// all report false, so closing overrides any pending choice.
	/// </summary>
	private bool m_bCloseBtn;						// Close button flag
	private bool m_bUpgradeFlag;					// Upgrade decision flag
	private bool m_bCanselFlag;						// Upgrade Cancel Flag
	private bool m_bCrystalFlag;					// Crystal ball flag
	/// <summary>
	/// Set when the upgrade button is pressed while m_bUpgradeDisBtn blocks the upgrade. The menu
	/// then closes without spending anything.
	/// </summary>
	private bool m_bUpgradeDis;						// Upgrade UnusableFlag
	/// <summary>
	/// Set when an upgrade that needs build time was accepted but no worker was free. Unlike the
	/// other result flags, IsWark does not check the close button flag.
	/// </summary>
	private bool m_bWarkFlag;						// ワーク不足Flag

	/// <summary>
	/// Awake reassigns these serialized fields from the hierarchy, so any value set in the
	/// inspector is replaced at startup.
	/// </summary>
	[SerializeField]private GameObject m_pCloseBtnObj;					// close button object
	[SerializeField]private GameObject m_pUpgradeBtnObj;				// Upgrade Button Object
	[SerializeField]private UILabel m_pTitleLabel;						// 名称Window
	[SerializeField]private UILabel m_pMessageLabel;					// Window
	[SerializeField]private GameObject m_pUpgradeGroup;					// Upgrade information group
	[SerializeField]private FactoryInfomationItem m_pUpgradeTime;		// Upgrade Time
	/// <summary>
	/// Awake replaces this with a three-element array holding UpgradeBtn00 to UpgradeBtn02. In
	/// Upgrade mode the entry at the cost count minus one becomes m_pActiveUpgradeBtn.
	/// </summary>
	[SerializeField]private GameObject[] m_pUpgradeBtn;					// Upgrade Now Buttons

	/// <summary>
	/// Button activated in Upgrade mode. InuOnButtonClick compares the clicked object against it,
	/// and during the upgrade tutorial step it is the only object whose clicks are accepted.
	/// </summary>
	private GameObject m_pActiveUpgradeBtn;							// Upgrade Now(Active)Button
	private GameObject m_pActiveUpgradeDisBtn;						// Upgrade Now(Inactive)Button
	private GameObject m_pUpgradingMessage;							// Message during construction
	private GameObject m_pCorrectionWindow;							// Correction Window
	/// <summary>
	/// Number of unlock rows built by the last _SetNextList. The next call uses it to find and
	/// destroy rows item001 onward before it rebuilds the list.
	/// </summary>
	private int m_iListNum;											// List display quantity
	private GameObject m_pUpgradeUnitListObj;						// Acquisition list of units and magic for viewing department stores and magic laboratories
	/// <summary>
	/// Template row of the unlock list. The first listed entry reuses this object itself, and every
	/// further row is a clone of it.
	/// </summary>
	private GameObject m_pListBaseItem;								// Acquisition list USell base
	private Vector3 m_vListInitPos;									// List Init coordinates
	
	private MessageManager m_pMessageManager;						// Message Management Class
	
	private MapEditorProc m_pMapEditor;								//MapEditorProcClass
	
	/// <summary>
	/// Allocated in Upgrade mode with one slot per cost kind. A slot receives the amount only when
	/// the player cannot afford that kind, so affordable or unused slots keep 0 and None.
	/// </summary>
	private int[] m_iUpgradeCostValue;								// Upgrade cost value
	private AssetCostKind[]	m_eUpgradeCostType;						// Upgrade cost type
	/// <summary>
	/// True when a cost is short or the fortress level is below the requirement. InuOnButtonClick
	/// reads it to decide between an accepted and a refused upgrade.
	/// </summary>
	private bool m_bUpgradeDisBtn;									// Upgrade ban button flag
	
	/// <summary>
	/// Build time of the next level, set only in Upgrade mode. A positive value makes the click
	/// handler require a free worker before anything is spent.
	/// </summary>
	private TimeSpan	m_pCreateTimeSpan;							// Recovery Time

	/// <summary>
	/// Total mana that _GetTankValue last spread over the mana tanks. While the global mana still
	/// equals it, Initialize reuses each tank's stored share instead of redistributing;
	/// m_iGoldValue plays the same role for gold tanks.
	/// </summary>
	private int m_iManaValue;										// Recorded value of magic
	private int m_iGoldValue;										// Accumulated gold value
	
	// ==========================================================================
	// 構造体
	// ==========================================================================
	private struct AttackInfo
	{
		/// <summary>
		/// Row widgets for attack facilities. Awake hides speed, range and target in the Upgrade
		/// column, so only HP and attack power show a gain.
		/// </summary>
		public GameObject m_pObject;								// 自分自身のオブジェクト
		public FactoryInfomationItem	m_pEndurance;				// 耐久値情報
		public FactoryInfomationItem	m_pAttackPower;				// 攻撃力情報
		public FactoryInfomationItem	m_pAttackRange;				// 攻撃範囲情報
		public FactoryInfomationItem	m_pAttackSpeed;				// 攻撃速度情報
		public FactoryInfomationItem	m_pAttackTarget;			// 攻撃対象優先度
	}
	
	/// <summary>
	/// Gold producer panel. Only index 0 receives a gauge and an UpgradeNum label; in column 1 the
	/// label shows the capacity gain to the right of the gauge number.
	/// </summary>
	private struct GoldInfo
	{
		public GameObject m_pObject;							// 自分自身のオブジェクト
		public FactoryInfomationItem	m_pEndurance;			// 耐久値情報
		public FactoryInfomationItem	m_pProductivity;		// 生産力情報
		public PlateMenuBase m_pGuage;							// Gauceへの参照
		public UILabel m_pUpgradeNum;							// アップグレード数値
	}
	
	/// <summary>
	/// Housing panel. Its gauge shows current against maximum capacity, and its UpgradeNum label
	/// receives the capacity gain when the second pass runs outside Normal mode.
	/// </summary>
	private struct HomeInfo
	{
		public GameObject m_pObject;							// 自分自身のオブジェクト
		public FactoryInfomationItem	m_pEndurance;			// 耐久値情報
		public PlateMenuBase m_pGuage;							// Gauceへの参照
		public UILabel m_pUpgradeNum;							// アップグレード数値
	}
	
	/// <summary>
	/// Production facility panel. m_pInfoObj is an extra information block that Initialize toggles
	/// while filling the panel and leaves hidden at the end.
	/// </summary>
	private struct ProdactInfo
	{
		public GameObject m_pObject;							// 自分自身のオブジェクト
		public GameObject m_pInfoObj;							// InfomationObject
		public FactoryInfomationItem	m_pEndurance;			// 耐久値情報
		public FactoryInfomationItem	m_pCapacity;			// 収容数情報
	}
	
	/// <summary>
	/// Mana producer panel with the same layout as GoldInfo. The gauge is wired to the ManaNumUI
	/// child.
	/// </summary>
	private struct ResourceInfo
	{
		public GameObject m_pObject;							// 自分自身のオブジェクト
		public FactoryInfomationItem	m_pEndurance;			// 耐久値情報
		public FactoryInfomationItem	m_pProductivity;		// 生産力情報
		public PlateMenuBase m_pGuage;							// Gauceへの参照
		public UILabel m_pUpgradeNum;							// アップグレード数値
	}
	
	/// <summary>
	/// Trap panel. It has no HP row, only attack power and range text.
	/// </summary>
	private struct TrapInfo
	{
		public GameObject m_pObject;							// 自分自身のオブジェクト
		public FactoryInfomationItem	m_pAttackPower;			// 攻撃力情報
		public FactoryInfomationItem	m_pAttackRange;			// 攻撃範囲情報
	}
	
	/// <summary>
	/// Panel with a single HP row. It is used both by the Facility kind and by block-type
	/// obstacles.
	/// </summary>
	private struct FacilityInfo
	{
		public GameObject m_pObject;							// 自分自身のオブジェクト
		public FactoryInfomationItem	m_pEndurance;			// 耐久値情報
	}
	
	/// <summary>
	/// Decoration panel. Effect00 to Effect02 are reused differently for monuments, special
	/// decorations and plain decorations.
	/// </summary>
	private struct DecoInfo
	{
		public GameObject m_pObject;							// 自分自身のオブジェクト
		public FactoryInfomationItem	m_pEndurance;			// 耐久値情報
		public FactoryInfomationItem	m_pEffect00;			// マジック情報
		public FactoryInfomationItem	m_pEffect01;			// 時間(魔法)情報
		public FactoryInfomationItem	m_pEffect02;			// 範囲情報
	}
	
	// Use this for initialization
	void Awake()
	{
		// Every reference below is found by hierarchy path, so renaming or moving a child breaks
		// these lookups. Titles that never change between Initialize calls are localized here
		// once.
		m_pMessageManager = MessageManager.Instance;
		m_pCloseBtnObj		= transform.FindChild("Window/CloseBtn").gameObject;		// Close(cancel)Button
		m_pTitleLabel		= transform.FindChild("Window/title").GetComponent<UILabel>();	// 名称
		m_pMessageLabel		= transform.FindChild("MessageLabel").GetComponent<UILabel>();	// Window
		m_pCorrectionWindow	= transform.FindChild("Window/Correction").gameObject;			// Correction Window
		m_pUpgradeUnitListObj = transform.FindChild("Upgrade/NextList").gameObject;			// Acquisition list of units and magic for viewing department stores and magic laboratories
		m_pListBaseItem = m_pUpgradeUnitListObj.transform.FindChild("Grid/item").gameObject;// Acquisition list USell base
		// The template row stays hidden until _SetNextList has an entry to show.
		m_pListBaseItem.SetActive(false);													// 初期Setting（非アクティブ化）
		m_pCorrectionWindow.transform.FindChild("Title").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.ADV_HP_BONUS_LABEL);
		m_pCorrectionWindow.transform.FindChild("BlockLabel").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_BLOCK_LABEL);
		m_pCorrectionWindow.transform.FindChild("HeightLabel").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_HEIGHT_LABEL);
		
		// The eight panels are direct children of this object. Their index-1 counterparts, found
		// next, are each panel's own Upgrade child.
		m_pAttackInfo[0].m_pObject = transform.FindChild("AttackInfo").gameObject;
		m_pGoldInfo[0].m_pObject = transform.FindChild("GoldInfo").gameObject;
		m_pHomeInfo[0].m_pObject = transform.FindChild("HomeInfo").gameObject;
		m_pProdactInfo[0].m_pObject = transform.FindChild("ProdactInfo").gameObject;
		m_pResourceInfo[0].m_pObject = transform.FindChild("ResourceInfo").gameObject;
		m_pTrapInfo[0].m_pObject = transform.FindChild("TrapInfo").gameObject;
		m_pFacilityInfo[0].m_pObject = transform.FindChild("FacilityInfo").gameObject;
		m_pDecoInfo[0].m_pObject = transform.FindChild("DecoInfo").gameObject;

		m_pAttackInfo[1].m_pObject = m_pAttackInfo[0].m_pObject.transform.FindChild("Upgrade").gameObject;
		m_pGoldInfo[1].m_pObject = m_pGoldInfo[0].m_pObject.transform.FindChild("Upgrade").gameObject;
		m_pHomeInfo[1].m_pObject = m_pHomeInfo[0].m_pObject.transform.FindChild("Upgrade").gameObject;
		m_pProdactInfo[1].m_pObject = m_pProdactInfo[0].m_pObject.transform.FindChild("Upgrade").gameObject;
		m_pResourceInfo[1].m_pObject = m_pResourceInfo[0].m_pObject.transform.FindChild("Upgrade").gameObject;
		m_pTrapInfo[1].m_pObject = m_pTrapInfo[0].m_pObject.transform.FindChild("Upgrade").gameObject;
		m_pFacilityInfo[1].m_pObject = m_pFacilityInfo[0].m_pObject.transform.FindChild("Upgrade").gameObject;
		m_pDecoInfo[1].m_pObject = m_pDecoInfo[0].m_pObject.transform.FindChild("Upgrade").gameObject;

		GameObject pTempObj = null;
		pTempObj = m_pAttackInfo[0].m_pObject;
		m_pAttackInfo[0].m_pEndurance = pTempObj.transform.FindChild("Endurance").GetComponent<FactoryInfomationItem>();
		m_pAttackInfo[0].m_pAttackPower = pTempObj.transform.FindChild("AttackPower").GetComponent<FactoryInfomationItem>();
		m_pAttackInfo[0].m_pAttackRange = pTempObj.transform.FindChild("AttackRange").GetComponent<FactoryInfomationItem>();
		m_pAttackInfo[0].m_pAttackSpeed = pTempObj.transform.FindChild("AttackSpeed").GetComponent<FactoryInfomationItem>();
		m_pAttackInfo[0].m_pAttackTarget = pTempObj.transform.FindChild("AttackTarget").GetComponent<FactoryInfomationItem>();

		pTempObj = m_pAttackInfo[1].m_pObject;
		m_pAttackInfo[1].m_pEndurance = pTempObj.transform.FindChild("Endurance").GetComponent<FactoryInfomationItem>();
		m_pAttackInfo[1].m_pAttackPower = pTempObj.transform.FindChild("AttackPower").GetComponent<FactoryInfomationItem>();
		m_pAttackInfo[1].m_pAttackRange = pTempObj.transform.FindChild("AttackRange").GetComponent<FactoryInfomationItem>();
		m_pAttackInfo[1].m_pAttackSpeed = pTempObj.transform.FindChild("AttackSpeed").GetComponent<FactoryInfomationItem>();
		m_pAttackInfo[1].m_pAttackTarget = pTempObj.transform.FindChild("AttackTarget").GetComponent<FactoryInfomationItem>();

		// The Upgrade column only shows gains for HP and attack power, so these three rows are
		// hidden once and stay hidden.
		m_pAttackInfo[1].m_pAttackSpeed.transform.gameObject.SetActive(false);
		m_pAttackInfo[1].m_pAttackRange.transform.gameObject.SetActive(false);
		m_pAttackInfo[1].m_pAttackTarget.transform.gameObject.SetActive(false);

		// Only index-0 rows get titles. The index-1 rows sit beside them and carry numbers only.
		m_pAttackInfo[0].m_pEndurance.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_HP);
		m_pAttackInfo[0].m_pAttackPower.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_ATTACK);
		m_pAttackInfo[0].m_pAttackRange.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_ATTACK_RANGE);
		m_pAttackInfo[0].m_pAttackSpeed.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_ATTACK_SPEED);
		m_pAttackInfo[0].m_pAttackTarget.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_ATTACK_PRIORITY);

		pTempObj = m_pGoldInfo[0].m_pObject;
		m_pGoldInfo[0].m_pEndurance = pTempObj.transform.FindChild("Endurance").GetComponent<FactoryInfomationItem>();
		m_pGoldInfo[0].m_pProductivity = pTempObj.transform.FindChild("Productivity").GetComponent<FactoryInfomationItem>();
		// Only column 0 has a gauge. Its UpgradeNum label starts empty, and Initialize fills it
		// with the capacity gain in the second pass.
		m_pGoldInfo[0].m_pGuage	= pTempObj.transform.FindChild("GoldUI").GetComponent<PlateMenuBase>();
		m_pGoldInfo[0].m_pUpgradeNum = pTempObj.transform.FindChild("GoldUI/UpgradeNum").GetComponent<UILabel>();
		m_pGoldInfo[0].m_pUpgradeNum.text = string.Empty;

		pTempObj = m_pGoldInfo[1].m_pObject;
		m_pGoldInfo[1].m_pEndurance = pTempObj.transform.FindChild("Endurance").GetComponent<FactoryInfomationItem>();
		m_pGoldInfo[1].m_pProductivity = pTempObj.transform.FindChild("Productivity").GetComponent<FactoryInfomationItem>();
		
		m_pGoldInfo[0].m_pEndurance.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_HP);
		m_pGoldInfo[0].m_pProductivity.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_PRODUCTION);

		pTempObj = m_pHomeInfo[0].m_pObject;
		m_pHomeInfo[0].m_pEndurance = pTempObj.transform.FindChild("Endurance").GetComponent<FactoryInfomationItem>();
		m_pHomeInfo[0].m_pGuage = pTempObj.transform.FindChild("ResourceNumUI").GetComponent<PlateMenuBase>();
		m_pHomeInfo[0].m_pUpgradeNum = pTempObj.transform.FindChild("ResourceNumUI/UpgradeNum").GetComponent<UILabel>();
		m_pHomeInfo[0].m_pUpgradeNum.text = string.Empty;

		pTempObj = m_pHomeInfo[1].m_pObject;
		m_pHomeInfo[1].m_pEndurance = pTempObj.transform.FindChild("Endurance").GetComponent<FactoryInfomationItem>();
		
		m_pHomeInfo[0].m_pEndurance.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_HP);

		pTempObj = m_pProdactInfo[0].m_pObject;
		m_pProdactInfo[0].m_pInfoObj = pTempObj.transform.FindChild("Infomation").gameObject;
		m_pProdactInfo[0].m_pEndurance = pTempObj.transform.FindChild("Endurance").GetComponent<FactoryInfomationItem>();
		m_pProdactInfo[0].m_pCapacity = pTempObj.transform.FindChild("Capacity").GetComponent<FactoryInfomationItem>();

		pTempObj = m_pProdactInfo[1].m_pObject;
		m_pProdactInfo[1].m_pInfoObj = pTempObj.transform.FindChild("Infomation").gameObject;
		m_pProdactInfo[1].m_pEndurance = pTempObj.transform.FindChild("Endurance").GetComponent<FactoryInfomationItem>();
		m_pProdactInfo[1].m_pCapacity = pTempObj.transform.FindChild("Capacity").GetComponent<FactoryInfomationItem>();
		
		// Records the world position of the List/Grid node inside the product information block.
		m_vListInitPos = m_pProdactInfo[0].m_pInfoObj.transform.FindChild("List/Grid").position;

		m_pProdactInfo[0].m_pEndurance.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_HP);
		m_pProdactInfo[0].m_pCapacity.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_CAPACITY);

		pTempObj = m_pResourceInfo[0].m_pObject;
		m_pResourceInfo[0].m_pEndurance = pTempObj.transform.FindChild("Endurance").GetComponent<FactoryInfomationItem>();
		m_pResourceInfo[0].m_pProductivity = pTempObj.transform.FindChild("Productivity").GetComponent<FactoryInfomationItem>();
		m_pResourceInfo[0].m_pGuage	= pTempObj.transform.FindChild("ManaNumUI").GetComponent<PlateMenuBase>();
		m_pResourceInfo[0].m_pUpgradeNum = pTempObj.transform.FindChild("ManaNumUI/UpgradeNum").GetComponent<UILabel>();
		m_pResourceInfo[0].m_pUpgradeNum.text = string.Empty;
		
		pTempObj = m_pResourceInfo[1].m_pObject;
		m_pResourceInfo[1].m_pEndurance = pTempObj.transform.FindChild("Endurance").GetComponent<FactoryInfomationItem>();
		m_pResourceInfo[1].m_pProductivity = pTempObj.transform.FindChild("Productivity").GetComponent<FactoryInfomationItem>();
		
		m_pResourceInfo[0].m_pEndurance.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_HP);
		m_pResourceInfo[0].m_pProductivity.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_PRODUCTION);

		pTempObj = m_pTrapInfo[0].m_pObject;
		m_pTrapInfo[0].m_pAttackPower = pTempObj.transform.FindChild("AttackPower").GetComponent<FactoryInfomationItem>();
		m_pTrapInfo[0].m_pAttackRange = pTempObj.transform.FindChild("AttackRange").GetComponent<FactoryInfomationItem>();

		pTempObj = m_pTrapInfo[1].m_pObject;
		m_pTrapInfo[1].m_pAttackPower = pTempObj.transform.FindChild("AttackPower").GetComponent<FactoryInfomationItem>();
		m_pTrapInfo[1].m_pAttackRange = pTempObj.transform.FindChild("AttackRange").GetComponent<FactoryInfomationItem>();

		m_pTrapInfo[0].m_pAttackPower.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_ATTACK);
		m_pTrapInfo[0].m_pAttackRange.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_ATTACK_RANGE);

		pTempObj = m_pFacilityInfo[0].m_pObject;
		m_pFacilityInfo[0].m_pEndurance = pTempObj.transform.FindChild("Endurance").GetComponent<FactoryInfomationItem>();
		
		pTempObj = m_pFacilityInfo[1].m_pObject;
		m_pFacilityInfo[1].m_pEndurance = pTempObj.transform.FindChild("Endurance").GetComponent<FactoryInfomationItem>();
		
		pTempObj = m_pDecoInfo[0].m_pObject;
		m_pDecoInfo[0].m_pEndurance = pTempObj.transform.FindChild("Endurance").GetComponent<FactoryInfomationItem>();
		m_pDecoInfo[0].m_pEffect00 = pTempObj.transform.FindChild("Effect00").GetComponent<FactoryInfomationItem>();
		m_pDecoInfo[0].m_pEffect01 = pTempObj.transform.FindChild("Effect01").GetComponent<FactoryInfomationItem>();
		m_pDecoInfo[0].m_pEffect02 = pTempObj.transform.FindChild("Effect02").GetComponent<FactoryInfomationItem>();
		
		pTempObj = m_pDecoInfo[1].m_pObject;
		m_pDecoInfo[1].m_pEndurance = pTempObj.transform.FindChild("Endurance").GetComponent<FactoryInfomationItem>();
		m_pDecoInfo[1].m_pEffect00 = pTempObj.transform.FindChild("Effect00").GetComponent<FactoryInfomationItem>();
		m_pDecoInfo[1].m_pEffect01 = pTempObj.transform.FindChild("Effect01").GetComponent<FactoryInfomationItem>();
		m_pDecoInfo[1].m_pEffect02 = pTempObj.transform.FindChild("Effect02").GetComponent<FactoryInfomationItem>();

		m_pDecoInfo[0].m_pEndurance.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_HP);
		
		m_pUpgradeGroup = transform.FindChild("Upgrade").gameObject;	// 建築 Information
		pTempObj = m_pUpgradeGroup;
		m_pUpgradeTime = pTempObj.transform.FindChild("Time").GetComponent<FactoryInfomationItem>();	// Upgrade Time
		m_pUpgradingMessage = pTempObj.transform.FindChild("UpgradingMessage").gameObject;	// Message during construction
		m_pUpgradeTime.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.IFO_UPGRADE_TIME_TITLE);

		// The d2 format yields the child names UpgradeBtn00, UpgradeBtn01 and UpgradeBtn02.
		m_pUpgradeBtn = new GameObject[3];
		for (int i = 0 ;i < 3 ;i++ )
		{
			m_pUpgradeBtn[i] = pTempObj.transform.FindChild("UpgradeBtn" + i.ToString("d2")).gameObject;
		}
	}
	
	//==========================================================================
	// 機　能:有効な表示設定だけ実施して情報セット
	// 返り値:なし
	public void Initialize( MapEditorProc pMapEditor, FacilityBaseClass pBaseClass,FactoryInfoMenuType eMenuMode )
	{
		int i;
		// Two passes, one per column. Pass 0 writes current values and pass 1 writes next-level
		// gains; most kinds skip pass 1 in Normal mode.
		int iLoopCount = 2;			// 表示分ループ回数
		int iLevel = 0;
		// Stays 0 except for block types. It becomes the preview model's local y.
		float fSubHeight = 0.0f;	// 高さを下げる必要があるオブジェクトの場合は高さを取得しておく
		int iLpFacilityDataCount;		// 施設管理クラスカウンタ
		int iResultBlock = 0;			// ブロック補正値
		int iResultHeight = 0;			// 高さ補正値

		m_pMapEditor = pMapEditor;

		// MapMasterからデータをとった関係でブロックの場合は、販売時データに書き換える
		FacilityType fType = pBaseClass.GetFacilityType();
		// Block pieces are resolved to the type they are sold as, so item data, level rows and the
		// preview all use that type. Their preview is placed at the block height minus one.
		if( MapManager.Instance.IsBlockType( fType )	// ブロック＋螺旋
		  )
		{
			fType = pBaseClass.GetBlockType();	// 販売時データに書き換え
			fSubHeight = MapManager.Instance.GetBlockHeight() - 1.0f;
		}
		
		// 施設情報を取得
		m_pFacilityItem = FacilityItemManager.Instance.GetItem( fType );
		// Without item data the method returns before touching any widget or flag, so the previous
		// contents, model and flags remain.
		if( m_pFacilityItem == null )
		{
			return;
		}

		m_pBaseClass = pBaseClass;
		// Level and level rows are stored before the mode branches, because every stat pass reads
		// m_iLevel and m_iLevel+1 from m_pFacilityLevelInfo.
		m_iLevel = pBaseClass.GetLevel();
		iLevel = m_iLevel;
		m_pFacilityLevelInfo = FacilityItemManager.Instance.GetLevelInfo(m_pFacilityItem.GetItemID());	// 指定施設レベル情報を取得

		m_pFacilityLevelItem = m_pFacilityLevelInfo.GetItem( m_iLevel );	// 指定施設レベル情報を取得
		m_eFacilityType = fType;
		m_eMenuType = eMenuMode;
		// 名称Setting
		transform.FindChild("Window/ArrowText").GetComponent<UILabel>().text = string.Empty;
		transform.FindChild("Window/Text").GetComponent<UILabel>().text = string.Empty;

		// Monuments replace the item name with their own. For GetLevel() 3 the title reads name, "
		// (", the level label and 4; upgrade modes then show an arrow and "5)" in two separate
		// labels, and other modes just close the bracket.
		string outString = m_pFacilityItem.GetName();
		if ( pBaseClass.IsMonumentObject() )
		{
			MonumentClass pMonument = (MonumentClass)(pBaseClass);
			MonumentInfo pMonumentInfo = MonumentManager.Instance.GetMonumentInfo( pMonument.GetMonumentType() );
			outString = pMonumentInfo.GetName();
		}

		string outString01 = MessageManager.Instance.GetText( Msg.IFO_LEVEL_NAME );
		m_pTitleLabel.text = outString + " (" + outString01 + (pBaseClass.GetLevel()+1).ToString();

		if( eMenuMode == FactoryInfoMenuType.Upgrade ||
			eMenuMode == FactoryInfoMenuType.Upgrading )
		{
			// アップグレード中、アップグレード後のレベルを表示する
			float localPosX = transform.FindChild("Window/title").gameObject.transform.localPosition.x;
			// The arrow goes 5 units past the title's x plus half its width, and the next-level
			// text a further 32+5. For x -100 and width 200 the arrow sits at 5 and the text at
			// 42.
			float localPosWidth = m_pTitleLabel.width / 2f;
			float pos = localPosX + localPosWidth;

			transform.FindChild("Window/ArrowText").gameObject.SetActive(true);
			transform.FindChild("Window/ArrowText").GetComponent<UILabel>().text = "→";
			var lablePos = transform.FindChild("Window/ArrowText").gameObject.transform.localPosition;
			lablePos.x = pos + 5f;
			transform.FindChild("Window/ArrowText").gameObject.transform.localPosition = lablePos;

			transform.FindChild("Window/Text").GetComponent<UILabel>().text = (pBaseClass.GetLevel()+2).ToString() + ")";

			var lablePos2 = transform.FindChild("Window/Text").gameObject.transform.localPosition;
			lablePos2.x = pos + 5f + 32f + 5f;
			transform.FindChild("Window/Text").gameObject.transform.localPosition = lablePos2;
		
		}

		else
		{
			m_pTitleLabel.text += ")";
		}

		// ウィンドウLabel Setting
		m_pMessageLabel.text = m_pFacilityItem.GetDesc();
		// Special decorations replace the item description with their own.
		if( MapManager.Instance.IsSpDeco( fType ) )
		{
			// 特別施設ならその説明を出す
			SpecialDecoInfo pSpDecoInfo = SpecialDecoManager.Instance.GetSpDecoInfo(fType);
			m_pMessageLabel.text = pSpDecoInfo.GetDesc();
		}

		
		// 各々で使うUIを無効化
		m_pCorrectionWindow.SetActive(false);
		m_pUpgradeGroup.SetActive(false);
		m_pUpgradeUnitListObj.SetActive(false);
		
		// 施設アップグレード情報かどうかで表示を変える
		if( eMenuMode == FactoryInfoMenuType.Upgrade )
		{
			// Counts cost entries actually displayed, so the Item00, Item01 slots are filled
			// without gaps when a cost kind is None.
			int i2 = 0;
			// キャラ情報Window有効化
			m_pUpgradeGroup.SetActive(true);
			// レベル＋１で情報を出す
			iLevel = pBaseClass.GetLevel()+1;

			// 次のレベル情報を取得
			FacilityLevelItem pFacilityLevelItem = m_pFacilityLevelInfo.GetItem(m_iLevel+1);

			// 所要時間取得
			m_pCreateTimeSpan = m_pFacilityItem.CreateTimeSpan( pBaseClass.GetLevel()+1 );	// レベル+1で取得
			m_pUpgradeTime.SetValue( 0, GlobalVariable.Instance.GetTimeStr( m_pCreateTimeSpan,true,false,false,false ));	// 所要時間

			// ボタンの切り替えを行う
			for ( int iLpBtn = 0 ;iLpBtn < m_pUpgradeBtn.Length ;iLpBtn++ )
			{
				m_pUpgradeBtn[iLpBtn].SetActive( false );
			}
			// The cost count picks the button layout. One cost activates UpgradeBtn00 and three
			// costs activate UpgradeBtn02, so the count must lie between 1 and 3.
			m_pActiveUpgradeBtn = m_pUpgradeBtn[ pFacilityLevelItem.GetCostCount() - 1 ];
			m_pActiveUpgradeBtn.SetActive( true );
			
			// The fortress whose level gates the upgrade. When the facility being shown is the
			// fortress, its own instance is used.
			FacilityBaseClass pFortressClass = MapManager.Instance.GetFacilityData( FacilityType.Fortress );

			// 大会議室はマップ編集時利用のため、住宅地に書き換える
			if ( m_pBaseClass.GetFacilityType() == FacilityType.Fortress )
			{
				pFortressClass = m_pBaseClass;
			}

			// アップグレードするための大会議室のレベルが足りなかったらアップグレード出来ないようにする。
			transform.FindChild( "Upgrade/UpgradeInfo/BarBlue" ).gameObject.SetActive( true );
			transform.FindChild( "Upgrade/UpgradeInfo/BarRed" ).gameObject.SetActive( false );

			UILabel pLabel = transform.FindChild( "Upgrade/UpgradeInfo/Label" ).GetComponent<UILabel>();
			pLabel.text = MessageManager.Instance.GetText( Msg.FCT_UPGRADE_INFO_00 );

			// アップグレードに必要な材料を確認して、足りないものはTextColorを変更
			m_iUpgradeCostValue = new int[pFacilityLevelItem.GetCostKind().Length];
			m_iUpgradeCostValue[0] = 0;
			m_iUpgradeCostValue[1] = 0;
			m_iUpgradeCostValue[2] = 0;
			
			m_eUpgradeCostType = new AssetCostKind[pFacilityLevelItem.GetCostKind().Length];
			m_eUpgradeCostType[0] = AssetCostKind.None;
			m_eUpgradeCostType[1] = AssetCostKind.None;
			m_eUpgradeCostType[2] = AssetCostKind.None;

			// 階段だけ特例で、ブロックのアップグレード情報を使用する
			pFacilityLevelItem = _GetUpgradeLevelInfo().GetItem( m_iLevel+1 );

			// コスト足りるかと、大会議室足りるか
			if( _IsCostCheck( pFacilityLevelItem ) && pFacilityLevelItem.GetNeedLevel() <= pFortressClass.GetLevel()+1 )
			{
				m_bUpgradeDisBtn = false;
			}
			else
			{
				m_bUpgradeDisBtn = true;
			}

			// 次回アップグレードボタンのUIButtonMessage有効無効フラグ
			UIButtonMessage pUIButtonMessage = m_pActiveUpgradeBtn.GetComponent<UIButtonMessage>();
			pUIButtonMessage.enabled = true;

			// On a fortress shortfall the button stops sending clicks, the bar turns red, and the
			// label states the required level.
			if ( pFortressClass.GetLevel()+1 < pFacilityLevelItem.GetNeedLevel() )
			{
				// 大会議室のレベルが足りないので、有効にせん。
				pUIButtonMessage.enabled = false;

				transform.FindChild( "Upgrade/UpgradeInfo/BarBlue" ).gameObject.SetActive( false );
				transform.FindChild( "Upgrade/UpgradeInfo/BarRed" ).gameObject.SetActive( true );
				pLabel.text = MessageManager.Instance.GetText( Msg.FCT_UPGRADE_INFO_01 ,pFacilityLevelItem.GetNeedLevel().ToString() );
			}
			
			// 必要コスト分を表示
			for ( int iLpCost = 0 ;iLpCost < pFacilityLevelItem.GetCostKind().Length ;iLpCost++ )
			{
				int iCostNum = pFacilityLevelItem.GetCostNum()[iLpCost];
				AssetCostKind eCostType = pFacilityLevelItem.GetCostKind()[iLpCost];
				// Default text colour. It is replaced by new Color(255, 0, 0) when the player
				// cannot afford this cost, and that amount and kind are recorded for
				// GetUpgradeCostValue and GetUpGradeCostType.
				Color TextColor = new Color( 255, 255, 255 );

				if ( eCostType == AssetCostKind.None )
				{
					continue;
				}

				// どれか1つでも足りなければ、Button上のコストTextColorを変更
				if( !GlobalVariable.Instance.IsSufficientAssetCost( eCostType, iCostNum ) )
				{
					m_iUpgradeCostValue[iLpCost] = iCostNum;
					m_eUpgradeCostType[iLpCost] = eCostType;

					TextColor = new Color( 255, 0, 0 );
				}

				// The amount goes into the next free ItemNN slot, formatted by NumberSpacing.
				m_pActiveUpgradeBtn.transform.FindChild("Item" + i2.ToString("d2") + "/Num").GetComponent<UILabel>().text = GlobalVariable.Instance.NumberSpacing( iCostNum );;
				m_pActiveUpgradeBtn.transform.FindChild("Item" + i2.ToString("d2") + "/Num").GetComponent<UILabel>().color = TextColor;

				// Walks the cost kinds from 1 to 4, skipping None and stopping before 5. Every
				// icon child named after a kind is hidden, and only the one matching this cost is
				// shown again.
				for( AssetCostKind pLpCost = AssetCostKind.None ; (int)pLpCost < 5 ; pLpCost++ )
				{
					if( pLpCost == AssetCostKind.None )
					{
						continue;
					}

					m_pActiveUpgradeBtn.transform.FindChild("Item" + i2.ToString("d2") + "/" + pLpCost.ToString()).gameObject.SetActive( false );

					if( eCostType == pLpCost )
					{
						m_pActiveUpgradeBtn.transform.FindChild("Item" + i2.ToString("d2") + "/" + eCostType.ToString()).gameObject.SetActive( true );
					}
				}

				i2++;
			}
			
			// Only Inn and MagicLabo get the list of entries that the next level unlocks.
			if ( m_pBaseClass.GetFacilityType() == FacilityType.Inn ||
				 m_pBaseClass.GetFacilityType() == FacilityType.MagicLabo )
			{
				m_pUpgradeUnitListObj.SetActive(true);
				_SetNextList();
			}
			
			m_pUpgradingMessage.SetActive(false);

		}

		else if( eMenuMode == FactoryInfoMenuType.Upgrading )
		{
			// Window有効化
			m_pUpgradeGroup.SetActive(true);
			// Message during construction
			m_pUpgradingMessage.SetActive(true);
			// Upgrade now button deactivation
			for ( i = 0 ;i < 3 ;i++ )
			{
				// Upgrading mode shows the in-progress message, hides all three upgrade buttons
				// and clears the description label.
				m_pUpgradeBtn[i].SetActive( false );
			}
			// window text erase
			m_pMessageLabel.text = string.Empty;
		}

		// 補正値画面
		else if( eMenuMode == FactoryInfoMenuType.Normal )
		{
			// Normal mode shows the correction window with the HP bonus from blocks under the
			// facility and from its height.
			FacilityLevelItem item;
			int iBlockNum = pBaseClass.GetBlockSize();
			FacilityBlockPos blockPos = pBaseClass.GetBlockPos();

			// For every column x the facility covers, each block piece in the same row whose span
			// contains x adds its level HP. A piece that spans two of the facility's columns is
			// therefore counted twice.
			for( int iLpX = 0 ; iLpX < iBlockNum ; iLpX++ )
			{
				int iPosX = blockPos.x + iLpX;	// Blockの幅分
				int iBlockDataCount = MapManager.Instance.GetBlockDataCount();	// ブロック管理クラス最大数
				for( int i2 = 0 ; i2 < iBlockDataCount ; i2++ )
				{
					FacilityBaseClass pTempBaseClass = MapManager.Instance.GetBlockData( i2 );

					if( pTempBaseClass.GetBlockPos().y != blockPos.y )	// Yが同じでないならパス
					{
						continue;
					}

					// Xでうまいことやる
					if( pTempBaseClass.GetBlockPos().x <= iPosX && iPosX < pTempBaseClass.GetBlockPos().x + pTempBaseClass.GetBlockSize() )
					{
						// The span test admits a piece at x 2 with size 3 for columns 2, 3 and 4.
						// Its HP comes from the level row of its sold block type at its own level.
						FacilityItem facilityItem = FacilityItemManager.Instance.GetItem( pTempBaseClass.GetBlockType() );
						FacilityLevelInfo levelInfo = FacilityItemManager.Instance.GetLevelInfo( facilityItem.GetItemID() );	// 指定施設レベル情報を取得
						item = levelInfo.GetItem( pTempBaseClass.GetLevel() );

						iResultBlock += item.GetHP();
					}
				}
				// Height bonus per column uses integer division. With max HP 1234 and row y 2:
				// 1234/100 is 12, times 5×3 gives 180, and a two-column facility gets 360.
				iResultHeight += pBaseClass.GetMaxHitPoint() / 100 * ( 5 * (blockPos.y+1) );
			}

			m_pCorrectionWindow.SetActive( true );
			m_pCorrectionWindow.transform.FindChild( "BlockNum" ).GetComponent<UILabel>().text = "+"	+ iResultBlock.ToString();
			m_pCorrectionWindow.transform.FindChild( "HeightNum" ).GetComponent<UILabel>().text = "+"	+ iResultHeight.ToString();
		}

		// モデルデータを読み込み 呼び出しごとに常に新規作成
		if(m_pModelObject != null)
		{
			// Any earlier preview is destroyed so only one model hangs under the offset node.
			Destroy(m_pModelObject);
		}

		GameObject pOffsetObj = transform.FindChild("FactoryBase/offset").gameObject;
		// Resets the offset node so every preview starts from the same local origin.
		pOffsetObj.transform.localPosition = new Vector3( 0f, 0f, -100f );
		// Built at iLevel, so the Upgrade view shows the next level's model.
		m_pModelObject = MapManager.Instance.CreateFacility( 0, 0, m_eFacilityType, iLevel );
		m_pModelObject.name = "InfoMenu";

		// 決められたオブジェクトを座標（0,0,0）に対して作成
		m_pModelObject.transform.parent = pOffsetObj.transform;
		m_pModelObject.transform.localPosition = new Vector3(0, fSubHeight, 0);
		m_pModelObject.transform.localScale = new Vector3(1, 1,1);
		
		// コライダーをOFF
		m_pModelObject.GetComponent<FacilityBaseClass>().InitInfomationMode();

		// 階段がくっつくオブジェクトの時は、階段オブジェクトを追加する。
		if( m_eFacilityType == FacilityType.BlockStaircaseL ||
			m_eFacilityType == FacilityType.BlockStaircaseR )
		{
			// A right staircase piece gets a StaircaseR attachment; any other staircase piece
			// keeps FacilityStart.
			FacilityType stairType = FacilityType.FacilityStart;
			if( m_eFacilityType == FacilityType.BlockStaircaseR )
			{
				stairType = FacilityType.StaircaseR;
			}

			// The staircase level groups facility levels by the split level. Level 5 with split
			// level 3 gives 5/3+1 = 2.
			GameObject pSKObj = MapManager.Instance.CreateFacility( 0, 0, stairType , iLevel/m_pFacilityItem.GetSplitLevel()+1 );
			pSKObj.name = "Staircase";

			// blockの下にくっつける
			pSKObj.transform.parent = m_pModelObject.transform;
			// Parents the staircase under the block model with a fixed local offset below it.
			pSKObj.transform.localPosition = new Vector3(0, -11, -1);
			pSKObj.transform.localScale = new Vector3(1, 1,1);
			
			// 初期化
			pSKObj.GetComponent<FacilityBaseClass>().InitFacility();
			pSKObj.GetComponent<FacilityBaseClass>().InitEditMode();
			pSKObj.GetComponent<FacilityBaseClass>().SetCollider( false );
		}

		// monument then reflect the 着せ替え数値
		if ( MapManager.Instance.IsMonument( m_eFacilityType ) )
		{
			// The monument copy takes the selected monument's type, then SetMonumentBall updates
			// it to match.
			MonumentClass pMonument = (MonumentClass)(pBaseClass);
			m_pModelObject.GetComponent<MonumentClass>().SetMonumentType( pMonument.GetMonumentType() );
			m_pModelObject.GetComponent<MonumentClass>().SetMonumentBall();
		}
		
		// 各UI非表示に初期化

		for( i = 0 ; i < iLoopCount ; i++ )
		{
			// Both columns of every panel are hidden first, so the kind switch below only has to
			// enable what it uses.
			m_pAttackInfo[i].m_pObject.SetActive(false);
			m_pGoldInfo[i].m_pObject.SetActive(false);
			m_pProdactInfo[i].m_pObject.SetActive(false);
			m_pResourceInfo[i].m_pObject.SetActive(false);
			m_pTrapInfo[i].m_pObject.SetActive(false);
			m_pHomeInfo[i].m_pObject.SetActive(false);
			m_pFacilityInfo[i].m_pObject.SetActive(false);
			m_pDecoInfo[i].m_pObject.SetActive(false);
		}
		
		// 施設情報から各アseetを取得して表示を変える
		switch( m_pFacilityItem.GetKind() )
		{
			case FacilityAssetKind.Home:	// 住居施設
				for( i = 0 ; i < iLoopCount ; i++ )
				{
					// Normal and Upgrading modes use the global resource value as the gauge's
					// current value. Upgrade mode uses PramB, which shows the gauge full.
					int iMaxCapacity = GlobalVariable.Instance.GetResourceInfoValue().GetValue();
					if( m_eMenuType == FactoryInfoMenuType.Upgrade )
					{
						iMaxCapacity = m_pFacilityLevelItem.GetPramB();
					}

					// Both passes rewrite the same column-0 gauge. Pass 1 then adds the gain label
					// next to it.
					m_pHomeInfo[0].m_pGuage.InitNumber(iMaxCapacity,m_pFacilityLevelItem.GetPramB(), true );
					// 通常時は数値データも表示
					if( m_eMenuType == FactoryInfoMenuType.Normal )
					{
						// Only Normal mode writes the current and maximum as text, e.g. "12 / 20".
						m_pHomeInfo[0].m_pGuage.UpdateSliderText(
							GlobalVariable.Instance.NumberSpacing( GlobalVariable.Instance.GetResourceInfoValue().GetValue() ) + " / " +
							GlobalVariable.Instance.NumberSpacing( m_pFacilityLevelItem.GetPramB() ) );
						
					}
					// Pass 1 places the gain label 4 units right of the gauge number. Number x 10
					// and width 40 put it at 54.
					if( i == 1 )
					{
						// アップグレード数値
						float fNumberWidth = m_pHomeInfo[0].m_pGuage.GetNumberPosX();
						fNumberWidth += m_pHomeInfo[0].m_pGuage.GetNumberWidth() + 4.0f;
						m_pHomeInfo[0].m_pUpgradeNum.gameObject.transform.localPosition = new Vector3( fNumberWidth, 0, 0 );
						// For PramB 20 at this level and 30 at the next, the label reads "+ 10".
						m_pHomeInfo[0].m_pUpgradeNum.text = "+ " +
							GlobalVariable.Instance.NumberSpacing( _GetSubValue( i , m_pFacilityLevelItem.GetPramB() ,
																		m_pFacilityLevelInfo.GetItem(m_iLevel+1).GetPramB() ) );
					}
					
					// 訂正値設定は数値を非表示＋Unitを非表示にしたこの変数は表示しない(通常設定でおかしくなるため先に書いたらダメやった)
					if( m_eMenuType == FactoryInfoMenuType.Normal && i ==1 )
					{
						// Pass 1 in Normal mode clears the label again and skips the Upgrade
						// panel, so the housing view shows current values only.
						m_pHomeInfo[0].m_pUpgradeNum.text = string.Empty;
						continue;
					}
					
					m_pHomeInfo[i].m_pObject.SetActive(true);
					// Column 0 receives the current HP and column 1 the next-level HP minus it,
					// both through _GetSubValue.
					m_pHomeInfo[i].m_pEndurance.SetValue(i, _GetSubValue( i , m_pFacilityItem.GetHP(m_iLevel) ,
																			m_pFacilityItem.GetHP(m_iLevel+1) ) );
				}

				break;
				
			case FacilityAssetKind.Resource:	// 資源施設
				for( i = 0 ; i < iLoopCount ; i++ )
				{
					// Displayed productivity is PramA times this factor. The factor is multiplied
					// by the boost value while the pump is boosted; PramA 5 gives 300, or 600 with
					// boost 2, and the text colour changes.
					int iProductPer = 60;	// 生成効率
					UnityEngine.Color iTextMaterialCol = new UnityEngine.Color( 255.0f/255.0f,134.0f/255.0f,74.0f/255.0f );

					NumberInfo pNumberInfo = new NumberInfo();	// 初期化

					FacilityType targetType = pBaseClass.GetFacilityType();
					// In Normal mode pass 1 only clears the gain label, and the whole fill below
					// is skipped.
					if( m_eMenuType == FactoryInfoMenuType.Normal && i == 1 )
					{
						// 副影数値不要なので抜ける
						m_pResourceInfo[0].m_pUpgradeNum.text = string.Empty;
					}

					else
					{
						// 補正値算出
						if( targetType == FacilityType.ManaPomp )			// Mana Pump
						{
							// マジックポンプ取得
							ManaPompClass curManaPump = (ManaPompClass)(pBaseClass);
							// The pump's own stored value and maximum feed the gauge.
							pNumberInfo = curManaPump.GetManaValue();

							// うーんちょっとひどい
							m_pResourceInfo[i].m_pProductivity.SetActive( true );

							// This test cannot succeed here, because the Normal pass-1 case was
							// already split off above.
							if( m_eMenuType == FactoryInfoMenuType.Normal && i == 1 )
							{
								// 履歴画面なので、生成効率非表示
								m_pResourceInfo[i].m_pProductivity.SetActive( false );
							}

							// Max値を算出
							if(curManaPump.IsBoost()  )
							{
								// Boost changes only the multiplier and text colour. The gauge
								// values come from the pump unchanged.
								iProductPer *= curManaPump.GetBoostValue();
								iTextMaterialCol = new UnityEngine.Color( 255, 0, 0 );
							}
						}
						else if( targetType == FacilityType.ManaTank )		// Mana Tank
						{
							int iResourceValue;
							FacilityItem      targetItem;		// 対象施設アイテム情報
							FacilityLevelInfo targetItemInfo;	// 対象施設アイテムレベル情報
							FacilityLevelItem targetItemLevel;	// 対象施設アイテムレベル情報

							int iInstallNum = MapManager.Instance.GetFacilityDataNum( FacilityType.ManaTank, true ) + 1;

							int iCurrentMana = GlobalVariable.Instance.GetManaValue().GetValue();
							targetItem = FacilityItemManager.Instance.GetItem( FacilityType.ManaTank );			// 施設情報を取得
							targetItemInfo = FacilityItemManager.Instance.GetLevelInfo( targetItem.GetItemID() );// 指定施設レベル情報を取得
							targetItemLevel = targetItemInfo.GetItem( pBaseClass.GetLevel() );					// 指定施設レベル情報を取得

							// The current total is spread again only when it differs from the last
							// spread total. Otherwise the tank's stored share is read back.
							if( m_iManaValue != iCurrentMana )
							{
								iResourceValue = _GetTankValue( FacilityType.ManaTank, iCurrentMana );
							}
							else
							{
								ManaTankClass tankClass = (ManaTankClass)(m_pBaseClass);
								iResourceValue = tankClass.GetResourceValue();
							}

							// The share is capped at this tank level's PramB, which becomes the
							// gauge maximum.
							if( targetItemLevel.GetPramB() < iResourceValue ){ iResourceValue =targetItemLevel.GetPramB(); }
							pNumberInfo = new NumberInfo( iResourceValue, targetItemLevel.GetPramB() );

							// Tanks store rather than produce, so their productivity row is
							// hidden.
							m_pResourceInfo[i].m_pProductivity.SetActive( false );
						}

						// Panel and HP row are enabled for whichever column this pass fills.
						m_pResourceInfo[i].m_pObject.SetActive(true);
						m_pResourceInfo[i].m_pEndurance.SetValue(i, _GetSubValue( i , m_pFacilityItem.GetHP(m_iLevel) , m_pFacilityItem.GetHP(m_iLevel+1) ) );
						// Productivity uses the same factor, including any boost, for both the
						// current and next-level values.
						m_pResourceInfo[i].m_pProductivity.SetValue(i, _GetSubValue( i , m_pFacilityLevelInfo.GetItem(m_iLevel).GetPramA()*iProductPer ,
																						    m_pFacilityLevelInfo.GetItem(m_iLevel+1).GetPramA()*iProductPer ) );
						m_pResourceInfo[i].m_pProductivity.SetColor(iTextMaterialCol);

						// 訂正画面で表示するようにしたので、数字部分に適用させる
						m_pResourceInfo[0].m_pGuage.InitNumber( pNumberInfo.GetValue(), pNumberInfo.GetMaxValue(), true );

						// 通常時は数値データも表示
						if( m_eMenuType == FactoryInfoMenuType.Normal )
						{
							// Normal mode adds the stored value and maximum as text beside the
							// gauge.
							m_pResourceInfo[0].m_pGuage.UpdateSliderText(
								GlobalVariable.Instance.NumberSpacing( pNumberInfo.GetValue() ) + " / " +
								GlobalVariable.Instance.NumberSpacing( pNumberInfo.GetMaxValue() ) );
						}

						// Pass 1 shows the gauge full in Upgrade mode, then places the gain label
						// and fills it with the PramB difference.
						if( i == 1 )
						{
							if( eMenuMode == FactoryInfoMenuType.Upgrade )
							{
								// アップグレード前分のTempButtonを強制表示する。
								m_pResourceInfo[0].m_pGuage.InitNumber( pNumberInfo.GetMaxValue(), pNumberInfo.GetMaxValue(), true );
							}
							// アップグレード数値
							float fNumberWidth = m_pResourceInfo[0].m_pGuage.GetNumberPosX();

							// The label sits 4 units past the right edge of the gauge number.
							fNumberWidth += m_pResourceInfo[0].m_pGuage.GetNumberWidth() + 4.0f;

							m_pResourceInfo[0].m_pUpgradeNum.gameObject.transform.localPosition = new Vector3( fNumberWidth, 0, 0 );
							// Gain label text, e.g. PramB 1,000 to 1,500 reads "+ 500".
							m_pResourceInfo[0].m_pUpgradeNum.text = "+ " +
								GlobalVariable.Instance.NumberSpacing( _GetSubValue( i, m_pFacilityLevelItem.GetPramB(),
											m_pFacilityLevelInfo.GetItem(m_iLevel+1).GetPramB() ) );
						}
						
						// オブジェクトから補正値を設定（装飾を追加した状態）
						iLpFacilityDataCount = MapManager.Instance.GetFacilityDataCount();	// 施設管理クラスカウンタ
						// Decoration bonus scan. Every facility on the map is visited, and only
						// the six listed decoration types that currently hold an effect
						// contribute.
						FacilityBaseClass pFacilityData;
						FacilityType eEffectType;
						int iManaPer = 0;	// 補正値分
						int iHitPoint = 0;	// HP加算値分
						
						// Empty slots in the map's facility list are skipped.
						for( int iLoop2 = 0 ; iLoop2 < iLpFacilityDataCount ;iLoop2++ )
						{
							pFacilityData = MapManager.Instance.GetFacilityData( iLoop2 );
							if( pFacilityData == null )
							{
								continue;	// データが取れなかったら抜ける
							}
							eEffectType = pFacilityData.GetFacilityType();
							
							// break leaves the switch for the six listed types; default continues
							// the loop, so every other type is ignored.
							switch( eEffectType )
							{
								case FacilityType.DecoBonfire:		// 小さな焚き火
								case FacilityType.DecoCactus:		// 植物
								case FacilityType.DecoFlowerbed:	// FlowerBed
								case FacilityType.DecoFountain:		// Fountainオブジェクト
								case FacilityType.DecoPlanting:		// PlantingKind
								case FacilityType.DecoWindmill:		// Mill
									break;
									
								default:
									continue;
							}
							if( eEffectType == FacilityType.SpecialDeco_00 ||
								eEffectType == FacilityType.SpecialDeco_01 )
							{
								continue;	// 特別装飾は対象外
							}
							if( !pFacilityData.IsDecoEffect() )
							{
								continue;	// 効果保有していないので抜ける
							}
							
							// 各情報を取り出す
							DecoEffectInfo pDecoEffectInfo = FacilityItemManager.Instance.GetDecoEffectInfo( pFacilityData.GetFacilityType() );	// デコ効果取得
							// The effect row is taken at the decoration's own level and may be
							// null, in which case the decoration adds nothing.
							DecoEffectItem pDecoEffectItem = pDecoEffectInfo.GetLevelItem(pFacilityData.GetLevel());	// 指定レベル情報を取得
							
							// 所持効果分の効果差分取得
							if( pDecoEffectItem != null )
							{
								// Only the first effect type of each decoration's row is
								// considered.
								if( pDecoEffectItem.GetEffectType()[0] == DecoEffectType.ManaProduct )
								{
									// プロパティ（装飾効果）指定施設値の取得
									int bonusManaPer = pBaseClass.getBonusProduction( pDecoEffectItem );
									int iOldProduction = _GetSubValue( i, m_pFacilityLevelInfo.GetItem(m_iLevel).GetPramA()*iProductPer ,
																		  m_pFacilityLevelInfo.GetItem(m_iLevel+1).GetPramA()*iProductPer );
                        			// The bonus percent is applied to this column's production and
                        			// truncated. 10% of 300 adds 30; in column 1 it applies to the
                        			// gain, so 10% of a gain of 60 adds 6.
                        			int iManaPerTemp = (int)((bonusManaPer / (float)100) * (float)iOldProduction);
                        			iManaPer += iManaPerTemp;
								}
								else if( pDecoEffectItem.GetEffectType()[0] == DecoEffectType.HitPoint )
								{
									// プロパティ（装飾効果）指定施設値の取得
									int bonusHitPoint = pBaseClass.getBonusHP( pDecoEffectItem );
                        			// HP bonuses are summed as returned by getBonusHP, with no
                        			// scaling.
                        			iHitPoint += bonusHitPoint;
								}
							}
						}
						// 補正分を設定
						if( iManaPer > 0 )
						{
							// The bonus versions overwrite the plain values written above, but
							// only when the summed bonus is positive.
							m_pResourceInfo[i].m_pProductivity.SetValueWithBonus( i, _GetSubValue( i , m_pFacilityLevelInfo.GetItem(m_iLevel).GetPramA()*iProductPer ,
																							    		m_pFacilityLevelInfo.GetItem(m_iLevel+1).GetPramA()*iProductPer),iManaPer );
						}
						if( iHitPoint > 0 )
						{
							m_pResourceInfo[i].m_pEndurance.SetValueWithBonus( i, _GetSubValue( i , m_pFacilityItem.GetHP(m_iLevel) ,
																									m_pFacilityItem.GetHP(m_iLevel+1) ),iHitPoint);
						}
					}
				}
				
				break;
				
			case FacilityAssetKind.Gold:	// 資金施設
				for( i = 0 ; i < iLoopCount ; i++ )
				{
					// The gold branch mirrors the resource branch with the gold pump, gold tank
					// and GoldProduct effects.
					int iProductPer = 60;	// 生成効率
					UnityEngine.Color iTextGoldCol = new UnityEngine.Color( 255.0f/255.0f,134.0f/255.0f,74.0f/255.0f );

					NumberInfo pNumberInfo = new NumberInfo();	// 初期化

					FacilityType targetType = pBaseClass.GetFacilityType();
					if( m_eMenuType == FactoryInfoMenuType.Normal && i == 1 )
					{
						// 副影数値不要なので抜ける
						m_pGoldInfo[0].m_pUpgradeNum.text = string.Empty;
					}

					else
					{
						// 補正値算出
						if( targetType == FacilityType.GoldPomp )			// Gold Pump
						{
							// マジックポンプ取得
							GoldPompClass curGoldPomp = (GoldPompClass)(pBaseClass);
							// The pump's own stored value and maximum feed the gauge.
							pNumberInfo = curGoldPomp.GetGoldValue();

							// うーんちょっとひどい
							m_pGoldInfo[i].m_pProductivity.SetActive( true );

							if( m_eMenuType == FactoryInfoMenuType.Normal && i == 1 )
							{
								// 履歴画面なので、生成効率非表示
								m_pGoldInfo[i].m_pProductivity.SetActive( false );
							}

							// Max値を算出
							if(curGoldPomp.IsBoost()  )
							{
								iProductPer *= curGoldPomp.GetBoostValue();
								iTextGoldCol = new UnityEngine.Color( 255, 0, 0 );
							}
						}
						else if( targetType == FacilityType.GoldTank )		// Gold Tank
						{
							int iResourceValue;
							FacilityItem      targetItem;		// 対象施設アイテム情報
							FacilityLevelInfo targetItemInfo;	// 対象施設アイテムレベル情報
							FacilityLevelItem targetItemLevel;	// 対象施設アイテムレベル情報
							
							int iInstallNum = MapManager.Instance.GetFacilityDataNum( FacilityType.GoldTank, true ) + 1;

							int iCurrentGold = GlobalVariable.Instance.GetGoldValue().GetValue();
							targetItem = FacilityItemManager.Instance.GetItem( FacilityType.GoldTank );			// 施設情報を取得
							targetItemInfo = FacilityItemManager.Instance.GetLevelInfo( targetItem.GetItemID() );// 指定施設レベル情報を取得
							targetItemLevel = targetItemInfo.GetItem( pBaseClass.GetLevel() );					// 指定施設レベル情報を取得

							if( m_iGoldValue != iCurrentGold )
							{
								// Redistributes only when the global gold differs from the total
								// spread last time.
								iResourceValue = _GetTankValue( FacilityType.GoldTank , iCurrentGold );
							}
							else
							{
								GoldTankClass tankClass = (GoldTankClass)(m_pBaseClass);
								iResourceValue = tankClass.GetResourceValue();
							}

							if( targetItemLevel.GetPramB() < iResourceValue ){ iResourceValue = targetItemLevel.GetPramB(); }
							// The share is capped at this tank level's PramB.
							pNumberInfo = new NumberInfo( iResourceValue, targetItemLevel.GetPramB() );

							m_pGoldInfo[i].m_pProductivity.SetActive( false );
						}

						m_pGoldInfo[i].m_pObject.SetActive(true);
						m_pGoldInfo[i].m_pEndurance.SetValue(i, _GetSubValue( i , m_pFacilityItem.GetHP(m_iLevel) , m_pFacilityItem.GetHP(m_iLevel+1) ) );
						// Uses the same factor and boost as the gauge colour applied below.
						m_pGoldInfo[i].m_pProductivity.SetValue(i, _GetSubValue( i , m_pFacilityLevelInfo.GetItem(m_iLevel).GetPramA()*iProductPer ,
																						    m_pFacilityLevelInfo.GetItem(m_iLevel+1).GetPramA()*iProductPer ) );

						// オブジェクトから補正値を設定（装飾を追加した状態）
						iLpFacilityDataCount = MapManager.Instance.GetFacilityDataCount();	// 施設管理クラスカウンタ
						FacilityBaseClass pFacilityData;
						FacilityType eEffectType;
						int iGoldPer = 0;	// 補正値分
						int iHitPoint = 0;	// HP加算値分
						
						for( int iLoop2 = 0 ; iLoop2 < iLpFacilityDataCount ;iLoop2++ )
						{
							pFacilityData = MapManager.Instance.GetFacilityData( iLoop2 );
							if( pFacilityData == null )
							{
								continue;	// データが取れなかったら抜ける
							}
							eEffectType = pFacilityData.GetFacilityType();
							
							switch( eEffectType )
							{
								case FacilityType.DecoBonfire:		// 小さな焚き火
								case FacilityType.DecoCactus:		// 植物
								case FacilityType.DecoFlowerbed:	// FlowerBed
								case FacilityType.DecoFountain:		// Fountainオブジェクト
								case FacilityType.DecoPlanting:		// PlantingKind
								case FacilityType.DecoWindmill:		// Mill
									break;
									
								default:
									continue;
							}
							if( eEffectType == FacilityType.SpecialDeco_00 ||
								eEffectType == FacilityType.SpecialDeco_01 )
							{
								continue;	// 特別装飾は対象外
							}
							if( !pFacilityData.IsDecoEffect() )
							{
								continue;	// 効果保有していないので抜ける
							}
							
							// 各情報を取り出す
							DecoEffectInfo pDecoEffectInfo = FacilityItemManager.Instance.GetDecoEffectInfo( pFacilityData.GetFacilityType() );	// デコ効果取得
							DecoEffectItem pDecoEffectItem = pDecoEffectInfo.GetLevelItem(pFacilityData.GetLevel());	// 指定レベル情報を取得
							
							// 所持効果分の効果差分取得
							if( pDecoEffectItem != null )
							{
								if( pDecoEffectItem.GetEffectType()[0] == DecoEffectType.GoldProduct )
								{
									// プロパティ（装飾効果）指定施設値の取得
									int bonusGoldPer = pBaseClass.getBonusProduction( pDecoEffectItem );
									int iOldProduction = _GetSubValue( i, m_pFacilityLevelInfo.GetItem(m_iLevel).GetPramA()*iProductPer ,
																		  m_pFacilityLevelInfo.GetItem(m_iLevel+1).GetPramA()*iProductPer );
                        			// The percent bonus is applied to this column's production and
                        			// truncated, e.g. 20% of 300 adds 60.
                        			int iGoldPerTemp = (int)((bonusGoldPer / (float)100) * (float)iOldProduction);
                        			iGoldPer += iGoldPerTemp;
								}
								else if( pDecoEffectItem.GetEffectType()[0] == DecoEffectType.HitPoint )
								{
									// プロパティ（装飾効果）指定施設値の取得
									int bonusHitPoint = pBaseClass.getBonusHP( pDecoEffectItem );
                        			iHitPoint += bonusHitPoint;
								}
							}
						}
						// 補正分を設定
						if( iGoldPer > 0 )
						{
							m_pGoldInfo[i].m_pProductivity.SetValueWithBonus( i, _GetSubValue( i , m_pFacilityLevelInfo.GetItem(m_iLevel).GetPramA()*iProductPer ,
																							    		m_pFacilityLevelInfo.GetItem(m_iLevel+1).GetPramA()*iProductPer),iGoldPer );
						}
						if( iHitPoint > 0 )
						{
							m_pGoldInfo[i].m_pEndurance.SetValueWithBonus( i, _GetSubValue( i , m_pFacilityItem.GetHP(m_iLevel) ,
																									m_pFacilityItem.GetHP(m_iLevel+1) ),iHitPoint);
						}
						// The colour is applied after any bonus value, so boosted numbers keep the
						// boost colour.
						m_pGoldInfo[i].m_pProductivity.SetColor(iTextGoldCol);
						// 着せ替え共通処理
						// 訂正値画面に実質数値を反映
						m_pGoldInfo[0].m_pGuage.InitNumber( pNumberInfo.GetValue(), pNumberInfo.GetMaxValue(), true );
						// 通常時は数値データも表示
						if( m_eMenuType == FactoryInfoMenuType.Normal )
						{
							// Normal mode shows the stored value and maximum as text.
							m_pGoldInfo[0].m_pGuage.UpdateSliderText(
								GlobalVariable.Instance.NumberSpacing( pNumberInfo.GetValue() ) + " / " +
								GlobalVariable.Instance.NumberSpacing( pNumberInfo.GetMaxValue() ) );
							
						}
						if( i == 1 )
						{
							// Pass 1 shows the gauge full in Upgrade mode before placing the gain
							// label.
							if( eMenuMode == FactoryInfoMenuType.Upgrade )
							{
								// アップグレード前分のTempButtonを強制表示する。
								m_pGoldInfo[0].m_pGuage.InitNumber( pNumberInfo.GetMaxValue(), pNumberInfo.GetMaxValue(), true );
							}
							// アップグレード数値
							float fNumberWidth = m_pGoldInfo[0].m_pGuage.GetNumberPosX();
							fNumberWidth += m_pGoldInfo[0].m_pGuage.GetNumberWidth() + 4.0f;
							m_pGoldInfo[0].m_pUpgradeNum.gameObject.transform.localPosition = new Vector3( fNumberWidth, 0, 0 );
							m_pGoldInfo[0].m_pUpgradeNum.text = "+ "  +
								GlobalVariable.Instance.NumberSpacing( _GetSubValue( i , m_pFacilityLevelItem.GetPramB(),
											m_pFacilityLevelInfo.GetItem(m_iLevel+1).GetPramB() ) );
						}
					}
				}
				
				break;
				
			case FacilityAssetKind.Attack:	// 攻撃系施設
				for( i = 0 ; i < iLoopCount ; i++ )
				{
					// Attack power is shown in both columns. Range, speed and target show only in
					// column 0, because the flag turns false for pass 1.
					bool bAttackFlag = true;
					
					if( m_eMenuType == FactoryInfoMenuType.Normal && i == 1 )
					{
						continue;
					}
					
					MessageManager pMesMana = MessageManager.Instance;
					// GetParam5 is looked up as a message key, and the message becomes the range
					// text.
					Msg eMessID = pMesMana.GetTextID( m_pFacilityItem.GetParam5() );		// param5にメッセージ情報が埋め込まれてるかも

					// Turns GetParam2 into a count per minute. A value of 45 gives 45/30 = 1.5,
					// then 60/1.5 = 40, shown as "40/m".
					int iAttackSpeed = (int)((60 / (m_pFacilityItem.GetParam2()/30.0f) ) );
					
					m_pAttackInfo[i].m_pObject.SetActive(true);
					m_pAttackInfo[i].m_pEndurance.SetValue(i, _GetSubValue( i , m_pFacilityItem.GetHP(m_iLevel) , m_pFacilityItem.GetHP(m_iLevel+1) ) );
					m_pAttackInfo[i].m_pAttackPower.SetValue(i, _GetSubValue( i , m_pFacilityItem.GetAttackPoint(m_iLevel) , m_pFacilityItem.GetAttackPoint(m_iLevel+1) ) );
					m_pAttackInfo[i].m_pAttackRange.SetValue(i, pMesMana.GetText( eMessID ) );
					m_pAttackInfo[i].m_pAttackSpeed.SetValue(i, iAttackSpeed.ToString() + "/m" );		// 表示単位は[回/Min] N/m
					// Every attack facility shows the same "none" priority text.
					m_pAttackInfo[i].m_pAttackTarget.SetValue(i, pMesMana.GetText( Msg.ADV_ATTACK_PRIORITY_NONE ) );	// 今は何もなし

					// Power stays visible in both columns.
					m_pAttackInfo[i].m_pAttackPower.SetActive(bAttackFlag);

					if( i == 1 )
					{
						bAttackFlag = false;
					}
					// False only in pass 1, matching the rows Awake hid in the Upgrade column.
					m_pAttackInfo[i].m_pAttackRange.SetActive(bAttackFlag);
					m_pAttackInfo[i].m_pAttackSpeed.SetActive(bAttackFlag);
					m_pAttackInfo[i].m_pAttackTarget.SetActive(bAttackFlag);

					// オブジェクトから補正値を設定（装飾を追加した状態）
					iLpFacilityDataCount = MapManager.Instance.GetFacilityDataCount();	// 施設管理クラスカウンタ
					// Same decoration scan as above, collecting AttackPoint and HitPoint effects.
					FacilityBaseClass pFacilityData;
					FacilityType eEffectType;
					int iAttackPer = 0;	// 補正値分
					int iHitPoint = 0;	// HP加算値分

					for( int iLoop2 = 0 ; iLoop2 < iLpFacilityDataCount ;iLoop2++ )
					{
						pFacilityData = MapManager.Instance.GetFacilityData( iLoop2 );
						if( pFacilityData == null )
						{
							continue;	// データが取れなかったら抜ける
						}
						eEffectType = pFacilityData.GetFacilityType();

						switch( eEffectType )
						{
							case FacilityType.DecoBonfire:		// 小さな焚き火
							case FacilityType.DecoCactus:		// 植物
							case FacilityType.DecoFlowerbed:	// FlowerBed
							case FacilityType.DecoFountain:		// Fountainオブジェクト
							case FacilityType.DecoPlanting:		// PlantingKind
							case FacilityType.DecoWindmill:		// Mill
								break;

							default:
								continue;
						}
						if( eEffectType == FacilityType.SpecialDeco_00 ||
							eEffectType == FacilityType.SpecialDeco_01 )
						{
							continue;	// 特別装飾は対象外
						}
						if( !pFacilityData.IsDecoEffect() )
						{
							continue;	// 効果保有していないので抜ける
						}

						// 各情報を取り出す
						DecoEffectInfo pDecoEffectInfo = FacilityItemManager.Instance.GetDecoEffectInfo( pFacilityData.GetFacilityType() );	// デコ効果取得
						DecoEffectItem pDecoEffectItem = pDecoEffectInfo.GetLevelItem(pFacilityData.GetLevel());	// 指定レベル情報を取得
						
						// 所持効果分の効果差分取得
						if( pDecoEffectItem != null )
						{
							if( pDecoEffectItem.GetEffectType()[0] == DecoEffectType.AttackPoint )
							{
								// プロパティ（装飾効果）指定施設値の取得
								int bonusAttackPer = pBaseClass.getBonusAttack( pDecoEffectItem );
								int iOldAttack = _GetSubValue( i, m_pFacilityItem.GetAttackPoint(m_iLevel) , m_pFacilityItem.GetAttackPoint(m_iLevel+1) )  ;
                        		// The attack bonus is a truncated percentage of this column's
                        		// attack value. 15% of 80 adds 12.
                        		int iAttackPerTemp = (int)((bonusAttackPer / (float)100) * (float)iOldAttack);
                        		iAttackPer += iAttackPerTemp;
							}
							else if( pDecoEffectItem.GetEffectType()[0] == DecoEffectType.HitPoint )
							{
								// プロパティ（装飾効果）指定施設値の取得
								int bonusHitPoint = pBaseClass.getBonusHP( pDecoEffectItem );
                        		iHitPoint += bonusHitPoint;
							}
						}
					}
					// 補正分を設定
					if( iAttackPer > 0 )
					{
						// The bonus value overwrites the plain attack value only when it is
						// positive.
						m_pAttackInfo[i].m_pAttackPower.SetValueWithBonus( i, _GetSubValue( i , m_pFacilityItem.GetAttackPoint(m_iLevel),
																								m_pFacilityItem.GetAttackPoint(m_iLevel+1)  ),iAttackPer);
					}
					if( iHitPoint > 0 )
					{
						m_pAttackInfo[i].m_pEndurance.SetValueWithBonus( i, _GetSubValue( i , m_pFacilityItem.GetHP(m_iLevel) ,
																								m_pFacilityItem.GetHP(m_iLevel+1) ),iHitPoint);
					}
				}
				
				break;
				
			case FacilityAssetKind.Trap:	// 罠系
				for( i = 0 ; i < iLoopCount ; i++ )
				{
					if( m_eMenuType == FactoryInfoMenuType.Normal && i == 1 )
					{
						continue;
					}
					
					MessageManager pMesMana = MessageManager.Instance;
					Msg eMessID = pMesMana.GetTextID( m_pFacilityItem.GetParam5() );		// param5にメッセージ情報が埋め込まれてるかも
					// Both columns receive the same current-level attack text; traps show no
					// next-level difference.
					string iAttackPoint = m_pFacilityItem.GetAttackPoint(m_iLevel).ToString();

					// 爆弾はHpベース
					if( m_pBaseClass.GetFacilityType() == FacilityType.TrapBom )
					{
						// TrapBom shows its value as a share of max HP. A value of 30 reads "MAX
						// HP30%".
						iAttackPoint = "MAX HP" + m_pFacilityItem.GetAttackPoint(m_iLevel).ToString() + "%";
					}

					m_pTrapInfo[i].m_pObject.SetActive(true);
					// Range text comes from the GetParam5 message key, as for attack facilities.
					m_pTrapInfo[i].m_pAttackPower.SetValue(i, iAttackPoint  );
					m_pTrapInfo[i].m_pAttackRange.SetValue(i, pMesMana.GetText( eMessID ) );
				}
				
				break;
				
			case FacilityAssetKind.Facility:	// インフラ系
				for( i = 0 ; i < iLoopCount ; i++ )
				{
					int iAttackSpeed;
					if( m_eMenuType == FactoryInfoMenuType.Normal && i == 1 )
					{
						continue;
					}
					
					MessageManager pMesMana = MessageManager.Instance;
					Msg eMessID = pMesMana.GetTextID( m_pFacilityItem.GetParam5() );		// param5にメッセージ情報が埋め込まれてるかも
					iAttackSpeed = (int)(pBaseClass.GetAttackSpeed()*30);	// [N/Flame] -> [N/s]

					m_pFacilityInfo[i].m_pObject.SetActive(true);
					m_pFacilityInfo[i].m_pEndurance.SetValue(i, _GetSubValue( i , m_pFacilityItem.GetHP(m_iLevel) , m_pFacilityItem.GetHP(m_iLevel+1) ) );
					// Only the HP row is filled for this kind, and the decoration scan below adds
					// HP bonuses only.
					if( i == 0 )
					{
						string sTitle = m_pMessageManager.GetText( Msg.ADV_HP );
						// The column-0 title is reset to HP because the Obstacle/Other branch
						// rewrites this same label with the HP bonus text.
						m_pFacilityInfo[0].m_pEndurance.transform.FindChild("Title").GetComponent<UILabel>().text = sTitle;
					}

					// オブジェクトから補正値を設定（装飾を追加した状態）
					iLpFacilityDataCount = MapManager.Instance.GetFacilityDataCount();	// 施設管理クラスカウンタ
					FacilityBaseClass pFacilityData;
					FacilityType eEffectType;
					int iHitPoint = 0;	// HP加算値分
					
					for( int iLoop2 = 0 ; iLoop2 < iLpFacilityDataCount ;iLoop2++ )
					{
						pFacilityData = MapManager.Instance.GetFacilityData( iLoop2 );
						if( pFacilityData == null )
						{
							continue;	// データが取れなかったら抜ける
						}
						eEffectType = pFacilityData.GetFacilityType();
						
						switch( eEffectType )
						{
							case FacilityType.DecoBonfire:		// 小さな焚き火
							case FacilityType.DecoCactus:		// 植物
							case FacilityType.DecoFlowerbed:	// FlowerBed
							case FacilityType.DecoFountain:		// Fountainオブジェクト
							case FacilityType.DecoPlanting:		// PlantingKind
							case FacilityType.DecoWindmill:		// Mill
								break;

							default:
								continue;
						}
						if( eEffectType == FacilityType.SpecialDeco_00 ||
							eEffectType == FacilityType.SpecialDeco_01 )
						{
							continue;	// 特別装飾は対象外
						}
						if( !pFacilityData.IsDecoEffect() )
						{
							continue;	// 効果保有していないので抜ける
						}
						
						// 各情報を取り出す
						DecoEffectInfo pDecoEffectInfo = FacilityItemManager.Instance.GetDecoEffectInfo( pFacilityData.GetFacilityType() );	// デコ効果取得
						DecoEffectItem pDecoEffectItem = pDecoEffectInfo.GetLevelItem(pFacilityData.GetLevel());	// 指定レベル情報を取得
						
						// 所持効果分の効果差分取得
						if( pDecoEffectItem != null )
						{
							if( pDecoEffectItem.GetEffectType()[0] == DecoEffectType.HitPoint )
							{
								// プロパティ（装飾効果）指定施設値の取得
								int bonusHitPoint = pBaseClass.getBonusHP( pDecoEffectItem );
                        		iHitPoint += bonusHitPoint;
							}
						}
					}
					if( iHitPoint > 0 )
					{
						m_pFacilityInfo[i].m_pEndurance.SetValueWithBonus( i, _GetSubValue( i , m_pFacilityItem.GetHP(m_iLevel) ,
																								m_pFacilityItem.GetHP(m_iLevel+1) ),iHitPoint);
					}
				}
				
				break;
			case FacilityAssetKind.Product:	// 生産施設
				// 距離
				m_pProdactInfo[0].m_pInfoObj.transform.FindChild("Image").gameObject.SetActive( false );
				m_pProdactInfo[0].m_pInfoObj.transform.FindChild("Label").gameObject.SetActive( true );

				for( i = 0 ; i < iLoopCount ; i++ )
				{
					bool bCapacityFlag = true;
					// Normal mode skips pass 1. Other modes hide the column-0 information block
					// before pass 1 fills the Upgrade column.
					if( i == 1 )
					{
						if( m_eMenuType == FactoryInfoMenuType.Normal )
						{
							continue;
						}
						m_pProdactInfo[0].m_pInfoObj.SetActive(false);
					}

					m_pProdactInfo[i].m_pObject.SetActive(true);
					m_pProdactInfo[i].m_pInfoObj.SetActive(true);
					m_pProdactInfo[i].m_pEndurance.SetValue(i, _GetSubValue( i , m_pFacilityItem.GetHP(m_iLevel) , m_pFacilityItem.GetHP(m_iLevel+1) ) );
					// HP stays visible because the flag is still true at this point. Training only
					// hides the capacity row, set just below.
					m_pProdactInfo[i].m_pEndurance.SetActive(bCapacityFlag);
					if( m_eFacilityType == FacilityType.Training )
					{
						// The Training facility hides its capacity row.
						bCapacityFlag = false;
					}
					// Capacity comes from PramA. Levels with 20 and 25 show 20 in column 0 and 5
					// in column 1.
					m_pProdactInfo[i].m_pCapacity.SetValue(i, _GetSubValue( i , m_pFacilityLevelInfo.GetItem(m_iLevel).GetPramA() ,
																						m_pFacilityLevelInfo.GetItem(m_iLevel+1).GetPramA() ) );
					m_pProdactInfo[i].m_pCapacity.SetActive(bCapacityFlag);
					// オブジェクトから補正値を設定（装飾を追加した状態）
					iLpFacilityDataCount = MapManager.Instance.GetFacilityDataCount();	// 施設管理クラスカウンタ
					FacilityBaseClass pFacilityData;
					FacilityType eEffectType;
					int iHitPoint = 0;	// HP加算値分
					
					for( int iLoop2 = 0 ; iLoop2 < iLpFacilityDataCount ;iLoop2++ )
					{
						pFacilityData = MapManager.Instance.GetFacilityData( iLoop2 );
						if( pFacilityData == null )
						{
							continue;	// データが取れなかったら抜ける
						}
						eEffectType = pFacilityData.GetFacilityType();
						
						switch( eEffectType )
						{
							case FacilityType.DecoBonfire:		// 小さな焚き火
							case FacilityType.DecoCactus:		// 植物
							case FacilityType.DecoFlowerbed:	// FlowerBed
							case FacilityType.DecoFountain:		// Fountainオブジェクト
							case FacilityType.DecoPlanting:		// PlantingKind
							case FacilityType.DecoWindmill:		// Mill
								break;

							default:
								continue;
						}
						if( eEffectType == FacilityType.SpecialDeco_00 ||
							eEffectType == FacilityType.SpecialDeco_01 )
						{
							continue;	// 特別装飾は対象外
						}
						if( !pFacilityData.IsDecoEffect() )
						{
							continue;	// 効果保有していないので抜ける
						}
						
						// 各情報を取り出す
						DecoEffectInfo pDecoEffectInfo = FacilityItemManager.Instance.GetDecoEffectInfo( pFacilityData.GetFacilityType() );	// デコ効果取得
						DecoEffectItem pDecoEffectItem = pDecoEffectInfo.GetLevelItem(pFacilityData.GetLevel());	// 指定レベル情報を取得
						// 所持効果分の効果差分取得
						if( pDecoEffectItem != null )
						{
							if( pDecoEffectItem.GetEffectType()[0] == DecoEffectType.HitPoint )
							{
								// プロパティ（装飾効果）指定施設値の取得
								int bonusHitPoint = pBaseClass.getBonusHP( pDecoEffectItem );
                        		iHitPoint += bonusHitPoint;
							}
						}
					}
					if( iHitPoint > 0 )
					{
						m_pProdactInfo[i].m_pEndurance.SetValueWithBonus( i, _GetSubValue( i , m_pFacilityItem.GetHP(m_iLevel) ,
																								m_pFacilityItem.GetHP(m_iLevel+1) ),iHitPoint);
					}

				}
				// Both information blocks end hidden, whatever the loop enabled.
				m_pProdactInfo[0].m_pInfoObj.SetActive(false);
				m_pProdactInfo[1].m_pInfoObj.SetActive(false);
				break;
				
			case FacilityAssetKind.Decoration:	// 装飾施設
				// Decorations have three layouts: monument, special decoration, and plain
				// decoration with percentage effects.
				if( m_pBaseClass.IsMonumentObject() )
				{
					// モニュメントであれば、
					MonumentClass pMonument = (MonumentClass)(pBaseClass);
					// Monument effect, duration and range all come from the monument's own info.
					MonumentInfo pMonumentInfo = MonumentManager.Instance.GetMonumentInfo( pMonument.GetMonumentType() );

					for( i = 0 ; i < iLoopCount ; i++ )
					{
						if( m_eMenuType == FactoryInfoMenuType.Normal && i == 1 )
						{
							continue;
						}
						
						m_pDecoInfo[i].m_pObject.SetActive(true);
						m_pDecoInfo[i].m_pEndurance.SetValue(i, _GetSubValue( i , m_pFacilityItem.GetHP(m_iLevel) , m_pFacilityItem.GetHP(m_iLevel+1) ) );
						m_pDecoInfo[i].m_pEffect00.SetActive(true);
						// Effect00 shows the monument effect and Effect01 its duration through
						// GetTimeStr.
						m_pDecoInfo[i].m_pEffect00.SetValue(i, pMonumentInfo.GetEffect() );
						m_pDecoInfo[i].m_pEffect00.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText( Msg.ADV_MAGIC_EFFECT );
						m_pDecoInfo[i].m_pEffect01.SetActive(true);
						// Duration is formatted by GetTimeStr with the same flags used for the
						// upgrade time.
						m_pDecoInfo[i].m_pEffect01.SetValue(i, GlobalVariable.Instance.GetTimeStr( pMonumentInfo.GetTime(),true,false,false,false ));
						m_pDecoInfo[i].m_pEffect01.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText( Msg.ADV_DURATION_TIME );
						// Range is written into Effect02 but the row stays hidden.
						m_pDecoInfo[i].m_pEffect02.SetActive(false);
						m_pDecoInfo[i].m_pEffect02.SetValue(i, pMonumentInfo.GetRange() );
						m_pDecoInfo[i].m_pEffect02.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText( Msg.ADV_RANGE );
						// オブジェクトから補正値を設定（装飾を追加した状態）
						iLpFacilityDataCount = MapManager.Instance.GetFacilityDataCount();	// 施設管理クラスカウンタ
						FacilityBaseClass pFacilityData;
						FacilityType eEffectType;
						int iHitPoint = 0;	// HP加算値分
						
						for( int iLoop2 = 0 ; iLoop2 < iLpFacilityDataCount ;iLoop2++ )
						{
							pFacilityData = MapManager.Instance.GetFacilityData( iLoop2 );
							if( pFacilityData == null )
							{
								continue;	// データが取れなかったら抜ける
							}
							eEffectType = pFacilityData.GetFacilityType();
							
							switch( eEffectType )
							{
								case FacilityType.DecoBonfire:		// 小さな焚き火
								case FacilityType.DecoCactus:		// 植物
								case FacilityType.DecoFlowerbed:	// FlowerBed
								case FacilityType.DecoFountain:		// Fountainオブジェクト
								case FacilityType.DecoPlanting:		// PlantingKind
								case FacilityType.DecoWindmill:		// Mill
									break;

								default:
									continue;
							}
							if( eEffectType == FacilityType.SpecialDeco_00 ||
								eEffectType == FacilityType.SpecialDeco_01 )
							{
								continue;	// 特別装飾は対象外
							}
							if( !pFacilityData.IsDecoEffect() )
							{
								continue;	// 効果保有していないので抜ける
							}
							
							// 各情報を取り出す
							DecoEffectInfo pDecoEffectInfo = FacilityItemManager.Instance.GetDecoEffectInfo( pFacilityData.GetFacilityType() );	// デコ効果取得
							DecoEffectItem pDecoEffectItem = pDecoEffectInfo.GetLevelItem(pFacilityData.GetLevel());	// 指定レベル情報を取得
							
							// 所持効果分の効果差分取得
							if( pDecoEffectItem != null )
							{
								if( pDecoEffectItem.GetEffectType()[0] == DecoEffectType.HitPoint )
								{
									// プロパティ（装飾効果）指定施設値の取得
									int bonusHitPoint = pBaseClass.getBonusHP( pDecoEffectItem );
                        			iHitPoint += bonusHitPoint;
								}
							}
						}
						if( iHitPoint > 0 )
						{
							m_pDecoInfo[i].m_pEndurance.SetValueWithBonus( i, _GetSubValue( i , m_pFacilityItem.GetHP(m_iLevel) ,
																									m_pFacilityItem.GetHP(m_iLevel+1) ),iHitPoint);
						}
					}
				}
				else if( m_pBaseClass.IsSpDecoObject() )
				{
					// 特別施設であれば、
					SpecialDecoInfo pSpDecoInfo = SpecialDecoManager.Instance.GetSpDecoInfo( m_pBaseClass.GetFacilityType() );

					for( i = 0 ; i < iLoopCount ; i++ )
					{
						if( m_eMenuType == FactoryInfoMenuType.Normal && i == 1 )
						{
							continue;
						}
						
						m_pDecoInfo[i].m_pObject.SetActive(true);
						m_pDecoInfo[i].m_pEndurance.SetValue(i, _GetSubValue( i , m_pFacilityItem.GetHP(m_iLevel) , m_pFacilityItem.GetHP(m_iLevel+1) ) );
						m_pDecoInfo[i].m_pEffect00.SetActive(true);
						// Special decorations show their effect in Effect00. Effect01 shows a
						// fixed message under the same magic-effect title.
						m_pDecoInfo[i].m_pEffect00.SetValue(i, pSpDecoInfo.GetEffect() );
						m_pDecoInfo[i].m_pEffect00.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText( Msg.ADV_MAGIC_EFFECT );
						m_pDecoInfo[i].m_pEffect01.SetActive(true);
						// Effect01 text is a single message shared by all special decorations.
						m_pDecoInfo[i].m_pEffect01.SetValue(i, m_pMessageManager.GetText( Msg.FCT_SP_DECO_EFFECT ) );
						m_pDecoInfo[i].m_pEffect01.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText( Msg.ADV_MAGIC_EFFECT );
						m_pDecoInfo[i].m_pEffect02.SetActive(false);
						m_pDecoInfo[i].m_pEffect02.SetValue(i, pSpDecoInfo.GetRange() );
						m_pDecoInfo[i].m_pEffect02.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText( Msg.ADV_RANGE );
						// オブジェクトから補正値を設定（装飾を追加した状態）
						iLpFacilityDataCount = MapManager.Instance.GetFacilityDataCount();	// 施設管理クラスカウンタ
						FacilityBaseClass pFacilityData;
						FacilityType eEffectType;
						int iHitPoint = 0;	// HP加算値分
						
						for( int iLoop2 = 0 ; iLoop2 < iLpFacilityDataCount ;iLoop2++ )
						{
							pFacilityData = MapManager.Instance.GetFacilityData( iLoop2 );
							if( pFacilityData == null )
							{
								continue;	// データが取れなかったら抜ける
							}
							eEffectType = pFacilityData.GetFacilityType();
							
							switch( eEffectType )
							{
								case FacilityType.DecoBonfire:		// 小さな焚き火
								case FacilityType.DecoCactus:		// 植物
								case FacilityType.DecoFlowerbed:	// FlowerBed
								case FacilityType.DecoFountain:		// Fountainオブジェクト
								case FacilityType.DecoPlanting:		// PlantingKind
								case FacilityType.DecoWindmill:		// Mill
									break;

								default:
									continue;
							}
							if( eEffectType == FacilityType.SpecialDeco_00 ||
								eEffectType == FacilityType.SpecialDeco_01 )
							{
								continue;	// 特別装飾は対象外
							}
							if( !pFacilityData.IsDecoEffect() )
							{
								continue;	// 効果保有していないので抜ける
							}
							
							// 各情報を取り出す
							DecoEffectInfo pDecoEffectInfo = FacilityItemManager.Instance.GetDecoEffectInfo( pFacilityData.GetFacilityType() );	// デコ効果取得
							DecoEffectItem pDecoEffectItem = pDecoEffectInfo.GetLevelItem(pFacilityData.GetLevel());	// 指定レベル情報を取得
							
							// 所持効果分の効果差分取得
							if( pDecoEffectItem != null )
							{
								if( pDecoEffectItem.GetEffectType()[0] == DecoEffectType.HitPoint )
								{
									// プロパティ（装飾効果）指定施設値の取得
									int bonusHitPoint = pBaseClass.getBonusHP( pDecoEffectItem );
                        			iHitPoint += bonusHitPoint;
								}
							}
						}
						if( iHitPoint > 0 )
						{
							m_pDecoInfo[i].m_pEndurance.SetValueWithBonus( i, _GetSubValue( i , m_pFacilityItem.GetHP(m_iLevel) ,
																									m_pFacilityItem.GetHP(m_iLevel+1) ),iHitPoint);
						}
					}
				}
				else
				{
					// 通常
					DecoEffectInfo pDecoEffect = FacilityItemManager.Instance.GetDecoEffectInfo(m_pBaseClass.GetFacilityType());	// デコ効果取得
					// Effect rows are read at the current level only, so both columns list the
					// same percentages.
					DecoEffectItem pDecoEffectItem = pDecoEffect.GetLevelItem( m_pBaseClass.GetLevel() );
					DecoEffectType eEffectType;
					GameObject pTempObj;
					UILabel noteLabel;
					string kindMateria = string.Empty;

					for( i = 0 ; i < iLoopCount ; i++ )
					{
						if( m_eMenuType == FactoryInfoMenuType.Normal && i == 1 )
						{
							continue;
						}
						
						m_pDecoInfo[i].m_pObject.SetActive(true);
						m_pDecoInfo[i].m_pEndurance.SetValue(i, _GetSubValue( i , m_pFacilityItem.GetHP(m_iLevel) , m_pFacilityItem.GetHP(m_iLevel+1) ) );

						// Effect slot iLp2 maps to child Effect00, Effect01 and so on. Each slot
						// is hidden first and shown again only when its type is not None.
						for( int iLp2 = 0 ; iLp2 < pDecoEffectItem.GetEffectType().Length ; iLp2++ )
						{
							eEffectType = pDecoEffectItem.GetEffectType()[iLp2];
							// The lookup goes by name, so there must be one EffectNN child for
							// every entry of the effect type array.
							pTempObj = m_pDecoInfo[i].m_pObject.transform.FindChild("Effect" + iLp2.ToString("d2")).gameObject;
							pTempObj.SetActive( false );
							if( eEffectType == DecoEffectType.None )
							{
								continue;
							}

							// The title text depends on the effect type. A type matching none of
							// these four keeps the text from the previous slot.
							if( eEffectType == DecoEffectType.HitPoint )
							{
								kindMateria = m_pMessageManager.GetText( Msg.FCT_DECO_HP_UP_LABEL );
							}
							else if( eEffectType == DecoEffectType.AttackPoint )
							{
								kindMateria = m_pMessageManager.GetText( Msg.FCT_DECO_ATTACK_UP_LABEL );
							}
							else if( eEffectType == DecoEffectType.ManaProduct )
							{
								kindMateria = m_pMessageManager.GetText( Msg.FCT_DECO_MANA_UP_LABEL );
							}
							else if( eEffectType == DecoEffectType.GoldProduct )
							{
								kindMateria = m_pMessageManager.GetText( Msg.FCT_DECO_GOLD_UP_LABEL );
							}
							
							pTempObj.SetActive( true );
							noteLabel = pTempObj.transform.FindChild("Title").GetComponent<UILabel>();
							noteLabel.text = kindMateria;
							noteLabel = pTempObj.transform.FindChild("Num").GetComponent<UILabel>();
							// Values are shown as percentages, e.g. 15 becomes "+15%".
							noteLabel.text = "+" + pDecoEffectItem.GetValue()[iLp2].ToString() + "%";
						}
						// Effect02 is hidden after the loop, even if the loop had shown it.
						m_pDecoInfo[i].m_pEffect02.SetActive(false);

						// オブジェクトから補正値を設定（装飾を追加した状態）
						iLpFacilityDataCount = MapManager.Instance.GetFacilityDataCount();	// 施設管理クラスカウンタ
						FacilityBaseClass pFacilityData;
						FacilityType eEffectType2;
						int iHitPoint = 0;	// HP加算値分
						
						for( int iLoop2 = 0 ; iLoop2 < iLpFacilityDataCount ;iLoop2++ )
						{
							pFacilityData = MapManager.Instance.GetFacilityData( iLoop2 );
							if( pFacilityData == null )
							{
								continue;	// データが取れなかったら抜ける
							}
							eEffectType2 = pFacilityData.GetFacilityType();
							
							switch( eEffectType2 )
							{
								case FacilityType.DecoBonfire:		// 小さな焚き火
								case FacilityType.DecoCactus:		// 植物
								case FacilityType.DecoFlowerbed:	// FlowerBed
								case FacilityType.DecoFountain:		// Fountainオブジェクト
								case FacilityType.DecoPlanting:		// PlantingKind
								case FacilityType.DecoWindmill:		// Mill
									break;

								default:
									continue;
							}
							if( eEffectType2 == FacilityType.SpecialDeco_00 ||
								eEffectType2 == FacilityType.SpecialDeco_01 )
							{
								continue;	// 特別装飾は対象外
							}
							if( !pFacilityData.IsDecoEffect() )
							{
								continue;	// 効果保有していないので抜ける
							}
							
							// 各情報を取り出す
							DecoEffectInfo pDecoEffectInfo = FacilityItemManager.Instance.GetDecoEffectInfo( pFacilityData.GetFacilityType() );	// デコ効果取得
							DecoEffectItem pDecoEffectItem2 = pDecoEffectInfo.GetLevelItem(pFacilityData.GetLevel());	// 指定レベル情報を取得
							
							// 所持効果分の効果差分取得
							if( pDecoEffectItem2 != null )
							{
								if( pDecoEffectItem2.GetEffectType()[0] == DecoEffectType.HitPoint )
								{
									// プロパティ（装飾効果）指定施設値の取得
									int bonusHitPoint = pBaseClass.getBonusHP( pDecoEffectItem2 );
                        			iHitPoint += bonusHitPoint;
								}
							}
						}
						if( iHitPoint > 0 )
						{
							m_pDecoInfo[i].m_pEndurance.SetValueWithBonus( i, _GetSubValue( i , m_pFacilityItem.GetHP(m_iLevel) ,
																									m_pFacilityItem.GetHP(m_iLevel+1) ),iHitPoint);
						}
					}
				}
				break;
			case FacilityAssetKind.Obstacle:
			case FacilityAssetKind.Other:
				// Obstacle and Other hide the stat panels, except that block types show the HP
				// panel in their place.
				for( i = 0 ; i < iLoopCount ; i++ )
				{
					// 現状何も出さないように全部Offる
					m_pAttackInfo[i].m_pObject.SetActive(false);
					// m_pDecoInfo is not listed here; it stays hidden from the reset before the
					// switch.
					m_pGoldInfo[i].m_pObject.SetActive(false);
					m_pHomeInfo[i].m_pObject.SetActive(false);
					m_pProdactInfo[i].m_pObject.SetActive(false);
					m_pResourceInfo[i].m_pObject.SetActive(false);
					m_pTrapInfo[i].m_pObject.SetActive(false);
					
					// ブロックのみの判定にするために該当施設のみ回す
					if( !MapManager.Instance.IsBlockType( m_eFacilityType ) )
					{
						// Non-block obstacles show nothing.
						m_pFacilityInfo[i].m_pObject.SetActive(false);
					}
					else
					{
						if( m_eMenuType == FactoryInfoMenuType.Normal && i == 1 )
						{
							continue;
						}

						m_pFacilityInfo[i].m_pObject.SetActive(true);
						// For blocks the HP row shows the block's HP, which the correction window
						// counts as a bonus for facilities standing on it.
						m_pFacilityInfo[i].m_pEndurance.SetValue(i, _GetSubValue( i , m_pFacilityItem.GetHP(m_iLevel) , m_pFacilityItem.GetHP(m_iLevel+1) ) );
					
						if( i == 0 )
						{
							// アップグレード時の表記ではなく、「IFO_HP_BONUS」で出す。
							string sTitle = m_pMessageManager.GetText( Msg.ADV_HP_BONUS );
							m_pFacilityInfo[0].m_pEndurance.transform.FindChild("Title").GetComponent<UILabel>().text = sTitle;
							// This label is shared with the Facility kind, which resets its text
							// later but not this font size.
							m_pFacilityInfo[0].m_pEndurance.transform.FindChild("Title").GetComponent<UILabel>().fontSize = 24;
						}
					}
				}
			
				break;		// 該当なし
		}
		
		// A reused menu starts with no pending close, upgrade, cancel or crystal result. After the
		// early return this line is never reached.
		AllFlagOff();
		
		return;
	}
	
	//==========================================================================
	// 機　能:フラグ初期化
	// 返り値:なし
	public void AllFlagOff()
	{
		// Clears the seven interaction flags. m_bUpgradeDisBtn, the cost arrays and the build time
		// are left as they were.
		m_bClose			= false;
		m_bCloseBtn			= false;
		m_bUpgradeFlag		= false;
		m_bCanselFlag		= false;
		m_bCrystalFlag		= false;
		m_bUpgradeDis		= false;
		m_bWarkFlag			= false;
	}


	//==========================================================================
	// 機　能:コスト足りてるかの判定（コストがなくてもTrueを返す）
	// 返り値:コストが足りていたかフラグ
	bool _IsCostCheck( FacilityLevelItem pItem )
	{
		// The amount and kind arrays are read in parallel by index.
		int[] iNum = pItem.GetCostNum();
		AssetCostKind[] Type = pItem.GetCostKind();

		// Returns false at the first non-None kind the player cannot afford. Returns true when
		// every kind is affordable or every kind is None.
		for( int iLp = 0 ; iLp < Type.Length ; iLp++ )
		{
			if( Type[iLp] != AssetCostKind.None )
			{
				if( !GlobalVariable.Instance.IsSufficientAssetCost( Type[iLp], iNum[iLp] ) )
				{
					return false;
				}
			}
		}

		return true;
	}

	//==========================================================================
	// 機　能:新しく解放されるキャラ情報表示
	// 返り値:なし
	private void _SetNextList()
	{
		int i;
		// Lists entries for which IsUnlock is false at the current level and true at the next
		// level, i.e. what the upgrade newly unlocks.
		int iLevel	= m_pBaseClass.GetLevel();
		int iNextLv = iLevel + 1;
		FacilityType eType = m_pBaseClass.GetFacilityType();
		UnlockInfo unlockInfo = FacilityItemManager.Instance.GetUnloCkInfo( eType );
		// i holds the number of unlock entries to examine.
		i = unlockInfo.GetItemNum();
		
		InnUnlockItem pInnItem;
		MagicLaboUnlockItem pMaginItem;
		CharacterType CType;
		MagicType MType;
		GameObject CItemObj;
		UIGrid CGrid;
		string t;
		Texture2D pTex = null;
		// リストの調整
		for ( int i2 = 1 ; i2 < m_iListNum ;i2++ )
		{
			// Rows item001 onward from the last build are destroyed by name; row item000 is the
			// template object itself and is kept.
			CItemObj = m_pUpgradeUnitListObj.transform.FindChild("Grid/item" + i2.ToString("d3")).gameObject;
			UnityEngine.Object.Destroy(CItemObj);
		}
		// The count is reset and the template hidden, so an empty result leaves an empty list.
		m_iListNum = 0;
		m_pListBaseItem.SetActive(false);
		CGrid = m_pUpgradeUnitListObj.transform.FindChild("Grid").GetComponent<UIGrid>();
		
		for ( int i2 = 0 ;i2 < i ;i2++ )
		{
			pInnItem = null;
			pMaginItem = null;
			pTex = null;
			// Inn entries give character icons and MagicLabo entries give magic icons. Entries
			// that are null or not newly unlocked are skipped.
			if ( eType == FacilityType.Inn )
			{
				pInnItem = unlockInfo.GetInnUnlockItem( i2 );
				if ( pInnItem == null )
				{
					continue;
				}
				// Already unlocked at the current level, so not new.
				if( pInnItem.IsUnlock( iLevel ) )
				{
					continue;
				}
				if( !pInnItem.IsUnlock( iNextLv ) )
				{
					continue;
				}
				CType = pInnItem.GetCharacterType();
				t = CharacterManager.Instance.CreateIconFileName(CType,0);
				// Icons are loaded from Resources under a folder per list type. A missing file
				// leaves the texture null.
				pTex = (Texture2D)Resources.Load("design/UI/CharaIcon/" + t);
			}
			else if ( eType == FacilityType.MagicLabo )
			{
				pMaginItem = unlockInfo.GetMagicLaboUnlockItem( i2 );
				if ( pMaginItem == null )
				{
					continue;
				}
				if( pMaginItem.IsUnlock( iLevel ) )
				{
					continue;
				}
				if( !pMaginItem.IsUnlock( iNextLv ) )
				{
					continue;
				}
				MType = pMaginItem.GetMagicType();
				t = MagicManager.Instance.CreateIconFileName(MType,0);
				pTex = (Texture2D)Resources.Load("design/UI/MagicIcon/" + t);
			}
			
			if ( m_iListNum == 0 )
			{
				// The first shown entry reuses the template, and later entries are clones.
				CItemObj = m_pListBaseItem;
			}
			else
			{
				CItemObj = (GameObject)Instantiate(m_pListBaseItem);
			}
			CItemObj.SetActive(true);
			// Rows are named item000, item001 and so on, which is what the next rebuild searches
			// for.
			CItemObj.name = "item" + m_iListNum.ToString("d3");
			CItemObj.transform.parent = CGrid.transform;
			CItemObj.transform.localScale = new Vector3(1,1,1);
			CItemObj.transform.localPosition = new Vector3(0,0,0);
			CItemObj.transform.FindChild("image").GetComponent<UITexture>().mainTexture = pTex;
			CItemObj.transform.FindChild("Label").GetComponent<UILabel>().text = "NEXT";
			m_iListNum++;
		}
		UIScrollView scrollView = m_pUpgradeUnitListObj.GetComponent<UIScrollView>();
		// With fewer than three rows the list is centred and does not scroll. From three rows on
		// it scrolls and aligns top-left.
		if ( m_iListNum < 3 )
		{
			scrollView.enabled = false;
		}
		else
		{
			scrollView.enabled = true;
		}
		CGrid.pivot = UIWidget.Pivot.Center;
		if ( 3 <= m_iListNum )
		{
			CGrid.pivot = UIWidget.Pivot.TopLeft;
		}
		// Asks the grid to lay out its children again with the new pivot.
		CGrid.repositionNow = true;
	}

	/// <summary>
	/// Spreads a total across all tanks of one type, capped by each tank's level capacity (PramB),
	/// stores every share on its tank and returns the share of the displayed tank. With total 100,
	/// three slots and caps 50, 20 and 50, the result is 34, 20 and 46.
	/// </summary>
	int _GetTankValue( FacilityType eType, int iValue )
	{
		// Slot count is the facility count for the type plus one.
		int iNum = MapManager.Instance.GetFacilityCount( eType ) + 1;	// 基礎施設 + 設置数
		int iPet,iAmarim;
        int[] iSaveValue = new int[iNum];
		int[] iPramBArray;
		FacilityItem  pFacilityItem;
		FacilityLevelInfo pLevelInfo;
		FacilityLevelItem pLevelItem;
		FacilityBaseClass pBase;
		List<FacilityBaseClass> pBaseList;

        // 基礎施設を含めて均等配置 /////////////////
        for (int i = 0; i < iNum; i++)
        {
            // Even integer share, e.g. 100 over 3 gives 33 per slot.
            iSaveValue[i] = iValue / iNum;
        }
        // 溢れたら数 繰り上がった時に1ずつ減らしていく
        iPet = iValue - iSaveValue[0] * iNum;
        // Running amount placed in each slot, indexed like pBaseList.
        iPramBArray = new int[iNum];
        for (int i = 0; i < iNum; i++)
        {
            iPramBArray[i] = 0;
        }
		// Records the total that was spread, so later Initialize calls can detect an unchanged
		// total.
		if( eType == FacilityType.ManaTank )
		{
			m_iManaValue = iValue;	// 記録用
		}
		else if ( eType == FacilityType.GoldTank )
		{
			m_iGoldValue = iValue;	// 記録用
		}


		// 繰り上がる処理リスト「押してる施設も含めて作成する必要あり」
		pFacilityItem = FacilityItemManager.Instance.GetItem( eType );		// 施設情報を取得
		pLevelInfo = FacilityItemManager.Instance.GetLevelInfo( pFacilityItem.GetItemID() );	// 指定施設レベル情報を取得
		
		// The displayed facility goes first, so index 0, the returned value, is its share.
		pBaseList = new List<FacilityBaseClass>();
		pBaseList.Add( m_pBaseClass );
		
		// Then every map facility of the same type joins the list.
		for( int i = 0 ; i < MapManager.Instance.GetFacilityDataCount() ; i++ )
		{
			pBase = MapManager.Instance.GetFacilityData(i);
			if ( pBase == null )
			{
				continue;
			}
			if ( pBase.GetFacilityType() != eType )
			{
				continue;
			}
			pBaseList.Add( pBase );
		}
		// Repeats passes until the whole total is placed.
		while( 0 < iValue )
		{
			for ( int i = 0 ;i < pBaseList.Count ;i++ )
			{
				pBase = pBaseList[i];
				pLevelItem = pLevelInfo.GetItem( pBase.GetLevel() );
				// Only slots below their capacity take more.
				if( iPramBArray[i] < pLevelItem.GetPramB() )
				{
					iAmarim = iSaveValue[i];
					if( pLevelItem.GetPramB() < iPramBArray[i] + iAmarim )
					{
						// When the share would overflow the slot, the slot takes only its free
						// space, and the overflow is added to every slot's share. With cap 20, a
						// share of 33 places 20 and adds 13 to all shares.
						iAmarim = iSaveValue[i] - ( iPramBArray[i] + iSaveValue[i] - pLevelItem.GetPramB() );
						// Amount that did not fit and is pushed onto every slot's share.
						int all = iSaveValue[i] - iAmarim;
						for( int i2 = 0 ; i2 < iNum ;i2++ )
						{
							iSaveValue[i2] += all;
						}
					}
					if( iValue < iAmarim )
					{
						// The final placement is capped by what is left of the total.
						iAmarim = iValue;
					}
					// Places the amount and takes it off both the remaining total and the slot's
					// share.
					iPramBArray[i] += iAmarim;
					iValue -= iAmarim;
					iSaveValue[i] -= iAmarim;
				}
			}
			// When only the division remainder is left (1 in the 100-over-3 case), it goes to the
			// first slot with room for it.
			if( iValue == iPet	)	// 余分に見ているため端数があまり続いている事例がある
			{
				for ( int i = 0 ;i < pBaseList.Count ;i++ )
				{
					pBase = pBaseList[i];
					pLevelItem = pLevelInfo.GetItem( pBase.GetLevel() );
					// In the example, slot 0 holds 33 against cap 50, so it takes the remainder
					// and ends at 34.
					if( iPramBArray[i] + iPet <= pLevelItem.GetPramB() )
					{
						iPramBArray[i] += iPet;
						iValue -= iPet;
						break;
					}
				}
			}
		}
		// Each tank stores its share, which the non-redistributing branch in Initialize reads back
		// later.
		for ( int i = 0 ;i < pBaseList.Count ;i++ )
		{
			pBase = pBaseList[i];
			if( eType == FacilityType.ManaTank )
			{
				ManaTankClass pMana = (ManaTankClass)pBase;
				pMana.SetRespurceValue( iPramBArray[i] );
			}
			else if( eType == FacilityType.GoldTank )
			{
				GoldTankClass pGold = (GoldTankClass)pBase;
				pGold.SetRespurceValue( iPramBArray[i] );
			}
		}
		// Share of the displayed facility.
		return iPramBArray[0];
	}

	/// <summary>
	/// Column helper. For i 0 it returns iValue0 (the current value); for i 1 it returns iValue1
	/// minus iValue0. HP of 500 and 650 gives 500 and 150.
	/// </summary>
	int _GetSubValue( int i , int iValue0 , int iValue1 )
	{
		int sub = iValue0;

		if( i == 1 )
		{
			sub = iValue1 - iValue0;
		}
		return sub;
	}

	//==========================================================================
	// 機　能:削除処理
	// 返り値:なし
	public void Release()
	{
		// 一時製作物なので、削除させる
		Destroy(m_pModelObject);
		// The next Initialize builds a new preview model.
		return;
	}
	//==========================================================================
	// 機　能:閉じるかどうか
	// 返り値:閉じるフラグ
	public bool IsClose()
	{
		// Becomes true after close, an accepted or refused upgrade, a worker shortage, cancel or
		// crystal.
		return m_bClose;
	}
	//==========================================================================
	// 機　能:アップグレードするかどうか
	// 返り値:アップグレードフラグ
	public bool IsUpgrade()
	{
		// True only when an upgrade was accepted and the menu was not closed by its close button.
		return (!m_bCloseBtn && m_bUpgradeFlag);
	}

	public void SetUpGrade( bool bFlag )
	{
		// Lets the caller set or clear the upgrade result directly.
		m_bUpgradeFlag = bFlag;
	}

	//==========================================================================
	// 機　能:アップグレード中の取り消し選択したか
	// 返り値:取り消しフラグ
	public bool IsUpgradeCansel()
	{
		// Cancel result, masked by the close button like the other upgrade results.
		return (!m_bCloseBtn && m_bCanselFlag);
	}
	//==========================================================================
	// 機　能:クリスタルボール利用したか
	// 返り値:利用したフラグ
	public bool IsUseCrystal()
	{
		// Not masked by the close button.
		return m_bCrystalFlag;
	}
	//==========================================================================
	// 機　能:アップグレードが有効になっていないかを返す
	// 返り値:有効になっていないフラグ
	public bool IsUpgradeDis()
	{
		// True when the upgrade button was pressed while the upgrade was blocked.
		return (!m_bCloseBtn && m_bUpgradeDis);
	}
	//==========================================================================
	// 機　能:ワークが不足している時のフラグ
	// 返り値:ワーク足りないフラグ
	public bool IsWark()
	{
		// True when an accepted upgrade was stopped because no worker was free.
		return m_bWarkFlag;
	}
	//==========================================================================
	// 機　能:計算済みのアップグレードコストの取得
	// 返り値:コスト値
	public int[] GetUpgradeCostValue()
	{
		// Amounts the player is short of. The array is null until Initialize has run in Upgrade
		// mode.
		return m_iUpgradeCostValue;
	}
	
	//==========================================================================
	// 機　能:計算済みのアップグレードコストのタイプ取得値の取得
	// 返り値:コスト値
	public AssetCostKind[] GetUpGradeCostType()
	{
		// Kinds the player is short of, index-matched with GetUpgradeCostValue.
		return m_eUpgradeCostType;
	}
	
	//==========================================================================
	// 機　能:アップグレードに必要なコストの数を返す
	// 返り値:コスト数
	public int GetEnoughCostCount()
	{
		// Counts the cost kinds the player is short of. Only gold short gives 1.
		int iCount = 0;
		
		for ( int i = 0 ; i < m_eUpgradeCostType.Length ; i++ )
		{
			if( m_eUpgradeCostType[i] != AssetCostKind.None )
			{
				iCount++;
			}
		}
		
		return iCount;
	}
	//==========================================================================
	// 機　能:アップグレード情報のレベルデータ (階段だけ特例で、ブロックのもの)
	private FacilityLevelInfo _GetUpgradeLevelInfo()
	{
		// Staircase pieces use the Block level rows for upgrade cost and time lookups. Every other
		// type uses its own rows.
		if( m_eFacilityType == FacilityType.BlockStaircaseL ||
			m_eFacilityType == FacilityType.BlockStaircaseR )
		{
			FacilityItem pFacilityItem = FacilityItemManager.Instance.GetItem( FacilityType.Block );		// 施設情報を取得
			return FacilityItemManager.Instance.GetLevelInfo( pFacilityItem.GetItemID() );	// 指定施設レベル情報を取得
		}
		return m_pFacilityLevelInfo;
	}
	//==========================================================================
	// 機　能:アップグレードに必要なコストを使用する
	// 返り値:なし
	public void UseUpgradeCost()
	{
		int[] iValue;
		AssetCostKind[] Types;
		// Spends every non-None cost of the next-level row, taken from the same lookup that
		// Initialize checked.
		FacilityLevelItem item = _GetUpgradeLevelInfo().GetItem( m_pBaseClass.GetLevel()+1 );
		iValue = item.GetCostNum();
		Types = item.GetCostKind();

		// Amount and kind arrays are read in parallel, and None kinds are skipped.
		for( int i = 0 ; i < Types.Length ; i++ )
		{
			if( Types[i] != AssetCostKind.None )
			{
				GlobalVariable.Instance.UseAssetCost( Types[i] , iValue[i] );
			}
		}
	}

	//==========================================================================
	// 機　能:更新
	// 返り値:なし
	void Update()
	{
		// エスケープボタン入力で閉じる（WINのみ有効)
		if(GlobalVariable.Instance.IsPressBackKey())
		{
			// The back key goes through the same path as the close button, including the tutorial
			// gate.
			InuOnButtonClick( m_pCloseBtnObj );
			return;
		}
		
		// キャンセルボタン押下で終了
		if( m_bCanselFlag )
		{
			// 現状アップグレードキャンセルと同等の動きのため処理もそのままにしておく
			m_pBaseClass.SetUpgradeTime( GlobalVariable.Instance.GetNowTime() , false);
			// The facility's upgrade time is reset to the current time with false, then the menu
			// asks to close. This repeats every frame while the cancel flag stays set.
			m_bClose = true;
		}
		else if( m_bCrystalFlag )
		{
			// Crystal use simply closes the menu.
			m_bClose = true;
		}
	}

	public void InuOnButtonClick( GameObject obj )
	{
		// During the upgrade-button tutorial step, clicks on anything but the active upgrade
		// button, including close and back, are ignored.
		if ( TutorialManager.Instance.GetNowParam() == TutorialParam.INFO_UPGRADE_BTN )
		{
			if ( obj != m_pActiveUpgradeBtn )
			{
				return;
			}
		}
		// 閉じるボタン
		if( obj == m_pCloseBtnObj )
		{
			// Closing also sets m_bCloseBtn, which masks all pending upgrade results.
			m_bClose = true;
			m_bCloseBtn = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL );	// 同意音再生
		}
		else if( obj == m_pActiveUpgradeBtn )	// 次回アップグレードボタン
		{
			// Whether the click counts as an accepted or a refused upgrade depends on the checks
			// Initialize made.
			if( !m_bUpgradeDisBtn )	// Upgrade possible
			{
				m_bUpgradeFlag = true;
				m_bUpgradeDis = false;
			}
			else	// Upgrade and cancel
			{
				m_bUpgradeFlag = false;
				m_bUpgradeDis = true;
			}
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER );	// Confirmation sound playback
		}
		
		if( m_bUpgradeFlag || m_bUpgradeDis )
		{
			// アップグレード選択時はウィンドウ閉じて再構築
			m_bClose = true;
			// Worker check
			if( m_pCreateTimeSpan.TotalSeconds > 0 &&
				m_pMapEditor.GetFreeWorkerNum(false) <= 0 )
			{
				// no working person
				m_bUpgradeFlag = false;
				m_bUpgradeDis = false;
				// Either result closes the menu. If the build takes time and the map editor
				// reports no free worker, both results are cleared and this flag set, so nothing
				// is spent.
				m_bWarkFlag = true;
				return;
			}
			// Costs are spent only for an accepted upgrade; a refused one closes without spending.
			if( m_bUpgradeFlag )
			{
				UseUpgradeCost();
			}
		}
	}
	
	public void OnCloseButtonClick()
	{
		// Uses the same route as the close button object, so the tutorial gate applies here too.
		InuOnButtonClick( m_pCloseBtnObj );
	}

}
