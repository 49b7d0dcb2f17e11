/*
 * Builds and drives the battle's scrollable row of unit and magic buttons. Awake caches the
 * singleton managers, hides the template item and calls SetIcon. SetIcon clones that template once
 * for each employed unit and then once for each magic entry that has capacity left, and keeps two
 * parallel lists, the GameObjects and their CharaBtnIconBase components, whose positions match the
 * button numbers. Taps reach InuOnButtonClick, which applies the battle and tutorial-stage limits
 * before _SelectItem either moves the enlarged selection to a new icon or, on a second tap of a
 * hero with no capacity left, starts the hero skill. Process forwards the per-frame update to
 * every icon and then clears the touch flag.
 */
using System.Collections.Generic;
using UnityEngine;

//=============================================================================
/**
 *	バトルメニュー管理
 */
//=============================================================================
public class BattleMenuManager : MonoBehaviour
{
	private InputManager m_pInputMng = null;	// 入力管理
	private CharacterManager m_pCharaMng = null;
	private UnitManager m_pUnitMng = null;
	private MagicManager m_pMagicMng = null;
	private BattleManager m_pBattleMng = null;
	private GlobalVariable m_pGlobalValMng = null;
	private TutorialManager m_pTutorialMng = null;

	/// <summary>
	/// Set true once _SelectItem has selected an icon that has a character or magic type; nothing
	/// in this class sets it back to false.
	/// </summary>
	private bool m_bSelect = false;
	/// <summary>
	/// Count of buttons built by SetIcon; the initial 9 is replaced by 0 when SetIcon starts, and
	/// the click, label and reset loops use it as their upper bound.
	/// </summary>
	private int m_iButtonNum = 9;
	private UIScrollView m_pScrollBaseObj = null;		// スクロールのベースとなるオブジェクト
	private GameObject m_pButtonWindowObj = null;
	private GameObject m_pButtonBaseObject = null;		// タッチスクロール対象オブジェクトのベース
	/// <summary>
	/// Parallel to m_pIconClassObjectList: entry i here is the GameObject whose component is entry
	/// i there, and i is also the number the icon was initialized with.
	/// </summary>
	private List<GameObject> m_pIconObjectList = null;			// アイコンオブジェクト
	private List<CharaBtnIconBase> m_pIconClassObjectList = null;
	/// <summary>
	/// Compared by reference with list entries to tell a first tap on an icon from a repeat tap.
	/// </summary>
	private GameObject m_pSelectedObject = null;				// 選択対象オブジェクト
	private CharaBtnIconBase m_pSelectedCharaBtn = null;		// 今フォーカスしているキャラバトン
	/// <summary>
	/// Set by an accepted click in InuOnButtonClick and cleared at the end of Process, so
	/// IsIconTouch reports only touches since the last Process call.
	/// </summary>
	private bool m_bIconTouch = false;


	private GameObject m_pRedFlushObj = null;
	/// <summary>
	/// Start01 tutorial frame state: 0 at start, 1 after UpdateCharaNum for a single icon shows the
	/// red frame, and 2 after selecting another icon hides it again.
	/// </summary>
	private int m_iRedFlushIndex = 0;


	/// <summary>
	/// Finds the scroll view, grid, template item and red frame by child path, so renaming those
	/// children in the prefab breaks setup; the buttons are built last, after the lists exist.
	/// </summary>
	private void Awake()
	{
		m_pInputMng = InputManager.Instance;
		m_pCharaMng = CharacterManager.Instance;
		m_pUnitMng = UnitManager.Instance;
		m_pMagicMng = MagicManager.Instance;
		m_pBattleMng = GameObject.Find( "BattleProcObj" ).GetComponent<BattleManager>();
		m_pGlobalValMng = GlobalVariable.Instance;

		m_pTutorialMng = TutorialManager.Instance;

		m_pScrollBaseObj = transform.FindChild( "Container/ScrollOffset/ScrollPanel" ).GetComponent<UIScrollView>();

		m_pButtonWindowObj = transform.FindChild( "Container/ScrollOffset/ScrollPanel/Grid" ).gameObject;

		m_pButtonBaseObject = transform.FindChild( "Container/ScrollOffset/ScrollPanel/Grid/item" ).gameObject;
		// The template stays inactive and is only cloned; each clone is activated on its own in
		// SetIcon.
		m_pButtonBaseObject.SetActive( false );

		m_pIconObjectList = new List<GameObject>();
		m_pIconClassObjectList = new List<CharaBtnIconBase>();


		m_pRedFlushObj = transform.FindChild( "Container/ScrollOffset/ScrollPanel/RedFlush" ).gameObject;
		m_pRedFlushObj.SetActive( false );
		m_iRedFlushIndex = 0;


		SetIcon();
	}


	/*
	 * アイコンをリセット
	 */
	public void ResetIcon()
	{
		// Destroys every cloned button and empties both lists; call SetIcon afterwards to rebuild
		// the buttons and reset m_iButtonNum.
		int i = 0;

		for( i=0; i<m_pIconObjectList.Count; i++ )
		{
			Destroy( m_pIconObjectList[i].gameObject );
			m_pIconClassObjectList[i] = null;
		}

		m_pIconObjectList.Clear();
		m_pIconClassObjectList.Clear();
	}


	/*
	 * アイコンをセット
	 */
	public void SetIcon()
	{
		// Builds one button per employed unit, then one per magic entry, and skips any whose
		// capacity is 0 or less. The running m_iButtonNum names each clone and sets its first x
		// offset. For example, the third button built is named "002" and gets x = 0.1 + 2 * 0.1 =
		// 0.3 before the grid repositions it.
		int i;
		int iLevel;
		GameObject pObject;
		UnitInfo pInfo;
		CharaBtnIconBase pIcon;
		CharacterType eChararaType = CharacterType.CHR_NONE;
		MagicType eMagicType = MagicType.None;

		UIGrid pGrid = ( UIGrid )( m_pButtonWindowObj.GetComponent( "UIGrid" ) );

		// Restarts numbering so that button numbers match positions in both lists.
		m_iButtonNum = 0;

		for( i=0; i<m_pUnitMng.GetEmployUnitNum(); ++i )
		{
			pInfo = m_pUnitMng.GetEmployUnit( i );
			// Units with no remaining capacity get no button at all.
			if( pInfo.GetCapacityNum() <= 0 ) continue;

			// レベル
			iLevel = CharacterManager.Instance.GetUnitLevel( pInfo.GetCharacterType() );
			// 貸出ユニットはレベル固定
			if( pInfo.IsRental() )
			{
				iLevel = pInfo.GetLevel();
			}

			pObject = UnityEngine.Object.Instantiate( m_pButtonBaseObject ) as GameObject;
			pIcon = pObject.GetComponent<CharaBtnIconBase>();
			pObject.SetActive( true );
			// Parenting under the grid lets UIGrid lay out the clone together with its siblings.
			pObject.transform.parent = m_pButtonWindowObj.transform;
			pObject.name = m_iButtonNum.ToString( "d3" );
			pObject.transform.localPosition = new Vector3( 0.1f + ( m_iButtonNum * 0.1f ), 0.0f, 0.0f );
			pObject.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

			eChararaType = CharacterType.CHR_NONE;
			if( pInfo != null )
			{
				eChararaType = pInfo.GetCharacterType();
			}

			pIcon.Initialize( m_iButtonNum, eChararaType, iLevel, pInfo.IsRental() );

			pIcon.SetLabel( pInfo.GetCapacityNum().ToString() );

			m_pCharaMng.AddCharaResource( eChararaType );


			// ヒーロー無効マップ
			if( m_pGlobalValMng.GetBattleNpcMapData() != null &&
				m_pGlobalValMng.GetBattleNpcMapData().IsDisableHero() &&
				m_pCharaMng.IsHeroType( eChararaType ) )
			{
				pIcon.SetGray( true );
			}
			

			m_pIconObjectList.Add( pObject );
			m_pIconClassObjectList.Add( pIcon );

			m_iButtonNum++;
		}


		// Magic buttons come after the unit buttons, so their numbers start at the count of unit
		// buttons already built; each one is initialized with level 0.
		for( i=0; i<m_pGlobalValMng.GetMagicDataNum(); ++i )
		{
			MagicInfo pMagicInfo = m_pGlobalValMng.GetMagicData( i );
			if( pMagicInfo.GetCapacityNum() <= 0 ) continue;

			pObject = UnityEngine.Object.Instantiate( m_pButtonBaseObject ) as GameObject;
			pIcon = pObject.GetComponent<CharaBtnIconBase>();
			pObject.SetActive( true );
			pObject.transform.parent = m_pButtonWindowObj.transform;
			pObject.name = m_iButtonNum.ToString( "d3" );
			pObject.transform.localPosition = new Vector3( 0.1f + ( m_iButtonNum * 0.1f ), 0.0f, 0.0f );
			pObject.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

			eMagicType = pMagicInfo.GetMagicType();

			pIcon.Initialize( m_iButtonNum, eMagicType, 0 );

			// 台風無効マップ
			if( m_pGlobalValMng.GetBattleNpcMapData() != null &&
				m_pGlobalValMng.GetBattleNpcMapData().IsDisableTyphoon() &&
				eMagicType == MagicType.Typhoon )
			{
				pIcon.SetGray( true );
			}


			m_pIconObjectList.Add( pObject );
			m_pIconClassObjectList.Add( pIcon );

			m_iButtonNum++;
		}


		// Flags the UIGrid to reposition its children, then the loop below sets every button's z
		// to 0.
		pGrid.repositionNow = true;

		for( i=0; i<m_iButtonNum; ++i )
		{
			pObject = m_pIconObjectList[i];
			Vector3 pos = pObject.transform.localPosition;
			pos.z = 0.0f;
			pObject.transform.localPosition = pos;
		}

		// Passing -1 refreshes every button's capacity label. Selecting button 0 then enlarges it,
		// and _SelectItem returns at once if no button was built.
		UpdateCharaNum(-1);

		_SelectItem( 0 );
	}


	/*
	 * フォント更新
	 */
	public void UpdateFont()
	{
		m_pGlobalValMng.ChangeUILabelFont(gameObject);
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
		// Null until _SelectItem has selected an icon that has a character or magic type.
		return m_pSelectedCharaBtn;
	}


	/*
	 * アイコンを取得
	 */
	public CharaBtnIconBase GetIcon( int index )
	{
		// Returns null for an index at or past the end; callers must pass a non-negative index.
		if( index >= m_pIconClassObjectList.Count )
		{
			return null;
		}

		return m_pIconClassObjectList[index];
	}

	public CharaBtnIconBase GetIcon( CharacterType eCharaType )
	{
		// Linear search that returns the first matching icon in button order, or null.
		for( int i=0; i<m_pIconClassObjectList.Count; ++i )
		{
			if( eCharaType == m_pIconClassObjectList[i].GetCharacterType() )
			{
				return m_pIconClassObjectList[i];
			}
		}

		return null;
	}

	public CharaBtnIconBase GetIcon( MagicType eMagicType )
	{
		for( int i=0; i<m_pIconClassObjectList.Count; ++i )
		{
			if( eMagicType == m_pIconClassObjectList[i].GetMagicType() )
			{
				return m_pIconClassObjectList[i];
			}
		}

		return null;
	}

	/*
	 * ヒーローアイコンを取得
	 */
	public CharaBtnIconBase GetHeroIcon( bool bRentalFlag )
	{
		// With bRentalFlag true, returns the first rental icon of any type. With false, returns
		// the first hero icon that is not rental. Returns null if none matches.
		for( int i=0; i<m_pIconClassObjectList.Count; ++i )
		{
			if( bRentalFlag )
			{
				if( m_pIconClassObjectList[i].IsRental() )
				{
					return m_pIconClassObjectList[i];
				}
			}
			else
			{
				if( m_pCharaMng.IsHeroType( m_pIconClassObjectList[i].GetCharacterType() ) && !( m_pIconClassObjectList[i].IsRental() ) )
				{
					return m_pIconClassObjectList[i];
				}
			}
		}

		return null;
	}


	/*
	 * 操作中かどうかを取得
	 */
	public bool IsIconTouch()
	{
		return m_bIconTouch;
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

		// Cleared only after every icon has run its Process.
		m_bIconTouch = false;
	}


	/*
	 * 表示・非表示
	 */
	public void Disp( bool bValue )
	{
		// Toggles only the UIPanel component, so the buttons stay alive and keep their state while
		// hidden.
		m_pScrollBaseObj.gameObject.GetComponent<UIPanel>().enabled = bValue;
	}


	/***********************************************/
	/*                                             */
	/***********************************************/
	private void InuOnButtonClick( GameObject obj )
	{
		// Ignores the click while BattleManager reports no battle. Otherwise it finds the slot
		// whose GameObject is obj and runs the tutorial checks for it; any check that returns
		// drops the click. Only an accepted click selects the icon, sets m_bIconTouch and plays
		// the enter sound.
		if( m_pBattleMng.IsBattle() == false ) return;

		int i = 0;

		for( i=0; i<m_iButtonNum; i++ )
		{
			if( m_pIconObjectList[i] == obj )
			{
				// In the Single2 tutorial, HERO_ICON accepts only own, non-rental heroes,
				// ARCHER_ICON accepts only the archer, and TAP_START and TAP_5 accept nothing;
				// every other step allows any icon.
				if( m_pTutorialMng.GetTutorialType() == Tutorial.Single2 )
				{
					if( m_pTutorialMng.GetNowParam() == TutorialParam.HERO_ICON )
					{
						// ヒーロー以外は操作できない
						if( !( m_pCharaMng.IsHeroType( m_pIconClassObjectList[i].GetCharacterType() ) ) ||
							m_pIconClassObjectList[i].IsRental() )
						{
							return;
						}
					}
					else if( m_pTutorialMng.GetNowParam() == TutorialParam.TAP_START )
					{
						// 今はアイコンの操作ができない
						return;
					}
					else if( m_pTutorialMng.GetNowParam() == TutorialParam.ARCHER_ICON )
					{
						// アーチャー以外は操作できない
						if( m_pIconClassObjectList[i].GetCharacterType() != CharacterType.PC_ARCHER )
						{
							return;
						}
					}
					else if( m_pTutorialMng.GetNowParam() == TutorialParam.TAP_5 )
					{
						return;
					}
				}
				else if( m_pTutorialMng.GetTutorialType() == Tutorial.Multi )
				{
					if( m_pTutorialMng.GetNowParam() == TutorialParam.RENTAL_HERO_ICON )
					{
						// ヒーロー以外は操作できない
						if( !( m_pCharaMng.IsHeroType( m_pIconClassObjectList[i].GetCharacterType() ) ) ||
							!( m_pIconClassObjectList[i].IsRental() ) )
						{
							return;
						}
					}
					else if( m_pTutorialMng.GetNowParam() == TutorialParam.HERO_MODEL )
					{
						// ヒーロー以外は操作できない
						if( !( m_pCharaMng.IsHeroType( m_pIconClassObjectList[i].GetCharacterType() ) ) ||
							m_pIconClassObjectList[i].IsRental() )
						{
							return;
						}
					}
					else if( m_pTutorialMng.GetNowParam() == TutorialParam.TAP_START )
					{
						// 今はアイコンの操作ができない
						return;
					}
					else if( m_pTutorialMng.GetNowParam() == TutorialParam.HERO_ICON )
					{
						// ヒーロー以外は操作できない
						if( !( m_pCharaMng.IsHeroType( m_pIconClassObjectList[i].GetCharacterType() ) ) ||
							m_pIconClassObjectList[i].IsRental() )
						{
							return;
						}
					}
				}
				else if( m_pTutorialMng.IsProcess() && m_pTutorialMng.GetTutorialType() == Tutorial.Start02 )
				{
					if( m_pTutorialMng.GetNowParam() == TutorialParam.GOLEM_ICON )
					{
						// ゴーレム以外は操作できない
						if( m_pIconClassObjectList[i].GetCharacterType() != CharacterType.PC_GOLEM )
						{
							return;
						}
					}
					else if( m_pTutorialMng.GetNowParam() == TutorialParam.TYPHOON_ICON )
					{
						// タイフーン以外は操作できない
						if( m_pIconClassObjectList[i].GetMagicType() != MagicType.Typhoon )
						{
							return;
						}
					}
					else
					{
						// 全体操作できない
						return;
					}
				}

				_SelectItem( i );

				m_bIconTouch = true;

				// 決定音
				SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER );
			}
		}
	}
	

	/// <summary>
	/// Sets only the selected object, without rescaling it or touching m_pSelectedCharaBtn or
	/// m_bSelect, so the next _SelectItem on that index counts as a repeat tap.
	/// </summary>
	public void _SetSelectItem( int index )
	{
		m_pSelectedObject = m_pIconObjectList[index];
	}


	public void DispRedFlush( bool bValue )
	{
		m_pRedFlushObj.SetActive( bValue );
	}


	/// <summary>
	/// A tap on the already selected object counts as a second tap: for a hero icon whose unit has
	/// no capacity left, it starts the hero skill unless the hero is dead, is a different type from
	/// the icon, or already has its skill flag set. A tap on any other icon shrinks the previous
	/// one back to scale 1 and enlarges the new one to 1.2.
	/// </summary>
	public void _SelectItem( int index )
	{
		bool bFlag = false;

		// Guards the case where SetIcon found no unit or magic with capacity.
		if( m_pIconObjectList.Count == 0 ) return;

		CharaBtnIconBase pCharaBtn;
		if( m_pSelectedObject == m_pIconObjectList[index] )
		{
			pCharaBtn = m_pIconClassObjectList[index];
			// 同じアイコンがタッチされた
			// キャラタイプの場合限定で、なおかつヒーローの場合のみ特殊必殺を開放
			if( m_pCharaMng.IsHeroType( pCharaBtn.GetCharacterType() ) )
			{
				// The unit is looked up by the index stored in the icon.
				UnitInfo pUnitInfo = m_pUnitMng.GetEmployUnit( pCharaBtn.GetIndex() );
				if( pUnitInfo.GetCapacityNum() <= 0 )
				{
					CharaBaseClass pBase = m_pCharaMng.GetChara( CharacterType.CHR_NONE, pCharaBtn.GetHeroIndex() );
					// 死んでる場合はスキル発動しない
					if( pBase.IsDead() ) return;
					
					if( pCharaBtn.GetCharacterType() != pBase.GetCharaType() ) return;

					if( pBase.GetHeroSkillFlag() ) return;

					pBase._HeroSetSkill();

					// リプレイログ登録
					if( m_pGlobalValMng.GetBattlePlayType() != BattlePlayType.Recovery &&
					    m_pGlobalValMng.GetBattlePlayType() != BattlePlayType.Replay )
					{
						// Logged only in normal play, because Recovery and Replay runs skip this
						// step; the frame entry stores the button index.
						int iFrame = m_pBattleMng.GetBattleFrame();
						BattleLogManager.Instance.AddFrame( iFrame, 0, 0, index, true );
					}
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


			// An icon with neither a character nor a magic type does not become the selection.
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
				m_pSelectedObject = m_pIconObjectList[index];
				m_bSelect = true;

				pCharaBtn.transform.localScale = new Vector3( 1.2f, 1.2f, 1.0f );
			}

			// 初期選択チュートリアル枠を外す
			if( m_pTutorialMng.GetTutorialType() == Tutorial.Start01 )
			{
				// Hides the Start01 frame only if UpdateCharaNum showed it (state 1), then moves
				// to state 2 so it is not hidden again.
				if( m_iRedFlushIndex == 1 )
				{
					DispRedFlush( false );
					m_iRedFlushIndex = 2;
				}
			}
		}
	}


	/*
	 * 残アイコン数変更
	 */
	public void UpdateCharaNum( int index )
	{
		// With index 0 or more, refreshes that one button's label; with a negative index,
		// refreshes all m_iButtonNum buttons. A character button reads the employed unit at the
		// same index, and a magic button asks MagicManager by its magic type. If neither lookup
		// finds data, the label is cleared and the capacity counts as 0.
		CharaBtnIconBase pCharaBtn = null;
		UnitInfo pUnitInfo = null;
		MagicInfo pMagicInfo = null;
		string sText;
		int iCapa;

		if( index >= 0 )
		{
			sText = string.Empty;
			iCapa = 0;

			pCharaBtn = m_pIconClassObjectList[index];
			if( pCharaBtn.GetCharacterType() != CharacterType.CHR_NONE )
			{
				pUnitInfo = m_pUnitMng.GetEmployUnit( index );
				if( pUnitInfo != null )
				{
					sText = pUnitInfo.GetCapacityNum().ToString();
					iCapa = pUnitInfo.GetCapacityNum();
				}
			}
			else if( pCharaBtn.GetMagicType() != MagicType.None )
			{
				pMagicInfo = m_pMagicMng.GetEmployMagic( pCharaBtn.GetMagicType() );
				if( pMagicInfo != null )
				{
					sText = pMagicInfo.GetCapacityNum().ToString();
					iCapa = pMagicInfo.GetCapacityNum();
				}
			}

			pCharaBtn.SetLabel( sText );

			// A capacity of 0 or below calls SetGray(false); in the Start01 tutorial it also shows
			// the red frame and sets state 1, so selecting another icon later hides it.
			if( iCapa <= 0 )
			{
				pCharaBtn.SetGray( false );

				// 初期選択チュートリアル枠
				if( m_pTutorialMng.GetTutorialType() == Tutorial.Start01 )
				{
					DispRedFlush( true );
					m_iRedFlushIndex = 1;
				}
			}

		}
		else
		{
			// 全部出現させて扱うものとする
			for( int i=0; i<m_iButtonNum; ++i )
			{
				// Same rules as the single-index case, except that the red frame is never touched
				// here.
				pCharaBtn = m_pIconClassObjectList[i];

				sText = string.Empty;
				iCapa = 0;

				if( pCharaBtn.GetCharacterType() != CharacterType.CHR_NONE )
				{
					pUnitInfo = m_pUnitMng.GetEmployUnit( i );
					if( pUnitInfo != null )
					{
						sText = pUnitInfo.GetCapacityNum().ToString();
						iCapa = pUnitInfo.GetCapacityNum();
					}
				}
				else if( pCharaBtn.GetMagicType() != MagicType.None )
				{
					pMagicInfo = m_pMagicMng.GetEmployMagic( pCharaBtn.GetMagicType() );
					if( pMagicInfo != null )
					{
						sText = pMagicInfo.GetCapacityNum().ToString();
						iCapa = pMagicInfo.GetCapacityNum();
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


	/*
	 * アイコンの枠内ラベルをリセット
	 */
	public void ResetCharaNum()
	{
		// Blanks every label without changing the gray state; UpdateCharaNum(-1) restores the
		// numbers.
		CharaBtnIconBase pCharaBtn;

		for( int i=0; i<m_iButtonNum; ++i )
		{
			pCharaBtn = m_pIconClassObjectList[i];

			pCharaBtn.SetLabel( string.Empty );
		}
	}
	
	
	/*
	 * ヒーロー技を発動
	 */
	public void ActivateHeroSkill( bool bRental )
	{
		// Takes the first hero icon whose rental flag equals bRental and sends it through
		// InuOnButtonClick twice if it is not yet selected, or once if it is. The first click
		// selects it, and the second is the repeat tap that makes _SelectItem try the hero skill.
		// The battle and tutorial checks in InuOnButtonClick still apply to each click.
		for( int i=0; i<m_pIconClassObjectList.Count; ++i )
		{
			if( !( m_pCharaMng.IsHeroType( m_pIconClassObjectList[i].GetCharacterType() ) ) )
			{
				continue;
			}

			if( m_pIconClassObjectList[i].IsRental() != bRental )
			{
				continue;
			}

			// もし選択アイコンでなかったら
			if( m_pSelectedObject != m_pIconObjectList[i] )
			{
				InuOnButtonClick( m_pIconObjectList[i] );
			}

			InuOnButtonClick( m_pIconObjectList[i] );



			break;
		}
	}


	/*
	 * カーソルの移動
	 */
	public void MoveSelectIcon( int add )
	{
		// Moves the selection by add positions, clamped to the list. For example, with 5 icons,
		// the selection at 3 and add = +4, 3 + 4 = 7 is clamped to 4. The move goes through
		// InuOnButtonClick, so the same checks apply, and nothing happens when the clamped target
		// equals the current icon. With no icon selected, the start counts as 0.
		int select_icon = 0;
		int delete_icon = 0;
		
		// 選択アイコンを見て、前後に切り替える
		for( int i = 0; i < m_pIconObjectList.Count; ++i )
		{
			// もし選択アイコンだったら
			if( m_pSelectedObject == m_pIconObjectList[i] )
			{
				select_icon = i;
				break;
			}
		}

		delete_icon = select_icon;

		// 現在地に足す(引く)
		select_icon += add;


		if( select_icon < 0 )
		{
			// ０以下の場合は何もしない
			select_icon = 0;
		}
		else if( select_icon >= m_pIconObjectList.Count )
		{
			// 配列オーバーしていた場合戻す
			select_icon = m_pIconObjectList.Count - 1;
		}


		// 現在地と移動先が違った場合
		if( select_icon != delete_icon )
		{
			InuOnButtonClick( m_pIconObjectList[select_icon] );
		}
	}

}
