/*
 * Reacts to facility and character changes, filters UI button taps, handles app pause and resume,
 * checks special event flags, places tutorial arrows and sets the stage limit display for the map
 * editor. UpdateFacility queues facility, player and achievement data on m_pAutoUploadProc,
 * refreshes the maxima in m_pGlobalVal, may queue the facility in m_pRemakeFacilityList, and may
 * then start the Recovery tutorial through _CheckNewMagicLabo. InuOnButtonClick does not act on a
 * tap; it only records the chosen index in m_eSelectButton after viewer-mode, dialog, menu and
 * tutorial gates. InitTutorialArrow and ReleaseTutorialArrow are used as a pair: the first creates
 * m_pTutorialArrow2D and sets m_pMapArrowTutorial, and the second destroys that object and resets
 * the param to None.
 */
using UnityEngine;
using System;
using ItemData;
using TouchTracker;
using GameDataEnum;


/// <summary>
/// マップエディタープロセスクラス
/// </summary>
public partial class MapEditorProc : MonoBehaviour {
	
	//施設情報更新
	public void UpdateFacility( FacilityBaseClass baseClass, bool bSendPlayerData = false, bool bRemakeRequest = false )
	{
		// Start from the facility's current placement; mPos is used for the completion effect and
		// iBlockPos is the key passed to the sync queue.
		Vector3 mPos = baseClass.GetPosition();
		FacilityBlockPos iBlockPos = baseClass.GetBlockPos();

		//強化時の新規置き場の座標にオブジェクトがいるので施設位置を調整
		if( baseClass == m_pNewObjectBaseClass )
		{
			// For the facility held in m_pNewObjectBaseClass, the block position is put back to
			// the old one and the world position is recomputed from that block. The sync and the
			// effect then use the original spot rather than the new-placement slot.
			iBlockPos = baseClass.GetOldBlockPos();
			baseClass.SetBlockPos( iBlockPos );
			
			mPos = m_pMapMng.GetBlockPoint2WorldPos( iBlockPos );
		}
		
		// A making flag of 2 skips the facility sync and the player-data send. Any other value
		// syncs. A completed facility has its flag reset before AddSyncData is called.
		if( baseClass.GetMakingFlag() != 2 )
		{
			//解除が完了していたら製作中施設フラグを外しておく
			if( baseClass.IsCompleteData() == true)
			{
				baseClass.ResetMakingFlag();
			}
		
			m_pAutoUploadProc.AddSyncData( SYNC_DATA_TYPE.UPDATE, iBlockPos, baseClass ) ;
			
			if( bSendPlayerData == true )
			{
				//プレイヤー情報送信
				m_pAutoUploadProc.AddSyncPlayerSaveData();
			}
		}
		
		//最大値更新
		m_pGlobalVal.UpdateMaxManaValue();
		// These maxima are refreshed on every call, whatever the making flag is.
		m_pGlobalVal.UpdateMaxGoldValue();
		m_pGlobalVal.UpdateMaxResourceValue();
		m_pGlobalVal.UpdatePlayerLevelValue();
		
		//実績情報更新
		m_pAutoUploadProc.AddSyncAchievementData( false );
		
		//処理選別（個人の製作処理エフェクトがあったらエフェクト再生
		if( baseClass.GetMakingFlag() != 0 && m_eState != MapEditorState.UpgradeCanselMenu )
		{
			// The flag is read again here, after any reset above. The effect is suppressed while
			// the upgrade-cancel menu is open.
			EffectManager.Instance.CreateEffect( EffectType.UpgradeComp, mPos, true, false, string.Empty );
		}
		
		//再構成のリクエストの場合
		if( bRemakeRequest == true )
		{
			//新規置き場から再構成の場合
			if( baseClass == m_pNewObjectBaseClass )
			{
				// A remake that starts from the new-placement slot is finished at once: the worker
				// assigned to it, if any, is reset and the menu closes. Any other facility is only
				// added to m_pRemakeFacilityList, which the existing comment says is restarted in
				// Update.
				CharaBaseClass pWorker = _GetUseWorker( m_pNewObjectBaseClass );
				if( pWorker != null )
				{
					pWorker.InitWorkerState();
				}
				
				_CloseMenuWindow();
			}
			else
			{
				//リストに登録（戻された時のUpdateで再起動する）
				m_pRemakeFacilityList.Add( baseClass );
			}
		}
		
		// Achievement progress and the MagicLabo check run on every call, whether or not a sync
		// was queued.
		_SetUpgradeFctAchievementProgress( baseClass.GetFacilityType(),baseClass.GetLevel() );
		
		//作成時限定
		_SetCreateFctAchievementProgress( baseClass.GetFacilityType() );
		
		//制限確認
		_CheckNewMagicLabo();
	}
	
	//キャラクター情報更新
	public void UpdateCharacter( CharacterType eType )
	{
		//キャラクター情報更新
		_SetUpgradeCharaAchievementProgress( eType );
		
		// The achievement data is queued after the progress has been written, so the sync includes
		// the new progress.
		m_pAutoUploadProc.AddSyncAchievementData(false);
	}
	
	//行動ボタンが押された
	public void InuOnButtonClick( GameObject go )
	{
		// 閲覧モード: only the return button works, back to the player's own base
		if( m_bMapViewer ) {
			// In viewer mode the return button is looked up by path under m_pAnchorObj on each
			// tap. Pressing it releases the facility data, records MapViewer as the last scene and
			// reloads the MapEditor scene. Any other tap returns and leaves m_eSelectButton
			// unchanged.
			if( go == m_pAnchorObj.transform.FindChild( "MapViewer/ReturnBtn" ).gameObject ) {
				SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
				m_pMapMng.ReleaseFacilityData();
				m_pGlobalVal.LastSceneMode = SceneMode.MapViewer;
				UnityEngine.Application.LoadLevel( "MapEditor" );
			}
			return;
		}
		// While the tutorial skip dialog is open, every tap is ignored.
		if(IsTutorialSkipDlg()) {
			return;
		}
		// Entry 38 is the last slot of the 39-entry scan below. Outside the four listed states it
		// is rejected at once. Inside them, during talk, OK-button or wait actions, or at tutorial
		// index 6, it opens the skip dialog. Otherwise it falls through to the general filter.
		if(go == m_pButtonList[38]) {
			if(m_eState != MapEditorState.Standby &&
					m_eState != MapEditorState.SubEditorMenu &&
					m_eState != MapEditorState.CreateObj &&
					m_eState != MapEditorState.ObjMove) {
				return;
			}
			
			if(m_pTutorialMng.GetNowAction() == TutorialAction.TALK 
			   || m_pTutorialMng.GetNowAction() == TutorialAction.KNIGHT_TALK 
			   || m_pTutorialMng.GetNowAction() == TutorialAction.DISP_OK_BTN 
			   || m_pTutorialMng.GetNowAction() == TutorialAction.WAIT
			   || m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == 6)
			{
				SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
				ShowSkipTutorialDlg();
				return;
			}
		}
		
		// During frame and balloon animations, talk, OK-button display, or the OK_BUTTON,
		// GET_MONEY and GET_MANA params, taps are dropped and the previous m_eSelectButton is
		// kept.
		if( m_pTutorialMng.GetNowAction() == TutorialAction.MAID_FRAME_IN || 
			m_pTutorialMng.GetNowAction() == TutorialAction.MAID_FRAME_OUT || 
			m_pTutorialMng.GetNowAction() == TutorialAction.FUKIDASHI_IN || 
			m_pTutorialMng.GetNowAction() == TutorialAction.FUKIDASHI_OUT || 
			m_pTutorialMng.GetNowAction() == TutorialAction.KNIGHT_FRAME_IN || 
			m_pTutorialMng.GetNowAction() == TutorialAction.KNIGHT_FRAME_OUT || 
			m_pTutorialMng.GetNowAction() == TutorialAction.KNIGHT_FUKIDASHI_IN || 
			m_pTutorialMng.GetNowAction() == TutorialAction.KNIGHT_FUKIDASHI_OUT || 
			m_pTutorialMng.GetNowAction() == TutorialAction.TALK ||
			m_pTutorialMng.GetNowAction() == TutorialAction.KNIGHT_TALK || 
			m_pTutorialMng.GetNowAction() == TutorialAction.DISP_OK_BTN ||
			m_pTutorialMng.GetNowParam() == TutorialParam.OK_BUTTON || 
			m_pTutorialMng.GetNowParam() == TutorialParam.GET_MONEY || 
			m_pTutorialMng.GetNowParam() == TutorialParam.GET_MANA )
		{
			return;
		}
		
		// Both branches return, so no button is selected while a sub-menu or side button is open.
		if( m_pSubEditorMenuMng.IsSubMenu() == true || m_pSubEditorMenuMng.IsSideBtn() == true )
		{
			if(m_pTutorialMng.GetNowParam() == TutorialParam.SHOP_BTN)
			{
				return;
			}
			return;
		}
		else
		{
			// The matching index is cast straight to TouchObject, so the first 39 entries of
			// m_pButtonList must follow TouchObject's numbering. Tutorial params narrow the
			// indices that get through.
			for( int i = 0; i < 39; ++i )
			{
				//チュートリアル関連
				if( m_pButtonList[i] == go )
				{
					//チュートリアル関連
					if(m_pTutorialMng.GetNowParam() == TutorialParam.SHOP_BTN)
					{
						// During the SHOP_BTN step, only the shop button and the four facility
						// entries pass.
						if( i != (int)TouchObject.ShopBtn
							&& i != (int)TouchObject.FctHuman
							&& i != (int)TouchObject.FctGirl
							&& i != (int)TouchObject.FctShieldHuman
							&& i != (int)TouchObject.FctShieldGirl)
						{
							return;
						}
					}
					else if(m_pTutorialMng.GetNowParam() == TutorialParam.SAKABA_ETC_PLACE)
					{
						// The SAKABA_ETC_PLACE step also allows the arrow tower and the OnBtn and
						// NoBtn entries.
						if( i != (int)TouchObject.ShopBtn
							&& i != (int)TouchObject.FctHuman
							&& i != (int)TouchObject.FctGirl
							&& i != (int)TouchObject.FctShieldHuman
							&& i != (int)TouchObject.FctShieldGirl
							&& i != (int)TouchObject.FctArrowTower
							&& i != (int)TouchObject.OnBtn
							&& i != (int)TouchObject.NoBtn )
						{
							return;
						}
					}
					else if(m_pTutorialMng.GetNowParam() == TutorialParam.BATTLE_BTN)
					{
						if( i != (int)TouchObject.BattleBtn )
						{
							return;
						}
					}
					else if(m_pTutorialMng.GetNowParam() == TutorialParam.SINGLE_BTN)
					{
						if( i != (int)TouchObject.SinglePlayBtn )
						{
							return;
						}
					}
					else if( m_pTutorialMng.GetNowParam() == TutorialParam.LEFT_BLOCK_MODEL 
						|| m_pTutorialMng.GetNowParam() == TutorialParam.GOLDPOMP_MODEL 
						|| m_pTutorialMng.GetNowParam() == TutorialParam.MANAPOMP_MODEL 
						|| m_pTutorialMng.GetNowParam() == TutorialParam.HEROBASE_MODEL 
						|| m_pTutorialMng.GetNowParam() == TutorialParam.SAKABA_MODEL 
						|| m_pTutorialMng.GetNowParam() == TutorialParam.MAINBASE_MODEL
						|| m_pTutorialMng.GetNowParam() == TutorialParam.SLIME_MODEL
						|| m_pTutorialMng.GetNowParam() == TutorialParam.CAMP_MODEL
						|| m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_MODEL
						|| m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_BLOCK_MODEL )
					{
						// While any of these model steps is active, every button in the list is
						// rejected.
						return;
					}
					else if(m_pTutorialMng.GetNowParam() == TutorialParam.REPLAY_BTN)
					{
						if( i != (int)TouchObject.ReplayBtn )
						{
							return;
						}
					}
					
					// Mana collection stays blocked for as long as any tutorial is running.
					if( i == (int)TouchObject.ManaCollection )
					{
						if(m_pTutorialMng.IsProcess()) {
							return;
						}
					}
					
					// The selection is only recorded here, with the enter sound played.
					m_eSelectButton = (TouchObject)i;
					
					SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
					
					return;
				}
			}
		}
		
		// This is reached only when go matches none of the 39 entries. The early returns above
		// leave the old selection in place instead.
		m_eSelectButton = TouchObject.None;
	}
	
	/// <summary>
	/// On both pause and resume, the badge is reset, all data is sent and the time is reset. On
	/// pause, the start time is stored. On resume, the gap is measured against that stored time.
	/// </summary>
	void OnApplicationPause( bool isPause )
	{
		// Badgeを０にする
		SocialManager.Instance.ResetBadge();
		
		// データをセーブしておく
		m_pAutoUploadProc.SendAllData();
		
		//時刻調整　→ここで時間をリセットしておく（一時的に戻ってくる場合に守銭奴スキルの超過計算を回避する
		m_pGlobalVal.ResetTime();
		
		//セッションタイムアウト対策
		if( isPause == true )
		{
			//中断がかかった場合の開始時刻
			m_tWaitStartTime = m_pGlobalVal.GetNowUtcTime();
		}
		else
		{
			//購入処理中の中断か
			if( m_eState == MapEditorState.FacilityMenu && m_pFacilityMenuMng.IsPurchaseProc() == true )
			{
				//結果待機モードに変更
				m_tWaitStartTime = m_pGlobalVal.GetNowUtcTime();
				// A resume during a purchase restarts the wait timer, puts the facility menu into
				// its pause state and returns before the timeout checks. The reset just below is
				// needed because this return skips the final reset.
				m_pFacilityMenuMng.SetPauseState();
				
				m_pGlobalVal.ResetTime();
				return;
			}
			
			// The session times out once 60 s or more have passed since the stored time. For
			// example, a pause that started at t and a resume at t+65 s gives 65 ≥ 60, so a
			// timeout; a resume at t+40 s does not.
			DateTime tWaitTime = m_pGlobalVal.GetNowUtcTime();
			
			//一分待ってたらセッションタイムアウト状態に
			if( tWaitTime.Subtract( m_tWaitStartTime ).TotalSeconds >= 60.0 )
			{
				m_pAutoUploadProc.SetSessionTimeout();
			}
			
			//オーバーフロー対応
			if( m_tWaitStartTime > tWaitTime )
			{
				// If the stored time is later than now, a gap of 120 s or more also times the
				// session out. For example, a start time 150 s ahead of now times out; one 30 s
				// ahead does not.
				if( m_tWaitStartTime.Subtract( tWaitTime ).TotalSeconds >= 120.0 )
				{
					m_pAutoUploadProc.SetSessionTimeout();
				}
			}
		}
		
		//時刻調整　→リセットがかからないので確認を取ったらとにかくリセットをしておく。
		m_pGlobalVal.ResetTime();
	}
	
	//魔力貯蔵庫のレベルチェック
	private void _CheckNewMagicLabo()
	{
		//チュートリアル中か
		if( m_pTutorialMng.IsProcess() == true )
		{
			// The Recovery tutorial starts only when no tutorial is running, it has not yet been
			// reached, and a MagicLabo exists and is complete.
			return;
		}
		
		//既に読んでいるか
		if( m_pGlobalVal.GetPlayerInfo().IsTutorialProgress( Tutorial.Recovery ) == true )
		{
			return;
		}
		
		FacilityBaseClass pBaseClass = m_pMapMng.GetFacilityData( FacilityType.MagicLabo );
		if( pBaseClass == null )
		{
			return;
		}
		
		//完成しているか確認を取る
		if( pBaseClass.IsCompleteData() == true )
		{
			//チュートリアル開始
			m_pTutorialMng.InitMode( Tutorial.Recovery, MaidColor.Yellow,  0, 0, 0 );
			// InitMode alone does not begin the tutorial; NextStep moves it onto its first step.
			m_pTutorialMng.NextStep();
			
			return;
		}
	}
	
	/// <summary>
	/// Returns at once when no special event is active. Otherwise it shows the event UI, gives each
	/// event that has no flag yet (-1) a free flag, and then sets the stamina timer.
	/// </summary>
	public void CheckSpecialEvent()
	{
		//イベント開始時
		if(m_pGlobalVal.CheckSpecialEvent() == false) return;
			
		m_bSpEvent = true;
		
		// This visibility is only provisional; the stamina check at the end decides it.
		m_pStaminaTimeObj.SetActive(true);
			
		m_pEventRibon.SetActive(true);
		m_pInfomationMenuMng.ShowStaminaUI();
			
		for(int i = 0; i < m_pGlobalVal.GetSpecialEventNum(); ++i)
		{
			SpecialEventItem tEventItem = m_pGlobalVal.GetSpecialEvent(i);
				
			if(m_pGlobalVal.GetPlayerInfo().IsEventFlag(
				tEventItem.GetEventID(), 
				tEventItem.GetEventKind() ) == -1)
			{
				m_pGlobalVal.GetPlayerInfo().SetFreeEventFlag(
					tEventItem.GetEventID(), 
					tEventItem.GetEventKind());
			}	
		}
			
		// With 3 or more stamina the timer is hidden and its label cleared. Below 3, the label
		// shows the recovery-time message followed by GetStaminaMaxTime.
		if(m_pGlobalVal.GetPlayerInfo().GetStaminaNum() >= 3)
		{
			m_pStaminaTimeObj.SetActive(false);
			m_pStaminaTimeLabel.text = string.Empty;
		}
		else {
			m_pStaminaTimeObj.SetActive(true);
			m_pStaminaTimeLabel.text = m_pMsg.GetText( Msg.DLG_STAMINA_RECOVERY_TIME ) + m_pGlobalVal.GetStaminaMaxTime();
		}
	}
	
	/// <summary>
	/// Returns the first event whose start flag is still 0, with its ID. When it returns false,
	/// iEventID stays -1.
	/// </summary>
	private bool _CheckSpecialEventStartManzaiFlag(out int iEventID)
	{
		//一個ずつイベントを確認して該当フラグがなければイベント番号を返す！
		iEventID = -1;
		
		//チュートリアル中は通さない
		if(m_pTutorialMng.IsProcess()) {
			return false;
		}
		
		// Players whose tutorial index is below 7 never receive event start notices.
		if(m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() < 7) {
			return false;
		}
		
		//イベント数がなければ無視します
		if(m_pGlobalVal.GetSpecialEventNum() > 0)
		{
			for(int i = 0; i < m_pGlobalVal.GetSpecialEventNum(); ++i)
			{
				SpecialEventItem tEventItem = m_pGlobalVal.GetSpecialEvent(i);
				
				if(m_pGlobalVal.GetPlayerInfo().GetEventFlag(
					tEventItem.GetEventID(), 
					tEventItem.GetEventKind(),
					TutorialManager.SpEventStartID) == 0)
				{
					//未読の場合
					iEventID = tEventItem.GetEventID();
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Same scan as the start check, but an event matches when its end flag equals
	/// SpEventEndStartFlag rather than 0.
	/// </summary>
	private bool _CheckSpecialEventEndManzaiFlag(out int iEventID)
	{
		//一個ずつイベントを確認して該当フラグがなければイベント番号を返す！
		iEventID = -1;
		
		//チュートリアル中は通さない
		if(m_pTutorialMng.IsProcess()) {
			return false;
		}
		
		if(m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() < 7) {
			return false;
		}

		//イベント数がなければ無視します
		if(m_pGlobalVal.GetSpecialEventNum() > 0)
		{
			for(int i = 0; i < m_pGlobalVal.GetSpecialEventNum(); ++i)
			{
				SpecialEventItem tEventItem = m_pGlobalVal.GetSpecialEvent(i);

				if(m_pGlobalVal.GetPlayerInfo().GetEventFlag(
					tEventItem.GetEventID(), 
					tEventItem.GetEventKind(),
					TutorialManager.SpEventEndID) == TutorialManager.SpEventEndStartFlag)
				{
					//起動確認＆実行をしてない場合
					iEventID = tEventItem.GetEventID();
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Two arrows are used. The 3D m_pTutorialArrow is reused and repositioned on the map. The 2D
	/// m_pTutorialArrow2D is instantiated from a prefab for UI targets and destroyed by
	/// ReleaseTutorialArrow.
	/// </summary>
	public void InitTutorialArrow( TutorialParam eTutorialParam )
	{
		//上三角の配置変更
		m_pTutorialArrow.transform.parent = m_pTutorialArrowParentObj.transform;
		
		// The 3D arrow is reparented and reset before any branch, which undoes an earlier
		// attachment such as the slime in SLIME_MODEL.
		m_pTutorialArrow.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
		m_pTutorialArrow.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
		
		//2D描画の場合
		if( eTutorialParam == TutorialParam.SHOP_BTN )
		{
			// The instance is parented after it is created, so the local offset of 124 places it
			// above the shop button; depth 10 is applied to its Sprite child.
			m_pTutorialArrow2D = (GameObject)Instantiate( Resources.Load( "Prefab/UI/TutorialArrow2D" ) );
			m_pTutorialArrow2D.transform.FindChild( "Sprite" ).GetComponent<UISprite>().depth = 10;
			
			m_pTutorialArrow2D.transform.parent = m_pTopMenuObj.transform.FindChild( "ShopBtn" );
			
			m_pTutorialArrow2D.transform.localPosition = new Vector3( 0.0f, 124.0f, 0.0f );
			m_pTutorialArrow2D.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
		}
		else if( eTutorialParam == TutorialParam.GARNESTONE )
		{
			m_pTutorialArrow2D = (GameObject)Instantiate( Resources.Load( "Prefab/UI/TutorialArrow2D" ) );
			m_pTutorialArrow2D.transform.FindChild( "Sprite" ).GetComponent<UISprite>().depth = 10;
			
			m_pTutorialArrow2D.transform.parent = m_pInfomationUiObj.transform.FindChild( "CrystalNumUI" );
			
			// The arrow is turned 180° about z and offset by (-58, -120) from the crystal UI.
			m_pTutorialArrow2D.transform.localPosition = new Vector3( -58.0f, -120.0f, 0.0f );
			m_pTutorialArrow2D.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
			m_pTutorialArrow2D.transform.localRotation = Quaternion.Euler( 0, 0, 180 );
		}
		else if( eTutorialParam == TutorialParam.REPLAY_BTN )
		{
			m_pTutorialArrow2D = (GameObject)Instantiate( Resources.Load( "Prefab/UI/TutorialArrow2D" ) );
			m_pTutorialArrow2D.transform.FindChild( "Sprite" ).GetComponent<UISprite>().depth = 10;
			
			m_pTutorialArrow2D.transform.parent = m_pTopMenuObj.transform.FindChild( "ReplayBtn" );
			
			// The arrow is offset 124 to the right of the replay button and turned -90° about z.
			m_pTutorialArrow2D.transform.localPosition = new Vector3( 124.0f, 0.0f, 0.0f );
			m_pTutorialArrow2D.transform.localRotation = Quaternion.Euler( 0, 0, -90.0f );
			m_pTutorialArrow2D.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
		}
		else if( eTutorialParam == TutorialParam.SETTING_BTN )
		{
			m_pTutorialArrow2D = (GameObject)Instantiate( Resources.Load( "Prefab/UI/TutorialArrow2D" ) );
			m_pTutorialArrow2D.transform.FindChild( "Sprite" ).GetComponent<UISprite>().depth = 10;
			
			// The child path points to the option icon inside the sub-editor menu.
			m_pTutorialArrow2D.transform.parent = m_pSubEditorMenuObj.transform.FindChild( "IconMenu/3_Option" );
			
			m_pTutorialArrow2D.transform.localPosition = new Vector3( 0.0f, 124.0f, 0.0f );
			m_pTutorialArrow2D.transform.localRotation = Quaternion.Euler( 0, 0, 0.0f );
			m_pTutorialArrow2D.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
		}
		else
		{
			if( eTutorialParam == TutorialParam.BRIDGE_MODEL )
			{
				// Bridge and left-block steps use fixed block coordinates, (18,1) and (16,1). If
				// the block is empty, the arrow is not activated.
				FacilityBaseClass pBaseClass = m_pMapMng.GetBlockData( 18, 1 );
				
				if( pBaseClass != null )
				{
					Vector3 vecPos = pBaseClass.transform.position;
					
					m_pTutorialArrow.transform.position = vecPos;
					m_pTutorialArrow.SetActive( true );
				}
			}
			else if( eTutorialParam == TutorialParam.LEFT_BLOCK_MODEL )
			{
				FacilityBaseClass pBaseClass = m_pMapMng.GetBlockData( 16, 1 );
				
				if( pBaseClass != null )
				{
					Vector3 vecPos = pBaseClass.transform.position;
					
					m_pTutorialArrow.transform.position = vecPos;
					m_pTutorialArrow.SetActive( true );
				}
			}
			else if( eTutorialParam == TutorialParam.GOLDPOMP_MODEL )
			{
				// The facility is looked up in the map data first and then through GetTouchObject.
				// The arrow is raised 10 units in y.
				FacilityBaseClass pBaseClass = m_pMapMng.GetFacilityData( FacilityType.GoldPomp );
				
				if( pBaseClass == null )
				{
					pBaseClass = GetTouchObject( FacilityType.GoldPomp );
				}
				
				if( pBaseClass != null )
				{
					Vector3 vecPos = pBaseClass.transform.position;
					vecPos.y += 10.0f;//吹き出し分上に上げておく
					
					m_pTutorialArrow.transform.position = vecPos;
					m_pTutorialArrow.SetActive( true );
				}
			}
			else if( eTutorialParam == TutorialParam.MONEY_FUKIDASHI )
			{
				FacilityBaseClass pBaseClass = m_pMapMng.GetFacilityData( FacilityType.GoldPomp );
				
				if( pBaseClass == null )
				{
					pBaseClass = GetTouchObject( FacilityType.GoldPomp );
				}
				
				if( pBaseClass != null )
				{
					Vector3 vecPos = pBaseClass.transform.position;
					// Balloon steps lift the arrow 11 units instead and force z to 0.
					vecPos.y += 11.0f;//吹き出し分上に上げておく
					vecPos.z = 0;
					
					m_pTutorialArrow.transform.position = vecPos;
					m_pTutorialArrow.SetActive( true );
				}
			}
			else if( eTutorialParam == TutorialParam.MANA_FUKIDASHI )
			{
				FacilityBaseClass pBaseClass = m_pMapMng.GetFacilityData( FacilityType.ManaPomp );
				
				if( pBaseClass == null )
				{
					pBaseClass = GetTouchObject( FacilityType.ManaPomp );
				}
				
				if( pBaseClass != null )
				{
					Vector3 vecPos = pBaseClass.transform.position;
					vecPos.y += 11.0f;//吹き出し分上に上げておく
					vecPos.z = 0;
					
					m_pTutorialArrow.transform.position = vecPos;
					m_pTutorialArrow.SetActive( true );
				}
			}
			else if( eTutorialParam == TutorialParam.MANAPOMP_MODEL )
			{
				FacilityBaseClass pBaseClass = m_pMapMng.GetFacilityData( FacilityType.ManaPomp );
				
				if( pBaseClass == null )
				{
					pBaseClass = GetTouchObject( FacilityType.ManaPomp );
				}
				
				if( pBaseClass != null )
				{
					Vector3 vecPos = pBaseClass.transform.position;
					vecPos.y += 10.0f;//吹き出し分上に上げておく
					
					m_pTutorialArrow.transform.position = vecPos;
					m_pTutorialArrow.SetActive( true );
				}
			}
			else if( eTutorialParam == TutorialParam.SAKABA_MODEL )
			{
				FacilityBaseClass pBaseClass = m_pMapMng.GetFacilityData( FacilityType.Inn );
				
				if( pBaseClass == null )
				{
					pBaseClass = GetTouchObject( FacilityType.Inn );
				}
				
				if( pBaseClass != null )
				{
					Vector3 vecPos = pBaseClass.transform.position;
					vecPos.y += 10.0f;//吹き出し分上に上げておく
					
					m_pTutorialArrow.transform.position = vecPos;
					m_pTutorialArrow.SetActive( true );
				}
			}
			else if( eTutorialParam == TutorialParam.CAMP_MODEL )
			{
				FacilityBaseClass pBaseClass = m_pMapMng.GetFacilityData( FacilityType.GuardCamp );
				
				if( pBaseClass == null )
				{
					pBaseClass = GetTouchObject( FacilityType.GuardCamp );
				}
				
				if( pBaseClass != null )
				{
					Vector3 vecPos = pBaseClass.transform.position;
					vecPos.y += 10.0f;//吹き出し分上に上げておく
					
					m_pTutorialArrow.transform.position = vecPos;
					m_pTutorialArrow.SetActive( true );
				}
			}
			else if( eTutorialParam == TutorialParam.ARCHERTOWER_MODEL )
			{
				FacilityBaseClass pBaseClass = m_pMapMng.GetFacilityData( FacilityType.ArrowTower );
				
				if( pBaseClass == null )
				{
					pBaseClass = GetTouchObject( FacilityType.ArrowTower );
				}
				
				if( pBaseClass != null )
				{
					Vector3 vecPos = pBaseClass.transform.position;
					vecPos.y += 10.0f;//吹き出し分上に上げておく
					
					m_pTutorialArrow.transform.position = vecPos;
					m_pTutorialArrow.SetActive( true );
				}
			}
			else if( eTutorialParam == TutorialParam.ARCHERTOWER_BLOCK_MODEL )
			{
				FacilityBaseClass pBaseClass = m_pMapMng.GetFacilityData( FacilityType.ArrowTower );
				
				if( pBaseClass == null )
				{
					pBaseClass = GetTouchObject( FacilityType.ArrowTower );
				}
				
				if( pBaseClass != null )
				{
					// The block-model step uses the tower position without the lift.
					Vector3 vecPos = pBaseClass.transform.position;
					
					m_pTutorialArrow.transform.position = vecPos;
					m_pTutorialArrow.SetActive( true );
				}
			}
			else if(eTutorialParam == TutorialParam.BATTLE_BTN)
			{
				//上三角の配置変更
				m_pTutorialArrow2D = (GameObject)Instantiate( Resources.Load( "Prefab/UI/TutorialArrow2D" ) );
				m_pTutorialArrow2D.transform.FindChild( "Sprite" ).GetComponent<UISprite>().depth = 10;
			
				m_pTutorialArrow2D.transform.parent = m_pTopMenuObj.transform.FindChild( "BattleBtn" );
			
				m_pTutorialArrow2D.transform.localPosition = new Vector3( 0.0f, 124.0f, 0.0f );
				m_pTutorialArrow2D.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
			}
			else if(eTutorialParam == TutorialParam.SINGLE_BTN)
			{
				// This step uses the BadgeButton prefab instead of an arrow, placed at (32,32) on
				// the single-play button.
				m_pTutorialArrow2D = (GameObject)Instantiate( Resources.Load( "Prefab/UI/BadgeButton" ) );
			
				m_pTutorialArrow2D.transform.parent = m_pTopMenuObj.transform.FindChild( "SinglePlayBtn" );
			
				m_pTutorialArrow2D.transform.localPosition = new Vector3( 32.0f, 32.0f, 0.0f );
				m_pTutorialArrow2D.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
			
				m_pTutorialArrow2D.GetComponent<BadgeButtonClass>().Initialize(65535);
			}
			else if( eTutorialParam == TutorialParam.HEROBASE_MODEL )
			{
				FacilityBaseClass pBaseClass = m_pMapMng.GetFacilityData( FacilityType.HeroBase );
				
				if( pBaseClass == null )
				{
					pBaseClass = GetTouchObject( FacilityType.HeroBase );
				}
				
				if( pBaseClass != null )
				{
					Vector3 vecPos = pBaseClass.transform.position;
					vecPos.y += 10.0f;//吹き出し分上に上げておく
					
					m_pTutorialArrow.transform.position = vecPos;
					m_pTutorialArrow.SetActive( true );
				}
			}
			else if(eTutorialParam == TutorialParam.SLIME_MODEL)
			{
				// The target is block (19,0). If there is no blue slime, one is added there with
				// rank 1 and the blue coefficient. Otherwise the existing slime falls from y=5
				// onto that block.
				slime pSlime = GetSlime( SlimeType.Blue );
				
				FacilityBlockPos tBlockPos = new FacilityBlockPos(19, 0);
				Vector3 vecPos = m_pMapMng.GetBlockPoint2WorldPos( tBlockPos );
				
				if(pSlime == null)
				{
					SlimeRetentionInfo tData = new SlimeRetentionInfo();
					
					tData.fConf = m_pGlobalVal.GetSlimeGetCoefficient(SlimeType.Blue);
					tData.iRank = 1;
					
					_AddSlime( SlimeType.Blue, tBlockPos, tData );
					pSlime = GetSlime( SlimeType.Blue );
				}
				else
				{
					vecPos.y = 5.0f;
					
					pSlime.InitFallState( vecPos, tBlockPos );
				}
				
				pSlime.InitSlimeWaitFlag();
				
				// The arrow is parented to the slime, 5 units above it, so it follows the slime.
				m_pTutorialArrow.transform.parent = pSlime.transform;
				m_pTutorialArrow.transform.localPosition = new Vector3(0f, 5.0f, 0f);
				m_pTutorialArrow.SetActive( true );
				
				// The camera moves over the target block and camera control is refreshed. In the
				// fall branch, y was set to 5, so the camera y becomes 15.
				vecPos.y += 10;
				vecPos.z = -10;
				
				Camera.main.transform.position = vecPos;
				_UpdateCameraControl();
			}
			else if( eTutorialParam == TutorialParam.SHIELD_ICON )
			{
				//上三角の配置変更
				m_pTutorialArrow2D = (GameObject)Instantiate( Resources.Load( "Prefab/UI/TutorialArrow2D" ) );
				m_pTutorialArrow2D.transform.FindChild( "Sprite" ).GetComponent<UISprite>().depth = 10;
			
				m_pTutorialArrow2D.transform.parent = m_pInfomationUiObj.transform.FindChild( "ShieldTimeUI" );
			
				m_pTutorialArrow2D.transform.localPosition = new Vector3( -8.0f, -4.0f, 0.0f );
				m_pTutorialArrow2D.transform.localRotation = Quaternion.Euler( 0, 0, 180 );
				m_pTutorialArrow2D.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
			}
			else if( eTutorialParam == TutorialParam.MAINBASE_MODEL )
			{
				FacilityBaseClass pBaseClass = m_pMapMng.GetFacilityData( FacilityType.Fortress );
				
				if( pBaseClass == null )
				{
					pBaseClass = GetTouchObject( FacilityType.Fortress );
				}
				
				if( pBaseClass != null )
				{
					Vector3 vecPos = pBaseClass.transform.position;
					vecPos.y += 10.0f;//吹き出し分上に上げておく
					
					m_pTutorialArrow.transform.position = vecPos;
					m_pTutorialArrow.SetActive( true );
				}
			}
		}
		
		// The param is recorded even when no arrow was shown, for example when the facility is
		// missing.
		m_pMapArrowTutorial = eTutorialParam;
	}
	
	public void ReleaseTutorialArrow()
	{
		// The 3D arrow is only hidden so it can be reused. The 2D object is destroyed and its
		// reference cleared.
		if( m_pTutorialArrow != null )
		{
			m_pTutorialArrow.SetActive( false );
		}
		
		if( m_pTutorialArrow2D != null )
		{
			Destroy( m_pTutorialArrow2D );
		}
		m_pTutorialArrow2D = null;
		
		//矢印オブジェクトは残ってたらはずしとく
		m_pOparationMenuMng.ReleaseYajirushiObject();
		
		m_pMapArrowTutorial = TutorialParam.None;
	}
	
	public void SetStageLimit()
	{
		int i; 
		int iVal = 0;
		
		int iLimit1;
		bool bActive = true;
		
		//最大値を超えていないか?
		int iMax = m_pGlobalVal.GetHeroValue().GetMaxValue();
		// iVal is the block row limit for the hero maximum, taken from GetStageLimit.
		iVal = m_pFacilityItemMng.GetStageLimit(iMax);
		iLimit1 = m_pFacilityItemMng.GetStagePoint(iMax);
		
		// When the world height is no greater than the limit row, the limit line is hidden. Its
		// height is still passed to Initalize.
		if(m_pMapMng.GetWorldBlockHeightNum() <= iVal)
		{
			bActive = false;	//非アクティブに変更
		}
		
		float fHeight = m_pMapMng.GetBlockHeight()*iVal;
		m_pStageLimitObj.SetActive(bActive);
		m_pStageLimitMng.Initalize(fHeight);
		
		if(bActive)
		{
			// 上限値表示を設定(入った数だけ)
			for(i = 0; i < 3; ++i)
			{
				if(i == 0){
					fHeight = m_pMapMng.GetBlockHeight()*iVal;
				}
				if(iVal+i < m_pMapMng.GetWorldBlockHeightNum()) {
					m_pStageLimitMng.SetText(i, m_pFacilityItemMng.GetStageLimitFromHeight(iVal+i).ToString());
				}
			}
		}
		
		// m_iLimit keeps the row limit, not the world height.
		m_iLimit = iVal;
		
		//横幅上限
		m_pWidthLimitObj.SetActive(true);
		m_pWidthLimitMng.Initialize();
	}
	
	private void	_SetAchievementProgress()
	{
		//パーティ編成
		m_pGlobalVal.GetPlayerInfo().SetAchievementProgress( 39, m_pGlobalVal.GetHeroValue().GetMaxValue() );
		m_pGlobalVal.GetPlayerInfo().SetAchievementProgress( 40, m_pGlobalVal.GetHeroValue().GetMaxValue() );
		m_pGlobalVal.GetPlayerInfo().SetAchievementProgress( 41, m_pGlobalVal.GetHeroValue().GetMaxValue() );
	}
	
	private void	_SetUpgradeCharaAchievementProgress( CharacterType eType )
	{
		CharacterManager pCharaMng = CharacterManager.Instance;
		
		switch( eType )
		{
		case CharacterType.PC_KNIGHT:
			// Each listed type writes its unit level plus one to its three achievement IDs; for
			// example, level 2 writes 3. Other character types change nothing.
			m_pGlobalVal.GetPlayerInfo().SetAchievementProgress( 21, pCharaMng.GetUnitLevel( CharacterType.PC_KNIGHT ) + 1 );
			m_pGlobalVal.GetPlayerInfo().SetAchievementProgress( 22, pCharaMng.GetUnitLevel( CharacterType.PC_KNIGHT ) + 1 );
			m_pGlobalVal.GetPlayerInfo().SetAchievementProgress( 23, pCharaMng.GetUnitLevel( CharacterType.PC_KNIGHT ) + 1 );
			break;
		
		case CharacterType.PC_GOLEM:
			m_pGlobalVal.GetPlayerInfo().SetAchievementProgress( 24, pCharaMng.GetUnitLevel( CharacterType.PC_GOLEM ) + 1 );
			m_pGlobalVal.GetPlayerInfo().SetAchievementProgress( 25, pCharaMng.GetUnitLevel( CharacterType.PC_GOLEM ) + 1 );
			m_pGlobalVal.GetPlayerInfo().SetAchievementProgress( 26, pCharaMng.GetUnitLevel( CharacterType.PC_GOLEM ) + 1 );
			break;
			
		case CharacterType.PC_FAIRY:
			m_pGlobalVal.GetPlayerInfo().SetAchievementProgress( 27, pCharaMng.GetUnitLevel( CharacterType.PC_FAIRY ) + 1 );
			m_pGlobalVal.GetPlayerInfo().SetAchievementProgress( 28, pCharaMng.GetUnitLevel( CharacterType.PC_FAIRY ) + 1 );
			m_pGlobalVal.GetPlayerInfo().SetAchievementProgress( 29, pCharaMng.GetUnitLevel( CharacterType.PC_FAIRY ) + 1 );
			break;
		}
	}
}
