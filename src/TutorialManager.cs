/*
 * Runs scripted tutorial sequences by stepping through per-type lists of TutorialContent and
 * driving the tutorial UI for each step. Initialize loads every step list from text resources
 * once, SetUiManager supplies the UI, InitMode picks a tutorial type and arms the run, and
 * NextStep/BackStep move a step cursor whose content _Action executes. Steps that start an
 * animation or a button wait return at once, and Update polls the UI each frame and advances when
 * that work ends; instant steps call NextStep from inside _Action, so a run of them executes in
 * one call chain. Each step change stores the content's save step in the player info and queues a
 * sync. END and NEXT_STEP record completion, flush all queued data, and then either stop or chain
 * into the next tutorial.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// チュートリアルコントロールクラス
public class TutorialManager : MonoBehaviour
{
	/************************************************/
	/* シングルトン */
	/************************************************/
	protected static TutorialManager instance = null;
	/**
	 * インスタンスアクセサ.
	 * @return : インスタンス
	 */
	public static TutorialManager Instance
	{
		// On first access, searches the scene for a TutorialManager and caches it; if none is
		// found it logs an error and returns null, and the next access searches again because
		// instance is still null.
		get{
			if( instance == null ){
				instance = ( TutorialManager )FindObjectOfType( typeof( TutorialManager ) );
				if( instance == null ){
					DebugLog.LogError( "TutorialManager Instance Error" );
				}
			}
			return instance;
		}
	}

	/* メンバ変数 */
	private GlobalVariable m_pGlobal;					//!< GlobalVariable
	/// <summary>
	/// Outer list is indexed by the Tutorial value cast to int: slot 0 is an empty list and slots 1
	/// to 19 hold the steps loaded for that value, so GetContentNum and GetContent only accept
	/// values 0 to 19.
	/// </summary>
	private List<List<TutorialContent>> m_pTutorialContentList;	//!< コンテンツリスト
	private TutorialUiManager m_pTutriaoUiMng;			//!< UiManager
	private MessageManager m_pMsgMng;					//!< MsgManager

	/// <summary>
	/// Gates Update, NextStep, BackStep, GetNowAction, GetNowParam and IsNotTouch; only InitMode
	/// with a type other than None sets it true, and END clears it.
	/// </summary>
	private bool m_bProcess;		//!< 進行中.
	/// <summary>
	/// Cursor into the current type's step list; -1 means before the first step, so the first
	/// NextStep executes index 0.
	/// </summary>
	private int m_iStep;			//!< ステップ
	private Tutorial	m_eTutorialType;						//!< チュートリアルタイプ
	/// <summary>
	/// Content of the step last executed by _Action; null after Initialize and after END.
	/// </summary>
	private TutorialContent m_pNowContentItem;		//!< 現在進行中のデータ
	public static int SpEventID = 0;          //!< スペシャルイベントID
	public static int SpEventStartID = 1;     //!< スペシャルイベント Start
	public static int SpEventEndID = 2;       //!< スペシャルイベント End
	public static int SpEventKindID = 3;      //!< Spイベントの種類
	public static int SpEventEndStartFlag = 2;//!< Sp1-Endスタートフラグ
	public static int SpAcqEventStage = 4;    //!< Spかっ上がりイベント
	/// <summary>
	/// Set by InitMode; when true, END/NEXT_STEP writes an event flag instead of advancing the
	/// player's tutorial index.
	/// </summary>
	private bool m_bSpEventMode = false;      //!< スペシャルイベント中確認モード
	private int m_iEventID = 0;               //!< EventID
	private int m_iEventKind = 0;             //!< EventKind
	/// <summary>
	/// Flag id passed to SetEventFlag at the end of a special event run; -1 skips that write, the
	/// step reset and the event sync.
	/// </summary>
	private int m_iEventFlagID = 0;		      //!< 終了フラグ

	/**
	 *  初期化
	 */
	void Awake()
	{
		// When more than one object carries the tag, this instance destroys its own GameObject;
		// otherwise it survives scene loads. Destroy takes effect later in the frame, so the
		// fields below are still assigned.
		GameObject[] objs = GameObject.FindGameObjectsWithTag("TutorialManager");

		if (objs.Length > 1) {
			Destroy(this.gameObject);
		}
		else {
			DontDestroyOnLoad (this.gameObject);
		}
		
		m_pGlobal = GlobalVariable.Instance;
		m_pMsgMng = MessageManager.Instance;

	}

	/**
	 * 初期化.
	 * ゲーム起動時に１回だけ呼ばれる
	 */
	public void Initialize()
	{
		// Lines must end in CR LF; a file with LF-only line endings comes back as one line.
		string[] crlf = new string[]{ "\r\n" };	//!< 改行コード
		string[] comma = new string[]{ "," };		//!< コンマ

		m_pTutorialContentList = new List<List<TutorialContent>>();
		m_pTutorialContentList.Add( new List<TutorialContent>() );
		// Loads slots 1 to 19; the resource name is the enum's name for i, so a value named
		// Start01 loads data/TutorialStart01, and a number with no named member is used as digits.
		// Every one of these resources must exist, because text is read without a check.
		for( int i = 1; i < 20; i++ ){
			List<TutorialContent> pTutorialContentItem = new List<TutorialContent>();
			string strPath = "data/Tutorial" + ( (Tutorial)i ).ToString();
			TextAsset text = ( TextAsset )Resources.Load( strPath );
			string[] text_line = text.text.Split( crlf, StringSplitOptions.None );
			// The last split element is skipped because a trailing CR LF leaves an empty string
			// there: "a\r\nb\r\n" splits into ["a","b",""], so j runs over 0 and 1. A file with no
			// trailing CR LF loses its real last line.
			int iMax = text_line.Length - 1;
			for( int j = 0; j < iMax; j++ ){
				string[] text_value = text_line[ j ].Split( comma, StringSplitOptions.None );
				// Blank lines and lines whose first field is empty are not turned into steps, so
				// step indexes count only the parsed lines.
				if( text_value[ 0 ] == string.Empty ){ continue; }

				TutorialContent pContentItem = new TutorialContent();
				pContentItem.Initialize( text_value );
				pTutorialContentItem.Add( pContentItem );
			}
			m_pTutorialContentList.Add( pTutorialContentItem );
		}
		// Resets all run state, including the UI reference, so SetUiManager has to be called again
		// afterwards before any tutorial runs.
		m_pNowContentItem = null;
		m_eTutorialType = Tutorial.None;
		m_bProcess = false;
		m_iStep = -1;
		m_pTutriaoUiMng = null;
		m_bSpEventMode  = false;

	}
	/**
	 * FUIの設定
	 * @param pUiMng 設定したいFUI
	 */
	public void SetUiManager( TutorialUiManager pUiMng )
	{
		// Hides the outgoing UI before replacing it, then hides the incoming one as well; it stays
		// hidden until InitMode calls Active. Passing null leaves no UI, and Active or any UI step
		// would then fail.
		if( m_pTutriaoUiMng ){
			m_pTutriaoUiMng.gameObject.SetActive( false );
		}
		m_pTutriaoUiMng = pUiMng;
		if( m_pTutriaoUiMng ){
			m_pTutriaoUiMng.gameObject.SetActive( false );
		}
	}

	/**
	 * 初期化.
	 * チュートリアル進行中に呼ばれる
	 */
	public void InitMode( Tutorial eType, MaidColor eColor = MaidColor.Yellow, int eventID = 0, int eventKind = 0, int eventFlagID = 0 )
	{
		// Only arms the run with the cursor at -1; no step executes until the caller calls
		// NextStep, or SetStep followed by NextStep. m_pNowContentItem is not cleared here.
		m_eTutorialType = eType;
		m_bProcess = false;
		m_iStep = -1;

		// The UI is reset and hidden even for Tutorial.None, which leaves m_bProcess false so
		// every later step call is ignored.
		if( m_pTutriaoUiMng ){
			if( eType != Tutorial.None ){
				m_pTutriaoUiMng.InitMaidColor( eColor );
			}
			m_pTutriaoUiMng.YajirushiOff();
			m_pTutriaoUiMng.gameObject.SetActive( false );
		}
		if( m_eTutorialType != Tutorial.None ){
			Active();
			m_bProcess = true;
			m_iStep = -1;
		}
		//--- SpEvent確認.
		m_bSpEventMode = false;
		// Special event mode turns on for Sp1_begin, Sp1_end or any nonzero eventID; the event
		// fields are only overwritten in that case.
		if( eType == Tutorial.Sp1_begin || eType == Tutorial.Sp1_end || eventID != 0 )
		{
			m_bSpEventMode = true;
			m_iEventID = eventID;
			m_iEventKind = eventKind;
			m_iEventFlagID = eventFlagID;
		}
	}

	/**
	 * チュートリアルアクティブ
	 */
	public void Active()
	{
		// Requires a UI manager from SetUiManager; there is no null check.
		m_pTutriaoUiMng.gameObject.SetActive( true );
	}

	/**
	 * チュートリアルステップ再設定
	 * @param index 付け直すステップ番号
	 */
	public void SetStep( int index )
	{
		// Stores one less than the target because NextStep increments before executing: SetStep(3)
		// then NextStep runs step 3, and GetStep in between returns 2.
		m_iStep = index - 1;
	}
	
	/**
	 * チュートリアルステップ取得
	 * @return : 付け直すステップ番号
	 */
	public int GetStep()
	{
		return m_iStep;
	}

	/**
	 * 進行中チェック
	 * @return チュートリアル進行中:true / チュートリアル停止中:false
	 */
	public bool IsProcess()
	{
		return m_bProcess;
	}

	/**
	 * チュートリアルコンテンツの数を取得
	 * @param eType 取得したいチュートリアルコンテンツタイプ
	 * @return チュートリアルコンテンツの数
	 */
	public int GetContentNum( Tutorial eType )
	{
		// A type value outside 0 to 19 makes the list indexer throw.
		return m_pTutorialContentList[ (int)eType ].Count;
	}

	/**
	 * チュートリアルコンテンツを取得
	 * @param eType 取得したいチュートリアルコンテンツタイプ
	 * @param index 取得したいチュートリアルコンテンツのインデックス
	 * @return TutorialContent 
	 */
	public TutorialContent GetContent( Tutorial eType, int index )
	{
		// An index past the end returns null, but a negative index reaches the List indexer and
		// throws.
		if( index >= GetContentNum( eType ) ){
			return null;
		}
		return m_pTutorialContentList[ (int)eType ][ index ];
	}

	/**
	 * チュートリアルタイプを取得
	 * @return チュートリアルタイプ
	 */
	public Tutorial GetTutorialType()
	{
		return m_eTutorialType;
	}

	/**
	 * チュートリアル進行窓口
	 * @param eType チェックするチュートリアルタイプ
	 * @return 存在するかどうか
	 */
	public bool IsTutorialProgress( Tutorial eType )
	{
		// Compares only the selected type, so after END stops the run it still returns true for
		// the finished type.
		if( m_eTutorialType == eType ){
			return true;
		}
		return	false;
	}

	/**
	 * アクション取得
	 * @return アクション
	 */
	public TutorialAction GetNowAction()
	{
		// Returns None when no run is active or no step has executed yet.
		if( !m_bProcess ){	return TutorialAction.None; }
		if( m_pNowContentItem == null ){ return TutorialAction.None; }
		return m_pNowContentItem.GetAction();
	}
	/**
	 * param取得
	 * @return param
	 */
	public TutorialParam GetNowParam()
	{
		if( !m_bProcess ){	return TutorialParam.None; }
		if( m_pNowContentItem == null ){ return TutorialParam.None; }
		return m_pNowContentItem.GetParam();
	}

	/**
	 * 進行中チェック
	 * @return true:進行中
	 */
	public bool IsMaidAnime()
	{
		// Passes straight to the UI manager, which must be set.
		return m_pTutriaoUiMng.IsMaidAnime();
	}

	/**
	 * 更新.
	 */
	void Update()
	{
		// Per-frame poll: each case matches a step whose _Action started UI work, and advances
		// once the UI reports that work finished. Actions with no case here either advanced inside
		// _Action or wait for an outside NextStep call.
		if( !m_bProcess ){ return; }
		if( m_pNowContentItem != null )
		{
			switch( m_pNowContentItem.GetAction() )
			{
			case TutorialAction.WAIT:
				// A WAIT step advances here only with the OK_BUTTON param, once the button wait
				// started by DISP_OK_BTN has ended; any other WAIT param waits for an outside
				// NextStep.
				if( m_pNowContentItem.GetParam() == TutorialParam.OK_BUTTON
				   && !m_pTutriaoUiMng.IsButtonWait() )
				{
					NextStep();
					
					SoundManager.Instance.PlaySE( SE_LIST.SYS_MESSAGE_SKIP, false );

				}
				break;
				
			case TutorialAction.WHITE_FADE_OUT:
				
				if( !m_pTutriaoUiMng.IsWhiteFade() )
				{
					NextStep();
				}
				break;

			case TutorialAction.MAID_FRAME_IN:
			case TutorialAction.MAID_FRAME_OUT:
				if( !m_pTutriaoUiMng.IsMaidAnime() )
				{
					NextStep();
				}
				break;
			case TutorialAction.FUKIDASHI_IN:
			case TutorialAction.FUKIDASHI_OUT:
				if( !m_pTutriaoUiMng.IsMaidFukidashiAnime() )
				{
					NextStep();
				}
				break;
			case TutorialAction.KNIGHT_FRAME_IN:
			case TutorialAction.KNIGHT_FRAME_OUT:
				if( !m_pTutriaoUiMng.IsKnightAnime() )
				{
					NextStep();
				}
				break;
			case TutorialAction.KNIGHT2_FRAME_IN:
				if( !m_pTutriaoUiMng.IsKnight2Anime() )
				{
					NextStep();
				}
				break;
			case TutorialAction.MAID_KNIGHT2_FRAME_OUT:
				// Advances only after both the maid and knight2 frames have finished.
				if( !m_pTutriaoUiMng.IsMaidAnime() && !m_pTutriaoUiMng.IsKnight2Anime() )
				{
					NextStep();
				}
				break;
			case TutorialAction.KNIGHT_FUKIDASHI_IN:
			case TutorialAction.KNIGHT_FUKIDASHI_OUT:
				if( !m_pTutriaoUiMng.IsKnightFukidashiAnime() )
				{
					NextStep();
				}
				break;
			case TutorialAction.ACQ_FRAME_IN:
			case TutorialAction.ACQ_FRAME_OUT:
				if( !m_pTutriaoUiMng.IsAcqAnime() )
				{
					NextStep();
				}
				break;
			case TutorialAction.ACQ_FUKIDASHI_IN:
			case TutorialAction.ACQ_FUKIDASHI_OUT:
				if( !m_pTutriaoUiMng.IsAcqFukidashiAnime() )
				{
					NextStep();
				}
				break;
			case TutorialAction.TALK:
				if( !m_pTutriaoUiMng.IsMaidFukidashiTextAnime() )
				{
					NextStep();
				}
				break;
			case TutorialAction.KNIGHT_TALK:
				if( !m_pTutriaoUiMng.IsKnightFukidashiTextAnime() )
				{
					NextStep();
				}
				break;
			case TutorialAction.ACQ_TALK:
				if( !m_pTutriaoUiMng.IsAcqFukidashiTextAnime() )
				{
					NextStep();
				}
				break;
			case TutorialAction.ETC_FUKIDASHI_TALK:
			case TutorialAction.ETC_FUKIDASHI2_TALK:
			case TutorialAction.ETC_FUKIDASHI3_TALK:
				if( !m_pTutriaoUiMng.IsEtcFukidashiTextAnime() )
				{
					NextStep();
				}
				break;
			case TutorialAction.IMAGE_WINDOW_IN:
			case TutorialAction.IMAGE_WINDOW_OUT:
				if( !m_pTutriaoUiMng.IsScreenWindowAnime() )
				{
					NextStep();
				}
				break;
			}
		}
	}

	/**
	 * 次に進む.
	 */
	public void NextStep()
	{
		if( !m_bProcess ){ return; }
		// _Action may call NextStep again for instant steps, so one call can execute several steps
		// in a nested chain.
		m_iStep++;
		_Action();
	}

	/**
	 * 前に戻る.
	 */
	public void BackStep()
	{
		if( !m_bProcess ){ return; }
		// Re-executes the previous step's action; calling it at step 0 gives index -1, which
		// GetContent cannot serve.
		m_iStep--;
		_Action();
	}

	/** 
	 * 実行
	 */
	private void _Action()
	{
		// Past the end of the list GetContent returns null, and the content is used at once, so
		// every step list must reach END or NEXT_STEP before it runs out.
		m_pNowContentItem = GetContent( m_eTutorialType, m_iStep );
		DebugLog.Log( m_pNowContentItem.GetAction().ToString() + " " + m_pNowContentItem.GetParam().ToString()
		             + "/SaveStep" + m_pNowContentItem.GetSaveStep() );

		// The player's stored step is updated only when it differs, and each change queues a
		// tutorial sync that END or TutorialStartEnd later flushes.
		if( m_pGlobal.GetPlayerInfo().GetTutorialStep() != m_pNowContentItem.GetSaveStep() ){
			m_pGlobal.GetPlayerInfo().SetTutorialStep( m_pNowContentItem.GetSaveStep() );
			
			FacilityAutoUpload.Instance.AddSyncTutorial();
		}
	

		
		
		switch( m_pNowContentItem.GetAction() )
		{
			//-------------------------------
			// 何もしない（タッチ待ちなど）.
			//-------------------------------
		case TutorialAction.WAIT:
			break;
			
		case TutorialAction.CHANGE_MAID_COLOR:
			// The colour comes from the step's param string; the step then advances at once.
			m_pTutriaoUiMng.InitMaidColor( m_pNowContentItem.GetParamString() );
			NextStep();
			break;
			//-------------------------------
			// メイドフレーム再生.
			//-------------------------------
		case TutorialAction.MAID_FRAME_IN:
			// IN actions reset their animation before starting it and OUT actions only start it.
			// Frame animations take true for in and false for out, while speech balloon and image
			// window animations take false for in and true for out.
			m_pTutriaoUiMng.InitMaidAnime();
			m_pTutriaoUiMng.StartMaindAnime( true ); 
			break;
						
			//-------------------------------
			// メイドフレーム再生.
			//-------------------------------
		case TutorialAction.MAID_FRAME_OUT:
			m_pTutriaoUiMng.StartMaindAnime( false ); 
			break;
			
			//-------------------------------
			// メイドの吹き出し再生.
			//-------------------------------
		case TutorialAction.FUKIDASHI_IN:
			m_pTutriaoUiMng.InitMaidFukidashiAnime();
			m_pTutriaoUiMng.StartMaidFukidashiAnime( false );
			break;
			
			//-------------------------------
			// メイドの吹き出し再生.
			//-------------------------------
		case TutorialAction.FUKIDASHI_OUT:
			m_pTutriaoUiMng.StartMaidFukidashiAnime( true );
			break;	
			
			//-------------------------------
			// ナイトフレーム再生.
			//-------------------------------
		case TutorialAction.KNIGHT_FRAME_IN:
			m_pTutriaoUiMng.InitKnightAnime();
			m_pTutriaoUiMng.StartKnightAnime( true );
			break;
			
			//-------------------------------
			// ナイトフレーム再生.
			//-------------------------------
		case TutorialAction.KNIGHT_FRAME_OUT:
			m_pTutriaoUiMng.StartKnightAnime( false );
			break;
			
			//-------------------------------
			// ナイトの吹き出し再生.
			//-------------------------------
		case TutorialAction.KNIGHT_FUKIDASHI_IN:
			m_pTutriaoUiMng.InitKnightFukidashiAnime();
			m_pTutriaoUiMng.StartKnightFukidashiAnime( false );
			break;
			
			//-------------------------------
			// ナイトの吹き出し再生.
			//-------------------------------
		case TutorialAction.KNIGHT_FUKIDASHI_OUT:
			m_pTutriaoUiMng.StartKnightFukidashiAnime( true );
			break;
		case TutorialAction.KNIGHT2_FRAME_IN:
			m_pTutriaoUiMng.InitKnight2Anime();
			m_pTutriaoUiMng.StartKnight2Anime( true );
			break;
		case TutorialAction.MAID_KNIGHT2_FRAME_OUT:
			m_pTutriaoUiMng.StartMaindAnime( false );
			m_pTutriaoUiMng.StartKnight2Anime( false );
			break;
			
			//-------------------------------
			// 獲得フレーム再生.
			//-------------------------------
		case TutorialAction.ACQ_FRAME_IN:
			m_pTutriaoUiMng.InitAcqAnime();
			m_pTutriaoUiMng.StartAcqAnime( true );
			break;
			
			//-------------------------------
			// 獲得フレーム再生.
			//-------------------------------
		case TutorialAction.ACQ_FRAME_OUT:
			m_pTutriaoUiMng.StartAcqAnime( false );
			break;
			
			//-------------------------------
			// 獲得の吹き出し再生.
			//-------------------------------
		case TutorialAction.ACQ_FUKIDASHI_IN:
			m_pTutriaoUiMng.InitAcqFukidashiAnime();
			m_pTutriaoUiMng.StartAcqFukidashiAnime( false );
			break;
			
			//-------------------------------
			// 獲得の吹き出し再生.
			//-------------------------------
		case TutorialAction.ACQ_FUKIDASHI_OUT:
			m_pTutriaoUiMng.StartAcqFukidashiAnime( true );
			break;
			
			//-------------------------------
			// 画像ウィンドウ再生.
			//-------------------------------
		case TutorialAction.IMAGE_WINDOW_IN:
			m_pTutriaoUiMng.ChangeScreenWindowTexture( m_pNowContentItem.GetParamString() );
			m_pTutriaoUiMng.InitScreenWindowAnime();
			m_pTutriaoUiMng.StartScreenWindowAnime( false );
			break;
			
			//-------------------------------
			// 画像ウィンドウ再生.
			//-------------------------------
		case TutorialAction.IMAGE_WINDOW_OUT:
			m_pTutriaoUiMng.StartScreenWindowAnime( true );
			break;
			
			//-------------------------------
			// 画像ウィンドウ再生.
			//-------------------------------
		case TutorialAction.IMAGE_WINDOW_CHANGE_TEX:
			m_pTutriaoUiMng.ChangeScreenWindowTexture( m_pNowContentItem.GetParamString() );
			NextStep();
			break;
			//-------------------------------
			// メイドの吹き出し再生.
			//-------------------------------
		case TutorialAction.TALK:
			// The balloon text is looked up in MessageManager using the param string as the key;
			// Update advances when the text animation ends.
			m_pTutriaoUiMng.StartMaidFukidashiTextAnime( m_pMsgMng.GetText( m_pNowContentItem.GetParamString() ) );
			break;
			
			//-------------------------------
			// ナイトの吹き出し再生.
			//-------------------------------
		case TutorialAction.KNIGHT_TALK:
			m_pTutriaoUiMng.StartKnightFukidashiTextAnime( m_pMsgMng.GetText( m_pNowContentItem.GetParamString() ) );
			break;
			
			//-------------------------------
			// 獲得の吹き出し再生.
			//-------------------------------
		case TutorialAction.ACQ_TALK:
			m_pTutriaoUiMng.StartAcqFukidashiTextAnime( m_pMsgMng.GetText( m_pNowContentItem.GetParamString() ) );
			break;
			
			//-------------------------------
			// 画面OKボタン再生.
			//-------------------------------
		case TutorialAction.DISP_OK_BTN:
			// Starts the button wait and moves straight on; a following WAIT step with OK_BUTTON
			// is what holds the run until the button wait ends.
			m_pTutriaoUiMng.StartButtonWait();
			NextStep();
			break;

			//-------------------------------
			// 矢印再生.
			//-------------------------------
		case TutorialAction.YAJIRUSHI:
			// The arrow's placement comes from the step's TutorialParam.
			m_pTutriaoUiMng.InitYajirushi( m_pNowContentItem.GetParam() );
			NextStep();
			break;		
			//-------------------------------
			// 矢印終了.
			//-------------------------------
		case TutorialAction.YAJIRUSHI_OFF:
			m_pTutriaoUiMng.YajirushiOff();
			NextStep();
			break;
			
		// These actions have no effect in this class beyond advancing to the next step.
		case TutorialAction.DISABLE_ALL_KOYOU_BTN:
		case TutorialAction.DISABLE_ALL_SHOP_BTN:
		case TutorialAction.DISABLE_YAJIRUSHI:
		case TutorialAction.ENABLE_BTN:
			NextStep();
			break;

			//-------------------------------
			// 全表示を消す.
			//-------------------------------
		case TutorialAction.DISP_OFF:
			m_pTutriaoUiMng.AllOff();
			NextStep();
			break;
						
			//-------------------------------
			// お金生産施設のお金を回収する.
			//-------------------------------
		case TutorialAction.GOLD_POMP_ADD_MONEY:
		{
			// Adds 600 to the gold facility, queues its update, advances, and enables the collect
			// button only after the chain of steps started by NextStep returns. With no such
			// facility nothing happens and the run waits for an outside NextStep, since Update has
			// no case for this action.
			GoldPompClass pom = (GoldPompClass)MapManager.Instance.GetFacilityData( FacilityType.GoldPomp );
			if( pom != null ){
				pom.AddGoldValue( 600 );
				FacilityAutoUpload.Instance.AddSyncData( SYNC_DATA_TYPE.UPDATE, pom.GetBlockPos(), pom );
				NextStep();
				MapManager.Instance.SetCollectButtonTouch(true);
				
			}
		}
			break;
			
			//-------------------------------
			// マナ生産機設備
			//-------------------------------
		case TutorialAction.MANA_POMP_ADD_MONEY:
		{
			// Same as the gold step with 500 mana, but with no button change; with no mana
			// facility the run likewise waits.
			ManaPompClass mana = (ManaPompClass)MapManager.Instance.GetFacilityData( FacilityType.ManaPomp );
			if( mana != null ){
				mana.AddManaValue( 500 );
				FacilityAutoUpload.Instance.AddSyncData( SYNC_DATA_TYPE.UPDATE, mana.GetBlockPos(), mana );
				NextStep();
			}
		}
			break;
			
			//-------------------------------
			// 施設の選択:矢印タワー.
			//-------------------------------
		case TutorialAction.SELECT:
		{
			// Selects the arrow tower in the map editor and does not advance; the next step has to
			// come from an outside NextStep.
			ArrowTowerClass arrow = (ArrowTowerClass)MapManager.Instance.GetFacilityData( FacilityType.ArrowTower );
			m_pTutriaoUiMng.GetMapEditorProc().TouchSelectObject( arrow.gameObject );
		}
			break;
			
			//-------------------------------
			// 施設の選択:消し.
			//-------------------------------
		case TutorialAction.SELECT_OFF:
			m_pTutriaoUiMng.GetMapEditorProc().TouchSelectOff();
			NextStep();
			break;
			
		case TutorialAction.DISP_SUBMENU:
			m_pTutriaoUiMng.GetMapEditorProc().DispSubMenu( true );
			NextStep();
			break;
			
		case TutorialAction.DISP_OFF_SUBMENU:
			m_pTutriaoUiMng.GetMapEditorProc().DispSubMenu( false );
			NextStep();
			break;
			
			//-------------------------------
			// 広場ダイアログ.
			//-------------------------------
		case TutorialAction.DISP_DIALOG:
			// Shows the dialog and advances only when a map editor exists; otherwise the run waits
			// for an outside NextStep.
			if( m_pTutriaoUiMng.GetMapEditorProc() != null )
			{
				m_pTutriaoUiMng.GetMapEditorProc().ShowStartSkipTutorialDlg();
				NextStep();
			}
			break;

			//-------------------------------
			// ギミック吹き出し トーク.
			//-------------------------------
		case TutorialAction.ETC_FUKIDASHI_IN:
			// The three "etc" balloons are addressed by index 0, 1 and 2, used the same way by the
			// IN, TALK and OUT actions.
			m_pTutriaoUiMng.ShowEtcFukidashi( 0, true );
			NextStep();
			break;

		case TutorialAction.ETC_FUKIDASHI2_IN:
			m_pTutriaoUiMng.ShowEtcFukidashi( 1, true );
			NextStep();
			break;

		case TutorialAction.ETC_FUKIDASHI3_IN:
			m_pTutriaoUiMng.ShowEtcFukidashi( 2, true );
			NextStep();
			break;

		case TutorialAction.ETC_FUKIDASHI_TALK:
			m_pTutriaoUiMng.StartEtcFukidashiTextAnime( 0, m_pMsgMng.GetText( m_pNowContentItem.GetParamString() ) );
			break;

		case TutorialAction.ETC_FUKIDASHI2_TALK:
			m_pTutriaoUiMng.StartEtcFukidashiTextAnime( 1, m_pMsgMng.GetText( m_pNowContentItem.GetParamString() ) );
			break;

		case TutorialAction.ETC_FUKIDASHI3_TALK:
			m_pTutriaoUiMng.StartEtcFukidashiTextAnime( 2, m_pMsgMng.GetText( m_pNowContentItem.GetParamString() ) );
			break;

			//-------------------------------
			// ギミック吹き出し 画面OKボタン再生.
			//-------------------------------
		case TutorialAction.DISP_ETC_FUKIDASHI_OK_BTN:
			m_pTutriaoUiMng.StartButtonWaitEtcFukidashi();
			NextStep();
			break;

			//-------------------------------
			// ギミック吹き出し OUT.
			//-------------------------------
		case TutorialAction.ETC_FUKIDASHI_OUT:
			m_pTutriaoUiMng.ShowEtcFukidashi( 0, false );
			NextStep();
			break;

		case TutorialAction.ETC_FUKIDASHI2_OUT:
			m_pTutriaoUiMng.ShowEtcFukidashi( 1, false );
			NextStep();
			break;

		case TutorialAction.ETC_FUKIDASHI3_OUT:
			m_pTutriaoUiMng.ShowEtcFukidashi( 2, false );
			NextStep();
			break;
			
		case TutorialAction.WHITE_FADE_OUT:
			// Update advances once IsWhiteFade turns false.
			m_pTutriaoUiMng.StartWhiteFade();
			break;

		case TutorialAction.DISP_CENTER_LABEL:
		{
			// Sets the label text from a message key without waiting for the fade.
			m_pTutriaoUiMng.SetWhiteFadeLabel( m_pMsgMng.GetText( m_pNowContentItem.GetParamString() ) );
			NextStep();
		}
			break;

			//-------------------------------
			// 終了.
			//-------------------------------
		case TutorialAction.END:
		case TutorialAction.NEXT_STEP:

			// Outside special event mode, the first matching branch records completion: named
			// types set a per-type index, and otherwise the player's overall tutorial index goes
			// from 7 to 10, or up by one below 7 (3 becomes 4), and stays unchanged at 8 or more.
			m_pTutriaoUiMng.AllOff();
			if( !m_bSpEventMode )
			{
				if( IsTutorialProgress( Tutorial.Single3 ) ){	
					m_pGlobal.GetPlayerInfo().SetTutorialIndex( Tutorial.Single3, 1 );	// 練習解除.
				}
				else if( IsTutorialProgress( Tutorial.Recovery ) ){	
					m_pGlobal.GetPlayerInfo().SetTutorialIndex( Tutorial.Recovery, 1 );	// 回復.
				}
				else if( IsTutorialProgress( Tutorial.Start01 ) ){	
					m_pGlobal.GetPlayerInfo().SetTutorialIndex( Tutorial.Start02, 15 );	// 最初.
				}
				else if( IsTutorialProgress( Tutorial.Start02 ) ){	
					m_pGlobal.GetPlayerInfo().SetTutorialIndex( Tutorial.Start03, 16 );	// 最初.
				}
				else if( IsTutorialProgress( Tutorial.Start03 ) ){	
					m_pGlobal.GetPlayerInfo().SetTutorialIndex( Tutorial.Start03, 0 );	// 終了
					m_pGlobal.GetPlayerInfo().SetTutorialIndex( 1 );
				}
				
		
				else if( GlobalVariable.Instance.GetPlayerInfo().GetTutorialIndex() == 7 )
				{
					m_pGlobal.GetPlayerInfo().SetTutorialIndex( 10 ); // タワー無し,ベッキー無し
				}
				
				else if( GlobalVariable.Instance.GetPlayerInfo().GetTutorialIndex() < 7 )
				{
					m_pGlobal.GetPlayerInfo().SetTutorialIndex( GlobalVariable.Instance.GetPlayerInfo().GetTutorialIndex() + 1 );
				}
				// Resets the saved step so the next tutorial starts from its first step, and
				// queues the sync.
				m_pGlobal.GetPlayerInfo().SetTutorialStep( 0 );
				
				
				FacilityAutoUpload.Instance.AddSyncTutorial();
				
				if( m_eTutorialType == Tutorial.PreMulti )
				{
					// Finishing PreMulti sets the shield end time to now plus three days, stored
					// as the DateTime.ToBinary value written as a string, and queues a sync of
					// that time.
					DateTime dt = m_pGlobal.GetNowTime().Add( new System.TimeSpan( 3, 0, 0, 0 ));
					m_pGlobal.SetShieldEndTime(dt.ToBinary().ToString());
					FacilityAutoUpload.Instance.AddSyncShieldTime(dt);
				}
				
				
			}
			else if( m_iEventFlagID != -1 )
			{
				// In special event mode the player's tutorial index is left alone; value 1 is
				// written to the event's flag unless the flag id is -1.
				m_pGlobal.GetPlayerInfo().SetEventFlag( m_iEventID, m_iEventKind ,m_iEventFlagID, 1 ); // End終了.
				m_pGlobal.GetPlayerInfo().SetTutorialStep( 0 );
				FacilityAutoUpload.Instance.AddSpecialEventFlagUpdate();
			}
			
			// Flushes everything queued, including the step syncs queued by earlier steps.
			FacilityAutoUpload.Instance.SendAllData();
			
			
			// NEXT_STEP chains straight into the tutorial given by the player's updated index,
			// resuming at the saved step. After this, m_eTutorialType is the new type, so the
			// Multi and Ending checks below test the new tutorial, not the one just finished.
			if( m_pNowContentItem.GetAction() == TutorialAction.NEXT_STEP )
			{
				InitMode( (Tutorial)m_pGlobal.GetPlayerInfo().GetTutorialIndex(), MaidColor.Yellow, 0, 0, 0 );
				SetStep( m_pGlobal.GetPlayerInfo().GetTutorialStep() );
				NextStep();
			}
			else
			{
				// END stops the run; the type stays set, so IsTutorialProgress still reports it.
				m_bProcess = false;
				m_pNowContentItem = null;
			}
			
			if( m_eTutorialType == Tutorial.Multi &&
			   m_pTutriaoUiMng.GetMapEditorProc() != null )
			{
				m_pTutriaoUiMng.GetMapEditorProc().CheckSpecialEvent();
			}
			
			// Facebook :エンディングならこの時点でチュートリアル終了.
			if( m_eTutorialType == Tutorial.Ending ){
				// The CompleteTutorial event is logged to Facebook only when the language setting
				// is not Japanese.
				if( GlobalVariable.Instance.GetSystemData().GetLanguage() != LanguageType.Japanese ){
					FacebookManager.Instance.LogEvent("CompleteTutorial");					
				}
				if( m_pTutriaoUiMng.GetMapEditorProc() != null ){
					m_pTutriaoUiMng.GetMapEditorProc().CheckSpecialEvent();
				}
			}
			
			break;
		}
	}

	/**
	 * 初期化.
	 * チュートリアルスタート用.
	 */
	public void TutorialStartEnd()
	{
		// Records the end of the opening tutorial outside the step flow, with the same index
		// writes as the Start03 branch of END, then always resets the step and flushes all queued
		// data. It does not stop the run.
		if( IsTutorialProgress( Tutorial.Start03 ) )
		{
			m_pGlobal.GetPlayerInfo().SetTutorialIndex( Tutorial.Start03, 0 );	// 終了
			m_pGlobal.GetPlayerInfo().SetTutorialIndex( 1 );
		}
		m_pGlobal.GetPlayerInfo().SetTutorialStep( 0 );
		FacilityAutoUpload.Instance.AddSyncTutorial();
		FacilityAutoUpload.Instance.SendAllData();
	}

	/**
	 * タッチしてはいけないタイミング.
	 * true:してはいけない.
	 */
	public bool IsNotTouch()
	{
		// Returns false when idle; true during the listed animation and text steps; otherwise true
		// unless the step is WAIT, and an OK_BUTTON param forces true. So WAIT with OK_BUTTON
		// gives true, WAIT with any other param gives false, and SELECT gives true.
		bool bRetFlag = true;
		
		if( !m_bProcess ){ return false; }
		if( m_pNowContentItem == null ){ return false; }
		
		if( GetNowAction() == TutorialAction.MAID_FRAME_IN ||
		   GetNowAction() == TutorialAction.MAID_FRAME_OUT ||
		   GetNowAction() == TutorialAction.FUKIDASHI_IN ||
		   GetNowAction() == TutorialAction.TALK ||
		   GetNowAction() == TutorialAction.DISP_OK_BTN
		   )
		{
			return true;
		}
		
		if( m_pNowContentItem.GetAction() == TutorialAction.WAIT ){
			bRetFlag = false;
		}
		
		if( m_pNowContentItem.GetParam() == TutorialParam.OK_BUTTON ){
			bRetFlag = true;
		}
		return bRetFlag;
	}

	/// <summary>
	/// Requires a UI manager; unlike the three methods below, it does not check for null.
	/// </summary>
	public GameObject GetArrowObject()
	{
		return m_pTutriaoUiMng.GetArrowObject();
	}
	
	/// <summary>
	/// Null-checked wrapper that hides all tutorial UI without changing the run state.
	/// </summary>
	public void DispOff()
	{
		if( m_pTutriaoUiMng != null ){
			m_pTutriaoUiMng.AllOff();
		}
	}

	/// <summary>
	/// Null-checked wrapper that hides only the arrow.
	/// </summary>
	public void YajirushiOff()
	{
		if( m_pTutriaoUiMng != null ){
			m_pTutriaoUiMng.YajirushiOff();
		}
	}
	
	/// <summary>
	/// Null-checked wrapper that places the arrow from a TutorialParam without changing the current
	/// step.
	/// </summary>
	public void SetArrow( TutorialParam eTutorialParam )
	{
		if( m_pTutriaoUiMng != null ){
			m_pTutriaoUiMng.InitYajirushi( eTutorialParam );
		}
	}
}
