/*
 * Drives a sliding panel that lists special events with an auto-rotating banner strip, then an
 * event's stage list, then a stage's detail. Update runs a state machine over m_eState.
 * InuOnButtonClick starts a server request and switches state, and a download proc polls the
 * shared m_pConnectInfo each frame until the result is parsed. A confirmed stage may first offer
 * to buy missing stamina with crystals. _SetNpcData then writes the battle setup into
 * GlobalVariable and raises m_bClose, or a shop prompt raises m_bShop, for the owner to poll.
 * SetInfoWindow must be called before a stage is clicked, since the Info, Error and detail paths
 * use the NPC info window directly.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// スペシャルマップマネージャ
/// </summary>
public class SpecialMapManager : MonoBehaviour
{
	/// <summary>イベントバナー自動スクロール間隔（この数だけ放置するとスクロールする：２秒ごと）</summary>
	private const int BANNER_DISP_TIME = 150;

	/// <summary>オープンかどうか</summary>
	private bool m_bOpen = false;
	/// <summary>スライドしてるかどうか</summary>
	private bool m_bSlide = false;
	/// <summary>詳細情報を表示中か</summary>
	private bool m_bInfo = false;
	/// <summary>閉じるかどうか</summary>
	private bool m_bClose = false;
	/// <summary>ショップ遷移かどうか</summary>
	private bool m_bShop = false;
	/// <summary>処理停止するかどうか</summary>
	private bool m_bStop;
	/// <summary>通信結果データ（マップリスト）</summary>
	private ResultSpecialMapList m_pResultSpecialMapList = null;
	/// <summary>通信結果データ（スペマップ詳細）</summary>
	private ResultSpecialMapData m_pResultSpMapData = null;
	/// <summary>通信中の状態を管理する領域</summary>
	private ConnectionInfo m_pConnectInfo = null;
	/// <summary>スペシャルマップウィンドウオブジェクト</summary>
	private GameObject m_pSingleMapWindowObj = null;
	/// <summary>ボタン雛形オブジェクト</summary>
	private GameObject m_pBaseItem = null;
	/// <summary>マップリストウィンドウウィンドウオブジェクト</summary>
	private GameObject m_pListWindow = null;
	/// <summary>スクロールビュー</summary>
	private UIScrollView m_pScrollBaseObj = null;
	/// <summary>マップリストポインタ</summary>
	private List<GameObject> m_pItemList = null;
	/// <summary>戻るボタンオブジェクト</summary>
	private GameObject m_pBackBtn = null;
	/// <summary>Infoボタンオブジェクト</summary>
	private GameObject m_pInfoBtn = null;
	/// <summary>NGUIカメラ</summary>
	private Camera m_pNguiCamera = null;
	/// <summary>インプットマネージャ</summary>
	private InputManager m_pInputMng;
	/// <summary>カメラ位置</summary>
	private Vector3 m_vCameraPos;
	/// <summary>画面位置</summary>
	private float[] m_fPosition;
	/// <summary>ドラッグ開始時のタッチ位置</summary>
	private float m_fPrevTouchPos;
	/// <summary>タッチ時の移動位置</summary>
	private float m_fTouchPos;
	/// <summary>選択中のスペシャルマップアイテム</summary>
	private SpeciaMapItem m_pSelectMapItem = null;
	/// <summary>NPC情報ウィンドウ（本体は別ウィンドウですが呼び出し側が管理）</summary>
	private GameObject m_pInfoWindowObj = null;
	/// <summary>NPC情報ウィンドウ（マップ情報確認用）</summary>
	private NpcInfoWindow m_pInfoWindow = null;
	/// <summary>ウィンドウオブジェクト</summary>
	private GameObject m_pWindowObj = null;
	/// <summary>通信状態</summary>
	private State m_eState = State.Wait;
	/// <summary>スペシャルマップイベントアイテム</summary>
	private SpecialMapListItem m_pSelectEventItem = null;
	/// <summary>選択されたアイテム</summary>
	private GameObject m_pSelectItem = null;
	/// <summary>スタミナ表示</summary>
	private StaminaDispManager m_pStaminaDisp = null;

	/// <summary>必要水晶数</summary>
	private int m_iUseCrystal;
	/// <summary>追加スタミナ数</summary>
	private int m_iAddStamina;
	/// <summary>ダイアログボックスマネージャ</summary>
	private DialogBoxManager m_pDialogBoxMng = null;

	//イベントリスト
	/// <summary>通信結果データ（スペシャルイベントリスト）</summary>
	private ResultEventListData m_pResultEventListData = null;
	/// <summary>ボタン雛形オブジェクト</summary>
	private GameObject m_pEventBaseItem = null;
	/// <summary>マップリストウィンドウウィンドウオブジェクト</summary>
	private GameObject m_pEventListWindow = null;
	/// <summary>スクロールビュー</summary>
	private UIScrollView m_pEventScrollBaseObj = null;
	/// <summary>スペシャルマップイベントリスト</summary>
	private List<SpecialMapListItem> m_pEventItemList = null;

	//バナーリスト
	/// <summary>ボタン雛形オブジェクト</summary>
	private GameObject m_pBannerBaseItem = null;
	/// <summary>マップリストウィンドウウィンドウオブジェクト</summary>
	private GameObject m_pBannerListWindow = null;
	/// <summary>スクロールビュー</summary>
	private UIScrollView m_pBannerScrollBaseObj = null;
	/// <summary>スペシャルマップイベントリスト</summary>
	private List<BannerItem> m_pBannerItemList = null;
	/// <summary>現在のバナーインデックス</summary>
	private int m_iBannerIndex = 0;
	/// <summary>バナースクロールまでの時間</summary>
	private int m_iBannerDispTime = 0;

	//遊び方リスト
	/// <summary>遊び方ウィンドウウィンドウオブジェクト</summary>
	private GameObject m_pHowToPlayWindow = null;
	/// <summary>ハウトゥプレイマネージャ</summary>
	private HowToPlayManager m_pHowToPlayMng = null;

    /// <summary>通信状態を管理する列挙子</summary>
    private enum State
    {
		/// <summary>
		/// Idle: Update does nothing. It is entered after battle setup or a shop transition, so the
		/// owner takes over.
		/// </summary>
		None,
		BannerDownload,
		/// <summary>
		/// Default state: panel sliding, banner rotation and tap-to-close only run here.
		/// </summary>
		Wait,
		/// <summary>
		/// Polling the map_special_list request.
		/// </summary>
		EventDownload,
		EventWait,
        /// <summary>
        /// Polling the map_special_data request.
        /// </summary>
        InfoDownload,
        /// <summary>
        /// Stage detail is shown in the NPC info window, waiting for confirm or back.
        /// </summary>
        Info,
        HowToPlay,
        /// <summary>
        /// Crystal-for-stamina purchase dialog is open.
        /// </summary>
        BuyDialog,
        /// <summary>
        /// Not-enough-crystal shop prompt is open.
        /// </summary>
        ShopDialog,
        /// <summary>
        /// Waiting for the error dialog to close, then the event list is rebuilt.
        /// </summary>
        Error,
        Max,
    };

	/// <summary>スペマップ詳細の送信情報</summary>
	private struct _special_map_data_send_info
	{
		/// <summary>
		/// JsonMapper.ToJson turns these public fields into the request body, so the field names
		/// are the JSON keys of the map_special_data request; renaming them changes what is sent.
		/// </summary>
		public int eventid;
		public int eventkind;
		public string mapid;
	}

	/// <summary>スペマップリストの送信情報</summary>
	private struct _special_map_list_send_info
	{
		/// <summary>
		/// Serialized the same way for the map_special_list request, so the names are the JSON
		/// keys.
		/// </summary>
		public int eventid;
		public int eventkind;
	}

	/// <summary>
	/// Awake
	/// </summary>
	private void Awake()
	{
		//リスト表示系
		m_fPosition = new float[]{ -538.0f, -40.0f };
		// m_fPosition holds the panel's y positions: index 0 is closed (-538) and index 1 is open
		// (-40). UpdatePosition and SetForceOpen read them by index.
		m_pItemList = new List<GameObject>();

		// Children are found by fixed hierarchy paths. A missing child makes FindChild return null
		// and the chained .gameObject throws here.
		m_pListWindow 		= transform.FindChild ("List/Grid" ).gameObject;
		m_pScrollBaseObj 	= transform.FindChild( "List" ).GetComponent< UIScrollView >();
		// The item child is a template: it is hidden here and cloned by Initialize for each shown
		// stage.
		m_pBaseItem 		= transform.FindChild ("List/Grid/item" ).gameObject;
		m_pBaseItem.SetActive (false );
		m_pBackBtn 			= transform.FindChild ("EventOperation/Back" ).gameObject;
		m_pInfoBtn 			= transform.FindChild ("EventOperation/info" ).gameObject;
		m_pScrollBaseObj.gameObject.SetActive (false );

		UIGrid grid = m_pListWindow.GetComponent("UIGrid") as UIGrid;
		grid.repositionNow = true;

		m_pInputMng = InputManager.Instance;
		// UI camera that Update uses to raycast taps against the SingleMapWindow collider.
		m_pNguiCamera = GameObject.Find ("UI/Camera").GetComponent ("Camera") as Camera;

		m_pStaminaDisp = transform.FindChild ("TouchObj/Stamina").GetComponent<StaminaDispManager> ();
		m_pStaminaDisp.Initialize (StaminaDispMode.MyParam, StaminaDispSize.Big, 0);

		m_pSingleMapWindowObj = transform.FindChild ("SingleMapWindow").gameObject;

		//イベントリスト系
		m_pEventScrollBaseObj 	= transform.FindChild( "EventList" ).GetComponent< UIScrollView >();
		m_pEventListWindow 		= m_pEventScrollBaseObj.transform.FindChild ("Grid" ).gameObject;
		// Template for event buttons, which _InitSpList clones once per event.
		m_pEventBaseItem 		= m_pEventListWindow.transform.FindChild ("item" ).gameObject;
		m_pEventBaseItem.SetActive (false );
		m_pEventItemList = new List<SpecialMapListItem>();

		m_pEventScrollBaseObj.gameObject.SetActive (false );

		//バナーリスト
		m_pBannerScrollBaseObj 	= transform.FindChild( "BannerView" ).GetComponent< UIScrollView >();
		m_pBannerListWindow 	= m_pBannerScrollBaseObj.transform.FindChild ("Grid" ).gameObject;
		// Template for banners, which _InitSpList also clones once per event.
		m_pBannerBaseItem 		= m_pBannerListWindow.transform.FindChild ("item" ).gameObject;
		m_pBannerBaseItem.SetActive (false );
		m_pBannerItemList = new List<BannerItem>();

		m_iBannerIndex = 0;
		m_iBannerDispTime = 0;

		//遊び方
		m_pHowToPlayWindow 	= transform.FindChild ("HowToWindow" ).gameObject;
		m_pHowToPlayWindow.SetActive (false);
		m_pHowToPlayMng = m_pHowToPlayWindow.GetComponent<HowToPlayManager> ();

		// Label text of the info button comes from the message table.
		transform.FindChild ("EventOperation/info/Label" ).GetComponent<UILabel >().text = MessageManager.Instance.GetText (Msg.SMP_HOWTOPLAY_LABEL);

		// Info and back buttons stay hidden until Initialize opens an event's stage list.
		m_pInfoBtn.SetActive (false );
		m_pBackBtn.SetActive (false );
	}


	/// <summary>
	/// リセット
	/// </summary>
	public void Reset()
	{
		// Returns to Wait and clears selections. Unlike _InitSpList, it destroys the banners but
		// neither clears the event buttons nor creates anything.
		m_bClose = false;
			
		m_eState = State.Wait;

		m_pSelectEventItem = null;
		m_pSelectItem = null;
		m_pSelectMapItem = null;

		m_pEventScrollBaseObj.gameObject.SetActive (false );
		m_pScrollBaseObj.gameObject.SetActive (false );

		// Restarting the countdown at the full interval delays the first automatic banner scroll.
		m_iBannerDispTime = BANNER_DISP_TIME;

		if (m_pBannerItemList.Count > 0) {
			for (int i = 0; i < m_pBannerItemList.Count; i++) {
				Destroy( m_pBannerItemList[ i ].gameObject );
			}
			m_pBannerItemList.Clear ();
		}

	}

	/// <summary>
	/// NPC情報ウィンドウオブジェクトの設定
	/// </summary>
	public void SetInfoWindow( GameObject pInfoWindow )
	{
		// The component is fetched once here and reused by every later info-window call.
		m_pInfoWindowObj = pInfoWindow;
		m_pInfoWindow = m_pInfoWindowObj.GetComponent<NpcInfoWindow >();
	}

	/// <summary>
	/// 表示初期化
	/// </summary>
	public bool InitSpList( ResultEventListData pResultData )
	{
		m_pResultEventListData = pResultData;
		// The data is kept so that Error recovery can call _InitSpList again and rebuild from the
		// same list.
		return _InitSpList ();
	}

	/// <summary>
	/// 表示初期化
	/// </summary>
	private bool _InitSpList()
	{
		GlobalVariable gv = GlobalVariable.Instance;

		// Clearing flags and selections makes each call start from the event list in Wait.
		m_bClose = false;
		m_eState = State.Wait;
		m_bInfo = false;
		m_pSelectEventItem = null;
		m_pSelectItem = null;
		m_pSelectMapItem = null;

		m_pEventListWindow.SetActive (true );
		m_pEventScrollBaseObj.gameObject.SetActive (true );
		m_pBannerScrollBaseObj.gameObject.SetActive (true );
		m_pScrollBaseObj.gameObject.SetActive (false );

		m_iBannerDispTime = BANNER_DISP_TIME;

		m_pHowToPlayWindow.SetActive (false);

		// The info window is optional here, so a call before SetInfoWindow still works.
		if (m_pInfoWindowObj != null) {
			m_pInfoWindow.Reset ();
			m_pInfoWindowObj.SetActive (false);
		}
		m_pInfoBtn.SetActive (false );
		m_pBackBtn.SetActive (false );


		// Old banners and event buttons are destroyed before cloning, so repeated calls from the
		// back button or error recovery do not stack duplicates.
		if (m_pBannerItemList.Count > 0) {
			for (int i = 0; i < m_pBannerItemList.Count; i++) {
				Destroy( m_pBannerItemList[ i ].gameObject );
			}
			m_pBannerItemList.Clear ();
		}
		if (m_pEventItemList.Count > 0) {
			for (int i = 0; i < m_pEventItemList.Count; i++) {
				Destroy( m_pEventItemList[ i ].gameObject );
			}
			m_pEventItemList.Clear ();
		}


		// A null eventlist returns false after clearing, which leaves both lists empty. An empty
		// eventlist returns true with nothing created.
		if (m_pResultEventListData.eventlist == null ) {
			// データ不整合
			return false;
		}


		// リストアイテムの作成
		int num = m_pResultEventListData.eventlist.Count;
		// One event button and one banner are made per entry, in the same order. Index i therefore
		// means the same event in m_pEventItemList and m_pBannerItemList, and InuOnButtonClick
		// relies on that.
		for (int i = 0; i < num; i++) {
			GameObject obj = (GameObject) Instantiate(m_pEventBaseItem);
			obj.SetActive( true );
			// "d3" zero-pads the index, so entry 7 is named eventItem007.
			obj.name = ("eventItem" + i.ToString("d3" ));
			obj.transform.parent = m_pEventListWindow.gameObject.transform;
			obj.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
			obj.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

			SpecialMapListItem cMapItem = obj.GetComponent<SpecialMapListItem >();
			cMapItem.Initialize( m_pResultEventListData.eventlist[ i ]);
			m_pEventItemList.Add( cMapItem );

			// リストアイテムの作成
			GameObject bannerObj = (GameObject) Instantiate(m_pBannerBaseItem);
			bannerObj.SetActive( true );
			bannerObj.name = ("bannerItem" + i.ToString("d3" ));
			bannerObj.transform.parent = m_pBannerListWindow.gameObject.transform;
			// Banners start 320 apart horizontally, e.g. the third at x 640, before the grid lays
			// them out.
			bannerObj.transform.localPosition = new Vector3( (float)(320 * i), 0.0f, 0.0f );
			bannerObj.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

			BannerItem cBannerItem = bannerObj.GetComponent<BannerItem >();
			cBannerItem.Initialize( m_pResultEventListData.eventlist[ i ]);
			m_pBannerItemList.Add( cBannerItem );
		}

		// Both grids re-lay out their new children.
		m_pEventListWindow.GetComponent<UIGrid>().repositionNow = true;

		m_pBannerListWindow.GetComponent<UIGrid>().repositionNow = true;
		m_iBannerDispTime = BANNER_DISP_TIME;

		return true;
	}

	/// <summary>
	/// 表示初期化
	/// </summary>
	public void Initialize( ResultSpecialMapList pResultData )
	{
		GlobalVariable gv = GlobalVariable.Instance;

		// Switches from the event list to the stage list. m_pSelectEventItem must already be set
		// (InuOnButtonClick sets it), since it is dereferenced below.
		m_pEventScrollBaseObj.gameObject.SetActive (false );
		m_pScrollBaseObj.gameObject.SetActive (true );

		m_pInfoBtn.SetActive (true );
		m_pBackBtn.SetActive (true );

		// The how-to-play button only shows when the selected event has a description.
		if (m_pSelectEventItem.GetEventDesc () == null) {
			m_pInfoBtn.SetActive (false );
		}

		// リストアイテムの一応消去
		for( int i = 0; i < m_pItemList.Count; i++ )
		{
			// Items of a previously opened event are removed first.
			GameObject.Destroy( m_pItemList[ i ] );
		}
		m_pItemList.Clear();

		// With num fixed at 1, the outer loop runs once over the single SpecialMapList.
		int num = 1;
		int index =0;
		int count = 0;

		// リストアイテムの作成
		for( int enemyGroup = 0; enemyGroup < num; enemyGroup++ )
		{
			SpecialMapData pMapData = pResultData.SpecialMapList;

			for( int map = 0; map < pMapData.iStageNum; map++ )
			{
				SpecialMapItem pMapItem = pMapData.StageList[ map ];

				// Listing stops at the first stage whose open flag is 0 and whose NPC table entry
				// is 0. If stage 2 is like that, only stages 0 and 1 appear.
				if( pMapItem.iStageOpenFlg == 0 && gv.GetNpcTable( pMapData.iStartIndex + map ) == 0 )
					break;
				
				GameObject obj = (GameObject) Instantiate(m_pBaseItem);
				// The index counts down. With iStageNum 4, map 0 gets index 3 (item003, y -216)
				// and map 3 gets index 0 (item000, y 0).
				index = pMapData.iStageNum - map - 1;
				obj.SetActive( true );
				obj.name = ("item" + index.ToString("d3" ));
				obj.transform.parent = m_pListWindow.gameObject.transform;
				obj.transform.localPosition = new Vector3( 0.0f, (float)( -72 * index ), 0.0f );
				obj.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
				
				SpeciaMapItem cMapItem = obj.GetComponent<SpeciaMapItem >();

				// The NPC index is iStartIndex + map. The last-map flag is true only for the final
				// stage, which is only reached if the loop did not break.
				cMapItem.Initialize( pMapData.iStartIndex + map, pMapItem.StageName, pMapItem.StageId, pMapItem.iStageStamina, (map == pMapData.iStageNum - 1 ));

				m_pItemList.Add( obj );
				count++;
			}

		}

		m_pScrollBaseObj.enabled = false;
		// Dragging is enabled only when more than five items were created.
		if( count > 5 )
		{
			m_pScrollBaseObj.enabled = true;
		}
		m_pScrollBaseObj.ResetPosition();

		// glidの修正
		UIGrid grid = m_pListWindow.GetComponent("UIGrid") as UIGrid;
		grid.repositionNow = true;

		// Fixed position and clip region for the stage list panel.
		m_pScrollBaseObj.transform.localPosition = new Vector3( 0.0f, -100.0f, 0.0f );
		UIPanel pPanel = m_pScrollBaseObj.GetComponent<UIPanel>();
		pPanel.clipOffset = new Vector2( 0.0f, -4.0f);
		pPanel.baseClipRegion = new Vector4( 0.0f, 0.0f, 320.0f, 348.0f );

		// フラグ初期化
		m_bSlide = false;
		// Flags are reset so the slide, info and close logic start fresh for this stage list.
		m_bInfo = false;
		m_bClose = false;
		m_bShop = false;
		m_bStop = false;

		// 自分の状態
		m_eState = State.Wait;
	}

	/// <summary>
	/// クローズ
	/// </summary>
	/// <returns></returns>
	public bool IsClose()
	{
		// The owner polls this. It turns true after _SetNpcData has stored the battle setup.
		return m_bClose;
	}

	/// <summary>
	/// エリア購入クローズ
	/// </summary>
	public bool IsShop()
	{
		// Turns true when the shop prompt is accepted, with state None.
		return m_bShop;
	}

	/// <summary>
	/// ダウンロード中かどうか
	/// </summary>
	/// <returns></returns>
	public bool IsDownloading()
	{
		// True in either of the two polling states.
		return (m_eState == State.EventDownload || m_eState == State.InfoDownload);
	}

	/// <summary>
	/// 情報表示中かどうか
	/// </summary>
	/// <returns></returns>
	public bool IsInfomationDisp()
	{
		// True while the stage detail or one of its purchase dialogs is up.
		return (m_eState == State.Info || m_eState == State.BuyDialog || m_eState == State.ShopDialog);
	}

	/// <summary>
	/// 停止設定
	/// </summary>
	/// <param name="bFlag"></param>
	public void SetStop(bool bFlag )
	{ 
		// While true, slide clicks and drags are ignored. Initialize clears it.
		m_bStop = bFlag;
	}

	/// <summary>
	/// 停止フラグGet
	/// </summary>
	/// <returns></returns>
	public bool IsStop()
	{
		return m_bStop;
	}

	/// <summary>
	/// バナーロード完了
	/// </summary>
	/// <returns></returns>
	public bool IsBannerLoad()
	{

		// Null gives false. An empty list gives true.
		bool bRet = true;
		if( m_pBannerItemList == null ) return false;
		for (int i = 0; i < m_pBannerItemList.Count; i ++) {
			// Any banner not yet initialized makes the result false.
			if( !m_pBannerItemList[i].IsInitialize() ) bRet = false;  
		}
		return bRet;
	}

	/// <summary>
	/// 呪いの＊＊＊取得
	/// </summary>
	/// <returns></returns>
	public bool IsAcquireEvent()
	{
		// True if any listed event has ID 9.
		if( m_pEventItemList == null ) return false;
		for (int i = 0; i < m_pEventItemList.Count; i ++) {
			if( m_pEventItemList[i].GetEventID () == 9 ) return true;  //一旦イベントIDが9だったら取得モード
		}
		return false;
	}

	/// <summary>
	/// 取得時のid
	/// </summary>
	/// <returns></returns>
	public int GetAcquireEventID()
	{
		if( m_pEventItemList == null ) return 0;
		for (int i = 0; i < m_pEventItemList.Count; i ++) {
			// Returns 9 for the first match, or 0 when there is none.
			if( m_pEventItemList[i].GetEventID () == 9 ) return m_pEventItemList[i].GetEventID ();  //一旦イベントIDが9だったら取得モード
		}
		return 0;
	}

	/// <summary>
	/// 種別を取得
	/// </summary>
	/// <returns></returns>
	public int GetAcquireEventKind()
	{
		if( m_pEventItemList == null ) return 0;
		for (int i = 0; i < m_pEventItemList.Count; i ++) {
			// Kind of the first event with ID 9, or 0.
			if( m_pEventItemList[i].GetEventID () == 9 ) return m_pEventItemList[i].GetEventKind();  //一旦イベントIDが9だったら取得モード
		}
		return 0;

	}
	/// <summary>
	/// スライド位置の強制設定
	/// </summary>
	/// <param name="bOpen"></param>
	public void SetForceOpen(bool bOpen)
	{
		Vector3 pos;

		pos = transform.localPosition;

		if ( bOpen == true ) {
			// Snapping straight to the open (-40) or closed (-538) y leaves UpdatePosition's auto
			// slide nothing to cover.
			pos.y = m_fPosition [1];
			transform.localPosition = pos;	
			SetOpen( bOpen );
		} else {
			pos.y = m_fPosition [0];
			transform.localPosition = pos;	
			SetOpen( bOpen );
		}
	}

	/// <summary>
	/// オープンアトフラグの設定
	/// </summary>
	public void SetOpen( bool bFlag )
	{
		// Only records the target. UpdatePosition does the movement.
		m_bOpen = bFlag;  
	}

	/// <summary>
	/// W99_オープンフラグの取得
	/// </summary>
	public bool IsOpen()
	{
		return m_bOpen;
	}

	/// <summary>
	/// スライド位置を更新.
	/// </summary>
	public void UpdatePosition()
	{
		Vector3 pos = transform.localPosition;

		// Not dragging: the panel moves 60 per call toward its target, up when open and down when
		// closed, and the clamp below stops it. From -538 to -40 takes 9 calls.
		if( !m_bSlide )
		{
			//オートスライド　ふわっと表示したい
			float fMove = 1.0f;
			float fSlideSpeed =  60.0f;
			if( IsOpen() )
			{
				fMove = m_fPosition[1];
			}
			else
			{
				fMove = m_fPosition[0];
				fSlideSpeed *= -1.0f;
			}
			pos.y += fSlideSpeed;
		}
		//プレイヤーがドラックしてるなら
		else if( m_pInputMng.IsTouch() )
		{
			// The main camera is held at the position saved when the drag began, for as long as
			// the finger stays down.
			Camera.main.transform.position = m_vCameraPos;
			//スライド量
			float fTouchPos =  m_fPrevTouchPos - m_pInputMng.GetTouchPos().y;

			if (m_fTouchPos != fTouchPos) {
				// Only the change since the last frame is added. With the start at y 100 and the
				// finger at 130, fTouchPos is -30 and pos.y grows by 30.
				pos.y += m_fTouchPos - fTouchPos;
				m_fTouchPos = fTouchPos;
			}

		}else
		{
			// Finger released: dragging ends and the open flag is set to the nearer side, so later
			// calls auto-slide there.
			m_bSlide = false;
			//最後に画面が半端な位置か判定する
			float fButton = ( m_fPosition[0] - m_fPosition[1] ) / 2.0f + m_fPosition[1];
			bool bOpen = true;
			if( pos.y < fButton )
			{
				bOpen = false;
			}
			SetOpen( bOpen );
			
		}
		//スライド限界値
		if (pos.y < m_fPosition [0])
		{
			// Both auto slide and drag are clamped to the range -538 to -40.
			pos.y = m_fPosition[0];
		}else if( pos.y > m_fPosition[1])
		{
			pos.y = m_fPosition[1];
		}
		transform.localPosition = pos;
	}

	/// <summary>
	/// 更新.
	/// </summary>
	private void Update()
	{

		// Each state checks its condition every frame and moves to the next state.
		switch( m_eState )
		{
		case State.None:
			break;
		case State.Wait:
			// Panel sliding and banner rotation only run in Wait.
			UpdatePosition();
			_UpdateBanner();
			//クリック待ち
			if( IsOpen() && !m_bInfo && m_eState != State.HowToPlay )
			{
				// On touch release, a ray from the UI camera reaching 100 units that hits the
				// SingleMapWindow collider closes the panel.
				if( m_pInputMng.GetState() == InputManager.State.Ended )
				{
					Ray ray = m_pNguiCamera.ScreenPointToRay( m_pInputMng.GetTouchPos() );
					RaycastHit hit;
					if (Physics.Raycast(ray, out hit, 100)) {
						if( m_pSingleMapWindowObj == hit.collider.gameObject )
						{
							SetOpen( false );
						}
					}
				}
			}

			break;
		case State.HowToPlay:
			// Waits for the how-to-play manager to close, then hides it and returns to Wait.
			if( m_pHowToPlayMng.IsClose() )
			{
				m_pHowToPlayWindow.SetActive (false);
				//次へ
				m_eState = State.Wait;
			}
			break;
		case State.EventDownload:
			// True only once the response parsed with code 0000. On failure the proc itself
			// switches to Error.
			if( _SpecialMapListDownloadProc() )
			{
				GlobalVariable.Instance.LoadingObjDispOff();

				// Builds the stage list from the fresh result.
				Initialize( m_pResultSpecialMapList );
				m_eState = State.Wait;
			}
			break;
		case State.InfoDownload:
			// On success the proc itself sets Info, so here only the loading indicator is hidden.
			if( _SpecialMapDataDownloadProc() )
			{
				GlobalVariable.Instance.LoadingObjDispOff();
			}
			break;
		case State.Info:
			// The info window has ended. IsSelected true means the stage was confirmed.
			if( m_pInfoWindow.IsEnd () )
			{
				if( m_pInfoWindow.IsSelected() == true )
				{
					m_pInfoWindow.Reset ();

					int iPlayerStamina = GlobalVariable.Instance.GetPlayerInfo().GetStaminaNum();
					int iDispStamina = m_pInfoWindow.GetStaminaNum();

					// A stamina shortfall starts a crystal purchase. If the window shows 5 and the
					// player has 3, m_iAddStamina is 2 and the cost is GetStaminaData(1), i.e.
					// shortfall minus one.
					if( iDispStamina > iPlayerStamina )
					{
						m_iAddStamina = iDispStamina - iPlayerStamina;
						m_iUseCrystal = FacilityItemManager.Instance.GetStaminaData( m_iAddStamina - 1 );

						//水晶が不足しています
						string dialogTitle = MessageManager.Instance.GetText( Msg.DLG_STAMINA_LOST_DIALOG_TITLE );
						string dialogMsg   = MessageManager.Instance.GetText( Msg.DLG_STAMINA_LOST_DIALOG_MSG, m_iUseCrystal.ToString() );
					
						GlobalVariable.Instance.ShowDialog( BtnType.CrystalBtn, dialogTitle, dialogMsg, m_iUseCrystal, BtnItemType.Crystal );
						m_pDialogBoxMng = GlobalVariable.Instance.GetDialogBoxManager();
						m_pDialogBoxMng.SetResorceBuy( m_iUseCrystal, true, true );
						m_eState = State.BuyDialog;					
					}
					else
					{
						// With enough stamina, the battle setup is stored and the panel asks to
						// close.
						_SetNpcData();

						//次へ
						m_eState = State.None;
						m_bClose = true;
					}
				}
				else
				{
					//戻る
					m_pInfoWindow.Reset ();
					// Back: hides the window, returns to Wait and restarts the banner countdown.
					m_bInfo = false;
					m_eState = State.Wait;
					m_pSelectItem = null;
					m_iBannerDispTime = BANNER_DISP_TIME;
					m_pInfoWindowObj.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
					m_pInfoWindowObj.SetActive (false);
				}
			}
			break;

		case State.BuyDialog:
			//水晶が確認された
			if( m_pDialogBoxMng.IsCrystal() == true )
			{
				GlobalVariable gv = GlobalVariable.Instance;
				
				// 残高チェック
				if( gv.IsSufficientAssetCost( AssetCostKind.Crystal, m_iUseCrystal ) == false )
				{
					// With too few crystals, a shop prompt replaces the purchase dialog. Its
					// manager is fetched anew, because ShopDialog polls it.
					MessageManager  mm = MessageManager.Instance;
					gv.ShowDialog(	BtnType.ShopBtn,
					              	mm.GetText(Msg.DLG_GOTO_SHOP_TITLE_01),
					              	mm.GetText(Msg.DLG_GOTO_SHOP_MSG_01, mm.GetText(Msg.IFO_CRYSTAL_NAME)),
					              	false, string.Empty);
					m_pDialogBoxMng = gv.GetDialogBoxManager();
					m_eState = State.ShopDialog;
				}
				else
				{
					// スタミナ使用
					DateTime endDateTime = new DateTime();
					long longTime = 0;
					// A stored last-recovery time that parses as a long is read with
					// DateTime.FromBinary. Otherwise the current time is stored as the recovery
					// time.
					if( long.TryParse( gv.GetPlayerInfo().GetStaminaLastTime(), out longTime ) )
					{
						// 前回回復した時間
						endDateTime = DateTime.FromBinary( longTime );
					}
					else
					{
						// 現在時刻
						endDateTime = gv.GetNowTime();
						
						// 現在時刻をセットする
						gv.GetPlayerInfo().UpdateStaminaLastTime( endDateTime );
					}
					
					// Crystals are spent, stamina is added and sync uploads are queued before
					// _SetNpcData runs.
					gv.UseAssetCost( AssetCostKind.Crystal, m_iUseCrystal, false );
					gv.GetPlayerInfo().AddStaminaNum( m_iAddStamina );
					
					// 同期処理（水晶）
					FacilityAutoUpload.Instance.AddSyncUseCrystal( m_iUseCrystal, CrystalKind.Buy, 8 );
					
					//設備自動更新
					FacilityAutoUpload.Instance.AddStaminaUpdate();
					
					//プレイヤー情報を更新
					FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
					
					GlobalVariable.Instance.CloseDialog();
					m_pDialogBoxMng = null;
					
					_SetNpcData();
					
					//次へ
					m_eState = State.None;
					m_bClose = true;
				}
			}
			else if( m_pDialogBoxMng.IsClose() == true )
			{
				// Cancel returns to Info. The window was reset before the dialog, so it waits for
				// a new decision.
				GlobalVariable.Instance.CloseDialog();
				m_pDialogBoxMng = null;
				m_eState = State.Info;
			}
			break;

		case State.ShopDialog:
			//ショップが確認された
			if( m_pDialogBoxMng.IsShop() == true )
			{
				// Shop accepted: the dialog closes and the owner sees m_bShop with state None.
				GlobalVariable gv = GlobalVariable.Instance;
				
				gv.CloseDialog();
				m_pDialogBoxMng = null;
				
				m_eState = State.None;
				m_bShop = true;
			}
			else if( m_pDialogBoxMng.IsClose() == true )
			{
				GlobalVariable.Instance.CloseDialog();
				m_pDialogBoxMng = null;
				m_eState = State.Info;
			}
			break;

		case State.Error:
			// After the error dialog closes, the info window is hidden, selections are cleared and
			// the event list is rebuilt from the stored m_pResultEventListData.
			if (GlobalVariable.Instance.GetDialogBoxManager().IsClose()) {
				GlobalVariable.Instance.CloseDialog ();
				m_pInfoWindow.Reset ();
				m_pInfoWindowObj.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
				m_pInfoWindowObj.SetActive (false);
				m_bInfo = false;
				m_eState = State.Wait;
				m_pSelectEventItem = null;
				m_pSelectItem = null;
				m_iBannerDispTime = BANNER_DISP_TIME;
				_InitSpList();
			}
			break;
		}
	}

	/// <summary>
	/// NPCデータを調整
	/// </summary>
	private void _SetNpcData()
	{
		//次の戦闘で戦わせる
		GlobalVariable.Instance.SetBattleNpcIndex( m_pSelectMapItem.GetNpcIndex() );

		// NPC表示データ更新
		NpcMapData pMapData = new NpcMapData();
		// Needs m_pResultSpMapData from a successful detail download and m_pSelectMapItem from the
		// clicked stage.
		pMapData.Initialize (m_pResultSpMapData);
		pMapData.SetStageName (m_pInfoWindow.GetStageName ());
		
		pMapData.SetSpecialMapLastStage(m_pSelectMapItem.IsLastMap());
		GlobalVariable.Instance.SetSpStage(true);
		GlobalVariable.Instance.SetEventID( int.Parse( m_pResultSpMapData.eventid ));

		GlobalVariable.Instance.SetBattleNpcMapData (pMapData);
		
		// 敵情報データセット
		PlayerSaveData playerData = m_pResultSpMapData.mapdata;
		// The enemy hero's maximum and current value are both set to 100 before the data is
		// stored.
		playerData.sHero.SetMaxValue( 100 );
		playerData.sHero.SetValue( 100 );
		GlobalVariable.Instance.SetEnemyInfo( playerData );

		// バトル準備
		GlobalVariable.Instance.SetBattlePlayType( BattlePlayType.Singleplay );
		GlobalVariable.Instance.SetBattleLevel( BattleLevel.Normal );

		//クリア情報を上げておく
		//すでにクリアしてた場合は、そのままにしておく
		if( GlobalVariable.Instance.GetNpcTable( m_pSelectMapItem.GetNpcIndex() ) == 0 )
		{
			// Only a zero entry is written, so an entry that is already non-zero is kept.
			GlobalVariable.Instance.SetNpcTable( m_pSelectMapItem.GetNpcIndex(), 2, false );
		}

		// マスタデータ保存
		FacilityAutoUpload.Instance.AddNpcListUpdate();

		// データ同期
		FacilityAutoUpload.Instance.SendAllData();
	}

	/// <summary>
	/// ボタンクリック
	/// </summary>
	/// <param name="obj"></param>
	public void InuOnButtonClick(GameObject obj)
	{
		//クリック受付状態なら反応する
		//情報表示のために反応する
		if( m_eState != State.Wait && m_eState != State.Info && m_eState != State.HowToPlay )
		{
			// Clicks are ignored during downloads, dialogs, Error and None.
			return;
		}

		//表示中のアイテムならなにもしない
		if( m_pSelectItem == obj ) return;

		// The back button rebuilds the event list through _InitSpList.
		if(m_pBackBtn == obj )
		{
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
			_InitSpList();
		}
		else if( m_pInfoBtn == obj )
		{
			// The info button closes any stage detail and clears the selection, so the same stage
			// can be clicked again afterwards.
			m_pInfoWindow.Reset ();
			m_pInfoWindowObj.SetActive (false);

			m_pSelectItem = null;
			m_bInfo = false;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
			m_pHowToPlayWindow.SetActive ( true );
			// The Info button is shown only when this description is non-null.
			m_pHowToPlayMng.Initialize( m_pSelectEventItem.GetEventDesc(), m_pSelectEventItem.GetTextureVer() );
			m_eState = State.HowToPlay;
		}
		else
		{

			//イベントボタンか判定
			for (int i = 0; i < m_pEventItemList.Count; i ++) {
				// Event button: because both lists share the same order, index i also centers the
				// matching banner.
				if( obj == m_pEventItemList[i].gameObject )
				{
					GlobalVariable.Instance.LoadingObjDispOn();
					GlobalVariable.Instance.SetLoadingObjPosition( new Vector3( 0.0f, 0.0f, 0.0f ));

					// This call sets EventDownload itself. The selected event is kept for
					// Initialize and for the detail request.
					_SpecialMapListDownload( m_pEventItemList[ i ].GetEventID (), m_pEventItemList[ i ].GetEventKind () );
					m_pSelectEventItem = m_pEventItemList[ i ];

					m_eState = State.EventDownload;

					//eventlistの非表示
					m_pEventListWindow.SetActive (false );
					m_pHowToPlayWindow.SetActive (false);

					GlobalVariable.Instance.LoadingObjDispOn();

					SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );

					//クリックした位置に移動する
					m_pBannerListWindow.GetComponent<UICenterOnChild> ().CenterOn (m_pBannerItemList[i].transform);

					return;
				}
			}

			//ノードのボタン
			for (int i = 0; i < m_pItemList.Count; i ++) {
				// Stage button.
				if( obj == m_pItemList[i ] )
				{
					m_pInfoWindow.Reset ();
					m_pInfoWindowObj.SetActive (false);
					m_bInfo = true;
					// Info is set first, but _SpecialMapDataDownload below overwrites it with
					// InfoDownload. Info returns only when the detail arrives.
					m_eState = State.Info;
					m_pSelectItem = obj;
					m_pHowToPlayWindow.SetActive (false);

					GlobalVariable.Instance.LoadingObjDispOn();

					// Kept for the detail request, the info window and _SetNpcData.
					m_pSelectMapItem = obj.GetComponent<SpeciaMapItem>();

					_SpecialMapDataDownload( m_pSelectEventItem.GetEventID (), m_pSelectEventItem.GetEventKind (), m_pSelectMapItem.GetMapID() );

					SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );

					return;
				}
			}
		}
	}

	/// <summary>
	/// サーバーへ情報を送信(スペマップリスト)
	/// </summary>
	private void _SpecialMapListDownload( int eventID, int eventkind )
	{
		GlobalVariable gv = GlobalVariable.Instance;

		_special_map_list_send_info sSendInfo;
		sSendInfo = new _special_map_list_send_info();
		sSendInfo.eventid = eventID;
		sSendInfo.eventkind = eventkind;
		// The request does not block. Only one m_pConnectInfo is held, so a new request replaces
		// the previous one, and the proc polls it.
		m_pConnectInfo = NetworkManager.Instance.Connect( 
			"map_special_list",
			gv.GetPlayerUID(),
			gv.GetServerSID(),
			JsonMapper.ToJson( sSendInfo ),
			false );
		
		//通信中に変更 
		m_eState = State.EventDownload;
	}

	/// <summary>
	/// スペマップリストのダウンロードして結果物を処理する
	/// </summary>
	/// <returns><c>true</c>, if check success was downloaded, <c>false</c> otherwise.</returns>
	private bool _SpecialMapListDownloadProc()
	{
		// Returns false while the request is in flight. Update calls again next frame.
		if( !m_pConnectInfo.IsEnd() )
		{
			return false;
		}
		
		DebugLog.Log( "Download[" + m_pConnectInfo.GetDownloadText() );
		
		//結果はあとでまとめて
		//resultdataへ
		m_pResultSpecialMapList = new ResultSpecialMapList();
		// A parse exception shows a fixed code. A connection error or a code other than 0000 shows
		// the returned code. Both go to Error.
		try{
			m_pResultSpecialMapList.LoadFromJsonString( m_pConnectInfo.GetDownloadText() );
		}catch{
			//通信失敗
			GlobalVariable.Instance.ShowErrorDialog( "0525", string.Empty );
			m_eState = State.Error;
			GlobalVariable.Instance.LoadingObjDispOff();

			return false;
		}
		if( m_pConnectInfo.IsError() || m_pResultSpecialMapList.code != "0000" )
		{
			
			//通信失敗
			GlobalVariable.Instance.ShowErrorDialog( m_pResultSpecialMapList.code, string.Empty );
			m_eState = State.Error;
			GlobalVariable.Instance.LoadingObjDispOff();

			return false;
		}

		return true;
	}

	/// <summary>
	/// サーバーへ情報を送信(スペマップ詳細)
	/// </summary>
	private void _SpecialMapDataDownload( int eventID, int eventkind, string strMapID )
	{
		GlobalVariable gv = GlobalVariable.Instance;

		_special_map_data_send_info sSendInfo;
		sSendInfo = new _special_map_data_send_info();
		sSendInfo.eventid = eventID;
		sSendInfo.eventkind = eventkind;
		sSendInfo.mapid = strMapID;
		// Same pattern as the list request, with the stage id added.
		m_pConnectInfo = NetworkManager.Instance.Connect( 
			"map_special_data",
			gv.GetPlayerUID(),
			gv.GetServerSID(),
			JsonMapper.ToJson( sSendInfo ),
			false );
		
		//通信中に変更 
		m_eState = State.InfoDownload;
	}
	
	/// <summary>
	/// スペマップ詳細のダウンロードして結果物を処理する
	/// </summary>
	/// <returns><c>true</c>, if check success was downloaded, <c>false</c> otherwise.</returns>
	private bool _SpecialMapDataDownloadProc()
	{
		// Returns false while the request is in flight.
		if( !m_pConnectInfo.IsEnd() )
		{
			return false;
		}
		
		DebugLog.Log( "Download[" + m_pConnectInfo.GetDownloadText() );
		
		//結果はあとでまとめて
		//resultdataへ
		m_pResultSpMapData = new ResultSpecialMapData();
		// Failure handling matches the list proc, with its own fixed code for parse exceptions.
		try{
			m_pResultSpMapData.LoadFromJsonString( m_pConnectInfo.GetDownloadText() );
		}catch{
			//通信失敗
			GlobalVariable.Instance.ShowErrorDialog( "0533", string.Empty );
			m_eState = State.Error;
			GlobalVariable.Instance.LoadingObjDispOff();

			return false;
		}
		if( m_pConnectInfo.IsError() || m_pResultSpMapData.code != "0000" )
		{
			
			//通信失敗
			GlobalVariable.Instance.ShowErrorDialog( m_pResultSpMapData.code, string.Empty );
			m_eState = State.Error;
			GlobalVariable.Instance.LoadingObjDispOff();

			return false;
		}
		// On success the info window is shown at x 150 and filled, and the state becomes Info.
		m_pInfoWindowObj.SetActive (true);
		m_pInfoWindowObj.transform.localPosition = new Vector3( 150.0f, 0.0f, 0.0f );
		
		m_pInfoWindow.Initialize( m_pSelectMapItem, m_pResultSpMapData );
		
		//Info表示状態にする
		m_eState = State.Info;

		return true;
	}

	/// <summary>
	/// スライドボタンをクリック
	/// </summary>
	public void OnSlideBtnObjClick()
	{
		//停止中は動かさない
		if( IsStop() ) return;

		//スライド中ならクリックは反応しない
		if( m_bSlide ) return;

		//情報表示してるならクリックは反応しない
		if( m_bInfo ) return;

		//マップ情報表示中なら反応しない
		if( m_pInfoWindow.IsShow() ) return;

		//遊び方表示中なら反応しない
		if( m_eState == State.HowToPlay ) return;


		//スライド開く閉じるはアクションボタンから変更できない
		bool bOpen = true;
		// Only toggles the flag. UpdatePosition in Wait moves the panel.
		if( IsOpen() ) bOpen = false;
		SetOpen( bOpen );

	}

	/// <summary>
	/// スライドボタンをドラック
	/// </summary>
	public void OnSlideBtnObjDrag()
	{
		//停止中は動かさない
		if( IsStop() ) return;

		//スライド中ならクリックは反応しない
		if( m_bSlide ) return;

		//情報表示してるならクリックは反応しない
		if( m_bInfo ) return;

		//マップ情報表示中なら反応しない
		if( m_pInfoWindow.IsShow() ) return;

		//遊び方表示中なら反応しない
		if( m_eState == State.HowToPlay ) return;

		// Starts a drag: m_bSlide makes UpdatePosition follow the finger until release. The offset
		// is zeroed and the start y and camera position are saved.
		m_bSlide = true;
		
		m_fTouchPos = 0.0f;
		m_vCameraPos = Camera.main.transform.position;
		m_fPrevTouchPos = m_pInputMng.GetTouchPos().y;
	}

	/// <summary>
	/// バナー表示処理
	/// </summary>
	private void _UpdateBanner()
	{
		//もしイベントを選択したなら何もしない
		if( m_pSelectEventItem != null ) return;

		// Rotates only with two or more banners and no event selected. The post-decrement compares
		// the old value, so from 150 the banner advances on the 151st Wait frame, and after the
		// last banner it wraps to index 0.
		if (m_pBannerItemList.Count > 1) {
			if (m_iBannerDispTime-- <= 0) {
				
				m_iBannerDispTime = BANNER_DISP_TIME;
				
				m_iBannerIndex++;
				if (m_iBannerIndex >= m_pBannerItemList.Count) {
					m_iBannerIndex = 0;
				}
				m_pBannerListWindow.GetComponent<UICenterOnChild> ().CenterOn (m_pBannerItemList [m_iBannerIndex].transform);
			}
		}
	}
}
