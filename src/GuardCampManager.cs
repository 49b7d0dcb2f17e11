/*
 * Lists the player's employed non-hero units, one row each, cloned from a hidden template row into
 * the same grid. The owner calls Initialize, then polls IsEnd and IsInfo every frame, reads
 * GetSelectCharaType while IsInfo is true, and calls SelectReset once it has handled that request.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 駐屯所メニュー: one label item per employed unit type with an info button. Close ends it; an
/// info button asks the owner to show that unit (IsInfo, GetSelectCharaType) until SelectReset.
/// </summary>
public class GuardCampManager : MonoBehaviour {
	private GameObject			m_pCloseBtn;
	private GameObject			m_pItemBase;
	/// <summary>
	/// Filled in step with m_eTypeList, so row i shows unit type i; the click handler depends on
	/// this pairing.
	/// </summary>
	private List<GameObject>	m_pItemList = new List<GameObject>();
	private List<CharacterType>	m_eTypeList = new List<CharacterType>();
	private FacilityBaseClass	m_pFacility;
	private CharacterType		m_eSelectType;
	private bool				m_bEnd;
	private bool				m_bInfo;

	void Awake() {
		m_pCloseBtn	= transform.FindChild( "Window/CloseBtn" ).gameObject;
		m_pItemBase	= transform.FindChild( "List/Grid/item" ).gameObject;
		m_pItemBase.SetActive( false );
	}

	public void Initialize( FacilityBaseClass pFacility ) {
		GlobalVariable pGlobal = GlobalVariable.Instance;
		m_pFacility	= pFacility;
		m_bEnd		= false;
		SelectReset();
		gameObject.SetActive( true );

		// Rows from an earlier call are destroyed first, so calling Initialize again rebuilds the
		// list instead of stacking rows.
		foreach( GameObject pObj in m_pItemList ) {
			Destroy( pObj );
		}
		m_pItemList.Clear();
		m_eTypeList.Clear();
		for( int i = 0; i < pGlobal.GetEmployUnitDataNum(); i++ ) {
			UnitInfo pUnit = pGlobal.GetEmployUnitData( i );
			// Skipped entries still use up an index, so row names can have gaps: units at 0 and 2
			// give item000 and item002.
			if( pUnit == null || CharacterManager.Instance.IsHeroType( pUnit.GetCharacterType() ) ) {
				continue;
			}
			GameObject pObj = ( GameObject )Instantiate( m_pItemBase );
			pObj.SetActive( true );
			pObj.name = "item" + i.ToString( "d3" );
			pObj.transform.parent = m_pItemBase.transform.parent;
			pObj.transform.FindChild( "Name" ).GetComponent<UILabel>().text = CharacterManager.Instance.GetCharaInfo( pUnit.GetCharacterType() ).GetName();
			pObj.transform.FindChild( "Num" ).GetComponent<UILabel>().text = pUnit.GetCapacityNum().ToString();
			m_pItemList.Add( pObj );
			m_eTypeList.Add( pUnit.GetCharacterType() );
		}
	}

	public void SelectReset() {
		m_bInfo			= false;
		m_eSelectType	= CharacterType.CHR_NONE;
	}

	public bool IsEnd() {
		return m_bEnd;
	}

	public bool IsInfo() {
		return m_bInfo;
	}

	public CharacterType GetSelectCharaType() {
		return m_eSelectType;
	}

	public void InuOnButtonClick( GameObject obj ) {
		if( obj == m_pCloseBtn ) {
			m_bEnd = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
			return;
		}
		for( int i = 0; i < m_pItemList.Count; i++ ) {
			// A click that matches neither the close button nor any row's InfoBtn does nothing.
			if( obj == m_pItemList[ i ].transform.FindChild( "InfoBtn" ).gameObject ) {
				m_eSelectType	= m_eTypeList[ i ];
				m_bInfo			= true;
				SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
				return;
			}
		}
	}

	public void OnCloseButtonClick() {
		InuOnButtonClick( m_pCloseBtn );
	}
}
