/*
 * Builds the item buttons shown when the battle play type is Recovery and handles taps on them,
 * using the same CharaBtnIconBase icons as the battle menu. Only in Recovery does Awake turn the
 * scene's template item into the first button and clone it for each further recovery item that has
 * a hero or magic type; it then fills the capacity labels and selects the first button. Taps pass
 * through InuOnButtonClick to _SelectItem, which either moves the enlarged selection or, on a
 * repeat tap of a hero whose item capacity is used up, starts that hero's skill.
 */
using UnityEngine;
using System.Collections.Generic;

//=============================================================================
/**
 *	バトルメニュー管理
 */
//=============================================================================
public class BattleRecoveryItemManager : MonoBehaviour
{
	private InputManager m_pInputMng = null;	// 入力管理
	private CharacterManager m_pCharaMng = null;
	private MagicManager m_pMagicMng = null;
	private BattleManager m_pBattleMng = null;
	private GlobalVariable m_pGlobalValMng = null;
	private RecoveryItemManager m_pRecoveryItemMng = null;

	private int m_iButtonNum = 9;
	/// <summary>
	/// Number of buttons built in Awake; it bounds the click and label loops.
	/// </summary>
	private int m_iIconNum = 0;
	private bool m_bSelect = false;

	private UIScrollView m_pScrollBaseObj = null;		// スクロールのベースとなるオブジェクト
	private UIGrid m_pGridBaseObj = null;				// オブジェクト窓となるコンテナ
	private GameObject m_pButtonBaseObj = null;			// オブジェクト窓の中身

	/// <summary>
	/// Button components in creation order; entry i's GameObject is button i.
	/// </summary>
	private List<CharaBtnIconBase> m_pIconClassObjectList = null;
	private GameObject m_pSelectedObject = null;				// 選択対象オブジェクト
	private CharaBtnIconBase m_pSelectedCharaBtn = null;		// 今フォーカスしているキャラバトン


	/*
	 * 開始
	 */
	private void Awake()
	{
		m_pInputMng = InputManager.Instance;
		m_pCharaMng = CharacterManager.Instance;
		m_pMagicMng = MagicManager.Instance;
		m_pBattleMng = GameObject.Find( "BattleProcObj" ).GetComponent<BattleManager>();
		m_pGlobalValMng = GlobalVariable.Instance;

		// The list is created before the Recovery check, so Process and GetIcon work on an empty
		// list in other play types; m_pScrollBaseObj then stays null, which Disp checks for.
		m_pIconClassObjectList = new List<CharaBtnIconBase>();

		// リカバリー中でなければ処理しない
		if( m_pGlobalValMng.GetBattlePlayType() != BattlePlayType.Recovery ) return;


		m_pScrollBaseObj = transform.FindChild( "Container/ScrollOffset/ScrollPanel" ).GetComponent<UIScrollView>();

		m_pGridBaseObj = m_pScrollBaseObj.transform.FindChild( "Grid" ).GetComponent<UIGrid>();

		// The template item itself becomes button 0, so unlike in BattleMenuManager it is neither
		// hidden nor kept as a spare.
		m_pButtonBaseObj = m_pGridBaseObj.transform.FindChild( "item" ).gameObject;


		m_pRecoveryItemMng = m_pGlobalValMng.GetRecoveryItemManager();


		int i = 0;
		int idx = 0;

		// idx counts only the buttons built, so items with neither type are skipped without
		// leaving a gap in numbering.
		for( i=0; i<m_pRecoveryItemMng.GetRecoveryItemNum(); ++i )
		{
			RecoveryItemInfo pRecoveryItemInfo = m_pRecoveryItemMng.GetRecoveryItem( i );

			CharacterType eUseCharaType = pRecoveryItemInfo.GetHeroType();
			MagicType eUseMagicType = pRecoveryItemInfo.GetMagicType();

			// いずれにも属さない
			if( eUseCharaType == CharacterType.CHR_NONE &&
			    eUseMagicType == MagicType.None )
			{
				continue;
			}

			GameObject pObject;

			if( idx == 0 )
			{
				pObject = m_pButtonBaseObj;
			}
			else
			{
				pObject = UnityEngine.Object.Instantiate( m_pButtonBaseObj ) as GameObject;
			}

			pObject.name = idx.ToString( "d3" );
			pObject.transform.parent = m_pGridBaseObj.transform;
			pObject.transform.localPosition = new Vector3( 0.1f + ( idx * 0.1f ), 0.0f, 0.0f );
			pObject.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

			CharaBtnIconBase pCharaIcon = pObject.GetComponent<CharaBtnIconBase>();

			// Hero items hide the count label and magic items show it; both are initialized with
			// the item's level.
			if( eUseCharaType != CharacterType.CHR_NONE )
			{
				// キャラバトンのセットアップ
				pCharaIcon.Initialize( idx, eUseCharaType, pRecoveryItemInfo.GetLevel(), false );
				pCharaIcon.SetLabelActive( false );
			}
			else if( eUseMagicType != MagicType.None )
			{
				pCharaIcon.Initialize( idx, eUseMagicType, pRecoveryItemInfo.GetLevel() );
				pCharaIcon.SetLabelActive( true );
			}


			m_pCharaMng.AddCharaResource( eUseCharaType );

			m_pIconClassObjectList.Add( pCharaIcon );

			idx++;
		}



		// アイコン配置
		m_iIconNum = idx;

		// Flags the grid to lay out the new buttons, then refreshes every label and selects button
		// 0.
		m_pGridBaseObj.repositionNow = true;
		// カウントを設定
		UpdateCharaNum( -1 );
		// 一番最初のアイコンの操作用のフレームを表示
		_SelectItem( 0 );
	}

	/*
	 * 選択判定
	 */	
	public bool IsSelect()
	{
		return m_bSelect;
	}

	/*
	 * 今さわっているキャラグラを返す
	 */
	public CharaBtnIconBase GetTouchIcon()
	{
		return m_pSelectedCharaBtn;
	}

	/*
	 * アイコンを取得
	 */
	public CharaBtnIconBase GetIcon( int index )
	{
		if( index >= m_pIconClassObjectList.Count )
		{
			return null;
		}

		return m_pIconClassObjectList[index];
	}

	/*
	 * 処理
	 */
	public void Process()
	{
		for( int i=0; i<m_pIconClassObjectList.Count; ++i )
		{
			CharaBtnIconBase pCharaBtn = m_pIconClassObjectList[i];
			pCharaBtn.Process();
		}
	}

	/*
	 * 表示・非表示
	 */
	public void Disp( bool bValue )
	{
		if( m_pScrollBaseObj == null )
		{
			return;
		}

		m_pScrollBaseObj.gameObject.GetComponent<UIPanel>().enabled = bValue;
	}


	/***********************************************/
	/*                                             */
	/***********************************************/
	private void InuOnButtonClick( GameObject obj )
	{
		// No battle or tutorial checks run here: any tapped button among the first m_iIconNum is
		// selected and plays the enter sound.
		for( int i=0; i<m_iIconNum; i++ )
		{
			if( m_pIconClassObjectList[i].gameObject == obj )
			{
				_SelectItem( i );

				// 決定音
				SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER );
			}
		}
	}
	

	/// <summary>
	/// A repeat tap on a hero icon looks up its recovery item by the icon's user ID and type. If
	/// that item's capacity is 0 or less, it starts the hero skill unless the hero is dead, differs
	/// in type, or already has the skill flag. Any other tap moves the 1.2 scale to the new icon.
	/// No battle log entry is written here.
	/// </summary>
	private void _SelectItem( int index )
	{
		bool bFlag = false;

		CharaBtnIconBase pCharaBtn;
		if( m_pSelectedObject == m_pIconClassObjectList[index].gameObject )
		{
			pCharaBtn = m_pIconClassObjectList[index];
			// 同じアイコンがタッチされた
			// ヒーロー作動スキル
			if( m_pCharaMng.IsHeroType( pCharaBtn.GetCharacterType() ) )
			{
				RecoveryItemInfo pRecoveryItemInfo = m_pRecoveryItemMng.GetRecoveryItem( pCharaBtn.GetUserID(), pCharaBtn.GetCharacterType() );
				if( pRecoveryItemInfo.GetCapacityNum() <= 0 )
				{
					int heroCnt = m_pCharaMng.GetCharaCount( CharacterType.CHR_NONE );
					CharaBaseClass pBase = m_pCharaMng.GetChara( CharacterType.CHR_NONE, pCharaBtn.GetHeroIndex() );
					// 死んでる場合はスキル発動しない
					if( pBase.IsDead() ) return;
					
					if( pCharaBtn.GetCharacterType() != pBase.GetCharaType() ) return;

					if( pBase.GetHeroSkillFlag() ) return;

					pBase._HeroSetSkill();
				}	
			}
		}
		else
		{
			if( m_pSelectedObject )
			{
				m_pSelectedObject.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
			}

			pCharaBtn = m_pIconClassObjectList[index];


			if( pCharaBtn.GetCharacterType() != CharacterType.CHR_NONE )
			{
				bFlag = true;
			}
			else if( pCharaBtn.GetMagicType() != MagicType.None )
			{
				// マジック側
				bFlag = true;
			}

			if( bFlag == true )
			{
				m_pSelectedCharaBtn = pCharaBtn;
				m_pSelectedObject = m_pIconClassObjectList[index].gameObject;
				m_bSelect = true;

				pCharaBtn.transform.localScale = new Vector3( 1.2f, 1.2f, 1.0f );
			}
		}
	}


	/*
	 * 残アイコン数変更
	 */
	public void UpdateCharaNum( int index )
	{
		// Both branches read the recovery item at the button's own index, whatever its type; a
		// negative index refreshes all m_iIconNum buttons. A capacity of 0 or below calls
		// SetGray(false).
		CharaBtnIconBase pCharaBtn = null;
		RecoveryItemInfo pRecoveryItemInfo = null;
		string sText = string.Empty;
		int iCapa = 0;

		if( index >= 0 )
		{
			pCharaBtn = m_pIconClassObjectList[index];
			if( pCharaBtn.GetCharacterType() != CharacterType.CHR_NONE )
			{
				pRecoveryItemInfo = m_pRecoveryItemMng.GetRecoveryItem( index );
				if( pRecoveryItemInfo != null )
				{
					sText = pRecoveryItemInfo.GetCapacityNum().ToString();
					iCapa = pRecoveryItemInfo.GetCapacityNum();
				}
			}
			else
			{
				pRecoveryItemInfo = m_pRecoveryItemMng.GetRecoveryItem( index );
				if( pRecoveryItemInfo != null )
				{
					sText = pRecoveryItemInfo.GetCapacityNum().ToString();
					iCapa = pRecoveryItemInfo.GetCapacityNum();
				}
			}

			pCharaBtn.SetLabel( sText );

			if( iCapa <= 0 )
			{
				pCharaBtn.SetGray( false );
			}

		}
		else
		{
			// 全部出現させて扱うものとする
			for( int i=0; i<m_iIconNum; ++i )
			{
				sText = string.Empty;
				pCharaBtn = m_pIconClassObjectList[i];
				if( pCharaBtn.GetCharacterType() != CharacterType.CHR_NONE )
				{
					pRecoveryItemInfo = m_pRecoveryItemMng.GetRecoveryItem( i );
					if( pRecoveryItemInfo != null )
					{
						sText = pRecoveryItemInfo.GetCapacityNum().ToString();
						iCapa = pRecoveryItemInfo.GetCapacityNum();
					}
				}
				else
				{
					pRecoveryItemInfo = m_pRecoveryItemMng.GetRecoveryItem( i );
					if( pRecoveryItemInfo != null )
					{
						sText = pRecoveryItemInfo.GetCapacityNum().ToString();
						iCapa = pRecoveryItemInfo.GetCapacityNum();
					}
				}

				pCharaBtn.SetLabel( sText );

				if( iCapa <= 0 )
				{
					pCharaBtn.SetGray( false );
				}
			}
		}
	}

}
