/*
 * Runs the tutorial overlay: character sprites, speech bubbles, "next" buttons, a pointing arrow,
 * a screenshot window and a white fade. Initialize looks up every part by child path and then
 * hides them all, so it must run before any other call. Callers mostly follow an Init/Start/Is
 * pattern: Init turns an object on, Start plays or hides it, and Is is polled until it reports
 * completion. Bubble text is typed out in Update from one shared buffer, and a touch shows the
 * rest at once; a short wait follows before the Is...TextAnime methods report false. The arrow is
 * either placed here for a TutorialParam, moved under a battle UI element, or handed to a
 * registered MapEditorProc or BattleManager.
 */
using UnityEngine;

/// <summary>
/// As a MonoBehaviour, Update runs every frame while enabled, and it reads fields that Initialize
/// assigns, so Initialize must be called first.
/// </summary>
public class TutorialUiManager : MonoBehaviour
{
// 変数
	private enum TextState
	{
		/// <summary>
		/// Update moves this state from DispText to Wait to None; every Start...TextAnime method
		/// sets it back to DispText.
		/// </summary>
		None				= 0,
		DispText			= 1,		// テキスト表示

		Wait				= 2,		// 次の文所を表示するまでの待ち
	}

	// 他クラスへのポインタ
	private InputManager		m_pInputMng;
	/// <summary>
	/// Either reference may be null. InitYajirushi hands arrows to the editor when it is set and to
	/// the battle manager otherwise, while YajirushiOff releases through both.
	/// </summary>
	private MapEditorProc		m_pEditorProc;
	private BattleManager		m_pBattleMng;

	// オブジェクト
	private GameObject			m_pMaidObj;
	/// <summary>
	/// The same MaidManager component drives all four character sprites through Play, SetDuration,
	/// IsPlaying and ChangeColor.
	/// </summary>
	private MaidManager			m_pMaidManager;

	private GameObject			m_pMaidFukidashi;
	private UILabel				m_pMaidFukidashiLabel;

	private GameObject			m_pKnightObj;
	private MaidManager			m_pKnightManager;

	private GameObject			m_pKnightFukidashi;
	private UILabel				m_pKnightFukidashiLabel;

	// ナイト格好違い用
	private GameObject			m_pKnight2Obj;
	/// <summary>
	/// Unlike the other characters, this one has no bubble, and it is looked up at the panel itself
	/// rather than at a sprite under it.
	/// </summary>
	private MaidManager			m_pKnight2Manager;

	// マスタースタッフ格好違い用
	private GameObject			m_pAcqObj;
	private MaidManager			m_pAcqManager;

	private GameObject			m_pAcqFukidashi;
	private UILabel				m_pAcqFukidashiLabel;

	private GameObject			m_pEtcFukidashi;
	private UILabel				m_pEtcFukidashiLabel;

	private GameObject			m_pEtcFukidashi2;
	private UILabel				m_pEtcFukidashi2Label;

	private GameObject			m_pEtcFukidashi3;
	private UILabel				m_pEtcFukidashi3Label;

	/// <summary>
	/// Picks which Etc label Update appends typed text to, in addition to the three character
	/// labels: 0, 1 and 2 select the first, second and third, and any other value selects none.
	/// Only StartEtcFukidashiTextAnime sets it, so it starts at 0.
	/// </summary>
	private int					m_iDispEtcFukidashiIndex;

	private GameObject			m_pNextUIObj;
	private GameObject			m_pEtcNextUIObj;
	/// <summary>
	/// One arrow object serves every TutorialParam case; InitYajirushi may move it under other UI
	/// objects.
	/// </summary>
	private GameObject			m_pYajirushiObj;

	// withtutorialコンポーネント用
	private GameObject			m_pYajirushiParentObj;

	/// <summary>
	/// The window's texture and title are changed by ChangeScreenWindowTexture; its body label is
	/// only cleared in Initialize.
	/// </summary>
	private GameObject			m_pScreenWindow;
	private UITexture			m_pScreenTexture;
	private UILabel				m_pScreenWindowTitle;

	private GameObject			m_pWhitePanel;
	private UITweener			m_pWhitePanelTweener;
	private UILabel				m_pWhitePanelLabel;

	/// <summary>
	/// True from StartWhiteFade until the tween calls onFinished; AllOff also clears it.
	/// </summary>
	private bool				m_bWhitePanelTweenerPlay;

	// テキスト回りの処理
	private bool				m_bTextAnimation;				// バトーンを使用したアニメーション

	// 文章のテキスト表示について
	private TextState			m_eTextState;
	/// <summary>
	/// The full text being typed. Update copies it out by Substring from m_iTextIndex, so a later
	/// Start call replaces the text mid-typing and restarts from index 0.
	/// </summary>
	private string				m_strLabelBack;
	/// <summary>
	/// Counts frames down before the next character appears. It starts at 5 and is then reset to 1,
	/// so the first character shows on the fifth Update and each later one a frame after.
	/// </summary>
	private int					m_iTextDispCount;
	/// <summary>
	/// Set to 15 when the last character is shown; Update counts it down in Wait before ending the
	/// animation.
	/// </summary>
	private int					m_iTextDispWaitCount;			// 文(ブロック)が終了して、次のテキストが現れるまでのウェイト

	private int					m_iTextIndex;					// 表示している文字の場所
	private int					m_iTextLen;						// 文字列の長さ

	/// <summary>
	/// Set when a next button is shown and cleared by InuOnButtonClick on the next touch end;
	/// IsButtonWait reports it.
	/// </summary>
	private bool				m_bPushButton;					// 次へを押したかどうか


// 関数
	// 初期化処理
	public void Initialize()
	{
		// Update reads this singleton's state to detect a finished touch, both to skip typing and
		// to press the next button.
		m_pInputMng = InputManager.Instance;


		// UIの取得
		// 侍女局
		m_pMaidObj = gameObject.transform.FindChild( "Maid/Panel/Maid" ).gameObject;
		m_pMaidManager = m_pMaidObj.GetComponent<MaidManager>();

		m_pMaidFukidashi = gameObject.transform.FindChild( "Maid/Panel/MaidFukidashi" ).gameObject;
		m_pMaidFukidashiLabel = m_pMaidFukidashi.transform.FindChild( "Label" ).GetComponent<UILabel>();


		// ナイト局
		m_pKnightObj = gameObject.transform.FindChild( "Knight/Panel/Knight" ).gameObject;
		m_pKnightManager = m_pKnightObj.GetComponent<MaidManager>();

		m_pKnightFukidashi = gameObject.transform.FindChild( "Knight/Panel/KnightFukidashi" ).gameObject;
		m_pKnightFukidashiLabel = m_pKnightFukidashi.transform.FindChild( "Label" ).GetComponent<UILabel>();


		// ナイト格好違い局
		m_pKnight2Obj = gameObject.transform.FindChild( "Knight2/Panel" ).gameObject;
		m_pKnight2Manager = m_pKnight2Obj.GetComponent<MaidManager>();


		// マスタースタッフ格好違い
		m_pAcqObj = gameObject.transform.FindChild( "Acquire/Panel/Sprite" ).gameObject;
		m_pAcqManager = m_pAcqObj.GetComponent<MaidManager>();

		m_pAcqFukidashi = gameObject.transform.FindChild( "Acquire/Panel/Fukidashi" ).gameObject;
		m_pAcqFukidashiLabel = m_pAcqFukidashi.transform.FindChild( "Label" ).GetComponent<UILabel>();


		// その他の吹き出し
		m_pEtcFukidashi = gameObject.transform.FindChild( "EtcFukidashi" ).gameObject;
		m_pEtcFukidashiLabel = m_pEtcFukidashi.transform.FindChild("Fukidashi/Label").GetComponent<UILabel>();

		m_pEtcFukidashi2 = gameObject.transform.FindChild( "EtcFukidashi2" ).gameObject;
		m_pEtcFukidashi2Label = m_pEtcFukidashi2.transform.FindChild("Fukidashi/Label").GetComponent<UILabel>();

		m_pEtcFukidashi3 = gameObject.transform.FindChild( "EtcFukidashi3" ).gameObject;
		m_pEtcFukidashi3Label = m_pEtcFukidashi3.transform.FindChild("Fukidashi/Label").GetComponent<UILabel>();

		// 「次へ」ボタン
		m_pNextUIObj = gameObject.transform.FindChild( "NextUI/Panel/NextUI" ).gameObject;

		// 「次へ」ボタン(ナイト以外のキャラの吹き出し　専用)
		m_pEtcNextUIObj = gameObject.transform.FindChild( "EtcNextUI/Panel/NextUI" ).gameObject;

		// 矢印
		m_pYajirushiObj = gameObject.transform.FindChild( "Yajirushi" ).gameObject;
		// Keeps the arrow's original parent so InitYajirushi can reattach it after cases that
		// moved it under battle UI objects.
		m_pYajirushiParentObj = m_pYajirushiObj.transform.parent.gameObject;


		// スクリーンウィンドウ
		m_pScreenWindow = gameObject.transform.FindChild( "ScreenWindow" ).gameObject;
		m_pScreenTexture = m_pScreenWindow.transform.FindChild( "Texture" ).GetComponent<UITexture>();
		m_pScreenWindowTitle = m_pScreenWindow.transform.FindChild( "Title" ).GetComponent<UILabel>();
		UILabel pContent = m_pScreenWindow.transform.FindChild( "Label" ).GetComponent<UILabel>();
		// Only this body label is cleared here; later calls change just the title and texture.
		pContent.text = string.Empty;


		// ホワイトフェード
		m_pWhitePanel = gameObject.transform.FindChild( "WhiteFade" ).gameObject;
		m_pWhitePanelTweener = m_pWhitePanel.transform.FindChild( "Sprite" ).GetComponent<UITweener>();
		m_pWhitePanelLabel = m_pWhitePanel.transform.FindChild ("Label").GetComponent<UILabel>();

		m_bWhitePanelTweenerPlay = false;


		// 全てを無効化
		AllOff();
	}

	// MapEditorの登録
	public void SetMapEditor( MapEditorProc pEditor )
	{
		m_pEditorProc = pEditor;
	}
	// BattleManagerの登録
	public void SetBattleManager( BattleManager pBtlMng )
	{
		m_pBattleMng = pBtlMng;
	}

	// 侍女アニメーションの色変更
	public void InitMaidColor( string strColor )
	{
		MaidColor eColor = MaidColor.Yellow;
		// Enum.Parse throws if strColor is not exactly the name of a MaidColor member, since the
		// match is case-sensitive.
		eColor = (MaidColor)System.Enum.Parse( typeof(MaidColor), strColor );

		m_pMaidManager.ChangeColor( eColor );
	}
	/// <summary>
	/// Besides recolouring the sprite, Acquire swaps the maid bubble's sprite and sets black text
	/// with a white outline. Other colours leave the bubble as it is, so a later non-Acquire call
	/// does not restore it.
	/// </summary>
	public void InitMaidColor( MaidColor eColor )
	{
		m_pMaidManager.ChangeColor( eColor );

		if( eColor == MaidColor.Acquire )
		{
			m_pMaidFukidashi.GetComponent<UISprite>().spriteName = "single_sp_0039";
			m_pMaidFukidashiLabel.color = new Color32( 0, 0, 0, 255 );
			m_pMaidFukidashiLabel.effectColor = new Color32( 255, 255, 255, 255 );
		}
	}

	// 侍女局のアニメーション
	public void InitMaidAnime()
	{
		m_pMaidObj.SetActive( true );
	}
	/// <summary>
	/// The 0.75 duration is applied right after Play; the knight start methods do not set a
	/// duration.
	/// </summary>
	public void StartMaindAnime( bool bForward )
	{
		m_pMaidManager.Play( bForward );
		m_pMaidManager.SetDuration( 0.75f );
	}
	public bool IsMaidAnime()
	{
		return m_pMaidManager.IsPlaying();
	}

	// 侍女局吹き出しのアニメーション
	public void InitMaidFukidashiAnime()
	{
		// 吹き出し
		m_pMaidFukidashi.SetActive( true );
	}
	/// <summary>
	/// Only bForward == true does anything: it clears and hides the bubble and both next buttons.
	/// false leaves everything unchanged.
	/// </summary>
	public void StartMaidFukidashiAnime( bool bForward )
	{
		if( bForward == true )
		{
			m_pMaidFukidashiLabel.text = string.Empty;
			m_pMaidFukidashi.SetActive( false );

			// 「次へ」ボタン
			m_pNextUIObj.SetActive( false );

			m_pEtcNextUIObj.SetActive ( false );
		}
	}
	/// <summary>
	/// Returns a constant false, so a caller polling for the bubble animation moves on at once.
	/// </summary>
	public bool IsMaidFukidashiAnime()
	{
		return false;
	}
	// 侍女局吹き出しテキストのアニメーション
	public void StartMaidFukidashiTextAnime( string text )
	{
		m_pKnightFukidashiLabel.enabled = false;
		m_pAcqFukidashiLabel.enabled = false;

		m_pMaidFukidashiLabel.enabled = true;
		m_pMaidFukidashiLabel.text = string.Empty;

		// テキストのアニメーション設定
		m_strLabelBack = text;
		m_iTextLen = m_strLabelBack.Length;

		m_bTextAnimation = true;
		m_eTextState = TextState.DispText;
		m_iTextDispCount = 5;
		m_iTextDispWaitCount = 15;

		m_iTextIndex = 0;

	}
	/// <summary>
	/// Reads the single flag that every Start...TextAnime method sets, so all the Is...TextAnime
	/// methods report the same typing run. It stays true through typing and the 15-frame wait.
	/// </summary>
	public bool IsMaidFukidashiTextAnime()
	{
		return m_bTextAnimation;
	}

	// ナイト局のアニメーション
	public void InitKnightAnime()
	{
		m_pKnightObj.SetActive( true );
	}
	/// <summary>
	/// Plays with whatever duration the knight's MaidManager already has.
	/// </summary>
	public void StartKnightAnime( bool bForward )
	{
		m_pKnightManager.Play( bForward );
	}
	public bool IsKnightAnime()
	{
		return m_pKnightManager.IsPlaying();
	}

	// ナイト2局のアニメーション
	public void InitKnight2Anime()
	{
		m_pKnight2Obj.SetActive( true );
	}
	public void StartKnight2Anime( bool bForward )
	{
		m_pKnight2Manager.Play( bForward );
	}
	public bool IsKnight2Anime()
	{
		return m_pKnight2Manager.IsPlaying();
	}

	// ナイト局吹き出しのアニメーション
	public void InitKnightFukidashiAnime()
	{
		// 吹き出し
		m_pKnightFukidashi.SetActive( true );
	}
	/// <summary>
	/// Same as the maid version: true clears and hides the knight bubble and both next buttons,
	/// false does nothing.
	/// </summary>
	public void StartKnightFukidashiAnime( bool bForward )
	{
		if( bForward == true )
		{
			m_pKnightFukidashiLabel.text = string.Empty;
			m_pKnightFukidashi.SetActive( false );

			// 「次へ」ボタン
			m_pNextUIObj.SetActive( false );

			m_pEtcNextUIObj.SetActive(false);
		}
	}
	/// <summary>
	/// Constant false, like the other bubble Is methods.
	/// </summary>
	public bool IsKnightFukidashiAnime()
	{
		return false;
	}
	// ナイト局吹き出しテキストのアニメーション
	public void StartKnightFukidashiTextAnime( string text )
	{
		m_pMaidFukidashiLabel.enabled = false;
		m_pAcqFukidashiLabel.enabled = false;

		m_pKnightFukidashiLabel.enabled = true;
		m_pKnightFukidashiLabel.text = string.Empty;

		// テキストのアニメーション設定
		m_strLabelBack = text;
		m_iTextLen = m_strLabelBack.Length;

		m_bTextAnimation = true;
		m_eTextState = TextState.DispText;
		m_iTextDispCount = 5;
		m_iTextDispWaitCount = 15;

		m_iTextIndex = 0;
	}
	public bool IsKnightFukidashiTextAnime()
	{
		return m_bTextAnimation;
	}

	// マスタースタッフ局のアニメーション
	public void InitAcqAnime()
	{
		m_pAcqObj.SetActive( true );
	}
	public void StartAcqAnime( bool bForward )
	{
		m_pAcqManager.Play( bForward );
		m_pAcqManager.SetDuration( 0.75f );
	}
	public bool IsAcqAnime()
	{
		return m_pAcqManager.IsPlaying();
	}

	// マスタースタッフ吹き出しのアニメーション
	public void InitAcqFukidashiAnime()
	{
		// 吹き出し
		m_pAcqFukidashi.SetActive( true );
	}
	/// <summary>
	/// true clears and hides the Acquire bubble and both next buttons; false does nothing.
	/// </summary>
	public void StartAcqFukidashiAnime( bool bForward )
	{
		if( bForward == true )
		{
			m_pAcqFukidashiLabel.text = string.Empty;
			m_pAcqFukidashi.SetActive( false );

			// 「次へ」ボタン
			m_pNextUIObj.SetActive( false );

			m_pEtcNextUIObj.SetActive ( false );
		}
	}
	public bool IsAcqFukidashiAnime()
	{
		return false;
	}
	// マスタースタッフ局吹き出しテキストのアニメーション
	public void StartAcqFukidashiTextAnime( string text )
	{
		m_pMaidFukidashiLabel.enabled = false;
		m_pKnightFukidashiLabel.enabled = false;
		m_pAcqFukidashiLabel.enabled = true;

		m_pAcqFukidashiLabel.text = string.Empty;

		// テキストのアニメーション設定
		m_strLabelBack = text;
		m_iTextLen = m_strLabelBack.Length;

		m_bTextAnimation = true;
		m_eTextState = TextState.DispText;
		m_iTextDispCount = 5;
		m_iTextDispWaitCount = 15;

		m_iTextIndex = 0;
	}
	public bool IsAcqFukidashiTextAnime()
	{
		return m_bTextAnimation;
	}

	// 「次へ」ボタンの表示
	public void StartButtonWait()
	{
		// 「次へ」ボタン
		m_pNextUIObj.SetActive( true );

		m_bPushButton = true;
	}
	// 「次へ」ボタンの表示( 「次へ」ボタンが地に入っているキャラ　専用)
	public void StartButtonWaitEtcFukidashi()
	{
		// 「次へ」ボタン
		m_pEtcNextUIObj.SetActive( true );

		m_bPushButton = true;
	}
	/// <summary>
	/// Stays true until a finished touch is handled in Update while one of the two next buttons is
	/// active.
	/// </summary>
	public bool IsButtonWait()
	{
		return m_bPushButton;
	}


	// 矢印の処理
	public void InitYajirushi( TutorialParam eParam )
	{
		DebugLog.Log( eParam.ToString() );

		m_pYajirushiObj.transform.parent = m_pYajirushiParentObj.transform;
		m_pYajirushiObj.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
		m_pYajirushiObj.transform.localRotation = Quaternion.Euler( 0.0f, 0.0f, 0.0f );
		
		// Coordinates are local to the arrow's current parent. Example: SHOP_OFFENSE_BTN puts it
		// at (-320, -40) under the original parent.
		switch( eParam )
		{
		// 装飾品ボタン
		case TutorialParam.SHOP_DECO_BTN:
			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.localPosition = new Vector3( 320.0f, 200.0f, 0.0f );
			break;
		// 魔導ボタン
		case TutorialParam.SHOP_FACTORY_BTN:
			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.localPosition = new Vector3( 0.0f, 200.0f, 0.0f );
			break;
		// オフェンスボタン
		case TutorialParam.SHOP_OFFENSE_BTN:
			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.localPosition = new Vector3( -320.0f, -40.0f, 0.0f );
			break;
		// ディフェンスボタン
		case TutorialParam.SHOP_DIFENSE_BTN:
			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.localPosition = new Vector3( 0.0f, -40.0f, 0.0f );
			break;
		// スペシャルボタン
		case TutorialParam.SHOP_SPECIAL_BTN:
			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.localPosition = new Vector3( 320.0f, -40.0f, 0.0f );
			break;
			
		// ゴールドポンプ（図）のはい
		case TutorialParam.GOLDPOMP_DIALOG_YES_BTN:
			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.localPosition = new Vector3( 156.0f, -30.0f, 0.0f );
			break;
		// マナ井戸（図）の	はい
		case TutorialParam.MANAPOMP_DIALOG_YES_BTN:
			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.localPosition = new Vector3( 156.0f, -30.0f, 0.0f );
			break;

		// 幼少ナイトのはい
		case TutorialParam.KOYOU_KNIGHT_DIALOG_YES_BTN:
			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.localPosition = new Vector3( 156.0f, -30.0f, 0.0f );
			break;
		// 幼少タケウマのはい
		case TutorialParam.KOYOU_ARCHER_DIALOG_YES_BTN:
			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.localPosition = new Vector3( 156.0f, -30.0f, 0.0f );
			break;
		// ヒーロー拠点のはい
		case TutorialParam.HEROBASE_DIALOG_YES_BTN:
			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.localPosition = new Vector3( 156.0f, -30.0f, 0.0f );
			break;
		// 休眠ヒーローの　はい
		case TutorialParam.DORMANT_HERO_DIALOG_YES_BTN:
			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.localPosition = new Vector3( 156.0f, -30.0f, 0.0f );
			break;
		// 主拠点　のはい
		case TutorialParam.MAINBASE_DIALOG_YES_BTN:
			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.localPosition = new Vector3( 156.0f, -30.0f, 0.0f );
			break;
		// 矢倉　の　はい
		case TutorialParam.ARCHERTOWER_DIALOG_YES_BTN:
			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.localPosition = new Vector3( 156.0f, -30.0f, 0.0f );
			break;

		// 幼少ナイトとタケウマのボタン（ショップ画面でアイコンではないほう）
		case TutorialParam.KOYOU_KNIGHT_BTN:
		case TutorialParam.KOYOU_ARCHER_BTN:
			break;

		// 幼少ナイトとタケウマの購入ボタン
		case TutorialParam.KOYOU_KNIGHT_CRYSTAL_BTN:
		case TutorialParam.KOYOU_ARCHER_CRYSTAL_BTN:
			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.localPosition = new Vector3( 410.0f, 150.0f, 0.0f );
			break;

		// キャラクターアップグレードボタン
		case TutorialParam.INFO_UPGRADE_BTN:
			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.localPosition = new Vector3( 3.0f, -150.0f, 0.0f );
			break;

		// 作業員の追加ボタン
		case TutorialParam.BUY_WORKER_BTN:
			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.localPosition = new Vector3( 160.0f, -30.0f, 0.0f );
			break;

		// 傭兵次へボタン
		case TutorialParam.HERO_NEXT_PAGE_BTN:
			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.localPosition = new Vector3( 486.0f, 90.0f, 0.0f );
			break;

		// 休眠ヒーローの購入ボタン
		case TutorialParam.DORMANT_HERO_CRYSTAL_BTN:
			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.localPosition = new Vector3( -270.0f, -130.0f, 0.0f );
			break;

		// 撤退ボタン
		case TutorialParam.RECALL_BTN:
		// ヒーロー再配置
		case TutorialParam.HERO_BASE_SETTING_BTN:
			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.localPosition = new Vector3( -266.0f, -130.0f, 0.0f );
			break;

		// 購入画面
		case TutorialParam.INFO_OK_BTN:
			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.localPosition = new Vector3( 70.0f, -170.0f, 0.0f );
			m_pYajirushiObj.transform.localRotation = Quaternion.Euler( 0.0f, 0.0f, -90.0f );
			break;

		// ランク選択画面-EASY
		case TutorialParam.RANK_EASY_BTN:
			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.localPosition = new Vector3( -320.0f, 260.0f, 0.0f );
			break;

		// 戦歴(戻るボタン)
		case TutorialParam.BATTLE_BACK_BTN:
			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.localPosition = new Vector3( -355.0f, -60.0f, 0.0f );
			break;

		// フレンド説明画面-OKボタン
		case TutorialParam.FRIEND_OK_BUTTON:
			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.localPosition = new Vector3( 156.0f, 30.0f, 0.0f );
			break;

		// フレンド登録完了画面
		case TutorialParam.FRIEND_END_BUTTON:
			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.localPosition = new Vector3( 0.0f, 30.0f, 0.0f );
			break;

		// ショップボタンを矢印
		// 橋モデル
		// 左ブロックモデル
		// ガーネストーン
		// ゴールドポンプモデル
		// いくらでも購入可能を矢印
		// マナポンプモデル
		// マナでも購入可能を矢印
		// 魔導書姉
		// バトルに戻る
		// バトルボタンに矢印
		// シングルプレイに矢印
		// ヒーロー拠点モデル
		// TAPスタート
		// スライムモデル
		// 防御力を矢印
		// 主拠点を矢印
		// 矢倉モデル
		// 矢倉設置ブロックモデル
		// 終了ボタンに矢印
		// Tap to conitnue
		// リプレイボタン
		// 設定ボタンの矢印
		case TutorialParam.SHOP_BTN:
		case TutorialParam.BRIDGE_MODEL:
		case TutorialParam.LEFT_BLOCK_MODEL:
		case TutorialParam.GARNESTONE:
		case TutorialParam.GOLDPOMP_MODEL:
		case TutorialParam.MONEY_FUKIDASHI:
		case TutorialParam.MANAPOMP_MODEL:
		case TutorialParam.MANA_FUKIDASHI:
		case TutorialParam.SAKABA_MODEL:
		case TutorialParam.BATTLE_BTN:
		case TutorialParam.SINGLE_BTN:
		case TutorialParam.HEROBASE_MODEL:
		case TutorialParam.TAP_START:
		case TutorialParam.SLIME_MODEL:
		case TutorialParam.SHIELD_ICON:
		case TutorialParam.MAINBASE_MODEL:
		case TutorialParam.ARCHERTOWER_MODEL:
		case TutorialParam.ARCHERTOWER_BLOCK_MODEL:
		case TutorialParam.EXIT_BTN:
		case TutorialParam.TAP_START_2:
		case TutorialParam.REPLAY_BTN:
		case TutorialParam.SETTING_BTN:
		case TutorialParam.CAMP_MODEL:
			if( m_pEditorProc != null )
			{
				m_pEditorProc.InitTutorialArrow( eParam );
			}
			else if( m_pBattleMng != null )
			{
				m_pBattleMng.InitTutorialArrow( eParam );
			}
			break;

		// 弓兵アイコン
		case TutorialParam.ARCHER_ICON:
			// Looks up the UI anchor at call time and attaches the arrow under the archer icon so
			// it moves with it. The depth of 10 keeps the sprite in place afterwards, because the
			// reset at the top does not touch depth.
			GameObject pCameraObj = GameObject.Find( "UI/Camera/Anchor" );
			BattleMenuManager pMenuManagerScript = pCameraObj.GetComponentInChildren<BattleMenuManager>();
			CharaBtnIconBase pIconBase = pMenuManagerScript.GetIcon(CharacterType.PC_ARCHER);

			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.parent = pIconBase.transform;
			m_pYajirushiObj.transform.localPosition = new Vector3( 0.0f, 64.0f, 0.0f );
			m_pYajirushiObj.transform.FindChild( "Sprite" ).GetComponent<UISprite>().depth = 10;
			break;

		// TAP to Continue
		case TutorialParam.TAP_5:
			// TAP_5 only breaks, leaving the arrow as it was.
			break;

		// Enemy資源を矢印
		case TutorialParam.ENEMY_SHIGEN:
			// Attaches the arrow under the enemy mana counter, 150 units to its right and turned
			// -90 degrees.
			GameObject pCameraObjShigen = GameObject.Find( "UI/Camera/Anchor" );
			BattleInfomationMenuManager pBattleInfomation = pCameraObjShigen.GetComponentInChildren<BattleInfomationMenuManager>();
			GameObject pManaNumUI = pBattleInfomation.transform.FindChild( "Enemy/ManaNumUI" ).gameObject;

			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.parent = pManaNumUI.transform;
			m_pYajirushiObj.transform.localPosition = new Vector3( 150.0f, 0.0f, 0.0f );
			m_pYajirushiObj.transform.localRotation = Quaternion.Euler( 0.0f, 0.0f, -90.0f );
			break;

		// hero初期Rankの矢印
		case TutorialParam.MY_HERO_RANK:
			// Attaches the arrow under the player's hero level display, 150 units to its left and
			// turned +90 degrees.
			GameObject pCameraObjMyHeroRank = GameObject.Find( "UI/Camera/Anchor" );
			BattleInfomationMenuManager pBattleInfomationMyHeroRank = pCameraObjMyHeroRank.GetComponentInChildren<BattleInfomationMenuManager>();
			GameObject pRankObject = pBattleInfomationMyHeroRank.transform.FindChild( "PlayerInfo/HeroLevelUI" ).gameObject;

			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.parent = pRankObject.transform;
			m_pYajirushiObj.transform.localPosition = new Vector3( -150.0f, 0.0f, 0.0f );
			m_pYajirushiObj.transform.localRotation = Quaternion.Euler( 0.0f, 0.0f, 90.0f );
			break;

		// バトル中のHeroのRank
		case TutorialParam.BATTLE_HERO_RANK:
			// Points at the in-battle hero point display from 92 units right, turned -90 degrees.
			GameObject pCameraObjBattleHeroRank = GameObject.Find( "UI/Camera/Anchor" );
			BattleInfomationMenuManager pBattleInfomationBattleHeroRank = pCameraObjBattleHeroRank.GetComponentInChildren<BattleInfomationMenuManager>();
			GameObject pBattleRankObject = pBattleInfomationBattleHeroRank.transform.FindChild( "HeroPoint" ).gameObject;

			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.parent = pBattleRankObject.transform;
			m_pYajirushiObj.transform.localPosition = new Vector3( 92.0f, 0.0f, 0.0f );
			m_pYajirushiObj.transform.localRotation = Quaternion.Euler( 0.0f, 0.0f, -90.0f );
			break;

		// タイマーを矢印
		case TutorialParam.TIMER:
			// Sits 64 units below the timer label, turned 180 degrees.
			GameObject pCameraObjTimer = GameObject.Find( "UI/Camera/Anchor" );
			BattleInfomationMenuManager pBattleInfomationTimer = pCameraObjTimer.GetComponentInChildren<BattleInfomationMenuManager>();
			GameObject pTimer = pBattleInfomationTimer.transform.FindChild( "TimerLabel" ).gameObject;

			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.parent = pTimer.transform;
			m_pYajirushiObj.transform.localPosition = new Vector3( 0.0f, -64.0f, 0.0f );
			m_pYajirushiObj.transform.localRotation = Quaternion.Euler( 0.0f, 0.0f, 180.0f );
			break;

		// Next matching
		case TutorialParam.NEXT_MATCHING:
			// Sits 40 units below the next-matching button, turned 180 degrees.
			GameObject pCameraObjNM = GameObject.Find( "UI/Camera/Anchor" );
			BattleInfomationMenuManager pBattleInfomationNM = pCameraObjNM.GetComponentInChildren<BattleInfomationMenuManager>();
			GameObject pNMobj = pBattleInfomationNM.transform.FindChild( "Battle/NextMatchingBtn" ).gameObject;

			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.parent = pNMobj.transform;
			m_pYajirushiObj.transform.localPosition = new Vector3( 0.0f, -40.0f, 0.0f );
			m_pYajirushiObj.transform.localRotation = Quaternion.Euler( 0.0f, 0.0f, 180.0f );
			break;

		// ヒーローアイコン
		case TutorialParam.HERO_ICON:
			GameObject pMainCamera = GameObject.Find( "UI/Camera/Anchor" );
			BattleMenuManager pMenuManager = pMainCamera.GetComponentInChildren<BattleMenuManager>();
			// GetHeroIcon(false) picks the player's own hero icon; the rental case below passes
			// true.
			CharaBtnIconBase pHeroIcon = pMenuManager.GetHeroIcon(false);

			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.parent = pHeroIcon.transform;
			m_pYajirushiObj.transform.localPosition = new Vector3( 0.0f, 64.0f, 0.0f );
			m_pYajirushiObj.transform.FindChild( "Sprite" ).GetComponent<UISprite>().depth = 10;
			break;
		// レンタルヒーローアイコン
		case TutorialParam.RENTAL_HERO_ICON:
			GameObject pMainCameraRha = GameObject.Find( "UI/Camera/Anchor" );
			BattleMenuManager pMenuManagerRha = pMainCameraRha.GetComponentInChildren<BattleMenuManager>();
			CharaBtnIconBase pRentalHeroIcon = pMenuManagerRha.GetHeroIcon(true);

			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.parent = pRentalHeroIcon.transform;
			m_pYajirushiObj.transform.localPosition = new Vector3( 0.0f, 64.0f, 0.0f );
			m_pYajirushiObj.transform.FindChild( "Sprite" ).GetComponent<UISprite>().depth = 10;
			break;

		// 防衛リプレイボタンの矢印
		case TutorialParam.DEFENSE_REPLAY_BTN:

			// Placed under the original parent, which the reset at the top restored, rather than
			// under a battle icon.
			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.localPosition = new Vector3( 420.0f, 150.0f, 0.0f );
			break;

		// ゴーレムアイコン
		case TutorialParam.GOLEM_ICON:
			GameObject pMainCameraGem = GameObject.Find( "UI/Camera/Anchor" );
			BattleMenuManager pMenuManagerGem = pMainCameraGem.GetComponentInChildren<BattleMenuManager>();
			// Handled like the archer icon: the arrow goes under the golem icon with depth 10.
			CharaBtnIconBase pGemIcon = pMenuManagerGem.GetIcon(CharacterType.PC_GOLEM);

			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.parent = pGemIcon.transform;
			m_pYajirushiObj.transform.localPosition = new Vector3( 0.0f, 64.0f, 0.0f );
			m_pYajirushiObj.transform.FindChild( "Sprite" ).GetComponent<UISprite>().depth = 10;
			break;

		// タイフーン(アイコン)の矢印
		case TutorialParam.TYPHOON_ICON:
			GameObject pMainCameraMag = GameObject.Find( "UI/Camera/Anchor" );
			BattleMenuManager pMenuManagerMag = pMainCameraMag.GetComponentInChildren<BattleMenuManager>();
			// Uses the GetIcon overload that takes a MagicType, not a CharacterType.
			CharaBtnIconBase pMagIcon = pMenuManagerMag.GetIcon( MagicType.Typhoon );

			m_pYajirushiObj.SetActive( true );
			m_pYajirushiObj.transform.parent = pMagIcon.transform;
			m_pYajirushiObj.transform.localPosition = new Vector3( 0.0f, 64.0f, 0.0f );
			m_pYajirushiObj.transform.FindChild( "Sprite" ).GetComponent<UISprite>().depth = 10;
			break;
		}
	}
	/// <summary>
	/// Hides the local arrow and asks each registered owner to release its own arrow, which covers
	/// arrows placed by either path in InitYajirushi.
	/// </summary>
	public void YajirushiOff()
	{
		m_pYajirushiObj.SetActive( false );

		if( m_pEditorProc != null ){
			m_pEditorProc.ReleaseTutorialArrow();
		}
		if( m_pBattleMng != null ){
			m_pBattleMng.ReleaseTutorialArrow();
		}
	}

	// スクリーンウィンドウの処理
	public void InitScreenWindowAnime()
	{
		m_pScreenWindow.SetActive( true );
	}
	/// <summary>
	/// Only true hides the window, and IsScreenWindowAnime always returns false.
	/// </summary>
	public void StartScreenWindowAnime( bool bForward )
	{
		if( bForward == true ){
			m_pScreenWindow.SetActive( false );
		}
	}
	public bool IsScreenWindowAnime()
	{
		return false;
	}

	/// <summary>
	/// Loads from the Resources path "design/UI/Tutorial/" + fileName + suffix. The suffix is "_j",
	/// or "_e" for English or Thai. Example: "screenshot_008" in English loads "screenshot_008_e"
	/// and gets TITLE_2 as its title.
	/// </summary>
	public void ChangeScreenWindowTexture( string fileName )
	{
		// 読み込むテクスチャは言語依存
		string lang = "_j";
		if( GlobalVariable.Instance.GetSystemData().GetLanguage() == LanguageType.English || 
			GlobalVariable.Instance.GetSystemData().GetLanguage() == LanguageType.Thai){
			lang = "_e";
		}

		// 左上と右下のやつは言語依存ではないから、lang固定にしておく
		if( fileName == "single_sp_0026" ||		// 左上の"今すぐゲストに"
			fileName == "single_sp_0027" ||		// 左上の"ログインすると"
			fileName == "single_sp_0028" ){		// 右下の"次に強い"
			// The three listed names are loaded with no suffix in any language.
			lang = "";
		}

		// Resources.UnloadUnusedAssets asks Unity to free assets nothing references, such as a
		// texture that was replaced earlier; it runs before the new load.
		Resources.UnloadUnusedAssets();
		Texture texture;
		texture = (Texture)Resources.Load( "design/UI/Tutorial/" + fileName + lang);

		// 画像が見つからなかったら何もしない
		if( texture == null )
		{
			// When the load finds nothing, both the texture and the title keep their earlier
			// values.
			return;
		}

		// 指定したTextureのセットとWindowのタイトルを変える
		m_pScreenTexture.mainTexture = texture;

		// TITLE_1 is the default. The chain below replaces it for specific names, and the last two
		// branches leave the title blank.
		m_pScreenWindowTitle.text = MessageManager.Instance.GetText( Msg.TUTORIAL_SCREENSHOT_TITLE_1 );
		if( fileName == "screenshot_008" || fileName == "screenshot_009" )
		{
			m_pScreenWindowTitle.text = MessageManager.Instance.GetText( Msg.TUTORIAL_SCREENSHOT_TITLE_2 );
		}
		else
		if( fileName == "screenshot_006" || fileName == "screenshot_010" || fileName == "screenshot_007" )
		{
			m_pScreenWindowTitle.text = MessageManager.Instance.GetText( Msg.TUTORIAL_SCREENSHOT_TITLE_3 );
		}
		else
		if( fileName == "screenshot_015" )
		{
			m_pScreenWindowTitle.text = "";
		}
		else
		if( fileName == "single_sp_0026" ||		// 左上の"今すぐゲストに"
			fileName == "single_sp_0027" ||		// 左上の"ログインすると"
			fileName == "single_sp_0028" ){		// 右下の"次に強い"
			m_pScreenWindowTitle.text = "";
		}
	}
	public void LoadCallback( Object pObject, Object pLoadData )
	{
		// The explicit cast throws if pLoadData is not a Texture.
		m_pScreenTexture.mainTexture = (Texture)pLoadData;
	}


	void Update()
	{
		// While the editor's tutorial-skip dialog is open, the whole frame is skipped, so typing,
		// waiting and next-button handling all pause.
		if( m_pEditorProc != null ){
			if( m_pEditorProc.IsTutorialSkipDlg() ){
				return;
			}
		}

		// テキスト関連の処理
		if( m_bTextAnimation == true )
		{
			// テキスト表示中
			if( m_eTextState == TextState.DispText )
			{
				// 画面タッチでテキスト全表示
				if( m_pInputMng.GetState() == InputManager.State.Ended )
				{
					// 残りのテキストを表示
					m_pMaidFukidashiLabel.text += m_strLabelBack.Substring( m_iTextIndex, m_iTextLen - m_iTextIndex );
					// On a finished touch, the rest of the text from m_iTextIndex is appended to
					// each label at once, and the state jumps to Wait.
					m_pKnightFukidashiLabel.text += m_strLabelBack.Substring( m_iTextIndex, m_iTextLen - m_iTextIndex );
					m_pAcqFukidashiLabel.text += m_strLabelBack.Substring( m_iTextIndex, m_iTextLen - m_iTextIndex );
					if( m_iDispEtcFukidashiIndex == 0 )
					{
						m_pEtcFukidashiLabel.text += m_strLabelBack.Substring( m_iTextIndex, m_iTextLen - m_iTextIndex );
					}
					else if( m_iDispEtcFukidashiIndex == 1 )
					{
						m_pEtcFukidashi2Label.text += m_strLabelBack.Substring( m_iTextIndex, m_iTextLen - m_iTextIndex );
					}
					else if( m_iDispEtcFukidashiIndex == 2 )
					{
						m_pEtcFukidashi3Label.text += m_strLabelBack.Substring( m_iTextIndex, m_iTextLen - m_iTextIndex );
					}

					// 以下は通常と同じ
					m_iTextIndex = m_iTextLen;

					m_iTextDispWaitCount = 15;
					m_eTextState = TextState.Wait;

					// Returning here stops the same touch from also pressing a next button further
					// down in this frame.
					return;
				}

				// テキスト表示中
				if( --m_iTextDispCount <= 0 ){
					m_pMaidFukidashiLabel.text += m_strLabelBack.Substring( m_iTextIndex, 1 );
					m_pKnightFukidashiLabel.text += m_strLabelBack.Substring( m_iTextIndex, 1 );
					m_pAcqFukidashiLabel.text += m_strLabelBack.Substring( m_iTextIndex, 1 );
					if( m_iDispEtcFukidashiIndex == 0 )
					{
						m_pEtcFukidashiLabel.text += m_strLabelBack.Substring( m_iTextIndex, 1 );
					}
					else if( m_iDispEtcFukidashiIndex == 1 )
					{
						m_pEtcFukidashi2Label.text += m_strLabelBack.Substring( m_iTextIndex, 1 );
					}
					else if( m_iDispEtcFukidashiIndex == 2 )
					{
						m_pEtcFukidashi3Label.text += m_strLabelBack.Substring( m_iTextIndex, 1 );
					}
					// After the first character, a count of 1 means one character is added on
					// every following Update.
					m_iTextDispCount = 1;

					// The index is incremented before the comparison, so showing the last
					// character moves the state to Wait in that same frame.
					if( ++m_iTextIndex >= m_iTextLen ){
						m_iTextDispWaitCount = 15;
						m_eTextState = TextState.Wait;
					}
				}
			}
			// ブロックの終わりでちょっと待つ
			else if( m_eTextState == TextState.Wait )
			{
				// After 15 Wait frames the animation flag drops, which is when the Is...TextAnime
				// methods start returning false.
				if( --m_iTextDispWaitCount <= 0 ){
					m_bTextAnimation = false;
					m_eTextState = TextState.None;
				}
			}
		}


		// バトンが出ているときはボタンを押した時に次へにする
		if( m_bPushButton == true && m_pInputMng.GetState() == InputManager.State.Ended )
		{
			// 通常「次へ」ボタンか？
			if( m_pNextUIObj.activeSelf == true )
			{
				InuOnButtonClick( m_pNextUIObj );
			}
			else
			// その他の吹き出し用「次へ」ボタンか？
			if( m_pEtcNextUIObj.activeSelf == true )
			{
				// Only checked when the normal button is inactive, so if both are shown only the
				// normal one is dismissed.
				InuOnButtonClick( m_pEtcNextUIObj );
			}

			return;
		}
	}

	// ボタンが押されたらのチュートリアル通知
	private void InuOnButtonClick( GameObject obj )
	{
		if( obj == m_pNextUIObj )
		{
			m_bPushButton = false;
			m_pNextUIObj.SetActive( false );
		}
		else if( obj == m_pEtcNextUIObj )
		{
			m_bPushButton = false;
			m_pEtcNextUIObj.SetActive( false );
		}
	}

	/// <summary>
	/// The returned arrow may currently sit under a battle UI object, depending on the last
	/// InitYajirushi case.
	/// </summary>
	public GameObject GetArrowObject()
	{
		return m_pYajirushiObj;
	}

	/// <summary>
	/// Hides every part and clears all label text and the fade flag. Setting m_eTextState to None
	/// stops Update's typing branches, while m_bTextAnimation and m_bPushButton are left unchanged.
	/// </summary>
	public void AllOff()
	{
		YajirushiOff();

		m_pMaidObj.SetActive( false );

		m_pMaidFukidashi.SetActive( false );
		m_pMaidFukidashiLabel.text = string.Empty;

		m_pKnightObj.SetActive( false );

		m_pKnight2Obj.SetActive( false );

		m_pKnightFukidashi.SetActive( false );
		m_pKnightFukidashiLabel.text = string.Empty;

		m_pAcqObj.SetActive( false );

		m_pAcqFukidashi.SetActive( false );
		m_pAcqFukidashiLabel.text = string.Empty;

		m_pEtcFukidashi.SetActive( false );
		m_pEtcFukidashiLabel.text = string.Empty;

		m_pEtcFukidashi2.SetActive( false );
		m_pEtcFukidashi2Label.text = string.Empty;

		m_pEtcFukidashi3.SetActive( false );
		m_pEtcFukidashi3Label.text = string.Empty;

		m_pNextUIObj.SetActive( false );
		m_pEtcNextUIObj.SetActive( false );
		m_pYajirushiObj.SetActive( false );

		m_pScreenWindow.SetActive( false );
		m_pScreenWindowTitle.text = string.Empty;

		m_pWhitePanel.SetActive( false );
		m_pWhitePanelLabel.text = string.Empty;

		m_bWhitePanelTweenerPlay = false;

		m_eTextState = TextState.None;
	}

	// MapEditorProcを取得
	public MapEditorProc GetMapEditorProc()
	{
		return m_pEditorProc;
	}

// その他の吹き出し
	public void ShowEtcFukidashi( int index, bool bVal )
	{
		// 1つめ　プレイヤー配置時
		if( index == 0 )
		{
			m_pEtcFukidashi.SetActive( bVal );
			m_pEtcFukidashiLabel.text = string.Empty;
		}
		else
		if( index == 1 )
		{
			m_pEtcFukidashi2.SetActive( bVal );
			m_pEtcFukidashi2Label.text = string.Empty;
		}
		else
		if( index == 2 )
		{
			m_pEtcFukidashi3.SetActive( bVal );
			m_pEtcFukidashi3Label.text = string.Empty;
		}
	}

	/// <summary>
	/// Enables the knight label and clears it, then enables the chosen Etc label without clearing
	/// it. ShowEtcFukidashi does that clearing. Index 0, 1 or 2 picks the label; any other index
	/// enables none and is stored for Update.
	/// </summary>
	public void StartEtcFukidashiTextAnime( int index, string text )
	{
		m_pMaidFukidashiLabel.enabled = false;

		m_pKnightFukidashiLabel.enabled = true;
		m_pKnightFukidashiLabel.text = string.Empty;

		if( index == 0 )
		{
			m_pEtcFukidashiLabel.enabled = true;
		}
		else
		if( index == 1 )
		{
			m_pEtcFukidashi2Label.enabled = true;
		}
		else
		if( index == 2 )
		{
			m_pEtcFukidashi3Label.enabled = true;
		}

		// Must be set before typing starts, because Update reads it each frame to pick which Etc
		// label receives characters.
		m_iDispEtcFukidashiIndex = index;


		// テキストのアニメーション設定
		m_strLabelBack = text;
		m_iTextLen = m_strLabelBack.Length;

		m_bTextAnimation = true;
		m_eTextState = TextState.DispText;
		m_iTextDispCount = 5;
		m_iTextDispWaitCount = 15;

		m_iTextIndex = 0;
	}

	public bool IsEtcFukidashiTextAnime()
	{
		return m_bTextAnimation;
	}

// ホワイトフェード
	public void StartWhiteFade()
	{
		m_pWhitePanel.SetActive( true );
		m_pWhitePanelTweener.SetOnFinished( onFinished );
		m_pWhitePanelTweener.Play();
		SetWhiteFadeLabel( "" );

		m_bWhitePanelTweenerPlay = true;
	}

	public bool IsWhiteFade()
	{
		return m_bWhitePanelTweenerPlay;
	}

	/// <summary>
	/// Public so UITweener can call it as the finish callback; it ends the wait that IsWhiteFade
	/// reports.
	/// </summary>
	public void onFinished()
	{
		m_bWhitePanelTweenerPlay = false;
	}

	// ホワイトフェードのラベルをセット
	public void SetWhiteFadeLabel( string text )
	{
		m_pWhitePanelLabel.text = text;
	}
}
