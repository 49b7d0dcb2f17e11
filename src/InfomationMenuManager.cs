/*
 * Draws the editor's status bar from GlobalVariable. Awake caches the child plates and labels, and
 * every Reflesh reads all values again and writes them out, so a change made elsewhere shows only
 * after the owner calls Reflesh. Initialize hides the stamina part; ShowStaminaUI shows it.
 */
using UnityEngine;

/// <summary>
/// エディタ画面の情報表示: the player's name and level plate, gold, mana, resource and crystal held,
/// and (during a special event) the stamina. Reflesh redraws them from GlobalVariable.
/// </summary>
public class InfomationMenuManager : MonoBehaviour {
	private MapEditorProc	m_pMapEditor;
	private PlateMenuBase	m_pNamePlateUI;
	private PlateMenuBase	m_pGoldUI;
	private PlateMenuBase	m_pManaNumUI;
	private PlateMenuBase	m_pResourceNumUI;
	private UILabel			m_pCrystalLabel;
	private GameObject		m_pStaminaObj;
	private UILabel			m_pStaminaLabel;

	void Awake() {
		m_pNamePlateUI		= transform.FindChild( "NamePlateUI" ).GetComponent<PlateMenuBase>();
		m_pGoldUI			= transform.FindChild( "GoldUI" ).GetComponent<PlateMenuBase>();
		m_pManaNumUI		= transform.FindChild( "ManaNumUI" ).GetComponent<PlateMenuBase>();
		m_pResourceNumUI	= transform.FindChild( "ResourceNumUI" ).GetComponent<PlateMenuBase>();
		m_pCrystalLabel		= transform.FindChild( "CrystalNumUI/Label" ).GetComponent<UILabel>();
		m_pStaminaObj		= transform.FindChild( "StaminaUI" ).gameObject;
		m_pStaminaLabel		= m_pStaminaObj.transform.FindChild( "Label" ).GetComponent<UILabel>();
	}

	public void SetMapEditor( MapEditorProc pMapEditor ) {
		m_pMapEditor = pMapEditor;
	}

	public void Initialize() {
		m_pStaminaObj.SetActive( false );
		Reflesh();
	}

	public void Reflesh() {
		GlobalVariable pGlobal = GlobalVariable.Instance;
		m_pNamePlateUI.UpdatePlateText( pGlobal.GetUserName() );
		// The level is kept zero-based and shown from 1.
		m_pNamePlateUI.UpdateSliderText( ( pGlobal.GetLevelValue().GetValue() + 1 ).ToString() );
		m_pGoldUI.InitNumber( pGlobal.GetGoldValue() );
		m_pManaNumUI.InitNumber( pGlobal.GetManaValue() );
		m_pResourceNumUI.InitNumber( pGlobal.GetResourceInfoValue() );
		// Crystals go to a plain label through NumberSpacing, while gold, mana and resource are
		// handed whole to their plates through InitNumber.
		m_pCrystalLabel.text = pGlobal.NumberSpacing( pGlobal.GetCrystalValue(), true );
		// The stamina text is written even while its object is hidden, so it is already current
		// when ShowStaminaUI turns it on.
		m_pStaminaLabel.text = pGlobal.GetPlayerInfo().GetStaminaNum().ToString();
	}

	/// <summary>特殊イベント中のスタミナ表示.</summary>
	public void ShowStaminaUI() {
		m_pStaminaObj.SetActive( true );
		Reflesh();
	}
}
