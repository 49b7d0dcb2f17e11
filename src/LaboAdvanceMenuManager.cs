using UnityEngine;
using System;

/// <summary>
/// 発展研究所 (強化情報) メニュー: the name and level of a unit or a magic, opened from the labo list
/// (with its training facility) or as information. Close ends it, Back returns to the opener, Shop
/// ends it and asks for the shop. Opened with an idle training facility, Research starts raising a
/// unit's or a magic's level for the next level's labo cost and time.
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
		if( pTrainingClass.GetCharacterType() != CharacterType.CHR_NONE ) {
			return;
		}
		// Past the last level the table gives an empty row, of no cost kind.
		AssetCostKind eKind;
		int iCost;
		TimeSpan tTime;
		_GetNextLevel( out eKind, out iCost, out tTime );
		if( eKind == AssetCostKind.None ) {
			return;
		}
		m_pResearchBtn.transform.parent.gameObject.SetActive( true );
		m_pResearchBtn.transform.FindChild( "Cost" ).GetComponent<UILabel>().text = iCost.ToString();
		m_pResearchBtn.transform.FindChild( "Time" ).GetComponent<UILabel>().text = GlobalVariable.Instance.GetTimeStr( tTime, GlobalVariable.Instance.IsDispTimeSecond( tTime ) );
	}

	/// <summary>The labo cost and time of the next level, a magic's or a unit's.</summary>
	private void _GetNextLevel( out AssetCostKind eKind, out int iCost, out TimeSpan tTime ) {
		if( m_eMagicType != MagicType.None ) {
			MagicTypeLevelInfo pMagic = MagicManager.Instance.GetMagicTypeInfo( m_eMagicType ).GetMagicTypeLevelInfo( m_iLevel + 1 );
			eKind	= pMagic.GetLaboCostKind();
			iCost	= pMagic.GetLaboCostNum();
			tTime	= pMagic.GetLaboCreateTime();
			return;
		}
		CharaLevelItem pNext = CharacterManager.Instance.GetCharaInfo( m_eCharaType ).GetLevelItem( m_iLevel + 1 );
		eKind	= pNext.GetLaboCostKind();
		iCost	= pNext.GetLaboCostNum();
		tTime	= pNext.GetLaboCreateTime();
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
		AssetCostKind eKind;
		int iCost;
		TimeSpan tTime;
		_GetNextLevel( out eKind, out iCost, out tTime );
		if( !GlobalVariable.Instance.UseAssetCost( eKind, iCost ) ) {
			transform.FindChild( "Research/Message" ).GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.DLG_RESOURECE_NOT_ENOUGH );
			return;
		}
		m_pTrainingClass.StartResearch( m_eMagicType != MagicType.None ? CharacterType.MAGIC : m_eCharaType, m_eMagicType, GlobalVariable.Instance.GetNowTime().Add( tTime ) );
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
