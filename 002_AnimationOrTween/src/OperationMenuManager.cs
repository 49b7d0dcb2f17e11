using UnityEngine;

/// <summary>
/// 施設操作メニュー: the buttons shown for the facility being placed or picked up, its name, the
/// stairs button state and the tutorial arrow on the button a tutorial step points at. The owner
/// finds the buttons by name and handles their taps.
/// </summary>
public class OperationMenuManager : MonoBehaviour {
	private static readonly string[] BTN_NAME = {
		"CrystalBtn", "InfoBtn", "NoBtn", "OnBtn", "UpgradeBtn", "ManaCollectionBtn", "GoldCollectionBtn",
		"LaboBtn", "EmployBtn", "MagicBtn", "TurnBtn", "HeroBtn", "HeroUpBtn", "EraseBtn", "BoostBtn",
		"StairsBtn", "TrapBtn", "TrapAllBtn", "StorageBtn", "RemovalBtn", "AlchemyBtn",
	};

	private OperationMenuMode	m_eMode;
	private UILabel				m_pNameLabel;
	private GameObject			m_pYajirushiObj;	// チュートリアル矢印
	private bool				m_bStairsBtn;

	void Awake() {
		m_pNameLabel = transform.FindChild( "FacilityName/Label" ).GetComponent<UILabel>();
	}

	public void Initialize() {
		m_eMode			= OperationMenuMode.None;
		m_bStairsBtn	= false;
		_DispBtn();
	}

	/// <summary>新規作成: place, cancel, turn (and stairs when creating stairs).</summary>
	public void SetMenuMode( OperationMenuMode eMode ) {
		m_eMode = eMode;
		if( eMode == OperationMenuMode.CreateStairs ) {
			_DispBtn( "OnBtn", "NoBtn", "TurnBtn", "StairsBtn" );
		}
		else {
			_DispBtn( "OnBtn", "NoBtn", "TurnBtn" );
		}
	}

	/// <summary>
	/// A facility picked up: cancel and finish-now while it is still being built, else info,
	/// upgrade, turn, storage and the button of its own work (stairs for a block).
	/// </summary>
	public void SetMenuMode( FacilityBaseClass pFacility ) {
		m_eMode = OperationMenuMode.Default;
		if( !pFacility.IsCompleteData() ) {
			_DispBtn( "InfoBtn", "NoBtn", "CrystalBtn" );
			return;
		}
		string strWork = string.Empty;
		switch( pFacility.GetFacilityType() ) {
		case FacilityType.ManaPomp:		strWork = "ManaCollectionBtn";	break;
		case FacilityType.GoldPomp:		strWork = "GoldCollectionBtn";	break;
		case FacilityType.Training:		strWork = "LaboBtn";			break;
		case FacilityType.Inn:
		case FacilityType.GuardCamp:	strWork = "EmployBtn";			break;
		case FacilityType.MagicLabo:	strWork = "MagicBtn";			break;
		case FacilityType.HeroBase:		strWork = "HeroBtn";			break;
		case FacilityType.AlchemyLab:	strWork = "AlchemyBtn";			break;
		}
		if( MapManager.Instance.IsBlockType( pFacility.GetFacilityType() ) ) {
			strWork = "StairsBtn";
		}
		_DispBtn( "InfoBtn", "UpgradeBtn", "TurnBtn", "StorageBtn", strWork );
	}

	/// <summary>Puts the tutorial arrow on the button the tutorial step points at, if any.</summary>
	public void SetMenuMode( TutorialParam eParam, FacilityBaseClass pFacility ) {
		string strBtn = null;
		switch( eParam ) {
		case TutorialParam.CREATE_BTN:
		case TutorialParam.CREATE_RIGHT_BLOCK_BTN:
		case TutorialParam.CREATE_LEFT_BLOCK_BTN:
		case TutorialParam.CREATE_BLOCK_BTN:
		case TutorialParam.HEROBASE_CREATE_BTN:
		case TutorialParam.ARCHERTOWER_CREATE_BTN:	strBtn = "OnBtn";		break;
		case TutorialParam.STAIRS_BTN:				strBtn = "StairsBtn";	break;
		case TutorialParam.KOYOU_BTN:				strBtn = "EmployBtn";	break;
		case TutorialParam.HERO_BTN:				strBtn = "HeroBtn";		break;
		case TutorialParam.UPGRADE_BTN:				strBtn = "UpgradeBtn";	break;
		}
		if( strBtn == null ) {
			return;
		}
		ReleaseYajirushiObject();
		m_pYajirushiObj = ( GameObject )Instantiate( Resources.Load( "Prefab/UI/TutorialArrow2D" ) );
		m_pYajirushiObj.transform.parent = transform.FindChild( strBtn );
		m_pYajirushiObj.transform.localPosition = new Vector3( 0.0f, 124.0f, 0.0f );
		m_pYajirushiObj.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
	}

	public void ReleaseYajirushiObject() {
		if( m_pYajirushiObj != null ) {
			Destroy( m_pYajirushiObj );
		}
		m_pYajirushiObj = null;
	}

	public OperationMenuMode GetModeType() {
		return m_eMode;
	}

	/// <summary>施設名 (null clears it).</summary>
	public void SetFacilityName( FacilityBaseClass pFacility ) {
		m_pNameLabel.text = pFacility == null ? string.Empty : FacilityItemManager.Instance.GetItem( pFacility.GetFacilityType() ).GetName();
	}

	/// <summary>Whether the stairs button can be used now (a stairs fits where the block is).</summary>
	public void SetStairsBtn( bool bEnable ) {
		m_bStairsBtn = bEnable;
		transform.FindChild( "StairsBtn" ).GetComponent<UIButton>().isEnabled = bEnable;
	}

	public bool IsStairsBtn() {
		return m_bStairsBtn;
	}

	/// <summary>Shows the named buttons and hides the others.</summary>
	private void _DispBtn( params string[] strShow ) {
		foreach( string strName in BTN_NAME ) {
			transform.FindChild( strName ).gameObject.SetActive( System.Array.IndexOf( strShow, strName ) >= 0 );
		}
	}
}
