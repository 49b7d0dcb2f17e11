/*
 * Runs the title scene as a state machine that advances once per frame. Update switches on
 * m_eState, and most screen changes go through FadeInit, Fade and FadeIn: these fade to black,
 * show the screen picked by m_eFadeState, fade back in and then enter that state. The ServerProc
 * state hands each frame to a second machine on m_eServerProcState. That machine registers a new
 * player or logs in, applies the login's game settings to GlobalVariable, and sends any stored
 * purchase receipt. Wait then downloads the save data and runs a coroutine that caches facility
 * models. Button handlers write the same state fields and act only in the states they check.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class TitleManager : MonoBehaviour
{
	private FadeManager m_pFadeMng;
	private NetworkManager m_pNetMng;
	/// <summary>
	/// Handle of the single request in flight. Registration, login and receipt sending each
	/// overwrite it, and the matching *Proc method polls whatever it holds, so only one of those
	/// requests can be followed at a time.
	/// </summary>
	private ConnectionInfo m_pConnectInfo;
	private InputManager m_pInputMng;
	private NgWordManager m_pNgWordManager;
	private FacilityAutoUpload m_pAutoUploadProc;
	/// <summary>
	/// Counts failed login replies; on the fourth failure _ServerLoginProc shows an error dialog
	/// and resets it to zero.
	/// </summary>
	private int m_iRetryCount;
	/// <summary>
	/// While true, _ServerLoginProc counts m_iRetryWaitTime down (60 frames per retry) before
	/// sending the login again.
	/// </summary>
	private bool m_bRetryWait;
	private int m_iRetryWaitTime;
    /// <summary>
    /// Policy page opened by PolicyBtn when the language is Japanese; the _US field is used for
    /// every other language.
    /// </summary>
    private string m_sSmartPhonePolicyURL_JP = "http://policy.example/private_policy_page.html";
    private string m_sSmartPhonePolicyURL_US = "http://policy.example/private_policy_page.html";
    /// <summary>
    /// Pages opened from the Error state when the dialog reports its social button; _JP for
    /// Japanese, _US otherwise.
    /// </summary>
    private string facebookURL_JP = "https://www.facebook.com/examplegamepage";
    private string facebookURL_US = "https://www.facebook.com/examplegamepage";
	
	/// <summary>
	/// Current step of the frame loop in Update.
	/// </summary>
	private TitleManager.State m_eState;
	/// <summary>
	/// State to return to when an SNS login started from the button ends without a sign-in.
	/// </summary>
	private TitleManager.State m_eBackState;
	/// <summary>
	/// Target of a fade: Fade shows the screen for this state and FadeIn finally enters it; End as
	/// target loads the next scene instead.
	/// </summary>
	private TitleManager.State m_eFadeState;
	/// <summary>
	/// Step of the server sequence run by _ServerConnectProc; OnStartButtonClick also requires it
	/// to be End, and the Wait state polls the download while it is PlayerData.
	/// </summary>
	private TitleManager.ServerProcState m_eServerProcState;

	/// <summary>
	/// Cleared before the title texture loads and set by _TitleTextureLoadCallback; the TitleLoad
	/// step waits for it.
	/// </summary>
	private bool m_bTitleLoading = false;
	
	private GameObject m_pAnchorObj;

	private GameObject m_pTitleSplashObj;
	private GameObject m_pTouchStart;
	private GameObject m_pLoadingLabel;
	private GameObject m_pLoginLoadingLabel;
	private GameObject m_pLoadingBarObj;
	private UISlider m_pLoadingBar;
	private UILabel m_pLoadingBarLabel;
	/// <summary>
	/// Denominator of the progress shown by AssetBundleLoadComplete.
	/// </summary>
	private int m_iLoadingCount;
	
	private GameObject m_pMessageBox;
	private GameObject m_pDebugFileLoadBtn;
	private GameObject m_pDebugFileLoadWindow;
	
	private UILabel m_pNameLabel;
	private GameObject m_pNameWindow;
	
	private UILabel m_pAppVer;
	private UILabel m_pUserID;
	
	private GameObject m_pSplashLogoObj;
	
	private GameObject m_pMessageObj;
	
	private GameObject m_pUserPolicyObj;
	private GameObject m_pPolicyPageObj;
	private GameObject m_pCheckPageObj;
	
	private GameObject m_pErrorMesObj;
	
	private bool m_iTutorial = false;
	private bool m_bRegistFlag = false;
	/// <summary>
	/// Frame countdown used by Logo, MinorMes and Erase; FadeIn sets it to 90 before entering the
	/// target state.
	/// </summary>
	private int m_iCount;
	/// <summary>
	/// Set by SetNameBtn once the entered name passes its checks; the Installation state then opens
	/// the confirmation dialog.
	/// </summary>
	private bool m_bSetName;
	/// <summary>
	/// Whether FadeInit starts a black fade out and Fade starts a fade in. Fade sets it after a
	/// transition, and it is cleared for targets entered without a fade-in.
	/// </summary>
	private bool m_bFade;
	
	/// <summary>
	/// Frames spent waiting on SNS or a server request. After more than 60, m_bConnectingLabel
	/// turns true and the loading panel is shown.
	/// </summary>
	private int m_iConnectingTime;
	private bool m_bConnectingLabel;
	
	private GameObject m_pSnsLoginBtn;
	
	/// <summary>
	/// Keyboard opened by ClickNameWindow; Installation copies its text into the name label every
	/// frame.
	/// </summary>
	private TouchScreenKeyboard m_pKeyboard;

	/// <summary>
	/// Non-null while the defense menu is open. This blocks the start button and auto upload, and
	/// Wait restarts the server sequence when the menu closes.
	/// </summary>
	private DefenseMenuManager m_pDefenseMng;
	
	/// <summary>
	/// Frame countdown for ErrorWait (90 frames after an error dialog is confirmed).
	/// </summary>
	private int m_iTitleWaitTime;
	
	private AsyncOperation m_pAsyncLoadScene;

	private PlayerSaveDataDownloadProc m_pPlayerSaveDataDownloadProc;

	/// <summary>
	/// Frames waited for NoahManager after a login reply; the reply is processed anyway once 150
	/// frames have passed.
	/// </summary>
	private int m_iNoahReqCount;

	/// <summary>
	/// Limited-time item periods from the login reply, handed to SpecialDecoManager by _LoadModel.
	/// </summary>
	List<TitleManager.ItemLimitTime> m_pItemLimitTimeList;

	/// <summary>
	/// Per-level boost values copied from the login config. _LoadModel writes them into the
	/// facility level master; a null array leaves that facility unchanged.
	/// </summary>
	private int[] m_iBoostManaPonp;
	private int[] m_iBoostGoldPit;
	private int[] m_iBoostBraveTavern;
	private int[] m_iBoostHeroBase;

	private bool m_bInit;

	/// <summary>
	/// Loading object carried over from the previous scene and found by name in Awake;
	/// _SetFadeLoading toggles it and the End state destroys it.
	/// </summary>
	private GameObject m_pLoadingObj;

	private GameObject m_pUserInfoObj;
	private GameObject m_pPaymentInfoBtnObj;
	/// <summary>
	/// Refund page opened when the payment info button is clicked, taken from the login reply.
	/// </summary>
	private string m_strPaymentInfoURL;

	private GameObject m_pServiceCloseDlgObj;

	/// <summary>
	/// Starts empty in _DebugNpcFileLoad; InuOnButtonClick compares clicked objects against its
	/// entries.
	/// </summary>
	private List<GameObject> m_pIconObjectList;

	#region JSON受け取り用の構造体
	/// <summary>
	/// Shape of the gameconfig object in the login reply. Keys missing from the JSON keep the
	/// initial values here: interval 3, 7 open days and four 20-entry boost arrays.
	/// </summary>
	private class ConfigInfo
	{
		public string sNoticeUrl;

		public float dSlimeEncount;
		public float iSlimeGarnestone;
		public int iSlimeMax;
		public int iSlimeInterval = 3;
		public float dRedSlimeEncount;
		public float iRedSlimeGarnestone;
		public int iRedSlimeMax;
		public int iRedSlimeInterval = 3;
		public float dGoldSlimeEncount;
		public float iGoldSlimeGarnestone;
		public int iGoldSlimeMax;
		public int iGoldSlimeInterval = 3;

		public int iAcquireChanOpenDays = 7;

		public float dBreakRushGarnestone;

		public int[] iBoostManaPonp;
		public int[] iBoostGoldPit;
		public int[] iBoostBraveTavern;
		public int[] iBoostHeroBase;

		public ConfigInfo()
		{
			this.iBoostManaPonp = new int[20];
			this.iBoostGoldPit = new int[20];
			this.iBoostBraveTavern = new int[20];
			this.iBoostHeroBase = new int[20];
		}
	}

	private class SpecialMapInfo
	{
		public int		iVer;
		public string	StartDate;
		public string	EndDate;
		public string	dSinglePlayWin;
		public string	dSinglePlayLoss;
	};

	/// <summary>
	/// One limited-time item. StartDate and EndDate are Int64 text that _LoadModel turns into
	/// DateTime with DateTime.FromBinary.
	/// </summary>
	private class ItemLimitTime
	{
		public FacilityType Itemid;
		public string StartDate;
		public string EndDate;
	}

	/// <summary>
	/// Server override for one conversion table. converttype selects the table and the two arrays
	/// replace the defaults set in _ServerLoginProc.
	/// </summary>
	private class ConvRefItem
	{
		public int converttype = 0;
		public int[] standardbase = null;
		public int[] crystalbase = null;
	}

	/// <summary>
	/// Refund data shown on the user panel. name arrives Base64 encoded, and refund_info_url keeps
	/// its initial value when the key is absent.
	/// </summary>
	private class PaymentInfo
	{
		public string pid;
		public string name;
		public int lv = 0;
		public int paycrystal = 0;
		public string refund_info_url = "http://refund.example/bgn/";
	}

	/// <summary>
	/// Registration reply. _LoadFromJsonString parses the inherited data text into a fresh instance
	/// and copies each field onto this object.
	/// </summary>
	private class ResultRegist : ResultBase
	{
		public string registnum;
		public string uid;
		
		protected override void _LoadFromJsonString()
		{
			var info = JsonMapper.ToObject<ResultRegist>(data);
			result = info.result;
			code = info.code;
			registnum = info.registnum;
			uid = info.uid;
		}
	}
	
	/// <summary>
	/// Login reply, parsed the same way. Fields absent from the JSON keep their initial values in
	/// the parsed instance, so alchemy falls back to the six defaults below.
	/// </summary>
	private class ResultLogin : ResultBase
	{
		public string sid;
		public string uid;
		public string pid;
		public string battle;
		public string battle_expected;
		public string shield;
		public string shield_expected;
		public ServerDefenseInfo defense = null;
		public ConfigInfo gameconfig = null;
		public string time;
		public int forcenotice = 0;		// 強制お知らせ表示フラグ

		public SpecialMapInfo specialmapinfo = null;
		public List<ItemLimitTime> iteminfo;

		public string countdate;
		public string totalranknow;
		public string totalrankold;
		public string periodranknow;
		public string periodrankold;

		public string from;
		public string to;

		/// <summary>
		/// Default alchemy thresholds, copied through when the reply has no alchemy key.
		/// </summary>
		public int[] alchemy = new int[]
		{
			150,
			3000,
			45000,
			600000,
			7500000,
			90000000
		};

		public TitleManager.ConvRefItem[] convertinfo = null;

		public int payment_closed = 0;
		public PaymentInfo payment_info;

		public int service_closed = 0;

		public int refund_info_btn = 0;
		
		protected override void _LoadFromJsonString()
		{
			var info = JsonMapper.ToObject<ResultLogin>(data);
			result = info.result;
			code = info.code;
			sid = info.sid;
			uid = info.uid;
			pid = info.pid;
			battle = info.battle;
			battle_expected = info.battle_expected;
			shield = info.shield;
			shield_expected = info.shield_expected;
			defense = info.defense;
			gameconfig = info.gameconfig;
			time = info.time;
			forcenotice = info.forcenotice;
            specialmapinfo = info.specialmapinfo;
            iteminfo = info.iteminfo;
            countdate = info.countdate;
            totalranknow = info.totalranknow;
            totalrankold = info.totalrankold;
            periodranknow = info.periodranknow;
            periodrankold = info.periodrankold;
			from = info.from;
			to = info.to;
			alchemy = info.alchemy;
			convertinfo = info.convertinfo;
			payment_closed = info.payment_closed;
			payment_info = info.payment_info;
			service_closed = info.service_closed;
			refund_info_btn = info.refund_info_btn;
		}
	}
	
	/// <summary>
	/// Reply of the receipt check; only result and code are read by _SendReceiptProc.
	/// </summary>
	private class ResultSendReceipt : ResultBase
	{
		public int crystal = 0;
		public int freecrystal = 0;
		public int paycrystal = 0;
		
		protected override void _LoadFromJsonString()
		{
			var info = JsonMapper.ToObject<ResultSendReceipt>(data);
			result = info.result;
			code = info.code;
			crystal = info.crystal;
			freecrystal = info.freecrystal;
			paycrystal = info.paycrystal;
		}
	}

	/// <summary>
	/// Request bodies for receipt verification, turned into JSON by JsonMapper with field names as
	/// keys.
	/// </summary>
	public class _payment_verify_app_store_send_info
	{
		public string receipt;
	}

	public class _payment_verify_play_signature_send_info
	{
		public string signed_data;
		public string signature;
	}
	#endregion
	
	#region UnityEventFunctions
	private void Awake()
	{
		// 背景取得
		this.m_pAnchorObj = GameObject.Find("UI/Camera/Anchor");

        GlobalVariable.Instance.SetAndroidNavigationBar(false);

		// 乱数種作成
		int iSeed = GlobalVariable.Instance.GetNowTime().Millisecond;
		iSeed = iSeed != 0 ? iSeed : GlobalVariable.Instance.GetNowTime().Day * GlobalVariable.Instance.GetNowTime().Month;
		GlobalVariable.Instance.SetSeedValue(iSeed);
		// A zero-length black fade, so the scene starts hidden until the fades in Update reveal
		// it.
		FadeManager.Instance.StartBlackFadeOut(0.0f);

		if(AndroidDeviceInfo.Instance != null) {
			string strDevice = String.Empty;
			
			strDevice += "\nSTATE : " + DeviceInfoUtility.GetExStorageState();
			strDevice += "\nEX_IN : " + DeviceInfoUtility.GetExDirPath();
			strDevice += "\nEX_OUT: " + AndroidDeviceInfo.Instance.exFilePath + "\n";
			// Logs only whether a stored user GUID exists, not its value.
			strDevice += "\nUUID : " + (String.IsNullOrEmpty(LocalStorage.GetKeyChainItem("userGUID")) ? "none" : "set");
			
			DebugLog.Log("AndroidDevice->" + strDevice);
		}
		else {
			DebugLog.LogWarning(">AndroidDeviceInfo is NULL.");
		}
		
		// Load側から生成したものはここで読み込んでから表示
		this.m_pLoadingObj = null;
		// An object named "Loading" left by the loading scene is adopted here and stays visible
		// until Update's first state hides it.
		if(GameObject.Find("Loading")) {
			this.m_pLoadingObj = GameObject.Find("Loading").gameObject;
		}
		this._SetFadeLoading(true);
	}
	
	public void Initialize()
	{
		// Called from Update's None state on the first frame. It caches manager singletons, looks
		// up every UI child under the anchor and hides it. It then lays out and textures the title
		// and fills all labels from MessageManager. Every FindChild path must exist in the scene,
		// or the following .gameObject or GetComponent call throws.
		SocialManager.Instance.ResetBadge();
		
		// マネージャー類取得
		this.m_pFadeMng = FadeManager.Instance;
		this.m_pNetMng = NetworkManager.Instance;
		this.m_pInputMng = InputManager.Instance;
		this.m_pNgWordManager = new NgWordManager();
		this.m_pNgWordManager.Initialize();
		this.m_pAutoUploadProc = FacilityAutoUpload.Instance;

		// オブジェクト取得
		this.m_pTitleSplashObj = this.m_pAnchorObj.transform.FindChild("TitleSplash").gameObject;
		this.m_pTouchStart = this.m_pTitleSplashObj.transform.FindChild("TouchStart").gameObject;
		this.m_pLoadingLabel = this.m_pTitleSplashObj.transform.FindChild("Loading").gameObject;
		this.m_pLoadingBarObj = this.m_pTitleSplashObj.transform.FindChild("Bar").gameObject;
		
		this.m_pLoginLoadingLabel = this.m_pAnchorObj.transform.FindChild("LoadingPanel").gameObject;
		
		this.m_pLoadingBar = this.m_pLoadingBarObj.GetComponent<UISlider>();
		this.m_pLoadingBarLabel = this.m_pLoadingBar.transform.FindChild("Label").GetComponent<UILabel>();
		this.m_pLoadingBarLabel.text = String.Empty;
		this.m_pTitleSplashObj.SetActive(false);
		this.m_pTouchStart.SetActive(false);
		this.m_pLoadingLabel.SetActive(false);
		this.m_pLoadingBarObj.SetActive(false);
		
		this.m_pLoginLoadingLabel.SetActive(false);
		
		// 消去・デバックボタン
		this.m_pMessageBox = this.m_pAnchorObj.transform.FindChild("MessageBox").gameObject;
		this.m_pMessageBox.SetActive(false);
		
		this.m_pDebugFileLoadBtn = this.m_pAnchorObj.transform.FindChild("DebugLoadBtn").gameObject;
		this.m_pDebugFileLoadWindow = this.m_pAnchorObj.transform.FindChild("DebugWindow").gameObject;
		this.m_pDebugFileLoadBtn.SetActive(false);
		this.m_pDebugFileLoadWindow.SetActive(false);
		
		// 入力窓系
		this.m_pNameWindow = this.m_pAnchorObj.transform.FindChild("NameWindow").gameObject;
		this.m_pNameWindow.SetActive(false);

		// 文字
		this.m_pNameLabel = m_pNameWindow.transform.FindChild( "NameWindow/label" ).GetComponent<UILabel>();

		// 初期化
		this.m_pSplashLogoObj = this.m_pAnchorObj.transform.FindChild("SplashLogo").gameObject;
		this.m_pSplashLogoObj.SetActive(false);

		this.m_pMessageObj = this.m_pAnchorObj.transform.FindChild("Message").gameObject;
		this.m_pMessageObj.SetActive(false);
		
		this.m_pUserPolicyObj = this.m_pAnchorObj.transform.FindChild("UserPolicy").gameObject;
		this.m_pPolicyPageObj = this.m_pUserPolicyObj.transform.FindChild("PolicyPage").gameObject;
		this.m_pCheckPageObj = this.m_pUserPolicyObj.transform.FindChild("CheckPage").gameObject;
		this.m_pUserPolicyObj.SetActive(false);
		

		this.m_pErrorMesObj = this.m_pAnchorObj.transform.FindChild("ErrorMessage").gameObject;
		this.m_pErrorMesObj.SetActive(false);
		
		// The container stays active while its button is hidden; the SNS button is shown later
		// only for players not signed in.
		this.m_pAnchorObj.transform.FindChild("SnsContainer").gameObject.SetActive(true);
		this.m_pSnsLoginBtn = this.m_pAnchorObj.transform.FindChild("SnsContainer/Btn").gameObject;
		this.m_pSnsLoginBtn.SetActive(false);
		
		this.m_pAppVer = this.m_pAnchorObj.transform.FindChild("TextContainer/String/AppVer").gameObject.GetComponent<UILabel>();
		this.m_pUserID = this.m_pAnchorObj.transform.FindChild("TextContainer/String/UserID").gameObject.GetComponent<UILabel>();
		this.m_pAnchorObj.transform.FindChild("TextContainer").gameObject.SetActive(true);
		this.m_pAppVer.text = String.Empty;
		this.m_pUserID.text = String.Empty;
		
		this.m_pUserInfoObj = this.m_pAnchorObj.transform.FindChild("UserContainer").gameObject;
		this.m_pUserInfoObj.SetActive(false);
		
		this.m_pPaymentInfoBtnObj = this.m_pUserInfoObj.transform.FindChild("Window/Btn").gameObject;
		
		this.m_pServiceCloseDlgObj = this.m_pAnchorObj.transform.FindChild("ServiceEndWindow").gameObject;
		this.m_pServiceCloseDlgObj.SetActive(false);
		
		// フェードしている場合のみフェードインを行う
		if(this.m_pFadeMng.IsFade()) {
			this.m_pFadeMng.StartBlackFadeIn(0.0f);
		}
		
		// Must run before any button reaches InuOnButtonClick, which iterates this list.
		this._DebugNpcFileLoad();

		GlobalVariable.Instance.Initialize();

		// 背景の表示調整
		this._InitTitleDisplay();
		this._InitTitleTexture();
		
		// テキスト設定
		this._InitAllText();
		
		this.m_pFadeMng.Initialize();
		
		MapManager.Instance.SetCameraShake(false);
	}
	
	/**
	 * @brief	タイトル表示の初期化
	 */
	private void _InitTitleDisplay()
	{
		// 背景
		UIWidget pAnchorSplashWidget = this.m_pAnchorObj.transform.FindChild("TitleSplash").GetComponent<UIWidget>();
		// Sets the UI root's manual size and the splash widget to a reference size chosen from the
		// exact screen resolution. For example 1920x1080 maps to 1136x640, 2560x1600 to 1280x800
		// and 2048x1536 to half, 1024x768. Any resolution not listed keeps 1136x640.
		UIRootScale uiRootScale = GameObject.Find("UI").GetComponent<UIRootScale>();
		int iWidth = 1136;
		int iHeight = 640;
		
		uiRootScale.manualWidth = 1136;
		uiRootScale.manualHeight = 640;
		
		if( Screen.width == 960 && Screen.height == 544 ||
		    Screen.width == 1136 && Screen.height == 640 ||
		    Screen.width == 1280 && Screen.height == 720 ||
		    Screen.width == 1920 && Screen.height == 1080 )
		{
			iWidth = Screen.width;
			iHeight = Screen.height;
			
			if( Screen.width == 1920 && Screen.height == 1080 ) {
				iWidth = 1136;
				iHeight = 640;
			}
			
			uiRootScale.manualWidth = iWidth;
			uiRootScale.manualHeight = iHeight;
		}
		else if( Screen.width == 1280 && Screen.height == 800 ||
		    Screen.width == 1920 && Screen.height == 1200 ||
		    Screen.width == 2560 && Screen.height == 1600 )
		{
			iWidth = Screen.width;
			iHeight = Screen.height;
			
			if( Screen.width == 1920 && Screen.height == 1200 ||
			    Screen.width == 2560 && Screen.height == 1600 ) {
				iWidth = 1280;
				iHeight = 800;
			}
			
			uiRootScale.manualWidth = iWidth;
			uiRootScale.manualHeight = iHeight;
		}
		else if( Screen.width == 2048 && Screen.height == 1536 ||
		    Screen.width == 1024 && Screen.height == 768 )
		{
			iWidth = Screen.width;
			iHeight = Screen.height;
			
			if( Screen.width == 2048 && Screen.height == 1536 ) {
				iWidth = Screen.width/2;
				iHeight = Screen.height/2;
			}
			
			uiRootScale.manualWidth = iWidth;
			uiRootScale.manualHeight = iHeight;
		}
		// iPhone4はアスペクトが3:2なのでこちらの対応を行う
		else if( Screen.width == 960 && Screen.height == 640 )
		{
			iWidth = Screen.width;
			iHeight = Screen.height;
			
			uiRootScale.manualWidth = iWidth;
			uiRootScale.manualHeight = iHeight;
		}
		
		pAnchorSplashWidget.width = iWidth;
		pAnchorSplashWidget.height = iHeight;
	}
	
	/**
	 * @brief タイトルのテクスチャ初期化
	 */
	private void _InitTitleTexture()
	{
		// ロゴ

		string strTexFile = "title_5_5s";
		
		
		// Picks the title texture with the same resolution groups as _InitTitleDisplay and then
		// appends a language suffix, e.g. 1280x800 in English gives "title_16_10_e". An unlisted
		// resolution keeps "title_5_5s".
		if( Screen.width == 960 && Screen.height == 544 ||
		    Screen.width == 1136 && Screen.height == 640 ||
		    Screen.width == 1280 && Screen.height == 720 ||
		    Screen.width == 1920 && Screen.height == 1080 )
		{
			strTexFile = "title_5_5s";
		}
		else if( Screen.width == 1280 && Screen.height == 800 ||
		         Screen.width == 1920 && Screen.height == 1200 ||
		         Screen.width == 2560 && Screen.height == 1600 )
		{
			strTexFile = "title_16_10";
		}
		else if( Screen.width == 2048 && Screen.height == 1536 ||
		         Screen.width == 1024 && Screen.height == 768 )
		{
			// pad用
			strTexFile = "title_pad";
		}
		else if( Screen.width == 960 && Screen.height == 640 )
		{
			strTexFile = "title_4_4s";
		}
		
		// 言語対応を行う
        if(GlobalVariable.Instance.GetSystemData().GetLanguage() == LanguageType.Japanese) {
            strTexFile += "_j";
        }
        else {
            strTexFile += "_e";
        }

        // The texture loads synchronously and the callback is called directly, so m_bTitleLoading
        // is true again before this method returns. A missing resource leaves the splash with a
        // null texture.
        m_bTitleLoading = false;
        Texture tex = (Texture)Resources.Load("design/UI/Title/"+strTexFile);
        _TitleTextureLoadCallback(null, tex);
	}
	/// <summary>
	/// Sets the splash texture and raises m_bTitleLoading, which releases the TitleLoad server
	/// step.
	/// </summary>
	private void _TitleTextureLoadCallback( UnityEngine.Object pObject, UnityEngine.Object pLoadData )
	{
		UITexture uiBGTexture = this.m_pAnchorObj.transform.FindChild("TitleSplash").gameObject.GetComponent<UITexture>();
		uiBGTexture.mainTexture = (Texture)pLoadData;
        m_bTitleLoading = true;
	}

	/**
	 * @brief	テキストの初期化
	 */
	private void _InitAllText()
	{
		// Fills every fixed label from MessageManager. The SelectLang state calls it again after
		// the language changes so the texts follow the new language. It also resets the login
		// retry counter.
		GlobalVariable.Instance.ChangeUILabelFont();
		GlobalVariable.Instance.ChangeUIButtonScale();
		
		MessageManager msgMng = MessageManager.Instance;
		
		// ポリシー
		this.m_pPolicyPageObj.transform.FindChild("Title").GetComponent<UILabel>().text = msgMng.GetText( Msg.TIL_POLICY_TITLE );
		this.m_pPolicyPageObj.transform.FindChild("Label").GetComponent<UILabel>().text = msgMng.GetText( Msg.TIL_POLICY_LABEL );
		
		this.m_pPolicyPageObj.transform.FindChild("YesBtn/Label").GetComponent<UILabel>().text = msgMng.GetText( Msg.TIL_POLICY_BTN_YES );
		this.m_pPolicyPageObj.transform.FindChild("NoBtn/Label").GetComponent<UILabel>().text = msgMng.GetText( Msg.TIL_POLICY_BTN_NO );
		this.m_pPolicyPageObj.transform.FindChild("PolicyBtn/Label").GetComponent<UILabel>().text = msgMng.GetText( Msg.TIL_POLICY_TITLE );
		
		this.m_pCheckPageObj.transform.FindChild("Title").GetComponent<UILabel>().text = msgMng.GetText( Msg.TIL_POLICY_TITLE);
		this.m_pCheckPageObj.transform.FindChild("OkBtn/Label").GetComponent<UILabel>().text = msgMng.GetText( Msg.TIL_BTN_OK );
		this.m_pCheckPageObj.transform.FindChild("SelectBtn/YesBtn/Label").GetComponent<UILabel>().text = msgMng.GetText( Msg.TIL_BTN_YES );
		this.m_pCheckPageObj.transform.FindChild("SelectBtn/NoBtn/Label").GetComponent<UILabel>().text = msgMng.GetText( Msg.TIL_BTN_NO );
		
		// 注意警告
		this.m_pMessageObj.transform.FindChild("NoteMes/Title").GetComponent<UILabel>().text = msgMng.GetText( Msg.TIL_NOTE_TITLE );
		this.m_pMessageObj.transform.FindChild("NoteMes/Label").GetComponent<UILabel>().text = msgMng.GetText( Msg.TIL_NOTE_LABEL );
		
		this.m_pMessageObj.transform.FindChild("MinorMes/Title").GetComponent<UILabel>().text = msgMng.GetText( Msg.TIL_MINOR_TITLE );
		this.m_pMessageObj.transform.FindChild("MinorMes/Label").GetComponent<UILabel>().text = msgMng.GetText( Msg.TIL_MINOR_LABEL );
		
		// インストール
		this.m_pNameWindow.transform.FindChild("Title").GetComponent<UILabel>().text = msgMng.GetText( Msg.TIL_NAME_TITLE );
		this.m_pNameWindow.transform.FindChild("Message00").GetComponent<UILabel>().text = msgMng.GetText( Msg.TIL_NAME_MES00 );
		this.m_pNameWindow.transform.FindChild("Message01").GetComponent<UILabel>().text = msgMng.GetText( Msg.TIL_NAME_MES01 );
		this.m_pNameWindow.transform.FindChild("Btn/Label").GetComponent<UILabel>().text = msgMng.GetText( Msg.TIL_NAME_BTN_LABEL );
		
		this.m_pNameLabel.text = msgMng.GetText( Msg.TIL_NAME_ENTRY_LABEL );
		
		// SNS
		this.m_pSnsLoginBtn.transform.FindChild("Label").GetComponent<UILabel>().text = msgMng.GetText( Msg.IFO_LOGIN_LABEL );
		
		// リトライ回数初期化
		this.m_iRetryCount = 0;
	}
	
	/// <summary>
	/// Called once per frame; each case handles one State, and counters advanced here count frames.
	/// Transitions to screens usually set m_eFadeState and go through FadeInit.
	/// </summary>
	private void Update()
	{
		switch(this.m_eState)
		{
			// ************************************************
			// 初期化
			// ************************************************
			case TitleManager.State.None:
				// The first frame initialises everything and goes straight to SnsLogin; Logo and
				// Load are not entered on this path.
				this.Initialize();
				SocialManager.Instance.InitNotificationServices();
				FacebookManager.Instance.Initialize();
				this.m_eState = TitleManager.State.SnsLogin;
				
				// ローディングの表示
				this._SetFadeLoading(false);
				
				break;
				
			// ************************************************
			// ロゴ
			// ************************************************
			case TitleManager.State.Logo:
				this.m_iCount--;
				// Leaves after the countdown that FadeIn started (90 frames) or on a touch.
				if( this.m_iCount <= 0 || this.m_pInputMng.IsTouch() )
				{
					m_eState = TitleManager.State.Load;
				}
				break;
				
			// ************************************************
			// ポリシー説明画面
			// ************************************************
			case TitleManager.State.Policy:
				// Does nothing per frame; PolicyBtn moves on from here when the player accepts.
				break;
				
			// ************************************************
			// 注意メッセージ
			// ************************************************
			case TitleManager.State.MinorMes:
				this.m_iCount--;
				// Same 90-frame-or-touch exit as Logo, then fades to ServerProc to start
				// registration or login.
				if( this.m_iCount <= 0 || this.m_pInputMng.IsTouch() )
				{
					this.m_eState = TitleManager.State.FadeInit;
					this.m_eFadeState = TitleManager.State.ServerProc;
				}
				break;
				
			// ************************************************
			// 言語選択
			// ************************************************
			case TitleManager.State.SelectLang:
                // Polls the language dialog every frame and stores the chosen language as soon as
                // its flag is seen. Closing the dialog rebuilds messages and labels in that
                // language and opens the name entry screen.
                DialogBoxManager pDialogLang = GlobalVariable.Instance.GetDialogBoxManager();
                if (pDialogLang.IsEnglish())
                {
                    GlobalVariable.Instance.GetSystemData().SetLanguage(LanguageType.English);
                }
                else if (pDialogLang.IsThai())
                {
                    GlobalVariable.Instance.GetSystemData().SetLanguage(LanguageType.Thai);
                }
				if(pDialogLang.IsClose() == true) {
					// 文字の初期化
					MessageManager.Instance.Initialize(GlobalVariable.Instance.GetSystemData().GetLanguage());
					
					// テキストの初期化
					this._InitAllText();
					
					// ダイアログを閉じる
					GlobalVariable.Instance.CloseDialog();
					
					// 名前初期化
					this.m_bSetName = false;
					
					// アプリバージョン表記
					this.m_pAppVer.text = GlobalVariable.Instance.GetAppVersion();
					
					// 画面の表示状態を変更
					this.m_pTitleSplashObj.SetActive(true);
					this.m_pNameWindow.SetActive(true);
					// The SNS button is offered only to players not already signed in.
					if( SocialManager.Instance.IsSignin() == false ) {
						this.m_pSnsLoginBtn.SetActive(true);
					}
					m_eState = TitleManager.State.Installation;
				}
				break;
				
			// ************************************************
			// インストール画面
			// ************************************************
			case TitleManager.State.Installation:
				if(this.m_pKeyboard != null) {
					this.m_pNameLabel.text = m_pKeyboard.text;
				}
				
				if(this.m_bSetName == true)
				{
					// ダイアログを開く
					string strButton = MessageManager.Instance.GetText( Msg.TIL_NAME_BTN_LABEL );
					string strMessage = MessageManager.Instance.GetText( Msg.TIL_NAME_CHECK_MES, this.m_pNameLabel.text );
					// Names longer than 10 characters replace the confirmation text with a length
					// warning, e.g. an 11-character name. CheckNameDialog checks the length again
					// and returns to entry.
					if( 10 <  this.m_pNameLabel.text.Length ) {
						strMessage = MessageManager.Instance.GetText( Msg.TIL_NAME_NUM_CHECK );
					}
					GlobalVariable.Instance.ShowDialog(BtnType.OkBtn, strButton, strMessage, true);
					m_eState = TitleManager.State.CheckNameDialog;
				}
				break;
				
			case TitleManager.State.CheckNameDialog:
				DialogBoxManager pDialog = GlobalVariable.Instance.GetDialogBoxManager();
				
				// OK on a valid name starts a new save with that name and sends registration. The
				// fade target ServerProc is entered without a fade-in, where the Regist step polls
				// the reply.
				if(pDialog.IsOk() == true) {
					if( 10 < m_pNameLabel.text.Length) {
						GlobalVariable.Instance.CloseDialog();
						
						// 名前初期化
						this.m_bSetName = false;
						
						m_eState = TitleManager.State.Installation;
					}
					else {
						// データの初期化
						GlobalVariable.Instance.SetPlayerInfo(new PlayerSaveData());
						GlobalVariable.Instance.GetPlayerInfo().SetPlayerName(this.m_pNameLabel.text);
						
						// フラグ初期化
						this.m_iTutorial = false;
						m_eState = TitleManager.State.FadeInit;
						m_eFadeState = TitleManager.State.ServerProc;
						m_eServerProcState = TitleManager.ServerProcState.Regist;

					
						// サーバ通信
						this._SeverRegist();
						
						// デバック用ファイル保存
						FacilityDataManager.Instance.DebugFileSave(GlobalVariable.Instance.GetPlayerInfo());
					}
				}
				else if(pDialog.IsClose() == true) {
					// ダイアログを閉じる
					GlobalVariable.Instance.CloseDialog();
					
					// 名前初期化
					this.m_bSetName = false;
					
					m_eState = TitleManager.State.Installation;
				}
				break;
				
			// ************************************************
			// ロード
			// ************************************************
			case TitleManager.State.Load:
				// SNSログイン
				m_eState = TitleManager.State.SnsLogin;
				break;
				
			// ************************************************
			// SNSログイン開始
			// ************************************************
			case TitleManager.State.SnsLogin:
				// SNS setup is started only when an account ID is stored, the player is not signed
				// in and SocialManager is not already initialised. Otherwise it fades straight to
				// the policy screen, or to the notice if the policy was accepted before.
				bool bSnsInit = false;
				if(GlobalVariable.Instance.GetSystemData().accountID != String.Empty && SocialManager.Instance.IsSignin() == false) {
					bSnsInit = true;
				}
				if(SocialManager.Instance.IsInitialize() == true) {
					bSnsInit = false;
				}
				this.m_iConnectingTime = 0;
				this.m_bConnectingLabel = false;
				this.m_pLoginLoadingLabel.SetActive(false);
				
				if(bSnsInit == true) {
					SocialManager.Instance.Initialize();
					this.m_eState = TitleManager.State.SnsLoginWait;
				}
				else {
					this.m_eState = TitleManager.State.FadeInit;
					this.m_eFadeState = TitleManager.State.Policy;
					if(GlobalVariable.Instance.GetSystemData().policyFlag != 0) {
						this.m_eFadeState = TitleManager.State.MinorMes;
					}
				}
				break;
				
			// ************************************************
			// SNSログイン開始待ち
			// ************************************************
			case TitleManager.State.SnsLoginWait:
				// The connecting panel appears after 60 frames. The counter keeps running from
				// there, so the wait ends once it passes 3600 or SocialManager reports it is
				// initialised.
				bool bTimeOut = false;
				if(this.m_bConnectingLabel == false) {
					this.m_iConnectingTime++;
					if(this.m_iConnectingTime > 60) {
						this.m_bConnectingLabel = true;
						this.m_pLoginLoadingLabel.SetActive(true);
						Camera.main.backgroundColor = new Color(0.0f,0.0f,0.0f, 1.0f);
						this.m_pFadeMng.StartBlackFadeIn(1.0f);
					}
				}
				else {
					this.m_iConnectingTime++;
					if(this.m_iConnectingTime > 3600) {	// 1分待ってもSNSログイン失敗の場合は先に進める
						bTimeOut = true;
					}
				}
				
				// Same exit as SnsLogin: the policy screen for players who have not accepted it
				// (policyFlag 0), otherwise the notice.
				if(SocialManager.Instance.IsInitialize() == true || bTimeOut == true) {
					this.m_eState = TitleManager.State.FadeInit;
					this.m_eFadeState = TitleManager.State.Policy;
					if(GlobalVariable.Instance.GetSystemData().policyFlag != 0) {
						this.m_eFadeState = TitleManager.State.MinorMes;
					}
				}
				break;
				
			// ************************************************
			// サーバ処理
			// ************************************************
			case TitleManager.State.ServerProc:
				this._ServerConnectProc();
				break;
				
			// ************************************************
			// SNSログインボタン呼び出し待ち
			// ************************************************
			case TitleManager.State.SnsBtnLogin:
				// Waits for SocialManager. Not signed in returns to the state saved in
				// m_eBackState, while signed in without an account ID keeps waiting here.
				if(SocialManager.Instance.IsInitialize() == true) {
					if(SocialManager.Instance.IsSignin() == true) {
						if(GlobalVariable.Instance.GetSystemData().accountID != String.Empty)
						{
							this.m_pFadeMng.StartBlackFadeOut(1.0f);
							this.m_eState = TitleManager.State.SnsBtnFadeWait;
						}
					}
					else {
						this.m_eState = this.m_eBackState;
					}
				}
				break;
				
			// ************************************************
			// SNSボタン押下時のフェードアウト待ち
			// ************************************************
			case TitleManager.State.SnsBtnFadeWait:
				// After the fade out every title element is hidden. A GUID is created for a
				// signed-in account that lacks one, and the server sequence restarts from None so
				// it logs in under that identity.
				if(this.m_pFadeMng.IsFade() == true) {
					break;
				}
				
				this.m_pTitleSplashObj.SetActive(false);
				this.m_pTouchStart.SetActive(false);
				this.m_pLoadingLabel.SetActive(false);
				this.m_pLoginLoadingLabel.SetActive(false);
				this.m_pMessageBox.SetActive(false);
				this.m_pDebugFileLoadBtn.SetActive(false);
				this.m_pDebugFileLoadWindow.SetActive(false);
				this.m_pNameWindow.SetActive(false);
				this.m_pSplashLogoObj.SetActive(false);
				this.m_pMessageObj.SetActive(false);
				this.m_pUserPolicyObj.SetActive(false);
				this.m_pErrorMesObj.SetActive(false);
				this.m_pSnsLoginBtn.SetActive(false);
				
				this.m_pAppVer.text = String.Empty;
				this.m_pUserID.text = String.Empty;

				if(GlobalVariable.Instance.GetSystemData().accountID != String.Empty &&
				GlobalVariable.Instance.GetPlayerGUID() == String.Empty)
				{
					GlobalVariable.Instance.SetPlayerGUID(Guid.NewGuid().ToString());
				}
				
				this.m_eState = TitleManager.State.ServerProc;
				this.m_eServerProcState = TitleManager.ServerProcState.None;
				break;
				
			// ************************************************
			// 待機
			// ************************************************
			case TitleManager.State.Wait:
				// While the defense menu is open, this waits for it to close and then reruns the
				// server sequence through a fade. Otherwise it advances the save data download and
				// drops into Error when auto upload reports a failure.
				if(this.m_pDefenseMng != null) {
					if(this.m_pDefenseMng.IsClose() == true) {
						GlobalVariable.Instance.CloseDefenseMenu();
						this.m_pDefenseMng = null;

						this.m_eState = TitleManager.State.FadeInit;
						this.m_eFadeState = TitleManager.State.ServerProc;
						this.m_eServerProcState = TitleManager.ServerProcState.None;
					}
				}
				else {
					if(this.m_eServerProcState == TitleManager.ServerProcState.PlayerData)
					{
						this._ServerPlayerDataDownloadProc();
					}
					if(this.m_pAutoUploadProc.IsError() == true) {
						this.m_eState = TitleManager.State.Error;
						break;
					}
				}
				break;
				
			// ************************************************
			// フェードイン開始
			// ************************************************
			case TitleManager.State.FadeInit:
				// A target of End saves the system data and starts the transition. Otherwise, a
				// notice that was already shown is skipped and ServerProc is entered without
				// fading.
				if(this.m_eFadeState == TitleManager.State.End) {
					FacilityDataManager.Instance.SaveSystemData();
					this.m_pFadeMng.StartTransitionIn();
					this.m_eState = TitleManager.State.Fade;
				}
				else {
					if(this.m_eFadeState == TitleManager.State.MinorMes && GlobalVariable.Instance.IsNoteScreen() == true ) {
						this.m_bFade = false;
						m_eState = TitleManager.State.ServerProc;
						return;
					}
					// m_bFade is false before the first completed Fade, so the first transition
					// starts no fade out and Fade proceeds once any running fade ends.
					if(this.m_bFade == true) {
						this.m_pFadeMng.StartBlackFadeOut(1.0f);
					}
					this.m_eState = TitleManager.State.Fade;
				}
				break;
				
			case TitleManager.State.Fade:
				// Once no fade is running, this hides every title screen and closes dialogs. It
				// then shows the screen for m_eFadeState and starts a fade in, which FadeIn waits
				// for.
				if(this.m_pFadeMng.IsFade() == false)
				{
					if(this.m_eFadeState != TitleManager.State.End) {
						m_eState = TitleManager.State.FadeIn;
						this.m_bFade = true;

						// 画面の変更
						this.m_pSplashLogoObj.SetActive(false);
						this.m_pPolicyPageObj.SetActive(false);
						this.m_pCheckPageObj.SetActive(false);
						this.m_pMessageObj.SetActive(false);
						this.m_pTitleSplashObj.SetActive(false);
						this.m_pTouchStart.SetActive(false);
						this.m_pDebugFileLoadBtn.SetActive(false);
						this.m_pNameWindow.SetActive(false);
						GlobalVariable.Instance.CloseDialog();

						if(this.m_eFadeState == TitleManager.State.Logo) {
							this.m_pSplashLogoObj.SetActive(true);
						}
						else if(this.m_eFadeState == TitleManager.State.Policy) {
							this.m_pPolicyPageObj.SetActive(true);
							this.m_pUserPolicyObj.SetActive(true);
							this.m_pCheckPageObj.SetActive(false);
						}
						else if(this.m_eFadeState == TitleManager.State.MinorMes) {
							this.m_pMessageObj.SetActive(true);
							GlobalVariable.Instance.SetNoteScreen(true);
						}
						else if(this.m_eFadeState == TitleManager.State.SelectLang) {
							// アプリバージョン表記
							this.m_pAppVer.text = GlobalVariable.Instance.GetAppVersion();

							// 言語選択ダイアログを開く
							GlobalVariable.Instance.ShowDialog(
								BtnType.Langage,
								MessageManager.Instance.GetText( Msg.OPT_LANG ),
								MessageManager.Instance.GetText( Msg.OPT_LANG_MES )
							);

							this.m_pTitleSplashObj.SetActive(true);
						
							SoundManager.Instance.StopBGM();
							SoundManager.Instance.PlayBGM(BGM_LIST.SELECT_01, true);
						}
						else if(this.m_eFadeState == TitleManager.State.Installation) {
							// 名前初期化
							this.m_bSetName = false;
							
							// アプリバージョン表記
							this.m_pAppVer.text = GlobalVariable.Instance.GetAppVersion();

							// 画面の変更
							this.m_pTitleSplashObj.SetActive(true);
							this.m_pNameWindow.SetActive(true);
						}
						else if(this.m_eFadeState == TitleManager.State.Wait) {
							// 画面の表示状態を変更
							this.m_pTitleSplashObj.SetActive(true);
							this.m_pLoadingLabel.SetActive(true);
							
							// Keeps the loading label on while the save data is fetched.
							this.m_iTitleWaitTime = 150;
							
							// アプリバージョン表記
							this.m_pAppVer.text = GlobalVariable.Instance.GetAppVersion();
							// ユーザーID表記
							this.m_pUserID.text = MessageManager.Instance.GetText(Msg.TIL_USER_ID_LABEL, GlobalVariable.Instance.NumberSpacing(int.Parse(GlobalVariable.Instance.GetServerPID()), true));

							SoundManager.Instance.StopBGM();
							SoundManager.Instance.PlayBGM(BGM_LIST.TITLE, false);
							
							// A battle end time later than now means a defense is running: its
							// menu is shown and the download is skipped. After the login reply
							// sets the end time to now when no battle runs, this test is false.
							if(GlobalVariable.Instance.GetBattleEndTime() > GlobalVariable.Instance.GetNowTime()) {
								GlobalVariable.Instance.ShowDefenseNowMenu(GlobalVariable.Instance.GetBattleEndTime());
								this.m_pDefenseMng = GlobalVariable.Instance.GetDefenseMenuManager();
								this.m_pTouchStart.SetActive(false);
								this.m_pLoadingLabel.SetActive(false);
							}
							else {
								this._ServerPlayerDataDownload();
							}
							NoahManager.Instance.ShowBannerRequest();
							
							// 自動アップロード開始
							// 防衛戦中は起動しない
							if( this.m_pDefenseMng == null )
							{
								FacilityAutoUpload.Instance.StartAutoUpdate(10);
							}
						}
						else {
							// Targets without a screen here, such as ServerProc, are entered at
							// once with no fade in.
							m_eState = this.m_eFadeState;
							this.m_bFade = false;
						}
						
						if(this.m_bFade == true) {
							this.m_pFadeMng.StartBlackFadeIn(1.0f);
						}
					}
					else {
						// The End target: once the transition finishes, save once more and enter
						// End, which loads the next scene.
						GlobalVariable.Instance.SetAndroidNavigationBar(false);
						FacilityDataManager.Instance.SaveSystemData();
						m_eState = TitleManager.State.End;
					}
				}
				break;
				
			// ************************************************
			// フェードイン待ち
			// ************************************************
			case TitleManager.State.FadeIn:
				if(this.m_pFadeMng.IsFade() == false)
				{
					// Every state reached through a fade starts with a 90-frame countdown, used by
					// Logo, MinorMes and Erase.
					this.m_iCount = 90;
					m_eState = this.m_eFadeState;
				}
				break;
				
			// ************************************************
			// データファイル・消去
			// ************************************************
			case TitleManager.State.Erase:
				this.m_iCount--;
				// When the countdown ends, this fades to name entry.
				if(this.m_iCount <= 0) {
					this.m_iTutorial = true;
					this.m_eState = TitleManager.State.FadeInit;
					this.m_eFadeState = TitleManager.State.Installation;
					this.m_bRegistFlag = true;
				}
				break;
				
			// ************************************************
			// エラー処理
			// ************************************************
			case TitleManager.State.Error:
				DialogBoxManager pDialogManager = GlobalVariable.Instance.GetDialogBoxManager();
				// The social button opens the page for the current language and clears the dialog
				// flags, staying in Error.
				if(pDialogManager.IsFacebook() == true) {
					string strUrl = this.facebookURL_JP;				// 日
					if(GlobalVariable.Instance.GetSystemData().GetLanguage() != LanguageType.Japanese) {
						strUrl = this.facebookURL_US;					// 英
					}
					Application.OpenURL(strUrl);
					pDialogManager.AllFlagOff();
				}
				else if(pDialogManager.IsOk() == true) {
					// For error code "0018" a fixed store link is opened before the usual OK
					// handling.
					if(pDialogManager.GetErrorCode() == "0018")
					{
						string strUrl = String.Empty;
						strUrl = "market://details?id=com.drareza.fortrider";		// play側で起動する
						if(strUrl != String.Empty) {
							Application.OpenURL(strUrl);
						}
					}

					// After OK the dialog closes and auto upload is reset, then a 90-frame wait
					// under a black fade follows before retrying.
					GlobalVariable.Instance.CloseDialog();
					this.m_pAutoUploadProc.Initialize();
					this.m_iTitleWaitTime = 90;
					this.m_eState = TitleManager.State.ErrorWait;
					this.m_pFadeMng.StartBlackFadeOut(1.0f);
				}
				break;
				
			// ************************************************
			// エラー後の待機(初期化時にサーバーではなく端末データの参照を行う)
			// ************************************************
			case TitleManager.State.ErrorWait:
				this.m_iTitleWaitTime--;
				// Restarts the server sequence from None, which decides again between language
				// selection and login.
				if(this.m_iTitleWaitTime <= 0) {
					this.m_iTitleWaitTime = 0;
					this.m_eState = TitleManager.State.ServerProc;
					this.m_eServerProcState = TitleManager.ServerProcState.None;
					this.m_pTitleSplashObj.SetActive(false);
				}
				break;
				
			// ************************************************
			// 終了
			// ************************************************
			case TitleManager.State.End:
				// Closes the banner, marks the title as the previous scene and loads "MapEditor",
				// then drops the carried-over loading object.
				NoahManager.Instance.CloseBannerRequest();
				
				// 読み込むシーン指定
				GlobalVariable.Instance.LastSceneMode = SceneMode.Title;
				Application.LoadLevel("MapEditor");
				
				// ローディングの解除
				if(this.m_pLoadingObj != null) {
					Destroy(this.m_pLoadingObj);
				}
				break;
		}
	}
	#endregion

	#region GameEventFunctions
	public void ErroeMessageInit(string sTitle, string sLabel)
	{
		// Shows the error panel with the given texts; it does not change m_eState, and ErrorMesBtn
		// hides it again.
		this.m_pErrorMesObj.SetActive(true);
		
		this.m_pErrorMesObj.transform.FindChild("Title").GetComponent<UILabel>().text = sTitle;
		this.m_pErrorMesObj.transform.FindChild("Label").GetComponent<UILabel>().text = sLabel;
	}
	
	public void ErrorMesBtn()
	{
		this.m_pErrorMesObj.SetActive(false);
		
		SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
	}
	
	/**
	 * @brief	スタートボタン押下時
	 */
	public void OnStartButtonClick()
	{
		// Accepted only in Wait with no defense menu open and after _LoadModel has set the server
		// step to End. It then fades to End and stops auto upload.
		if(this.m_eState != TitleManager.State.Wait) {
			return;
		}
		if(this.m_pDefenseMng != null) {
			return;
		}
		if(this.m_eServerProcState != TitleManager.ServerProcState.End) {
			return;
		}
		
		NoahManager.Instance.CloseBannerRequest();
		
		this.m_eState = TitleManager.State.FadeInit;
		this.m_eFadeState = TitleManager.State.End;
		SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
		
		FacilityAutoUpload.Instance.StopAutoUpdate();
	}
	
	/**
	 * @brief	全データの削除ウィンドウ開く
	 */
	public void OnDataEraseButtonClick()
	{
		// Shows the erase confirmation box; OnNoButtonClick hides it.
		this.m_pMessageBox.SetActive(true);
	}
	
	public void OnNoButtonClick()
	{
		this.m_pMessageBox.SetActive(false);
	}
	
	/**
	 * @brief	デバック用ファイル読み込みボタン押下時
	 */
	public void OnDebugLoadButtonClick()
	{
		// DebugFileLoad has no case in Update, so the frame loop idles until an NPC icon click in
		// InuOnButtonClick sets Wait.
		this.m_eState = TitleManager.State.DebugFileLoad;
		this.m_pDebugFileLoadBtn.SetActive(false);
		this.m_pDebugFileLoadWindow.SetActive(true);
		this.m_pMessageBox.SetActive(false);
	}
	
	/**
	 * @brief	名前入力ウィンドウが押下された場合
	 */
	public void ClickNameWindow()
	{
		// Clears the placeholder text before opening the keyboard. For languages other than
		// Japanese a second Open with the ASCII-capable type replaces the stored keyboard.
		if(m_pNameLabel.text == MessageManager.Instance.GetText( Msg.TIL_NAME_ENTRY_LABEL ) ) {
			m_pNameLabel.text = String.Empty;
		}
		m_pKeyboard = TouchScreenKeyboard.Open(m_pNameLabel.text, TouchScreenKeyboardType.Default);
		if(GlobalVariable.Instance.GetSystemData().GetLanguage() != LanguageType.Japanese) {
			this.m_pKeyboard = TouchScreenKeyboard.Open(m_pNameLabel.text, TouchScreenKeyboardType.ASCIICapable);
		}
	}
	
	/**
	 * @brief	名前決定ボタンが押下された場合
	 */
	public void SetNameBtn()
	{
		// Validates the typed name in order: keyboard opened, text not empty, not only spaces, and
		// accepted by NgWordManager. Each failure shows the error panel and returns; success sets
		// m_bSetName for the Installation state.
		SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);

		if(this.m_pKeyboard == null) {
			this.ErroeMessageInit(MessageManager.Instance.GetText(Msg.TIL_NAME_BTN_LABEL),
				MessageManager.Instance.GetText(Msg.TIL_NAME_TITLE));
			return;
		}

		m_pNameLabel.text = m_pKeyboard.text;
		
		DebugLog.Log(m_pNameLabel.text);
		if(m_pNameLabel.text == String.Empty)
		{
			this.ErroeMessageInit(MessageManager.Instance.GetText(Msg.TIL_NAME_BTN_LABEL),
				MessageManager.Instance.GetText(Msg.TIL_NAME_TITLE));
			return;
		}

		// スペースチェック
		int iCheckCode = 0;
		for (int lop = 0; lop < this.m_pNameLabel.text.Length; lop++)
		{
			switch (this.m_pNameLabel.text[lop])
			{
				case ' ':  iCheckCode++; break;
				case '　': iCheckCode++; break;
			}
		}
		if (iCheckCode == this.m_pNameLabel.text.Length)
		{
			this.ErroeMessageInit(MessageManager.Instance.GetText(Msg.TIL_NAME_BTN_LABEL),
			                      MessageManager.Instance.GetText(Msg.DLG_NGWORD_NAME_MSG));
			return;
		}

		if(this.m_pNgWordManager.CheckText( m_pNameLabel.text ) == false) {
			this.ErroeMessageInit(
				MessageManager.Instance.GetText(Msg.TIL_NAME_BTN_LABEL),
				MessageManager.Instance.GetText( Msg.DLG_NGWORD_NAME_MSG )
			);
			return;
		}

		this.m_bSetName = true;
		SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
	}
	
	/**
	 * @brief	Debug用ファイル呼び出しボタンが押下された場合
	 */
	public void InuOnButtonClick(GameObject obj)
	{
		// 払い戻し案内ボタン
		if(obj == this.m_pPaymentInfoBtnObj) {
			// Shared click handler that checks, in order, the refund button, the NPC icons and the
			// SNS button. Anything not returned from earlier is passed on to PolicyBtn.
			GlobalVariable.Instance.ShowBrowser(this.m_strPaymentInfoURL);
			return;
		}

		// NPCボタン
		for(int i = 0; i < this.m_pIconObjectList.Count; i++)
		{
			GameObject listItem = this.m_pIconObjectList[i];
			if(listItem == obj) {
				NpcListItem listIconLink = listItem.GetComponent<NpcListItem>();
				if(listIconLink.GetData() == null) {
					GlobalVariable.Instance.SetDefaultSaveData();
				}
				else {
					GlobalVariable.Instance.SetPlayerInfo(listIconLink.GetData());
				}
				// Names the debug file by the icon index padded to three digits, e.g. index 7
				// gives "NPC/npc_007.txt".
				FacilityDataManager.Instance.SetDebugFileName("NPC/npc_" + listIconLink.GetIndex().ToString("d3") + ".txt");

				this.m_pDebugFileLoadBtn.SetActive(true);
				this.m_pDebugFileLoadWindow.SetActive(false);
				this.m_pMessageBox.SetActive(false);
				
				m_eState = TitleManager.State.Wait;
				
				return;
			}
		}

		// SNSログインボタン
		if(obj == this.m_pSnsLoginBtn) {
			// SNS login from the button is allowed only on the title wait screen or on name entry,
			// and SnsBtnLogin returns to the saved state if no sign-in results.
			if(this.m_eState == TitleManager.State.Wait || this.m_eState == TitleManager.State.Installation)
			{
				SocialManager.Instance.Initialize();
				
				this.m_eBackState = this.m_eState;
				this.m_eState = TitleManager.State.SnsBtnLogin;
				SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
			}
		}
		
		// 規約説明画面
		this.PolicyBtn(obj);
	}
	
	/**
	 * @brief	ポリシー喚起パネル内のボタンが押下された場合
	 */
	public void PolicyBtn(GameObject obj)
	{
		// Compares the clicked object with each policy button, looking each one up by path.
		// bDecision selects the enter or cancel sound; an object matching none of them leaves it
		// true, so the enter sound plays.
		bool bDecision = true;
		
		// ページ移行「はい」
		if(obj == this.m_pPolicyPageObj.transform.FindChild("YesBtn").gameObject)
		{
			// ポリシーページ移行
			this.m_pPolicyPageObj.SetActive(false);
			this.m_pCheckPageObj.SetActive(true);
			this.m_pCheckPageObj.transform.FindChild("SelectBtn").gameObject.SetActive(true);
			this.m_pCheckPageObj.transform.FindChild("OkBtn").gameObject.SetActive(false);
			this.m_pCheckPageObj.transform.FindChild("Label").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.TIL_POLICY_WARNING);
		}
		// ページ移行「いいえ」
		else if(obj == this.m_pPolicyPageObj.transform.FindChild("NoBtn").gameObject)
		{
			// ポリシーページ移行
			this.m_pPolicyPageObj.SetActive(false);
			this.m_pCheckPageObj.SetActive(true);
			this.m_pCheckPageObj.transform.FindChild("SelectBtn").gameObject.SetActive(false);
			this.m_pCheckPageObj.transform.FindChild("OkBtn").gameObject.SetActive(true);
			this.m_pCheckPageObj.transform.FindChild("Label").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.TIL_POLICY_INDUCTION);
			
			bDecision = false;
		}
		// 規約閲覧
		else if(obj == this.m_pPolicyPageObj.transform.FindChild("PolicyBtn").gameObject)
		{
			string strUrl = this.m_sSmartPhonePolicyURL_JP;		//日本版
			if(GlobalVariable.Instance.GetSystemData().GetLanguage() != LanguageType.Japanese) {
				strUrl = this.m_sSmartPhonePolicyURL_US;		//海外版
			}
			GlobalVariable.Instance.ShowBrowser(strUrl);
		}
		// (YES/NO)注意事項
		// の「OK」
		else if(obj == this.m_pCheckPageObj.transform.FindChild("OkBtn").gameObject) {
			// ポリシーページ移行
			this.m_pPolicyPageObj.SetActive(true);
			this.m_pCheckPageObj.SetActive(false);
		}
		else if(obj == this.m_pCheckPageObj.transform.FindChild("SelectBtn/YesBtn").gameObject) {
			// ポリシー同意
			if(GlobalVariable.Instance.GetSystemData().policyFlag == 1) {
				return;
			}

			// ゲーム開始
			this.m_eState = TitleManager.State.FadeInit;
			this.m_eFadeState = TitleManager.State.MinorMes;
			// The stored flag makes later launches skip the policy screen; FadeInit saves system
			// data only when its target is End.
			GlobalVariable.Instance.GetSystemData().policyFlag = 1;
		}
		else if(obj == this.m_pCheckPageObj.transform.FindChild("SelectBtn/NoBtn").gameObject) {
			// ポリシーページ移行
			this.m_pPolicyPageObj.SetActive(true);
			this.m_pCheckPageObj.SetActive(false);

			bDecision = false;
		}
		
		// SEの再生
		if(bDecision == true) {
			SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
		}
		else {
			SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
		}
	}
	
	public void _DebugNpcFileLoad()
	{
		// Starts the NPC icon list empty; InuOnButtonClick compares clicked objects against it.
		this.m_pIconObjectList = new List<GameObject>();
	}
	#endregion

#region サーバ通信
	/**
	 * @brief	サーバ通信処理
	 */
	private void _ServerConnectProc()
	{
		// One step of the server sequence per frame. None picks registration or login, Regist and
		// Login poll their replies, TitleLoad waits for the texture and any receipt, and End fades
		// to the title wait screen.
		GlobalVariable pGlobal = GlobalVariable.Instance;
		
		switch(this.m_eServerProcState)
		{
			case TitleManager.ServerProcState.None:
				// Keeps GUID and UID in step: a stored GUID becomes the UID, otherwise an existing
				// UID is copied into the GUID.
				if(pGlobal.GetPlayerGUID() != String.Empty) {
					pGlobal.SetPlayerUID(pGlobal.GetPlayerGUID());
				}
				else if(pGlobal.GetPlayerGUID() == String.Empty && pGlobal.GetPlayerUID() != String.Empty) {
					pGlobal.SetPlayerGUID(pGlobal.GetPlayerUID());
				}
				
				// With no UID the player has never registered, so the sequence stops here and the
				// language selection screen opens; registration is sent after the name is
				// confirmed.
				if(pGlobal.GetPlayerUID() == String.Empty) {
					// 未登録の場合は言語選択から
					pGlobal.SetPlayerUID(String.Empty);
					this.m_eServerProcState = TitleManager.ServerProcState.None;
					Camera.main.backgroundColor = new Color(0.0f,0.0f,0.0f, 1.0f);
					this.m_eState = TitleManager.State.FadeInit;
					this.m_eFadeState = TitleManager.State.SelectLang;
				}
				else {
					NoahManager.Instance.Initialize(true);
					this._ServerLogin();
					this.m_eServerProcState = TitleManager.ServerProcState.Login;
				}
				break;
				
			case TitleManager.ServerProcState.Regist:
				// After registration succeeds, None runs again, now finds the UID stored by
				// _SeverRegistProc and logs in.
				if(this._SeverRegistProc() == true) {
					this.m_eServerProcState = TitleManager.ServerProcState.None;
				}
				break;
				
			case TitleManager.ServerProcState.Login:
				// A successful login saves the system data and reloads the title texture, which
				// clears and raises m_bTitleLoading again.
				if(this._ServerLoginProc() == true) {
					FacilityDataManager.Instance.SaveSystemData();
					this._InitTitleTexture();
					this.m_eServerProcState = TitleManager.ServerProcState.TitleLoad;
				}
				break;
				
			case TitleManager.ServerProcState.TitleLoad:
				if(this.m_bTitleLoading == true) {
					// 未送信のレシートがある場合は送信
					if(pGlobal.GetSystemData().GetSignedData() != String.Empty) {
						this._SendReceipt();
						break;
					}
					this.m_eServerProcState = TitleManager.ServerProcState.End;
				}
				break;
				
			case TitleManager.ServerProcState.SendRecipt:
				if(this._SendReceiptProc() == true) {
					this.m_eServerProcState = TitleManager.ServerProcState.End;
				}
				break;
				
			case TitleManager.ServerProcState.End:
				// Fades to the title wait screen, where the save data download starts; the SNS
				// button is shown only when not signed in.
				this.m_eState = TitleManager.State.FadeInit;
				this.m_eFadeState = TitleManager.State.Wait;
				Camera.main.backgroundColor = new Color(0.0f,0.0f,0.0f, 1.0f);
				
				this.m_pSnsLoginBtn.SetActive(false);
				if(SocialManager.Instance.IsSignin() == false) {
					this.m_pSnsLoginBtn.SetActive(true);
				}
				break;
		}
	}
	
	/**
	 * @brief	ローディング表示の切り替え
	 */
	private void _SetFadeLoading(bool bFlag)
	{
		// Does nothing when no loading object was carried over. Otherwise it shows or hides that
		// object, sets the fade GUI to the opposite state and picks the camera background.
		if(this.m_pLoadingObj == null) {
			return;
		}
		
		this.m_pLoadingObj.SetActive(bFlag);
		FadeManager.Instance.SetGUIActive(!bFlag);
		Camera.main.backgroundColor = bFlag ? new Color(0.0f,0.0f,0.0f) : new Color(255.0f,255.0f,255.0f);
	}
	
	/// <summary>
	/// Sends registration. A GUID is created if missing and used as the uid, platform is "5" on
	/// iPhone, "4" on Android and "0" elsewhere, and the player name goes as Base64. It resets the
	/// connecting counters so _SeverRegistProc counts from zero.
	/// </summary>
	private void _SeverRegist()
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
		
		string	uid			= String.Empty;		// ユーザーID2回目以降
		string	snsid		= String.Empty;		// SNSID SNS利用時
		string	platform	= "0";
		string	area		= "1";				// 1:日本2:海外
		
		if(pGlobal.GetPlayerGUID() == String.Empty) {
			pGlobal.SetPlayerGUID(Guid.NewGuid().ToString());
		}
		uid = pGlobal.GetPlayerGUID();
		DebugLog.Log("Social ID[ "+GlobalVariable.Instance.GetSystemData().accountID+"]");
		if(pGlobal.GetSystemData().accountID != String.Empty) {
			snsid = "&snsid="+pGlobal.GetSystemData().accountID;
		}
		
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			platform = "5";
		} else if(Application.platform == RuntimePlatform.Android) {
			platform = "4";
		}
		
		this.m_iConnectingTime = 0;
		this.m_bConnectingLabel = false;
		this.m_pLoginLoadingLabel.SetActive(false);

		_regist_send_info info = new _regist_send_info();
		info.platformtype	= platform;
		info.arealocate		= area;
		info.sName	 		= pGlobal.ConvertStringToBase64( pGlobal.GetUserName() );
		info.onlineid 		= string.Empty;
		this.m_pConnectInfo = this.m_pNetMng.Connect("regist", uid, null, JsonMapper.ToJson(info), false);
	}
	
	/// <summary>
	/// Returns true only after a "0000" reply whose uid has been stored. Otherwise it returns false
	/// and either keeps waiting, resends with a new GUID, or moves m_eState to Error or ServiceEnd.
	/// </summary>
	private bool _SeverRegistProc()
	{
		if(this.m_pConnectInfo.IsEnd() == false) {
			if(this.m_bConnectingLabel == false) {
				this.m_iConnectingTime++;
				if(this.m_iConnectingTime > 60) {
					this.m_bConnectingLabel = true;
					this.m_pLoginLoadingLabel.SetActive(true);
					Camera.main.backgroundColor = new Color(0.0f,0.0f,0.0f, 1.0f);
					this.m_pFadeMng.StartBlackFadeIn(1.0f);
				}
			}
			return false;
		}
		
		this.m_iConnectingTime = 0;
		this.m_bConnectingLabel = false;
		this.m_pLoginLoadingLabel.SetActive(false);
		this.m_pFadeMng.StartBlackFadeOut(0.0f);
		
		GlobalVariable pGlobal = GlobalVariable.Instance;

		ResultRegist result = new ResultRegist();
		try
		{
			result.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
		}
		catch
		{
			// An unparsable reply containing one of these connection texts is shown as service
			// end. Any other parse failure becomes error Err_9000.
			if(m_pConnectInfo.GetDownloadText().Contains("Host not found") ||
			   m_pConnectInfo.GetDownloadText().Contains("couldn't connect to host") ||
			   m_pConnectInfo.GetDownloadText().Contains("hostname") ||
			   m_pConnectInfo.GetDownloadText().Contains("404"))
			{
				// 各種情報の初期化
				this.m_iConnectingTime = 0;
				this.m_bConnectingLabel = false;
				this.m_pLoginLoadingLabel.SetActive(false);
				this.m_iRetryCount = 0;
				
				// フェードアウト
				this.m_pFadeMng.StartBlackFadeIn(1.0f);
				// オブジェクト初期化
				this.m_pTitleSplashObj.SetActive(true);
				
				// バージョン
				this.m_pAppVer.text = GlobalVariable.Instance.GetAppVersion();
				// ユーザーID表記
				if(GlobalVariable.Instance.GetServerPID() != String.Empty) {
					this.m_pUserID.text = MessageManager.Instance.GetText(Msg.TIL_USER_ID_LABEL, GlobalVariable.Instance.NumberSpacing(int.Parse(GlobalVariable.Instance.GetServerPID()), true));
				}
				
				Camera.main.backgroundColor = new Color(0.0f,0.0f,0.0f, 1.0f);
				
				// ローディングの解除
				this._SetFadeLoading(false);
				
				// サービス終了表示
				this.m_pServiceCloseDlgObj.SetActive(true);
				this.m_pServiceCloseDlgObj.transform.FindChild("Title").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.DLG_NOTICE_TITLE );
				this.m_pServiceCloseDlgObj.transform.FindChild("Label").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.DLG_SERVICE_END );

				// ServiceEnd has no case in Update, so the frame loop does nothing further after
				// this panel is shown.
				this.m_eState = TitleManager.State.ServiceEnd;
				this.m_pSnsLoginBtn.SetActive(false);
				
				return false;
			}
			
			// フェードアウト
			this.m_pFadeMng.StartBlackFadeIn(1.0f);
			// オブジェクト初期化
			this.m_pTitleSplashObj.SetActive(true);
			
			// バージョン
			this.m_pAppVer.text = GlobalVariable.Instance.GetAppVersion();
			
			Camera.main.backgroundColor = new Color(0.0f,0.0f,0.0f, 1.0f);
			
			// ローディングの解除
			this._SetFadeLoading(false);
			
			// エラー表示
			result.code = ErrorCode.Err_9000;
			GlobalVariable.Instance.ShowErrorDialog(result.code);
			
			this.m_eState = TitleManager.State.Error;
			return false;
		}
		
		if(this.m_pConnectInfo.IsError() == true || result.code != "0000")
		{
			DebugLog.Log( m_pConnectInfo.GetDownloadText() );
			
			// Code "0100" replaces the GUID, clears the UID and sends registration again at once;
			// the step stays Regist and polls the new request.
			if( result.code == "0100") {
				// uidエラー
				pGlobal.SetPlayerGUID(Guid.NewGuid().ToString());
				pGlobal.SetPlayerUID(String.Empty);
				this._SeverRegist();
				return false;
			}
			else if( result.code == ErrorCode.Err_9899 ) {
				// サービス終了
				// 各種情報の初期化
				this.m_iConnectingTime = 0;
				this.m_bConnectingLabel = false;
				this.m_pLoginLoadingLabel.SetActive(false);
				this.m_iRetryCount = 0;
				
				// フェードアウト
				this.m_pFadeMng.StartBlackFadeIn(1.0f);
				// オブジェクト初期化
				this.m_pTitleSplashObj.SetActive(true);
				
				// バージョン
				this.m_pAppVer.text = GlobalVariable.Instance.GetAppVersion();
				
				Camera.main.backgroundColor = new Color(0.0f,0.0f,0.0f, 1.0f);
				
				// ローディングの解除
				this._SetFadeLoading(false);
				
				// サービス終了表示
				this.m_pServiceCloseDlgObj.SetActive(true);
				this.m_pServiceCloseDlgObj.transform.FindChild("Title").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.DLG_NOTICE_TITLE );
				this.m_pServiceCloseDlgObj.transform.FindChild("Label").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.DLG_SERVICE_END );

				this.m_eState = TitleManager.State.ServiceEnd;
				this.m_pSnsLoginBtn.SetActive(false);
				
				FacilityDataManager.Instance.SaveSystemData();
				
				return false;
			}
			
			// フェードアウト
			this.m_pFadeMng.StartBlackFadeIn(1.0f);
			// オブジェクト初期化
			this.m_pTitleSplashObj.SetActive(true);
			
			// バージョン
			this.m_pAppVer.text = GlobalVariable.Instance.GetAppVersion();
			
			Camera.main.backgroundColor = new Color(0.0f,0.0f,0.0f, 1.0f);
			
			// ローディングの解除
			this._SetFadeLoading(false);
			
			// エラー表示
			GlobalVariable.Instance.ShowErrorDialog(result.code);
			
			this.m_eState = TitleManager.State.Error;
			return false;
		}
		
		// Stored here so the following None step passes it to login.
		pGlobal.SetPlayerUID(result.uid);
		return true;
	}
	
	/// <summary>
	/// Resets the connecting counters before the first login; retries call _ServerLoginMain
	/// directly so the panel timing is not restarted.
	/// </summary>
	private void _ServerLogin()
	{
		this.m_iConnectingTime = 0;
		this.m_bConnectingLabel = false;
		this.m_pLoginLoadingLabel.SetActive(false);
		
		// サーバログイン
		this._ServerLoginMain();
	}
	
	/// <summary>
	/// Builds the login body from the push token, the stored account ID, language "1" or "2" for
	/// other than Japanese, the fixed app version and the device model. It is sent under the player
	/// UID with no session ID.
	/// </summary>
	private void _ServerLoginMain()
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
		SocialManager pSocialMng = SocialManager.Instance;
		
		string	snsid		= String.Empty;		// SNSID SNS利用時
		string	token		= String.Empty;		// プッシュトークン
		string	language	= "1";				// 1:日本2:海外
		
		token = pSocialMng.GetNotificationToken();
		
		DebugLog.Log("Social ID[ "+pSocialMng.GetSosialID()+"]");
		if(pGlobal.GetSystemData().accountID != String.Empty) {
			snsid = pGlobal.GetSystemData().accountID;
		}
		
		if(GlobalVariable.Instance.GetSystemData().GetLanguage() != LanguageType.Japanese) {
			language = "2";
		}
		_login_send_info info = new _login_send_info();
		info.pushdeviceid	= token;
		info.snsid	 		= snsid;
		info.language		= language;
		info.appversion		= 1001004;
		info.devicename		= SystemInfo.deviceModel;
		info.ticket_data	= String.Empty;
		this.m_pConnectInfo = this.m_pNetMng.Connect("login", pGlobal.GetPlayerUID(), null, JsonMapper.ToJson( info ), false);
	}
	
	/// <summary>
	/// Runs in stages across frames: wait for the request, wait out a retry delay, wait up to 150
	/// frames for NoahManager, then parse. Errors, service closure and success each end
	/// differently. Returns true only after the reply has been applied to GlobalVariable.
	/// </summary>
	private bool _ServerLoginProc()
	{
		// 通信が終了するまで待機
		if(this.m_pConnectInfo.IsEnd() == false) {
			if(this.m_bConnectingLabel == false) {
				this.m_iConnectingTime++;
				if(this.m_iConnectingTime > 60) {
					this.m_bConnectingLabel = true;
					this.m_pLoginLoadingLabel.SetActive(true);
					Camera.main.backgroundColor = new Color(0.0f,0.0f,0.0f, 1.0f);
					this.m_pFadeMng.StartBlackFadeIn(1.0f);
				}
			}
			return false;
		}
		
		// A finished failed request stays in m_pConnectInfo, so this countdown runs after the
		// first stage and then sends a new login that the first stage waits on.
		if(this.m_bRetryWait == true)
		{
			this.m_iRetryWaitTime--;
			if(this.m_iRetryWaitTime <= 0) {
				this.m_bRetryWait = false;
				this.m_iRetryWaitTime = 0;
				if(this.m_bConnectingLabel == false) {
					this.m_bConnectingLabel = true;
					this.m_pLoginLoadingLabel.SetActive(true);
					Camera.main.backgroundColor = new Color(0.0f,0.0f,0.0f, 1.0f);
					this.m_pFadeMng.StartBlackFadeIn(1.0f);
				}
				this._ServerLoginMain();
			}
			return false;
		}
		
		if(NoahManager.Instance.IsRequestEnd() == false)
		{
			if(this.m_bConnectingLabel == false) {
				this.m_iConnectingTime++;
				if(this.m_iConnectingTime > 60) {
					this.m_bConnectingLabel = true;
					this.m_pLoginLoadingLabel.SetActive(true);
					Camera.main.backgroundColor = new Color(0.0f,0.0f,0.0f, 1.0f);
					this.m_pFadeMng.StartBlackFadeIn(1.0f);
				}
			}
			
			// Frames 0 to 149 return early. On the next pass the counter resets and the reply is
			// processed even if the request is still open.
			if(m_iNoahReqCount < 150)
			{
				m_iNoahReqCount++;
				return false;
			}
			m_iNoahReqCount = 0;
		}
		
		// 結果系
		GlobalVariable pGlobal = GlobalVariable.Instance;

		ResultLogin result = new ResultLogin();
		try
		{
			result.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
		}
		// エラーが起きた場合はエラー扱い
		catch
		{
			// Connection failure texts go straight to error Err_5999 with no retry.
			if(m_pConnectInfo.GetDownloadText().Contains("Host not found") ||
			   m_pConnectInfo.GetDownloadText().Contains("couldn't connect to host") ||
			   m_pConnectInfo.GetDownloadText().Contains("hostname") ||
			   m_pConnectInfo.GetDownloadText().Contains("404"))
			{
				// 各種情報の初期化
				this.m_iConnectingTime = 0;
				this.m_bConnectingLabel = false;
				this.m_pLoginLoadingLabel.SetActive(false);
				this.m_iRetryCount = 0;

				// フェードアウト
				this.m_pFadeMng.StartBlackFadeIn(1.0f);
				// オブジェクト初期化
				this.m_pTitleSplashObj.SetActive(true);
				
				// バージョン
				this.m_pAppVer.text = GlobalVariable.Instance.GetAppVersion();
				// ユーザーID表記
				if(GlobalVariable.Instance.GetServerPID() != String.Empty) {
					this.m_pUserID.text = MessageManager.Instance.GetText(Msg.TIL_USER_ID_LABEL, GlobalVariable.Instance.NumberSpacing(int.Parse(GlobalVariable.Instance.GetServerPID()), true));
				}
				
				Camera.main.backgroundColor = new Color(0.0f,0.0f,0.0f, 1.0f);
				
				// ローディングの解除
				this._SetFadeLoading(false);
				
				// サーバメンテナンス中
				
				// エラー表示
				result.code = ErrorCode.Err_5999;
				GlobalVariable.Instance.ShowErrorDialog(result.code);
				
				this.m_eState = TitleManager.State.Error;
				this.m_pSnsLoginBtn.SetActive(false);

				return false;
			}
			
			// リトライ回数設定
			this.m_iRetryCount++;
			// Parse failures 1 to 3 wait 60 frames and resend the login; the fourth shows Err_0532
			// and resets the count.
			if(this.m_iRetryCount > 3) {
				// リトライ回数が以上を超えた場合は
				// 各種情報の初期化
				this.m_iConnectingTime = 0;
				this.m_bConnectingLabel = false;
				this.m_pLoginLoadingLabel.SetActive(false);
				this.m_iRetryCount = 0;

				// フェードアウト
				this.m_pFadeMng.StartBlackFadeIn(1.0f);
				// オブジェクト初期化
				this.m_pTitleSplashObj.SetActive(true);
				
				// バージョン
				this.m_pAppVer.text = GlobalVariable.Instance.GetAppVersion();
				// ユーザーID表記
				if(GlobalVariable.Instance.GetServerPID() != String.Empty) {
					this.m_pUserID.text = MessageManager.Instance.GetText(Msg.TIL_USER_ID_LABEL, GlobalVariable.Instance.NumberSpacing(int.Parse(GlobalVariable.Instance.GetServerPID()), true));
				}
				
				Camera.main.backgroundColor = new Color(0.0f,0.0f,0.0f, 1.0f);
				
				// ローディングの解除
				this._SetFadeLoading(false);
				
				// ログイン失敗
				result.code = ErrorCode.Err_0532;
				GlobalVariable.Instance.ShowErrorDialog(result.code);
				
				this.m_eState = TitleManager.State.Error;
			}
			// リトライさせる場合はちょっと待つ
			else {
				this.m_bRetryWait = true;
				this.m_iRetryWaitTime = 60;
			}
			return false;
		}
		if(this.m_pConnectInfo.IsError() == true || result.code != "0000")
		{
			DebugLog.Log( m_pConnectInfo.GetDownloadText() );
			
			// Codes "0011" and "0012" clear the UID and send the player back to language
			// selection, which leads to a fresh registration.
			if( result.code == "0011" || result.code == "0012") {
				// uidエラー
				pGlobal.SetPlayerUID(String.Empty);
				
				this.m_eServerProcState = TitleManager.ServerProcState.None;

				//ゲームデータ引き継ぎ不可の場合はBlackにする
				Camera.main.backgroundColor = new Color(0.0f,0.0f,0.0f, 1.0f);
				
				this.m_eState = TitleManager.State.FadeInit;
				this.m_eFadeState = TitleManager.State.SelectLang;
					
				return false;
			}
			else if( result.code == ErrorCode.Err_9899 ) {
				// サービス終了
				// 各種情報の初期化
				this.m_iConnectingTime = 0;
				this.m_bConnectingLabel = false;
				this.m_pLoginLoadingLabel.SetActive(false);
				this.m_iRetryCount = 0;
				
				// フェードアウト
				this.m_pFadeMng.StartBlackFadeIn(1.0f);
				// オブジェクト初期化
				this.m_pTitleSplashObj.SetActive(true);
				
				// バージョン
				this.m_pAppVer.text = GlobalVariable.Instance.GetAppVersion();
				// ユーザーID表記
				if(GlobalVariable.Instance.GetServerPID() != String.Empty) {
					this.m_pUserID.text = MessageManager.Instance.GetText(Msg.TIL_USER_ID_LABEL, GlobalVariable.Instance.NumberSpacing(int.Parse(GlobalVariable.Instance.GetServerPID()), true));
				}
				
				Camera.main.backgroundColor = new Color(0.0f,0.0f,0.0f, 1.0f);
				
				// ローディングの解除
				this._SetFadeLoading(false);
				
				// サービス終了表示
				this.m_pServiceCloseDlgObj.SetActive(true);
				this.m_pServiceCloseDlgObj.transform.FindChild("Title").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.DLG_NOTICE_TITLE );
				this.m_pServiceCloseDlgObj.transform.FindChild("Label").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.DLG_SERVICE_END );

				this.m_eState = TitleManager.State.ServiceEnd;
				this.m_pSnsLoginBtn.SetActive(false);

				return false;
			}
			
			// リトライ回数設定
			this.m_iRetryCount++;
			// Other error codes retry like parse failures. On the fourth failure the dialog shows
			// the code, and for Err_9000 a maintenance window is added to the message.
			if(this.m_iRetryCount > 3) {
				// リトライ回数が以上を超えた場合は
				// 各種情報の初期化
				this.m_iConnectingTime = 0;
				this.m_bConnectingLabel = false;
				this.m_pLoginLoadingLabel.SetActive(false);
				this.m_iRetryCount = 0;

				// フェードアウト
				this.m_pFadeMng.StartBlackFadeIn(1.0f);
				// オブジェクト初期化
				this.m_pTitleSplashObj.SetActive(true);
				
				// バージョン
				this.m_pAppVer.text = GlobalVariable.Instance.GetAppVersion();
				
				Camera.main.backgroundColor = new Color(0.0f,0.0f,0.0f, 1.0f);
				
				// ローディングの解除
				this._SetFadeLoading(false);
				
				// エラー表示
				GlobalVariable.Instance.ShowErrorDialog(result.code);
				
				// エラー発生時
				// メンテナンスタイム設定
				if( result.code == ErrorCode.Err_9000 ) {
					long lFrom = 0;
					long lTo = 0;
					
					// The window defaults to now until two hours later. from and to replace it
					// when they parse as Int64 DateTime binary values, and both are shown in local
					// time with two-digit minutes, e.g. 9:05.
					DateTime fromDate = GlobalVariable.Instance.GetNowTime();
					DateTime toDate = GlobalVariable.Instance.GetNowTime().AddHours(2);

					if(Int64.TryParse(result.from, out lFrom) == true) {
						fromDate = DateTime.FromBinary(lFrom);
					}
					if(Int64.TryParse(result.to, out lTo) == true) {
						toDate = DateTime.FromBinary(lTo);
					}
					
					DateTime date1 = fromDate.ToLocalTime();
					DateTime date2 = toDate.ToLocalTime();
					
					string strYear = date1.Year.ToString();
					string strMonth = date1.Month.ToString();
					string strDay = date1.Day.ToString();
					string strStart = date1.Hour + ":" + date1.Minute.ToString("D2");
					string strEnd = date2.Hour + ":" + date2.Minute.ToString("D2");
					
					GlobalVariable.Instance.GetDialogBoxManager().UpdateMessage( MessageManager.Instance.GetText( Msg.DLG_SERVER_MAINTENANCE_MSG_2, strYear, strMonth, strDay, strStart, strEnd ) );
				}
				
				this.m_eState = TitleManager.State.Error;
			}
			// リトライさせる場合はちょっと待つ
			else {
				this.m_bRetryWait = true;
				this.m_iRetryWaitTime = 60;
			}
			return false;
		}
		
		// A closed service shows the service end panel, stores the payment flag and may show the
		// refund panel. It returns false while the frame loop halts in ServiceEnd.
		if(result.service_closed == 1) {
			//サービス終了中
			this.m_iConnectingTime = 0;
			this.m_bConnectingLabel = false;
			this.m_pLoginLoadingLabel.SetActive(false);
			this.m_iRetryCount = 0;
			
			// フェードアウト
			this.m_pFadeMng.StartBlackFadeIn(1.0f);
			// オブジェクト初期化
			this.m_pTitleSplashObj.SetActive(true);
			
			// バージョン
			this.m_pAppVer.text = GlobalVariable.Instance.GetAppVersion();
			// ユーザーID表記
			if(GlobalVariable.Instance.GetServerPID() != String.Empty) {
				this.m_pUserID.text = MessageManager.Instance.GetText(Msg.TIL_USER_ID_LABEL, GlobalVariable.Instance.NumberSpacing(int.Parse(GlobalVariable.Instance.GetServerPID()), true));
			}
			
			Camera.main.backgroundColor = new Color(0.0f,0.0f,0.0f, 1.0f);
			
			// ローディングの解除
			this._SetFadeLoading(false);
			
			// サービス終了表示
			this.m_pServiceCloseDlgObj.SetActive(true);
			this.m_pServiceCloseDlgObj.transform.FindChild("Title").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.DLG_NOTICE_TITLE );
			this.m_pServiceCloseDlgObj.transform.FindChild("Label").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.DLG_SERVICE_END );
						
			this.m_eState = TitleManager.State.ServiceEnd;
			this.m_pSnsLoginBtn.SetActive(false);

			pGlobal.SetPaymentService(result.payment_closed);

			// Expects payment_info to be present whenever refund_info_btn is nonzero.
			if( result.refund_info_btn != 0 && result.payment_info.paycrystal != 0 ) {
				this.m_pUserInfoObj.SetActive(true);
				this.m_pUserInfoObj.transform.FindChild("Window/Name/Title").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.DLG_FORTNAME_LABEL );
				this.m_pUserInfoObj.transform.FindChild("Window/Name/Label").GetComponent<UILabel>().text = pGlobal.ConvertBase64ToString( result.payment_info.name );
				this.m_pUserInfoObj.transform.FindChild("Window/Crystal/Title").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.DLG_CRYSTAL_BALANCE );
				this.m_pUserInfoObj.transform.FindChild("Window/Crystal/Label").GetComponent<UILabel>().text = result.payment_info.paycrystal.ToString();
				this.m_pUserInfoObj.transform.FindChild("Window/Btn/Title").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.DLG_REPAYMENT_LABEL );
				
				this.m_strPaymentInfoURL = result.payment_info.refund_info_url;
			}
			
			return false;
		}
		
		// 各種情報の初期化
		this.m_iConnectingTime = 0;
		this.m_bConnectingLabel = false;
		this.m_pLoginLoadingLabel.SetActive(false);

		// フェードアウト
		this.m_pFadeMng.StartBlackFadeOut(0.0f);
		Camera.main.backgroundColor = new Color(0.0f,0.0f,0.0f, 1.0f);
		
		pGlobal.SetPlayerUID(result.uid);
		pGlobal.SetServerSID(result.sid);
		pGlobal.SetServerPID(result.pid);

		// サーバー時間取得
		pGlobal.SetServerTime(result.time);

		FacilityDataManager.Instance.SaveSystemData();
		
		// 防衛戦ステータス設定
		int iCode = int.Parse(result.battle);
        // サーバーが遅れていると1970年になるので、開始時間を現在に合わせる
        // 記録は残り時間なので大丈夫
        pGlobal.SetBattleEndTime(pGlobal.GetNowTime().ToBinary().ToString());

		if (iCode == 1) {
            pGlobal.SetBattleEndTime(result.battle_expected);
        }
		
		// シールドステータス設定
		iCode = int.Parse(result.shield);
		pGlobal.SetShieldEndTime(pGlobal.GetNowTime().ToBinary().ToString());
		if( iCode == 1 ) {
			pGlobal.SetShieldEndTime(result.shield_expected);
		}
		
		pGlobal.SetDefenseInfo(result.defense);
		
		//コンフィングパラメータを取得し、変数に登録する
		pGlobal.SetSlimeMaxNum(SlimeType.Blue, result.gameconfig.iSlimeMax );
		pGlobal.SetSlimeEmergenceCoefficient(SlimeType.Blue, result.gameconfig.dSlimeEncount );
		pGlobal.SetSlimeGetCoefficient(SlimeType.Blue, result.gameconfig.iSlimeGarnestone );
		pGlobal.SetSlimeInterval(SlimeType.Blue, result.gameconfig.iSlimeInterval);
		
		pGlobal.SetSlimeMaxNum(SlimeType.Red, result.gameconfig.iRedSlimeMax );
		pGlobal.SetSlimeEmergenceCoefficient(SlimeType.Red, result.gameconfig.dRedSlimeEncount );
		pGlobal.SetSlimeGetCoefficient(SlimeType.Red, result.gameconfig.iRedSlimeGarnestone );
		pGlobal.SetSlimeInterval(SlimeType.Red, result.gameconfig.iRedSlimeInterval);
		
		pGlobal.SetSlimeMaxNum(SlimeType.Gold, result.gameconfig.iGoldSlimeMax );
		pGlobal.SetSlimeEmergenceCoefficient(SlimeType.Gold, result.gameconfig.dGoldSlimeEncount );
		pGlobal.SetSlimeGetCoefficient(SlimeType.Gold, result.gameconfig.iGoldSlimeGarnestone );
		pGlobal.SetSlimeInterval(SlimeType.Gold, result.gameconfig.iGoldSlimeInterval);

        //強制お知らせ表示処理
		pGlobal.ForceNoticeFlag = result.forcenotice == 1 ? true : false;
		pGlobal.NoticeURL		= result.gameconfig.sNoticeUrl;
		
		pGlobal.SetAcquireChanOpenDays(result.gameconfig.iAcquireChanOpenDays);
		
		// Startアップ時間を作成
		pGlobal.SetStartUpTime();
		
		// 特別ミッションのマップ情報をリセットしておく(Vr003で作成)
		pGlobal.ResetSpecialEventData();

        //ミラクル施設情報の取得
		//施設データが設定されていないのでnullで入れない
        m_pItemLimitTimeList = new List<ItemLimitTime>();
        if (result.iteminfo != null)
        {
            m_pItemLimitTimeList = new List<ItemLimitTime>(result.iteminfo);
        }
		
		//ランキング通告ダイアログを表示するかどうかをチェックする
		int iTotalRankNow = 0;
        int iTotalRankOld = 0;
        int iPeriodRankNow = 0;
        int iPeriodRankOld = 0;
		
		// TryParse leaves 0 on bad text. An announcement is stored only when a total or period
		// rank changed, e.g. total 12 against 15.
		int.TryParse( result.totalranknow, out iTotalRankNow );
        int.TryParse( result.totalrankold, out iTotalRankOld );
        int.TryParse( result.periodranknow, out iPeriodRankNow );
        int.TryParse( result.periodrankold, out iPeriodRankOld );
		
		pGlobal.SetRankingAnnounceItem( null );
		
		if( iTotalRankNow != iTotalRankOld ||
			iPeriodRankNow != iPeriodRankOld )
		{
			RankingAnnounceItem rankItem = new RankingAnnounceItem();
			rankItem.m_tLastTime = pGlobal.GetNowTime();
			rankItem.countdate	= result.countdate;
			rankItem.totalRankNow	 = iTotalRankNow;
			rankItem.totalRankOld	 = iTotalRankOld;
			rankItem.periodRankNow	 = iPeriodRankNow;
			rankItem.periodRankOld	 = iPeriodRankOld;
			pGlobal.SetRankingAnnounceItem( rankItem );
		}
		
		pGlobal.SetPaymentService(result.payment_closed);
		
		// The refund panel appears only when the server enables the button and the paid crystal
		// balance is not zero.
		if( result.refund_info_btn != 0 && result.payment_info.paycrystal != 0 ) {
			this.m_pUserInfoObj.SetActive(true);
			this.m_pUserInfoObj.transform.FindChild("Window/Name/Title").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.DLG_FORTNAME_LABEL );
			this.m_pUserInfoObj.transform.FindChild("Window/Name/Label").GetComponent<UILabel>().text = pGlobal.ConvertBase64ToString( result.payment_info.name );
			this.m_pUserInfoObj.transform.FindChild("Window/Crystal/Title").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.DLG_CRYSTAL_BALANCE );
			this.m_pUserInfoObj.transform.FindChild("Window/Crystal/Label").GetComponent<UILabel>().text = result.payment_info.paycrystal.ToString();
			this.m_pUserInfoObj.transform.FindChild("Window/Btn/Title").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.DLG_REPAYMENT_LABEL );
			
			this.m_strPaymentInfoURL = result.payment_info.refund_info_url;
		}
		
		try
		{
			// Any exception in this block is swallowed, keeping the values applied before it.
			pGlobal.SetBreakRushGarnestone(result.gameconfig.dBreakRushGarnestone);
			
			if( result.gameconfig.iBoostManaPonp != null ) {
				this.m_iBoostManaPonp = (int[])result.gameconfig.iBoostManaPonp.Clone();
			}
			if( result.gameconfig.iBoostGoldPit != null ) {
				this.m_iBoostGoldPit = (int[])result.gameconfig.iBoostGoldPit.Clone();
			}
			if( result.gameconfig.iBoostBraveTavern != null ) {
				this.m_iBoostBraveTavern = (int[])result.gameconfig.iBoostBraveTavern.Clone();
			}
			if( result.gameconfig.iBoostHeroBase != null ) {
				this.m_iBoostHeroBase = (int[])result.gameconfig.iBoostHeroBase.Clone();
			}

			// Defaults are set first and replaced only when the reply carries alchemy.
			pGlobal.SetAlchemyParam( new int[]{
				150,
				3000,
				45000,
				600000,
				7500000,
				90000000,
			} );
			if( result.alchemy != null ) {
				pGlobal.SetAlchemyParam( (int[])result.alchemy.Clone() );
			}

			// Tables 0 to 2 get the same default thresholds and rates before server entries
			// override them by converttype.
			pGlobal.SetConvRefParam( 0, new int[]{
				0,
				100,
				1000,
				10000,
				100000,
				1000000,
				10000000,
			}, new int[]{
				1,
				6,
				16,
				60,
				300,
				1480,
				9000,
			}
			);
			
			pGlobal.SetConvRefParam( 1, new int[]{
				0,
				100,
				1000,
				10000,
				100000,
				1000000,
				10000000,
			}, new int[]{
				1,
				6,
				16,
				60,
				300,
				1480,
				9000,
			}
			);
			
			pGlobal.SetConvRefParam( 2, new int[]{
				0,
				100,
				1000,
				10000,
				100000,
				1000000,
				10000000,
			}, new int[]{
				1,
				6,
				16,
				60,
				300,
				1480,
				9000,
			}
			);
			
			if( result.convertinfo != null ) {
				for( int lop = 0; lop < result.convertinfo.Length; lop++ ) {
					pGlobal.SetConvRefParam( result.convertinfo[lop].converttype, result.convertinfo[lop].standardbase, result.convertinfo[lop].crystalbase );
				}
			}
		}
		catch {
			// 安全に行かないことがあるので突っ込む
		}

		Camera.main.backgroundColor = new Color(0.0f,0.0f,0.0f, 1.0f);
		
		// エラー回避
		this.m_iRetryCount = 0;
		
		return true;
	}

	/// <summary>
	/// Posts the stored signed data and signature under the player UID and session ID. It sets the
	/// step to SendRecipt, where _SendReceiptProc polls the reply.
	/// </summary>
	private void _SendReceipt()
	{
		NetworkManager pNetMng = NetworkManager.Instance;
		
		string strUrl = String.Empty;
		string strPost = String.Empty;
		
		strUrl = "payment_verify_play_signature";
		strPost = JsonMapper.ToJson( new _payment_verify_play_signature_send_info(){
					signed_data		= GlobalVariable.Instance.GetSystemData().GetSignedData(),
					signature 		= GlobalVariable.Instance.GetSystemData().GetSignature() } );

		this.m_pConnectInfo = pNetMng.Connect(strUrl, GlobalVariable.Instance.GetPlayerUID(), GlobalVariable.Instance.GetServerSID(), strPost, false );
		
		// サーバー処理に受け渡し
		this.m_eServerProcState = TitleManager.ServerProcState.SendRecipt;
	}

	/// <summary>
	/// A parse failure or a code outside the accepted list restarts the sequence at None. That logs
	/// in again and reaches this send again, because the stored receipt is cleared only on
	/// acceptance.
	/// </summary>
	private bool _SendReceiptProc()
	{
		// 通信が終了するまで待機
		if(this.m_pConnectInfo.IsEnd() == false) {
			return false;
		}
		
		// 結果系
		ResultSendReceipt result = new ResultSendReceipt();
		try
		{
			result.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
		}
		catch
		{
			// エラーが起きた場合はエラー扱い
			
			this.m_eServerProcState = TitleManager.ServerProcState.None;
			
			return false;
		}
		
		if(this.m_pConnectInfo.IsError() == true || (
			result.code != ErrorCode.Err_0160 &&
			result.code != ErrorCode.Err_0161 &&
			result.code != ErrorCode.Err_0162 &&
			result.code != ErrorCode.Err_0163 &&
			result.code != ErrorCode.Err_0164 &&
			result.code != ErrorCode.Err_0165 &&
			result.code != ErrorCode.Err_0166 &&
			result.code != ErrorCode.Err_0167 &&
			result.code != ErrorCode.Err_0168 &&
			result.code != ErrorCode.Err_0169 &&
			result.code != ErrorCode.Err_0170 &&
			result.code != ErrorCode.Err_0171 &&
			result.code != ErrorCode.Err_0172 &&
			result.code != ErrorCode.Err_0000 &&
			result.code != ErrorCode.Err_9900 )) {
			this.m_eServerProcState = TitleManager.ServerProcState.None;
			return false;
		}
		// Clears and saves the stored receipt so TitleLoad does not send it again.
		GlobalVariable.Instance.GetSystemData().SetSignedData( String.Empty );
		GlobalVariable.Instance.GetSystemData().SetSignature( String.Empty );
		FacilityDataManager.Instance.SaveSystemData();

		this.m_eServerProcState = TitleManager.ServerProcState.End;

		return true;
	}

	private void _ServerPlayerDataDownload()
	{
		// Starts the save data download and sets PlayerData, which the Wait state polls every
		// frame.
		this.m_pPlayerSaveDataDownloadProc = new PlayerSaveDataDownloadProc();
		this.m_pPlayerSaveDataDownloadProc.ServerPlayerDataDownload();
		
		this.m_eServerProcState = TitleManager.ServerProcState.PlayerData;
	}
	
	private bool _ServerPlayerDataDownloadProc()
	{
		// Advances the download by one Proc call per frame and returns true only on the frame it
		// completes. An error shows a dialog and enters Error; success applies the data and starts
		// model loading.
		if(this.m_pPlayerSaveDataDownloadProc == null) {
			return false;
		}
		
		this.m_pPlayerSaveDataDownloadProc.Proc();
		
		if(this.m_pPlayerSaveDataDownloadProc.IsEnd() == false) {
			return false;
		}
		
		// エラーチェック
		if(this.m_pPlayerSaveDataDownloadProc.IsError() == true || this.m_pPlayerSaveDataDownloadProc.GetErrorCode() != ErrorCode.Err_0000)
		{
			GlobalVariable.Instance.ShowErrorDialog(this.m_pPlayerSaveDataDownloadProc.GetErrorCode());
			this.m_eState = TitleManager.State.Error;
			
			return false;
		}
		
		// With a server connection, the notices, rental count and save data come from the
		// download; otherwise the local debug file is loaded.
		if ( GlobalVariable.Instance.IsServerNotConnect() == false )
		{
			PlayerSaveDataDownloadProc.ResumeNotice playerResume = this.m_pPlayerSaveDataDownloadProc.GetResumeNoticeData();
			GlobalVariable.Instance.GetNoticeValue().SetValue(playerResume.battle, playerResume.present, playerResume.capture);
			GlobalVariable.Instance.GetNoticeValue().SetValue(playerResume.friend);
			
			GlobalVariable.Instance.SetServerRentalCount( this.m_pPlayerSaveDataDownloadProc.GetServerRentalCount() );
			GlobalVariable.Instance.SetPlayerInfo( this.m_pPlayerSaveDataDownloadProc.GetPlayerSaveData() );
		}
		else
		{
			//サーバ接続に失敗している場合はデバッグロードから開始する
			FacilityDataManager.Instance.DebugFileLoad();
		}
		
		// The proc is dropped so later Wait frames return at the null check.
		this.m_pPlayerSaveDataDownloadProc = null;
		
		// 次の処理に進める
		this.m_eServerProcState = TitleManager.ServerProcState.LoadModel;
		this._StartLoad();
		
		return true;
	}
	
	private void _StartLoad()
	{
		// Runs _LoadModel as a coroutine, so model caching spreads over frames while Update keeps
		// running.
		this.StartCoroutine(this._LoadModel(null));
	}
	
	private IEnumerator _LoadModel(GameObject obj)
	{
		// Loads the facility master and applies item periods and boosts. It then instantiates and
		// caches one model per facility type and level in the save, yielding between them. Once
		// the asset bundle queue is empty it marks the server step End and shows the touch prompt.
		AssetBundleManager pAssetBundle = AssetBundleManager.Instance;
		
		FacilityItemManager.Instance.LoadFromFile();
		
		yield return false;
		
		// 施設ロック.
		DateTime startDate = GlobalVariable.Instance.GetNowTime();
		// Declared outside the loop, so an entry whose date fails to parse reuses the previous
		// entry's date, or now for the first.
		DateTime endDate = GlobalVariable.Instance.GetNowTime();
		
        for (int lop = 0; lop < this.m_pItemLimitTimeList.Count; lop++)
        {
            //開始時刻と期限の時刻を取得する
            long lTime;
            if (Int64.TryParse(m_pItemLimitTimeList[lop].StartDate, out lTime) == true)
            {
                startDate = DateTime.FromBinary(lTime);
            }
            if (Int64.TryParse(m_pItemLimitTimeList[lop].EndDate, out lTime) == true)
            {
                endDate = DateTime.FromBinary(lTime);
            }
            //スペシャルデコマネージャーに期限情報を渡しておく
            SpecialDecoManager.Instance.SetSpDecoLimitTime(m_pItemLimitTimeList[lop].Itemid, startDate, endDate);
        }
		
		// ブースト情報を施設マスタに反映
		FacilityLevelInfo pLevelInfo;
		if( this.m_iBoostManaPonp != null ) {
			pLevelInfo = FacilityItemManager.Instance.GetLevelInfo( FacilityType.ManaPomp );
			// Each boost array needs at least as many entries as the facility has levels; the
			// config presets 20.
			for( int lop = 0; lop < pLevelInfo.GetItemNum(); lop++ ) {
				pLevelInfo.GetItem( lop ).SetPramC( this.m_iBoostManaPonp[lop] );
			}
		}
		if( this.m_iBoostGoldPit != null ) {
			pLevelInfo = FacilityItemManager.Instance.GetLevelInfo( FacilityType.GoldPomp );
			for( int lop = 0; lop < pLevelInfo.GetItemNum(); lop++ ) {
				pLevelInfo.GetItem( lop ).SetPramC( this.m_iBoostGoldPit[lop] );
			}
		}
		if( this.m_iBoostBraveTavern != null ) {
			pLevelInfo = FacilityItemManager.Instance.GetLevelInfo( FacilityType.Inn );
			for( int lop = 0; lop < pLevelInfo.GetItemNum(); lop++ ) {
				pLevelInfo.GetItem( lop ).SetPramC( this.m_iBoostBraveTavern[lop] );
			}
		}
		if( this.m_iBoostHeroBase != null ) {
			pLevelInfo = FacilityItemManager.Instance.GetLevelInfo( FacilityType.HeroBase );
			for( int lop = 0; lop < pLevelInfo.GetItemNum(); lop++ ) {
				pLevelInfo.GetItem( lop ).SetPramC( this.m_iBoostHeroBase[lop] );
			}
		}
		
		// テキスト表示
		UISprite pLoadingObj = m_pLoadingLabel.transform.FindChild("Sprite").GetComponent<UISprite>();
		pLoadingObj.alpha = 1.0f;
		pLoadingObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
		
		// モデルキャッシュ読み込み
		MapManager pMapMng = MapManager.Instance;
		List<FacilitySaveItem> pFactoryDataList = GlobalVariable.Instance.GetFactoryList();
		for(int lop = 0; lop < pFactoryDataList.Count; lop++) {
			FacilityBaseSaveData baseSaveData = new FacilityBaseSaveData(pFactoryDataList[lop].GetData());
			
			GameObject pTempObj = pMapMng.GetCacheFacility( baseSaveData.GetFacilityType(), baseSaveData.GetLevel() );
			// Models already cached for that type and level are skipped. New ones are created
			// inactive, tagged with type and level and added to the cache.
			if(pTempObj == null) {
				String pModelFileName = pMapMng.GetModelFileName( baseSaveData.GetFacilityType(), baseSaveData.GetLevel() );
				pTempObj = (GameObject)GameObject.Instantiate( Resources.Load( pModelFileName ) );
				yield return false;
				pTempObj.SetActive( false );
	
				// Prefab側からでもタイプ入れておく
				FacilityBaseClass pBaseClass = pTempObj.GetComponent<FacilityBaseClass>();
				pBaseClass.SetFacilityType( baseSaveData.GetFacilityType() );
				pBaseClass.SetLevel( baseSaveData.GetLevel() );
				pMapMng.AddCacheFacility( pBaseClass );
			}
			yield return false;
		}
		
		// キャラも一緒に読み込んでおいたはずだからロードは殆どないかも
		while(pAssetBundle.GetLoadStackNum() > 0)
		{
			yield return false;
		}
		
		// 次の処理に進める
		this.m_eServerProcState = TitleManager.ServerProcState.End;
		yield return false;

		this.m_pTouchStart.SetActive(true);
		this.m_pLoadingLabel.SetActive(false);
		this.m_pLoadingBarObj.SetActive(false);
		this.m_pLoadingBarLabel.text = String.Empty;
	}
	
	#endregion

	/**
	 * @brief	モデルロードの初めに必ず読み込むように実装
	 */
	public void AssetBundleLoadComplete(UnityEngine.Object pObject, UnityEngine.Object pLoadData)
	{
		// Progress is loaded over total. For example total 3 with 2 still queued gives 1/3, which
		// CeilToInt shows as "34 %".
		int iLoad = this.m_iLoadingCount - AssetBundleManager.Instance.GetLoadStackNum();
		float fRate = (float)iLoad / this.m_iLoadingCount;
		
		int iAliquot = Mathf.CeilToInt(fRate*100.0f);
		this.m_pLoadingBarLabel.text = iAliquot.ToString() + " %";
		
		//ローディングゲージ用
		this.m_pLoadingBar.value = fRate;
	}
	
	#region	ユニオン通信構造体
	private struct _login_send_info
	{
		/// <summary>
		/// Login request body; JsonMapper uses these field names as JSON keys.
		/// </summary>
		public string pushdeviceid;
		public string snsid;
		public string language;
		public int appversion;
		public string devicename;
		public string ticket_data;
	}

	private struct _regist_send_info
	{
		/// <summary>
		/// Registration request body, serialized the same way.
		/// </summary>
		public string platformtype;
		public string arealocate;
		public string sName;
		public string onlineid;
	}
	#endregion

	/**
	 *@brief ユニオン通信の状態
	 */
	private enum ServerProcState
	{
		/// <summary>
		/// Usual order: None to Regist or Login, then TitleLoad, optional SendRecipt, End. Wait
		/// then adds PlayerData, LoadModel and End again.
		/// </summary>
		None			= 0,
		Regist,
		Login,
		TitleLoad,
		SendRecipt,
		PlayerData,
		LoadModel,
		End,
	};

	/**
	 * @brief	初期化状態
	 */
	private enum State
	{
		/// <summary>
		/// DebugFileLoad and ServiceEnd have no case in Update, so the frame loop idles in them;
		/// ServiceEnd is not left anywhere in this class.
		/// </summary>
		None			= 0,
		Logo,
		Policy,
		MinorMes,
		SelectLang,			// 言語選択
		Installation,
		CheckNameDialog,
		Load,
		SnsLogin,
		SnsLoginWait,
		ServerProc,
		Wait,
		FadeInit,
		Fade,
		FadeIn,
		DebugFileLoad,
		SnsBtnLogin,
		SnsBtnFadeWait,
		Erase,
		ServiceEnd,
		Error,
		ErrorWait,
		End,
	};
}
