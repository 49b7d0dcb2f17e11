/*
 * Holds the map editor's state and touch-target enums, the parsed reply of the tutorial-skip
 * request, and helpers for achievements, badges, object placement and tutorial skipping. The two
 * achievement helpers write one value into a fixed group of three achievement slots, chosen by
 * facility type. UpdateBadgeValue refreshes the counts on the shop, replay, sub-editor and storage
 * buttons. Tutorial skipping runs in order: a Show method opens a confirm dialog and sets
 * m_eState; _TutorialSkipWait stores a "tutorial_skip" connection in m_pConnectInfo; and
 * _TutorialSkipWaitProc then reads that connection's reply, either saving the shield time or
 * moving m_eState to Error.
 */
using UnityEngine;

public partial class MapEditorProc : MonoBehaviour
{
    /// <summary>
    /// Every value is written out and runs without gaps from 0 to 76; m_eState holds one of them,
    /// and the tutorial-skip methods below set TutorialStartSkipDlg, TutorialSkipDlg and Error.
    /// </summary>
    public enum MapEditorState
    {
        None = 0,
        Download = 1,
        Load = 2,
        FadeIn = 3,
        StandbyInit = 4,
        StandbyWait = 5,
        Standby = 6,
        NewsInfo = 7,
        PresentMenu = 8,
        DefenseInfo = 9,
        RankingAnnounce = 10,
        DetailWindow = 11,
        CreateObj = 12,
        ObjMove = 13,
        SelectEnd = 14,
        CameraMove = 15,
        CameraPinch = 16,
        ShopMenuInit = 17,
        ShopMenu = 18,
        FacilityMenuInit = 19,
        FacilityMenu = 20,
        BattleSelectMenu = 21,
        BattleSelectDialog = 22,
        BattleSelectMenuError = 23,
        RentalHeroSelMenuInit = 24,
        RentalHeroSelMenuInitWait = 25,
        RentalHeroSelMenuFadeIn = 26,
        RentalHeroSelMenu = 27,
        BattleLevelSelMenuInit = 28,
        BattleLevelSelMenu = 29,
        EmployMenu = 30,
        GuardCampMenu = 31,
        HeroMenu = 32,
        HeroUnlockDialog = 33,
        HeroUnlockWarning = 34,
        HeroInfoMenu = 35,
        HeroBaseInfoMenu = 36,
        MagicProductionMenu = 37,
        LaboMenu = 38,
        LaboAdvancedMenu = 39,
        AdvancedInfoMenu = 40,
        BattleLogMenu = 41,
        FactoryInfomationMenuInit = 42,
        FactoryInfomationMenu = 43,
        FactoryUpgradeMenuInit = 44,
        FactoryUpgradeMenu = 45,
        UpgradeCanselMenuInit = 46,
        UpgradeCanselMenu = 47,
        UpgradeShorteningMenuInit = 48,
        UpgradeShorteningMenu = 49,
        UpgradeGotoShopWindow = 50,
        FriendRankingMenu = 51,
        DialogBox = 52,
        Profile = 53,
        RecordMenu = 54,
        OptionMenu = 55,
        SubEditorMenu = 56,
        RecoveryMenu = 57,
        SpEventManzai = 58,
        SingleMapMenu = 59,
        MaidMove = 60,
        StaminaDlg = 61,
        AddStamina = 62,
        AlchemyMenu = 63,
        TutorialStartSkipDlg = 64,
        TutorialSkipDlg = 65,
        TutorialSkipWait = 66,
        TutorialSkipFade = 67,
        EndMessage = 68,
        Error = 69,
        ErrorFade = 70,
        Fade = 71,
        End = 72,
        LoginReward = 73,
        Promotion = 74,
        PromotionDlg = 75,
        MapViewer = 76
    }

    /// <summary>
    /// This enum is separate from MapEditorState even though two names repeat: here CameraMove is 1
    /// and CameraPinch is 2, while in MapEditorState they are 15 and 16, so casting between the two
    /// enums does not map one name to the same name.
    /// </summary>
    public enum MapEditorCameraState
    {
        None,
        CameraMove,
        CameraPinch
    }

    /// <summary>
    /// Values are implicit, so they follow declaration order from None as 0; Max comes last and so
    /// equals the number of members before it, 44.
    /// </summary>
    private enum TouchObject
    {
        None,			//!< 無し.

        BattleBtn,		//!< 戦闘ボタンに触れている
        FriendBtn,      //!< フレンドボタンに触れている
        RankingBtn,     //!< ランキングボタンに触れている
        ReplayBtn,		//!< リプレイ再生ボタンに触れている
        ShopBtn,		//!< 建築ボタンに触れている.
        SinglePlayBtn,  //!< シングルプレイボタンに触れている
        MultiPlayBtn,   //!< マルチプレイボタンに触れている
        StorageMenuBtn, //!< 資材置き場ボタンに触れている

        ProfileBtn,     //!< プロフィールボタンに触れている
        PromotionBtn,   //!< プロモーションボタンに触れている
        CrystalBtn,		//!< クリスタル購入ボタンに触れている
        InfoBtn,		//!< お知らせボタンに触れている

        NoBtn,			//!< NOボタンに触れている.
        OnBtn,			//!< ONボタンに触れている.
        UpgradeBtn,		//!< アップグレードボタンに触れている.
        //---施設詳細情報から押したボタン-----------
        ManaCollection,	//!< マナ回収を押した
        GoldCollection,	//!< 金回収を押した.
        Labo,			//!< 研究を押した
        Employ,         //!< 雇用を押した
        Magic,			//!< 魔術を押した.
        Erase,			//!< 撤去を押した
        Turn,			//!< 旋回を押した.
        Hero,			//!< ヒーローを押した.
        HeroUp,			//!< ヒーローアップグレードを押した.
        DebugErase,		//!< デバッグ撤去を押した.
        BoostBtn,       //!< ブーストボタンを押した
        StairsBtn,      //!< 階段ボタンを押した
        TrapBtn,        //!< トラップボタンを押した
        TrapAllBtn,     //!< トラップ全撤去ボタンを押した
        StorageBtn,     //!< 資材置き場ボタンを押した
        RemovalBtn,     //!< 撤去ボタンを押した
        AlchemyBtn,     //!< 錬金術ボタンを押した

        AddCrystalBtn,  //!< クリスタル購入ボタンに触れている

        GoldDetail,     //!< 所持金詳細(being pushed).
        ManaDetail,     //!< 所持マナ詳細(being pushed).
        ResourceDetail, //!< 資源詳細(being pushed).

        AddStamina,     //!< スタミナ追加ボタン
        SkipBtn,        //!< チュートリアルスキップボタン

        FctHuman,       //!< 人間施設(ボタン無し)
        FctGirl,        //!< 女の子施設(ボタン無し)
        FctShieldHuman, //!< 盾の人間施設(ボタン無し)
        FctShieldGirl,  //!< 盾の女の子施設(ボタン無し)
        FctArrowTower,  //!< 弓矢塔(ボタン無し)

        Max
    };

    /// <summary>
    /// Parsed reply of the "tutorial_skip" request; only result, code and shield_expected are read
    /// from it.
    /// </summary>
    private class ResultTutorialSkip : ResultBase
    {
        /// <summary>
        /// The shield end time as the server sends it; it is only used after checking that it is
        /// neither null nor empty.
        /// </summary>
        public string shield_expected;

        public ResultTutorialSkip() { }
        /// <summary>
        /// Parses the inherited data string into a second instance and copies its three fields onto
        /// this one, so a field added to the class is lost unless it is also copied here.
        /// </summary>
        protected override void _LoadFromJsonString()
        {
            // A parse exception is not caught in this method; _TutorialSkipWaitProc catches it and
            // shows an error.
            ResultTutorialSkip info = LitJson.JsonMapper.ToObject<ResultTutorialSkip>(data);
            this.result = info.result;
            this.code = info.code;

            this.shield_expected = info.shield_expected;
        }
    }

    //-----------------------------------------------------------------------------
    /*
     * 施設アップグレード時の実績進捗度更新
     * 
     * \param eType 施設種類
     */
    //-----------------------------------------------------------------------------
    private void _SetUpgradeFctAchievementProgress(FacilityType eType, int iLevel)
    {
        // Each upgradable facility owns three consecutive slots (Fortress 0-2, GoldPomp 3-5,
        // ManaPomp 6-8, HeroBase 9-11), and all three get the same value:
        // GetFacilityMaxLevel(type, iLevel) + 1. For example, if that call returns 2, slots 3, 4
        // and 5 are all set to 3 for GoldPomp.
        switch (eType)
        {
            case FacilityType.Fortress:          // 要塞
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(0, m_pMapMng.GetFacilityMaxLevel(FacilityType.Fortress, iLevel) + 1);
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(1, m_pMapMng.GetFacilityMaxLevel(FacilityType.Fortress, iLevel) + 1);
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(2, m_pMapMng.GetFacilityMaxLevel(FacilityType.Fortress, iLevel) + 1);
                break;
            case FacilityType.GoldPomp:          // 金採掘場
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(3, m_pMapMng.GetFacilityMaxLevel(FacilityType.GoldPomp, iLevel) + 1);
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(4, m_pMapMng.GetFacilityMaxLevel(FacilityType.GoldPomp, iLevel) + 1);
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(5, m_pMapMng.GetFacilityMaxLevel(FacilityType.GoldPomp, iLevel) + 1);
                break;
            case FacilityType.ManaPomp:			// 魔晶石採掘場
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(6, m_pMapMng.GetFacilityMaxLevel(FacilityType.ManaPomp, iLevel) + 1);
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(7, m_pMapMng.GetFacilityMaxLevel(FacilityType.ManaPomp, iLevel) + 1);
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(8, m_pMapMng.GetFacilityMaxLevel(FacilityType.ManaPomp, iLevel) + 1);
                break;
            case FacilityType.HeroBase:			// ヒーローベース
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(9, m_pMapMng.GetFacilityMaxLevel(FacilityType.HeroBase, iLevel) + 1);
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(10, m_pMapMng.GetFacilityMaxLevel(FacilityType.HeroBase, iLevel) + 1);
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(11, m_pMapMng.GetFacilityMaxLevel(FacilityType.HeroBase, iLevel) + 1);
                break;
            // Any other facility type leaves every achievement unchanged.
            default:
                break;
        }
    }
    //-----------------------------------------------------------------------------
    /*
     * 施設完成時の実績進捗度更新
     * 
     * \param eType 施設種類
     */
    //-----------------------------------------------------------------------------
    private void _SetCreateFctAchievementProgress(FacilityType eType)
    {
        // Same slot pattern as the upgrade case, continuing at 12 (GoldTank 12-14, ManaTank 15-17,
        // SniperTrent 18-20), but the value is the completed-facility count from the map manager
        // with no + 1 added.
        switch (eType)
        {
            case FacilityType.GoldTank:          // 金塊
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(12, m_pMapMng.GetAchievementCompleteFacilityNum(FacilityType.GoldTank));
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(13, m_pMapMng.GetAchievementCompleteFacilityNum(FacilityType.GoldTank));
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(14, m_pMapMng.GetAchievementCompleteFacilityNum(FacilityType.GoldTank));
                break;
            case FacilityType.ManaTank:			// 魔晶石
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(15, m_pMapMng.GetAchievementCompleteFacilityNum(FacilityType.ManaTank));
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(16, m_pMapMng.GetAchievementCompleteFacilityNum(FacilityType.ManaTank));
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(17, m_pMapMng.GetAchievementCompleteFacilityNum(FacilityType.ManaTank));
                break;
            case FacilityType.SniperTrent:		// 狙撃タレット
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(18, m_pMapMng.GetAchievementCompleteFacilityNum(FacilityType.SniperTrent));
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(19, m_pMapMng.GetAchievementCompleteFacilityNum(FacilityType.SniperTrent));
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(20, m_pMapMng.GetAchievementCompleteFacilityNum(FacilityType.SniperTrent));
                break;
            // Facility types not listed update no achievement.
            default:
                break;
        }
    }
    //-----------------------------------------------------------------------------
    /**
     * バッジ表示
     */
    //-----------------------------------------------------------------------------
    public void UpdateBadgeValue()
    {
        // 建築可能な施設の数
        int iBadgeValue = FacilityItemManager.Instance.GetCanMakeNowFacility();
        // The shop badge shows how many facilities can be built right now.
        m_pShopBadgeBtn.Initialize(iBadgeValue);

        // リプレイ可能な戦闘
        m_pReplayBadgeBtn.Initialize(m_pServerNoticeValue.GetBattleValue());

        // サブエディタメニューを更新
        m_pSubEditorMenuMng.UpdateBadge();

        // 資材置き場
        iBadgeValue = 0;
        // Adds up the item quantities of every storage entry, not the number of entries; entries
        // holding 3 and 5 items give a badge of 8, and an empty storage gives 0.
        for (int i = 0; i < m_pGlobalVal.GetStorageItemNum(); i++)
        {
            StorageSaveItem setData = m_pGlobalVal.GetStorageItem(i);

            iBadgeValue += setData.GetNum();
        }
        m_pStorageBadgeBtn.Initialize(iBadgeValue);
    }
    //-----------------------------------------------------------------------------
    /**
     * 施設アップグレードアイコン取得.
     */
    //-----------------------------------------------------------------------------
    public GameObject GetFacilityUpgradeIcon()
    {
        // Returns the stored reference as is; callers get whatever object the field currently
        // holds.
        return m_pFctUpgradeIconObj;
    }
    //-----------------------------------------------------------------------------
    /**
     * ニュースメニュー取得.
     */
    //-----------------------------------------------------------------------------
    public GameObject GetNewsMenuObject()
    {
        return m_pNewsMenuObj;
    }
    //-----------------------------------------------------------------------------
    /**
	 * オブジェクトを街のブロック領域内に収める.
	 */
    //-----------------------------------------------------------------------------
    private Vector3 _ObjectFitInside(Vector3 worldPos)
    {
        //--------------
        //左端
        //ブロック座標、ワールド座標.
        FacilityBlockPos blockPos = new FacilityBlockPos(0, 0);
        // The left limit is the world position of block (0, 0); only x is compared, so y and z
        // pass through unchanged.
        Vector3 blockToPos = m_pMapMng.GetBlockPoint2WorldPos(blockPos);
        //オブジェクトが左端にめり込んだら移動させる.
        if (worldPos.x < blockToPos.x)
        {
            worldPos.x = blockToPos.x;
        }

        //--------------
        //右端
        //ブロック座標、ワールド座標.
        blockPos = new FacilityBlockPos(m_pMapMng.GetWorldBlockWidthNum() - 1, 0);
        // The right limit is the last column, index width - 1; with a map 20 blocks wide that is
        // column 19. x is clamped to that block's world point from GetBlockPoint2WorldPos.
        blockToPos = m_pMapMng.GetBlockPoint2WorldPos(blockPos);
        //オブジェクトが右端にめり込んだら移動させる.
        if (blockToPos.x < worldPos.x)
        {
            worldPos.x = blockToPos.x;
        }


        return worldPos;
    }


    //-----------------------------------------------------------------------------
    /**
	 * チュートリアルスキップ確認ダイアログ表示
	 */
    //-----------------------------------------------------------------------------
    public void ShowStartSkipTutorialDlg()
    {
        // The info panel, top menu and sub-editor buttons are hidden first, so only this class's
        // own dialog box is shown; unlike ShowSkipTutorialDlg, this path does not save
        // m_ePrevState.
        m_pInfomationUiObj.SetActive(false);    //表示非表示
        m_pTopMenuObj.SetActive(false);    //表示非表示
        m_pSubEditorMenuObj.SetActive(false);  // サブエディタボタン非表示
        m_pDialogBoxObj.SetActive(true);        // ダイアログボックス表示
        m_pDialogBoxMng.Initialize(BtnType.SelectBtn, m_pMsg.GetText(Msg.DLG_TUTORIAL_SKIP_TITLE), m_pMsg.GetText(Msg.DLG_TUTORIAL_SKIP_MSG),false, 0, BtnItemType.Crystal, string.Empty);
        m_pDialogBoxMng.AddRedMessage(m_pMsg.GetText(Msg.DLG_TUTORIAL_SKIP_MSG_2));

        // Sets the start-of-tutorial dialog state, which IsTutorialSkipDlg does not report as
        // true.
        m_eState = MapEditorState.TutorialStartSkipDlg; //ダイアログ表示へ
    }
    
    //-----------------------------------------------------------------------------
    /**
	 * チュートリアルスキップ確認ダイアログ表示
	 */
    //-----------------------------------------------------------------------------
    public void ShowSkipTutorialDlg()
    {
        // Uses the shared global dialog box rather than this class's m_pDialogBoxMng, so it can be
        // opened from whatever state the editor is in.
        m_pGlobalVal.ShowDialog(BtnType.SelectBtn
            , m_pMsg.GetText(Msg.DLG_TUTORIAL_SKIP_TITLE)
            , m_pMsg.GetText(Msg.DLG_TUTORIAL_SKIP_MSG)
            , false, string.Empty);

        m_pGlobalVal.GetDialogBoxManager().AddRedMessage(m_pMsg.GetText(Msg.DLG_TUTORIAL_SKIP_MSG_2));

        m_pGlobalVal.GetDialogBoxManager().SetPriority(70);
        // Keeps the interrupted state in m_ePrevState before switching, so the dialog's answer
        // handler can find out where the editor was.
        m_ePrevState = m_eState;
        m_eState = MapEditorState.TutorialSkipDlg;
    }

    //-----------------------------------------------------------------------------
    /*
     * チュートリアルスキップ確認ダイアログフラグ
     */
    //-----------------------------------------------------------------------------
    public bool IsTutorialSkipDlg()
    {
        // True only for TutorialSkipDlg, which ShowSkipTutorialDlg sets; it is false for
        // TutorialStartSkipDlg.
        return (m_eState == MapEditorState.TutorialSkipDlg);
    }
    //-----------------------------------------------------------------------------
    /**
	 * チュートリアルスキップ.
	 */
    //-----------------------------------------------------------------------------
    private void _TutorialSkipWait()
    {
        // チュートリアルスキップ
        m_pConnectInfo = NetworkManager.Instance.Connect("tutorial_skip", m_pGlobalVal.GetPlayerUID(), m_pGlobalVal.GetServerSID(), null, false);
    }
    //-----------------------------------------------------------------------------
    /**
	 * チュートリアルスキップ.
	 */
    //-----------------------------------------------------------------------------
    private bool _TutorialSkipWaitProc()
    {
        //コネクションが見つからない.
        if (m_pConnectInfo == null)
        {
            //中止する.
            return true;
        }
        //通信終了まち.
        if (!m_pConnectInfo.IsEnd())
        {
            // The request is still running; false here and on both error paths means "not finished
            // successfully", and the error paths differ only in having set m_eState to Error.
            return false;
        }

        // Logs the raw reply text before it is parsed, so a reply that fails to parse can still be
        // seen in the log.
        Debug.Log(m_pConnectInfo.GetDownloadText());

        // Parsing must succeed before code is checked, so a transport failure whose body is not
        // valid JSON ends in the catch branch, not in the code check below.
        ResultTutorialSkip result = new ResultTutorialSkip();
        try
        {
            //結果確認.
            result.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
        }
        catch
        {
            // A reply that cannot be parsed has no server code to show, so this fixed code is
            // reported instead.
            m_pGlobalVal.ShowErrorDialog("0535", string.Empty);
            m_eState = MapEditorState.Error;
            return false;
        }

        // A parsed reply counts as a failure if the connection reports an error or if code is
        // anything but "0000"; the dialog then shows the code taken from the reply.
        if (m_pConnectInfo.IsError() || result.code != "0000")
        {
            //エラーダイアログ表示.
            m_pGlobalVal.ShowErrorDialog(result.code, string.Empty);

            //エラー.
            m_eState = MapEditorState.Error;
            return false;
        }

        //シールド情報を保存
        if (result.shield_expected != null && result.shield_expected != string.Empty)
        {
            // The time string is passed on unchanged; when the reply has no value, the stored
            // shield end time is left as it was.
            m_pGlobalVal.SetShieldEndTime(result.shield_expected);
        }

        // Reached only when the reply parsed and its code was "0000".
        return true;
    }
}
