/*
 * Runs the editor's late-frame updates, lets the player pick a facility on the map for editing,
 * drags a touched worker character, closes editing and writes the facility back to the map, and
 * pans and zooms the main camera. TouchSelectObject detaches the picked facility from the map
 * manager into m_pNewObject and m_pNewObjectBaseClass. It records the old world position, block
 * position and JSON, then switches to ObjMove. _CloseMenuWindow later re-creates the facility in
 * the map manager from those saved fields, queues sync data when the JSON changed, destroys the
 * detached object and returns to Standby. Both clear the same selection fields together.
 */
#define CAMARA_MOVE_TYPE1

using UnityEngine;
using NS_FACEBOOK;

//**********************************************************************************
/// <summary>
/// マップエデッタプロセス
/// </summary>
//**********************************************************************************
public partial class MapEditorProc : MonoBehaviour
//**********************************************************************************
{
	//-----------------------------------------
	public void LateUpdate()
	//-----------------------------------------
	{
		//エフェクトの更新
		m_pEffMng.UpdateEffect();

		//マップの更新
		m_pMapMng.UpdateAll();

		//動いてるやつ
		if( m_pNewObjectBaseClass )
		{
			// The edited facility has been removed from the map manager, so it is driven here on
			// its own each frame.
			m_pNewObjectBaseClass.Process();
		}

		// Characters are updated after the map and the edited facility within the same LateUpdate.
		CharacterManager.Instance.UpdateCharacter();
	}
	#region パブリック関数

	//-----------------------------------------
	public FacilityBaseClass GetTouchObject()
	//-----------------------------------------
	{
		// The facility currently detached for editing, or null when nothing is selected.
		return m_pNewObjectBaseClass; 
	}

	//-----------------------------------------
	public FacilityBaseClass GetTouchObject( FacilityType eFacilityType )
	//-----------------------------------------
	{
		// Returns the selection only when its facility type matches; a destroyed or missing object
		// also gives null.
		if( m_pNewObjectBaseClass && m_pNewObjectBaseClass.GetFacilityType() == eFacilityType )
		{
			return m_pNewObjectBaseClass; 
		}
		return null;
	}

	//-----------------------------------------
	public void TouchSelectObject( GameObject selectObject )
	//-----------------------------------------
	{
		// Tutorial gating: button-only steps reject every tap, each model step accepts only its
		// one facility, and any other step accepts anything.
		bool bSelectOk = true;
		if( m_pTutorialMng.GetNowParam() == TutorialParam.SHOP_BTN 
			|| m_pTutorialMng.GetNowParam() == TutorialParam.SUB_MENU_BTN 
			|| m_pTutorialMng.GetNowParam() == TutorialParam.BATTLE_BTN 
			|| m_pTutorialMng.GetNowParam() == TutorialParam.SINGLE_BTN 
			|| m_pTutorialMng.GetNowParam() == TutorialParam.GET_MONEY 
			|| m_pTutorialMng.GetNowParam() == TutorialParam.GET_MANA 
			|| m_pTutorialMng.GetNowParam() == TutorialParam.REPLAY_BTN )
		{
			bSelectOk = false;
		}
		else
		if( m_pTutorialMng.GetNowParam() == TutorialParam.LEFT_BLOCK_MODEL )
		{
			// The selection fields are filled before validation; if the check fails, the reset at
			// the end of the method clears them again.
			m_pNewObject = selectObject;
			m_pNewObjectBaseClass = m_pNewObject.GetComponent<FacilityBaseClass>();
			// Only the exact block instance the map manager holds at block (16, 1) passes this
			// step.
			bSelectOk = m_pNewObjectBaseClass != null
					&& m_pNewObjectBaseClass.GetFacilityType() == FacilityType.Block
					&& m_pNewObjectBaseClass == m_pMapMng.GetBlockData(16, 1);
		}
		else
		if( m_pTutorialMng.GetNowParam() == TutorialParam.GOLDPOMP_MODEL )
		{
			m_pNewObject = selectObject;
			m_pNewObjectBaseClass = m_pNewObject.GetComponent<FacilityBaseClass>();
			bSelectOk = m_pNewObjectBaseClass != null
					&& m_pNewObjectBaseClass.GetFacilityType() == FacilityType.GoldPomp;
		}
		else
		if( m_pTutorialMng.GetNowParam() == TutorialParam.MANAPOMP_MODEL )
		{
			m_pNewObject = selectObject;
			m_pNewObjectBaseClass = m_pNewObject.GetComponent<FacilityBaseClass>();
			bSelectOk = m_pNewObjectBaseClass != null
					&& m_pNewObjectBaseClass.GetFacilityType() == FacilityType.ManaPomp;
		}
		else
		if( m_pTutorialMng.GetNowParam() == TutorialParam.SAKABA_MODEL )
		{
			m_pNewObject = selectObject;
			m_pNewObjectBaseClass = m_pNewObject.GetComponent<FacilityBaseClass>();
			bSelectOk = m_pNewObjectBaseClass != null
					&& m_pNewObjectBaseClass.GetFacilityType() == FacilityType.Inn;
		}
		else
		if( m_pTutorialMng.GetNowParam() == TutorialParam.HEROBASE_MODEL )
		{
			m_pNewObject = selectObject;
			m_pNewObjectBaseClass = m_pNewObject.GetComponent<FacilityBaseClass>();
			bSelectOk = m_pNewObjectBaseClass != null
					&& m_pNewObjectBaseClass.GetFacilityType() == FacilityType.HeroBase;
		}
		else
		if( m_pTutorialMng.GetNowParam() == TutorialParam.MAINBASE_MODEL )
		{
			m_pNewObject = selectObject;
			m_pNewObjectBaseClass = m_pNewObject.GetComponent<FacilityBaseClass>();
			bSelectOk = m_pNewObjectBaseClass != null
					&& m_pNewObjectBaseClass.GetFacilityType() == FacilityType.Fortress;
		}
		else
		if( m_pTutorialMng.GetNowParam() == TutorialParam.CAMP_MODEL )
		{
			m_pNewObject = selectObject;
			m_pNewObjectBaseClass = m_pNewObject.GetComponent<FacilityBaseClass>();
			bSelectOk = m_pNewObjectBaseClass != null
					&& m_pNewObjectBaseClass.GetFacilityType() == FacilityType.GuardCamp;
		}
		else
		if( m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_MODEL )
		{
			m_pNewObject = selectObject;
			m_pNewObjectBaseClass = m_pNewObject.GetComponent<FacilityBaseClass>();
			bSelectOk = m_pNewObjectBaseClass != null
					&& m_pNewObjectBaseClass.GetFacilityType() == FacilityType.ArrowTower;
		}
		else
		if( m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_BLOCK_MODEL )
		{
			m_pNewObject = selectObject;
			m_pNewObjectBaseClass = m_pNewObject.GetComponent<FacilityBaseClass>();
			// The block must share the arrow tower's row and sit in its column or the one to its
			// left. With the tower at (5, 3), only blocks at (5, 3) or (4, 3) pass.
			bSelectOk = m_pNewObjectBaseClass != null
					&& m_pMapMng.IsBlockType(m_pNewObjectBaseClass.GetFacilityType())
					&& m_pNewObjectBaseClass.GetBlockPos().y == m_pMapMng.GetFacilityData(FacilityType.ArrowTower).GetBlockPos().y
					&& (m_pNewObjectBaseClass.GetBlockPos().x == m_pMapMng.GetFacilityData(FacilityType.ArrowTower).GetBlockPos().x
						|| m_pNewObjectBaseClass.GetBlockPos().x +1 == m_pMapMng.GetFacilityData(FacilityType.ArrowTower).GetBlockPos().x);
		}

		// DDMR
		if( bSelectOk && !m_pDdmrManager.CheckTouchObject(selectObject) )
		{
			// ブルースライム タップ
			var slime =
				GetSlimeCharacter (
					SlimeType.Blue,
					selectObject
					);
			// Slimes are checked in the order blue, red, gold, and the first match consumes the
			// tap, so no facility is selected.
			if (slime != null) {
				_GetBraveFromSlime (slime);
			} else {
				
				// チャージスライム タップ
				var chargeSlime =
					GetSlimeCharacter (
						SlimeType.Red,
						selectObject);
				
				if (chargeSlime != null) {
					_GetCrystalFromSlime (chargeSlime);
				} else {
					
					// ゴールドスライムのタップ
					var goldSlime =
						GetSlimeCharacter (
							SlimeType.Gold,
							selectObject);
					
					if (goldSlime != null) {
						_GetGoldFromSlime (goldSlime);
					} else
					// スライムプラスの場合はここから下を実行しない
					if(m_pTutorialMng.GetNowParam() != TutorialParam.SLIME_MODEL) {

						// fYpos lowers the arrow and X markers for short objects; bOparation
						// decides whether the operation menu is shown.
						float fYpos		= 0.0f;
						bool bOparation	= true;

                        m_pWidthLimitMng.SetDisp();

                        // Movement is refused when the map manager rejects this block; removal
                        // obstacles also force it further down.
                        m_bCanNotMove = false;
						if( !m_pMapMng.IsSelectOkFacilityBlock(selectObject) )
						{
							m_bCanNotMove = true;
						}

						m_pNewObject = selectObject;
						m_pNewObjectBaseClass = m_pNewObject.GetComponent<FacilityBaseClass>();

						// A touched object without a FacilityBaseClass clears the selection and
						// returns without changing the editor state.
						if( m_pNewObjectBaseClass == null )
						{
							m_pNewObject = null;
							m_pNewObjectBaseClass = null;
							m_pNewObjectArrow.transform.parent = null;
							m_pNewObjectXmark.transform.parent = null;
							m_strOldFacilityJsonString = null;
							return ;
						}

						// These snapshots are what _CloseMenuWindow restores, and the min/max X
						// give the edges of the facility's section.
						m_vOldBlockWorldPos	= m_pNewObject.transform.localPosition;
						m_sOldBlockPos = new FacilityBlockPos( m_pNewObjectBaseClass.GetBlockPos() );
                        m_pMapMng.GetSectionFacilityEdgePos( m_sOldBlockPos, out m_iOldMinX, out m_iOldMaxX );

						//マップマネージャから外す
						m_pMapMng.DeleteFacility( m_pNewObject, false );

						//編集モードへ
						m_pNewObject.name = "newObject";
						m_pNewObjectBaseClass.SetBlockPos( m_sOldBlockPos );

						//前のブロック位置を記録
						m_pNewObjectBaseClass.SetOldBlockPos( m_sOldBlockPos ); 

						//親子付けを解除
						m_pNewObject.transform.parent = null;

						// The JSON taken before editing is compared in _CloseMenuWindow to decide
						// whether a sync entry is queued.
						m_strOldFacilityJsonString = m_pNewObjectBaseClass.ToJsonString();

						if( m_pNewObjectBaseClass.IsBlockObject() )
						{
							m_pNewObjectBaseClass.SetBlockType( m_pNewObjectBaseClass.GetFacilityType() );
							// Block markers sit lower by the block height minus 2.
							fYpos = m_pMapMng.GetBlockHeight() - 2.0f;
							if(m_pNewObjectBaseClass.GetFacilityType() == FacilityType.BlockStaircaseL || m_pNewObjectBaseClass.GetFacilityType() == FacilityType.BlockStaircaseR)
							{
								// A staircase carries the facility one row below it. That facility
								// is detached from the map and parented as a child named
								// "Staircase" at local offset (0, -11, -1), so it moves with the
								// staircase. If nothing is below but such a child already exists,
								// only its offset is reset.
								FacilityBaseClass pUnderBlockData = m_pMapMng.GetFacilityData( m_sOldBlockPos.x, (m_sOldBlockPos.y-1), false );
								if( pUnderBlockData != null )
								{
									m_pMapMng.DeleteFacility( pUnderBlockData.gameObject, false );
									pUnderBlockData.name = "Staircase";
									pUnderBlockData.gameObject.transform.parent = m_pNewObject.transform;
									pUnderBlockData.SetPosition( new Vector3( 0.0f, -11.0f, -1.0f ) );
								}
								else
								if( m_pNewObject.transform.FindChild( "Staircase" ) )
								{
									m_pNewObject.transform.FindChild( "Staircase" ).gameObject.transform.localPosition = new Vector3( 0.0f, -11.0f, -1.0f );
								}
							}
                            SetStageLimit();

							// エネミーキャラクターのAI再構築
							if(m_pNewObjectBaseClass.IsBlockObject())
							{
								// Enemy AI is rebuilt because lifting a block changes the walkable
								// layout.
								CharacterManager.Instance.SendCharacterAiRenewal(true);
							}

						}
						else
						if(m_pNewObjectBaseClass.IsTrapObject())
						{
							// Traps use a fixed marker drop of 4, so the arrow sits 6 units above
							// them.
							fYpos = 4.0f;
						}
						else
                        if( m_pMapMng.IsRemovalObstacleType( m_pNewObjectBaseClass.GetFacilityType() ) )
						{
							int iItemId = m_pNewObjectBaseClass.GetLevel();
							FacilityType eFacType = m_pNewObjectBaseClass.GetFacilityType();

							// Removal obstacles can never be moved. The operation menu stays
							// hidden unless the item allows removal and the map manager reports
							// the removal as finished.
							m_bCanNotMove = true;
							if( !FacilityItemManager.Instance.IsRemovalObstacle( iItemId ) || !m_pMapMng.IsRemovalObstacleEnd( m_pNewObjectBaseClass, false ) )
							{
								bOparation = false;
                                SetStageLimit();
							}
						}

						// The arrow goes 10 - fYpos above the object at z -15, and the X mark sits
						// at the same height at z -5 but hidden. Both are parented so they follow
						// the object.
						Vector3 pos = new Vector3( 0.0f, 10.0f - fYpos, -15.0f );
						m_pNewObjectArrow.transform.parent = m_pNewObject.transform;
						m_pNewObjectArrow.transform.position = m_pNewObject.transform.position + pos;
						pos = new Vector3( 0.0f, 10.0f - fYpos, -5.0f );
						m_pNewObjectXmark.transform.parent = m_pNewObject.transform;
						m_pNewObjectXmark.transform.position = m_pNewObject.transform.position + pos;
						m_pNewObjectArrow.SetActive(true);
						m_pNewObjectXmark.SetActive(false);

						m_pTutorialArrow.SetActive(false);

						// 選ばれたブロックのみ表示
						m_pNewObjectBaseClass.DispPlate();
						
						//メニュー表示
						m_pTopMenuObj.SetActive(false);
						m_pSubEditorMenuObj.SetActive(false);
						m_pOparationMenuObj.SetActive(bOparation);
						m_fSelectColorVal = 0.0f;

						// Reaching here in a model step means the validation above passed, so the
						// tutorial advances.
						if(		m_pTutorialMng.GetNowParam() == TutorialParam.LEFT_BLOCK_MODEL
							||	m_pTutorialMng.GetNowParam() == TutorialParam.GOLDPOMP_MODEL
							||	m_pTutorialMng.GetNowParam() == TutorialParam.MANAPOMP_MODEL
							||	m_pTutorialMng.GetNowParam() == TutorialParam.SAKABA_MODEL
							||	m_pTutorialMng.GetNowParam() == TutorialParam.HEROBASE_MODEL
							||	m_pTutorialMng.GetNowParam() == TutorialParam.MAINBASE_MODEL
							||	m_pTutorialMng.GetNowParam() == TutorialParam.CAMP_MODEL
							||	m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_MODEL
							||	m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_BLOCK_MODEL
							)
						{
							m_pTutorialMng.NextStep();
						}

						// The second SetMenuMode call uses the tutorial step, which NextStep above
						// may already have advanced.
						m_pOparationMenuMng.SetMenuMode( m_pNewObjectBaseClass );
						m_pOparationMenuMng.SetFacilityName( m_pNewObjectBaseClass );
						m_pOparationMenuMng.SetMenuMode( m_pTutorialMng.GetNowParam(), m_pNewObjectBaseClass );
						
						//SE再生
						SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );

						// Attack ZOC display is enabled and the zone is built for the selected
						// facility; _CloseMenuWindow turns it off and releases it.
						m_pMapMng.DispAttackZoc( true );
						m_pNewObjectBaseClass.ChangeZocType( true );
						m_pMapMng.CreateAttackZoneZoc( m_pNewObjectBaseClass );

						//アニメーション再生
						m_pNewObjectBaseClass.SetInitAnimation();
					
						// The editor enters object-move mode; only this path keeps the selection.
						m_eState = MapEditorState.ObjMove;
						
						return ;
					}
				}
			}
		}

		// Every rejected or non-facility tap ends here and clears the selection and the marker
		// parents.
		m_pNewObject = null;
		m_pNewObjectBaseClass = null;
		m_pNewObjectArrow.transform.parent = null;
		m_pNewObjectXmark.transform.parent = null;
		m_strOldFacilityJsonString = null;
	}
	#endregion

    //-----------------------------------------
    private bool _UpdateMaidMove()
    //-----------------------------------------
	{
		// A drag must leave a 10-unit tolerance around the touch start before the worker follows
		// the finger. Releasing without a drag is treated as a tap.
		var touchInput = m_pInputMng.GetState();

		if ( touchInput == InputManager.State.Moved ) {
			var pos =
				m_pInputMng.GetTouchPos();
			
			// Using the negated camera z as depth projects the screen point onto the z = 0 plane.
			pos.z =
				- m_vCameraPos.z;
			
			var worldPos =
				Camera.main.ScreenToWorldPoint(
					pos
					);

			if (!(m_bMaidMoveMode)) {
				// Move mode starts only once CheckVector3 reports the touch outside the 10-unit
				// tolerance from m_vTouchMaidPos.
				if( !m_pGlobalVal.CheckVector3(
						m_vTouchMaidPos,
						pos,
					 	10.0f))
				{
					m_bMaidMoveMode = true;
				}
			} else {
				
				// The worker is clamped to y ≥ 0 and to x between block columns 1 and width-2.
				// With a 30-column map, that is columns 1 to 28.
				if (worldPos.y <= 0.0f) {
					worldPos.y = 0.0f;
				}
				if (worldPos.x <= m_pMapMng.GetBlockPoint2WorldPos (1, 0).x) {
					worldPos.x = m_pMapMng.GetBlockPoint2WorldPos (1, 0).x;
				}
				
				if (worldPos.x >= m_pMapMng.GetBlockPoint2WorldPos ((m_pMapMng.GetWorldBlockWidthNum () - 2), 0).x) {
					worldPos.x = m_pMapMng.GetBlockPoint2WorldPos ((m_pMapMng.GetWorldBlockWidthNum () - 2), 0).x;
				}
				
				m_pTouchMaidClass.SetPosition( worldPos );
			}
		} else
		if( touchInput == InputManager.State.Ended ) 
		{
			// A tap without a drag goes to the DDMR check; after a drag, the worker is put into
			// its fall state when a landing block is found.
			if (!(m_bMaidMoveMode)) {
				
				m_pDdmrManager.CheckTouchObject(m_pTouchMaidObject);
			
			} else {
				FacilityBlockPos _pBlockPos;
				if (m_pMapMng.GetCharacterFallPos (m_pTouchMaidClass.GetPosition (), out _pBlockPos, true, false,false)) {
					m_pTouchMaidClass.InitWorkerFallState (m_pTouchMaidClass.GetPosition (), _pBlockPos);

				}
			}

			// The touched worker is released and menus are closed whatever the outcome.
			m_pTouchMaidObject = null;
			m_pTouchMaidClass = null;

			m_bMaidMoveMode = false;

			_CloseMenuWindow();
		}

		// Always returns true.
		return true;
	}

	public void TouchSelectOff()
	{
		_CloseMenuWindow();
	}

	//-----------------------------------------
	public void DispSubMenu( bool bVal )
    //-----------------------------------------
    {

        if( bVal )
        {
			//サブメニュー表示
			m_pSubEditorMenuMng.DispSubMenu();
        }
        else
        {  
			//サブメニュー非表示
			m_pSubEditorMenuMng.CloseSubMenu();
        }
    }

    //-----------------------------------------
	private void _MenuAllDispOFF()
    //-----------------------------------------
    {
        // 全てのメニューを非表示に
        m_pTopMenuObj.SetActive(false);
		// Hides every menu object plus buttons 6 and 7 of m_pButtonList; callers re-enable what
		// they need afterwards.
		m_pOparationMenuObj.SetActive(false);
		m_pShopMenuObj.SetActive(false);
		m_pFacilityMenuObj.SetActive(false);
        m_pRentalHeroSelMenuObj.SetActive(false);
        m_pBattleLevelSelMenuObj.SetActive(false);
		m_pUnitProductionMenuObj.SetActive(false);
		m_pGuardCampMenuObj.SetActive(false);
		m_pMagicProductionObj.SetActive(false);
		m_pLaboMenuObj.SetActive(false);
		m_pLaboAdvancedMenuObj.SetActive(false);
		m_pBattleLogMenuObj.SetActive(false);
		m_pFactoryInfoMenuObj.SetActive(false);
		m_pHeroMenuObj.SetActive(false);
		m_pHeroInfoMenuObj.SetActive(false);
		m_pHeroBaseInfoMenuObj.SetActive(false);
		m_pFriendRankingMenuObj.SetActive(false);
        m_pDialogBoxObj.SetActive(false);
		m_pProfileMenuObj.SetActive(false);
		m_pRecordMenuObj.SetActive(false);
		m_pOptionMenuObj.SetActive(false);
        m_pSubEditorMenuObj.SetActive(false);
		m_pRecoveryMenuObj.SetActive(false);
        m_pSingleMapMenuObj.SetActive(false);
        m_pNewsMenuObj.SetActive(false);
        m_pPresentMenuObj.SetActive(false);
        m_pEmployItemListObj.SetActive(false);
        m_pStorageMenuObj.SetActive(false);
		m_pButtonList[ 6 ].SetActive ( false );
		m_pButtonList[ 7 ].SetActive ( false );

        //賢者の作業机のキャラのリストクリア
        m_pOparationMenuMng.SetFacilityName(null);
    }

    //-----------------------------------------
	private void _CloseMenuWindow()
    //-----------------------------------------
    {

		// Stays null when nothing was being edited, which skips the block rebuild steps further
		// down.
		FacilityBaseClass pFacilityBaseClass = null;

		if( m_pNewObjectBaseClass )
		{
			// 通常色
			m_pNewObjectBaseClass.SetBlackColor( 0.0f );
		}

		//新しい施設の生成、マップマネジャーに登録
		if( m_pNewObject && m_pNewObjectBaseClass )
		{
			// The edited object is removed and put back at the saved position. CreateFacility then
			// builds a new map facility from it, and DataTransfer copies state from the edited
			// instance before that instance is destroyed below.
			m_pMapMng.DeleteFacility( m_pNewObject, false );
			m_pNewObject.transform.localPosition	= m_vOldBlockWorldPos;
			m_pNewObjectBaseClass.SetBlockPos(	m_sOldBlockPos );
			pFacilityBaseClass = m_pMapMng.CreateFacility( m_pNewObject, true );

			if(pFacilityBaseClass != null)
			{
				//初期化
				pFacilityBaseClass.InitFacility();

				//初期化
				pFacilityBaseClass.InitEditMode();

				//編集モード解除
				pFacilityBaseClass.SetGroupMask(1);
				pFacilityBaseClass.DataTransfer(m_pNewObjectBaseClass);

				//レベルアップした施設を使用しているキャラクターにデータを送信
				CharaBaseClass pCharaBaseClass = _GetUseWorker( m_pNewObjectBaseClass );
				// A worker bound to the edited facility is re-initialised against the newly
				// created instance.
				if( pCharaBaseClass != null )
				{
					pCharaBaseClass.InitWorkerState( pFacilityBaseClass );
				}

				string szString = pFacilityBaseClass.ToJsonString();
				// Sync data is queued only when the facility's JSON differs from the snapshot
				// taken at selection; an unchanged facility sends nothing.
				if( m_strOldFacilityJsonString != szString )
				{
					// 施設の編集情報を保存
					m_pAutoUploadProc.AddSyncData( SYNC_DATA_TYPE.UPDATE, m_sOldBlockPos, pFacilityBaseClass );

					// Pumps also queue player save data.
					if( pFacilityBaseClass.GetFacilityType() == FacilityType.GoldPomp || pFacilityBaseClass.GetFacilityType() == FacilityType.ManaPomp)
					{
						// 資源回収メーターも保存
						m_pAutoUploadProc.AddSyncPlayerSaveData();
					}
					// Training matches both this check and the next, so it queues player, unit and
					// magic data.
					if( pFacilityBaseClass.GetFacilityType() == FacilityType.Inn || pFacilityBaseClass.GetFacilityType() == FacilityType.GuardCamp || pFacilityBaseClass.GetFacilityType() == FacilityType.HeroBase || pFacilityBaseClass.GetFacilityType() == FacilityType.Training )
					{
						//リソース回収
						m_pAutoUploadProc.AddSyncPlayerSaveData();
						//ユニット
						m_pAutoUploadProc.AddSyncUnitSaveData();
					}
					if( pFacilityBaseClass.GetFacilityType() == FacilityType.MagicLabo || pFacilityBaseClass.GetFacilityType() == FacilityType.Training)
					{
						//リソース回収
						m_pAutoUploadProc.AddSyncPlayerSaveData();
						//魔法データ
						m_pAutoUploadProc.AddSyncMagicSaveData();
					}
				}

				// 施設
				m_pNewObjectBaseClass.DeleteZocModel();

				Destroy(m_pNewObject);
			}

			if( m_pMapMng.IsRemovalObstacleType( pFacilityBaseClass.GetFacilityType() ) && m_pMapMng.IsRemovalObstacleEnd( pFacilityBaseClass, false ) )
			{
                m_pMapMng.CreateRemovalObstacleEnd( pFacilityBaseClass );
			}
		}

		// The selection and its old JSON are cleared even when no facility was being edited.
		m_pNewObject = null;
		m_pNewObjectBaseClass = null;
		m_pNewObjectArrow.transform.parent = null;
		m_pNewObjectXmark.transform.parent = null;
		m_strOldFacilityJsonString = null;

		//取り除く障害物出口閉めときますよ
		m_pMapMng.BlockOnRemovalObstacle();

		m_pFacilityMenuMng.ClearCostList();
        //バトル中かもしれないのでチェック
        _SetBattleMenuUI(false);

        //鍛冶屋クリア
        m_pOparationMenuMng.SetFacilityName(null);
        // Receivers under the operation menu get the reset message; no receiver is required.
        m_pOparationMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
        _MenuAllDispOFF();
        m_pDialogBoxMng.AllFlagOff();
		m_pInfomationUiObj.SetActive(true);
		m_pTopMenuObj.SetActive(true);
        m_pSubEditorMenuObj.SetActive(true);
		m_pInfomationMenuMng.Reflesh();
		m_pMapMng.DispAttackZoc( false );
		m_pMapMng.ReleaseAttackZoneZoc();

		// After a block is placed, side blocks for its row and the row below are rebuilt, and the
		// rainbow bridge for its row is deleted and re-created.
		if( pFacilityBaseClass != null && pFacilityBaseClass.IsBlockObject() )
		{
			m_pMapMng.CreateSideBlock(pFacilityBaseClass.GetBlockPos().y);
			m_pMapMng.CreateSideBlock(pFacilityBaseClass.GetBlockPos().y-1);
			FacilityBlockPos temp = pFacilityBaseClass.GetBlockPos();
			m_pMapMng.DeleteRainbowBridgeBlock(temp.y);
			m_pMapMng.CreateRainbowBridgeBlock(temp.y);
		}

		m_pNewObjectArrow.SetActive(false);
		m_pNewObjectXmark.SetActive(false);
        m_pStageLimitObj.SetActive(false);
        m_pWidthLimitObj.SetActive(false);
        
        // Resource capacities are recomputed because placed or changed facilities may alter them.
        m_pGlobalVal.UpdateMaxManaValue();
        m_pGlobalVal.UpdateMaxGoldValue();
        m_pGlobalVal.UpdateMaxResourceValue();
        m_pInfomationMenuMng.Reflesh();
		UpdateBadgeValue();
        m_pMapMng.SetCollectButtonTouch(true);
		m_pMapMng.UpdateFacilityUpgradeIcon();
		// The editor always ends in Standby.
		m_eState = MapEditorState.Standby;
    }

    //-----------------------------------------
    private bool _UpdateCameraControl()
    //-----------------------------------------
    {
        // Pans by drag and zooms by pinch, then clamps zoom and position. It always returns false.
        bool    bCameraMove = false;
        Vector3 vV = new Vector3();

		// No camera input while an object is touched or the shop or facility menu is open.
		if( m_pTouchObject )
		{
			return false;
		}
		if( m_eState == MapEditorState.ShopMenu || m_eState == MapEditorState.FacilityMenu )
		{
			return false;
		}
		if( !m_pInputMng.IsTouchGUI() && m_pInputMng.IsTouch() )
        {
			var inputStatus = m_pInputMng.GetState();
			// Touch begin records the screen point and its world position as the drag anchor.
			if (inputStatus == InputManager.State.Begin) {
				m_vOldTouchPos =
					m_pInputMng.GetTouchPos();
				
				m_vOldTouchPos.z =
					- m_vCameraPos.z;
				
				m_vTempCameraPos =
					Camera.main.ScreenToWorldPoint(
						m_vOldTouchPos
					);
			} else if ( inputStatus == InputManager.State.Moved)
			{
				if( m_eCameraState == MapEditorCameraState.None)
				{
					Vector3 pos = m_pInputMng.GetTouchPos();
					pos.z = - m_vCameraPos.z;
					
					Vector3 worldPos =
						Camera.main.ScreenToWorldPoint(
							pos
						);

					
					// Panning starts only once the finger leaves the 10-unit tolerance, and it
					// drops any touched object.
					if( !m_pGlobalVal.CheckVector3(
							m_vOldTouchPos,
							pos,
							10.0f))
					{
						
						m_pTouchObject = null;
						m_pTouchModelBaseClass = null;
						m_eCameraState = MapEditorCameraState.CameraMove;
						
					}
				}
				if( m_eCameraState == MapEditorCameraState.CameraMove)
				{
					Vector3 pos = m_pInputMng.GetTouchPos();
					pos.z = - m_vCameraPos.z;
					
					Vector3 worldPos =
						Camera.main.ScreenToWorldPoint(
							pos
						);
				
					
					// The camera moves 75% of the gap between the anchor and the point under the
					// finger each frame. Because that point moves with the camera, a gap of 8
					// becomes 2 next frame.
					vV = (m_vTempCameraPos - worldPos) * 0.75f;
					vV.z = 0.0f;
					bCameraMove = true;
				}
			}else if ( inputStatus == InputManager.State.Ended)
			{
				if( m_eCameraState == MapEditorCameraState.CameraMove || m_eCameraState == MapEditorCameraState.CameraPinch)
				{
					// At the end of a pan or pinch, the camera position and size are cached as the
					// base for the next gesture.
					m_vCameraPos = Camera.main.transform.position;
					m_fOrthoSize = Camera.main.orthographicSize;
				}
				m_eCameraState = MapEditorCameraState.None;
			}else if ( inputStatus == InputManager.State.Pinch)
            {
                m_eCameraState = MapEditorCameraState.CameraPinch;
				m_pTouchObject = null;
				m_pTouchModelBaseClass = null;
                // Pinch scales the cached size: a base of 30 with a pinch value of 0.8 gives 24.
                float fCamOrloSize = m_fOrthoSize *	m_pInputMng.GetPinchValue();
				if( Camera.main.orthographicSize >= fCamOrloSize )
				{
					vV.y = vV.y * 1.5f;
				}
				Camera.main.orthographicSize = fCamOrloSize;
				bCameraMove = true;
			}
        }

		//限界
		if( Camera.main.orthographicSize < 15.0f )
		{
			// Sizes below 15 snap up to at least 12 and then creep up by 0.25 per call. Sizes of
			// 50 or more shrink by 0.5 per call, with an upper cap of 57.
			Camera.main.orthographicSize += 0.25f;
			if( Camera.main.orthographicSize < 12.0f )
			{
				Camera.main.orthographicSize = 12.0f;
			}
		}
		if( Camera.main.orthographicSize >= 50.0f )
		{
			Camera.main.orthographicSize -= 0.5f;
			if( Camera.main.orthographicSize > 57.0f )
			{
				Camera.main.orthographicSize = 57.0f;
			}
		}

		if( bCameraMove )
		{
			// Pan bounds depend on zoom. At size 15: width range 52 × 1.5 = 78, height 110 + 19 =
			// 129. At size 45 with fWidth 1: width 26, height 98, bottom 12. At exactly 30: 52,
			// 110 and 0.
			Vector3 v3Val = Camera.main.transform.position + vV;

			float fCamWidthRate		= 1.0f;
			float fCamOrtho			= 1.0f;
			float fCamWidthRange	= 52.0f;
			float fCamHRange		= 110.0f;
			float fCamYOffset		= 0.0f;
			float fWidth			= 1.0f;
			// These two 4:3 resolutions widen the horizontal range, but only in the zoomed-out
			// branch.
			if(( Screen.width == 2048 && Screen.height == 1536 ) || ( Screen.width == 1024 && Screen.height == 768 ) )
			{
				fWidth = 1.3f;
			}

			if( Camera.main.orthographicSize < 30.0f )
			{
				float fMin = 1.0f;
				float fMax = 19.0f;
				fCamWidthRate = fMin + ( 1.0f - (Camera.main.orthographicSize / 30.0f) );
				fCamOrtho = 15.0f / Camera.main.orthographicSize;
				fCamWidthRange = fCamWidthRange * fCamWidthRate;
				fCamHRange = fCamHRange + ( fMax * fCamOrtho );
			}
			else if( Camera.main.orthographicSize > 30.0f )
			{
				float fMin = 1.0f;
				float fMax = 16.0f;
				fCamWidthRate = fMin + ( fWidth - (Camera.main.orthographicSize / 30.0f) );
				fCamOrtho = ( Camera.main.orthographicSize - 30.0f ) / 20.0f;
				fCamWidthRange = fCamWidthRange * fCamWidthRate;
				fCamHRange = fCamHRange - ( fMax * fCamOrtho );
				fCamYOffset = fMax * fCamOrtho;
			}

			// The position is clamped to ±fCamWidthRange horizontally and between fCamYOffset and
			// fCamHRange vertically.
			if( v3Val.x < -fCamWidthRange )
			{
				v3Val.x = -fCamWidthRange;
			}
			if( v3Val.x > fCamWidthRange )
			{
				v3Val.x = fCamWidthRange;
			}

			if( v3Val.y < fCamYOffset )
			{
				v3Val.y = fCamYOffset;
			}
			if( v3Val.y > fCamHRange )
			{
				v3Val.y = fCamHRange;
			}
			Camera.main.transform.position = v3Val;

			// 背景を動かす
			m_pMountainObj.transform.localPosition = new Vector3( Camera.main.transform.position.x * 0.2f, 0.0f, 30.0f);
			// Parallax: the mountains follow the camera x at 0.2 and the sky at 0.3.
			m_pSkyObj.transform.localPosition = new Vector3( Camera.main.transform.position.x * 0.3f, 0.0f, 40.0f);
		}

		// Always returns false, even when the camera moved.
		return false;
    }

}
