using UnityEngine;

/// <summary>
/// 発展研究所 (強化情報) メニュー: the name and level of a unit or a magic, opened from the labo list
/// (with its training facility) or as information. Close ends it, Back returns to the opener, Shop
/// ends it and asks for the shop. Opened with an idle training facility, Research starts raising a
/// unit's level for the next level's labo cost and time.
/// </summary>
public class LaboAdvanceMenuManager : MonoBehaviour {
	private GameObject		m_pCloseBtn;
	private GameObject		m_pBackBtn;
	private GameObject		m_pShopBtn;
	private GameObject		m_pResearchBtn;
	private TrainingClass	m_pTrainingClass;		// 研究する訓練所 (情報表示ならnull)
	private CharacterType	m_eCharaType;
	private MagicType		m_eMagicType;
	private int				m_iLevel;
	private bool			m_bEnd;
	private bool			m_bBack;
	private bool			m_bShop;

	void Awake() {
		m_pCloseBtn	= transform.FindChild( "Window/CloseBtn" ).gameObject;
		m_pBackBtn	= transform.FindChild( "Window/BackBtn" ).gameObject;
		m_pShopBtn	= transform.FindChild( "Window/ShopBtn" ).gameObject;
		m_pResearchBtn	= transform.FindChild( "Research/ResearchBtn" ).gameObject;
	}

	public void Initialize( LB_IconItem pItem, TrainingClass pTrainingClass ) {
		Initialize( pItem.GetCharacterType(), pItem.GetMagicType(), pItem.GetLevel() );
		m_pTrainingClass = pTrainingClass;
		if( m_eMagicType != MagicType.None || pTrainingClass.GetCharacterType() != CharacterType.CHR_NONE ) {
			return;
		}
		// Past the last level the table gives an empty row, of no cost kind.
		CharaLevelItem pNext = CharacterManager.Instance.GetCharaInfo( m_eCharaType ).GetLevelItem( m_iLevel + 1 );
		if( pNext.GetLaboCostKind() == AssetCostKind.None ) {
			return;
		}
		m_pResearchBtn.transform.parent.gameObject.SetActive( true );
		m_pResearchBtn.transform.FindChild( "Cost" ).GetComponent<UILabel>().text = pNext.GetLaboCostNum().ToString();
		m_pResearchBtn.transform.FindChild( "Time" ).GetComponent<UILabel>().text = GlobalVariable.Instance.GetTimeStr( pNext.GetLaboCreateTime(), GlobalVariable.Instance.IsDispTimeSecond( pNext.GetLaboCreateTime() ) );
	}

	public void Initialize( CharacterType eCharaType, MagicType eMagicType, int iLevel ) {
		m_pTrainingClass	= null;
		m_eCharaType		= eCharaType;
		m_eMagicType		= eMagicType;
		m_iLevel			= iLevel;
		m_bEnd				= false;
		m_bBack				= false;
		m_bShop				= false;
		gameObject.SetActive( true );
		m_pResearchBtn.transform.parent.gameObject.SetActive( false );
		transform.FindChild( "Research/Message" ).GetComponent<UILabel>().text = string.Empty;

		LaboInfomationItem pItem = transform.FindChild( "Info/Level" ).GetComponent<LaboInfomationItem>();
		if( m_eMagicType != MagicType.None ) {
			pItem.SetTitle( MagicManager.Instance.GetMagicTypeInfo( m_eMagicType ).GetMagicName() );
		}
		else {
			pItem.SetTitle( CharacterManager.Instance.GetCharaInfo( m_eCharaType ).GetName() );
		}
		pItem.SetLabel( m_iLevel.ToString() );
	}

	/// <summary>
	/// Called by the owner before it hides or destroys the menu. The flags stay: the owner reads
	/// IsShop after Release; Initialize clears them.
	/// </summary>
	public void Release() {
		m_pTrainingClass = null;
	}

	public bool IsEnd() {
		return m_bEnd;
	}

	public bool IsBack() {
		return m_bBack;
	}

	public bool IsShop() {
		return m_bShop;
	}

	public void InuOnButtonClick( GameObject obj ) {
		if( obj == m_pCloseBtn ) {
			m_bEnd = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
		}
		else if( obj == m_pBackBtn ) {
			m_bBack = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
		}
		else if( obj == m_pResearchBtn ) {
			_Research();
		}
		else if( obj == m_pShopBtn ) {
			m_bShop	= true;
			m_bEnd	= true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
		}
	}

	/// <summary>Takes the next level's labo cost and starts the research, which ends the menu; short
	/// of the cost, only the message is shown.</summary>
	private void _Research() {
		CharaLevelItem pNext = CharacterManager.Instance.GetCharaInfo( m_eCharaType ).GetLevelItem( m_iLevel + 1 );
		if( !GlobalVariable.Instance.UseAssetCost( pNext.GetLaboCostKind(), pNext.GetLaboCostNum() ) ) {
			transform.FindChild( "Research/Message" ).GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.DLG_RESOURECE_NOT_ENOUGH );
			return;
		}
		m_pTrainingClass.StartResearch( m_eCharaType, MagicType.None, GlobalVariable.Instance.GetNowTime().Add( pNext.GetLaboCreateTime() ) );
		FacilityAutoUpload.Instance.AddSyncData( SYNC_DATA_TYPE.UPDATE, m_pTrainingClass.GetBlockPos(), m_pTrainingClass );
		FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
		FacilityAutoUpload.Instance.SendAllData();
		m_bEnd = true;
		SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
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
}
