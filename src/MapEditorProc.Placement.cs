/*
 * Runs the per-frame update of the map editor while one facility is being newly placed or moved.
 * `_UpdateObjCreateAndMove` does four things each frame: it blinks the edited object, acts on the
 * button stored in `m_eSelectButton` by opening dialogs or menus or switching `m_eState`,
 * refreshes whether a staircase may be added below a block, and drags the object with the finger.
 * From there it hands off to `_UpdateObjDecide` or `_UpdateObjCancel`. `_UpdateObjDecide`
 * re-creates the facility under the map manager, charges costs, syncs, and saves.
 * `_UpdateObjCancel` puts a moved facility back where it was. Both finishers depend on shared
 * state: the edit copy (`m_pNewObject` / `m_pNewObjectBaseClass`), the pre-move position
 * (`m_sOldBlockPos` / `m_vOldBlockWorldPos`), `m_bStorageMenu`, and whether `m_eState` is
 * `CreateObj` or `ObjMove`. Both destroy the edit copy and null those fields, ending the edit
 * session. Every path in the three methods returns false.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LitJson;

//マップエディット遷移イベント
public partial class MapEditorProc : MonoBehaviour
{
	//更新：マップ配置物作成と移動状態
	private bool _UpdateObjCreateAndMove()
	{
		// Blink only while an edit copy exists. The tint factor is 1 minus 0.3 times the sine of
		// `m_fSelectColorVal` in degrees, so it swings between 1.0 and 0.7.
		if( m_pNewObjectBaseClass ){
			//新規オブジェへの点滅
			m_pNewObjectBaseClass.SetBlackColor( 1.0f - Mathf.Sin( m_fSelectColorVal * Mathf.Deg2Rad ) * 0.3f );
			// The angle advances 5 degrees per call and wraps at 180, giving a 36-call cycle.
			// Angle 0 gives 1.0, angle 90 gives 0.7 (the darkest), and angle 175 is back near 1.0.
			m_fSelectColorVal += 5.0f;
			if( 180.0f <= m_fSelectColorVal ){
				m_fSelectColorVal = 0.0f;
			}
		}

		//オペレーションメニューでの選択
		if( m_eSelectButton == TouchObject.OnBtn ){
			// Clear the button first so the same press is handled only once, even when the
			// placement below is refused.
			m_eSelectButton = TouchObject.None;
			//新規オブジェのX印がついていなければ、配置する
			bool YCheck = false;
			// Check that both coordinates of the block position lie inside the world grid: 0 ≤ x <
			// width and 0 ≤ y < height. `YCheck` ends up true only when all four tests pass.
			if( 0 <= m_pNewObjectBaseClass.GetBlockPos().x ){
				if( m_pNewObjectBaseClass.GetBlockPos().x < m_pMapMng.GetWorldBlockWidthNum() ){
					if( 0 <= m_pNewObjectBaseClass.GetBlockPos().y ){
						if( m_pNewObjectBaseClass.GetBlockPos().y < m_pMapMng.GetWorldBlockHeightNum() ){
							YCheck = true;
						}
					}
				}
			}
			// Commit only when the X mark from the drag code is hidden and the position is in
			// range. Otherwise the press is dropped and the frame continues to the stair check and
			// touch handling.
			if( !m_pNewObjectXmark.activeSelf && YCheck ){	//X印がOFF
				return _UpdateObjDecide();
			}
		}
		else if( m_eSelectButton == TouchObject.NoBtn ){
			// Keep the pressed button in `m_ePrevSelectBtn`, because `m_eSelectButton` is reset on
			// the next line.
			m_ePrevSelectBtn = m_eSelectButton;
			m_eSelectButton = TouchObject.None;
			//キャンセルボタンだったら、何もせずSelectEndへ遷移
			if( !m_pNewObjectBaseClass.IsCompleteData() ){
				m_eState = MapEditorState.UpgradeCanselMenuInit;
				return false;
			}

			// 倉庫メニューから呼ばれていたら、ダイアログは出さない
			if( m_bStorageMenu ){
			}
			else if( m_pOparationMenuMng.GetModeType() == OperationMenuMode.Create || m_pOparationMenuMng.GetModeType() == OperationMenuMode.CreateStairs ){
			}
			else if( m_pNewObjectBaseClass.GetFacilityType() == FacilityType.Training ){
				//訓練場なら確認ダイアログ出す
				string CharacterName = string.Empty;
				// Storage-menu sessions and `Create` / `CreateStairs` modes skip every dialog
				// below and go straight to `_UpdateObjCancel`. For a training ground, the dialog
				// names what is being trained.
				TrainingClass pTClass = (TrainingClass)m_pNewObjectBaseClass;
				// A `MAGIC` character type takes its name from the magic table, using the ground's
				// magic type. Every other type uses the character table.
				if( pTClass.GetCharacterType() != CharacterType.MAGIC ){
					CharacterName = CharacterManager.Instance.GetCharaInfo( pTClass.GetCharacterType() ).GetName();
				}else{
					CharacterName = MagicManager.Instance.GetMagicTypeInfo( pTClass.GetMagicType() ).GetMagicName();
				}
				//訓練停止
				pTClass.SetUpgradeStop( true );
				// Training is paused before the cancel dialog opens. `SetUpgradeStop(false)` in
				// the crystal branch is the call that resumes it.
				m_pDialogBoxObj.SetActive( true );
				m_pDialogBoxMng.Initialize( BtnType.SelectBtn, m_pMsg.GetText(Msg.DLG_TRAINING_CANCEL_TITLE), m_pMsg.GetText(Msg.DLG_TRAINING_CANCEL_MSG, CharacterName), false );
				m_eState = MapEditorState.DialogBox;
				return false;
			}
			//アップグレード中なら確認ダイアログ出す
			else if( m_pNewObjectBaseClass.GetFacilityType() == FacilityType.HeroBase ){
				// For a hero base, queued rank-ups take precedence over the upgrade dialog. When
				// the first check has no queued heroes and the second does not apply, control
				// reaches `_UpdateObjCancel` without a dialog.
				HeroBaseClass pHClass = (HeroBaseClass)m_pNewObjectBaseClass;
				UpgradeHeroData pHRankUp = pHClass.GetUpgradeData();
				// ランクアップ優先
				if( 0 < pHRankUp.GetUpgradeHeroNum() ){
					m_pDialogBoxObj.SetActive(true);
					m_pDialogBoxMng.Initialize( BtnType.SelectBtn, m_pMsg.GetText(Msg.DLG_HERO_RANKUP_CANCEL_TITLE), m_pMsg.GetText(Msg.DLG_HERO_RANKUP_CANCEL_MSG), false );
					m_eState = MapEditorState.DialogBox;
					return false;
				}
				else if( !pHClass.IsCompleteData() ){
					m_pDialogBoxObj.SetActive( true );
					m_pDialogBoxMng.Initialize( BtnType.SelectBtn, m_pMsg.GetText(Msg.DLG_FCT_UPGRADE_CANCEL_TITLE), m_pMsg.GetText(Msg.DLG_FCT_UPGRADE_CANCEL_MSG), false );
					m_eState = MapEditorState.DialogBox;
					return false;
				}
			}
			else if( m_pNewObjectBaseClass.GetFacilityType() == FacilityType.AlchemyLab ){
				// An alchemy lab always asks for confirmation once it is complete; its text comes
				// straight from `MessageManager`.
				string sTitle = MessageManager.Instance.GetText(Msg.DLG_ALCHEMY_CONVERT_CANCEL_TITLE);
				string sBody = MessageManager.Instance.GetText(Msg.DLG_ALCHEMY_CONVERT_CANCEL_MES);
				m_pDialogBoxObj.SetActive( true );
				m_pDialogBoxMng.Initialize( BtnType.SelectBtn, sTitle, sBody, false );
				m_eState = MapEditorState.DialogBox;

				return false;
			}
			// Facility types without a dialog above are cancelled immediately.
			return _UpdateObjCancel();
		}
		else if( m_eSelectButton == TouchObject.ManaCollection ){
			m_eSelectButton = TouchObject.None;
			// Collecting needs a completed pump; an unfinished one ignores the press.
			if( !m_pNewObjectBaseClass.IsCompleteData() ){
				//ちゃんと万ポンプがあれば、マナを取得する
				return false;
			}
			// The cast assumes this button is shown only for mana pumps.
			ManaPompClass pManaClass = (ManaPompClass)m_pNewObjectBaseClass;
			//マナを回収
			pManaClass.GetMana();
			//最大数の更新
			GlobalVariable.Instance.UpdateMaxManaValue();
			// Unlike most branches, collection does not return. The frame goes on to the stair
			// check and touch handling.
			m_pInfomationMenuMng.Reflesh();
		}
		else if( m_eSelectButton == TouchObject.GoldCollection ){
			m_eSelectButton = TouchObject.None;
			if( !m_pNewObjectBaseClass.IsCompleteData() ){
				//ちゃんと万ポンプがあれば、ゴールドを取得する
				return false;
			}
			GoldPompClass pGoldClass = (GoldPompClass)m_pNewObjectBaseClass;
			//ゴールドを回収
			pGoldClass.GetGold();
			//最大数の更新
			GlobalVariable.Instance.UpdateMaxGoldValue();
			m_pInfomationMenuMng.Reflesh();
		}
		else if( m_eSelectButton == TouchObject.Employ ){
			m_eSelectButton = TouchObject.None;
			// The employ button does nothing until the facility is complete.
			if( !m_pNewObjectBaseClass.IsCompleteData() ){
				//ちゃんと酒場があれば、雇用メニューを展開
				return false;
			}
			//メニューをすべて隠す
			_MenuAllDispOFF();
			// When the tutorial is waiting on the employ button, pressing it advances the tutorial
			// by one step.
			if( this.m_pTutorialMng.GetNowParam() == TutorialParam.KOYOU_BTN ){
				//チュートリアルのステップを勧める
				this.m_pTutorialMng.NextStep();
			}
			// Only an inn or a guard camp opens a menu and changes `m_eState`. For other types,
			// the menus are hidden by `_MenuAllDispOFF` but the state stays the same.
			if( m_pNewObjectBaseClass.GetFacilityType() == FacilityType.Inn ){
				m_pInfomationUiObj.SetActive( false );

				// The reset message goes to each menu's children before the menu is deactivated.
				// `DontRequireReceiver` lets children without the handler ignore it.
				m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
				m_pTopMenuObj.SetActive( false );
				m_pFacilityMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
				m_pFacilityMenuObj.SetActive( false );
				m_pSubEditorMenuObj.SetActive( false );

				//雇用メニューを開く
				m_pUnitProductionMenuObj.SetActive( true );
				// The unit menu gets the inn's level, unit data, employ count, and the edit copy
				// itself.
				InnClass pInnClass = (InnClass)m_pNewObjectBaseClass;
				m_pUnitProductionMenuMng.Initialize( pInnClass.GetLevel(), pInnClass.GetUnitData(), ((InnClass)pInnClass).GetEmployNum(), m_pNewObjectBaseClass );
				m_eState = MapEditorState.EmployMenu;
			}
			else if( m_pNewObjectBaseClass.GetFacilityType() == FacilityType.GuardCamp ){
				// The guard camp menu receives only the edit copy and reads the rest from it.
				m_pInfomationUiObj.SetActive(false);

				m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
				m_pTopMenuObj.SetActive( false );
				m_pFacilityMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
				m_pFacilityMenuObj.SetActive( false );
				m_pSubEditorMenuObj.SetActive( false );

				//雇用メニューを開く
				m_pGuardCampMenuObj.SetActive(true);
				m_pGuardCampMenuMng.Initialize( m_pNewObjectBaseClass );
				m_eState = MapEditorState.GuardCampMenu;
			}
			//当たり判定表示初期化
			m_pNewObjectBaseClass.ReleaseAttackZoneZoc();
			// タッチを一時止める
			m_pMapMng.SetCollectButtonTouch( false );
			// Collect-button touches stay paused until `_UpdateObjDecide` or `_UpdateObjCancel`
			// calls `SetCollectButtonTouch(true)`.
			return false;
		}
		else if( m_eSelectButton == TouchObject.Labo ){
			m_eSelectButton = TouchObject.None;
			if( !m_pNewObjectBaseClass.IsCompleteData() ){
				//ちゃんとラボがあれば、設計室メニューを展開
				return false;
			}
			//メニューをすべて隠す
			_MenuAllDispOFF();
			// Same hide sequence as the employ menus, then the design-room menu opens at the lab's
			// level.
			m_pInfomationUiObj.SetActive(false);

			m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
			m_pTopMenuObj.SetActive( false );
			m_pFacilityMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
			m_pFacilityMenuObj.SetActive( false );
			m_pSubEditorMenuObj.SetActive( false );

			//設計室メニューを開く
			m_pLaboMenuObj.SetActive( true );
			// The design-room menu is set up from the facility level alone.
			m_pLaboMenuMng.Initialize( m_pNewObjectBaseClass.GetLevel() );
			m_eState = MapEditorState.LaboMenu;
			//当たり判定表示初期化
			m_pNewObjectBaseClass.ReleaseAttackZoneZoc();
			// タッチを一時止める
			m_pMapMng.SetCollectButtonTouch( false );
			return false;
		}
		else if( m_eSelectButton == TouchObject.Magic ){
			m_eSelectButton = TouchObject.None;
			if( !m_pNewObjectBaseClass.IsCompleteData() ){
				//ちゃんとラボがあれば、設計室メニューを展開
				return false;
			}
			//メニューをすべて隠す
			_MenuAllDispOFF();
			// The magic production menu opens with the same hide sequence, fed by the magic lab's
			// employ data.
			m_pInfomationUiObj.SetActive(false);

			m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
			m_pTopMenuObj.SetActive( false );
			m_pFacilityMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
			m_pFacilityMenuObj.SetActive( false );
			m_pSubEditorMenuObj.SetActive( false );

			// 魔法メニューを開く
			m_pMagicProductionObj.SetActive( true );
			// The cast assumes this button appears only on magic labs.
			MagicLaboClass pClass = (MagicLaboClass)m_pNewObjectBaseClass;
			m_pMagicProductionMng.Initialize( pClass.GetMagicEmployData(), m_pNewObjectBaseClass );
			m_eState = MapEditorState.MagicProductionMenu;
			//当たり判定表示初期化
			m_pNewObjectBaseClass.ReleaseAttackZoneZoc();
			// タッチを一時止める
			m_pMapMng.SetCollectButtonTouch( false );
			return false;
		}
		else if( m_eSelectButton == TouchObject.InfoBtn ){
			m_eSelectButton = TouchObject.None;
			// The info menu is built in `FactoryInfomationMenuInit`; this branch only switches
			// state.
			m_eState = MapEditorState.FactoryInfomationMenuInit;
			return false;
		}
		else if( m_eSelectButton == TouchObject.UpgradeBtn ){
			int NowLevel, MaxLevel;
			FacilityType pNextUpgradeType = m_pNewObjectBaseClass.GetFacilityType();
			m_eSelectButton = TouchObject.None;
			// Staircase blocks share the plain `Block` item entry, so their maximum level is read
			// from `Block`.
			if( m_pMapMng.IsBlockStaircaseType( pNextUpgradeType ) ){
				pNextUpgradeType = FacilityType.Block;
			}
			FacilityItem pItem = FacilityItemManager.Instance.GetItem( pNextUpgradeType );
			NowLevel = m_pNewObjectBaseClass.GetLevel();
			MaxLevel = pItem.GetMaxLevel();
			// Open the upgrade menu only while the next level stays below the maximum. With a
			// maximum of 10, level 8 opens it (9 < 10) and level 9 does not, so the press falls
			// through.
			if( NowLevel + 1 < MaxLevel ){
				m_eState = MapEditorState.FactoryUpgradeMenuInit;
				return false;
			}
		}
		else if( m_eSelectButton == TouchObject.CrystalBtn ){
			m_eSelectButton = TouchObject.None;
			// An unfinished facility opens the time-shortening menu instead.
			if( !m_pNewObjectBaseClass.IsCompleteData() ){
				m_eState = MapEditorState.UpgradeShorteningMenuInit;
				return false;
			}
			// 訓練所の場合はアップグレードを止める
			else if( m_pNewObjectBaseClass.GetFacilityType() == FacilityType.Training ){
				// A completed training ground is priced in crystals by the time left on its
				// training; other completed types ignore this button.
				int NeedCrystal = 0;
				string CharacterName = string.Empty;
				TrainingClass pTClass = (TrainingClass)m_pNewObjectBaseClass;
				if( pTClass.GetCharacterType() != CharacterType.MAGIC ){
					CharacterName = CharacterManager.Instance.GetCharaInfo( pTClass.GetCharacterType() ).GetName();
				}else{
					CharacterName = MagicManager.Instance.GetMagicTypeInfo( pTClass.GetMagicType() ).GetMagicName();
				}
				// 時間からクリスタル数を計算させる
				m_pCrystalManager.SetParam( 5, 1 );
				// Convert the remaining training time, measured to the training completion date,
				// into a crystal count. `SetLastCrystal` keeps that count on the crystal manager
				// for later use.
				NeedCrystal = m_pCrystalManager.GetCrystalToCompTime( pTClass.GetCharaCompleteDate() );
				// 時間数(残り分)をクリスタルに変換して一応保持しておく
				m_pCrystalManager.SetLastCrystal( NeedCrystal );
				//訓練継続
				pTClass.SetUpgradeStop( false );

				// Training is resumed before the dialog opens, which reverses any earlier pause
				// from the cancel path.
				m_pDialogBoxObj.SetActive( true );
				m_pDialogBoxMng.Initialize( BtnType.SelectBtn, m_pMsg.GetText(Msg.DLG_RESEARCH_SHOTEN_TITLE), 
				                           m_pMsg.GetText(Msg.DLG_RESEARCH_SHOTEN_MSG, NeedCrystal.ToString(), CharacterName), false );
				m_eState = MapEditorState.DialogBox;
				return false;
			}
		}
		else if( m_eSelectButton == TouchObject.Turn ){
			// After the facility is flipped, it is queued again as `UPDATE`, because a flip can
			// also happen during a move.
			m_eSelectButton = TouchObject.None;
			//施設を反転させる
			m_pMapMng.FacilityTurnOver( m_pNewObjectBaseClass );
			// 施設アップグレード情報更新(移動しているときに回転ができるかもしれないので再度登録)
			m_pAutoUploadProc.AddSyncData( SYNC_DATA_TYPE.UPDATE, m_pNewObjectBaseClass.GetBlockPos(), m_pNewObjectBaseClass );
			return false;
		}
		else if( m_eSelectButton == TouchObject.Hero ||
		         m_eSelectButton == TouchObject.HeroUp ){
			// `m_ePrevSelectBtn` lets the code below tell `Hero` from `HeroUp` after
			// `m_eSelectButton` is cleared. It is reset to `None` at the end of the branch.
			m_ePrevSelectBtn = m_eSelectButton;
			m_eSelectButton = TouchObject.None;

			//ちゃんと酒場があれば、雇用メニューを展開
			if( !m_pNewObjectBaseClass.IsCompleteData() ){
				return false;
			}
			HeroBaseClass pClass = (HeroBaseClass)m_pNewObjectBaseClass;
			
			//メニューをすべて隠す
			_MenuAllDispOFF();
			m_pInfomationUiObj.SetActive( false );
			
			m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
			m_pTopMenuObj.SetActive( false );
			m_pFacilityMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
			m_pFacilityMenuObj.SetActive( false );
			m_pSubEditorMenuObj.SetActive( false );

			// Both buttons open the same hero menu. Only `Hero` can advance the tutorial step.
			if( m_ePrevSelectBtn == TouchObject.Hero ){
				//チュートリアルのステップを勧める
				if( this.m_pTutorialMng.GetNowParam() == TutorialParam.HERO_BTN ){
					m_pTutorialMng.NextStep();
				}
				//ヒーローはメニューも独立
				m_eState = MapEditorState.HeroMenu;
				m_pHeroMenuObj.SetActive(true);
				m_pHeroMenuMng.Initialize( pClass );
			}else{
				//ヒーローはメニューも独立
				m_eState = MapEditorState.HeroMenu;
				m_pHeroMenuObj.SetActive(true);
				m_pHeroMenuMng.Initialize( pClass );
			}

			// Clear the stored button so a later dialog does not see a stale `Hero` value.
			m_ePrevSelectBtn = TouchObject.None;
			// タッチを一時止める
			m_pMapMng.SetCollectButtonTouch( false );
			return false;
		}
		else if( m_eSelectButton == TouchObject.BoostBtn ){
			// The boost dialog is skipped when a boost is already running.
			m_eSelectButton = TouchObject.None;

			//既にブーストかかっていたらダイアログは表示しない
			if( m_pNewObjectBaseClass.IsBoost() == true ){
				return false;
			}
			string strMessage = string.Empty;
			string strProduction = string.Empty;
			string strBoostTime = string.Empty;
			string strBoostValue = string.Empty;
			int crystal = 0;

			//ブーストの情報を表示する
			FacilityItem pFacilityItem = FacilityItemManager.Instance.GetItem( m_pNewObjectBaseClass.GetFacilityType() );
			FacilityLevelInfo pFacilityLevelInfo = FacilityItemManager.Instance.GetLevelInfo( pFacilityItem.GetItemID() );
			FacilityLevelItem pFacilityLevelItem = pFacilityLevelInfo.GetItem( m_pNewObjectBaseClass.GetLevel() );
			// The crystal price comes from the level table entry for the facility's current level.
			crystal = pFacilityLevelItem.GetPramC();
			strBoostValue = m_pMsg.GetText(Msg.DLG_BOOST_VALUE, pFacilityItem.GetParam3().ToString());
			// `TimeSpan.Hours` is only the hour component (0 to 23), not the total hours.
			strBoostTime = m_pMsg.GetText(Msg.DLG_BOOST_TIME, pFacilityItem.GetBoostTime().Hours.ToString());
			if( m_pNewObjectBaseClass.GetFacilityType() == FacilityType.ManaPomp ){
				strProduction = m_pMsg.GetText(Msg.DLG_BOOST_MANA);
			}else if( m_pNewObjectBaseClass.GetFacilityType() == FacilityType.GoldPomp ){
				strProduction = m_pMsg.GetText(Msg.DLG_BOOST_GOLD);
			}else if( m_pNewObjectBaseClass.GetFacilityType() == FacilityType.Inn ){
				strProduction = m_pMsg.GetText(Msg.DLG_BOOST_PRODUCT);
			}else if( m_pNewObjectBaseClass.GetFacilityType() == FacilityType.HeroBase ){
				strProduction = m_pMsg.GetText(Msg.DLG_BOOST_WAIT_TIME);
			}

			// Types other than mana pump, gold pump, inn and hero base pass an empty production
			// string into the label.
			strProduction = m_pMsg.GetText(Msg.DLG_BOOST_LABEL, strProduction);
			strMessage = strProduction + strBoostTime + strBoostValue;

			m_pDialogBoxObj.SetActive( true );
			// A crystal-button dialog shows the crystal price on its button.
			m_pDialogBoxMng.Initialize( BtnType.CrystalBtn, m_pMsg.GetText(Msg.DLG_BOOST_TITLE), strMessage, false, crystal );
			m_eState = MapEditorState.DialogBox;
			return false;
		}
		else if( m_eSelectButton == TouchObject.StairsBtn ){
			// The button is acted on only when the operation menu reports the stairs button as
			// usable.
			m_eSelectButton = TouchObject.None;
			//現在選択されている施設が階段だったら表示切替
			if( false == m_pOparationMenuMng.IsStairsBtn() ){
				return false;
			}
			//現在の施設タイプを取得(新規作成以外は階段を他の施設に移動することはできない)
			FacilityType NowType = FacilityType.Block;
			// When a new staircase is being created (and not from storage), the type comes from
			// the shop item. Otherwise it comes from the placed object.
			if( m_pOparationMenuMng.GetModeType() == OperationMenuMode.CreateStairs &&
			    !m_bStorageMenu ){
				NowType = m_eNewItemID.GetFacilityType();
			}else{
				NowType = m_pNewObjectBaseClass.GetFacilityType();
			}
			//各施設への移動
			if( m_pMapMng.IsBlockType( NowType ) ){
				//ブロックへの移動
				if( NowType == FacilityType.BlockStaircaseL || NowType == FacilityType.BlockStaircaseR ){
					//ブロックへの移動(階段削除)
					//二個目の設置可能チェック(主に新規作成)
					if( m_pOparationMenuMng.GetModeType() != OperationMenuMode.CreateStairs ){
						// Outside `CreateStairs` mode, removing a staircase first checks the row
						// with `CheckToBlockStaircase`. A false result shows an error and leaves
						// the staircase in place.
						if( false == m_pMapMng.CheckToBlockStaircase( m_pNewObjectBaseClass.GetBlockPos().y ) ){
							//メッセージボックス
							m_pMessageBoxMng.InitMessage( m_pMsg.GetText(Msg.DLG_CREATE_ERROR) );
							return false;
						}
					}
					//階段削除
					GameObject pStaircase = (GameObject)m_pNewObjectBaseClass.transform.FindChild("Staircase").gameObject;
					Destroy( pStaircase );
					//ブロックの種別を置き換える
					NowType = FacilityType.Block;
				}else{
					//ブロックへの移動(階段追加)
					//データベースから現在の施設と同じレベルのブロック施設IDを取得
					FacilityItem pItem = FacilityItemManager.Instance.GetItem( FacilityType.FacilityStart );
					// The staircase level comes from integer division: level / split level + 1.
					// For example, level 7 with a split of 3 gives 2 + 1 = 3.
					GameObject pNewStaircase = MapManager.Instance.CreateFacility( 0, 0, FacilityType.FacilityStart, (m_pNewObjectBaseClass.GetLevel() / pItem.GetSplitLevel()) + 1, true );
					//親子関係を構築
					pNewStaircase.name = "Staircase";
					pNewStaircase.transform.parent = (Transform)m_pNewObjectBaseClass.transform;
					// The child is placed by local position, so it follows the block. Scale is
					// reset to 1.
					pNewStaircase.transform.localPosition = new Vector3( 0.0f, -11.0f, -1.0f );		//ブロック側で製作すると、親の影響を受けて訳のわからん挙動する
					pNewStaircase.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
					//親とこの関数の初期化をしてあげる
					pNewStaircase.GetComponent<FacilityBaseClass>().InitFacility();
					pNewStaircase.GetComponent<FacilityBaseClass>().InitEditMode();
					pNewStaircase.GetComponent<FacilityBaseClass>().SetCollider( false );
					NowType = FacilityType.BlockStaircaseL;
				}
				//施設の作成モードが作成だったら変数を変える
				if( m_pOparationMenuMng.GetModeType() == OperationMenuMode.CreateStairs ){
					// In creation mode, `m_eNewItemID` is switched to the shop item for the new
					// type, so later cost and build-time lookups match the changed object.
					FacilityItem pItem = FacilityItemManager.Instance.GetItem( NowType );
					m_eNewItemID = m_pFacilityItemMng.GetItem( m_eShopMenuKind, pItem.GetItemID() );
				}
				m_pNewObject.GetComponent<FacilityBaseClass>().SetFacilityType( NowType );
				m_pNewObject.GetComponent<FacilityBaseClass>().SetBlockType( NowType );
			}
			//施設アップグレード情報更新
			if( m_eState == MapEditorState.ObjMove ){
				// Only a move of an existing facility syncs here; new objects are sent as `CREATE`
				// when committed.
				m_pAutoUploadProc.AddSyncData( SYNC_DATA_TYPE.UPDATE, m_pNewObjectBaseClass.GetBlockPos(), m_pNewObjectBaseClass );
			}

			// In the stairs tutorial step, pressing the button advances the tutorial and closes
			// the menu window.
			if( this.m_pTutorialMng.GetNowParam() == TutorialParam.STAIRS_BTN ){
				//チュートリアルのステップを勧める
				m_pTutorialMng.NextStep();
				_CloseMenuWindow();

			}
			return false;
		}
		else if( m_eSelectButton == TouchObject.TrapBtn ){
			m_ePrevSelectBtn = m_eSelectButton;
			m_eSelectButton = TouchObject.None;

			// 回収ダイアログ出す
			FacilityItem pFacilityItem = FacilityItemManager.Instance.GetItem( m_pNewObjectBaseClass.GetFacilityType() );
			FacilityLevelInfo pFacilityInfo = FacilityItemManager.Instance.GetLevelInfo( pFacilityItem.GetItemID() );
			FacilityLevelItem pFacilityLevel = pFacilityInfo.GetItem( m_pNewObjectBaseClass.GetLevel() );
			// The recycle dialog charges the first cost entry of the trap's current level, shown
			// and paid as gold.
			m_pDialogBoxObj.SetActive( true );
			m_pDialogBoxMng.Initialize( BtnType.CrystalBtn, m_pMsg.GetText( Msg.DLG_TRAP_RECYCL_TITLE, pFacilityItem.GetName() ), 
			                           m_pMsg.GetText(Msg.DLG_TRAP_RECYCL_MSG, pFacilityLevel.GetCostNum()[0].ToString() ), false, pFacilityLevel.GetCostNum()[0], BtnItemType.Gold );
			m_eState = MapEditorState.DialogBox;
			return false;
		}
		else if( m_eSelectButton == TouchObject.TrapAllBtn ){
			// Total the first cost entry of every trap in use: the edited trap plus every trap in
			// the map's trap list.
			int TotalGold = 0;
			int DataNum;
			m_ePrevSelectBtn = m_eSelectButton;
			m_eSelectButton = TouchObject.None;

			// トラップはダイアログを呼ぶ前に集計する
			if( m_pNewObjectBaseClass.IsTrapUse() ){
				FacilityItem pFacilityItem = FacilityItemManager.Instance.GetItem( m_pNewObjectBaseClass.GetFacilityType() );
				FacilityLevelInfo pFacilityInfo = FacilityItemManager.Instance.GetLevelInfo( pFacilityItem.GetItemID() );
				FacilityLevelItem pFacilityLevel = pFacilityInfo.GetItem( m_pNewObjectBaseClass.GetLevel() );
				TotalGold += pFacilityLevel.GetCostNum()[0];
			}
			{
				DataNum = m_pMapMng.GetTrapDataCount();
				FacilityBaseClass pTrap;
				// For example, an in-use edited trap costing 100, two other in-use traps at 50
				// each, and one unused trap give 200.
				for( int i = 0; i < DataNum; i++ ){
					pTrap = m_pMapMng.GetTrapData( i );
					// The edited trap is skipped in the list so it is not counted twice.
					if( m_pNewObjectBaseClass == pTrap ){
						continue;
					}
					if( pTrap.IsTrapUse() ){
						FacilityItem pFacilityItem = FacilityItemManager.Instance.GetItem( pTrap.GetFacilityType() );
						FacilityLevelInfo pFacilityInfo = FacilityItemManager.Instance.GetLevelInfo( pFacilityItem.GetItemID() );
						FacilityLevelItem pFacilityLevel = pFacilityInfo.GetItem( pTrap.GetLevel() );
						TotalGold += pFacilityLevel.GetCostNum()[0];
					}
				}
			}
			// 回収ダイアログ出す
			m_pDialogBoxObj.SetActive( true );
			m_pDialogBoxMng.Initialize( BtnType.CrystalBtn, m_pMsg.GetText( Msg.DLG_TRAP_ALL_RECYCL_TITLE ),
			                           m_pMsg.GetText( Msg.DLG_TRAP_ALL_RECYCL_MSG, TotalGold.ToString() ), false, TotalGold, BtnItemType.Gold );
			m_eState = MapEditorState.DialogBox;
			return false;
		}
		else if( m_eSelectButton == TouchObject.StorageBtn ){
			// Storing requires the storage button and a completed facility. Otherwise only the
			// attack-zone display is reset.
			if( m_pNewObjectBaseClass.IsStorageDisp() &&
			   m_pNewObjectBaseClass.IsCompleteData() ){
				//倉庫へのボタンがあって、アップグレード中じゃない場合は、倉庫へ
				//施設ブロックタイプ変更
				FacilityType NowType = m_pNewObjectBaseClass.GetFacilityType();
				// Blocks are stored as plain `Block` and walls as `Wall_R`, so the stored item
				// does not keep a staircase or door variant.
				if( m_pMapMng.IsBlockType( NowType ) ){
					//ブロックの時の変更
					NowType = FacilityType.Block;
				}else if( m_pMapMng.IsFacilityWallType( NowType ) ){
					NowType = FacilityType.Wall_R;
				}
				m_pNewObjectBaseClass.SetFacilityType( NowType );
				//施設アップグレード情報更新(ブロックから扉に変形したため一応更新)
				if( m_pMapMng.IsBlockType( NowType ) || m_pMapMng.IsFacilityWallType( NowType ) ){
					// Blocks and walls are re-queued as `UPDATE` because their type may just have
					// been normalised.
					m_pAutoUploadProc.AddSyncData( SYNC_DATA_TYPE.UPDATE, m_pNewObjectBaseClass.GetBlockPos(), m_pNewObjectBaseClass );
				}
				//現在のオブジェの削除
				m_pMapMng.DeleteFacility( m_pNewObject, false );
				//レインボーブリッジ削除
				if( m_pMapMng.IsBlockType( NowType ) ){
					// Removing a block changes its row, so the rainbow bridge is deleted and
					// rebuilt, and side blocks are rebuilt for that row and the one below it.
					int SearchPos = m_pNewObjectBaseClass.GetBlockPos().y;
					m_pMapMng.DeleteRainbowBridgeBlock( SearchPos );
					m_pMapMng.CreateRainbowBridgeBlock( SearchPos );
					//周辺ブロック再生成
					m_pMapMng.CreateSideBlock( SearchPos );
					m_pMapMng.CreateSideBlock( SearchPos - 1 );
					//ブロック配置制限表示
					m_pStageLimitObj.SetActive( false );
					// Both block-limit overlays are hidden, and character AI is rebuilt for the
					// new block layout.
					m_pWidthLimitObj.SetActive( false );
					// キャラAIの再生成
					CharacterManager.Instance.SendCharacterAiRenewal( true );
				}
				//倉庫っぽくデータを放り込む
				m_pGlobalVal.AddStorageItem( m_pNewObjectBaseClass );
				// The storage push is keyed by `m_sOldBlockPos`, the position the facility had
				// before editing began.
				m_pAutoUploadProc.AddStoragePush( m_sOldBlockPos, m_pNewObjectBaseClass );
				//ZOC情報更新
				m_pMapMng.UpdateZocTable( m_pNewObjectBaseClass.GetBlockPos().y, false );
				// ZOC and the facility table are refreshed for the facility's row and the row
				// below it.
				m_pMapMng.UpdateZocTable( m_pNewObjectBaseClass.GetBlockPos().y - 1, false );
				//テーブルの更新
				m_pMapMng.UpdateTable( m_pNewObjectBaseClass.GetBlockPos().y );
				m_pMapMng.UpdateTable( m_pNewObjectBaseClass.GetBlockPos().y - 1 );
				//現在のオブジェクトのZoc消し
				Destroy( m_pNewObject );
				// Unity's `Destroy` takes effect at the end of the frame, so the component can
				// still remove its ZOC model here.
				m_pNewObjectBaseClass.DeleteZocModel();
				m_pNewObject = null;
				m_pNewObjectBaseClass = null;
				//メニュー回りの表示切替
				m_pNewObjectArrow.transform.parent = null;
				m_pNewObjectXmark.transform.parent = null;
				m_pOparationMenuMng.SetFacilityName(null);
				m_pOparationMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
				m_pOparationMenuObj.SetActive( false );
				m_pInfomationUiObj.SetActive( true );				
				m_pTopMenuObj.SetActive( true );
				m_pSubEditorMenuObj.SetActive( true );
				
				m_pNewObjectArrow.SetActive( false );
				m_pNewObjectXmark.SetActive( false );
				UpdateBadgeValue();
				m_eState = MapEditorState.SelectEnd;
			}
			//当たり判定表示の初期化
			m_pMapMng.ReleaseAttackZoneZoc();
			// The button is cleared on both the stored and not-stored paths.
			m_eSelectButton = TouchObject.None;
			return false;
		}
		else if( m_eSelectButton == TouchObject.RemovalBtn ){
			//撤去ボタンがあって、最初の配置でなければ、撤去を許可するメッセージを表示する
			m_eState = MapEditorState.DialogBox;
			// The state changes to `DialogBox` before anything else. The removal price is read
			// from the stage block width table, indexed by the facility level.
			int NowLevel = m_pNewObjectBaseClass.GetLevel();
			StageBlockWidthItem pWidthItem = FacilityItemManager.Instance.GetStageBlockWidthItem( NowLevel );
			int UseNum = pWidthItem.GetCost();
			AssetCostKind UseKind = pWidthItem.GetCostType();
			string CostName = string.Empty;
			// A cost kind outside these four leaves the name empty in the message.
			if( UseKind == AssetCostKind.Mana ){
				CostName = MessageManager.Instance.GetText( Msg.IFO_MANA_NAME );
			}else if( UseKind == AssetCostKind.Gold ){
				CostName = MessageManager.Instance.GetText( Msg.IFO_GOLD_NAME );
			}else if( UseKind == AssetCostKind.Resource ){
				CostName = MessageManager.Instance.GetText( Msg.IFO_RESOURCE_NAME );
			}else if( UseKind == AssetCostKind.Crystal ){
				CostName = MessageManager.Instance.GetText( Msg.IFO_CRYSTAL_NAME );
			}
			// The cost kind's name and amount are filled into the removal message.
			string sTitle = MessageManager.Instance.GetText( Msg.DLG_REMOVAL_TITLE );
			string sMessage = MessageManager.Instance.GetText( Msg.DLG_REMOVAL_MSG, CostName, UseNum.ToString() );
			m_pDialogBoxObj.SetActive( true );
			m_pDialogBoxMng.Initialize( BtnType.SelectBtn, sTitle, sMessage, false );
			m_ePrevSelectBtn = m_eSelectButton;
			m_eSelectButton = TouchObject.None;
			return false;
		}
		else if( m_eSelectButton == TouchObject.AlchemyBtn ){
			//錬成メニュー(資源があっても非表示)
			if( m_pGlobalVal.GetResourceInfoValue().IsMax() ){
				//資源が最大値だったら、何もせず戻る
				m_eSelectButton = TouchObject.None;
				// With resources already at maximum, the alchemy press is dropped.
				return false;
			}else{
				// Every menu is hidden, including the facility menu. It is then reactivated so it
				// can reopen in alchemy mode on this facility.
				m_eState = MapEditorState.AlchemyMenu;
				m_pInfomationUiObj.SetActive( false );

				m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
				m_pTopMenuObj.SetActive( false );
				m_pOparationMenuMng.SetFacilityName(null);
				m_pOparationMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
				m_pOparationMenuObj.SetActive( false );
				m_pFacilityMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
				m_pFacilityMenuObj.SetActive( false );
				m_pSubEditorMenuObj.SetActive( false );

				// Reactivating after the broadcast reset makes the menu start fresh for the
				// alchemy view.
				m_pFacilityMenuObj.SetActive( true );
				m_pFacilityMenuMng.Reset( FacilityAssetMenuKind.Alchemy, m_pNewObjectBaseClass );
				m_ePrevSelectBtn = m_eSelectButton;
				m_eSelectButton = TouchObject.None;
			}
		}
		//階段判定確認(新規作成または階段施設への変更なら)
		if( m_pOparationMenuMng.GetModeType() != OperationMenuMode.CreateStairs &&
		    m_pNewObjectBaseClass.IsBlockObject() == true ){
			//階段の段の数値からブロックのY座標を取得
			int StairsX = m_pNewObjectBaseClass.GetBlockPos().x;
			// A staircase goes in the row under the block. Every cell it would cover in that row
			// must be 0 (empty) in the facility table.
			int StairsY = m_pNewObjectBaseClass.GetBlockPos().y-1;
			//施設の配置テーブルを取得
			int[,] pTable = m_pMapMng.GetFacilityTable();
			//設置可能判定
			bool CanInstall = true;
			// Outside the grid, the stairs button is disabled. For example, a block at x 3, y 5
			// with size 2 checks cells [4,3] and [4,4].
			if( StairsX < 0 || 
			    m_pMapMng.GetWorldBlockWidthNum() <= StairsX ||
			    StairsY < 0 || 
			    m_pMapMng.GetWorldBlockHeightNum() <= StairsY ){
				CanInstall = false;
			}else if( 0 <= StairsY ){
				//範囲内で値が0なら置ける
				for( int j = 0; j < m_pNewObjectBaseClass.GetBlockSize(); j++ ){
					// Any non-zero cell blocks the staircase; the loop does not stop early.
					if( pTable[StairsY, StairsX + j] != 0 ){
						CanInstall = false;
					}
				}
			}else{
				//0以下だとやっぱり置けない
				CanInstall = false;
			}
			// During the tavern-placement tutorial step, the stairs button is always disabled.
			if( m_pTutorialMng.GetNowParam() == TutorialParam.SAKABA_ETC_PLACE ){
				//チュートリアル間はやっぱり置けない
				CanInstall = false;
			}
			//新規作成ブロックでY座標が0以下なら、押せない、追加する
			m_pOparationMenuMng.SetStairsBtn(CanInstall);
		}
		//画面内ならば、ドラッグで施設の移動とスクロール移動を行う
		if( m_pInputMng.IsTouchGUI() == false &&
		   m_bCanNotMove == false &&
		   m_pInputMng.IsTouch() == true ){
			//タッチ開始時、タッチされたオブジェクトの情報を取得
			if( m_pInputMng.GetState() == InputManager.State.Begin ){
				// At touch start, only a ray that hits the edited object itself marks it as
				// grabbed. A touch elsewhere leaves `m_pTouchObject` null, which the release code
				// treats as a cancel tap.
				m_pTouchObject = null;
				m_pTouchModelBaseClass = null;
				// The ray is cast from the main camera through the touch point and reaches 100
				// world units.
				Ray	pRay	=	Camera.main.ScreenPointToRay( m_pInputMng.GetTouchPos() );
				if( Physics.Raycast( pRay, out m_Hit, 100.0f ) ){
					// Grabbing a block refreshes character AI right away.
					if( m_pNewObject == m_Hit.collider.gameObject ){
						m_pTouchObject = m_Hit.collider.gameObject;
						m_pTouchModelBaseClass = (FacilityBaseClass)m_pTouchObject.GetComponent( "FacilityBaseClass" );
						if( m_pTouchModelBaseClass.IsBlockObject() == true ){
							// キャラAIの再生成
							CharacterManager.Instance.SendCharacterAiRenewal( true );
						}
					}
				}
			}
			//タッチ中はタッチした場所で施設が移動する
			else if( m_pInputMng.GetState() == InputManager.State.Moved ){
				// Dragging needs an object grabbed at touch start and is refused for obstacle
				// objects.
				if( m_bCanNotMove == false && 
				   m_pTouchObject &&
				   m_pNewObjectBaseClass.IsObstacleObject() == false ){
					//マップ位置移動
					FacilityBlockPos pFacilityBlock = new FacilityBlockPos();
					Vector3 vTemp = new Vector3();
					Vector3 vWTemp = new Vector3();
					Vector3 vMouse = m_pInputMng.GetTouchPos();
					int PosX = 0, PosY = 0;
					float fModelHeight = 0.0f;
					bool bUpdate = false;
					// Setting z to the negated camera z makes `ScreenToWorldPoint` project onto
					// the plane that distance in front of the camera.
					vMouse.z = -m_vCameraPos.z;
					vWTemp = Camera.main.ScreenToWorldPoint( vMouse );
					//操作対象の当たり判定を消す
					m_pNewObjectBaseClass.ReleaseAttackZoneZoc();

					//チュートリアルのボタンを押している間は、移動しない
					if( this.m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_RIGHT_BLOCK_BTN ||
					    this.m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_LEFT_BLOCK_BTN ||
					    this.m_pTutorialMng.GetNowParam() == TutorialParam.STAIRS_BTN || 
					    this.m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_BTN || 
					    this.m_pTutorialMng.GetNowParam() == TutorialParam.GOLDPOMP_CRYSTAL_BTN ||
					    this.m_pTutorialMng.GetNowParam() == TutorialParam.MANAPOMP_CRYSTAL_BTN ||
					    this.m_pTutorialMng.GetNowParam() == TutorialParam.HEROBASE_CRYSTAL_BTN ||
					    this.m_pTutorialMng.GetNowParam() == TutorialParam.KOYOU_BTN ||
					    this.m_pTutorialMng.GetNowParam() == TutorialParam.MAINBASE_CRYSTAL_BTN ||
					    this.m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_CRYSTAL_BTN ||
					    this.m_pTutorialMng.GetNowParam() == TutorialParam.UPGRADE_BTN ||
					    this.m_pTutorialMng.GetNowParam() == TutorialParam.HERO_BTN ){
						// While any listed tutorial button is awaited, dragging is ignored and the
						// frame ends here.
						return false;
					}
					//移動モードで指が邪魔なので、施設出現位置をずらす
					Vector3 vTutchPos = m_pInputMng.GetTouchPos();
					// The snapping lookups use the touch point shifted 40 pixels down in screen
					// space, per the finger-clearance comment.
					vTutchPos.y -= 40.0f;	//40ピクセル改善
					if( m_pNewObjectBaseClass.IsBlockObject() ){
						///-------------------------------------
						// ブロックの場合
						///-------------------------------------
						//Fix : 2014/02/06 対岸に階段は置けないように修正
						bool IsStaircase = false;
						// Staircase blocks are flagged so the block lookup applies staircase rules
						// to the position.
						if( m_pNewObjectBaseClass.GetFacilityType() == FacilityType.BlockStaircaseL ||
						   m_pNewObjectBaseClass.GetFacilityType() == FacilityType.BlockStaircaseR ){
							IsStaircase = true;
						}
						//タッチ点の修正(タッチ点をオブジェの中央に修正する)
						vWTemp = vWTemp - m_pTouchModelBaseClass.GetModelCenterPos();
						// On success, the object jumps to the snapped position `vTemp`. On
						// failure, `vWTemp` remains the raw touch point minus the model centre, so
						// the object follows the finger freely under an X mark.
						if( m_pMapMng.GetBuildingBlockPosFromMousePos( vTutchPos, m_pTouchModelBaseClass.GetBlockSize(), IsStaircase, false, out vTemp, out pFacilityBlock ) ){
							//設置可能確認
							var TempPos = m_pMapMng.GetMousePosToWorldPos( vTutchPos );
							// Then the stairs button is refreshed for the row under the snapped
							// cell.
							vWTemp = vTemp;
							bUpdate = true;
							//階段が設置不渡かどうか
							if( true == m_pMapMng.GetWorldPos2BlockPoint( TempPos, false, new Vector3(0.0f,0.0f,0.0f), out PosX, out PosY ) ){
								// Step down one row, to the row where a staircase would go.
								PosY--;
								//テーブルからの配置可能チェック
								int[,] pTable = m_pMapMng.GetFacilityTable();
								bool CanInstall = true;
								for( int j = 0; j < m_pTouchModelBaseClass.GetBlockSize(); j++ ){
									// A negative row, or any occupied cell, disables the stairs
									// button.
									if( PosY < 0 || pTable[PosY, PosX + j] != 0 ){
										
										CanInstall = false;
									}
								}
								m_pOparationMenuMng.SetStairsBtn(CanInstall);
							}
						}else{
							//設置不可
							bUpdate = false;
							// An invalid drag position leaves the stairs button enabled.
							m_pOparationMenuMng.SetStairsBtn(true);
						}
					}else{
						///-------------------------------------
						//施設の場合
						//タッチレベル微調整
						vWTemp.y -= m_pTouchModelBaseClass.GetModelSize().y * 0.5f;	//開始点を縦幅一半下げる
						// For non-blocks, the fallback position is lowered by half the model
						// height before the snapping lookup is tried.
						if( m_pMapMng.GetBuildingMapPosFromMousePos( m_pNewObjectBaseClass.GetFacilityType(), vTutchPos, m_pTouchModelBaseClass.GetBlockSize(), false, out vTemp, out pFacilityBlock ) ){
							bUpdate = true;
							//設置ができる場合は配置開始
							if(bUpdate == true){
								//座標を施設の中央座標に移動させる
								vWTemp = vTemp;
								bUpdate = true;
							}
						}else{
							//設置不可
							bUpdate = false;
						}
						//トラップだったら、高さを足し込む
						if( m_pNewObjectBaseClass.IsTrapObject() ){
							// Traps lower the arrow by 4. Its offset above the object becomes 10 −
							// 4 = 6 instead of 10.
							fModelHeight = 4.0f;
						}
					}
					if( bUpdate ){
						//設置できるならば、矢印
						var vTemp0 = new Vector3( 0.0f, 10.0f-fModelHeight, -5.0f );
						// Parenting the arrow keeps it on the object as the object moves.
						m_pNewObjectArrow.transform.parent = m_pNewObject.transform;
						m_pNewObjectArrow.transform.position = m_pNewObject.transform.position + vTemp0;
						m_pNewObjectArrow.SetActive( true );
						m_pNewObjectXmark.SetActive( false );
					}else{
						//設置できないならば、X印
						m_pNewObjectArrow.SetActive( false );
						// An active X mark is what makes the `OnBtn` branch refuse to place.
						m_pNewObjectXmark.SetActive( true );
					}
					// The block position is stored even when the spot is invalid. The `OnBtn`
					// bounds check and the X mark guard against committing it.
					m_pTouchModelBaseClass.SetBlockPos( pFacilityBlock );	//モデルにテーブル用の座標を送る
					vWTemp = _ObjectFitInside( vWTemp );
					// The position goes through `_ObjectFitInside`, then z is fixed at -2 for edit
					// mode.
					vWTemp.z = -2.0f;	//編集モードの時のz位置
					m_pTouchObject.transform.localPosition = vWTemp;
					//移動している時は、施設メニューを隠す
					if( m_eState == MapEditorState.ObjMove){
						m_pOparationMenuObj.SetActive( false );
					}
				}//if( m_bCanNotMove == false &&  m_pNewObjectBaseClass.IsObstacleObject() == false ){
			}
			//タッチ終了時、タッチしてたやつが施設がなければ背景スクロール
			else if( m_pInputMng.GetState() == InputManager.State.Ended ){
				//施設の移動をクリア
				if( m_eState == MapEditorState.ObjMove ){
					//チュートリアルのボタンを押している間は、移動しない
					if( this.m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_RIGHT_BLOCK_BTN ||
					    this.m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_LEFT_BLOCK_BTN ||
					    this.m_pTutorialMng.GetNowParam() == TutorialParam.STAIRS_BTN || 
					    this.m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_BTN || 
					    this.m_pTutorialMng.GetNowParam() == TutorialParam.GOLDPOMP_CRYSTAL_BTN ||
					    this.m_pTutorialMng.GetNowParam() == TutorialParam.MANAPOMP_CRYSTAL_BTN ||
					    this.m_pTutorialMng.GetNowParam() == TutorialParam.HEROBASE_CRYSTAL_BTN ||
					    this.m_pTutorialMng.GetNowParam() == TutorialParam.KOYOU_BTN ||
					    this.m_pTutorialMng.GetNowParam() == TutorialParam.MAINBASE_CRYSTAL_BTN ||
					    this.m_pTutorialMng.GetNowParam() == TutorialParam.UPGRADE_BTN ||
					    this.m_pTutorialMng.GetNowParam() == TutorialParam.INFO_UPGRADE_BTN ||
					    this.m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_CRYSTAL_BTN ||
					    this.m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_CREATE_BTN ||
					    this.m_pTutorialMng.GetNowParam() == TutorialParam.HERO_BTN ){
						return false;
					}
					// On release in move mode, a valid position commits at once. In create mode,
					// the user must still press `OnBtn`.
					if( m_pTouchObject ){
						FacilityBlockPos pFacilityBlock = new FacilityBlockPos();
						Vector3 vTemp = new Vector3();
						Vector3 vMouse = m_pInputMng.GetTouchPos();
						Vector3 vWTemp = new Vector3();
						vMouse.z = -m_vCameraPos.z;
						// The same 40-pixel shift as in the drag code, so the release snaps to the
						// spot shown during the drag.
						vMouse.y -=40;		// 移動モード指が邪魔なので、施設出現位置をずらす
						vWTemp = Camera.main.ScreenToWorldPoint( vMouse );
						
						if( m_pNewObjectBaseClass.IsBlockObject() ){
							//Fix : 2014/02/06 対岸に階段は置けないように修正
							bool IsStaircase = false;
							if( m_pNewObjectBaseClass.GetFacilityType() == FacilityType.BlockStaircaseL ||
							   m_pNewObjectBaseClass.GetFacilityType() == FacilityType.BlockStaircaseR ){
								IsStaircase = true;
							}
							vWTemp = vWTemp - m_pTouchModelBaseClass.GetModelCenterPos();	//タッチ点の修正(タッチ点をオブジェの中央に修正する)
							// Blocks store their new block position before committing. Facilities
							// rely on the position last stored during dragging.
							if( m_pMapMng.GetBuildingBlockPosFromMousePos( vMouse, m_pTouchModelBaseClass.GetBlockSize(), IsStaircase, false, out vTemp, out pFacilityBlock ) ){
								//移動できるならば、オブジェを移動させて、瞬間移動アップデート
								m_pTouchModelBaseClass.SetBlockPos( pFacilityBlock );	//モデルにテーブル用の座標を送る
								return _UpdateObjDecide();
							}
						}else{
							vWTemp.y -= m_pTouchModelBaseClass.GetModelSize().y * 0.5f;	//開始点を縦幅一半下げる
							if( m_pMapMng.GetBuildingMapPosFromMousePos( m_pNewObjectBaseClass.GetFacilityType(), vMouse, m_pTouchModelBaseClass.GetBlockSize(), false, out vTemp, out pFacilityBlock ) ){
								// A failed lookup does not commit; control falls to the empty-tap
								// check below.
								return _UpdateObjDecide();
							}
						}
					}
				}//if( m_eState == MapEditorState.ObjMove  ){
				//施設のない部分をタッチしたらキャンセル
				if( !m_pInputMng.IsTouchGUI() &&
				    m_pTouchObject == null &&
				   m_eCameraState == MapEditorCameraState.None &&
				   m_eState == MapEditorState.ObjMove){
					// A release with nothing grabbed and no camera drag, in move mode, cancels the
					// move.
					return _UpdateObjCancel();
				}
			}//}else if( m_pInputMng.GetState() == InputManager.State.Ended ){
		}else if( m_pInputMng.IsTouch() == true && 
		         m_pInputMng.GetState() == InputManager.State.Ended ){
			//オペレーションメニュー非操作時、施設移動を行っていない時、カメラ非ドラッグ時のみ
			if( m_pInputMng.IsTouchGUI() == false && 
			   m_pTouchObject == null &&
			   m_eCameraState == MapEditorCameraState.None ){
				// This path runs when the drag branch was skipped with a touch off the GUI,
				// meaning movement was locked. Then, in any state, such a tap cancels.
				return _UpdateObjCancel();
			}
		}
		// Presses handled without a return (collection, and alchemy when resources are not full)
		// end here.
		return false;
	}

	//有効なものならば、配置して、配置完了へ遷移
	private bool _UpdateObjDecide()
	{
		// `syncType` starts as `CREATE` but is reassigned before use further down, according to
		// `m_eState`.
		FacilityBaseClass pNewBaseClass;
		System.DateTime ComplateDate;
		SYNC_DATA_TYPE syncType = SYNC_DATA_TYPE.CREATE;
		m_eSelectButton = TouchObject.None;
		if( m_pNewObjectBaseClass.IsBlockObject() ){
			//ブロックを設置できる上限を超えていた場合は、選択モードに戻る
			FacilityBlockPos pNewObjBlock = m_pNewObjectBaseClass.GetBlockPos();
			// Blocks above the row limit `m_iLimit` are refused with a message, and the session
			// stays open.
			if( m_iLimit < pNewObjBlock.y ){
				m_pMessageBoxMng.InitMessage( m_pMsg.GetText(Msg.DLG_CREATE_BLOCK_LIMIT) );
				return false;
			}
			//階段を追加したい同じ段に、ブロックを追加できないようにする
			if( m_pMapMng.IsBlockTypeBlockOnly( m_pNewObjectBaseClass.GetFacilityType() ) ){
				//対象の段に階段がない場合のみ対処を実施
				if( false == m_pMapMng.CheckToBlockStaircase( pNewObjBlock.y ) ){
					//このチェックは作成前なので自段数があふれているか確認
					{
						//テーブルからの配置可能チェック
						int[,] pTable = m_pMapMng.GetFacilityTable();
						// `CanInstall` becomes true when any cell in the row below is already
						// occupied. In this loop that means placement is refused.
						bool CanInstall = false;
						if( m_pTouchModelBaseClass != null ){
							for( int j = 0; j < m_pTouchModelBaseClass.GetBlockSize(); j++ ){
								//範囲外がでたらチェックしない
								if( m_pMapMng.GetWorldBlockHeightNum() <= m_pNewObjectBaseClass.GetBlockPos().y ){
									continue;
								}
								if( m_pMapMng.GetWorldBlockWidthNum() <= m_pNewObjectBaseClass.GetBlockPos().x ){
									continue;
								}
								//配置していた場合は、置けないようにする。
								if( pTable[ m_pNewObjectBaseClass.GetBlockPos().y-1, m_pNewObjectBaseClass.GetBlockPos().x + j ] == 0 ){
									continue;
								}
								// A cell is counted only when the block's position is inside the
								// grid and the table cell at row y−1 is non-zero.
								CanInstall = true;
							}
							// An occupied row below stops placement with an error message.
							if( CanInstall == true ){
								//メッセージを表示
								m_pMessageBoxMng.InitMessage( m_pMsg.GetText(Msg.DLG_CREATE_ERROR) );
								return false;
							}
						}
					}
					//階段を作成する
					GameObject pNewStaircase = MapManager.Instance.CreateFacility( 0, 0, FacilityType.FacilityStart, 0, true );
					//親子関係を構築
					pNewStaircase.name = "Staircase";
					// Otherwise, a level-0 staircase child is attached, just as the stairs button
					// does.
					pNewStaircase.transform.parent = (Transform)m_pNewObjectBaseClass.transform;
					pNewStaircase.transform.localPosition = new Vector3( 0.0f, -11.0f, -1.0f );		//ブロック側で製作すると、親の影響を受けて訳のわからん挙動する
					pNewStaircase.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
					//親とこの関数の初期化をしてあげる
					pNewStaircase.GetComponent<FacilityBaseClass>().InitFacility();
					pNewStaircase.GetComponent<FacilityBaseClass>().InitEditMode();
					pNewStaircase.GetComponent<FacilityBaseClass>().SetCollider( false );
					// ここでアイテムID取得して、m_eNewItemIDに入れていないとだめ。
					FacilityItem pItem = FacilityItemManager.Instance.GetItem( FacilityType.BlockStaircaseL );
					// The shop item is switched to `BlockStaircaseL`, so the build time and item
					// use that type.
					m_eNewItemID = m_pFacilityItemMng.GetItem( m_eShopMenuKind, pItem.GetItemID() );
					//階段オブジェを対象の種別に変更
					m_pNewObject.GetComponent<FacilityBaseClass>().SetFacilityType( FacilityType.BlockStaircaseL );
					// The plain block is turned into a left staircase. The error message is shown,
					// but placement continues below.
					m_pNewObject.GetComponent<FacilityBaseClass>().SetBlockType( FacilityType.BlockStaircaseL );
					//メッセージを表示
					m_pMessageBoxMng.InitMessage( m_pMsg.GetText(Msg.DLG_CREATE_ERROR) );
				}
			}
			//配置変更モードかつ移動前と変わっていて対岸に階段がなかったら、移動せずに戻す。
			if( m_eState == MapEditorState.ObjMove && pNewObjBlock.y != m_sOldBlockPos.y &&
			    m_pMapMng.IsBlockType( m_pNewObjectBaseClass.GetFacilityType() ) ){
				// When a block moves to another row, the old row is checked. If it has no
				// staircase and `CheckToBlock` reports true, the move is refused and the block
				// stays in the editor.
				if( !m_pMapMng.CheckToBlockStaircase( m_sOldBlockPos.y ) ){
					//このチェックは作成前なので自段数があふれているか確認
					if( m_pMapMng.CheckToBlock( m_sOldBlockPos.y ) ){
						//メッセージを表示
						m_pMessageBoxMng.InitMessage( m_pMsg.GetText(Msg.DLG_CREATE_ERROR) );
						return false;
					}
				}
			}
		}//if( m_pNewObjectBaseClass.IsBlockObject() ){
		if( m_pNewObjectBaseClass ){
			// Reset the blink tint before the object is re-created.
			m_pNewObjectBaseClass.SetBlackColor( 0.0f );	//  色が戻らないバグ修正用
		}
		ComplateDate = m_pNewObjectBaseClass.GetCompleteDate();

		//オブジェクト作成
		//ブロック施設は削除する前にレインボー施設までを削除する
		if( m_pMapMng.IsBlockType( m_pNewObjectBaseClass.GetFacilityType() ) ){
			// Rainbow bridges are removed before the facility is rebuilt: only the target row for
			// new blocks, or both the old and new rows for moved ones.
			if( m_eState == MapEditorState.CreateObj ){
				FacilityBlockPos pFacilityBlock = m_pNewObjectBaseClass.GetBlockPos();
				// 新規作成なら配置先の段のみ削除
				m_pMapMng.DeleteRainbowBridgeBlock( pFacilityBlock.y );			
			}else{
				FacilityBlockPos pFacilityBlock = m_pNewObjectBaseClass.GetBlockPos();
				m_pMapMng.DeleteRainbowBridgeBlock( m_sOldBlockPos.y );
				m_pMapMng.DeleteRainbowBridgeBlock( pFacilityBlock.y );
			}
		}
		// The edit copy is removed from the map, and `CreateFacility` builds the permanent
		// instance from it. Later steps work on `pNewBaseClass`, and the edit copy is destroyed.
		m_pMapMng.DeleteFacility( m_pNewObject, false );
		pNewBaseClass = m_pMapMng.CreateFacility( m_pNewObject, false );

		// Group mask 1 marks the object as one now held by the manager.
		pNewBaseClass.InitFacility();
		pNewBaseClass.InitEditMode();
		pNewBaseClass.SetGroupMask( 1 );	// マネージャオブジェに移動した後のグループ名を付与
		// Rebuild the placement table so the new position is occupied before costs and syncs.
		m_pMapMng.CreateFaciiltyTable();					//施設テーブルの作成
		if( m_eState == MapEditorState.CreateObj ){
			if( !m_bStorageMenu ){
				//使用した費用を処理する
				List<UseAssetCostItem> pList = m_pFacilityMenuMng.GetCostList();
				// Each cost item is deducted. Crystal costs are also reported as a crystal
				// purchase, with their buy target.
				for( int i = 0; i < pList.Count; i++ ){
					//使った分を減算(クリスタル使用時は、購入情報として送信)
					m_pGlobalVal.UseAssetCost( pList[i].CostKind, pList[i].CostNum, true );
					if( pList[i].CostKind == AssetCostKind.Crystal ){
						//使用したクリスタル情報
						m_pAutoUploadProc.AddSyncUseCrystal( pList[i].CostNum, CrystalKind.Buy, (int)pList[i].GetCrystalBuyTarget() );
					}
				}
				// Clear the cost list so a later cancel does not return these costs.
				m_pFacilityMenuMng.ClearCostList();
				m_pInfomationMenuMng.Reflesh();
				//作成日時
				ComplateDate = GlobalVariable.Instance.GetNowTime().Add( m_eNewItemID.CreateTimeSpan( m_pNewObjectBaseClass.GetLevel() ) );
				// The build time starts from now plus the item's creation span at this level. If
				// the timer takes effect, a free worker is put to work when one exists.
				if( pNewBaseClass.SetUpgradeTime( ComplateDate, true ) == true ){	//ムービー再生は最初のみ
					//可能な状態なので、ワーカー稼働開始
					CharaBaseClass pFreeWorker = _GetFreeWorker();
					//フリーワーカーがいるかいないかで判定する　2013/11/21
					if (pFreeWorker != null)
					{
						pFreeWorker.InitWorkerState(pNewBaseClass);
					}

				}
				//新規オブジェレベルをゼロに戻す
				m_pNewObjectBaseClass.SetLevel(0);
			}else{
				//データを格納して、改めて更新
				pNewBaseClass.DataTransfer( m_pNewObjectBaseClass );
				// Storage placements keep their saved data and boost end time instead of being
				// charged.
				pNewBaseClass.SetBoostEndTime( m_tStorageBoostTime );
			}
		}else if( m_eState == MapEditorState.ObjMove ){
			//データを格納して、改めて更新
			pNewBaseClass.DataTransfer( m_pNewObjectBaseClass );
			// A worker busy on the old instance is re-pointed to the rebuilt one.
			CharaBaseClass pUseWorker = _GetUseWorker( m_pNewObjectBaseClass );
			if( pUseWorker != null ){
				pUseWorker.InitWorkerState( pNewBaseClass );
			}
		}

		//装飾施設だったら、装飾のエフェクト再生時間を作る
		//装飾施設で倉庫でなければ作る
		if( m_pMapMng.IsFacilityDecoType( pNewBaseClass.GetFacilityType() )
		   && m_eState == MapEditorState.CreateObj
		   && !m_bStorageMenu ){
			// Decorations get a fresh effect time when newly bought, or their stored time when
			// placed from storage.
			pNewBaseClass.SetDecoEffectTime();
		}else if(  m_pMapMng.IsFacilityDecoType( pNewBaseClass.GetFacilityType() ) && m_bStorageMenu ){
			pNewBaseClass.SetDecoEffectTime( m_tStorageFctTime );
		}
		//障害物撤去施設だったら、撤去クリア
		if( m_pMapMng.IsRemovalObstacleType( pNewBaseClass.GetFacilityType() ) ){
			//撤去可能なら。撤去オブジェに切り替えて開始、なら、クリア判定を実施！
			if( m_pMapMng.IsRemovalObstacleEnd( pNewBaseClass, false ) ){
				//撤去オブジェへの作り直し開始
				m_pMapMng.CreateRemovalObstacleEnd( pNewBaseClass );
			}
		}
		//モニュメントオブジェクトだったら、スキルを追加する
		if( pNewBaseClass.IsMonumentObject() &&
		   m_eState == MapEditorState.CreateObj &&
		   !m_bStorageMenu ){
			// A bought monument takes its type from the facility menu; one from storage uses the
			// stored type and end time.
			MonumentClass pMonumentClass = (MonumentClass)pNewBaseClass;
			pMonumentClass.SetMonumentType( m_pFacilityMenuMng.GetMonumentType() );
			pMonumentClass.SetMonumentBall();
			pMonumentClass.SetEndTime();
		}else if( pNewBaseClass.IsMonumentObject() &&
		         m_bStorageMenu ){
			//倉庫から作成の場合も作る
			MonumentClass pMonumentClass = (MonumentClass)pNewBaseClass;
			pMonumentClass.SetMonumentType( m_eStorageMonument );
			pMonumentClass.SetMonumentBall();
			pMonumentClass.SetEndTime( m_tStorageFctTime );
		}

		//メニュー回りの表示切替
		m_pNewObjectBaseClass.DeleteZocModel();
		// Same teardown as the storage path: drop the edit copy and free the arrow and X mark from
		// it.
		Destroy( m_pNewObject );
		m_pNewObject = null;
		m_pNewObjectBaseClass = null;
		m_pNewObjectArrow.transform.parent = null;
		m_pNewObjectXmark.transform.parent = null;
		// Clear the JSON snapshot taken before editing; `_UpdateObjCancel` compares against it.
		m_strOldFacilityJsonString = null;
		// 更新確定したので、障害物撤去施設は削除出来ないようにする
		m_pMapMng.BlockOnRemovalObstacle();
		//操作メニューから来ていた場合は戻す
		if( m_eState == MapEditorState.CreateObj ){
			// 新しいブロックを置いた段にレインボー施設作成
			FacilityBlockPos pFacilityBlock = pNewBaseClass.GetBlockPos();
			// Rainbow bridges are rebuilt for the rows cleared earlier: the new row only, or the
			// old and new rows after a move.
			m_pMapMng.CreateRainbowBridgeBlock( pFacilityBlock.y );
		}else{
			// マップ移動の場合、前にあったレインボー施設を戻して、新しい場所にレインボー施設を置く
			FacilityBlockPos pFacilityBlock = pNewBaseClass.GetBlockPos();
			m_pMapMng.CreateRainbowBridgeBlock( m_sOldBlockPos.y );
			m_pMapMng.CreateRainbowBridgeBlock( pFacilityBlock.y );
		}
		//メニュー回りの表示切替
		m_pOparationMenuMng.SetFacilityName(null);
		m_pOparationMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
		m_pOparationMenuObj.SetActive( false );
		// Outside storage mode, the main menus come back. In storage mode, the used storage slot
		// `m_iStorageIndex` is removed.
		if( !m_bStorageMenu ){
			m_pInfomationUiObj.SetActive( true );				
			m_pTopMenuObj.SetActive( true );
			m_pSubEditorMenuObj.SetActive( true );
		}else{
			//現在の倉庫データを削除
			m_pGlobalVal.SubStorageItem( m_iStorageIndex );
		}
		m_pNewObjectArrow.SetActive( false );
		m_pNewObjectXmark.SetActive( false );
		//ブロックの配置制限表示をしていたら、両方消しておく
		m_pStageLimitObj.SetActive( false );
		m_pWidthLimitObj.SetActive( false );
		SoundManager.Instance.PlaySE( SE_LIST.SYS_EDHIT_CANCEL, false );

		//最大量確認
		GlobalVariable.Instance.UpdateMaxManaValue();

		//当たり判定表示の初期化
		m_pMapMng.DispAttackZoc( false );
		m_pMapMng.ReleaseAttackZoneZoc();

		//周辺ブロック再生成
		if( pNewBaseClass.IsBlockObject ( ) ) {
			// For blocks, side blocks are rebuilt around both the new row and the old row, and the
			// row below each.
			m_pMapMng.CreateSideBlock( pNewBaseClass.GetBlockPos().y );
			m_pMapMng.CreateSideBlock( pNewBaseClass.GetBlockPos().y - 1 );

			//移動元も再生成してあげる
			m_pMapMng.CreateSideBlock( m_sOldBlockPos.y );
			m_pMapMng.CreateSideBlock( m_sOldBlockPos.y - 1 );

			// キャラAIの再生成
			CharacterManager.Instance.SendCharacterAiRenewal( true );
		}
		// 施設情報を保存
		List<FacilitySaveItem> pSaveList = GlobalVariable.Instance.GetFactoryList();
		// Rebuild the facility save list in place from the current map.
		FacilityDataManager.Instance.CreateSaveData( ref pSaveList );

		//デバッグ用にデータを吐き出せるように
		FacilityDataManager.Instance.DebugFileSave( GlobalVariable.Instance.GetPlayerInfo() );

		//施設アップグレード情報更新
		syncType = SYNC_DATA_TYPE.MOVE;
		if( m_eState == MapEditorState.CreateObj ){
			// A new object syncs as `CREATE`, and its new position becomes `m_sOldBlockPos`. The
			// old and new rows used below are then the same.
			syncType = SYNC_DATA_TYPE.CREATE;
			m_sOldBlockPos = pNewBaseClass.GetBlockPos();
			// プレイヤー情報
			m_pAutoUploadProc.AddSyncPlayerSaveData();
			//倉庫メニューから呼ばれていたら、倉庫データの削除
			if( this.m_bStorageMenu ){
				// The storage pop sends a bare object holding type, level and effect time. A
				// staircase block is reported as `Block`, matching how it was stored.
				FacilityBaseClass pControl = new FacilityBaseClass();
				pControl.SetFacilityType( pNewBaseClass.GetFacilityType() );
				pControl.SetLevel( pNewBaseClass.GetLevel() );
				pControl.SetDecoEffectTime( pNewBaseClass.GetEndEffectTime() );
				//ここで倉庫に入った場合がブロック階段だったら対処
				if( m_pMapMng.IsBlockStaircaseType( pControl.GetFacilityType() ) ){
					pControl.SetFacilityType( FacilityType.Block );
				}
				m_pAutoUploadProc.AddStoragePop( pControl );
			}
		}
		// A move reports the pre-move position along with the rebuilt facility.
		m_pAutoUploadProc.AddSyncData( syncType, m_sOldBlockPos, pNewBaseClass );
		// 移動元と移動先のZOC情報を更新
		int posY, oldY;
		if( pNewBaseClass.IsBlockObject() ){
			// Blocks update ZOC for the row under them, so a block at y 5 updates row 4; other
			// facilities use their own row.
			posY = pNewBaseClass.GetBlockPos().y - 1;
			oldY = m_sOldBlockPos.y - 1;
		}else{
			posY = pNewBaseClass.GetBlockPos().y;
			oldY = m_sOldBlockPos.y;
		}
		m_pMapMng.UpdateZocTable( oldY, false );
		m_pMapMng.UpdateZocTable( posY, false );
		// The ZOC overlay is shown, and `m_iDispZocTime` is set to 90.
		m_iDispZocTime = 90;
		m_pMapMng.DispZoc( true );
		m_pMapMng.UpdateTable( oldY );
		m_pMapMng.UpdateTable( posY );
		//装飾エフェクトのアップデートの前に呼んでいないとのこり時間が取れない。
		m_pMapMng.InitDecoEffect();
		m_pMapMng.SetDecoEffect();

		//アップグレードアイコン更新
		m_pMapMng.UpdateFacilityUpgradeIcon();

		//倉庫メニューから呼ばれていたら、倉庫を開く
		if( this.m_bStorageMenu ){
			//残りがあったら表示してあげて、なかったらメニューを解放
			if( 0 < m_pGlobalVal.GetStorageItemNum() ){
				// When storage still has items, storage reopens for the next placement. Otherwise
				// the main menus return and storage mode ends.
				m_pStorageMenuObj.SetActive( true );
				m_pStorageMenuMng.Initialize();
			}else{
				m_pInfomationUiObj.SetActive( true );				
				m_pTopMenuObj.SetActive( true );
				m_pSubEditorMenuObj.SetActive( true );
				m_bStorageMenu = false;
			}
		}

		m_eState = MapEditorState.SelectEnd;
		// Placement completes any of the listed tutorial create steps.
		if( this.m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_RIGHT_BLOCK_BTN ||
		   this.m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_LEFT_BLOCK_BTN ||
		   this.m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_BTN || 
		   this.m_pTutorialMng.GetNowParam() == TutorialParam.HEROBASE_CREATE_BTN || 
		   this.m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_BLOCK_BTN || 
		   this.m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_CREATE_BTN  ){
			//チュートリアルのステップを勧める
			this.m_pTutorialMng.NextStep();
		}else if( this.m_pTutorialMng.GetNowParam() == TutorialParam.SAKABA_ETC_PLACE ){
			//酒場と討伐アジト大広場がなければポインター表示
			FacilityBaseClass pFacilityObject = null;
			// In the tavern-placement step, an unfinished inn gets a tutorial arrow 10 units above
			// it, parented so it follows the inn.
			if( this.m_pMapMng.GetFacilityDataNum( FacilityType.Inn, true ) > 0 ){
				//作成中のデータはいったん取得しない
				pFacilityObject = this.m_pMapMng.GetFacilityData( FacilityType.Inn );
				if( pFacilityObject == null ){
					pFacilityObject = this.m_pNewObjectBaseClass;
				}
				if( pFacilityObject != null ){
					if( !pFacilityObject.IsCompleteData() ){
						//チュートリアル矢印削除
						this.m_pTutorialMng.YajirushiOff();
						//チュートリアルの矢印はどっかで消す。
						Vector3 vPos = pFacilityObject.transform.position;
						vPos.y += 10.0f;
						// Slot 0 holds the inn arrow and slot 1 the guard camp arrow. Each is
						// instantiated once and reused afterwards.
						if( this.m_pSakabaTutorialArrow[0] == null ){
							this.m_pSakabaTutorialArrow[0] = (GameObject)Instantiate( this.m_pTutorialArrow );
						}
						this.m_pSakabaTutorialArrow[0].transform.parent = pFacilityObject.transform;
						this.m_pSakabaTutorialArrow[0].transform.position = vPos;
						this.m_pSakabaTutorialArrow[0].SetActive( true );
					}
				}
			}
			if( this.m_pMapMng.GetFacilityDataNum( FacilityType.GuardCamp, true ) > 0 ){
				//作成中のデータはいったん取得しない
				pFacilityObject = this.m_pMapMng.GetFacilityData( FacilityType.GuardCamp );
				if( pFacilityObject == null ){
					pFacilityObject = this.m_pNewObjectBaseClass;
				}
				if( pFacilityObject != null ){
					if( !pFacilityObject.IsCompleteData() ){
						//チュートリアル矢印削除
						this.m_pTutorialMng.YajirushiOff();
						//チュートリアルの矢印はどっかで消す。
						Vector3 vPos = pFacilityObject.transform.position;
						vPos.y += 10.0f;
						if( this.m_pSakabaTutorialArrow[1] == null ){
							this.m_pSakabaTutorialArrow[1] = (GameObject)Instantiate( this.m_pTutorialArrow );
						}
						this.m_pSakabaTutorialArrow[1].transform.parent = pFacilityObject.transform;
						this.m_pSakabaTutorialArrow[1].transform.position = vPos;
						this.m_pSakabaTutorialArrow[1].SetActive( true );
					}
				}
			}
			//00-00表示中、酒場と大広場が設置された場合、表示を消す
			//00-01がonならそのままにしておく。
			if( this.m_pMapMng.GetBlockDataCount() >= 24 ){
				// Once the block count reaches 24 and both an inn and a guard camp exist, the UI
				// tutorial arrow is turned off.
				if( this.m_pMapMng.GetFacilityDataNum( FacilityType.Inn, true ) > 0 ){
					if( this.m_pMapMng.GetFacilityDataNum( FacilityType.GuardCamp, true ) > 0 ){
						this.m_pTutorialUI.YajirushiOff();
					}
				}
			}
		}
		//最大値を更新する
		m_pGlobalVal.UpdateMaxManaValue();
		// Refresh the mana, gold and resource maximums, since the placed facility can change
		// capacity.
		m_pGlobalVal.UpdateMaxGoldValue();
		m_pGlobalVal.UpdateMaxResourceValue();
		// タッチを再開する
		m_pMapMng.SetCollectButtonTouch( true );

		// バッジ表示を更新
		UpdateBadgeValue();
		
		// Touches resume, and badges are recounted before leaving in `SelectEnd`.
		return false;
	}

	// キャンセル処理
	private bool _UpdateObjCancel()
	{
		//チュートリアルのボタンを押している間は、キャンセルらしき挙動はしない
		if( this.m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_RIGHT_BLOCK_BTN ||
		   this.m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_LEFT_BLOCK_BTN ||
		   this.m_pTutorialMng.GetNowParam() == TutorialParam.STAIRS_BTN || 
		   this.m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_BTN ||
		   this.m_pTutorialMng.GetNowParam() == TutorialParam.HEROBASE_CREATE_BTN ||
		   this.m_pTutorialMng.GetNowParam() == TutorialParam.UPGRADE_BTN ||
		   this.m_pTutorialMng.GetNowParam() == TutorialParam.INFO_UPGRADE_BTN ||
		   this.m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_BLOCK_BTN || 
		   this.m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_CREATE_BTN ){
			// While any listed tutorial button is awaited, cancel does nothing and the session
			// stays open.
			return false;
		}
		// 買うのをキャンセルしたので、もし何か設計室アイテムを使っていたら返す
		m_pFacilityMenuMng.ClearCostList();

		// Filled only on the move path, with the rebuilt instance.
		FacilityBaseClass pNewBaseCls = null;
		//通常作成ならば、作成中オブジェの削除
		if( m_pNewObjectBaseClass ){
			m_pNewObjectBaseClass.SetBlackColor( 0.0f );	//  色が戻らないバグ修正用
		}
		// A moved facility is taken off the map here; a new one was never on it, so only its edit
		// copy goes away.
		m_pNewObjectBaseClass.ReleaseAttackZoneZoc();
		if( m_eState != MapEditorState.CreateObj ){
			m_pMapMng.DeleteFacility( m_pNewObject, false );
		}
		//移動していた場合は、元の位置に戻してあげる
		//移動したかどうか
		if( m_vOldBlockWorldPos.x != m_pNewObject.transform.localPosition.x || 
		    m_vOldBlockWorldPos.y != m_pNewObject.transform.localPosition.y ){
			// The sound depends on whether the object left its original local x or y position.
			SoundManager.Instance.PlaySE( SE_LIST.SYS_EDHIT_CANCEL, false );	//移動しているのなら
		}else{
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );			//移動してない場合は通常音
		}
		if( m_eState == MapEditorState.ObjMove ){
			//物は消さなくて良い。
			//位置を戻して、ItemObjから新しいものを生成して、変更前パラメータと入れ替えしてあげる
			m_pNewObject.transform.localPosition = m_vOldBlockWorldPos;
			// The object returns to its saved world and block positions, then is rebuilt under the
			// manager, just as on commit.
			m_pNewObjectBaseClass.SetBlockPos( m_sOldBlockPos );
			//ブロックだったら、オブジェクトだけ返してやる
			pNewBaseCls = m_pMapMng.CreateFacility( m_pNewObject, false );
			pNewBaseCls.InitFacility();
			pNewBaseCls.InitEditMode();
			pNewBaseCls.SetGroupMask( 1 );	// マネージャオブジェに移動した後のグループ名を付与
			pNewBaseCls.DataTransfer( m_pNewObjectBaseClass );
			// A worker busy on the edit copy is re-pointed to the rebuilt facility.
			CharaBaseClass pUseWorker = _GetUseWorker( m_pNewObjectBaseClass );
			if( pUseWorker != null ){
				pUseWorker.InitWorkerState( pNewBaseCls );
			}
			//移動していたら施設アップグレード情報更新
			string sJson = pNewBaseCls.ToJsonString();
			// A sync is queued only when the rebuilt facility's JSON differs from the snapshot
			// taken before editing.
			if( m_strOldFacilityJsonString != sJson ){
				m_pAutoUploadProc.AddSyncData( SYNC_DATA_TYPE.UPDATE, m_sOldBlockPos, pNewBaseCls );
				if( pNewBaseCls.GetFacilityType() == FacilityType.GoldPomp ||
				    pNewBaseCls.GetFacilityType() == FacilityType.ManaPomp ){
					//闇系プレイヤー情報更新
					m_pAutoUploadProc.AddSyncPlayerSaveData();		//プレイヤー情報
				}
				// Some types add extra syncs: pumps add player data; inns, guard camps, hero bases
				// and training grounds add unit data.
				if( pNewBaseCls.GetFacilityType() == FacilityType.Inn ||
				   pNewBaseCls.GetFacilityType() == FacilityType.GuardCamp ||
				   pNewBaseCls.GetFacilityType() == FacilityType.HeroBase ||
				   pNewBaseCls.GetFacilityType() == FacilityType.Training ){
					//ユニット関係の建物情報更新
					m_pAutoUploadProc.AddSyncUnitSaveData();		//ユニット更新
				}
				// Magic labs and training grounds also sync magic data. A training ground
				// therefore sends both unit and magic data.
				if( pNewBaseCls.GetFacilityType() == FacilityType.MagicLabo ||
				   pNewBaseCls.GetFacilityType() == FacilityType.Training ){
					//魔法関係
					m_pAutoUploadProc.AddSyncMagicSaveData();		//魔法更新
				}
			}
			//撤去可能なら。撤去オブジェに切り替えて開始、なら、クリア判定を実施！
			//障害物撤去施設だったら、撤去クリア
			if( m_pMapMng.IsRemovalObstacleType( pNewBaseCls.GetFacilityType() ) ){
				if( m_pMapMng.IsRemovalObstacleEnd( pNewBaseCls, false ) ){
					//撤去オブジェへの作り直し開始
					m_pMapMng.CreateRemovalObstacleEnd( pNewBaseCls );
				}
			}
		}//if( m_eState == MapEditorState.ObjMove ){
		//メニュー回りの表示切替
		m_pNewObjectBaseClass.DeleteZocModel();
		// Same teardown as `_UpdateObjDecide`, so the arrow and X mark survive the object's
		// destruction.
		Destroy( m_pNewObject );
		m_pNewObject = null;
		m_pNewObjectBaseClass = null;
		m_pNewObjectArrow.transform.parent = null;
		m_pNewObjectXmark.transform.parent = null;
		m_strOldFacilityJsonString = null;
		// 更新確定しましたので、障害物撤去施設は削除出来ないようにする
		m_pMapMng.BlockOnRemovalObstacle();
		m_pOparationMenuMng.SetFacilityName(null);
		m_pOparationMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
		m_pOparationMenuObj.SetActive( false );
		if( !m_bStorageMenu ){
			m_pInfomationUiObj.SetActive( true );				
			m_pTopMenuObj.SetActive( true );
			m_pSubEditorMenuObj.SetActive( true );
		}else{
			// A storage session reopens the storage menu without checking how many items are left.
			m_pStorageMenuObj.SetActive( true );
			m_pStorageMenuMng.Initialize();
		}
		m_pNewObjectArrow.SetActive( false );
		m_pNewObjectXmark.SetActive( false );
		//ブロックの配置制限表示をしていたら、両方消しておく
		m_pStageLimitObj.SetActive( false );
		m_pWidthLimitObj.SetActive( false );
		
		//当たり判定表示の初期化
		m_pMapMng.DispAttackZoc( false );
		m_pMapMng.ReleaseAttackZoneZoc();
		
		//ブロック施設削除前にレインボー施設まで削除確認を行ったので、キャンセルでも施設削除の方法がそれしかないので・・・
		m_pMapMng.DeleteRainbowBridgeBlock( m_sOldBlockPos.y );
		// 上記でブロックを削除して、キャンセルで元に戻した場合を考慮して施設の数値で再生成
		m_pMapMng.CreateRainbowBridgeBlock( m_sOldBlockPos.y );
		//周辺ブロック再生成
		m_pMapMng.CreateSideBlock( m_sOldBlockPos.y );
		// The old row's rainbow bridge and side blocks are rebuilt in both modes, since placing or
		// dragging may have removed them.
		m_pMapMng.CreateSideBlock( m_sOldBlockPos.y - 1 );
		// キャラAIの再生成
		CharacterManager.Instance.SendCharacterAiRenewal( true );
		//装飾エフェクト初期化
		m_pMapMng.InitDecoEffect();
		m_pMapMng.SetDecoEffect();
		//最大値を更新する
		m_pGlobalVal.UpdateMaxManaValue();
		m_pGlobalVal.UpdateMaxGoldValue();
		m_pGlobalVal.UpdateMaxResourceValue();
		
		//アップグレードアイコン更新
		m_pMapMng.UpdateFacilityUpgradeIcon();

		// タッチを再開する
		m_pMapMng.SetCollectButtonTouch( true );

		// The tavern-placement tutorial arrows are refreshed just as on commit.
		if( this.m_pTutorialMng.GetNowParam() == TutorialParam.SAKABA_ETC_PLACE ){
			//酒場と討伐アジト大広場がなければポインター表示
			FacilityBaseClass pFacilityObject = null;
			if( this.m_pMapMng.GetFacilityDataNum( FacilityType.Inn, true ) > 0 ){
				//作成中のデータはいったん取得しない
				pFacilityObject = this.m_pMapMng.GetFacilityData( FacilityType.Inn );
				if( pFacilityObject == null ){
					pFacilityObject = this.m_pNewObjectBaseClass;
				}
				if( pFacilityObject != null ){
					if( !pFacilityObject.IsCompleteData() ){
						//チュートリアル矢印削除
						this.m_pTutorialMng.YajirushiOff();
						//チュートリアルの矢印はどっかで消す。
						Vector3 vPos = pFacilityObject.transform.position;
						vPos.y += 10.0f;
						// Arrow slots are shared with `_UpdateObjDecide`, so a slot created there
						// is reused here.
						if( this.m_pSakabaTutorialArrow[0] == null ){
							this.m_pSakabaTutorialArrow[0] = (GameObject)Instantiate( this.m_pTutorialArrow );
						}
						this.m_pSakabaTutorialArrow[0].transform.parent = pFacilityObject.transform;
						this.m_pSakabaTutorialArrow[0].transform.position = vPos;
						this.m_pSakabaTutorialArrow[0].SetActive( true );
					}
				}
			}
			if( this.m_pMapMng.GetFacilityDataNum( FacilityType.GuardCamp, true ) > 0 ){
				//作成中のデータはいったん取得しない
				pFacilityObject = this.m_pMapMng.GetFacilityData( FacilityType.GuardCamp );
				if( pFacilityObject == null ){
					pFacilityObject = this.m_pNewObjectBaseClass;
				}
				if( pFacilityObject != null ){
					if( !pFacilityObject.IsCompleteData() ){
						//チュートリアル矢印削除
						this.m_pTutorialMng.YajirushiOff();
						//チュートリアルの矢印はどっかで消す。
						Vector3 vPos = pFacilityObject.transform.position;
						vPos.y += 10.0f;
						if( this.m_pSakabaTutorialArrow[1] == null ){
							this.m_pSakabaTutorialArrow[1] = (GameObject)Instantiate( this.m_pTutorialArrow );
						}
						this.m_pSakabaTutorialArrow[1].transform.parent = pFacilityObject.transform;
						this.m_pSakabaTutorialArrow[1].transform.position = vPos;
						this.m_pSakabaTutorialArrow[1].SetActive( true );
					}
				}
			}
		}
		// Cancel always ends the session in `SelectEnd`.
		m_eState = MapEditorState.SelectEnd;
		return false;
	}
}
