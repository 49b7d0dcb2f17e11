using UnityEngine;

/// <summary>
/// One present in the present list: its headline and amount. The get button selects it
/// (GetSelect) until the owner takes it and calls Reset. Present ID 2 is gold, 3 resource,
/// 4 crystal, any other mana.
/// </summary>
public class PresentItem : MonoBehaviour {
	private GameObject	m_pGetBtn;
	private string		m_strSEQ;
	private string		m_strID;
	private int			m_iNum;
	private int			m_iPayCrystalFlg;
	private bool		m_bSelect;

	void Awake() {
		m_pGetBtn = transform.FindChild( "GetBtn" ).gameObject;
	}

	public void Initialize( ServerPresentItem pItem ) {
		m_strSEQ			= pItem.presentseq;
		m_strID				= pItem.presentid;
		m_iNum				= int.Parse( pItem.presentnum );
		m_iPayCrystalFlg	= pItem.paycrystalflg;
		m_bSelect			= false;
		transform.FindChild( "Headline" ).GetComponent<UILabel>().text = pItem.headline;
		transform.FindChild( "Num" ).GetComponent<UILabel>().text = GlobalVariable.Instance.NumberSpacing( m_iNum, true );
	}

	public void Reset() {
		m_bSelect = false;
	}

	public bool GetSelect() {
		return m_bSelect;
	}

	public string GetPresentSEQ() {
		return m_strSEQ;
	}

	public string GetPresentID() {
		return m_strID;
	}

	public int GetPresentNum() {
		return m_iNum;
	}

	public int GetPaycrystalFlg() {
		return m_iPayCrystalFlg;
	}

	public AssetCostKind GetCostKind() {
		if( m_strID == "2" ) {
			return AssetCostKind.Gold;
		}
		if( m_strID == "3" ) {
			return AssetCostKind.Resource;
		}
		if( m_strID == "4" ) {
			return AssetCostKind.Crystal;
		}
		return AssetCostKind.Mana;
	}

	public void InuOnButtonClick( GameObject obj ) {
		if( obj == m_pGetBtn ) {
			m_bSelect = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
		}
	}

	public void OnGetButtonClick() {
		InuOnButtonClick( m_pGetBtn );
	}
}
