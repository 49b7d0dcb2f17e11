/*
 * Drives one entry in the hero selection list. Awake caches the fixed child widgets, and
 * Initialize must then run before Update, because Update reads the character type, status and hero
 * object that Initialize stores. Initialize hides every optional widget and then picks one of four
 * states: resting, set, waiting or locked. For a locked hero it also picks an unlock layout from
 * the base rank and the cost kind. Update refreshes the rest countdown every frame and moves a
 * resting hero to set or waiting once the countdown's seconds go negative, while the getters hand
 * the chosen state and cost to the menu manager.
 */
using System;
using UnityEngine;

public class HeroMenuBtn : ButtonBaseClass {
	/// <summary>
	/// Vertical positions used when only one unlock condition is shown: the title line goes at 23,
	/// and the value line with its icon goes at -8.
	/// </summary>
	const float ONE_UNLOCK_LINE_1_Y = 23.0f;
	const float ONE_UNLOCK_LINE_2_Y = -8.0f;

	/// <summary>
	/// Vertical positions for the five stacked lines shown when both rank and resource unlock are
	/// offered, from the rank title at 69 down to the resource value at -53.
	/// </summary>
	const float TWO_UNLOCK_LINE_1_Y = 69.0f;
	const float TWO_UNLOCK_LINE_2_Y = 42.0f;
	const float TWO_UNLOCK_LINE_3_Y = 11.0f;
	const float TWO_UNLOCK_LINE_4_Y = -20.0f;
	const float TWO_UNLOCK_LINE_5_Y = -53.0f;

	CharacterType	m_eCharacterType;

	/// <summary>
	/// Set by Initialize to REST, SET, WAIT or LOCK, and moved from REST to SET or WAIT by Update;
	/// the manager reads it through GetHeroStatus.
	/// </summary>
	HeroStatusType	m_eStatusType;

	/// <summary>
	/// Assigned only in the locked branch of Initialize, where it starts as NONE and may become
	/// RANK_ONLY, RESOURCE_ONLY or BOTH.
	/// </summary>
	HeroUnlockType	m_eUnlockType;
	/// <summary>
	/// Reset to None on every Initialize and read from the level data only for a locked hero;
	/// together with m_iUnlockCostAmount it is the price the manager charges when an unlock is
	/// confirmed.
	/// </summary>
	AssetCostKind	m_eUnlockCostType;
	int	m_iUnlockCostAmount;

	GameObject	m_pWaitTimeUI;
	GameObject	m_pRankUI;
	GameObject	m_pHeroStatusUI;

	/// <summary>
	/// Initialize shows all three sprites and then hides two of them per state, which leaves
	/// Sprite00 for SET, Sprite01 for REST and WAIT, and Sprite02 for LOCK.
	/// </summary>
	GameObject	m_pSpritUI00;
	GameObject	m_pSpritUI01;
	GameObject	m_pSpritUI02;

	GameObject	m_pGrayObj;

	/// <summary>
	/// Remaining-period window, shown only for HERO_ACQUIRE_CHAN; Update keeps its label current.
	/// </summary>
	GameObject		m_pLastTimeWindow;
	UILabel		m_pLastTimeLabel;

	/// <summary>
	/// Sprite names for the unlock cost icon, chosen by the cost kind in Initialize.
	/// </summary>
	static string	ICON_GOLD = "icon_0003";
	static string	ICON_MANA = "icon_0004";
	static string	ICON_HEROQUIOSE = "icon_0025";
	static string	ICON_CRYSTAL = "icon_0005";


	HeroBaseClass	m_pHeroBaseClass;
	HeroInfo		m_pHeroInfo;

	/// <summary>
	/// Zero-based unit level: it picks the icon file, and the rank label shows it plus one.
	/// </summary>
	int m_iLevel;

	/// <summary>
	/// Looks up the fixed child objects once so that repeated Initialize calls reuse them, and
	/// clears the period label so it shows no text before Initialize runs.
	/// </summary>
	void Awake () {
		m_pWaitTimeUI = transform.FindChild( "WaitTimeUI" ).gameObject;
		m_pRankUI = transform.FindChild( "RankUI" ).gameObject;
		m_pHeroStatusUI = transform.FindChild( "HeroStatus" ).gameObject;

		m_pSpritUI00 = transform.FindChild( "Sprite00" ).gameObject;
		m_pSpritUI01 = transform.FindChild( "Sprite01" ).gameObject;
		m_pSpritUI02 = transform.FindChild( "Sprite02" ).gameObject;

		m_pGrayObj = transform.FindChild( "Gray" ).gameObject;

		m_pLastTimeWindow = transform.FindChild( "LastTimeWindow" ).gameObject;
		m_pLastTimeLabel = m_pLastTimeWindow.transform.FindChild( "Label" ).gameObject.GetComponent< UILabel >() as UILabel;
		m_pLastTimeLabel.text = string.Empty;
	}

	/// <summary>
	/// Rebuilds the button for one character on every call. It first hides all optional widgets so
	/// nothing from an earlier character remains, then fills in the title, icon and rank, and
	/// finally tests the status branches in order. Because of that order, a possessed hero that is
	/// resting shows as REST even if it is also the base's current hero.
	/// </summary>
	public void Initialize( CharacterType eCharaType, HeroBaseClass pHeroBaseClass ) {
		GlobalVariable	pGb = GlobalVariable.Instance;
		CharaInfo		pCharaInfo = CharacterManager.Instance.GetCharaInfo(eCharaType);
		HeroLevelDataInfo	pHeroLvInfo = CharacterManager.Instance.GetHeroLevelInfo( eCharaType );

		UILabel pLabel;

		// These unlock-condition widgets are hidden just below, and only the locked branch turns
		// any of them back on.
		UILabel	pRankTitle	= transform.FindChild( "text_requiredRank" ).GetComponent< UILabel >() as UILabel;
		UILabel	pRankValue	= transform.FindChild( "label_requiredRank" ).GetComponent< UILabel >() as UILabel;
		UILabel	pTextOr		= transform.FindChild( "text_or" ).GetComponent< UILabel >() as UILabel;

		UILabel		pResourceTitle		= transform.FindChild( "text_requiredResource" ).GetComponent< UILabel >() as UILabel;
		UILabel		pResourceValue		= transform.FindChild( "label_requiredResourceAmount" ).GetComponent< UILabel >() as UILabel;
		UISprite	pResourceSprite		= transform.FindChild( "sprite_requiredResourceIcon" ).GetComponent< UISprite >() as UISprite;

		m_pHeroBaseClass = pHeroBaseClass;

		m_pHeroStatusUI.SetActive(false);
		m_pWaitTimeUI.SetActive(false);

		m_pSpritUI00.SetActive(true);
		m_pSpritUI01.SetActive(true);
		m_pSpritUI02.SetActive(true);

		m_pGrayObj.SetActive( false );

		pRankTitle.gameObject.SetActive( false );
		pRankValue.gameObject.SetActive( false );
		pTextOr.gameObject.SetActive( false );
		pResourceTitle.gameObject.SetActive( false );
		pResourceValue.gameObject.SetActive( false );
		pResourceSprite.gameObject.SetActive( false );

		m_pLastTimeWindow.SetActive( false );
		m_pLastTimeLabel.text = string.Empty;

		m_pHeroInfo = GlobalVariable.Instance.GetHeroData( eCharaType );

		// Re-enabled on every call because the locked branch may have disabled it during an
		// earlier call.
		UIButtonMessage button = ( UIButtonMessage )GetComponent( "UIButtonMessage" );
		button.enabled = true;

		m_eCharacterType = eCharaType;
		m_iLevel = CharacterManager.Instance.GetUnitLevel( m_eCharacterType );

		// Cleared so that a button that is not locked reports no unlock cost.
		m_eUnlockCostType = AssetCostKind.None;

		pLabel = transform.FindChild("Title").GetComponent< UILabel >() as UILabel;
		pLabel.text = pCharaInfo.GetName();

		// The icon file depends on both the character and its level; if no asset matches,
		// Resources.Load returns null and the texture is left empty.
		string filelename = CharacterManager.Instance.CreateIconFileName( m_eCharacterType, m_iLevel );
		Texture2D tex = ( Texture2D )Resources.Load( "design/UI/CharaIcon/" + filelename );
		UITexture image = transform.FindChild("Icon").GetComponent< UITexture >() as UITexture;
		image.mainTexture = tex;

		( m_pRankUI.transform.FindChild( "Num" ).GetComponent< UILabel >() as UILabel ).text = (m_iLevel + 1).ToString();

		// Null when the player does not own this hero. REST and SET both require ownership, while
		// WAIT accepts either ownership or a rank that has been reached.
		HeroInfo pPossessHero = pGb.GetPossessHeroData( m_eCharacterType );
		// ヒーロー休息中
		if( CharacterManager.Instance.IsHeroWaitTime( m_eCharacterType ) && pPossessHero != null ) {
			m_eStatusType = HeroStatusType.REST;

			m_pSpritUI00.SetActive(false); // 有効ならば絵文字表示
			m_pSpritUI02.SetActive(false); // 有効ならば絵文字表示
			m_pWaitTimeUI.SetActive(true);

			// Remaining rest time, adjusted by the base's boost value; the label is drawn in red
			// while a boost is active and in white otherwise.
			TimeSpan dif = CharacterManager.Instance.GetWaitTimeDate( pPossessHero.GetCharacterType(), m_pHeroBaseClass.GetBoostValue() );
			pLabel = ( m_pWaitTimeUI.transform.FindChild("Num").GetComponent< UILabel >() as UILabel )  ;
			pLabel.text = GlobalVariable.Instance.GetTimeStr( dif, true, false, false, false, false );
			if( m_pHeroBaseClass.IsBoost() ) {
				pLabel.color = new Color( 255.0f, 0.0f, 0.0f );
			}
			else {
				pLabel.color = new Color( 255.0f, 255.0f, 255.0f );
			}
		}
		else if( ( m_pHeroBaseClass.GetHeroType() == m_eCharacterType ) && pPossessHero != null ) {
			// The hero is owned and is the one currently assigned to the base, because GetHeroType
			// matches this character.
			m_eStatusType = HeroStatusType.SET;

			m_pSpritUI01.SetActive(false); // 有効ならば絵文字表示
			m_pSpritUI02.SetActive(false); // 有効ならば絵文字表示
			m_pHeroStatusUI.SetActive(true);

			pLabel = m_pHeroStatusUI.GetComponent<UILabel>();
			pLabel.text = MessageManager.Instance.GetText(Msg.ADV_SET_NOW);
			// Blue text with a white effect offset by 2 sets the assigned hero apart from the
			// white-on-black waiting label.
			pLabel.color = new Color( 0.015686275f, 0.11764706f, 0.7411765f );
			pLabel.effectColor = new Color( 1.0f, 1.0f, 1.0f );
			pLabel.effectDistance = new Vector2(2.0f,2.0f);
		}
		else if( ( ( ( pHeroLvInfo.GetBaseRank() <= ( pHeroBaseClass.GetLevel() + 1 ) ) && ( pHeroLvInfo.GetBaseRank() >= 0 ) ) || pPossessHero != null ) ) {
			m_eStatusType = HeroStatusType.WAIT;

			m_pSpritUI00.SetActive(false); // 有効ならば絵文字表示
			m_pSpritUI02.SetActive(false); // 有効ならば絵文字表示
			m_pHeroStatusUI.SetActive(true);

			pLabel = m_pHeroStatusUI.GetComponent<UILabel>() as UILabel;
			pLabel.text = MessageManager.Instance.GetText(Msg.ADV_WAIT_NOW);
			pLabel.color = new Color( 1.0f, 1.0f, 1.0f );
			pLabel.effectColor = new Color( 0.0f, 0.0f, 0.0f );
			pLabel.effectDistance = new Vector2(1.0f,1.0f);
		}
		// 見習いヒーロー解放
		else {
			// Locked: the gray overlay and Sprite02 remain, and the unlock conditions are laid out
			// below.
			m_eStatusType = HeroStatusType.LOCK;

			m_pSpritUI00.SetActive(false); // 有効ならば絵文字表示
			m_pSpritUI01.SetActive(false); // 有効ならば絵文字表示
			m_pGrayObj.SetActive( true );

			int					iBaseRank = pHeroLvInfo.GetBaseRank();
			m_eUnlockCostType = pHeroLvInfo.GetUnlockCostType();
			int					iUnlockCost = pHeroLvInfo.GetUnlockCost();

			m_eUnlockType = HeroUnlockType.NONE;
			m_iUnlockCostAmount = 0;

			// コスト値が 0 であれば、ボタンは反応しない
			button = ( UIButtonMessage )GetComponent( "UIButtonMessage" );
			// Stays disabled unless a resource branch below turns it back on, so a rank-only lock
			// cannot be clicked.
			button.enabled = false;

			// A base rank of -1 combined with a cost kind selects RESOURCE_ONLY below.
			// Combinations that match none of the three branches, such as None with -1 or the Max
			// cost kind, leave the type as NONE, show no condition and keep the button disabled.
			if( ( m_eUnlockCostType == AssetCostKind.None ) && ( iBaseRank > -1 ) ) {
				m_eUnlockType = HeroUnlockType.RANK_ONLY;

				pRankTitle.gameObject.SetActive( true );
				pRankValue.gameObject.SetActive( true );
				pTextOr.gameObject.SetActive( false );
				pResourceTitle.gameObject.SetActive( false );
				pResourceValue.gameObject.SetActive( false );
				pResourceSprite.gameObject.SetActive( false );

				pRankTitle.cachedTransform.localPosition = new Vector3( pRankTitle.cachedTransform.localPosition.x, ONE_UNLOCK_LINE_1_Y, 0.0f );
				pRankValue.cachedTransform.localPosition = new Vector3( pRankValue.cachedTransform.localPosition.x, ONE_UNLOCK_LINE_2_Y, 0.0f );

				pRankTitle.text = MessageManager.Instance.GetText(Msg.FCT_HERO_BASE);
				pRankValue.text = MessageManager.Instance.GetText( Msg.ADV_RANK ) + " : " + pHeroLvInfo.GetBaseRank().ToString();
			}
			else if( ( m_eUnlockCostType != AssetCostKind.None ) && ( m_eUnlockCostType != AssetCostKind.Max ) && ( iBaseRank == -1 ) ) {
				m_eUnlockType = HeroUnlockType.RESOURCE_ONLY;

				pRankTitle.gameObject.SetActive( false );
				pRankValue.gameObject.SetActive( false );
				pTextOr.gameObject.SetActive( false );
				pResourceTitle.gameObject.SetActive( true );
				pResourceValue.gameObject.SetActive( true );
				pResourceSprite.gameObject.SetActive( true );

				// The icon shares the value's line so the amount and its currency appear side by
				// side.
				pResourceTitle.cachedTransform.localPosition = new Vector3( pResourceTitle.cachedTransform.localPosition.x, ONE_UNLOCK_LINE_1_Y, 0.0f );
				pResourceValue.cachedTransform.localPosition = new Vector3( pResourceValue.cachedTransform.localPosition.x, ONE_UNLOCK_LINE_2_Y, 0.0f );
				pResourceSprite.cachedTransform.localPosition = new Vector3( pResourceSprite.cachedTransform.localPosition.x, ONE_UNLOCK_LINE_2_Y, 0.0f );

				pResourceTitle.text = MessageManager.Instance.GetText( Msg.HERO_MENU_UNLOCK );
				pResourceValue.text = iUnlockCost.ToString();
				// Stored so the manager charges exactly the amount shown when the unlock is
				// confirmed.
				m_iUnlockCostAmount = iUnlockCost;

				switch( m_eUnlockCostType ) {
				case AssetCostKind.Gold:
					pResourceSprite.spriteName = ICON_GOLD;
					break;
				case AssetCostKind.Mana:
					pResourceSprite.spriteName = ICON_MANA;
					break;
				case AssetCostKind.Resource:
					pResourceSprite.spriteName = ICON_HEROQUIOSE;
					break;
				case AssetCostKind.Crystal:
					pResourceSprite.spriteName = ICON_CRYSTAL;
					break;
				// A cost kind with no matching icon leaves the sprite blank.
				default:
					pResourceSprite.spriteName = string.Empty;
					break;
				}

				button.enabled = true;
			}
			else if( ( m_eUnlockCostType != AssetCostKind.None ) && ( m_eUnlockCostType != AssetCostKind.Max ) && ( iBaseRank > -1 ) ) {
				m_eUnlockType = HeroUnlockType.BOTH;

				pRankTitle.gameObject.SetActive( true );
				pRankValue.gameObject.SetActive( true );
				pTextOr.gameObject.SetActive( true );
				pResourceTitle.gameObject.SetActive( true );
				pResourceValue.gameObject.SetActive( true );
				pResourceSprite.gameObject.SetActive( true );

				// Stacks five lines from top to bottom: rank title, rank value, the "or" text,
				// resource title, and the resource value with its icon.
				pRankTitle.cachedTransform.localPosition = new Vector3( pRankTitle.cachedTransform.localPosition.x, TWO_UNLOCK_LINE_1_Y, 0.0f );
				pRankValue.cachedTransform.localPosition = new Vector3( pRankValue.cachedTransform.localPosition.x, TWO_UNLOCK_LINE_2_Y, 0.0f );
				pTextOr.cachedTransform.localPosition = new Vector3( pTextOr.cachedTransform.localPosition.x, TWO_UNLOCK_LINE_3_Y, 0.0f );
				pResourceTitle.cachedTransform.localPosition = new Vector3( pResourceTitle.cachedTransform.localPosition.x, TWO_UNLOCK_LINE_4_Y, 0.0f );
				pResourceValue.cachedTransform.localPosition = new Vector3( pResourceValue.cachedTransform.localPosition.x, TWO_UNLOCK_LINE_5_Y, 0.0f );
				pResourceSprite.cachedTransform.localPosition = new Vector3( pResourceSprite.cachedTransform.localPosition.x, TWO_UNLOCK_LINE_5_Y, 0.0f );

				pRankTitle.text = MessageManager.Instance.GetText(Msg.FCT_HERO_BASE);
				pRankValue.text = MessageManager.Instance.GetText( Msg.ADV_RANK ) + " : " + pHeroLvInfo.GetBaseRank().ToString();
				pTextOr.text = MessageManager.Instance.GetText( Msg.HERO_MENU_OR );
				pResourceTitle.text = MessageManager.Instance.GetText( Msg.HERO_MENU_UNLOCK );
				pResourceValue.text = iUnlockCost.ToString();
				m_iUnlockCostAmount = iUnlockCost;

				switch( m_eUnlockCostType ) {
				case AssetCostKind.Gold:
					pResourceSprite.spriteName = ICON_GOLD;
					break;
				case AssetCostKind.Mana:
					pResourceSprite.spriteName = ICON_MANA;
					break;
				case AssetCostKind.Resource:
					pResourceSprite.spriteName = ICON_HEROQUIOSE;
					break;
				case AssetCostKind.Crystal:
					pResourceSprite.spriteName = ICON_CRYSTAL;
					break;
				default:
					pResourceSprite.spriteName = string.Empty;
					break;
				}

				button.enabled = true;
			}
		}

		// Only this character shows a remaining period; Update keeps the text current afterwards.
		if( m_eCharacterType == CharacterType.HERO_ACQUIRE_CHAN ) {
			m_pLastTimeWindow.SetActive( true );
			m_pLastTimeLabel.text = m_pHeroInfo.GetRestPeriodTime();
		}
	}

	public CharacterType GetCharacterType() {
		return m_eCharacterType;
	}

	public HeroStatusType GetHeroStatus() {
		return m_eStatusType;
	}

	public HeroUnlockType GetHeroUnlockType() {
		return( m_eUnlockType );
	}

	public AssetCostKind GetUnlockCostType() {
		return m_eUnlockCostType;
	}

	public int GetUnlockCostAmount() {
		return m_iUnlockCostAmount;
	}

	public void Release() {
	}
	void Start () {
	}
	/// <summary>
	/// Runs every frame and re-checks ownership, so the countdown updates only while the hero is
	/// owned and still marked REST.
	/// </summary>
	void Update () {
		HeroInfo pPossessHero = GlobalVariable.Instance.GetPossessHeroData( m_eCharacterType );
		// ヒーローが既に休み中か？
		if( ( pPossessHero != null ) && ( m_eStatusType == HeroStatusType.REST ) ) {
			m_pWaitTimeUI.SetActive(true);
			TimeSpan dif = CharacterManager.Instance.GetWaitTimeDate( pPossessHero.GetCharacterType(), m_pHeroBaseClass.GetBoostValue() );
			UILabel	pLabel;
			pLabel = ( m_pWaitTimeUI.transform.FindChild("Num").GetComponent< UILabel >() as UILabel )  ;
			pLabel.text = GlobalVariable.Instance.GetTimeStr( dif, true, false, false, false, false );
			if( m_pHeroBaseClass.IsBoost() ) {
				pLabel.color = new Color( 255.0f, 0.0f, 0.0f );
			}
			else {
				pLabel.color = new Color( 255.0f, 255.0f, 255.0f );
			}
			// When the remaining time's seconds component is negative, the rest is treated as
			// over. All status sprites are hidden, and the button switches to SET with Sprite00 if
			// this hero is the base's current one, or to WAIT with Sprite01 otherwise. After the
			// switch the REST check above fails, so this block runs once.
			if( dif.Seconds < 0 ) {
				m_pSpritUI00.SetActive(false); // 有効ならば絵文字表示
				m_pSpritUI01.SetActive(false); // 有効ならば絵文字表示
				m_pSpritUI02.SetActive(false); // 有効ならば絵文字表示
				m_pRankUI.SetActive(true);
				m_pWaitTimeUI.SetActive(false);
				m_pHeroStatusUI.SetActive(true);

				if( m_pHeroBaseClass.GetHeroType() == m_eCharacterType ) {
					m_pSpritUI00.SetActive(true); // 有効ならば絵文字表示
					m_pHeroStatusUI.GetComponent< UILabel >().text = MessageManager.Instance.GetText( Msg.ADV_SET_NOW );
					m_eStatusType = HeroStatusType.SET;
				}
				else {
					m_pSpritUI01.SetActive(true); // 有効ならば絵文字表示
					m_pHeroStatusUI.GetComponent< UILabel >().text = MessageManager.Instance.GetText( Msg.ADV_WAIT_NOW );
					m_eStatusType = HeroStatusType.WAIT;
				}
			}
		}

		// Refreshed every frame whatever the status is.
		if( m_eCharacterType == CharacterType.HERO_ACQUIRE_CHAN ) {
			m_pLastTimeLabel.text = m_pHeroInfo.GetRestPeriodTime();
		}
	}
}
