/*
 * Builds the map editor scene in one coroutine and holds the worker, slime, save and menu helpers
 * that it and the rest of the class use. _Initialize spreads setup over many frames by yielding
 * after each heavy step. It resets managers and picks editor or viewer mode from a pending player
 * ID. It then loads facilities in two passes around worker creation and builds tables and
 * obstacles. From there it either stops in viewer mode or goes on to auto upload, worker
 * assignment, slimes, achievements and the first fade. The worker list and the three slime lists
 * are filled here, and the lookups over them expect this setup to have run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マップエディタ処理
/// シーンに対しアタッチされるスクリプト
/// </summary>
public partial class MapEditorProc : MonoBehaviour
{
	#region 初期化
	//! @brief 初期化
    private IEnumerator _Initialize(GameObject obj)
    {
		// Runs as a coroutine: each yield return true gives up control until a later frame, so
		// loading many facilities, workers and slimes is not packed into one frame. Order matters
		// here. Map data is initialized before any facility loads, the first facility pass runs
		// before any worker exists, and the second pass runs after all workers are made.
		DebugLog.Log("MapEditor Initialize");
		
        FacilityDataManager pDataManager = FacilityDataManager.Instance;
		
		// BG切り替え用カメラシェイクオフ
		m_pMapMng.SetCameraShake(false);
		
		// 戦闘用NPCの情報作成用データクリア
		m_pGlobalVal.SetBattleNpcMapData(null);

        m_pTutorialUI.SetMapEditor(this);
        m_pTutorialMng.SetUiManager(m_pTutorialUI);
        // The tutorial manager is reset to no tutorial here; the checks that follow read the
        // player's stored tutorial index and step instead.
        m_pTutorialMng.InitMode(Tutorial.None, MaidColor.Yellow, 0, 0, 0);
		
		yield return true;
		
		// Button 38 is hidden once the tutorial index reaches 7. It is also hidden at index 1
		// while the step has not passed BATTLE_POWER. For indexes 2 to 6, or index 1 past that
		// step, it is left as it was.
		if (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() >= 7)
		{
			m_pButtonList[38].SetActive(false);
		}
		else
		{
			if (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == 1 && m_pGlobalVal.GetPlayerInfo().GetTutorialStep() <= (int)TutorialStep.BATTLE_POWER)
			{
				m_pButtonList[38].SetActive(false);
			}
		}

		// 破棄
		System.GC.Collect();
		
		// 閲覧モード: the scene MapViewer shows the base of the player whose profile chose it
		PlayerSaveData pViewData = null;
		// A non-empty view player ID asks for viewer mode. The profile request is polled once per
		// frame until it ends. On an error no JSON is loaded, so viewer mode then depends only on
		// whether the new result's fielddata is set.
		if (m_pGlobalVal.GetMapViewPID() != string.Empty)
		{
			ConnectionInfo pConnect = ResultProfileData.Connect(m_pGlobalVal.GetMapViewPID());
			while (!pConnect.IsEnd())
			{
				yield return true;
			}
			ResultProfileData pResult = new ResultProfileData();
			if (!pConnect.IsError())
			{
				pResult.LoadFromJsonString(pConnect.GetDownloadText());
			}
			pViewData = pResult.fielddata;
		}
		// Viewer mode is decided only by having a base to show, so a profile that yields no field
		// data falls back to the editor.
		m_bMapViewer = pViewData != null;
		SceneMode eSceneMode = m_bMapViewer ? SceneMode.MapViewer : SceneMode.MapEditor;
		// 選択で表示するプレイヤーＩＤクリア
		m_pGlobalVal.SetMapViewPID(string.Empty);
		yield return true;
		
		// 時限クエスト、スペシャルイベントチェック
		m_pGlobalVal.RenewSpecialEvent();
		yield return true;
		
		m_pGlobalVal.ChangeUILabelFont();
		yield return true;
		
		// 表示サイズ調整
		m_pGlobalVal.ChangeUIButtonScale();
		yield return true;
		
		// 修正点アイコンをリセット
		m_pMapMng.ResetCorrectionIcon();
		// After the reset, one correction icon is loaded per frame for each value below
		// CorrectionType.MAX.
		for (int count = 0; count < (int)CorrectionType.MAX; count++)
		{
			m_pMapMng.LoadCorrectionIcon(count);
			yield return true;
		}
		yield return true;
		
		// 設置フラグをOFF
		List<FacilitySaveItem>	pFactoryDataList = m_bMapViewer ? pViewData.pFactoryData : m_pGlobalVal.GetFactoryList();
		// In viewer mode the facility list comes from the viewed player's save, otherwise from the
		// player's own list. The map data is initialized for the same scene mode before either is
		// loaded.
		m_pMapMng.InitializeMapData(eSceneMode);
		yield return true;
		
		// 建造物情報作成
		System.DateTime	nowTime = m_pGlobalVal.GetNowTime();
		// First pass: each saved facility is loaded with the flag true, and ResetTime is called
		// after each. The one nowTime snapshot is passed to every load in both passes, so all
		// facilities are loaded against the same moment.
		for (int count = 0; count < pFactoryDataList.Count; count++) {
			//生成されたオブジェクト(施設情報)の取得
			//施設情報格納
			pDataManager.LoadFacility(eSceneMode, pFactoryDataList[count], true, nowTime);
			m_pGlobalVal.ResetTime();
			yield return true;
		}
        m_pWorkerList = new List<maid>();
		{
			// In viewer mode no workers are made. Otherwise the count is the worker value's
			// maximum, and _AddWorker uses the current list size as each new worker's index.
			int max = m_bMapViewer ? 0 : GlobalVariable.Instance.GetWorkerValue().GetMaxValue();//!<ゴスロリの最大数を取る
			for (int count = 0; count < max; count++)
			{
				_AddWorker();
				yield return true;
			}
		}
		// 施設タイプ別にロード
		for (int count = 0; count < pFactoryDataList.Count; count++) {
			//生成されたオブジェクト(施設情報)の取得
            pDataManager.LoadFacility(eSceneMode, pFactoryDataList[count], false, nowTime);
			// Second pass over the same list, this time with the flag false, runs only after all
			// workers exist.
			m_pGlobalVal.ResetTime();
			yield return true;
		}
		
		// フォートレステーブル作成
		m_pMapMng.CreateFaciiltyTable();
		// 虹ブロックの作成
		m_pMapMng.CreateRainbowBridgeBlock();
		yield return true;

		m_pMapMng.CreateSideBlock();
		yield return true;
		
		// 障害物作成
		m_pMapMng.CreateObstacle(SceneMode.MapEditor);
		yield return true;
		
		// Height is calculated after all blocks, side blocks and obstacles are created. The
		// coroutine then waits for the unused-asset unload to finish before going on.
		m_pMapMng.CulcHeightLength();
		
		// 終わった時に破棄
		yield return Resources.UnloadUnusedAssets();
		
		// 記念碑の作成
		if (!m_bMapViewer)
		{
			// Monument and special deco data are added only for the player's own base, never when
			// viewing another player.
			GlobalVariable.Instance.AddMonumentData();
		}
		yield return true;
		
		//各スペシャルデコ作成
		if (!m_bMapViewer)
		{
			FacilityAutoUpload.Instance.AddSpDecoData();
		}
		yield return true;
		m_pGlobalVal.ResetTime();
		// ＺＯＣテーブルを作成
		m_pMapMng.CreateZocTable();
		// The ZOC table is built after facilities and obstacles are in place and starts hidden.
		m_pMapMng.DispZoc(false);
		yield return true;
		
		// 撤去して良い障害物の生成
		m_pMapMng.ReCreateRemovalObstacle();
		// Removable obstacles are recreated, and a frame later BlockOnRemovalObstacle runs on
		// them; both come after the ZOC table exists.
		yield return true;
		
		// 撤去して良い障害物決定
		m_pMapMng.BlockOnRemovalObstacle();
		yield return true;
		
		// 装飾品のアニメーション ON
		m_pMapMng.SetDecoEffect();
		
		// The camera's starting position and orthographic size are kept in fields for use by the
		// rest of the class.
		m_vCameraPos = Camera.main.transform.position;
		m_fOrthoSize = Camera.main.orthographicSize;
		
		// 全メニューを非表示
		_MenuAllDispOFF();
		// BGM再生
		SoundManager.Instance.StopBGM();
		// Whatever BGM was playing is stopped first, then the edit BGM starts with its loop flag
		// set.
		SoundManager.Instance.PlayBGM(BGM_LIST.EDIT_01, true);
		
		yield return true;
		
		// 閲覧モード: the base is only shown, with the player's name and the return button; nothing
		// of it is uploaded, collected or counted for the player's own records
		if (m_bMapViewer)
		{
			// Viewer mode ends setup here. The information UI and collect touches are turned off,
			// and the MapViewer panel shows the viewed player's name and its return button. The
			// fade then ends and the state becomes MapViewer, so none of the steps below run for a
			// viewed base.
			m_pInfomationUiObj.SetActive(false);
			m_pMapMng.SetCollectButtonTouch(false);
			m_pAnchorObj.transform.FindChild("MapViewer").gameObject.SetActive(true);
			m_pAnchorObj.transform.FindChild("MapViewer/Name").GetComponent<UILabel>().text = pViewData.sName;
			m_pAnchorObj.transform.FindChild("MapViewer/ReturnBtn").gameObject.SetActive(true);
			m_pFadeMng.EndTransition();
			m_eState = MapEditorState.MapViewer;
			DebugLog.Log("MapViewer Initialize End");
			yield break;
		}
		
        // 自動UL機能開始
        m_pAutoUploadProc.SetSceneMode(SceneMode.MapEditor);
        // 自動ULする施設情報を格納する間隔
        m_pAutoUploadProc.StartAutoUpdate(10);
		// The save data sent holds the map's facilities as they are, as on leaving the map
		m_pAutoUploadProc.SetSendBeforeCallback(_SaveFacilityList);
		
		// By this point auto upload runs with interval 10 and rebuilds the facility save list
		// before each send. The maximum mana, gold, resource and player level values are refreshed
		// next.
		GlobalVariable.Instance.UpdateMaxManaValue();
		GlobalVariable.Instance.UpdateMaxGoldValue();
		GlobalVariable.Instance.UpdateMaxResourceValue();
		GlobalVariable.Instance.UpdatePlayerLevelValue();

        // ワーカーを割く
        List<FacilityBaseClass> pConstructionFacilityList = m_pMapMng.GetConstructionFacilityList();
        // Each facility under construction gets the first worker that has no attack object. The
        // free count is recomputed from the worker list for every facility, and a facility is
        // skipped when that count is zero or when no free worker is returned.
        for (int i = 0; i < pConstructionFacilityList.Count; i++) {
            int iFreeWorkerNum = GetFreeWorkerNum(true);

            if (iFreeWorkerNum > 0)
            {
                CharaBaseClass pWorkerObj = _GetFreeWorker();

                if (pWorkerObj != null)
                {
                    // ワーカー状態初期化
					pWorkerObj.InitWorkerState(pConstructionFacilityList[i], pConstructionFacilityList[i].GetBlockPos());
                }
            }
        }

        yield return true;
		
		// The DDMR manager lives on its own new GameObject and receives the worker list built
		// above.
		GameObject pNewObject = new GameObject("DDMR");
		m_pDdmrManager = pNewObject.AddComponent<DdmrManager>();
		m_pDdmrManager.Initialize(m_pWorkerList);
		yield return true;
		
		// 強化可能建造物のエフェクト
		m_pMapMng.UpdateFacilityUpgradeIcon();
		m_pGlobalVal.ResetTime();
		
		// 修繕を必要としているフォートレスをリストアップ
		m_pRemakeFacilityList.Clear();

		// スライム初期化
		_InitSlime(SlimeType.Blue);
		// Slimes are set up one type per frame. Each _InitSlime call replaces that type's list, so
		// this must run before GetSlime or GetSlimeCharacter.
		yield return true;
		_InitSlime(SlimeType.Red);
		yield return true;
		_InitSlime(SlimeType.Gold);
		yield return true;
		
		// クラス初期化
		m_pInfomationMenuMng.SetMapEditor(this);
		m_pInfomationMenuMng.Initialize();
		yield return true;

        // Button 7 is reset to its normal sprite and input first. Tutorial indexes 1 to 4 then
        // override it with the tutorial sprite and disable input.
        m_pButtonList[7].GetComponent<UISprite>().spriteName = "icon_0048";
        m_pButtonList[7].GetComponent<Collider>().enabled = true;
        m_pButtonList[7].GetComponent<UIButtonScale>().enabled = true;
		if (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() >= 1 && m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() < 5)
		{
            m_pButtonList[7].GetComponent<UISprite>().spriteName = "tutorial_06";
			m_pButtonList[7].GetComponent<Collider>().enabled = false;
			m_pButtonList[7].GetComponent<UIButtonScale>().enabled = false;
			// Within that tutorial range the multi gold window is also hidden and its label
			// emptied.
			m_pMultiGoldWindow.SetActive(false);
			m_pMultiGoldLabel.text = string.Empty;
		}
		yield return true;

		// バトルのブロックレベルの平均値をリセット
		m_pMapMng.InitBlockLevelAvarage();
		// アチーブメント
		_SetAchievementProgress();
		yield return true;
		// 施設建築
		_SetCreateFctAchievementProgress(FacilityType.GoldTank);
		_SetCreateFctAchievementProgress(FacilityType.ManaTank);
		_SetCreateFctAchievementProgress(FacilityType.SniperTrent);
		yield return true;
		// キャラクター強化
		for (int count = 0; count < 48; count++)
		{
			// Character types are visited by casting each value from 0 to 47 to CharacterType.
			_SetUpgradeCharaAchievementProgress((CharacterType)count);
		}
		yield return true;

        // 運営お知らせ
        m_pServerNoticeValue.SetMapEditor(this);

        // Server notices get this instance before the badge values are updated.
        UpdateBadgeValue();

        yield return true;
		
		// 強制終了フラグをOFF
		m_bAppliQuit = false;
		// フルエディットフラグをOFF
		m_bFullEditMode = false;
		// チャレンジマップカフラグをOFF
		m_bShowMapViewer = false;
		// スペシャルイベント初期化
		m_bSpEvent = false;
		
		// The debug UID is cleared and the GC is run once more before the first fade.
		GlobalVariable.Instance.DebugUID = string.Empty;
		System.GC.Collect();
		
		// シングルマップのチュートリアル中はシングルマップがでたままらになるのでここで表示
		if (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex(TutorialIndex.Start) == 14
			|| m_pGlobalVal.GetPlayerInfo().GetTutorialIndex(TutorialIndex.Start) == 15
			|| m_pGlobalVal.GetPlayerInfo().GetTutorialIndex(TutorialIndex.Start) == 16)
		{
			// At start tutorial index 14, 15 or 16 the single map menu is opened here with
			// argument -1.
			m_pSingleMapMenuObj.SetActive(true);
			m_pSingleMapMenuMng.Initialize( -1 );
		}
		
		// 最初のフェードアウト
		m_pFadeMng.EndTransition();
		// The editor path ends in FadeIn; the viewer path returned earlier in MapViewer.
		m_eState = MapEditorState.FadeIn;
		DebugLog.Log("MapEditor Initialize End");
    }
	#endregion
	
	#region マップエディタ
	//! @brief マップエディタ用
	public void SetTimeUpMessage(bool bFlag)
	{
		// Only stores the flag; IsTimeUpMessage returns it unchanged.
		m_bTimeUpMessage = bFlag;
	}
	
	//! @brief マップエディタ用
	public bool IsTimeUpMessage()
	{
		return m_bTimeUpMessage;
	}
	
	//! @brief シングルマップ選択中か
	//! @return true 選択中 / false 選択中でない
	public bool IsBattleSelect()
	{
		// True only in the rental hero selection menu state or the single map menu state.
		return (m_eState == MapEditorState.RentalHeroSelMenu || m_eState == MapEditorState.SingleMapMenu);
	}
	#endregion
	
	#region ワーカー
	//! @brief ワーカー追加
	private void _AddWorker()
	{
		//ワーカー作成
		GameObject pWorkerObj = CharacterManager.Instance.Create(CharacterType.PC_MAID, "Worker" + m_pWorkerList.Count);
		//ワーカー情報の取得
		maid pMaidClass = pWorkerObj.GetComponent<maid>();
		
		// Random blocks are drawn until one is found that is not on row y 0 with x at most 2 or at
		// least 38; any other block is taken at once. The loop has no retry limit, so it relies on
		// at least one block meeting the rule.
		FacilityBlockPos		workerPos;
		Vector3					vWorldPos;
		
		while (true)
		{
			workerPos = m_pMapMng.GetBlockData(m_pGlobalVal.GetRandom(0, m_pMapMng.GetBlockDataCount())).GetBlockPos();
			if (workerPos.y == 0)
			{
				if (workerPos.x <= 2 || workerPos.x >= 38)
				{
					continue;
				}
			}
			vWorldPos = m_pMapMng.GetBlockPoint2WorldPos(workerPos);
			break;
		}
		
		pMaidClass.SetBlockPos(workerPos);					//!<Blockの場所に設定している
		pMaidClass.SetPosition(vWorldPos);
		pMaidClass.InitMapEditMode();						//!<MapEditorでの初期化
		pMaidClass.InitWorkerState();					//!<Workerの初期化
		
		// The color index is the worker's list position, read before the worker is added, so the
		// first worker uses 0.
		pMaidClass.ChangeModelColor(m_pWorkerList.Count);
		pMaidClass.SetGroupMask(0);
		pMaidClass.SetCharacterMode(CharacterMode.Player);
		
		//登録
		m_pWorkerList.Add(pMaidClass);
	}
	
	//! @brief 残りワーカー数
	//! @param bFlag ワーカーリストから数えるか
	//! @return 残りワーカー数
	public int GetFreeWorkerNum(bool bFlag = false)
	{
		// With bFlag false the count comes from facilities. An alchemy lab counts as busy unless
		// its end time has passed and its making flag is NONE; any other facility is busy unless
		// its flag is NONE. The busy count is subtracted from the global worker number with no
		// clamp: 3 workers and 2 busy facilities give 1, and 4 busy give -1.
		int	iUseCount	= 0;
		if (bFlag == false)
		{
			int	iMax	= MapManager.Instance.GetFacilityDataCount();
			for (int i = 0; i < iMax; i++)
			{
				FacilityBaseClass	pBaseFct = MapManager.Instance.GetFacilityData(i);
				if (pBaseFct == null)
				{
					continue;
				}
				else
				{
					if (pBaseFct.GetFacilityType() == FacilityType.AlchemyLab)
					{
						AlchemyClass pAlchemy	= (AlchemyClass)pBaseFct;
						if (pAlchemy.IsEndTime() == true && pBaseFct.GetMakingFlag() == (int)FacilityWorkConst.NONE)
						{
							continue;
						}
					}
					else
					{
						if (pBaseFct.GetMakingFlag() == (int)FacilityWorkConst.NONE)
						{
							continue;
						}
					}
				}
				iUseCount++;
			}
			int	iRemainWorker	= m_pGlobalVal.GetWorkerNum() - iUseCount;
			return iRemainWorker;
		}
		else
		{
			// With bFlag true the result is the number of workers whose attack object is null,
			// read straight from the worker list.
			for (int i = 0; i < m_pWorkerList.Count; i++)
			{
				if (m_pWorkerList[i].GetAttackObj() == null)
				{
					iUseCount++;
				}
			}
			return iUseCount;
		}
	}
	
	//! @brief 開いているワーカー情報を取得する
	//! @return ワーカー情報
	private maid _GetFreeWorker()
	{
		// Returns the first worker with no attack object, or null when every worker has one or the
		// list is empty.
		for (int i = 0; i < m_pWorkerList.Count; i++)
		{
			if (m_pWorkerList[i].GetAttackObj() == null)
			{
				return m_pWorkerList[i];
			}
		}
		return null;
	}
	
	//! @brief 使用されているワーカー情報を取得する
	//! @param facilityBase 使われている施設クラス
	//! @return ワーカー情報
	private maid _GetUseWorker(FacilityBaseClass facilityBase)
	{
		// Finds the worker whose attack object is the given facility, by reference; null if none
		// matches.
		for (int i = 0; i < m_pWorkerList.Count; i++)
		{
			if (m_pWorkerList[i].GetAttackObj() == facilityBase)
			{
				return m_pWorkerList[i];
			}
		}
		return null;
	}
	
	//! @brief 使用しているワーカーか
	//! @param index
	//! @return true 使用中  / false その以外
	public bool IsUseWorker(int index)
	{
		// An index past the end of the list counts as in use. Otherwise a worker is in use when
		// its attack object is set.
		if(index >= m_pWorkerList.Count)
		{
			return true;
		}
		if(m_pWorkerList[index].GetAttackObj())
		{
			return true;
		}
		return false;
	}
	#endregion
	
	#region スライム
	//! @brief スライム初期化
	private void _InitSlime(SlimeType eSlimeType)
	{
		int				count;
		int				max;
		int				blockCount;
		FacilityBaseClass	pFacilityBase;
		SlimeRetentionInfo pSlimeInfo;

		List<slime> lpTagetSlimeList = null;

		// Each call allocates a fresh list for its slime type, dropping whatever the old list
		// held. It then re-creates the saved slimes of that type from global data.
		blockCount = m_pMapMng.GetBlockDataCount();
		// Listを確保しておく
		switch (eSlimeType)
		{
		case SlimeType.Blue:
			m_pSlimeList = new List<slime>();
			lpTagetSlimeList = m_pSlimeList;
			break;
		case SlimeType.Red:
			m_pRedSlimeList = new List<slime>();
			lpTagetSlimeList = m_pRedSlimeList;
			break;
		case SlimeType.Gold:
			m_pGoldSlimeList = new List<slime>();
			lpTagetSlimeList = m_pGoldSlimeList;
			break;
		}

		// 既存スライム
		for (max = m_pGlobalVal.GetSlimeNum(eSlimeType), count = 0; count < max; count++)
		{
			// Saved slimes keep their stored info, but their block is picked at random on each
			// setup.
			pSlimeInfo = m_pGlobalVal.GetSlimeInfo(eSlimeType, count);
            pFacilityBase = m_pMapMng.GetBlockData(m_pGlobalVal.GetRandom(0, blockCount));
			_AddSlime(eSlimeType, pFacilityBase.GetBlockPos(), pSlimeInfo);
		}

		// チュートリアル中はスライムが出ない
		if (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() <= 5)
		{
			// At tutorial index 5 or lower only saved slimes appear. No new slime is rolled and no
			// update is queued.
			return;
		}

		// 新規スライム
		TimeSpan	interval = m_pGlobalVal.GetSlimeInterval(eSlimeType);	// スライム出現間隔
		// 要塞レベルと時間経過による出現の可能性を調べる
        TimeSpan timeDif = m_pGlobalVal.GetNowTime().Subtract(m_pGlobalVal.GetSlimeLastDate(eSlimeType));
		// A new slime is considered only when the time since this type's last spawn date has
		// reached its interval. Otherwise an empty slime update is queued and the method returns.
		if (timeDif >= interval)
		{

			int	iFortressLevel	= 0;
			// At the type's maximum count nothing spawns, and unlike the interval branch no update
			// is queued. Otherwise the rank is the fortress level plus one, or stays 0 when there
			// is no fortress.
			if (m_pGlobalVal.GetSlimeNum(eSlimeType) >= m_pGlobalVal.GetSlimeMaxNum(eSlimeType))
			{
				DebugLog.Log("Slime Max!");
				return;
			}
			else
			{
                pFacilityBase = m_pMapMng.GetFacilityData(FacilityType.Fortress);
				if (pFacilityBase != null)
				{
					iFortressLevel = pFacilityBase.GetLevel() + 1;
				}
			}

			float	Ratio;
			// The threshold falls as rank rises. With rank 5 and coefficient 10 it is 50 - (5 - 2)
			// * 10 = 20, so a roll of 20 or less spawns. With no fortress, rank 0 gives 50 + 2 *
			// coefficient.
			float	LevelRatio	= (float)(50f - (iFortressLevel - 2) * m_pGlobalVal.GetSlimeEmergenceCoefficient(eSlimeType));
			Ratio	= (float)(m_pGlobalVal.GetRandom(0, 100));

            // In the PreMulti tutorial, when this type's list is still empty after saved slimes
            // were added, the roll is set equal to the threshold so a slime always spawns.
            if (m_pTutorialMng.IsProcess() && m_pTutorialMng.IsTutorialProgress(Tutorial.PreMulti) && lpTagetSlimeList.Count == 0)
            {
                Ratio = LevelRatio;
            }


			if (Ratio <= LevelRatio)
			{
				// A spawned slime stores the type's get coefficient and the rank. Its info is
				// saved, the last date moves to now, an empty update is queued, and it is placed
				// on a random block.
				pSlimeInfo = new SlimeRetentionInfo();
				pSlimeInfo.fConf	= m_pGlobalVal.GetSlimeGetCoefficient(eSlimeType);
				pSlimeInfo.iRank	= iFortressLevel;
				m_pGlobalVal.AddSlimeInfo(eSlimeType, pSlimeInfo);
				// データバージョンアップ
                m_pGlobalVal.SetSlimeLastDate(eSlimeType, m_pGlobalVal.GetNowTime());

                m_pAutoUploadProc.AddSlimeUpdate(0, 0, 0);

                //登場時の位置情報を取得
				pFacilityBase = m_pMapMng.GetBlockData(m_pGlobalVal.GetRandom(0, blockCount));
				_AddSlime(eSlimeType, pFacilityBase.GetBlockPos(), pSlimeInfo);
				DebugLog.Log("Add Slime");
			}
		}
		else
		{
            m_pAutoUploadProc.AddSlimeUpdate(0, 0, 0);
			return;
		}
	}

	//! @brief スライム構築
	//! @param pos			配置位置
	//! @param pRetentionInfo 保存用IDで取得した情報
	private void _AddSlime(SlimeType eSlimeType, FacilityBlockPos pos, SlimeRetentionInfo pRetentionInfo)
	{
		GameObject	pSlimeObj = CharacterManager.Instance.Create(CharacterType.PC_SLIME, "Slime");
		slime		pSlimeClass = pSlimeObj.GetComponent<slime>();
		
		//配置せずに落ちる
		if(pos.y > 0)
		{
			// A slime placed above row 0 starts one block lower; on row 0 it keeps its block.
			pos.y--;//下のブロックを自分の今位置してほしい
		}
		
		FacilityBlockPos slimeMoveStartPos = new FacilityBlockPos(pos);
		Vector3 vWorldPos = m_pMapMng.GetBlockPoint2WorldPos(slimeMoveStartPos);
		
		// The world position starts 5 units lower, and if that reaches 0 or below it is set to 5.
		// For example, y 3 becomes -2 and then 5.
		vWorldPos.y -= 5f;
		if(vWorldPos.y <= 0f)
		{
			vWorldPos.y = 5f;
		}
		
		pSlimeClass.SetBlockPos(slimeMoveStartPos);
		pSlimeClass.SetPosition(vWorldPos);
		pSlimeClass.Initialize(CharacterType.PC_SLIME);
		pSlimeClass.InitMapEditMode();
		// The fall state takes the same world position and start block that were just set on the
		// slime.
		pSlimeClass.InitFallState(vWorldPos, slimeMoveStartPos);//!<MapEditorでの初期化
		pSlimeClass.InitSlime();					//!<Slimeの初期化
		
		pSlimeClass.SetGroupMask(0);
		pSlimeClass.SetCharacterMode(CharacterMode.Player);
		pSlimeClass.RentInfo = pRetentionInfo;
		pSlimeClass.SetSlimeType(eSlimeType);

		// The slime joins the list for its type, which must already exist from _InitSlime.
		switch (eSlimeType)
		{
		case SlimeType.Blue:
			m_pSlimeList.Add(pSlimeClass);
			break;
		case SlimeType.Red:
			m_pRedSlimeList.Add(pSlimeClass);
			break;
		case SlimeType.Gold:
			m_pGoldSlimeList.Add(pSlimeClass);
			break;
		}
	}

	//! @brief スライムを取得する
	//! @param eSlimeType 種類
	//! @return スライム情報
	private slime GetSlime(SlimeType eSlimeType)
	{
		// Returns the first slime of the type, or null when that list is empty or the type matches
		// no case.
		switch (eSlimeType)
		{
		case SlimeType.Blue:
			if (m_pSlimeList.Count <= 0)
			{
				return null;
			}
			return m_pSlimeList[0];
		case SlimeType.Red:
			if (m_pRedSlimeList.Count <= 0)
			{
				return null;
			}
			return m_pRedSlimeList[0];
		case SlimeType.Gold:
			if (m_pGoldSlimeList.Count <= 0)
			{
				return null;
			}
			return m_pGoldSlimeList[0];
		default:
			return null;
		}
	}

	//! @brief GamekObjectからスライムのインスタンスを取得する
	//! @param eSlimeType スライムタイプ
	//! @param obj 捜索対象オブジェクト
	//! @return 対象オブジェクトのCharacterInstance
	private slime GetSlimeCharacter(SlimeType eSlimeType, GameObject obj)
	{
		int			i;
		
		// Matches by GameObject reference within the given type's list only, so a slime looked up
		// under another type returns null.
		switch (eSlimeType)
		{
		case SlimeType.Blue:
			for (i = 0; i < m_pSlimeList.Count; i++)
			{
				if (m_pSlimeList[i].gameObject == obj)
				{
					return m_pSlimeList[i];
				}
			}
			break;
		case SlimeType.Red:
			for (i = 0; i < m_pRedSlimeList.Count; i++)
			{
				if (m_pRedSlimeList[i].gameObject == obj)
				{
					return m_pRedSlimeList[i];
				}
			}
			break;
		case SlimeType.Gold:
			for (i = 0; i < m_pGoldSlimeList.Count; i++)
			{
				if (m_pGoldSlimeList[i].gameObject == obj)
				{
					return m_pGoldSlimeList[i];
				}
			}
			break;
		}
		return null;
	}

	// スライムに触れた際に起こる処理
	//! @brief スライムから勇士をゲット
	//! @param pSlimeObj
	private void _GetBraveFromSlime(slime pSlimeObj)
	{
		// During a tutorial, pickup works only at the SLIME_MODEL step; outside a tutorial it
		// always works.
		if (m_pTutorialMng.IsProcess() && m_pTutorialMng.GetNowParam() != TutorialParam.SLIME_MODEL)
		{
			return;
		}
		float coef;		// 補正値
		int incrementCount;	// 増加数;
		
		// The gain is ceil(fConf^3 * rank^2 * coef), with coef about 0.5 to 0.8. For fConf 2, rank
		// 3 and coef 0.6 that is 8 * 9 * 0.6 = 43.2, rounded up to 44. Rank 0 gives 0, which is
		// raised to the minimum of 1.
		coef = m_pGlobalVal.GetRandom(500, 800) * 0.001f;
		incrementCount = (int)Mathf.Ceil(Mathf.Pow(pSlimeObj.RentInfo.fConf, 3) * Mathf.Pow((float)pSlimeObj.RentInfo.iRank, 2) * coef);
		if (incrementCount <= 0)
		{
			incrementCount = 1;
		}
		m_pGlobalVal.AddAssetCost(AssetCostKind.Resource, incrementCount); //!<ここで増やす

		EffectManager.Instance.CreateEffect(EffectType.SlimeBreak, pSlimeObj.transform.localPosition, true, false, string.Empty);
		EffectManager.Instance.CreateEffect(EffectType.GetBravequoise, pSlimeObj.transform.localPosition, true, false, string.Empty);
		
		// Damage of 100000 is applied to the slime after both effects are placed at its position.
		pSlimeObj.AddDamage(100000, false, null, true);
		
		// スライム取得のアニメーション
		GameObject get_num_objetc = (GameObject)Instantiate(Resources.Load("Prefab/UI/UpNumber"));
		
		UpNumberClass upClass = get_num_objetc.GetComponent<UpNumberClass>();
		upClass.Initialize(incrementCount, new Color(0f, 0.58f, 1f, 1f),
							pSlimeObj.transform.localPosition + new Vector3(0f, -3f, 0f));
		
		// 保存情報削除
		m_pGlobalVal.RemoveSlimeInfo(pSlimeObj.GetSlimeType(), pSlimeObj.RentInfo);
        // The saved info is removed under the slime's own type. The gain goes in the first slot of
        // the slime update; the crystal and gold pickups use the second and third.
        m_pAutoUploadProc.AddSlimeUpdate(incrementCount, 0, 0);
		
		SoundManager.Instance.PlaySE(SE_LIST.EFFECT_SLIME_BAGOON, false);
		SoundManager.Instance.StopSE(SE_LIST.EFFECT_SLIME_WALK);
		
		
		// At the SLIME_MODEL step the tutorial arrow is turned off and the tutorial moves to its
		// next step.
		if (m_pTutorialMng.GetNowParam() == TutorialParam.SLIME_MODEL)
		{
			m_pTutorialMng.YajirushiOff();
			m_pTutorialMng.NextStep();
		}
	}
	
	//! @brief スライムから結晶をゲット
	//! @param pSlimeObj スライム
	private void _GetCrystalFromSlime(slime pSlimeObj)
	{
		if (m_pTutorialMng.IsProcess() && m_pTutorialMng.GetNowParam() != TutorialParam.SLIME_MODEL)
		{
			return;
		}
		
		float												coef;			// 補正値
		int													incrementCount;	// 增加数;
		
		coef = m_pGlobalVal.GetRandom(500, 800) * 0.001f;
		incrementCount = (int) Mathf.Ceil(Mathf.Pow(pSlimeObj.RentInfo.fConf, 3) * Mathf.Pow((float) pSlimeObj.RentInfo.iRank, 2) * coef);
		if (incrementCount <= 0)
		{
			incrementCount = 1;
		}
		// Uses the same gain rule and minimum of 1 as _GetBraveFromSlime, but adds crystals.
		m_pGlobalVal.AddAssetCost(AssetCostKind.Crystal, incrementCount);
		
		
		EffectManager.Instance.CreateEffect(EffectType.RedSlimeBreak, pSlimeObj.transform.localPosition, true, false, string.Empty);
		EffectManager.Instance.CreateEffect(EffectType.GetCrystal, pSlimeObj.transform.localPosition, true, false, string.Empty);
		
		pSlimeObj.AddDamage(100000, false, null, true);
		
		// 結晶取得のアニメーション
		GameObject get_num_objetc = (GameObject)Instantiate(Resources.Load("Prefab/UI/UpNumber"));
		
		UpNumberClass upClass = get_num_objetc.GetComponent<UpNumberClass>();
		upClass.Initialize(incrementCount, new Color(1f, 0.19f, 0.83f, 1f),
							pSlimeObj.transform.localPosition + new Vector3(0f, -3f, 0f));

		// 保存情報削除
		m_pGlobalVal.RemoveSlimeInfo(SlimeType.Red, pSlimeObj.RentInfo);
        // The record is removed under SlimeType.Red, and the gain goes in the second update slot.
        m_pAutoUploadProc.AddSlimeUpdate(0, incrementCount, 0);
		
		SoundManager.Instance.PlaySE(SE_LIST.EFFECT_SLIME_BAGOON, false);
		SoundManager.Instance.StopSE(SE_LIST.EFFECT_SLIME_WALK);
	}

	//! @brief ゴールドスライムから金をゲット
	//! @param pSlimeObj スライム
	private void _GetGoldFromSlime(slime pSlimeObj)
	{
		if (m_pTutorialMng.IsProcess() && m_pTutorialMng.GetNowParam() != TutorialParam.SLIME_MODEL)
		{
			return;
		}
		
		float						coef;			// 補正值
		int							incrementCount;	// 増加数;

		coef = m_pGlobalVal.GetRandom(500, 800) * 0.001f;
		incrementCount = (int) Mathf.Ceil(Mathf.Pow(pSlimeObj.RentInfo.fConf, 3) * Mathf.Pow((float) pSlimeObj.RentInfo.iRank, 2) * coef);
		if (incrementCount <= 0)
		{
			incrementCount = 1;
		}
		m_pGlobalVal.AddAssetCost(AssetCostKind.Gold, incrementCount);

		Vector3	pos	= pSlimeObj.transform.localPosition;
		// The break effect uses a copy of the position with z set to 2, while the gold effect uses
		// the slime's own position.
		pos.z = 2;

		EffectManager.Instance.CreateEffect(EffectType.GetGold, pSlimeObj.transform.localPosition, true, false, string.Empty);
		EffectManager.Instance.CreateEffect(EffectType.GoldSlimeBreak, pos, true, false, string.Empty);

		pSlimeObj.AddDamage(100000, false, null, true);
		
		// ゴールド取得のアニメーション
		GameObject get_num_objetc = (GameObject)Instantiate(Resources.Load("Prefab/UI/UpNumber"));
		
		UpNumberClass upClass = get_num_objetc.GetComponent<UpNumberClass>();
		upClass.Initialize(incrementCount, new Color32(255, 240, 0, 255),
							pSlimeObj.transform.localPosition + new Vector3(0f, -3f, 0f));
		
		// 保存情報削除
		m_pGlobalVal.RemoveSlimeInfo(SlimeType.Gold, pSlimeObj.RentInfo);
        // The record is removed under SlimeType.Gold, and the gain goes in the third update slot.
        m_pAutoUploadProc.AddSlimeUpdate(0, 0, incrementCount);
		
		SoundManager.Instance.PlaySE(SE_LIST.EFFECT_SLIME_BAGOON, false);
		SoundManager.Instance.StopSE(SE_LIST.EFFECT_SLIME_WALK);
	}
	#endregion
	
	/// <summary>The save data's facility list takes the map's facilities (sent before each upload).</summary>
	private void _SaveFacilityList()
	{
		// The global facility list is refilled in place by CreateSaveData through ref, so the
		// upload sends the map as it stands.
		List<FacilitySaveItem> pSaveList = GlobalVariable.Instance.GetFactoryList();
		FacilityDataManager.Instance.CreateSaveData( ref pSaveList );
		// A picked-up facility (not a new one, nor one put into storage) is off the map until it
		// is set: it stands where it was picked up
		if( m_strOldFacilityJsonString != null && m_pNewObjectBaseClass != null && m_eState != MapEditorState.CreateObj ){
			pSaveList.Add( new FacilitySaveItem( m_sOldBlockPos, m_pNewObjectBaseClass.ToJsonString() ) );
		}
	}

	#region サーバーから帰ってきた時用のデータを更新
	private void _ServerPlayerDataDownload()
	{
		// Starts a fresh download. _ServerPlayerDataDownloadProc uses the proc created here, so
		// this must run first.
		m_pPlayerSaveDataDownloadProc = new PlayerSaveDataDownloadProc();
		m_pPlayerSaveDataDownloadProc.ServerPlayerDataDownload();
	}
	
	private bool _ServerPlayerDataDownloadProc()
	{
		// Meant to be polled. It returns false while the download runs, and also on error, where
		// it shows the error dialog and moves to the Error state. Any error code other than 0000
		// counts as an error.
		m_pPlayerSaveDataDownloadProc.Proc();
		if (!m_pPlayerSaveDataDownloadProc.IsEnd())
		{
			return false;
		}
		
		if (m_pPlayerSaveDataDownloadProc.IsError() || m_pPlayerSaveDataDownloadProc.GetErrorCode() != "0000")
		{
			GlobalVariable.Instance.ShowErrorDialog(m_pPlayerSaveDataDownloadProc.GetErrorCode(), string.Empty);
			m_eState = MapEditorState.Error;
			return false;
		}
		
		// When connected, the downloaded player data, resume notices and rental count are applied;
		// when not connected, the debug file is loaded instead. The proc is then dropped, so the
		// next download starts fresh.
		if (!GlobalVariable.Instance.IsServerNotConnect())
		{
			GlobalVariable.Instance.SetPlayerInfo(m_pPlayerSaveDataDownloadProc.GetPlayerSaveData());
			PlayerSaveDataDownloadProc.ResumeNotice	retumeNoticeData	= m_pPlayerSaveDataDownloadProc.GetResumeNoticeData();
			m_pServerNoticeValue.SetValue(retumeNoticeData.battle, retumeNoticeData.present, retumeNoticeData.capture);
			m_pServerNoticeValue.SetValue(retumeNoticeData.friend);
			
			GlobalVariable.Instance.SetServerRentalCount(m_pPlayerSaveDataDownloadProc.GetServerRentalCount());
		}
		else
		{
			FacilityDataManager.Instance.DebugFileLoad();
		}
		m_pPlayerSaveDataDownloadProc = null;
		return true;
	}
	#endregion
	
	#region バトル表示切替
	private void _SetBattleMenuUI(bool bVal)
	{
		// True shows buttons 6 and 7, the multi gold window with the matching cost, and the employ
		// item list, and hides buttons 3, 4, 5 and 8. False reverses the buttons and the list but
		// leaves the multi gold window as it was.
		if (bVal)
		{
			m_pButtonList[6].SetActive(true);
			m_pButtonList[7].SetActive(true);
			m_pMultiGoldWindow.SetActive(true);
			m_pMultiGoldLabel.text = m_pFacilityItemMng.GetMatchingCost().ToString();
			m_pButtonList[4].SetActive(false);
			m_pButtonList[5].SetActive(false);
			m_pButtonList[3].SetActive(false);
			m_pButtonList[8].SetActive(false);
			m_pEmployItemListObj.SetActive(true);
			m_pEmployItemListMng.Initalize();
		}
		else
		{
			m_pButtonList[6].SetActive(false);
			m_pButtonList[7].SetActive(false);
			m_pButtonList[4].SetActive(true);
			m_pButtonList[5].SetActive(true);
			m_pButtonList[3].SetActive(true);
			m_pButtonList[8].SetActive(true);
			m_pEmployItemListObj.SetActive(false);
		}
	}
	#endregion
	
	#region 共通処理
	//! @brief 共通初期化
	private void _StartTransitionIn()
	{
		// トランジション用フェードイン開始
		m_pFadeMng.StartTransitionIn();
	}
	#endregion

	#region Unity定義関数
	//! @brief 起動用
    private void Start()
    {
	    // トランジション用フェードオン(待機)
	    m_pFadeMng.StartTransitionWait();
    }
    #endregion
}
