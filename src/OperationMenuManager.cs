using UnityEngine;
using System.Collections.Generic;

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
	/// A facility picked up: cancel and finish-now while it is still being built, else the buttons
	/// of the mode the facility gives: info, upgrade, turn and storage with the buttons of its own
	/// work (stairs for a block), or cancel and finish-now while its research or alchemy runs.
	/// </summary>
	public void SetMenuMode( FacilityBaseClass pFacility ) {
		m_eMode = pFacility.GetOperationMenuMode();
		if( !pFacility.IsCompleteData() || m_eMode == OperationMenuMode.LaboCansel ) {
			_DispBtn( "InfoBtn", "NoBtn", "CrystalBtn" );
			return;
		}
		List<string> pShow = new List<string>( new string[] { "InfoBtn", "UpgradeBtn", "TurnBtn", "StorageBtn" } );
		switch( m_eMode ) {
		case OperationMenuMode.ManaCollection:		pShow.Add( "ManaCollectionBtn" );	break;
		case OperationMenuMode.BoostMana:			pShow.Add( "ManaCollectionBtn" );	pShow.Add( "BoostBtn" );	break;
		case OperationMenuMode.GoldCollection:		pShow.Add( "GoldCollectionBtn" );	break;
		case OperationMenuMode.BoostGold:			pShow.Add( "GoldCollectionBtn" );	pShow.Add( "BoostBtn" );	break;
		case OperationMenuMode.Labo:				pShow.Add( "LaboBtn" );				break;
		case OperationMenuMode.Employ:				pShow.Add( "EmployBtn" );			break;
		case OperationMenuMode.BoostInn:			pShow.Add( "EmployBtn" );			pShow.Add( "BoostBtn" );	break;
		case OperationMenuMode.Magic:				pShow.Add( "MagicBtn" );			break;
		case OperationMenuMode.Hero:				pShow.Add( "HeroBtn" );				pShow.Add( "HeroUpBtn" );	break;
		case OperationMenuMode.BoostHero:			pShow.Add( "HeroBtn" );				pShow.Add( "HeroUpBtn" );	pShow.Add( "BoostBtn" );	break;
		case OperationMenuMode.AlchemyBtn:			pShow.Add( "AlchemyBtn" );			break;
		case OperationMenuMode.RecyclingTrap:		pShow.Add( "TrapBtn" );				break;
		case OperationMenuMode.RecyclingTrapAll:
		case OperationMenuMode.RecyclingTrapSelectBtn:	pShow.Add( "TrapBtn" );			pShow.Add( "TrapAllBtn" );	break;
		case OperationMenuMode.Erase:				pShow.Add( "EraseBtn" );			break;
		case OperationMenuMode.CanselAlchemyBtn:	_DispBtn( "InfoBtn", "NoBtn" );				return;
		case OperationMenuMode.RemovalBtn:			_DispBtn( "InfoBtn", "RemovalBtn" );		return;
		case OperationMenuMode.InfoOnly:			_DispBtn( "InfoBtn" );						return;
		}
		if( MapManager.Instance.IsBlockType( pFacility.GetFacilityType() ) ) {
			pShow.Add( "StairsBtn" );
		}
		_DispBtn( pShow.ToArray() );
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
