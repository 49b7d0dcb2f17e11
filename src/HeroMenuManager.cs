/*
 * Builds and runs the hero selection list. Initialize clears the old list and fills a grid with
 * one HeroMenuBtn per listed hero, reusing the template item for the first button and cloning it
 * for the rest, then adds tutorial arrows when the current tutorial step calls for them. Clicks
 * arrive through InuOnButtonClick, which either asks to close or records the selected button, and
 * callers poll IsClose, IsSelect and the selection getters. While m_bDialog is set, Update waits
 * for the dialog's OK, then adds the selected hero and charges its unlock cost.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroMenuManager : MonoBehaviour {
	GameObject m_pCloseBtn;

	MessageManager m_pMessageManager;

	TutorialManager	m_pTutorial;
	/// <summary>
	/// Template list item from the scene: hidden in Awake, reused as the first button and never
	/// destroyed by ReleaseButton.
	/// </summary>
	GameObject	m_pItemBase;
	GameObject	m_pButtonWindowObj;
	/// <summary>
	/// Buttons in creation order; index 0 is the template item.
	/// </summary>
	List<HeroMenuBtn>	m_pHeroMenuBtnList;

	/// <summary>
	/// Number of buttons actually created, which can be lower than the hero count because expired
	/// HERO_ACQUIRE_CHAN entries are skipped.
	/// </summary>
	int	m_iHeroMenuBtnNum;

	bool m_bSelect;
	bool m_bClose;

	/// <summary>
	/// Grid position captured in Awake and restored by Initialize so that a scrolled list starts
	/// back at its original place.
	/// </summary>
	Vector3		m_vButtonPos;

	/// <summary>
	/// Set only by an accepted click; the selection getters read it directly.
	/// </summary>
	HeroMenuBtn m_pSelectHero;

	// Dialog
	bool m_bDialog;
	DialogBoxManager m_pDialog;

	/// <summary>
	/// Arrows created by Initialize and destroyed by ReleaseButton.
	/// </summary>
	List< GameObject > m_pTutorialArrowList;

	HeroBaseClass m_pBaseClass;

	UIScrollView	m_pScrollView;

	void Awake (){
		m_pMessageManager = MessageManager.Instance;
		m_pTutorial = TutorialManager.Instance;

		m_pCloseBtn = transform.FindChild( "Window/CloseBtn" ).gameObject;

		m_pButtonWindowObj = transform.FindChild( "Button/Grid" ) . gameObject;

		m_pItemBase = transform.FindChild( "Button/Grid/item" ) . gameObject;
		m_pItemBase.SetActive( false );

		m_pScrollView = transform.FindChild( "Button" ).gameObject.GetComponent< UIScrollView >() as UIScrollView;

		m_vButtonPos = m_pButtonWindowObj.transform.position;

		m_pHeroMenuBtnList = new List< HeroMenuBtn >();
		m_pTutorialArrowList = new List< GameObject >();

		m_bDialog = false;
	}

	public void Initialize( HeroBaseClass pHeroBaseClass ) {
		// Only the first entry is used, as the window title.
		string[] Buttons = new string[]
		{
			m_pMessageManager.GetText( Msg.ADV_CALL_TITLE ),
			m_pMessageManager.GetText( Msg.ADV_RANK_UP_TITLE )
		};
		GlobalVariable	pGb = GlobalVariable.Instance;

		m_pButtonWindowObj.transform.position = m_vButtonPos;
		UIGrid pButtonGrid = ( UIGrid )m_pButtonWindowObj.GetComponent( "UIGrid" );

		m_pBaseClass = pHeroBaseClass;

        UILabel pLabel = transform.FindChild( "Window/Title" ).GetComponent< UILabel >() as UILabel;
        pLabel.text = Buttons[ 0 ];

		// Clears the previous build, using the button count left over from the last Initialize.
		ReleaseButton();

		int iMoveBtnNum = 0;
		m_iHeroMenuBtnNum = pGb.GetHeroDataNum();
		if( m_iHeroMenuBtnNum > 0 ) {
			for( int i = 0 ; i < m_iHeroMenuBtnNum ; i++ ) {
				HeroInfo pHero = pGb.GetHeroData( i );
				// An expired period hero gets no button at all.
				if( ( pHero.GetCharacterType() == CharacterType.HERO_ACQUIRE_CHAN ) &&
				    ( pHero.IsPeriod() == false ) ) {
					continue;
				}

				GameObject pButton;
				if( iMoveBtnNum == 0 ) {
					pButton = m_pItemBase;
				}
				else {
					pButton = ( GameObject )Object.Instantiate( m_pItemBase );
				}
				pButton.SetActive( true );
				// Names follow the creation index with three digits, for example item000 and then
				// item001.
				pButton.name = "item" + iMoveBtnNum.ToString( "d3" );
				pButton.transform.parent = pButtonGrid.transform;
				pButton.transform.localPosition = Vector3.zero;
				pButton.transform.localScale = Vector3.one;

				// 選択先を作成
				HeroMenuBtn pBtn = ( HeroMenuBtn )pButton.GetComponent( "HeroMenuBtn" );
				pBtn.Initialize( pHero.GetCharacterType(), pHeroBaseClass );
				m_pHeroMenuBtnList.Add( pBtn );

				pButton.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
				// Provisional x taken from the hero index; setting repositionNow below lets the
				// grid lay the buttons out.
				pButton.transform.localPosition = new Vector3( 0.1f + ( ( float )i * 0.1f ), 0.0f, 0.0f );
				iMoveBtnNum++;
			}
		}
		// From here on, the count matches the created buttons, which is what ReleaseButton and the
		// click loop rely on.
		m_iHeroMenuBtnNum = iMoveBtnNum;
		pButtonGrid.repositionNow = true;
		for( int i = 0 ; i < iMoveBtnNum ; i++ ) {
			Vector3 pos = m_pHeroMenuBtnList[ i ].gameObject.transform.localPosition;
			pos.z = 0.0f;
			m_pHeroMenuBtnList[ i ].gameObject.transform.localPosition = pos;
		}

		m_bClose = false;
		m_bSelect = false;

		// At the hero-item step of the ReEmploy tutorial, an arrow is placed on each of the first
		// three buttons, 200 units above the button and at depth 50.
		if( ( m_pTutorial.GetTutorialType() == Tutorial.ReEmploy ) && ( m_pTutorial.GetNowParam() == TutorialParam.HERO_ITEM_BTN ) ) {
			// 矢印を出す
			for( int i = 0 ; i < 3 ; i++ ) {
				GameObject	pObj = ( GameObject )Object.Instantiate( m_pTutorial.GetArrowObject() );
				pObj.name = "Arrow";
				pObj.SetActive( true );
				pObj.transform.parent = m_pHeroMenuBtnList[ i ].gameObject.transform;
				pObj.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
				pObj.transform.localPosition = new Vector3( 0.0f, 200.0f, 0.0f );

				UIWidget pWidget = ( UIWidget )pObj.transform.FindChild( "Sprite" ).GetComponent< UIWidget >();
				pWidget.depth = 50;

				m_pTutorialArrowList.Add( pObj );
			}
		}
		else if( ( m_pTutorial.GetTutorialType() == Tutorial.PreMulti ) && ( m_pTutorial.GetNowParam() == TutorialParam.DORMANT_HERO ) ) {
			// Only the first resting hero gets an arrow; the break stops the loop after it.
			for( int i = 0 ; i < m_pHeroMenuBtnList.Count ; i++ ) {
				if( m_pHeroMenuBtnList[ i ].GetHeroStatus() == HeroStatusType.REST ) {
					GameObject	pObj = ( GameObject )Object.Instantiate( m_pTutorial.GetArrowObject() );
					pObj.name = "Arrow";
					pObj.SetActive( true );
					pObj.transform.parent = m_pHeroMenuBtnList[ i ].gameObject.transform;
					pObj.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
					pObj.transform.localPosition = new Vector3( 0.0f, 200.0f, 0.0f );

					UIWidget pWidget = ( UIWidget )pObj.transform.FindChild( "Sprite" ).GetComponent< UIWidget >();
					pWidget.depth = 50;

					m_pTutorialArrowList.Add( pObj );
					break;
				}
			}
		}
	}

	/// <summary>
	/// The loop starts at 1 so that the template at index 0 survives and only clones are destroyed.
	/// Resetting the count afterwards means a second call destroys nothing.
	/// </summary>
	public void ReleaseButton() {
		for( int i = 0 ; i < m_pTutorialArrowList.Count ; i++ ) {
			Object.Destroy( m_pTutorialArrowList[ i ] );
		}
		m_pTutorialArrowList.Clear();

		for( int i = 1 ; i < m_iHeroMenuBtnNum ; i++ ) {
			Object.Destroy( m_pHeroMenuBtnList[ i ].gameObject );
		}
		m_pHeroMenuBtnList.Clear();
		m_iHeroMenuBtnNum = 0;
	}

	/// <summary>
	/// This getter and the ones below dereference m_pSelectHero, so call them only after IsSelect
	/// returns true.
	/// </summary>
	public CharacterType GetCharacterType() {
		return m_pSelectHero.GetCharacterType();
	}

	public HeroStatusType GetHeroStatus() {
		return m_pSelectHero.GetHeroStatus();
	}

	/// <summary>
	/// True for heroes that can be unlocked by paying, whether or not a rank condition is also
	/// offered.
	/// </summary>
	public bool IsSelectedHeroLockedByResource() {
		return( ( m_pSelectHero.GetHeroUnlockType() == HeroUnlockType.RESOURCE_ONLY ) || ( m_pSelectHero.GetHeroUnlockType() == HeroUnlockType.BOTH ) );
	}

	public HeroMenuBtn GetSelectedHeroButton() {
		return( m_pSelectHero );
	}

	public bool IsClose() {
		return m_bClose;
	}

	public bool IsSelect() {
		return m_bSelect;
	}

	// UIのボタンが押された時に呼ばれます
	public void InuOnButtonClick( GameObject obj ) {
        // Clicks are ignored while the confirmation dialog is open.
        if( m_bDialog ) {
            return;
        }

		//----------
		//閉じる
		//----------
		if( m_pCloseBtn == obj ) {
			// ヒーロー解放
			if( m_pTutorial.GetNowParam() == TutorialParam.HERO_ITEM_BTN ) {
				return;
			}

			// Closing is also blocked at the dormant-hero step; the check above blocks it at the
			// hero-item step for any tutorial type.
			if( ( m_pTutorial.GetTutorialType() == Tutorial.PreMulti ) && ( m_pTutorial.GetNowParam() == TutorialParam.DORMANT_HERO ) ) {
				return;
			}

			m_bClose = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
		}
		//------------
		// ヒーローリストから選択する
		//------------
		else {
			// Compares the clicked object's component against every created button; only a match
			// can change the selection.
			for( int i = 0 ; i < m_iHeroMenuBtnNum ; i++ ) {
				HeroMenuBtn pBtn = ( HeroMenuBtn )obj.GetComponent( "HeroMenuBtn" );

				if( m_pHeroMenuBtnList[ i ] == pBtn ) {
					if( ( m_pTutorial.GetTutorialType() == Tutorial.PreMulti ) && ( m_pTutorial.GetNowParam() == TutorialParam.DORMANT_HERO ) ) {
						// During the dormant-hero step, only a resting hero can be chosen.
						if( m_pHeroMenuBtnList[ i ].GetHeroStatus() != HeroStatusType.REST ) {
							return;
						}
					}

					UpgradeHeroData pUGHData = m_pBaseClass.GetUpgradeData();
					// When the upgrade data holds a hero at index 0, clicks on every other hero
					// are ignored.
					HeroInfo pUGHInfo = pUGHData.GetUpgradeHeroData( 0 );

					if( ( pUGHInfo != null ) && ( pUGHInfo.GetCharacterType() != pBtn.GetCharacterType() ) ) {
						return;
					}

					m_pSelectHero = pBtn;
					m_bSelect = true;

					if( ( m_pTutorial.GetTutorialType() == Tutorial.PreMulti ) && ( m_pTutorial.GetNowParam() == TutorialParam.DORMANT_HERO ) ) {
						// Choosing the resting hero hides the arrow and moves the tutorial to its
						// next step.
						m_pTutorial.YajirushiOff();
						m_pTutorial.NextStep();
					}

					SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
				}
			}
		}
	}

	/// <summary>
	/// Routes the close button through the same path, including its tutorial checks.
	/// </summary>
	public void OnCloseButtonClick() {
		InuOnButtonClick( m_pCloseBtn );
	}

	void Update() {
		if( m_bDialog ) {
			// On OK, the selected hero is added to the owned heroes, its unlock cost is charged,
			// and the save data is queued and sent. Until then Update returns early, so the back
			// key has no effect while the dialog is open.
			if( m_pDialog.IsOk() ) {
				// ヒーロー獲得
				GlobalVariable.Instance.AddPossessHeroData( GlobalVariable.Instance.GetHeroData( m_pSelectHero.GetCharacterType() ) );
				GlobalVariable.Instance.UseAssetCost( m_pSelectHero.GetUnlockCostType(), m_pSelectHero.GetUnlockCostAmount(), false );

				// DB更新
				FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
				FacilityAutoUpload.Instance.SendAllData();

				GlobalVariable.Instance.CloseDialog();
				m_bDialog = false;
			}

			return;
		}

		// The back key acts like the close button, with the same tutorial restrictions.
		if( GlobalVariable.Instance.IsPressBackKey() ) {
			InuOnButtonClick( m_pCloseBtn );
			return;
		}
	}
}
