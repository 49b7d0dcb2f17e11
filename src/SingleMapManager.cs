/*
 * Runs the single-player map screen: it builds three swipeable background pages with NPC buttons
 * from a CRLF-separated data file, shows banner-driven special events, and turns a tapped NPC into
 * battle settings stored on GlobalVariable. Awake builds the pages and buttons once, and
 * Initialize must be called on each opening to reset flags, scroll position and tutorial setup.
 * Update runs a state machine in which downloads and tutorials move through their own states. Taps
 * are accepted only in Waiting, and every click is routed through InuOnButtonClick. The owner
 * polls IsEnd, IsSelected, IsShop and IsTutorialClose to learn how the screen finished.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class SingleMapManager : MonoBehaviour
{
	/// <summary>
	/// Request body for the "map_data" call, serialized by JsonMapper.ToJson in
	/// _NpcMapDataDownload; the field names become the JSON keys, so renaming them changes what is
	/// sent.
	/// </summary>
	private struct _map_data_data_send_info
	{
		public string	eventflg;
		public string	mapid;
	}

	/// <summary>
	/// Drives the switch in Update; Waiting is the only state in which InuOnButtonClick accepts
	/// input and Update re-enables the scroll view, so every other state blocks taps on the map.
	/// </summary>
	private enum State
	{
		None = 0,
		SpListDownload,
		SpDownloadImage,
		StartTutorial,
		SpEndTutorial,
		Waiting,
		InfoDownload,
		Infomation,
		Tutorial,
		TutorialEndWait,
		End,
		Error,
	}

	/// <summary>
	/// Indexes m_pWipeIconObj; Max doubles as the array length, so adding an icon means adding it
	/// before Max.
	/// </summary>
	private enum WipeIcon
	{
		Left = 0,
		Right,
		Max,
	}

	private TutorialManager			m_pTutorial         = null;
	private GlobalVariable			m_pGlobalMng		= null;
	/// <summary>
	/// Parsed "map_event_list" response, rebuilt on each successful poll and handed to
	/// SpecialMapManager.InitSpList.
	/// </summary>
	private	ResultEventListData		m_pResultSpecialEventList			= null;
	/// <summary>
	/// Parsed "map_data" response; it is read again in the Infomation state after the info window
	/// closes, so nothing may replace it between the download and that state.
	/// </summary>
	private ResultNpcMapData		m_pResultNpcMapData	= null;
	/// <summary>
	/// Shared by both downloads; each start method overwrites it, so only one request can be polled
	/// at a time.
	/// </summary>
	private ConnectionInfo			m_pConnectInfo		= null;

	private SingleMapManager.State	m_eState			= SingleMapManager.State.None;
	private bool					m_bClose			= false;
	private bool					m_bSelect			= false;
	private bool					m_bShop				= false;

	/// <summary>
	/// Set only at the end of the start tutorial in TutorialEndWait, and read through
	/// IsTutorialClose.
	/// </summary>
	private bool					m_bTutorialClose	= false;

	private GameObject				m_pCloseButton		= null;
	private GameObject				m_pReleaseButton	= null;
	private GameObject				m_pMyMapButton		= null;

	/// <summary>
	/// Button whose map data is being downloaded or shown; the Infomation state reads it for the
	/// NPC index and stage name, and the Error state clears it.
	/// </summary>
	private NpcInfoButton			m_pSelectButton		= null;

	//コンテンツオブジェクト
	private UIScrollView			m_pScrollBaseObj	= null;
	private UIGrid					m_pGridBaseObj		= null;
	private GameObject				m_pBgBaseObj		= null;
	private GameObject				m_pButtonBaseObj	= null;
	/// <summary>
	/// World position of the grid recorded in Awake; Initialize restores it so each opening starts
	/// from the same layout.
	/// </summary>
	private Vector3					m_vInitPos			= new Vector3();

	private List<GameObject>		m_pBgList			= new List<GameObject>();
	private List<NpcInfoButton>		m_pNpcInfoButtonList = new List<NpcInfoButton>();
	private List<GameObject>		m_pTutorialArrowList = new List<GameObject>();

	private GameObject				m_pNpcInfoWindowObj	= null;
	private NpcInfoWindow			m_pNpcInfoWindow	= null;

	//中央に寄せる座標
	private GameObject[]			m_pWipeIconObj		= null;
	/// <summary>
	/// Filled by Initialize with 0, -1136 and -2272; the shown code only uses its length, which
	/// sets the last page index (2) in _GetPage and _DistWipeIconObj.
	/// </summary>
	private float[]					m_fPageTargetX		= null;
	private UICenterOnChild			m_pCenterOnChild	= null;

	private GameObject				m_pSpMapObject		= null;
	private SpecialMapManager		m_pSpMapManager		= null;
	private int						m_iSpEventDownloadIndex		= 0;

	/// <summary>
	/// -1 means no event end to report; any other value starts the Sp1_end tutorial once the banner
	/// list is ready.
	/// </summary>
	private int						m_iEventEndID		= -1;
	/// <summary>
	/// Frame counter for TutorialEndWait.
	/// </summary>
	private int						m_iTutorialWaitCount = 0;

	/// <summary>
	/// Runs once per component: it caches singletons and child objects, creates the three
	/// background pages and the NPC buttons listed in data/NpcDataList, and leaves the button
	/// template hidden for later cloning.
	/// </summary>
	void Awake(){
		this.m_pGlobalMng = GlobalVariable.Instance;

		this.m_pTutorial = TutorialManager.Instance;

		// These child paths must exist in the prefab; a missing one makes the .gameObject access
		// throw.
		this.m_pCloseButton = this.transform.FindChild( "Window/CloseBtn" ).gameObject;
		this.m_pReleaseButton = this.transform.FindChild( "Window/ReleaseBtn" ).gameObject;
		this.m_pMyMapButton = this.transform.FindChild( "Window/MyMapBtn" ).gameObject;

		{
			//親のオブジェクト
			this.m_pScrollBaseObj = this.transform.FindChild( "BG_Offset/Scroll" ).GetComponent<UIScrollView>();

			//Gridの取得
			this.m_pGridBaseObj = this.m_pScrollBaseObj.transform.FindChild( "Grid" ).GetComponent<UIGrid>();

			//背景の取得
			this.m_pBgBaseObj = this.m_pGridBaseObj.transform.FindChild( "item" ).gameObject;

			//四角
			this.m_pButtonBaseObj = this.m_pBgBaseObj.transform.FindChild( "Button" ).gameObject;

			//非表示
			this.m_pButtonBaseObj.SetActive( false );
		}
		
		//移動させるので初期座標を控える
		this.m_vInitPos	= this.m_pGridBaseObj.transform.position;

		//NPC情報用ウィンドウ取得
		this.m_pNpcInfoWindowObj = this.transform.FindChild( "Infomation" ).gameObject;
		// The info window starts hidden and is shown only by _NpcMapDataDownloadProc after a
		// successful download.
		this.m_pNpcInfoWindow = this.m_pNpcInfoWindowObj.GetComponent< NpcInfoWindow >();
		this.m_pNpcInfoWindowObj.SetActive( false );

		this.m_pBgList.Clear();
		this.m_pNpcInfoButtonList.Clear();
		this.m_pTutorialArrowList.Clear();

		//戻るアイコンのオブジェクト
		this.m_pWipeIconObj = new GameObject[ (int)SingleMapManager.WipeIcon.Max ];
		this.m_pWipeIconObj[ (int)SingleMapManager.WipeIcon.Left ] = this.transform.FindChild( "Window/WipeIcon/Left" ).gameObject;
		this.m_pWipeIconObj[ (int)SingleMapManager.WipeIcon.Right ] = this.transform.FindChild( "Window/WipeIcon/Right" ).gameObject;

		//イベント情報オブジェクト
		this.m_pSpMapObject = this.transform.FindChild( "SpMapInfo" ).gameObject;

		//イベント情報マネージャ
		this.m_pSpMapManager = this.m_pSpMapObject.GetComponent<SpecialMapManager>();

		{
			//背景生成処理
			int				ii, iiLen = 3;
			GameObject		pObj = null;
			UIDragScrollView pDragSCrollView = null;
			UITexture		pTexture = null;

			string[] pBG = new string[]
			{
				"bg_0010",
				"bg_0012",
				"bg_0013"
			};

			// The first pass reuses the template item itself and later passes clone it, so the
			// grid ends with exactly three pages named BG000, BG001 and BG002.
			for( ii=0; ii<iiLen; ii++ ){
				if( ii == 0 ){
					pObj = this.m_pBgBaseObj;
				}
				else{
					pObj = GameObject.Instantiate( this.m_pBgBaseObj ) as GameObject;
				}

				pObj.SetActive( true );
				pObj.name = "BG" + ii.ToString("d3");
				pObj.transform.parent = this.m_pGridBaseObj.transform;
				pObj.transform.localScale = new Vector3( 1, 1, 1 );
				// Pages are laid out 1136 units apart (x = 0, 1136, 2272), matching the negative
				// scroll targets in Initialize and the thresholds in _GetPage.
				pObj.transform.localPosition = new Vector3( (1136*ii), 0, 0 );

				pDragSCrollView = pObj.GetComponent<UIDragScrollView>();
				// Each page forwards drags to the shared scroll view, so the map can be swiped
				// from any background.
				pDragSCrollView.scrollView = this.m_pScrollBaseObj;

				pTexture = pObj.GetComponent<UITexture>();
				// Texture names pair with the page index: bg_0010 for BG000, bg_0012 for BG001,
				// bg_0013 for BG002.
				pTexture.mainTexture = Resources.Load( "design/UI/SingleMap/" + pBG[ii] ) as Texture;
				this.m_pBgList.Add( pObj );
			}
		}

		{
			//NpcDataListの読み込み
			TextAsset	pResource = Resources.Load( "data/NpcDataList" ) as TextAsset;
			// The text is split on CRLF only; a file saved with bare LF line endings comes through
			// as one line.
			string[]	pInfo = pResource.text.Split( new[] {"\r\n"}, System.StringSplitOptions.None );

			//NPCデータ初期化
			int			ii, iiLen = pInfo.Length-1, iPageMax = this.m_pBgList.Count;
			GameObject	pObj = null;
			NpcInfoButton pButtonInfo = null;

			// Length-1 skips the last piece after the final separator; three lines ending in CRLF
			// split into four pieces, so ii runs 0..2.
			for( ii=0; ii<iiLen; ii++ ){
				pObj = GameObject.Instantiate( this.m_pButtonBaseObj ) as GameObject;

				string[]	pString = pInfo[ii].Split( new[] {","}, System.StringSplitOptions.None );

				pObj.SetActive( true );
				pObj.name = ii.ToString("d3");
				pButtonInfo = pObj.GetComponent<NpcInfoButton>();
				// NpcInfoButton.Initialize parses the comma fields. On success GetPageIndex is
				// used as 1-based, so page 1 goes under m_pBgList[0]; a value of 0 or above 3
				// would index outside the list.
				if( pButtonInfo.Initialize( ii, pString ) == true ){
					pObj.transform.parent = this.m_pBgList[ pButtonInfo.GetPageIndex()-1 ].transform;
					pButtonInfo.SetPosition();

					this.m_pNpcInfoButtonList.Add( pButtonInfo );
				}
				else{
					//不正ならば破棄
					GameObject.Destroy( pObj );
				}
			}
		}
	}

	//UI表示初期化
	public void Initialize( int eventEndID = -1 ){
		// Prepares the screen for one opening. It clears flags and arrows, resets the scroll, sets
		// up the start tutorial's dummy buttons when needed, and finally starts the banner
		// download if events exist; eventEndID is kept only when no tutorial is due.
		GlobalVariable	pGlb = GlobalVariable.Instance;

		this.m_bClose = false;
		this.m_bSelect = false;
		this.m_bShop = false;
		// Cleared first and set again below only when no tutorial is due, so an ID from a previous
		// opening never carries over.
		this.m_iEventEndID = -1;

		this.m_bTutorialClose = false;

		this.m_iTutorialWaitCount = 0;

		this.m_eState = State.Waiting;
		// Re-enables the background colliders that an NPC selection turns off in InuOnButtonClick.
		this._SetBoxCollider( true );

		//タイトル表示
		this.transform.FindChild( "Window/Ribon/Label" ).GetComponent<UILabel>().text =
			MessageManager.Instance.GetText( Msg.IFO_SINGLE_MAP_TITLE );

		//ミッション詳細を非表示に
		this.m_pNpcInfoWindowObj.SetActive( false );

		//矢印消しておく
		{
			// Arrows from a previous opening are parented under NPC buttons and would otherwise
			// stay visible.
			for( int ii=0; ii<this.m_pTutorialArrowList.Count; ii++ ){
				GameObject.Destroy( this.m_pTutorialArrowList[ii].gameObject );
			}
			this.m_pTutorialArrowList.Clear();
		}

		//移動させるので初期座標に戻す
		this.m_pGridBaseObj.transform.position = this.m_vInitPos;

		//中央に合わせる処理
		{
			int ii, iiLen = 3;
			this.m_fPageTargetX = new float[ iiLen ];
			for( ii=0; ii<iiLen; ii++ ){
				this.m_fPageTargetX[ii] = (1136*(-ii));
			}
		}

		// The Release and MyMap buttons exist for debugging; outside debug mode they are hidden,
		// so their handlers cannot be reached from the UI.
		if( this.m_pGlobalMng.IsDebugMode() == false ){
			//デバッグ用処理
			this.m_pReleaseButton.SetActive( false );
			this.m_pMyMapButton.SetActive( false );
		}

		//戻るアイコンの配置場所の調整
		this._DistWipeIconObj();

		// The NPC info window is shared, so both this manager and SpecialMapManager display their
		// details in the same object.
		this.m_pSpMapManager.SetInfoWindow( this.m_pNpcInfoWindow.gameObject );

		//チュートリアル確認
		bool	fTutorialFlag = false;
		//チュートリアル初回用
		Tutorial eTutorial = ( Tutorial )pGlb.GetPlayerInfo().GetTutorialIndex();
		if( eTutorial == Tutorial.Single1 || eTutorial == Tutorial.Single2 )
		{
			fTutorialFlag = true;
		}

		Tutorial eTutorialStart = ( Tutorial )pGlb.GetPlayerInfo().GetTutorialIndex( TutorialIndex.Start );
		// The start tutorial is checked only when no Single tutorial matched, and it replaces all
		// data-driven buttons with seven fixed dummies on the third page.
		if( fTutorialFlag == false && ( eTutorialStart == Tutorial.Start01 || eTutorialStart == Tutorial.Start02 || eTutorialStart == Tutorial.Start03 ) )
		{
			fTutorialFlag = true;

			//一番最初の場所に移動
			this.m_pGridBaseObj.GetComponent<UICenterOnChild>().CenterOn( this.m_pBgList[2].transform );
			// -2000-272 = -2272 lies past both _GetPage thresholds (-568 and -1704), so the view
			// counts as page 2, the third background.
			this.m_pScrollBaseObj.transform.localPosition = new Vector3( -2000-272, 0, 0 );

			GameObject			pObj = null;
			NpcInfoButton		pNpcInfoButton = null;

			NpcReleaseStatus	eStatus991 = NpcReleaseStatus.NewStage;
			NpcReleaseStatus	eStatus992 = NpcReleaseStatus.None;
			NpcReleaseStatus	eStatus997 = NpcReleaseStatus.None;

			// Start01 marks 998 as new; Start02 completes 998 and opens 999; Start03 completes
			// both and opens 997. The variables feed 997, 998 and 999 below.
			if( eTutorialStart == Tutorial.Start01 )
			{
				eStatus991 = NpcReleaseStatus.NewStage;
				eStatus992 = NpcReleaseStatus.None;
			}
			else if( eTutorialStart == Tutorial.Start02 )
			{
				eStatus991 = NpcReleaseStatus.CompleteStage;
				eStatus992 = NpcReleaseStatus.NewStage;
			}
			else if( eTutorialStart == Tutorial.Start03 )
			{
				eStatus991 = NpcReleaseStatus.CompleteStage;
				eStatus992 = NpcReleaseStatus.CompleteStage;
				eStatus997 = NpcReleaseStatus.NewStage;
			}

			//念のため、元のボタン削除
			for( int ii=0; ii<this.m_pNpcInfoButtonList.Count; ii++ ){
				GameObject.Destroy( this.m_pNpcInfoButtonList[ii].gameObject );
			}
			this.m_pNpcInfoButtonList.Clear();

			//ボタン複製

			pObj = GameObject.Instantiate( this.m_pButtonBaseObj ) as GameObject;
			pObj.SetActive( true );
			pObj.name = "990";

			pNpcInfoButton = pObj.GetComponent<NpcInfoButton>();
			// 990 to 993 are always shown complete and use Msg.Max for their text; only 997 to 999
			// take a tutorial status.
			pNpcInfoButton.InitDummy( 990, "NPC_990", Msg.Max, 125, 200, NpcReleaseStatus.CompleteStage );
			pNpcInfoButton.transform.parent = this.m_pBgList[2].transform;
			pNpcInfoButton.SetPosition();

			this.m_pNpcInfoButtonList.Add( pNpcInfoButton );

			//--

			pObj = GameObject.Instantiate( this.m_pButtonBaseObj ) as GameObject;
			pObj.SetActive( true );
			pObj.name = "991";

			pNpcInfoButton = pObj.GetComponent<NpcInfoButton>();
			pNpcInfoButton.InitDummy( 991, "NPC_991", Msg.Max, 210, 410, NpcReleaseStatus.CompleteStage );
			pNpcInfoButton.transform.parent = this.m_pBgList[2].transform;
			pNpcInfoButton.SetPosition();

			this.m_pNpcInfoButtonList.Add( pNpcInfoButton );

			//--

			pObj = GameObject.Instantiate( this.m_pButtonBaseObj ) as GameObject;
			pObj.SetActive( true );
			pObj.name = "992";

			pNpcInfoButton = pObj.GetComponent<NpcInfoButton>();
			pNpcInfoButton.InitDummy( 992, "NPC_992", Msg.Max, 280+180, 365, NpcReleaseStatus.CompleteStage );
			pNpcInfoButton.transform.parent = this.m_pBgList[2].transform;
			pNpcInfoButton.SetPosition();

			this.m_pNpcInfoButtonList.Add( pNpcInfoButton );

			//--

			pObj = GameObject.Instantiate( this.m_pButtonBaseObj ) as GameObject;
			pObj.SetActive( true );
			pObj.name = "993";

			pNpcInfoButton = pObj.GetComponent<NpcInfoButton>();
			pNpcInfoButton.InitDummy( 993, "NPC_993", Msg.Max, 385+180, 535, NpcReleaseStatus.CompleteStage );
			pNpcInfoButton.transform.parent = this.m_pBgList[2].transform;
			pNpcInfoButton.SetPosition();

			this.m_pNpcInfoButtonList.Add( pNpcInfoButton );

			//--

			pObj = GameObject.Instantiate( this.m_pButtonBaseObj ) as GameObject;
			pObj.SetActive( true );
			pObj.name = "997";

			pNpcInfoButton = pObj.GetComponent<NpcInfoButton>();
			pNpcInfoButton.InitDummy( 997, "NPC_997", Msg.TUTORIAL_NPC_STAGE_997, 1000, 190, eStatus997 );
			pNpcInfoButton.transform.parent = this.m_pBgList[2].transform;
			pNpcInfoButton.SetPosition();

			this.m_pNpcInfoButtonList.Add( pNpcInfoButton );

			//--

			pObj = GameObject.Instantiate( this.m_pButtonBaseObj ) as GameObject;
			pObj.SetActive( true );
			pObj.name = "998";

			pNpcInfoButton = pObj.GetComponent<NpcInfoButton>();
			// After these adds, the list order is 990, 991, 992, 993, 997, 998, 999; the
			// StartTutorial state relies on 998 being index 5.
			pNpcInfoButton.InitDummy( 998, "NPC_998", Msg.TUTORIAL_NPC_STAGE_998, 750, 450, eStatus991 );
			pNpcInfoButton.transform.parent = this.m_pBgList[2].transform;
			pNpcInfoButton.SetPosition();

			this.m_pNpcInfoButtonList.Add( pNpcInfoButton );

			//--

			pObj = GameObject.Instantiate( this.m_pButtonBaseObj ) as GameObject;
			pObj.SetActive( true );
			pObj.name = "999";

			pNpcInfoButton = pObj.GetComponent<NpcInfoButton>();
			// 999 is index 6, the target of the NPC999 arrow in Update.
			pNpcInfoButton.InitDummy( 999, "NPC_999", Msg.TUTORIAL_NPC_STAGE_999, 845, 300, eStatus992 );
			pNpcInfoButton.transform.parent = this.m_pBgList[2].transform;
			pNpcInfoButton.SetPosition();

			this.m_pNpcInfoButtonList.Add( pNpcInfoButton );

			//戻るアイコンの配置場所の調整
			this._DistWipeIconObj();

			// Update skips its scroll handling during the start tutorial, so the view stays locked
			// on this page.
			this.m_pScrollBaseObj.enabled = false;

		}

		// The tutorial takes precedence; the event-end ID is only stored when no tutorial is due.
		if( fTutorialFlag == true )
		{
			this.m_eState = State.StartTutorial;
		}
		//チュートリアル終了ストーリー選択用
		else if( eventEndID != -1 )
		{
			this.m_iEventEndID = eventEndID;
		}

		//ここでバナー取ってくる
		if( GlobalVariable.Instance.CheckSpecialEvent() == false ){
			// Without special events the banner panel stays hidden and the state set above is
			// kept.
			this.m_pSpMapObject.SetActive( false );
		}
		else{
			//マップ描画を一時OFF
			for( int ii=0; ii<this.m_pNpcInfoButtonList.Count; ii++ ){
				// Buttons stay hidden while the banners load; SpListDownload or SpDownloadImage
				// turns them on again.
				this.m_pNpcInfoButtonList[ii].gameObject.SetActive( false );
			}
			this.m_pSpMapObject.SetActive( false );
			this.m_iSpEventDownloadIndex = 0;
			this._SpecialEventListDownload();
			// This assignment overrides the StartTutorial or Waiting state set above.
			this.m_eState = State.SpListDownload;
		}
	}

	/// <summary>
	/// Shared click handler: the tapped object is matched by reference against the close, release,
	/// MyMap and wipe-icon buttons, and otherwise against the NPC buttons. Nothing happens outside
	/// Waiting, and tutorial steps restrict which buttons respond.
	/// </summary>
	private void InuOnButtonClick( GameObject obj ){
		if( this.m_eState != State.Waiting ){
			return;
		}

		//閉じるを押した際は、指定がない限り全チュートリアルの処理を許可しない
		if( this.m_pCloseButton == obj ){

			//チュートリアル中は戻るを抑止
			if( m_pTutorial.GetNowAction() == TutorialAction.MAID_FRAME_IN
			||	m_pTutorial.GetNowAction() == TutorialAction.MAID_FRAME_OUT
			||	m_pTutorial.GetNowAction() == TutorialAction.FUKIDASHI_IN
			||	m_pTutorial.GetNowAction() == TutorialAction.FUKIDASHI_OUT
			||	m_pTutorial.GetNowAction() == TutorialAction.TALK
			||	m_pTutorial.GetNowAction() == TutorialAction.DISP_OK_BTN
			||	m_pTutorial.GetNowParam() == TutorialParam.OK_BUTTON ){
				return;
			}
			// The close button is also refused while the tutorial waits for a specific NPC tap or
			// the info OK, while SpecialMapManager shows its info, or while banner images
			// download.
			if( m_pTutorial.GetNowParam() == TutorialParam.NPC001_BTN
			||	m_pTutorial.GetNowParam() == TutorialParam.NPC002_BTN
			||	m_pTutorial.GetNowParam() == TutorialParam.NPC998_BTN
			||	m_pTutorial.GetNowParam() == TutorialParam.NPC999_BTN
			||	m_pTutorial.GetNowParam() == TutorialParam.INFO_OK_BTN ){
				return;
			}
			if( this.m_pSpMapManager.IsInfomationDisp() == true ){
				return;
			}

			//バナー画像DLしている間も戻れないようにする
			if( this.m_pSpMapManager.IsDownloading() == true ){
				return;
			}

			//バナー強制OFF
			this.m_pSpMapManager.SetForceOpen( false );

				// Closing leaves m_bSelect false, which the owner reads as leaving without a
				// battle.
				this.m_bClose = true;
				SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL );

		}
		else if( this.m_pReleaseButton == obj ){
			//デバッグクイックボタン
			//解放モード

			int	ii, iiLen = this.m_pNpcInfoButtonList.Count;
			// Debug quick release: calls DebugRelease on every button currently in the list.
			for( ii=0; ii<iiLen; ii++ ){
				this.m_pNpcInfoButtonList[ii].DebugRelease();
			}
		}
		else if( this.m_pMyMapButton == obj ){
			//敵データを自分のデータにしてしまう
			GlobalVariable.Instance.SetDummyEnemyInfo();

			//バトル終了後にミッションを完了するわけじゃないので、
			//一時セーブしておく必要がある
			PlayerSaveData	pMyData = GlobalVariable.Instance.GetEnemyInfo();
			// The enemy record is the player's own data, refreshed with current facilities, mana,
			// gold and resources, so the own-map battle reflects the present state.
			FacilityDataManager.Instance.CreateSaveData( ref pMyData.pFactoryData );
			pMyData.sMana = this.m_pGlobalMng.GetManaValue();
			pMyData.sGold = this.m_pGlobalMng.GetGoldValue();
			pMyData.sResource = this.m_pGlobalMng.GetResourceInfoValue();

			//ここでルートへ行くための情報を保存
			GlobalVariable.Instance.SetBattlePlayType( BattlePlayType.MyMap );
			GlobalVariable.Instance.SetBattleLevel( BattleLevel.Normal );
			GlobalVariable.Instance.SetMatchingCost( 0 );

			// No NPC map data is set for an own-map battle; closing with m_bSelect true hands
			// control to the battle.
			GlobalVariable.Instance.SetBattleNpcMapData( null );

			this.m_bClose = true;
			this.m_bSelect = true;
		}
		else if( this.m_pWipeIconObj[ (int)SingleMapManager.WipeIcon.Left ] == obj ){
			//サブウィンドウ展開中はブロック
			if( this.m_pSpMapManager.IsOpen() == true ){ return; }
			
			//チュートリアル中はブロック
			if( m_pTutorial.GetNowParam() == TutorialParam.NPC001_BTN
			||	m_pTutorial.GetNowParam() == TutorialParam.NPC002_BTN
			||	m_pTutorial.GetNowParam() == TutorialParam.NPC998_BTN
			||	m_pTutorial.GetNowParam() == TutorialParam.NPC999_BTN
			||	m_pTutorial.GetNowParam() == TutorialParam.INFO_OK_BTN ){
				return;
			}

			//移動
			this.m_pGridBaseObj.GetComponent<UICenterOnChild>().CenterOn( this.m_pBgList[ this._GetPage()-1 ].transform );
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER );
		}
		else if( this.m_pWipeIconObj[ (int)SingleMapManager.WipeIcon.Right ] == obj ){
			//サブウィンドウ展開中はブロック
			if( this.m_pSpMapManager.IsOpen() == true ){ return; }
			
			//チュートリアル中はブロック
			if( m_pTutorial.GetNowParam() == TutorialParam.NPC001_BTN
			||	m_pTutorial.GetNowParam() == TutorialParam.NPC002_BTN
			||	m_pTutorial.GetNowParam() == TutorialParam.NPC998_BTN
			||	m_pTutorial.GetNowParam() == TutorialParam.NPC999_BTN
			||	m_pTutorial.GetNowParam() == TutorialParam.INFO_OK_BTN ){
				return;
			}

			//移動
			this.m_pGridBaseObj.GetComponent<UICenterOnChild>().CenterOn( this.m_pBgList[ this._GetPage()+1 ].transform );
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER );
		}
		else{
			//サブウィンドウ展開中はブロック
			if( this.m_pSpMapManager.IsOpen() == true ){ return; }
			
			// NPC buttons are searched by GameObject; a break ends the handler without action.
			int	ii, iiLen = this.m_pNpcInfoButtonList.Count;
			for( ii=0; ii<iiLen; ii++ ){
				if( this.m_pNpcInfoButtonList[ii].gameObject == obj ){

					if( this.m_pTutorial.IsProcess() == true ){
						if( m_pTutorial.GetNowAction() == TutorialAction.MAID_FRAME_IN
						||	m_pTutorial.GetNowAction() == TutorialAction.MAID_FRAME_OUT
						||	m_pTutorial.GetNowAction() == TutorialAction.FUKIDASHI_IN
						||	m_pTutorial.GetNowAction() == TutorialAction.FUKIDASHI_OUT
						||	m_pTutorial.GetNowAction() == TutorialAction.TALK
						||	m_pTutorial.GetNowAction() == TutorialAction.DISP_OK_BTN
						||	m_pTutorial.GetNowParam() == TutorialParam.OK_BUTTON ){
							// During a tutorial, taps are ignored while the guide talks or
							// animates, or when the current step does not ask for an NPC tap.
							break;
						}
						
						if( m_pTutorial.GetNowParam() != TutorialParam.NPC001_BTN
						&&	m_pTutorial.GetNowParam() != TutorialParam.NPC002_BTN
						&&	m_pTutorial.GetNowParam() != TutorialParam.NPC998_BTN
						&&	m_pTutorial.GetNowParam() != TutorialParam.NPC999_BTN ){
							break;
						}
					}

					NpcInfoButton	pNpcInfoButton = obj.GetComponent<NpcInfoButton>();

					if( this.m_pTutorial.IsProcess() == true ){
						//チュートリアル中
						//指定したボタンは処理を許可する
						if( m_pTutorial.GetNowParam() == TutorialParam.NPC001_BTN ){
							// The NPC001 step accepts only NPC index 0, and NPC002 only index 1;
							// both go on to the normal download below.
							if( pNpcInfoButton.GetNpcIndex() != 0 ) break;
						}
						else if( m_pTutorial.GetNowParam() == TutorialParam.NPC002_BTN ){
							if( pNpcInfoButton.GetNpcIndex() != 1 ) break;
						}
						else if( m_pTutorial.GetNowParam() == TutorialParam.NPC998_BTN ){
							if( pNpcInfoButton.GetNpcIndex() != 998 ) break;
							this.m_bClose = true;
							this.m_bSelect = true;

							// 998 and 999 skip the server: the enemy comes from a local JSON
							// resource named after the stage text, and state None stops Update
							// from acting further on this screen.
							TextAsset		pResource = GameObject.Instantiate( Resources.Load( "data/NPC/tutorial_00" ) ) as TextAsset;
							PlayerSaveData pSaveInfo = JsonMapper.ToObject<PlayerSaveData>( pResource.text );
							pSaveInfo.SetPlayerNameFromBase64( this.m_pGlobalMng.ConvertStringToBase64(
								MessageManager.Instance.GetText( Msg.TUTORIAL_NPC_STAGE_998 ) )
							);
							GlobalVariable.Instance.SetEnemyInfo( pSaveInfo );

							//ここでルートへ行くための情報を保存
							GlobalVariable.Instance.SetBattleNpcIndex( pNpcInfoButton.GetNpcIndex() );

							NpcMapData	pMap = new NpcMapData();
							pMap.SetStageName( pNpcInfoButton.GetStageName() );
							GlobalVariable.Instance.SetBattleNpcMapData( pMap );

							GlobalVariable.Instance.SetBattlePlayType( BattlePlayType.MyMap );

							GlobalVariable.Instance.SetBattleLevel( BattleLevel.Normal );
							GlobalVariable.Instance.SetSpStage( false );

							GlobalVariable.Instance.SetEventID( -1 );


							this.m_eState = State.None;

							SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER );
							this.m_pTutorial.NextStep();
							return;
						}
						else if( m_pTutorial.GetNowParam() == TutorialParam.NPC999_BTN ){
							if( pNpcInfoButton.GetNpcIndex() != 999 ) break;
							this.m_bClose = true;
							this.m_bSelect = true;

							TextAsset		pResource = GameObject.Instantiate( Resources.Load( "data/NPC/tutorial_01" ) ) as TextAsset;
							PlayerSaveData pSaveInfo = JsonMapper.ToObject<PlayerSaveData>( pResource.text );
							pSaveInfo.SetPlayerNameFromBase64( this.m_pGlobalMng.ConvertStringToBase64(
								MessageManager.Instance.GetText( Msg.TUTORIAL_NPC_STAGE_999 ) )
							);
							GlobalVariable.Instance.SetEnemyInfo( pSaveInfo );

							//ここでルートへ行くための情報を保存
							GlobalVariable.Instance.SetBattleNpcIndex( pNpcInfoButton.GetNpcIndex() );

							NpcMapData	pMap = new NpcMapData();
							pMap.SetStageName( pNpcInfoButton.GetStageName() );
							GlobalVariable.Instance.SetBattleNpcMapData( pMap );

							GlobalVariable.Instance.SetBattlePlayType( BattlePlayType.MyMap );

							GlobalVariable.Instance.SetBattleLevel( BattleLevel.Normal );
							GlobalVariable.Instance.SetSpStage( false );

							GlobalVariable.Instance.SetEventID( -1 );


							this.m_eState = State.None;

							SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER );
							this.m_pTutorial.NextStep();
							return;
						}
					}

					//挑戦可能ということは、解放済みということなので、
					//NPCのエネミーステータス（ステータス・配置情報）を拾ってくればOK

					//攻撃可能か

					if( pNpcInfoButton.IsSelect() == true ){
						// Only selectable buttons start the map_data download; the loading
						// indicator shown here is turned off by InfoDownload or by the error
						// paths.
						this.m_pSelectButton = pNpcInfoButton;


						this.m_pGlobalMng.LoadingObjDispOn();

						this._NpcMapDataDownload( this.m_pSelectButton.GetID() );
						SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER );

						//判定をOFF
						this._SetBoxCollider( false );
					}
					
					break;
				}
			}
		}
	}

	/// <summary>
	/// Polled by the owner: true once the screen wants to close, whether by button, banner request,
	/// back key or error.
	/// </summary>
	public bool IsEnd(){
		return this.m_bClose;
	}

	/// <summary>
	/// True when the close follows a battle setup or a banner request, rather than a plain exit or
	/// error.
	/// </summary>
	public bool IsSelected(){
		return this.m_bSelect;
	}

	public bool IsShop(){
		return this.m_bShop;
	}

	/// <summary>
	/// Reports whether the banner sub-map is open; the Infomation state stores this as the
	/// special-stage flag of the battle.
	/// </summary>
	public bool IsSpStage(){
		return this.m_pSpMapManager.IsOpen();
	}

	public bool IsTutorialClose(){
		return this.m_bTutorialClose;
	}

	// Update is called once per frame
	void Update ()
	{
		// Scroll and banner handling is skipped during the start tutorial, so the scroll view
		// disabled in Initialize stays off.
		Tutorial eTutorialStart = ( Tutorial )GlobalVariable.Instance.GetPlayerInfo().GetTutorialIndex( TutorialIndex.Start );
		if( eTutorialStart != Tutorial.Start01 && eTutorialStart != Tutorial.Start02 && eTutorialStart != Tutorial.Start03 ){
			UIScrollView	pScrollView = this.transform.FindChild( "BG_Offset/Scroll" ).GetComponent<UIScrollView>();

			// Outside Waiting, scrolling and SpecialMapManager are frozen; in Waiting, scrolling
			// follows whether the banner panel is open.
			if( this.m_eState != State.Waiting ){
				if( pScrollView.enabled == true ){
					pScrollView.enabled = false;
				}
				this.m_pSpMapManager.SetStop( true );
			}
			else{
				if( this.m_pSpMapManager.IsOpen() == true ){
					if( pScrollView.enabled == true ){
						pScrollView.enabled = false;
					}
				}
				else{
					if( pScrollView.enabled == false ){
						pScrollView.enabled = true;
					}
				}

				this.m_pSpMapManager.SetStop( false );
			}
		}

		switch( this.m_eState ){
		case State.None:
			break;
		case State.SpListDownload:
			if( this._SpecialEventListDownloadProc() == true ){
				//イベント情報の破棄
				this.m_pGlobalMng.ResetSpecialEventData();

				if( this.m_pResultSpecialEventList.eventlist != null && 0 < this.m_pResultSpecialEventList.eventlist.Count ){
					int				ii;
					EventListData	pInfo = null;

					long			lTemp;

					for( ii=0; ii<this.m_pResultSpecialEventList.eventlist.Count; ii++ ){
						pInfo = this.m_pResultSpecialEventList.eventlist[ii];

						// Dates that fail to parse fall back to the current time; parsed values go
						// through DateTime.FromBinary, so the server must send the 64-bit binary
						// form of a DateTime.
						System.DateTime	sStart = this.m_pGlobalMng.GetNowTime();
						System.DateTime	sEnd = this.m_pGlobalMng.GetNowTime();
						if( long.TryParse( pInfo.eventstartdate, out lTemp ) == true ){
							sStart = System.DateTime.FromBinary( lTemp );
						}
						if( long.TryParse( pInfo.eventenddate, out lTemp ) == true ){
							sEnd = System.DateTime.FromBinary( lTemp );
						}
						SpecialEventItem	pItem = new SpecialEventItem( pInfo.eventid, pInfo.eventkind, sStart, sEnd );
						this.m_pGlobalMng.AddSpecialEventData( pItem );
					}
				}

				// With no banners there are no images to fetch, so the map is shown at once and
				// the download state is skipped.
				if( this.m_pSpMapManager.InitSpList( this.m_pResultSpecialEventList ) == false ){
					//最初から見つからなかったら、次のステートなし
					this.m_pGlobalMng.LoadingObjDispOff();
					this.m_pSpMapObject.SetActive( true );
					this.m_eState = State.Waiting;

					for( int ii=0; ii<this.m_pNpcInfoButtonList.Count; ii++ ){
						this.m_pNpcInfoButtonList[ii].gameObject.SetActive( true );
					}

					// The Sp1_end tutorial runs here instead of in Waiting, and SpEndTutorial
					// holds input until it finishes.
					if( this.m_iEventEndID != -1 ){
						m_pTutorial.InitMode( Tutorial.Sp1_end, MaidColor.Red, m_iEventEndID, TutorialManager.SpEventEndID, 0 );
						this.m_pTutorial.NextStep();
						this.m_eState = State.SpEndTutorial;
					}
				}
				else{
					//ダウンロード開始
					this.m_eState = State.SpDownloadImage;
				}
			}
			break;
		case State.SpDownloadImage:
			//ダウンロード終了してたら次へ
			if( this.m_pSpMapManager.IsBannerLoad() == true ){
				{
					this.m_pGlobalMng.LoadingObjDispOff();
					this.m_pSpMapObject.SetActive( true );
					this.m_eState = State.Waiting;

					for( int ii=0; ii<this.m_pNpcInfoButtonList.Count; ii++ ){
						this.m_pNpcInfoButtonList[ii].gameObject.SetActive( true );
					}
				}

				// The event-end tutorial wins. Otherwise, the acquire-event intro plays only when
				// IsEventFlag returns -1, and SetFreeEventFlag is called before it starts.
				if( this.m_iEventEndID != -1 ){
					m_pTutorial.InitMode( Tutorial.Sp1_end, MaidColor.Red, m_iEventEndID, TutorialManager.SpEventEndID, 0 );
					this.m_pTutorial.NextStep();
					this.m_eState = State.SpEndTutorial;
				}
				//ガチャ獲得は既読を飛ばす
				else if( m_pSpMapManager.IsAcquireEvent() == true &&
					this.m_pGlobalMng.GetPlayerInfo().IsEventFlag( this.m_pSpMapManager.GetAcquireEventID(), this.m_pSpMapManager.GetAcquireEventKind() ) == -1 )
				{
					this.m_pGlobalMng.GetPlayerInfo().SetFreeEventFlag( this.m_pSpMapManager.GetAcquireEventID(), this.m_pSpMapManager.GetAcquireEventKind() );

					m_pTutorial.InitMode( Tutorial.AcqStart, MaidColor.Yellow, m_pSpMapManager.GetAcquireEventID(), m_pSpMapManager.GetAcquireEventKind(), TutorialManager.SpEventStartID );
					this.m_pTutorial.NextStep();
					this.m_eState = State.SpEndTutorial;
				}
			}
			break;
		case State.SpEndTutorial:
			//終了したら次へ
			if( this.m_pTutorial.IsProcess() == false ){
				this.m_eState = State.Waiting;
			}
			break;
		case State.StartTutorial:
			// Waits for the tutorial to reach an NPC step, then clones its arrow onto the target
			// button. 998 and 999 get the arrow 80 units below, turned 180 degrees; NPC001 and
			// NPC002 get it 64 units above.
			if( this.m_pTutorial.GetNowParam() == TutorialParam.NPC998_BTN ){
				GameObject	pObj = GameObject.Instantiate( this.m_pTutorial.GetArrowObject() ) as GameObject;
				pObj.name = "Arrow";
				pObj.SetActive( true );
				pObj.transform.parent = this.m_pNpcInfoButtonList[5].transform;
				pObj.transform.localScale = new Vector3( 1, 1, 1 );
				pObj.transform.localPosition = new Vector3( 0, -80, 0 );
				pObj.transform.localRotation = Quaternion.Euler( 0, 0, 180 );
				UIWidget	pWidget = pObj.transform.FindChild( "Sprite" ).GetComponent<UIWidget>();
				pWidget.depth = 50;
				this.m_pTutorialArrowList.Add( pObj );

				this.m_eState = State.Waiting;
				this._SetBoxCollider( true );
			}
			else if( this.m_pTutorial.GetNowParam() == TutorialParam.NPC999_BTN ){
				GameObject	pObj = GameObject.Instantiate( this.m_pTutorial.GetArrowObject() ) as GameObject;
				pObj.name = "Arrow";
				pObj.SetActive( true );
				pObj.transform.parent = this.m_pNpcInfoButtonList[6].transform;
				pObj.transform.localScale = new Vector3( 1, 1, 1 );
				pObj.transform.localPosition = new Vector3( 0, -80, 0 );
				pObj.transform.localRotation = Quaternion.Euler( 0, 0, 180 );
				UIWidget	pWidget = pObj.transform.FindChild( "Sprite" ).GetComponent<UIWidget>();
				pWidget.depth = 50;
				this.m_pTutorialArrowList.Add( pObj );

				this.m_eState = State.Waiting;
				this._SetBoxCollider( true );
			}
			else if( this.m_pTutorial.GetNowParam() == TutorialParam.NPC001_BTN ||
					 this.m_pTutorial.GetNowParam() == TutorialParam.NPC002_BTN ){
				int	iNum = 0;
				if( this.m_pTutorial.GetNowParam() == TutorialParam.NPC002_BTN ){
					iNum = 1;
				}

				GameObject	pObj = GameObject.Instantiate( this.m_pTutorial.GetArrowObject() ) as GameObject;
				pObj.name = "Arrow";
				pObj.SetActive( true );
				pObj.transform.parent = this.m_pNpcInfoButtonList[iNum].transform;
				pObj.transform.localScale = new Vector3( 1, 1, 1 );
				pObj.transform.localPosition = new Vector3( 0, 64, 0 );
				UIWidget	pWidget = pObj.transform.FindChild( "Sprite" ).GetComponent<UIWidget>();
				pWidget.depth = 50;
				this.m_pTutorialArrowList.Add( pObj );

				this.m_eState = State.Waiting;
				this._SetBoxCollider( true );
			}
			else if( this.m_pTutorial.GetNowParam() == TutorialParam.WAIT_5SECONDS ){
				this.m_eState = State.TutorialEndWait;
				this.m_pTutorial.TutorialStartEnd();
				this.m_iTutorialWaitCount = 0;
			}
			break;
		case State.TutorialEndWait:
			// The pre-increment runs every frame before the && check, so the count keeps rising
			// while the upload is busy; the screen closes once 150 frames have passed and
			// FacilityAutoUpload is idle.
			if( 150 <= ( ++this.m_iTutorialWaitCount ) && FacilityAutoUpload.Instance.IsWaitingMode() == true ){
				this.m_bTutorialClose = true;
				this.m_eState = State.End;
			}
			break;
		case State.Waiting:

			//バナーからの要求があれば、先に強制終了させる
			if( this.m_pSpMapManager.IsClose() == true ){
				this.m_bClose = true;
				this.m_bSelect = true;
				this.m_eState = State.None;
				return;
			}
			if( this.m_pSpMapManager.IsShop() == true ){
				this.m_pSpMapManager.SetForceOpen( false );

				this.m_bShop = true;
				return;
			}

			
			// The back key goes through the close-button rules, so it is blocked in the same
			// tutorial and banner cases.
			if( GlobalVariable.Instance.IsPressBackKey() == true ){
				this.InuOnButtonClick( this.m_pCloseButton );
				break;
			}
			// Wipe icons are refreshed every frame because dragging changes the page.
			this._DistWipeIconObj();
			break;
		case State.InfoDownload:

			// _NpcMapDataDownloadProc changes the state itself on success or error; this only
			// hides the loader on success.
			if( this._NpcMapDataDownloadProc() == true ){
				this.m_pGlobalMng.LoadingObjDispOff();
			}
			break;
		case State.Infomation:
			// Acts once the info window reports its end, whether the player confirmed or backed
			// out.
			if( this.m_pNpcInfoWindow.IsEnd() == true ){
				if( this.m_pNpcInfoWindow.IsSelected() == true ){
					this.m_bClose = true;
					this.m_bSelect = true;

					GlobalVariable.Instance.SetBattleNpcIndex( this.m_pSelectButton.GetNpcIndex() );

					NpcMapData	pMap = new NpcMapData();
					pMap.Initialize( this.m_pResultNpcMapData );
					pMap.SetStageName( this.m_pSelectButton.GetStageName() );
					//スペシャルイベントフラグを渡しておく
					GlobalVariable.Instance.SetSpStage( this.IsSpStage() );
					GlobalVariable.Instance.SetEventID( -1 );

					GlobalVariable.Instance.SetBattleNpcMapData( pMap );

					//敵データを設定
					PlayerSaveData	pSaveInfo = this.m_pResultNpcMapData.mapdata;
					// The enemy hero is set to 100 of 100 before the data is handed to the battle.
					pSaveInfo.sHero.SetMaxValue( 100 );
					pSaveInfo.sHero.SetValue( 100 );
					GlobalVariable.Instance.SetEnemyInfo( pSaveInfo );

					//ここでシングルプレイバトル
					GlobalVariable.Instance.SetBattlePlayType( BattlePlayType.Singleplay );
					GlobalVariable.Instance.SetBattleLevel( BattleLevel.Normal );

					// An NPC table entry of 0 is changed to 2 before the NPC list is queued for
					// upload.
					if( GlobalVariable.Instance.GetNpcTable( m_pSelectButton.GetNpcIndex() ) == 0 ){
						GlobalVariable.Instance.SetNpcTable( m_pSelectButton.GetNpcIndex(), 2, false );
					}

					FacilityAutoUpload.Instance.AddNpcListUpdate();

					FacilityAutoUpload.Instance.SendAllData();

					this.m_eState = State.None;

					// The tutorial branches run after the battle setup and clear both flags, so
					// the map stays open in the Tutorial state until the battle step is reached.
					if( this.m_pTutorial.GetNowParam() == TutorialParam.INFO_OK_BTN ){
						this.m_pTutorial.NextStep();
						this.m_pTutorial.YajirushiOff();
						this.m_eState = State.Tutorial;

						this.m_bClose = false;
						this.m_bSelect = false;
					}

					// Selecting NPC index 2 starts the Single3 tutorial once, while its index is
					// still 0.
					if( this.m_pSelectButton.GetNpcIndex() == 2 && GlobalVariable.Instance.GetPlayerInfo().GetTutorialIndex( TutorialIndex.Single3 ) == 0 ){
						this.m_pTutorial.InitMode( Tutorial.Single3, MaidColor.Yellow, 0, 0, 0 );
						this.m_pTutorial.SetStep( 0 );
						this.m_pTutorial.NextStep();
						this.m_eState = State.Tutorial;

						this.m_bClose = false;
						this.m_bSelect = false;
					}

					// Single1 grants three knights and Single2 three archers, but only when none
					// of that type is employed yet.
					if( this.m_pTutorial.GetTutorialType() == Tutorial.Single1 ){
						EmploymentUnitInfo	pUnit = GlobalVariable.Instance.GetEmploymentUnit( CharacterType.PC_KNIGHT );
						if( pUnit == null ){
							GlobalVariable.Instance.AddEmploymentUnit( CharacterType.PC_KNIGHT );
							GlobalVariable.Instance.AddEmploymentUnit( CharacterType.PC_KNIGHT );
							GlobalVariable.Instance.AddEmploymentUnit( CharacterType.PC_KNIGHT );
						}
					}
					else if( this.m_pTutorial.GetTutorialType() == Tutorial.Single2 ){
						EmploymentUnitInfo	pUnit = GlobalVariable.Instance.GetEmploymentUnit( CharacterType.PC_ARCHER );
						if( pUnit == null ){
							GlobalVariable.Instance.AddEmploymentUnit( CharacterType.PC_ARCHER );
							GlobalVariable.Instance.AddEmploymentUnit( CharacterType.PC_ARCHER );
							GlobalVariable.Instance.AddEmploymentUnit( CharacterType.PC_ARCHER );
						}
					}
				}
				else{
					//おしまい
					this.m_eState = State.Waiting;
					// Backing out restores input and the colliders turned off at selection.
					this._SetBoxCollider( true );
				}

				// The window is hidden on both outcomes.
				this.m_pNpcInfoWindowObj.SetActive( false );
			}
			break;
		case State.Tutorial:
			// For Single1 and Single2 the screen closes at BATTLE_START, once the guide animation
			// stops; other tutorials close at BATTLE_END or when the tutorial ends.
			if( this.m_pTutorial.IsProcess() == true &&
				( this.m_pTutorial.GetTutorialType() == Tutorial.Single1 || this.m_pTutorial.GetTutorialType() == Tutorial.Single2 ) )
			{
				if( this.m_pTutorial.IsProcess() == false
				||	( this.m_pTutorial.GetNowParam() == TutorialParam.BATTLE_START && this.m_pTutorial.IsMaidAnime() == false ) )
				{
					this.m_bClose = true;
					this.m_bSelect = true;
				}
			}
			else if( this.m_pTutorial.IsProcess() == false
			||	( this.m_pTutorial.GetNowParam() == TutorialParam.BATTLE_END && this.m_pTutorial.IsMaidAnime() == false ) )
			{
				//チュートリアル終了
				this.m_bClose = true;
				this.m_bSelect = true;
			}
			break;
		case State.Error:
			//エラー表示が終了したら閉じる
			if( this.m_pGlobalMng.GetDialogBoxManager().IsOk() == true ){
				this.m_pGlobalMng.LoadingObjDispOff();
				this.m_pGlobalMng.CloseDialog();

				this.m_pSelectButton = null;
				this.m_bSelect = false;

				this.m_bClose = true;
			}
			break;
		}
	}

	/// <summary>
	/// Shows the left icon only when there is a page before the current one, and the right icon
	/// only when there is one after; on page 0 of 0..2 only the right icon is active.
	/// </summary>
	private void _DistWipeIconObj(){
		int		iiLen = this.m_fPageTargetX.Length-1;
		int		iiPage = this._GetPage();
		bool	fFlag = false;

		int		ii;

		SingleMapManager.WipeIcon	eWipe;

		Tutorial eTutorialStart = ( Tutorial )GlobalVariable.Instance.GetPlayerInfo().GetTutorialIndex( TutorialIndex.Start );
		if( eTutorialStart == Tutorial.Start01 || eTutorialStart == Tutorial.Start02 || eTutorialStart == Tutorial.Start03 )
		{
			this.m_pWipeIconObj[ (int)SingleMapManager.WipeIcon.Left ].SetActive( false );
			this.m_pWipeIconObj[ (int)SingleMapManager.WipeIcon.Right ].SetActive( false );
		}

		for( ii=0; ii<(int)SingleMapManager.WipeIcon.Max; ii++ ){
			fFlag = false;

			eWipe = ( SingleMapManager.WipeIcon )ii;
			if( eWipe == SingleMapManager.WipeIcon.Left ){
				if( 0 < iiPage ){
					//先頭以外
					fFlag = true;
				}
			}
			else if( eWipe == SingleMapManager.WipeIcon.Right ){
				if( iiPage < iiLen ){
					//最後尾以外
					fFlag = true;
				}
			}

			this.m_pWipeIconObj[ii].SetActive( fFlag );
		}
	}
	
	//ページ番号を取得する
	private int _GetPage(){
		int		iiLen = this.m_fPageTargetX.Length-1;
		int		iiRet = 0;

		// Each threshold lies midway between two page positions. With the view at x = -1200, -1200
		// <= -568 counts one and -1200 <= -1704 does not, giving page 1; at -2272 both count,
		// giving page 2.
		float	flPosX = -568;
		float	flBgX;


		flBgX = this.m_pScrollBaseObj.transform.localPosition.x;

		int		ii;
		for( ii=0; ii<iiLen; ii++ ){
			if( flBgX <= -1136*ii + flPosX ){
				iiRet ++;
			}
		}

		// Clamps the result to 0..iiLen.
		if( iiRet < 0 ){
			iiRet = 0;
		}
		else if( iiLen < iiRet ){
			iiRet = iiLen;
		}

		return iiRet;
	}

	//判定をOFF
	private void _SetBoxCollider( bool bFlag ){
		{
			// Enables or disables the BoxCollider on every background page at once; each page must
			// have one, or the access throws.
			int			iiLen = this.m_pBgList.Count;
			GameObject	pObj = null;
			BoxCollider	pCollider = null;
			int			ii;
			for( ii=0; ii<iiLen; ii++ ){
				pObj = this.m_pBgList[ii];
				pCollider = pObj.GetComponent<BoxCollider>();
				pCollider.enabled = bFlag;
			}
		}
	}

	//スペシャルイベント情報STP
	private void _SpecialEventListDownload(){
		string	strPlayerUid = this.m_pGlobalMng.GetPlayerUID();
		string	strServerSid = this.m_pGlobalMng.GetServerSID();

		// The request runs in the background; Update polls it through
		// _SpecialEventListDownloadProc in SpListDownload.
		this.m_pConnectInfo = NetworkManager.Instance.Connect( "map_event_list", strPlayerUid, strServerSid, null, false );
		this.m_eState = State.SpListDownload;
	}

	//スペシャルイベント情報を処理
	private bool _SpecialEventListDownloadProc(){
		// Returns false while the request is pending. After an error it also returns false, but
		// the state has already moved to Error, so polling stops.
		if( this.m_pConnectInfo.IsEnd() == false ){
			return false;
		}

		DebugLog.Log( "Download[" + this.m_pConnectInfo.GetDownloadText() );

		this.m_pResultSpecialEventList = new ResultEventListData();
		// A response that cannot be parsed shows its own fixed error code; a parsed response with
		// a network error or a code other than "0000" shows the server's code instead.
		try{
			this.m_pResultSpecialEventList.LoadFromJsonString( this.m_pConnectInfo.GetDownloadText() );
		}
		catch{
			GlobalVariable.Instance.ShowErrorDialog( "0537", string.Empty );
			this.m_eState = State.Error;
			GlobalVariable.Instance.LoadingObjDispOff();
			return false;
		}

		if( this.m_pConnectInfo.IsError() == true ||
			this.m_pResultSpecialEventList.code != "0000" )
		{
			GlobalVariable.Instance.ShowErrorDialog( this.m_pResultSpecialEventList.code, string.Empty );
			this.m_eState = State.Error;
			GlobalVariable.Instance.LoadingObjDispOff();

			return false;
		}

		return true;
	}
	
	//マップ情報
	private void _NpcMapDataDownload( string strMapID ){
		string	strPlayerUid = this.m_pGlobalMng.GetPlayerUID();
		string	strServerSid = this.m_pGlobalMng.GetServerSID();

		// The map request always sends eventflg "0" together with the button's ID as mapid.
		string	strEventFlag = "0";

		//送信データ作成
		SingleMapManager._map_data_data_send_info	pInfo;
		pInfo.eventflg = strEventFlag;
		pInfo.mapid = strMapID;

		// Polled by _NpcMapDataDownloadProc in the InfoDownload state.
		this.m_pConnectInfo = NetworkManager.Instance.Connect( "map_data", strPlayerUid, strServerSid, JsonMapper.ToJson(pInfo), false );
		this.m_eState = State.InfoDownload;
	}

	//マップ情報を処理
	private bool _NpcMapDataDownloadProc(){
		// Same polling and error pattern as the event list. On success it opens the info window
		// for m_pSelectButton and moves to Infomation.
		if( this.m_pConnectInfo.IsEnd() == false ){
			return false;
		}

		DebugLog.Log( "Download[" + this.m_pConnectInfo.GetDownloadText() );

		this.m_pResultNpcMapData = new ResultNpcMapData();
		try{
			this.m_pResultNpcMapData.LoadFromJsonString( this.m_pConnectInfo.GetDownloadText() );
		}
		catch{
			GlobalVariable.Instance.ShowErrorDialog( "0525", string.Empty );
			this.m_eState = State.Error;
			GlobalVariable.Instance.LoadingObjDispOff();

			return false;
		}

		if( this.m_pConnectInfo.IsError() == true ||
			this.m_pResultNpcMapData.code != "0000" )
		{
			GlobalVariable.Instance.ShowErrorDialog( this.m_pResultNpcMapData.code, string.Empty );
			this.m_eState = State.Error;
			GlobalVariable.Instance.LoadingObjDispOff();

			return false;
		}

		this.m_pNpcInfoWindowObj.SetActive( true );
		this.m_pNpcInfoWindow.Initialize( this.m_pSelectButton, this.m_pResultNpcMapData );

		this.m_eState = State.Infomation;

		if( this.m_pTutorial.IsProcess() == true )
		{
			// At the NPC001 or NPC002 step, the arrows are removed and the tutorial advances when
			// the info window opens.
			if( this.m_pTutorial.GetNowParam() == TutorialParam.NPC001_BTN ||
				this.m_pTutorial.GetNowParam() == TutorialParam.NPC002_BTN ){
				{
					for( int ii=0; ii<this.m_pTutorialArrowList.Count; ii++ ){
						GameObject.Destroy( this.m_pTutorialArrowList[ii] );
					}
					this.m_pTutorialArrowList.Clear();

					this.m_pTutorial.NextStep();
				}
			}
		}

		this.m_eState = State.Infomation;

		return true;
	}

	/***
	 * 
	 * 以降、formのイベントに貼るとかして、渡す処理
	 **/

	//閉じる
	public void OnCloseButtonClick(){
		// Public entry points for UI events; each passes its stored button to InuOnButtonClick, so
		// the same state and tutorial checks apply.
		this.InuOnButtonClick( this.m_pCloseButton );
	}

	//クイック解放
	public void OnAllReleaseButtonClick(){
		this.InuOnButtonClick( this.m_pReleaseButton );
	}

	//マイマップ
	public void OnMyMapButtonClick(){
		// MyMap is refused during any tutorial before reaching the shared handler.
		if( this.m_pTutorial.IsProcess() == true ){
			Debug.LogWarning( "PROCESSING TUTORIAL, RETURN NOW" );
			return;
		}

		this.InuOnButtonClick( this.m_pMyMapButton );
	}
}
