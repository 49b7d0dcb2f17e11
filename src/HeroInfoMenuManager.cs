using UnityEngine;

/// <summary>
/// 英雄情報メニュー: a hero's name and level, opened from the hero base (WAIT, REST, SET) or as plain
/// information (INFO). Close, Back and Shop set the flags the owner polls. The employ button (雇用ボタン),
/// shown for a waiting hero only, sets the hero into the army and closes the menu. The crystal button,
/// shown for a resting hero only, asks for the crystals of its rest left and, on OK, wakes it into the army.
/// </summary>
public class HeroInfoMenuManager : MonoBehaviour {
	private GameObject			m_pCloseBtn;
	private GameObject			m_pBackBtn;
	private GameObject			m_pShopBtn;
	private GameObject			m_pEmployBtn;
	private GameObject			m_pCrystalBtn;
	private DialogBoxManager	m_pDialog;		//!< 休息を終えるクリスタル確認
	private int					m_iCrystal;
	private HeroBaseClass		m_pHeroBase;
	private CharacterType		m_eCharaType;
	private HeroBaseMenuType	m_eMenuType;
	private int					m_iLevel;
	private bool				m_bClose;
	private bool				m_bBack;
	private bool				m_bShop;

	void Awake() {
		m_pCloseBtn	= transform.FindChild( "Window/CloseBtn" ).gameObject;
		m_pBackBtn	= transform.FindChild( "Window/BackBtn" ).gameObject;
		m_pShopBtn	= transform.FindChild( "Window/ShopBtn" ).gameObject;
		m_pEmployBtn	= transform.FindChild( "Window/EmployBtn" ).gameObject;
		m_pCrystalBtn	= transform.FindChild( "Window/CrystalBtn" ).gameObject;
	}

	/// <summary>A level below 0 means the hero's current level.</summary>
	public void Initialize( HeroBaseClass pHeroBase, CharacterType eCharaType, HeroBaseMenuType eMenuType, int iLevel = -1 ) {
		m_pHeroBase		= pHeroBase;
		m_eCharaType	= eCharaType;
		m_eMenuType		= eMenuType;
		m_iLevel		= iLevel < 0 ? CharacterManager.Instance.GetUnitLevel( eCharaType ) : iLevel;
		m_bClose		= false;
		m_bBack			= false;
		m_bShop			= false;
		gameObject.SetActive( true );

		transform.FindChild( "Window/Title" ).GetComponent<UILabel>().text = CharacterManager.Instance.GetCharaInfo( m_eCharaType ).GetName();
		transform.FindChild( "Info/Level" ).GetComponent<HeroInfoMenuItem>().SetLabelValue( m_iLevel );
		m_pEmployBtn.SetActive( m_eMenuType == HeroBaseMenuType.WAIT );
		m_pEmployBtn.transform.FindChild( "Label" ).GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.LAB_EMPLOY_OK_LABEL );
		m_pCrystalBtn.SetActive( m_eMenuType == HeroBaseMenuType.REST );
		m_pDialog		= null;
	}

	public HeroBaseMenuType GetMenuType() {
		return m_eMenuType;
	}

	public bool IsClose() {
		return m_bClose;
	}

	public bool IsBack() {
		return m_bBack;
	}

	public bool IsShop() {
		return m_bShop;
	}

	public void InuOnButtonClick( GameObject obj ) {
		if( obj == m_pCloseBtn ) {
			m_bClose = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
		}
		else if( obj == m_pBackBtn ) {
			m_bBack = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
		}
		else if( obj == m_pShopBtn ) {
			// The owner reads IsShop once the menu is closed.
			m_bShop		= true;
			m_bClose	= true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
		}
		else if( obj == m_pEmployBtn ) {
			// The hero is the player's from now on and takes the army's hero place (one hero at
			// a time), then the owner closes the menu as after Close.
			GlobalVariable.Instance.AddPossessHeroData( GlobalVariable.Instance.GetHeroData( m_eCharaType ) );
			_SetInArmy();
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
		}
		else if( obj == m_pCrystalBtn && m_pDialog == null ) {
			// The rest left is priced as a building's speed-up is: a crystal for every 5 minutes begun.
			CrystalManager pCrystal = new CrystalManager();
			pCrystal.Initalize();
			m_iCrystal = pCrystal.GetCrystalToCompTime( System.DateTime.FromBinary( long.Parse( GlobalVariable.Instance.GetPossessHeroData( m_eCharaType ).GetWaitTime() ) ) );
			GlobalVariable.Instance.ShowDialog( BtnType.SelectBtn, MessageManager.Instance.GetText( Msg.DLG_FACILITY_SHOTEN_TITLE ), MessageManager.Instance.GetText( Msg.DLG_FACILITY_SHOTEN_MSG, m_iCrystal.ToString() ), m_iCrystal, BtnItemType.Crystal );
			m_pDialog = GlobalVariable.Instance.GetDialogBoxManager();
			if( TutorialManager.Instance.GetNowParam() == TutorialParam.DORMANT_HERO_CRYSTAL_BTN ) {
				TutorialManager.Instance.YajirushiOff();
				TutorialManager.Instance.NextStep();
			}
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
		}
	}

	void Update() {
		if( m_pDialog == null || !m_pDialog.IsClose() ) {
			return;
		}
		// OK with the crystals held: the rest ends now and the hero takes the army's hero place again.
		if( m_pDialog.IsOk() && GlobalVariable.Instance.UseAssetCost( AssetCostKind.Crystal, m_iCrystal ) ) {
			GlobalVariable.Instance.GetPossessHeroData( m_eCharaType ).SetWaitTime( GlobalVariable.Instance.GetNowTime() );
			_SetInArmy();
		}
		GlobalVariable.Instance.CloseDialog();
		m_pDialog = null;
	}

	/// <summary>
	/// The hero takes the army's hero place (one hero at a time), is synced, and the owner closes
	/// the menu as after Close.
	/// </summary>
	void _SetInArmy() {
		if( !GlobalVariable.Instance.ChangeHeroData( m_eCharaType ) ) {
			GlobalVariable.Instance.AddEmployUnit( m_eCharaType, 1 );
		}
		FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
		FacilityAutoUpload.Instance.AddSyncUnitSaveData();
		FacilityAutoUpload.Instance.SendAllData();
		m_bClose = true;
	}

	public void OnCloseButtonClick() {
		InuOnButtonClick( m_pCloseBtn );
	}

	public void OnBackButtonClick() {
		InuOnButtonClick( m_pBackBtn );
	}

	public void OnShopButtonClick() {
		InuOnButtonClick( m_pShopBtn );
	}

	public void OnEmployButtonClick() {
		InuOnButtonClick( m_pEmployBtn );
	}

	public void OnCrystalButtonClick() {
		InuOnButtonClick( m_pCrystalBtn );
	}
}
