/*
 * Runs one battle scene as a state machine driven from LateUpdate. From None it picks the play
 * mode and either loads local data or sends a matching, rematch or replay request through
 * NetworkManager, then polls the shared m_pConnectInfo until the reply arrives. The _Initialize
 * coroutine builds the enemy base over many frames and moves to FadeIn. TouchWait then counts
 * down, and Playing advances the battle one or more ticks per frame through _UpdateBattle. Each
 * tick places units or magic from touches or, in replay mode, from the battle log at m_iNowFrame,
 * and checks time, facilities and remaining forces for a result. Every send overwrites
 * m_pConnectInfo, so only one request is tracked at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using LitJson;

/// <summary>
/// Keeps all battle-scene state in instance fields and is reached through Instance. The tutorial UI
/// receives this object through SetBattleManager in Awake, and the result UI receives it through
/// Initialize in _GoToResult.
/// </summary>
public class BattleManager : MonoBehaviour
{
    //
    // 状態コード
    //
    private enum State
    {
        /// <summary>
        /// None is the entry state. LateUpdate keeps the screen awake and runs _SwitchBattleMode
        /// from it, and the retry, next-match and restart paths return here to pick the mode again.
        /// </summary>
        None = 0,
        /// <summary>
        /// Loading lasts while the _Initialize coroutine runs. LateUpdate returns at once in this
        /// state, and the coroutine itself moves on to FadeIn.
        /// </summary>
        Loading,
        /// <summary>
        /// EnemyDownload, ReplayDownload and RematchDownload each poll m_pConnectInfo every frame
        /// through their matching _...DownloadProc method until the request ends.
        /// </summary>
        EnemyDownload,
        ReplayDownload,
        RematchDownload,
        /// <summary>
        /// FadeIn waits for the fade to finish, shows the mode's buttons, resets the start
        /// countdown, and then moves to TouchWait.
        /// </summary>
        FadeIn,
        /// <summary>
        /// MachingCansel waits for the matching_cancel reply. On success it either fades out to a
        /// new match or exits, depending on m_bMatchingFlag.
        /// </summary>
        MachingCansel,
        /// <summary>
        /// In MachingRetry, LateUpdate waits for the fade to end and then returns to None, which
        /// starts mode selection again.
        /// </summary>
        MachingRetry,
        /// <summary>
        /// TouchWait is the pre-battle countdown. A valid tap, a tutorial step or the timer
        /// reaching zero moves it to Playing.
        /// </summary>
        TouchWait,
        /// <summary>
        /// AddChara is Playing plus a marker that a character was dropped this frame; both are
        /// handled by the same case in LateUpdate.
        /// </summary>
        AddChara,
        Playing,
        /// <summary>
        /// WaitAllEnd uses m_iBattleTimer as a short countdown before the result screen opens,
        /// while the world keeps updating.
        /// </summary>
        WaitAllEnd,
        /// <summary>
        /// WaitBreakDown holds the result until the map's collapse event has finished.
        /// </summary>
        WaitBreakDown,
        /// <summary>
        /// SendResultData polls the result-reflection request through _SendResultProc and moves to
        /// Result on success.
        /// </summary>
        SendResultData,
        /// <summary>
        /// Result steps through m_eResultState, and then waits for the result UI to report that it
        /// has finished.
        /// </summary>
        Result,
        /// <summary>
        /// FadeOutInit lasts a single frame: it starts the fade, hides buttons, stops auto upload,
        /// and then moves to FadeOut.
        /// </summary>
        FadeOutInit,
        FadeOut,
        /// <summary>
        /// MatchingError keeps the not-enough-gold dialog open until it is closed or the start
        /// countdown runs out, and then returns to TouchWait.
        /// </summary>
        MatchingError,
        /// <summary>
        /// Error waits for the player to press OK on the error dialog, then stops uploads, releases
        /// battle resources and starts a black fade.
        /// </summary>
        Error,
        /// <summary>
        /// ErrorFade waits for that fade and then loads Title, or MapEditor when the match was not
        /// found.
        /// </summary>
        ErrorFade,
        /// <summary>
        /// End saves the final data, resets scene flags and loads MapEditor.
        /// </summary>
        End,
        MAX,
    }

    /// <summary>
    /// Tracks the current touch gesture. CameraMove is set once a drag passes the tolerance,
    /// CameraPinch while a pinch is in progress, and both return to None when the touch ends.
    /// Placement and facility touches are refused while this is not None.
    /// </summary>
    public enum BattleMngCameraState
    {
        None = 0,
        CameraMove = 1,
        CameraPinch = 2,
    }

    /// <summary>
    /// The sub-state used inside State.Result. TutorialEndWait waits for the tutorial to finish;
    /// Connecting waits for auto upload to go idle and then sends the remaining data; None waits
    /// for the result UI to end.
    /// </summary>
    public enum ResultState
    {
        None = 0,
        TutorialEndWait = 1,
        Connecting = 2,
        End = 3,
    }

    //
    // 戦闘開始確認 通信用情報(json化クラス)
    //
    private struct _battle_start_send_info
    {
        /// <summary>
        /// JsonMapper.ToJson writes public field names as JSON keys, so renaming a field in any of
        /// these send structs changes the payload the server receives.
        /// </summary>
        public string deffpid;
    }

    //
    // 戦闘結果反映 通信用情報(json化クラス)
    //
    private struct _battle_result_reflection_send_info
    {
        /// <summary>
        /// The opponent's player ID, taken from the matching download or from the rematch download.
        /// </summary>
        public string deffpid;
        /// <summary>
        /// The battle level at send time, cast to int.
        /// </summary>
        public int rank;
        /// <summary>
        /// Echoes the rankerflg value that arrived with the matching result in
        /// m_pResultEnemyDownload.
        /// </summary>
        public int rankerflg;
        /// <summary>
        /// Holds ResultType.Lose or ResultType.Win as an int. Any other result mode, such as
        /// Prefect, leaves it at its initial 0.
        /// </summary>
        public int result;
        /// <summary>
        /// The completion percentage read from the battle information UI.
        /// </summary>
        public int percent;
        /// <summary>
        /// Set to 1 when the first Fortress facility on the map is dead, and 0 otherwise.
        /// </summary>
        public int basebreak;
        /// <summary>
        /// Hero level and experience, read from the result UI's BattleResultDataClass.
        /// </summary>
        public int herolv;
        public int heropoint;
        /// <summary>
        /// The mana, gold and resource amounts from the battle result data.
        /// </summary>
        public int mana;
        public int gold;
        public int resource;
        /// <summary>
        /// The opponent's storage maxima, read from the information UI's GetEnemyManaMax,
        /// GetEnemyGoldMax and GetEnemyResourceMax properties.
        /// </summary>
        public int maxmana;
        public int maxgold;
        public int maxresource;
        /// <summary>
        /// The crystal amount from the result data, sent under this key.
        /// </summary>
        public int garnestone;
        /// <summary>
        /// Bonus amounts from the result data. bonusgarnestone is filled with 0 by _SendResultData.
        /// </summary>
        public int bonusmana;
        public int bonusgold;
        public int bonusresource;
        public int bonusgarnestone;
        /// <summary>
        /// The battle log as JSON from BattleLogManager. It includes the 65535 end marker written
        /// before sending.
        /// </summary>
        public string historydata;
        /// <summary>
        /// The random seed used for this battle, so a replay can rebuild the same random sequence.
        /// </summary>
        public int randomvariable;
        /// <summary>
        /// The attacker's save data as JSON, captured in _Initialize before the map was built.
        /// </summary>
        public string offpredata;
        /// <summary>
        /// The defender's save data as JSON, captured at load time, before any damage.
        /// </summary>
        public string deffpredata;
        /// <summary>
        /// The defender's save data after the battle, with facility data rebuilt from the current
        /// map by CreateSaveData.
        /// </summary>
        public string deffaftdata;
        /// <summary>
        /// Left empty unless a rental hero was actually deployed; otherwise it holds the full
        /// rental hero list as JSON.
        /// </summary>
        public string rentalherodata;
        /// <summary>
        /// JSON list of SendUnitInfo entries, one for each employed unit type that was deployed at
        /// least once.
        /// </summary>
        public string unitdata;
        /// <summary>
        /// The battle start time as the text of DateTime.ToBinary.
        /// </summary>
        public string battlestartdate;
    }

    //
    // マップ戦闘結果反映 通信用情報(json化クラス)
    //
    private struct _map_result_reflection_send_info
    {
        /// <summary>
        /// The NPC map's event ID and event kind as text, from the battle's NpcMapData.
        /// </summary>
        public string eventid;
        public string eventkind;
        /// <summary>
        /// The NPC map ID, sent as it is.
        /// </summary>
        public string mapid;
        /// <summary>
        /// Completion percentage and base-break flag, computed the same way as in the multiplayer
        /// result.
        /// </summary>
        public int percent;
        public int basebreak;
        public int mana;
        public int gold;
        public int resource;
        public int garnestone;
        /// <summary>
        /// The NPC map's save data after the battle, with facility data rebuilt from the live map.
        /// </summary>
        public string mapdata;
        /// <summary>
        /// The facility type that SpecialDecoManager maps from the result's special decoration
        /// type, cast to int.
        /// </summary>
        public int itemid;
    }

    //
    // 再戦開始確認 通信用情報(json化クラス)
    //
    private struct _rematch_result_reflection_send_info
    {
        /// <summary>
        /// The rematch result carries a subset of the first-battle fields: no rank, ranker flag,
        /// maxima or pre-battle snapshots.
        /// </summary>
        public string deffpid;
        public int result;
        public int percent;
        public int herolv;
        public int heropoint;
        public int mana;
        public int gold;
        public int resource;
        public int garnestone;
        public int bonusmana;
        public int bonusgold;
        public int bonusresource;
        public string historydata;
        /// <summary>
        /// The seed for this rematch, picked fresh in _SwitchBattleMode.
        /// </summary>
        public int randomvariable;
        public string deffaftdata;
        /// <summary>
        /// Stays null when no rental hero was deployed, because _SendResultData only sets it when
        /// one was used.
        /// </summary>
        public string rentalherodata;
        public string unitdata;
        public string battlestartdate;
    }

    //
    // 再戦結果反映 通信用情報(json化クラス)
    //
    private struct _recovery_result_reflection_send_info
    {
        /// <summary>
        /// Identifies the recovery battle by the same replay sequence ID that was used to download
        /// it.
        /// </summary>
        public string replayseq;
        public int result;
        public int percent;
        public int heropoint;
        public int mana;
        public int gold;
        public int resource;
        public int garnestone;
        /// <summary>
        /// _SendResultData sends this as an empty string for recovery battles.
        /// </summary>
        public string historydata;
        /// <summary>
        /// The defender's pre-battle snapshot taken in _Initialize.
        /// </summary>
        public string deffpredata;
        /// <summary>
        /// Always the full rental hero list as JSON, whether or not a hero was used.
        /// </summary>
        public string herodata;
        /// <summary>
        /// JSON list of the recovery items that have a magic type, each with its id and level as
        /// text.
        /// </summary>
        public string magicdata;
    }

    //
    // リプレイデータ情報 通信用情報(json化クラス)
    //
    private struct _battle_playh_send_info
    {
        /// <summary>
        /// The sequence ID of the replay to download through battle_play.
        /// </summary>
        public string replayseq;
    }

    //
    // マッチング検索 通信用情報(json化クラス)
    //
    private struct _matching_search_send_info
    {
        /// <summary>
        /// Matching request: battle rank, the cost shown on the next-match button, and the reset
        /// flag. The reset flag is 0 on the first search and 1 on the single retry.
        /// </summary>
        public int rank;
        public int cost;
        public int reset;
        /// <summary>
        /// The user ID of the first rental hero, or null when there is none.
        /// </summary>
        public string rentalpid;
    }

    //
    // マッチング検索(デバッグ)用情報(json化クラス)
    //
    private struct _matching_debug_search_send_info
    {
        public int rank;
        public int cost;
        public int reset;
        public string rentalpid;
        /// <summary>
        /// Present only in the debug request; it holds GlobalVariable.DebugUID whenever that is not
        /// empty.
        /// </summary>
        public string fixpid;
    }

    //
    // マッチングキャンセル通知 通信用情報(json化クラス)
    //
    private struct _matching_cancel_send_info
    {
        /// <summary>
        /// The current opponent's ID. It is sent both when cancelling and before asking for the
        /// next match.
        /// </summary>
        public string cancelpid;
    }

    //
    // マッチング検索結果ダウンロード情報クラス
    //
    private class ResultEnemyDownload : ResultBase
    {
        /// <summary>
        /// The matched opponent's player ID, later stored in m_strEnemyPlayerID.
        /// </summary>
        public string pid;
        /// <summary>
        /// Carried through to the result request as rankerflg.
        /// </summary>
        public int rankerflg;
        /// <summary>
        /// Default used when the matching response has no platformtype.
        /// </summary>
        public string platformtype = "0";
        /// <summary>
        /// The opponent's base. A null value after parsing means no opponent was found, and
        /// _EnemyDownloadProc then retries once.
        /// </summary>
        public PlayerSaveData fielddata;

        // Json文字列からの復元
        protected override void _LoadFromJsonString()
        {
            ResultEnemyDownload sDownloadClass;
            // Parses the inherited data string into a new instance and copies fields across one by
            // one. A field not copied here keeps its initial value on this object.
            sDownloadClass = LitJson.JsonMapper.ToObject<ResultEnemyDownload>(data);
            result = sDownloadClass.result;
            code = sDownloadClass.code;
            pid = sDownloadClass.pid;
            rankerflg = sDownloadClass.rankerflg;
            fielddata = sDownloadClass.fielddata;
            // Copied so the field's default of "0" is replaced only when the response provides a
            // value.
            platformtype = sDownloadClass.platformtype;
        }
    };

    //
    // 戦闘再開ダウンロード情報クラス
    //
    private struct _recovery_start_send_info
    {
        public string replayseq;
    }

    //
    // リプレイデータ確認ダウンロード情報クラス
    //
    private class ResultReplayDownload : ResultBase
    {
        /// <summary>
        /// Both pre-battle snapshots are JSON strings and are parsed into PlayerSaveData by
        /// _ReplayDownloadProc.
        /// </summary>
        public string offpredata;
        public string deffpredata;
        public string historydata;
        /// <summary>
        /// Held as text and converted with int.Parse when the replay is set up.
        /// </summary>
        public string randomvariable;
        public string herodata;
        public string magicdata;
        public int recoveryflg;
        /// <summary>
        /// These defaults keep a value when the server omits the field; _LoadFromJsonString does
        /// not copy them.
        /// </summary>
        public string mana = "0";
        public string gold = "0";
        public string resource = "0";

        // Json文字列からの復元
        protected override void _LoadFromJsonString()
        {
            ResultReplayDownload sDownloadClass;
            sDownloadClass = LitJson.JsonMapper.ToObject<ResultReplayDownload>(data);
            result = sDownloadClass.result;
            code = sDownloadClass.code;
            magicdata = sDownloadClass.magicdata;
            herodata = sDownloadClass.herodata;
            offpredata = sDownloadClass.offpredata;
            deffpredata = sDownloadClass.deffpredata;
            historydata = sDownloadClass.historydata;
            // Only result, code, magic, hero, both snapshots, history and seed are copied from the
            // parsed object.
            randomvariable = sDownloadClass.randomvariable;
        }
    };

    //
    // 再戦決定ダウンロード情報クラス
    //
    private class ResultRematchDownload : ResultBase
    {
        /// <summary>
        /// Rematch data: the attacker's and defender's snapshots as JSON plus the defender's ID.
        /// </summary>
        public string offpredata;
        public string deffpredata;
        public string deffpid;

        // Json文字列からの復元
        protected override void _LoadFromJsonString()
        {
            ResultRematchDownload sDownloadClass;
            // Like the other download classes, parses data into a fresh object and copies the
            // needed fields.
            sDownloadClass = LitJson.JsonMapper.ToObject<ResultRematchDownload>(data);
            result = sDownloadClass.result;
            code = sDownloadClass.code;
            offpredata = sDownloadClass.offpredata;
            deffpredata = sDownloadClass.deffpredata;
            deffpid = sDownloadClass.deffpid;
        }
    };

    /// <summary>
    /// Cached by the Instance getter after the first FindObjectOfType lookup.
    /// </summary>
    protected static BattleManager instance;

    //############################################################
    /// <summary>
    /// インスタンス取得
    /// </summary>
    //############################################################
    public static BattleManager Instance
    {
        // Looks up the scene's BattleManager on first use only. When none exists it logs an error
        // and returns null, and the lookup runs again on the next access.
        get
        {
            if (instance == null)
            {
                instance = (BattleManager)FindObjectOfType(typeof(BattleManager));
                if (instance == null)
                {
                    DebugLog.LogError("CharacterManager Instance Error");
                }
            }
            return instance;
        }
    }

    // 状態コード
    State m_eState;

    // 結果用状態コード
    ResultState m_eResultState;

    /// <summary>
    /// Used for every request. Each Connect result replaces m_pConnectInfo.
    /// </summary>
    NetworkManager m_pNetMng;

    // 通信情報
    private ConnectionInfo m_pConnectInfo;

    // 相手ダウンロードデータ
    private ResultEnemyDownload m_pResultEnemyDownload;

    // リプレイデータ確認ダウンロード情報クラス
    private ResultReplayDownload m_pResultReplayDownload;

    // 再戦決定ダウンロード情報クラス
    private ResultRematchDownload m_pResultRematchDownload;

    // 戦闘開始通知
    private bool m_bBattleStartConnect;

    // リプレイモード
    private bool m_bReplayMode = false;

    // 戦闘結果用
    private ResultMode m_eResultType;

    // マッチングするか
    private bool m_bMatchingFlag;

    // マッチング失敗
    private bool m_bNotFoundError;

    // マッチングキャンセル
    private bool m_bBattleCancel;

    // ゲーム停止確認ダイアログ
    private bool m_bExitDialog;


    // ゲームを終了する
    private bool m_bExitGame = false;

    // カメラ状態
    private BattleMngCameraState m_eCameraState = BattleMngCameraState.None;

    // 逃げたか
    private bool m_bEscape = false;

    // リセットフラグ
    private int m_iResetFlag;

    // 再戦フラグ
    private bool m_bRematchFlag;

    /// <summary>
    /// These manager singletons are cached once in Awake, and the rest of the class uses the cached
    /// fields.
    /// </summary>
    GlobalVariable m_pGlobalValMng;

    InputManager m_pInputMng;

    MapManager m_pMapMng;

    CharacterManager m_pCharaMng;

    FadeManager m_pFadeMng;

    UnitManager m_pUnitMng;  

    BattleLogManager m_pBtlLogMng;

    CollisionManager m_pCollMng;

    EffectManager m_pEffMng;

    SkillManager m_pSkillMng;

    MagicManager m_pMagicMng;

    MessageManager m_pMsgMng;

    TutorialManager m_pTutorialMng;

    // バトル開始y時点のプレイヤーデータ
    private string m_strBeforePlayerData;

    // 相手のプレイヤーID
    private string m_strEnemyPlayerID;

    // 相手のセーブデータ
    private PlayerSaveData m_pEnemySaveData;

    // バトル開始時点の相手施設データ
    private string m_strEnemyBeforePlayerData;

    // 戦闘停止ボタンオブジェクト
    GameObject m_pBattleEndBtn;

    // マッチングキャンセルボタン
    GameObject m_pBattleCanselBtn;

    // 次の対戦へ
    GameObject m_pBattleNextMatchingBtn;

    // リプレイ終了ボタン
    GameObject m_pReplayEndBtn;

    // リプレイ速度変更ボタン
    GameObject m_pReplaySpeedBtn;
    /// <summary>
    /// Shows the current replay speed text and is updated by _ChangePlaySpeed and _Initialize.
    /// </summary>
    UILabel m_pReplaySpeedLabel;

    // メニューUI
    BattleMenuManager m_pBattleMenuUI;

    // 回復アイテムUI
    BattleRecoveryItemManager m_pBattleRecoveryItemUI;
 
    // 情報メニューUI
    BattleInfomationMenuManager m_pBattleInfoMenuUI;    

    // リザルトオブジェクト
    GameObject m_pBattleResultObj;

    // リザルトUI
    BattleResultManager m_pBattleResultUI;

    // チュートリアルUI
    TutorialUiManager m_pTutorialUI;

    // 山オブジェクト
    GameObject m_pMountainObj;

    // 空オブジェクト
    GameObject m_pSkyObj;

    // やられスプライト
    GameObject m_pZocObject;

    // カメラ中央座標保存バッファ
    Vector3 m_vCameraPos;

    // ドラッグ中のタッチ中央座標保存バッファ
    Vector3 m_vOldTouchPos;

    //
    Vector3 m_vTempCameraPos;

    // カメラサイズ
    float m_fOrthoSize;

    /// <summary>
    /// Characters dropped by this manager, both player units and recovery items. Used to count
    /// survivors when deciding whether any forces remain.
    /// </summary>
    List<CharaBaseClass> m_pCharaList = new List<CharaBaseClass>();

    // 現在のキャラ
    int m_iCharaNum = 0;

    // おまじない利用フラグ
    bool m_bMagic = false;

    // 施設数
    int m_iFacilityMaxNum;

    // 現在の施設数
    int m_iFacilityNum;

    // 乱数の種
    int m_iRandomSeedValue;

    // 戦闘時間
    int m_iDefaultBattleStartTimer = 1800;

    // リプレイ用戦闘開始時間
    int m_iDefaultReplayBattleStartTimer = 300;

    /// <summary>
    /// Frames left in the pre-battle countdown. It also serves as the timeout for the MatchingError
    /// dialog.
    /// </summary>
    int m_iBattleStartTimer = 1800;

    /// <summary>
    /// At the 30 updates per second assumed in OnApplicationPause, 3600 frames is 120 s. The start
    /// countdown is 1800 frames, 60 s; the replay countdown is 300 frames, 10 s.
    /// </summary>
    int m_iDefaultBattleTimer = 3600;

    /// <summary>
    /// Frames left in the battle. _GoToResult reuses it as a 5-frame delay before the result
    /// screen.
    /// </summary>
    int m_iBattleTimer = 3600;

    /// <summary>
    /// The timer turns red when exactly 900 frames, 30 s, remain; see _UpdateBattle.
    /// </summary>
    int m_iDefaultColorChangeTime = 900;

    // 再生速度
    int m_iPlaySpeedIndex;

    // ZOC表示カウント
    int m_iZocDispCount = -1;

    //
    CharaBtnIconBase m_pFallIcon;

    //
    Vector3 m_vFallPos;

    //
    FacilityBlockPos m_sFallBlockPos;

    //
    UnitInfo m_pEmployUnitInfo;

    //
    FacilityAutoUpload m_pAutoUploadProc;

    //
    int m_iNowFrame;

    //
    private TapIconManager m_pPressStartMng;

    float m_fDisplayRatio;

    /// <summary>
    /// Taken from GlobalVariable in Awake and used by _FallRecovery to look up recovery items by
    /// index or magic type.
    /// </summary>
    RecoveryItemManager m_pRecoveryItemMng;

    /// <summary>
    /// Not null while an exit or cancel dialog is being read, and _UpdateCreateCharacter refuses
    /// placement while it is set.
    /// </summary>
    DialogBoxManager m_pDialogMng;

    /// <summary>
    /// The facility hit by the last raycast, and the one whose plate is currently shown. A plate is
    /// redrawn only when these differ.
    /// </summary>
    GameObject m_pTouchFacilityObj;

    GameObject m_pPrevTouchFacilityObj;

    /// <summary>
    /// Created once in Awake. InitTutorialArrow moves it and ReleaseTutorialArrow hides it.
    /// </summary>
    GameObject m_pTutorialArrow;

    /// <summary>
    /// A frame counter for the tutorial's timed waits. During BREAK_RUSH it also holds the phase:
    /// 0, then 1, then counting from 2.
    /// </summary>
    int m_iTutorialWaitCount;

    /// <summary>
    /// Arrows created for the EXIT_BTN tutorial step and destroyed in ReleaseTutorialArrow.
    /// </summary>
    GameObject m_pTutorialExitBtnArrow;

    GameObject m_pTutorialNextMatchingArrow;

    /// <summary>
    /// The UI anchor under which all battle panels and buttons are looked up by path.
    /// </summary>
    GameObject m_pAnchorObj;

    //
    DateTime m_tBattleStartTime;

    //
    List<SendUnitInfo> m_pSendUnitList;

    //
    DateTime m_tWaitStartTime;

    //############################################################
    /// <summary>
    /// 起動時実行
    /// </summary>
    //############################################################
    void Awake()
    {
        // All singleton managers are fetched here, before Start and the first LateUpdate, so every
        // later method can use the cached fields.
        m_pGlobalValMng = GlobalVariable.Instance;
        m_pInputMng = InputManager.Instance;
        m_pMapMng = MapManager.Instance;
        m_pCharaMng = CharacterManager.Instance;
        m_pUnitMng = UnitManager.Instance;
        m_pBtlLogMng = BattleLogManager.Instance;
        m_pCollMng = CollisionManager.Instance;
        m_pEffMng = EffectManager.Instance;
        m_pFadeMng = FadeManager.Instance;
        m_pSkillMng = SkillManager.Instance;
        m_pMagicMng = MagicManager.Instance;
        m_pAutoUploadProc = FacilityAutoUpload.Instance;
        m_pNetMng = NetworkManager.Instance;
        m_pMsgMng = MessageManager.Instance;
        m_pTutorialMng = TutorialManager.Instance;
        // The fader is initialized before Start calls StartTransitionWait on it.
        m_pFadeMng.Initialize();
        // The scene must contain these background paths. GameObject.Find returns null for a
        // missing path, and the .gameObject access then throws.
        m_pMountainObj = GameObject.Find("bg/2D/Mountain").gameObject;
        m_pSkyObj = GameObject.Find("bg/2D/Sky").gameObject;

        //
        m_pAnchorObj = GameObject.Find("UI/Camera/Anchor");

        //
        m_pAnchorObj.transform.FindChild("InformationContainer").gameObject.SetActive(true);
        // These panels are switched on at load. _Initialize later hides the result panel again,
        // and hides the recovery item panel outside recovery battles.
        m_pAnchorObj.transform.FindChild("UnitMenu").gameObject.SetActive(true);
        m_pAnchorObj.transform.FindChild("RecoveryItem").gameObject.SetActive(true);
        m_pAnchorObj.transform.FindChild("Result").gameObject.SetActive(true);
        m_pBattleMenuUI = m_pAnchorObj.transform.FindChild("UnitMenu").gameObject.GetComponent<BattleMenuManager>();
        m_pBattleRecoveryItemUI = m_pAnchorObj.transform.FindChild("RecoveryItem").gameObject.GetComponent<BattleRecoveryItemManager>();
        m_pBattleInfoMenuUI = m_pAnchorObj.transform.FindChild("InformationContainer/Information").gameObject.GetComponent<BattleInfomationMenuManager>();
        m_pBattleResultObj = m_pAnchorObj.transform.FindChild("Result").gameObject;
        m_pBattleResultUI = m_pBattleResultObj.GetComponent<BattleResultManager>();        
        m_pBattleEndBtn = m_pAnchorObj.transform.FindChild("InformationContainer/Information/Battle/ExitGameBtn").gameObject;
        m_pBattleCanselBtn = m_pAnchorObj.transform.FindChild("InformationContainer/Information/Battle/CanselMatchingBtn").gameObject;
        m_pBattleNextMatchingBtn = m_pAnchorObj.transform.FindChild("InformationContainer/Information/Battle/NextMatchingBtn").gameObject;
        // The next-match button's label shows the matching cost as a number.
        m_pBattleNextMatchingBtn.transform.FindChild("Label").GetComponent<UILabel>().text = m_pGlobalValMng.GetMatchingCost().ToString();
        m_pReplayEndBtn = m_pAnchorObj.transform.FindChild("InformationContainer/Information/Replay/EndBtn").gameObject;
        m_pReplaySpeedBtn = m_pAnchorObj.transform.FindChild("InformationContainer/Information/Replay/SpeedBtn").gameObject;
        m_pReplaySpeedLabel = m_pReplaySpeedBtn.transform.FindChild("Label").GetComponent<UILabel>();        
        // Every battle button starts hidden. FadeIn, _StartBattleMessage and _Initialize show the
        // ones that apply to the mode.
        m_pBattleEndBtn.SetActive(false);
        m_pBattleCanselBtn.SetActive(false);
        m_pBattleNextMatchingBtn.SetActive(false);
        m_pReplayEndBtn.SetActive(false);
        m_pReplaySpeedBtn.SetActive(false);

        // The tap icon marks where to touch. It is placed and shown by _Initialize and the
        // tutorial steps.
        m_pPressStartMng = GameObject.Find("TapIcon").GetComponent<TapIconManager>();

        m_pRecoveryItemMng = m_pGlobalValMng.GetRecoveryItemManager();
        
        // The tutorial UI is initialized and given a reference to this manager.
        m_pTutorialUI = m_pAnchorObj.transform.FindChild("TutorialSet").gameObject.GetComponent<TutorialUiManager>();
        m_pTutorialUI.Initialize();
        m_pTutorialUI.SetBattleManager(this);

        //
        m_pTutorialArrow = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/UI/TutorialArrow"));
        m_pTutorialArrow.SetActive(false);

        //
        m_pGlobalValMng.ResetTime();
        // The replay end button reuses the dialog's back-button text.
        m_pReplayEndBtn.transform.FindChild("Label").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.DLG_BTN_BACK );

        //
        m_pBattleMenuUI.ResetCharaNum();

        //
        GlobalVariable.Instance.InitBattleGetResource();
    }

    /// <summary>
    /// True while units can be placed or the fight is running.
    /// </summary>
    public bool IsBattle()
    {
        // Any other state, including Loading, the result states and the error states, returns
        // false.
        if (m_eState == State.TouchWait || m_eState == State.Playing || m_eState == State.AddChara)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True while the result is being sent and while the result screen is up. WaitAllEnd and
    /// WaitBreakDown do not count.
    /// </summary>
    public bool IsResult()
    {
        if (m_eState == State.Result || m_eState == State.SendResultData)
        {
            return true;
        }
        return false;
    }

    //############################################################
    /// <summary>
    /// モード設定
    /// </summary>
    //############################################################
    void _SwitchBattleMode()
    {
        // The seed is the current millisecond, 0 to 999. It is sent to the server as
        // randomvariable and read back from replay data, so a replay reproduces the same random
        // sequence.
        m_iRandomSeedValue = m_pGlobalValMng.GetNowTime().Millisecond;

        // 不要データ削除
        MapManager.Instance.ReleaseMapData();

        //
        m_iBattleStartTimer = m_iDefaultBattleStartTimer;
        // The countdown display is reset and drawn in yellow at x = 280 before any download, and
        // FadeIn resets it again once loading ends.
        m_pBattleInfoMenuUI.UpdateTimerPos(280);
        m_pBattleInfoMenuUI.UpdateTimer(m_iBattleStartTimer);
        m_pBattleInfoMenuUI.UpdateTimerColor(new Color(1,1,0));

        // Singleplay and MyMap load at once from local data. Multiplaye either searches for an
        // opponent or, when the rematch flag is set, fetches rematch data. Every other play type,
        // which includes Replay and Recovery, downloads replay data and then runs in replay mode.
        if (m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Singleplay || m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.MyMap)
        {
            _LoadSingleMode();
        }
        else if (m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Multiplaye)
        {
            if (m_bRematchFlag == false)
            {
                _MatchingStart();
            }
            else
            {
                _RematchDownload();
            }
        }
        else
        {
            _DownloadReplayData();
        }
    }

    //############################################################
    /// <summary>
    /// シングルモードロード開始
    /// </summary>
    //############################################################
    void _LoadSingleMode()
    {
        // The seed is taken again here, so single-play battles use the time at this call.
        m_iRandomSeedValue = m_pGlobalValMng.GetNowTime().Millisecond;

        m_pGlobalValMng.DebugOutput("Battle Start");

        // Starts the loading coroutine. The state stays Loading until the coroutine sets FadeIn.
        _StartLoad();

        //
        m_eState = State.Loading;
    }

    //############################################################
    /// <summary>
    /// マッチング開始
    /// </summary>
    //############################################################
    void _MatchingStart()
    {
        // The rank comes from the battle level, the cost from GlobalVariable, and reset from
        // m_iResetFlag, which _EnemyDownloadProc sets to 1 for the retry.
        int iRank = (int)m_pGlobalValMng.GetBattleLevel();
        int iCost = m_pGlobalValMng.GetMatchingCost();
        int reset = m_iResetFlag;
        string strSendData;

        //
        if (m_pTutorialMng.IsProcess() && m_pTutorialMng.IsTutorialProgress(Tutorial.Multi))
        {
            // The Multi tutorial fights a bundled NPC base instead of asking the server.
            TextAsset pSaveDataJson = (TextAsset)GameObject.Instantiate(Resources.Load("data/NPC/SaveData"));
            // The bundled file becomes the enemy save data, and loading starts at once without any
            // network step.
            PlayerSaveData pPlayerData = JsonMapper.ToObject<PlayerSaveData>(pSaveDataJson.text);
            GlobalVariable.Instance.SetEnemyInfo(pPlayerData);

            //
            _StartLoad();

            //
            m_eState = State.Loading;

            return;
        }

        // デバッグ情報
        if (m_pGlobalValMng.DebugUID == string.Empty )
        {
            _matching_search_send_info sSendInfo = new _matching_search_send_info();
            sSendInfo.rank = iRank;
            sSendInfo.cost = iCost;
            sSendInfo.reset = reset;

            // The rental hero ID is added only when slot 0 holds a rental hero, and stays null
            // otherwise.
            if (m_pGlobalValMng.GetRentalHeroInfo( 0 ) != null) {
                sSendInfo.rentalpid = m_pGlobalValMng.GetRentalHeroInfo( 0 ).GetUserID();
            }

            strSendData = JsonMapper.ToJson(sSendInfo);

        }
        else 
        {
            _matching_debug_search_send_info sSendInfo = new _matching_debug_search_send_info();
            sSendInfo.rank = iRank;
            sSendInfo.cost = iCost;
            sSendInfo.reset = reset;

            if (m_pGlobalValMng.GetRentalHeroInfo( 0 ) != null) {
                sSendInfo.rentalpid = m_pGlobalValMng.GetRentalHeroInfo( 0 ).GetUserID();
            }
            
            sSendInfo.fixpid = m_pGlobalValMng.DebugUID;
            
            strSendData = JsonMapper.ToJson(sSendInfo);
        }

        // 通信開始
        m_pConnectInfo = m_pNetMng.Connect("matching_search", m_pGlobalValMng.GetPlayerUID(), m_pGlobalValMng.GetServerSID(), strSendData, false);

        // マッチング中に更新
        m_eState = State.EnemyDownload;
    }

    //############################################################
    // リプレイデータダウンロード
    //############################################################
    void _DownloadReplayData()
    {
        // The sequence ID set before the scene loaded selects which recorded battle to fetch.
        string strReplaySeqID = m_pGlobalValMng.GetReplaySeqID();

        _battle_playh_send_info sSendInfo;
        sSendInfo.replayseq = strReplaySeqID;

        // 通信開始
        m_pConnectInfo = m_pNetMng.Connect("battle_play", m_pGlobalValMng.GetPlayerUID(), m_pGlobalValMng.GetServerSID(), JsonMapper.ToJson(sSendInfo), false);

        // 通信待機(FM)
        m_eState = State.ReplayDownload;
    }

    //############################################################
    // リマッチ開始
    //############################################################
    void _RematchDownload()
    {
        // 通信開始
        m_pConnectInfo = m_pNetMng.Connect("rematch_start", m_pGlobalValMng.GetPlayerUID(), m_pGlobalValMng.GetServerSID(), null, false);

        // 通信待機(FM)
        m_eState = State.RematchDownload;
    }

    //############################################################
    // マッチングキャンセル通知を送信
    //############################################################
    void _SendMatchingCanselMessage()
    {
        // The cancel names the current opponent. The same message is sent for a plain cancel and
        // for a next-match request, and MachingCansel tells them apart with m_bMatchingFlag.
        _matching_cancel_send_info sSendInfo;
        sSendInfo.cancelpid = m_strEnemyPlayerID;

        // 通信開始
        m_pConnectInfo = m_pNetMng.Connect("matching_cancel", m_pGlobalValMng.GetPlayerUID(), m_pGlobalValMng.GetServerSID(), JsonMapper.ToJson(sSendInfo), false);

        // 通信待機(FM)
        m_eState = State.MachingCansel;
    }

    //############################################################
    // バトル開始の通知を送信
    //############################################################
    void _SendBattleStart()
    {
        // Only multiplayer (outside the Multi tutorial) and recovery battles notify the server at
        // battle start. All other play types return without sending.
        string strURL = string.Empty;
        string sendJsonString = string.Empty;

        if (m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Multiplaye)
        {
            if (m_pTutorialMng.IsTutorialProgress(Tutorial.Multi))
            {
                return;
            }

            //
            strURL = "battle_start";

            //
            _battle_start_send_info sSendInfo;            
            // battle_start names the defender by the ID stored from the matching or rematch
            // download.
            sSendInfo.deffpid = m_strEnemyPlayerID;
            sendJsonString = JsonMapper.ToJson(sSendInfo);
        }
        else if (m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Recovery)
        {
            //
            strURL = "recovery_start";

            //
            _recovery_start_send_info sSendInfo;            
            // recovery_start names the replay sequence being recovered.
            sSendInfo.replayseq = m_pGlobalValMng.GetReplaySeqID();
            sendJsonString = JsonMapper.ToJson(sSendInfo);
        }
        else 
        {
            return;
        }

        // 通信開始
        m_pConnectInfo = m_pNetMng.Connect(strURL, m_pGlobalValMng.GetPlayerUID(), m_pGlobalValMng.GetServerSID(), sendJsonString, false);

        //
        m_bBattleStartConnect = true;
    }

    //############################################################
    // リザルトデータを送信
    //############################################################
    void _SendResultData()
    {
        // The result UI's data object provides the hero, experience and resource figures for every
        // branch below.
        BattleResultDataClass pBtlResData = m_pBattleResultUI.GetBattleResultData();

        // A first multiplayer battle reports full data. Rematches use rematch_result_reflection,
        // recovery uses recovery_result_reflection, and other types send nothing here.
        if (m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Multiplaye && m_bRematchFlag == false)
        {
            string strSendData;

            //            
            int iResult = 0;
            int iBaseBr = 0;
            int iUnitNum;
            int iUnitCount;
            int i;
            bool bUseRental = false;
            UnitManager pUnitMng = UnitManager.Instance;


            // テストチュートリアル（決戦）
            if (m_pTutorialMng.IsTutorialProgress(Tutorial.Multi))
            {
                // In the Multi tutorial nothing is sent: the state goes straight to Result, save
                // syncs are queued, and the result waits for the tutorial to end.
                m_eState = State.Result;
                FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
                FacilityAutoUpload.Instance.AddSyncUnitSaveData();
                m_eResultState = ResultState.TutorialEndWait;
                return;
            }


            //
            if (m_eResultType == ResultMode.Lose)
            {
                iResult = (int)ResultType.Lose;
            }
            else if (m_eResultType == ResultMode.Win)
            {
                iResult = (int)ResultType.Win;
            }

            //
            if (m_pMapMng.GetFacilityItem(FacilityTypeForCheck.Fortress, 0).IsDead())
            {
                iBaseBr = 1;
            }

            //
            PlayerSaveData pSvData = m_pGlobalValMng.GetEnemyInfo();
            FacilityDataManager.Instance.CreateSaveData(ref pSvData.pFactoryData);
            strSendData = LitJson.JsonMapper.ToJson(pSvData);

            //
            m_pSendUnitList = new List<SendUnitInfo>();            
            iUnitNum = pUnitMng.GetEmployUnitNum();
            for (i = 0; i < iUnitNum; i++)
            {
                UnitInfo pUnit = pUnitMng.GetEmployUnit(i);

                //
                iUnitCount = pUnit.GetMaxCapacityNum() - pUnit.GetCapacityNum();
                if (iUnitCount <= 0)
                {
                    continue;
                }

                //
                SendUnitInfo pInfo = new SendUnitInfo();
                pInfo.type = (int)pUnit.GetCharacterType();
                pInfo.num = iUnitCount;
                pInfo.rental = pUnit.IsRental();
                m_pSendUnitList.Add(pInfo);
            }

            // A second pass sets bUseRental only when a rental hero type was deployed at least
            // once. A rental hero that was never dropped does not cause the hero list to be sent.
            for (i = 0; i < iUnitNum; i++)
            {
                UnitInfo pUnit = pUnitMng.GetEmployUnit(i);
                if (pUnit.IsRental() == true)
                {
                    if (CharacterManager.Instance.IsHeroType(pUnit.GetCharacterType()))
                    {
                        iUnitCount = pUnit.GetMaxCapacityNum() - pUnit.GetCapacityNum();
                        if (iUnitCount <= 0)
                        {
                            continue;
                        }
                        bUseRental = true;
                    }
                }
            }

            // At tutorial index 6, no rental hero data is sent.
            if (GlobalVariable.Instance.GetPlayerInfo().GetTutorialIndex() == 6)
            {
                bUseRental = false;
            }

            //
            _battle_result_reflection_send_info sSendInfo;
            // The fields below are filled in the struct's declaration order. The server matches
            // them by key, not by order.
            sSendInfo.deffpid = m_strEnemyPlayerID;
            sSendInfo.rank = (int)m_pGlobalValMng.GetBattleLevel();
            sSendInfo.rankerflg = m_pResultEnemyDownload.rankerflg;
            sSendInfo.result = iResult;
            sSendInfo.percent = m_pBattleInfoMenuUI.GetConpletePercent();
            sSendInfo.basebreak = iBaseBr;
            sSendInfo.herolv = pBtlResData.GetHeroLevel();
            sSendInfo.heropoint = pBtlResData.GetEXP();
            sSendInfo.mana = pBtlResData.GetMana();
            sSendInfo.gold = pBtlResData.GetGold();
            sSendInfo.resource = pBtlResData.GetResource();
            sSendInfo.maxmana = m_pBattleInfoMenuUI.GetEnemyManaMax;
            sSendInfo.maxgold = m_pBattleInfoMenuUI.GetEnemyGoldMax;
            sSendInfo.maxresource = m_pBattleInfoMenuUI.GetEnemyResourceMax;
            sSendInfo.garnestone = pBtlResData.GetCrystal();
            sSendInfo.bonusmana = pBtlResData.GetManaBonus();
            sSendInfo.bonusgold = pBtlResData.GetGoldBonus();
            sSendInfo.bonusresource = pBtlResData.GetResourceBonus();
            sSendInfo.bonusgarnestone = 0;
            sSendInfo.historydata = m_pBtlLogMng.GetBattleLogJsonString();
            sSendInfo.randomvariable = m_iRandomSeedValue;
            sSendInfo.offpredata = m_strBeforePlayerData;
            sSendInfo.deffpredata = m_strEnemyBeforePlayerData;
            sSendInfo.deffaftdata = strSendData;
            sSendInfo.rentalherodata = string.Empty;
            if ( bUseRental == true ) {
                // The entire rental hero list is serialized, not just the deployed heroes.
                sSendInfo.rentalherodata = JsonMapper.ToJson( m_pGlobalValMng.GetRentalHeroList() );
            }
            // The list built above becomes the unitdata JSON array.
            sSendInfo.unitdata = JsonMapper.ToJson(m_pSendUnitList);
            // The start time is sent as DateTime.ToBinary text.
            sSendInfo.battlestartdate = m_tBattleStartTime.ToBinary().ToString();

            // 通信呼び出し
            m_pConnectInfo = m_pNetMng.Connect("battle_result_reflection", m_pGlobalValMng.GetPlayerUID(), m_pGlobalValMng.GetServerSID(), LitJson.JsonMapper.ToJson(sSendInfo), false);
        }
        else if (m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Multiplaye && m_bRematchFlag == true)
        {
            // The rematch result repeats the unit and rental computation but sends the shorter
            // rematch struct to rematch_result_reflection.
            string strSendData;

            //            
            int iResult = 0;

            //
            if (m_eResultType == ResultMode.Lose)
            {
                iResult = (int)ResultType.Lose;
            }
            else if (m_eResultType == ResultMode.Win)
            {
                iResult = (int)ResultType.Win;
            }

            //
            PlayerSaveData pSvData = m_pGlobalValMng.GetEnemyInfo();
            // As in the first-battle branch, the enemy save object is refreshed from the live map
            // before it is serialized as deffaftdata.
            FacilityDataManager.Instance.CreateSaveData(ref pSvData.pFactoryData);
            strSendData = LitJson.JsonMapper.ToJson(pSvData);

            //
            m_pSendUnitList = new List<SendUnitInfo>();
            UnitManager pUnitMng = UnitManager.Instance;
            int iUnitNum = pUnitMng.GetEmployUnitNum();
            int iUnitCount = 0;
            for (int i = 0; i < iUnitNum; i++)
            {
                UnitInfo pUnit = pUnitMng.GetEmployUnit(i);

                //
                iUnitCount = pUnit.GetMaxCapacityNum() - pUnit.GetCapacityNum();
                if (iUnitCount <= 0)
                {
                    continue;
                }

                //
                SendUnitInfo pInfo = new SendUnitInfo();
                pInfo.type = (int)pUnit.GetCharacterType();
                pInfo.num = iUnitCount;
                pInfo.rental = pUnit.IsRental();
                m_pSendUnitList.Add(pInfo);
            }

            // The rental check is the same as above: a rental hero type with at least one
            // deployment sets the flag.
            bool bUseRental = false;
            for (int i = 0; i < iUnitNum; i++)
            {
                UnitInfo pUnit = pUnitMng.GetEmployUnit(i);

                //
                if (pUnit.IsRental() == true)
                {
                    if (CharacterManager.Instance.IsHeroType(pUnit.GetCharacterType()))
                    {
                        iUnitCount = pUnit.GetMaxCapacityNum() - pUnit.GetCapacityNum();
                        if (iUnitCount <= 0)
                        {
                            continue;
                        }
                        bUseRental = true;
                    }
                }
            }

            // Tutorial index 6 suppresses the rental hero data here as well.
            if (GlobalVariable.Instance.GetPlayerInfo().GetTutorialIndex() == 6)
            {
                bUseRental = false;
            }

            //
            _rematch_result_reflection_send_info sSendInfo = new _rematch_result_reflection_send_info();
            sSendInfo.deffpid = m_strEnemyPlayerID;
            sSendInfo.result = iResult;
            sSendInfo.percent = m_pBattleInfoMenuUI.GetConpletePercent();
            sSendInfo.herolv = pBtlResData.GetHeroLevel();
            sSendInfo.heropoint = pBtlResData.GetEXP();
            sSendInfo.mana = pBtlResData.GetMana();
            sSendInfo.gold = pBtlResData.GetGold();
            sSendInfo.resource = pBtlResData.GetResource();
            sSendInfo.garnestone = pBtlResData.GetCrystal();
            sSendInfo.bonusmana = pBtlResData.GetManaBonus();
            sSendInfo.bonusgold = pBtlResData.GetGoldBonus();
            sSendInfo.bonusresource = pBtlResData.GetResourceBonus();
            sSendInfo.historydata = m_pBtlLogMng.GetBattleLogJsonString();
            sSendInfo.randomvariable = m_iRandomSeedValue;
            sSendInfo.deffaftdata = strSendData;
            if (bUseRental == true)
            {
                sSendInfo.rentalherodata = JsonMapper.ToJson(m_pGlobalValMng.GetRentalHeroList());
            }
            sSendInfo.unitdata = JsonMapper.ToJson(m_pSendUnitList);
            sSendInfo.battlestartdate = m_tBattleStartTime.ToBinary().ToString();

            // 通信呼び出し
            m_pConnectInfo = m_pNetMng.Connect("rematch_result_reflection", m_pGlobalValMng.GetPlayerUID(), m_pGlobalValMng.GetServerSID(), LitJson.JsonMapper.ToJson(sSendInfo), false);
        }
        else if (m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Recovery)
        {
            // The recovery result reports which recovery items carry magic, plus the gains, to
            // recovery_result_reflection.
            RecoveryItemManager pItemMng;

            //            
            int iResult = 0;

            //
            if (m_eResultType == ResultMode.Lose)
            {
                iResult = (int)ResultType.Lose;
            }
            else if (m_eResultType == ResultMode.Win)
            {
                iResult = (int)ResultType.Win;
            }

            //
            List<ServerMagicData> magicDataList = new List<ServerMagicData>();
            pItemMng = m_pGlobalValMng.GetRecoveryItemManager();
            // Items whose magic type is None are skipped, so only magic items appear in magicdata.
            for (int i = 0; i < pItemMng.GetRecoveryItemNum(); ++i)
            {
                RecoveryItemInfo pItemInfo;
                pItemInfo = pItemMng.GetRecoveryItem(i);
                if (pItemInfo.GetMagicType() == MagicType.None)
                {
                    continue;
                }

                //
                ServerMagicData pMagicData = new ServerMagicData();
                // The magic type's numeric value and the item level are both sent as strings.
                pMagicData.id = ((int)pItemInfo.GetMagicType()).ToString();
                pMagicData.lv = pItemInfo.GetLevel().ToString();
                magicDataList.Add(pMagicData);
            }

            //
            _recovery_result_reflection_send_info sSendInfo = new _recovery_result_reflection_send_info();
            sSendInfo.replayseq = m_pGlobalValMng.GetReplaySeqID();
            sSendInfo.result = iResult;
            sSendInfo.percent = m_pBattleInfoMenuUI.GetConpletePercent();
            sSendInfo.heropoint = pBtlResData.GetEXP();
            sSendInfo.mana = pBtlResData.GetMana();
            sSendInfo.gold = pBtlResData.GetGold();
            sSendInfo.resource = pBtlResData.GetResource();
            sSendInfo.historydata = string.Empty;
            // deffpredata is the defender snapshot that _Initialize took from the downloaded
            // replay data.
            sSendInfo.deffpredata = m_strEnemyBeforePlayerData;
            sSendInfo.herodata = JsonMapper.ToJson(m_pGlobalValMng.GetRentalHeroList());
            sSendInfo.magicdata = JsonMapper.ToJson(magicDataList);
            
            // 通信呼び出し
            m_pConnectInfo = m_pNetMng.Connect("recovery_result_reflection", m_pGlobalValMng.GetPlayerUID(), m_pGlobalValMng.GetServerSID(), LitJson.JsonMapper.ToJson(sSendInfo), false);
        }

        //
        m_eState = State.SendResultData;
    }

    void _SendSingleMapResultData()
    {
        // Sends the single-play NPC map result. It uses the same completion, base-break and
        // after-battle snapshot logic as the multiplayer result.
        BattleResultDataClass pBtlResData = m_pBattleResultUI.GetBattleResultData();

        // 結果
        string strSendData;

        //
        int iBaseBr = 0;

        //
        if (m_pMapMng.GetFacilityItem(FacilityTypeForCheck.Fortress, 0).IsDead())
        {
            iBaseBr = 1;
        }

        //
        PlayerSaveData pSvData = m_pGlobalValMng.GetEnemyInfo();
        // The enemy save object, here the NPC map, is rebuilt from the live map and serialized as
        // mapdata.
        FacilityDataManager.Instance.CreateSaveData(ref pSvData.pFactoryData);
        strSendData = LitJson.JsonMapper.ToJson(pSvData);

        //
        NpcMapData pNpcData = m_pGlobalValMng.GetBattleNpcMapData();        
        _map_result_reflection_send_info sSendInfo;
        // Event ID and kind are sent as text, the map ID unchanged.
        sSendInfo.eventid = pNpcData.GetEventID().ToString();
        sSendInfo.eventkind = pNpcData.GetEventKind().ToString();
        sSendInfo.mapid = pNpcData.GetMapID();
        sSendInfo.percent = m_pBattleInfoMenuUI.GetConpletePercent();
        sSendInfo.basebreak = iBaseBr;
        sSendInfo.mana = pBtlResData.GetMana();
        sSendInfo.gold = pBtlResData.GetGold();
        sSendInfo.resource = pBtlResData.GetResource();
        sSendInfo.garnestone = pBtlResData.GetCrystal();
        sSendInfo.mapdata = strSendData;
        // The result's special decoration type is converted to a facility type, and that value is
        // sent as an int.
        sSendInfo.itemid = (int)SpecialDecoManager.Instance.GetFacilityType(pBtlResData.GetSpDecoType());
        DebugLog.Log("sendInfo.itemid->" + sSendInfo.itemid);

        // 通信呼び出し
        m_pConnectInfo = m_pNetMng.Connect("map_result_reflection", m_pGlobalValMng.GetPlayerUID(), m_pGlobalValMng.GetServerSID(), LitJson.JsonMapper.ToJson(sSendInfo), false);

        //
        m_eState = State.SendResultData;
    }

    //############################################################
    /// <summary>
    /// ロード開始
    /// </summary>
    //############################################################
    void _StartLoad()
    {
        // Runs _Initialize as a coroutine, passing null for its GameObject parameter.
        StartCoroutine(_Initialize(null));
    }

    /// <summary>
    /// Work is split across frames with yield; the state is set to FadeIn only at the end, and
    /// LateUpdate idles in Loading until then.
    /// </summary>
    IEnumerator _Initialize(GameObject obj)
    {
        // vPos ends up as the tap icon's position. It stays at the origin when no position is
        // found.
        Vector3 vPos = new Vector3(0, 0, 0);
        FacilityDataManager pDataManager = FacilityDataManager.Instance;
        
        //
        m_pDialogMng = null;

        // Garbageの強制実行
        System.GC.Collect();
        yield return true;

        // フォントの変更
        m_pGlobalValMng.ChangeUILabelFont();
        yield return true;

        // UIButtonの変更
        m_pGlobalValMng.ChangeUIButtonScale();
        yield return true;

        // 補正用アイコンの生成
        m_pMapMng.ResetCorrectionIcon();
        // The five correction icons load one per frame.
        for (int i = 0; i < 5; ++i)
        {
            m_pMapMng.LoadCorrectionIcon(i);
            yield return true;
        }
        yield return true;

        // 既に配置されているオブジェクトがあったら削除
        CollisionManager.Instance.RemoveCollision();

        // バトル開始時点の施設データ格納 プレイヤー
        PlayerSaveData pPlayerInfo = m_pGlobalValMng.GetPlayerInfo();
        // The attacker's save data as JSON at load time. It becomes offpredata in the result
        // request.
        m_strBeforePlayerData = LitJson.JsonMapper.ToJson(pPlayerInfo);
        
        // バトル開始時点の施設データ格納 エネミー
        m_pEnemySaveData = m_pGlobalValMng.GetEnemyInfo();
        // The defender's snapshot is taken before any facility is loaded or damaged. It becomes
        // deffpredata.
        m_strEnemyBeforePlayerData = LitJson.JsonMapper.ToJson(m_pEnemySaveData);

        // マップ初期化
        m_pMapMng.InitializeMapData(SceneMode.Battle);
        yield return true;

        // Replays use the recorded start date, so time-dependent facility state matches the
        // original battle.
        m_tBattleStartTime = m_pGlobalValMng.GetNowTime();
        if (m_bReplayMode == true) {
            m_tBattleStartTime = m_pGlobalValMng.GetReplayPlayerData().tStartDate;
        }

        // 設置
        for (int i = 0; i < m_pEnemySaveData.pFactoryData.Count; ++i)
        {
            pDataManager.LoadFacility(SceneMode.Battle, m_pEnemySaveData.pFactoryData[i], true, m_tBattleStartTime);
            // ResetTime and a yield per facility spread a large base over many frames.
            m_pGlobalValMng.ResetTime();
            yield return true;
        }

        // 接続
        for (int i = 0; i < m_pEnemySaveData.pFactoryData.Count; ++i)
        {
            pDataManager.LoadFacility(SceneMode.Battle, m_pEnemySaveData.pFactoryData[i], false, m_tBattleStartTime);
            m_pGlobalValMng.ResetTime();
            yield return true;
        }

        // 坑配置
        m_pMapMng.CreateFaciiltyTable();
        m_pMapMng.CreateRainbowBridgeBlock();
        yield return true;

        // 上下左右map配置
        m_pMapMng.CreateSideBlock();
        yield return true;

        // 除去オブジェクト
        m_pMapMng.CreateObstacle(SceneMode.MapEditor);
        yield return true;
        // 高さと直線情報の作成
        m_pMapMng.CulcHeightLength();
        // Heights, line lengths, HP and the STACD blocks are computed once every facility exists.
        m_pMapMng.ChangeHP();
        // STACD
        m_pMapMng.CreateStacdBlock();
        // Yielding on UnloadUnusedAssets makes the coroutine wait until that operation finishes.
        yield return Resources.UnloadUnusedAssets();
        m_pGlobalValMng.ResetTime();
        yield return true;

        // バトル背景を変更する
        if (m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Singleplay)
        {
            if (m_pGlobalValMng.GetBattleNpcMapData().GetStageBG() == 1)
            {
                GameObject bgObj = GameObject.Find("bg");
                GameObject.Destroy(bgObj);
                yield return true;
                bgObj = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/BG/bg_Volcano"));
                bgObj.name = "bg_Volcano";
                yield return true;
                m_pMountainObj = bgObj.transform.FindChild("2D/Mountain").gameObject;
                m_pSkyObj = bgObj.transform.FindChild("2D/Sky").gameObject;
                Camera.main.backgroundColor = new Color32(0x25, 0x11, 0x11, 0xff);
                yield return true;
            }
            else if (m_pGlobalValMng.GetBattleNpcMapData().GetStageBG() == 2)
            {
                GameObject bgObj = GameObject.Find("bg");
                GameObject.Destroy(bgObj);
                yield return true;
                bgObj = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/BG/bg_NightSky"));
                bgObj.name = "bg_NightSky";
                yield return true;
                m_pMountainObj = bgObj.transform.FindChild("2D/Mountain").gameObject;
                m_pSkyObj = bgObj.transform.FindChild("2D/Sky").gameObject;
                Camera.main.backgroundColor = new Color32(0x00, 0x00, 0x00, 0xff);
                yield return true;
            }
            else if (m_pGlobalValMng.GetBattleNpcMapData().GetStageBG() == 3)
            {
                GameObject bgObj = GameObject.Find("bg");
                GameObject.Destroy(bgObj);
                yield return true;
                bgObj = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/BG/bg_Cave"));
                bgObj.name = "bg_Cave";
                yield return true;
                m_pMountainObj = bgObj.transform.FindChild("2D/Mountain").gameObject;
                m_pSkyObj = bgObj.transform.FindChild("2D/Sky").gameObject;
                Camera.main.backgroundColor = new Color32(0x23, 0x27, 0x2f, 0xff);
                yield return true;
            }
            else if (m_pGlobalValMng.GetBattleNpcMapData().GetStageBG() == 4)
            {
                GameObject bgObj = GameObject.Find("bg");
                GameObject.Destroy(bgObj);
                yield return true;
                bgObj = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/BG/bg_ACQUIRE"));
                bgObj.name = "bg_ACQUIRE";
                yield return true;
                m_pMountainObj = bgObj.transform.FindChild("2D/Mountain").gameObject;
                m_pSkyObj = bgObj.transform.FindChild("2D/Sky").gameObject;
                Camera.main.backgroundColor = new Color32(0x80, 0x62, 0x9f, 0xff);
                yield return true;                
            }

            //
            NpcMapData pMapData = m_pGlobalValMng.GetBattleNpcMapData();
            NpcGimmickData pGimmickData = pMapData.GetGimmickData();
            // Each gimmick on the NPC map becomes a Gimmick facility at its block position, set to
            // enemy mode. The name uses two-digit y then x, so x = 3, y = 7 gives "Gimmick07/03".
            if (pGimmickData != null)
            {
                for (int i = 0; i < pGimmickData.GetGimmickCount(); ++i)
                {
                    NpcGimmickFacilityData pNewGimmickData = pGimmickData.GetGimmickData(i);

                    FacilityBaseClass newBaseClass = MapManager.Instance.CreateFacilityFromBlockPos(
                        pNewGimmickData.GetBlockPos().x,
                        pNewGimmickData.GetBlockPos().y,
                        FacilityType.Gimmick, 0);
                    newBaseClass.name = "Gimmick" + pNewGimmickData.GetBlockPos().y.ToString("d2") +
                        "/" + pNewGimmickData.GetBlockPos().x.ToString("d2");
                    newBaseClass.InitFacility();
                    newBaseClass.SetCharacterMode(CharacterMode.Enemy);
                    newBaseClass.InitGimmick(pNewGimmickData);            
                }
            }
        }

        // バトル背景を変更する
        if (m_pTutorialMng.GetTutorialType() == Tutorial.Start01)
        {
            GameObject bgObj = GameObject.Find("bg");
            GameObject.Destroy(bgObj);
            yield return true;
            bgObj = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/BG/bg_Volcano"));
            bgObj.name = "bg_Volcano";
            yield return true;
            m_pMountainObj = bgObj.transform.FindChild("2D/Mountain").gameObject;
            m_pSkyObj = bgObj.transform.FindChild("2D/Sky").gameObject;
            Camera.main.backgroundColor = new Color32(0x25, 0x11, 0x11, 0xff);
            yield return true;
        }
        else if (m_pTutorialMng.GetTutorialType() == Tutorial.Start02)
        {
            GameObject bgObj = GameObject.Find("bg");
            GameObject.Destroy(bgObj);
            yield return true;
            bgObj = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/BG/bg_NightSky"));
            bgObj.name = "bg_NightSky";
            yield return true;
            m_pMountainObj = bgObj.transform.FindChild("2D/Mountain").gameObject;
            m_pSkyObj = bgObj.transform.FindChild("2D/Sky").gameObject;
            Camera.main.backgroundColor = new Color32(0x00, 0x00, 0x00, 0xff);
            yield return true;
        }

        // 乱数の種取得
        m_pGlobalValMng.SetSeedValue(m_iRandomSeedValue);

        // 施設の数取得
        m_iFacilityMaxNum = m_pMapMng.GetFacilityNum(FacilityTypeForCheck.All);
        m_iFacilityNum = m_pMapMng.GetFacilityNum(FacilityTypeForCheck.All);
        yield return true;

        // 除去オブジェクトのリセットと再計算
        m_pMapMng.ReCreateRemovalObstacle();
        // Removal obstacles are rebuilt and blocked before the ZOC table is created from the final
        // layout.
        m_pMapMng.BlockOnRemovalObstacle();

        // ZOCテーブル作成
        m_pMapMng.CreateZocTable();

        // ZOCエフェクト/スプライト描画
        m_pMapMng.DispZoc(true);

        // マップ施設の上にエフェクト表示を設定
        m_pMapMng.SetDecoEffect();

        // バトル用素材の読み込み
        m_pGlobalValMng.InitializeBattleMaterial();

        // カメラ位置(現状)
        m_vCameraPos = Camera.main.transform.position;

        // カメラサイズ(現状)
        m_fOrthoSize = Camera.main.orthographicSize;
        yield return true;

        //
        m_pMapMng.SetFirstBreakRush(true);
        m_pMapMng.InitBreakLineCount();

        // ユニットレベル初期化
        if (m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.MyMap)
        {
            m_pCharaMng.SetEnemyUnitLevelInfo(m_pGlobalValMng.GetPlayerInfo().pUnitLevel);
        }
        else if (m_pCharaMng.GetEnemyUnitLevel() == null)
        {
            UnitLevelInfo[] levelInfo = new UnitLevelInfo[(int)CharacterType.MAX];
            for (int i = 0; i < (int)CharacterType.MAX; ++i)
            {
                levelInfo[i] = new UnitLevelInfo();
                levelInfo[i].Initialize((CharacterType)i, 0);
            }
            m_pCharaMng.SetEnemyUnitLevelInfo(levelInfo);
        }

        // 戦闘情報UIの初期化
        m_pBattleInfoMenuUI.Initialize(m_pEnemySaveData);
        m_pBattleInfoMenuUI.UpdateConquestUI(1);
        m_pBattleInfoMenuUI.AllUpdate();
        
        //
        m_pBattleResultUI.SetEnemyInfo(m_pEnemySaveData);
        m_pBattleResultObj.SetActive(false);

        // 施設状態をセーブデータに反映
        if (m_pGlobalValMng.GetBattlePlayType() != BattlePlayType.Singleplay)
        {
            for (int i = 0; i < m_pMapMng.GetFacilityDataCount(); ++i)
            {
                FacilityBaseClass pFacility = m_pMapMng.GetFacilityData( i );
                if ( pFacility.GetFacilityType() == FacilityType.ManaTank )
                {
                    ManaTankClass pManaTankClass = (ManaTankClass)pFacility;
                    pManaTankClass.ChengeWaitAnime((float)m_pEnemySaveData.sMana.GetValue(), (float)m_pEnemySaveData.sMana.GetMaxValue());
                }
                else if (pFacility.GetFacilityType() == FacilityType.GoldTank)
                {
                    GoldTankClass pGoldTankClass = (GoldTankClass)pFacility;
                    pGoldTankClass.ChengeWaitAnime((float)m_pEnemySaveData.sGold.GetValue(), (float)m_pEnemySaveData.sGold.GetMaxValue());
                }
            }
        }

        // リプレイログ作成
        if (m_bReplayMode == false)
        {
            List<FacilitySaveItem> saveFacilityList = new List<FacilitySaveItem>();
            FacilityDataManager.Instance.CreateSaveData(ref saveFacilityList);
            m_pBtlLogMng.Initialize(m_pGlobalValMng.GetSeedValue(),
                m_pMapMng.GetBlockTable(), saveFacilityList);
            // New battles start a fresh log with the current facilities; replays already loaded
            // theirs in _ReplayDownloadProc.
            m_pBattleRecoveryItemUI.gameObject.SetActive(false);
        }
        else if (m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Replay)
        {
            m_pBattleMenuUI.gameObject.SetActive(false);
            m_pBattleRecoveryItemUI.gameObject.SetActive(false);

            m_pReplayEndBtn.SetActive(true);
            m_pReplaySpeedBtn.SetActive(true);
        }
        else
        {
            m_pBattleMenuUI.gameObject.SetActive(false);
        }

        //
        m_pGlobalValMng.ResetTime();
        yield return true;

        // バトルBGM再生
        SoundManager.Instance.StopBGM();
        if (m_bReplayMode == false)
        {
            SoundManager.Instance.PlayBGM(BGM_LIST.BATTLE_01, true, false);
        }
        else
        {
            SoundManager.Instance.PlayBGM(BGM_LIST.BATTLE_02, true, false);
        }

        // ブロックログの現在のフレーム
        m_iNowFrame = 0;

        // タップアイテム座標
        if (m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Singleplay)
        {
            if (m_pGlobalValMng.GetBattleNpcMapData() != null && m_pGlobalValMng.GetBattleNpcMapData().GetGimmickData() != null)
            {
                vPos = m_pMapMng.GetBlockPoint2WorldPos(m_pGlobalValMng.GetBattleNpcMapData().GetTapStartPos());
                vPos.y = m_pMapMng.GetBlockHeight() * 0.5f;
            }
            else
            {
                FacilityBlockPos posBlock;
                if (m_pMapMng.GetMostRightZocPos(out posBlock))
                {
                    vPos = m_pMapMng.GetBlockPoint2WorldPos(posBlock);
                    vPos.y = m_pMapMng.GetBlockHeight() * 0.5f;
                }
            }
        }
        else 
        {
            FacilityBlockPos posBlock;
            if (m_pMapMng.GetMostRightZocPos(out posBlock))
            {
                vPos = m_pMapMng.GetBlockPoint2WorldPos(posBlock);
                vPos.y = m_pMapMng.GetBlockHeight() * 0.5f;
            }
        }

        //
        m_pPressStartMng.Initialize( vPos );
        m_pPressStartMng.Disp( true );

        // シングルモード対応
        vPos = new Vector3(0, 25, -10);
        // Every mode starts from the same fixed camera position and size.
        m_fOrthoSize = 45;
        Camera.main.transform.position = vPos;
        Camera.main.orthographicSize = m_fOrthoSize;
        // Passing true runs the limit clamp and parallax update once for the fixed start position.
        _UpdateCameraControl(true);

        // 戦闘待ちパラメータ初期化
        m_bBattleStartConnect = false;

        //
        m_iResetFlag = 0;

        //
        m_bMatchingFlag = false;

        //
        m_bBattleCancel = false;

        //
        m_iCharaNum = 0;

        m_bMagic = false;

        m_bExitGame = false;

        // 
        m_iPlaySpeedIndex = 0;
        // The replay speed always restarts at 1x.
        m_pReplaySpeedLabel.text = MessageManager.Instance.GetText( Msg.IFO_REPLAY_SPEED_1X );

        // キャラアイコン表示
        m_pBattleMenuUI.Disp(true);
        m_pBattleMenuUI.UpdateFont();
        m_pBattleMenuUI.ResetCharaNum();
        m_pBattleMenuUI.UpdateCharaNum(-1);

        //
        if (m_bReplayMode == false)
        {
            // Replays register no pre-send callback, so unit and magic data are not queued on
            // their auto uploads.
            m_pAutoUploadProc.SetSendBeforeCallback(AutoUploadSendBeforeCallback);
        }

        // 自動アップロード開始
        m_pAutoUploadProc.StartAutoUpdate(10);

        // 
        m_pAutoUploadProc.SetSceneMode(SceneMode.Battle);

        // チュートリアルコールバック設定
        m_pTutorialUI.SetMapEditor(null);
        m_pTutorialMng.SetUiManager(m_pTutorialUI);
        if (m_pTutorialMng.IsProcess() == true)
        {
            m_pTutorialMng.Active();
        }

        //
        m_pMapMng.SetBravePoint(m_pBattleInfoMenuUI.GetResourceValue());
        m_pMapMng.InitBlockLevelAvarage();

        //
        m_pGlobalValMng.ResetTime();

        // Garbageの強制実行
        System.GC.Collect();

        // チュートリアル用
        if (m_pTutorialMng.GetTutorialType() == Tutorial.Single1)
        {
            m_pPressStartMng.Disp(false);
        }
        else if (m_pTutorialMng.GetTutorialType() == Tutorial.Single2)
        {
            m_pPressStartMng.Disp(false);
        }
        else if (m_pTutorialMng.GetTutorialType() == Tutorial.Multi)
        {
            m_pPressStartMng.Disp(false);
        }
        else if ( m_pTutorialMng.GetTutorialType() == Tutorial.Start01 )
        {
            m_pBattleInfoMenuUI.SetTimerDisp(false);
        }
        else if ( m_pTutorialMng.GetTutorialType() == Tutorial.Start02 )
        {
            m_pPressStartMng.Disp(false);
            m_pBattleInfoMenuUI.SetTimerDisp(false);
        }

        //
        m_eState = State.FadeIn;
        m_pFadeMng.EndTransition();

        m_pGlobalValMng.ResetTime();

        // Start tutorial steps 14 and 15 hand out a fixed army at level 17, plus magic at step 15.
        if (m_pGlobalValMng.GetPlayerInfo().GetTutorialIndex(TutorialIndex.Start) == 14)
        {
            // Start tutorial steps 14 and 15 add 12 knights, 12 archers, 4 golems and 8 wizards,
            // 36 units in all. The employ lists and menu icons are then rebuilt so the menu shows
            // them.
            for (int i = 0; i < 12; i++)
            {
                m_pGlobalValMng.AddEmploymentUnit(CharacterType.PC_KNIGHT);
            }
            for (int i = 0; i < 12; i++)
            {
                m_pGlobalValMng.AddEmploymentUnit(CharacterType.PC_ARCHER);
            }
            for (int i = 0; i < 4; i++)
            {
                m_pGlobalValMng.AddEmploymentUnit(CharacterType.PC_GOLEM);
            }
            for (int i = 0; i < 8; i++) {
                m_pGlobalValMng.AddEmploymentUnit(CharacterType.PC_WIZARD);
            }
            
            CharacterManager.Instance.SetUnitLevel(CharacterType.PC_KNIGHT, 17);
            CharacterManager.Instance.SetUnitLevel(CharacterType.PC_ARCHER, 17);
            CharacterManager.Instance.SetUnitLevel(CharacterType.PC_GOLEM, 17);
            CharacterManager.Instance.SetUnitLevel(CharacterType.PC_WIZARD, 17);

            m_pUnitMng.CreateEmployUnitList();           
            m_pMagicMng.CreateEmployMagicList();

            m_pBattleMenuUI.Disp(true);
            m_pBattleMenuUI.ResetCharaNum();
            m_pBattleMenuUI.SetIcon();
            m_pBattleMenuUI.UpdateCharaNum(-1);
        }
        else if (m_pGlobalValMng.GetPlayerInfo().GetTutorialIndex(TutorialIndex.Start) == 15)
        {
            for (int i = 0; i < 12; i++)
            {
                m_pGlobalValMng.AddEmploymentUnit(CharacterType.PC_KNIGHT);
            }
            for (int i = 0; i < 12; i++)
            {
                m_pGlobalValMng.AddEmploymentUnit(CharacterType.PC_ARCHER);
            }
            for (int i = 0; i < 4; i++)
            {
                m_pGlobalValMng.AddEmploymentUnit(CharacterType.PC_GOLEM);
            }
            for (int i = 0; i < 8; i++)
            {
                m_pGlobalValMng.AddEmploymentUnit(CharacterType.PC_WIZARD);
            }

            CharacterManager.Instance.SetUnitLevel(CharacterType.PC_KNIGHT, 17);
            CharacterManager.Instance.SetUnitLevel(CharacterType.PC_ARCHER, 17);
            CharacterManager.Instance.SetUnitLevel(CharacterType.PC_GOLEM, 17);
            CharacterManager.Instance.SetUnitLevel(CharacterType.PC_WIZARD, 17);

            // Step 15 also adds one Rolling and two Typhoon magics at level 9.
            m_pGlobalValMng.AddMagicNum(MagicType.Rolling, 1);
            m_pGlobalValMng.AddMagicNum(MagicType.Typhoon, 2);
            m_pMagicMng.SetMagicLevel(MagicType.Rolling, 9);
            m_pMagicMng.SetMagicLevel(MagicType.Typhoon, 9);

            m_pUnitMng.CreateEmployUnitList();
            m_pMagicMng.CreateEmployMagicList();

            m_pBattleMenuUI.Disp(true);
            m_pBattleMenuUI.ResetCharaNum();
            m_pBattleMenuUI.SetIcon();
            m_pBattleMenuUI.UpdateCharaNum(-1);
        }
    }


    //############################################################
    //
    //############################################################
    void AutoUploadSendBeforeCallback()
    {
        // Runs before each auto upload. Unless the battle is on the player's own map, it queues
        // the unit and magic saves so spent capacity reaches the server.
        if (m_pGlobalValMng.GetBattlePlayType() != BattlePlayType.MyMap)
        {
            m_pAutoUploadProc.AddSyncUnitSaveData();
            m_pAutoUploadProc.AddSyncMagicSaveData();
        }
    }


    //############################################################
    /// <summary>
    /// 起動時に実行
    /// </summary>
    //############################################################
    void Start()
    {
        // Starts the scene's fade-in wait. The state machine in LateUpdate then proceeds from
        // None.
        m_pFadeMng.StartTransitionWait();
    }

    //############################################################
    /// <summary>
    /// 毎フレーム呼ばれる関数
    /// </summary>
    //############################################################
    public void LateUpdate()
    {
        // The timeout and auto-upload checks are skipped while an error is already being handled,
        // so dialogs do not stack.
        if (m_eState != State.Error && m_eState != State.ErrorFade)
        {
            // 30分経過したか
            if (m_pGlobalValMng.CheckTimeOut())
            {
                //
                if (m_pGlobalValMng.GetDialogBoxManager() == null)
                {
                    //
                    m_pGlobalValMng.ShowErrorDialog("0530", string.Empty);

                    // 戦闘中ならば、途中からデータを送信する
                    if (m_eState == State.AddChara || m_eState == State.Playing)
                    {
                        // The partial result is built with the escape flag true and the current
                        // result mode.
                        m_pBattleResultUI.SetResultData(true, m_eResultType);
                        if (!m_bReplayMode)
                        {
                            // Index 65535 is the end-of-battle marker in the log. A replay stops
                            // when it reads this index back, so the partial log sent on timeout
                            // still ends cleanly.
                            m_pBtlLogMng.AddFrame(m_iNowFrame, -1, -1, 65535, false);
                        }
                        // MyMap and Replay send nothing. Single play sends the map result and
                        // updates the NPC table, and the other types send the normal result
                        // request.
                        if (m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.MyMap || m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Replay)
                        {
                            // 送信しない
                        }
                        else if (m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Singleplay)
                        {
                            // 送信
                            _SendSingleMapResultData();

                            // おしまい
                            _ReleaseSingleMap();

                            _SetAchievementProgress();
                        }
                        else
                        {
                            _SendResultData();

                            _SetAchievementProgress();
                        }
                        m_eState = State.Error;

                    }
                }
                // Error is set whenever the timeout fires, even when a dialog was already open.
                // The Error case then waits for an OK on whatever dialog is shown.
                m_eState = State.Error;
            }

            //
            if (m_pAutoUploadProc.IsError())
            {
                //
                if (m_pGlobalValMng.GetDialogBoxManager() == null)
                {
                    // The auto-upload error dialog is shown only when no other dialog is open, but
                    // Error is set either way.
                    m_pGlobalValMng.ShowErrorDialog("0504", string.Empty);
                }

                //
                if (m_pTutorialMng.IsProcess() == true)
                {
                    // An active tutorial is detached from its UI and reset so it does not run
                    // during the error path.
                    m_pTutorialMng.SetUiManager(null);
                    m_pTutorialMng.InitMode(Tutorial.None, MaidColor.Yellow, 0, 0, 0);
                }

                //
                m_eState = State.Error;
            }                        
        }

        // ゾン表示のカウント
        if (m_iZocDispCount >= 1)
        {
            // The ZOC overlay that _FallCharacter shows on a refused drop counts down from 60 and
            // is hidden when the count reaches 0. The starting value of -1 means no countdown.
            --m_iZocDispCount;
            if (m_iZocDispCount == 0)
            {
                m_iZocDispCount = 0;
                m_pMapMng.DispZoc(false);
            }
        }

        //
        switch (m_eState)
        {
            // 実行前
            case State.None:
                // The None state keeps the screen awake and picks the mode; it is entered again on
                // retries and next matches.
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
                // Display scaling is reapplied and the rematch flag re-read every time None is
                // entered, so a next match or retry picks up the current global setting.
                GlobalVariable.Instance.DisplayScaling();
                m_bRematchFlag = m_pGlobalValMng.IsRematchFlag();
                _SwitchBattleMode();
                return;

            // 相手ダウンロード
            case State.EnemyDownload:
                _EnemyDownloadProc();
                return;

            // リプレイデータダウンロード
            case State.ReplayDownload:
                _ReplayDownloadProc();
                return;

            // 再戦データダウンロード
            case State.RematchDownload:
                _RematchDownloadProc();
                return;

            // ロード中
            case State.Loading:
                // Nothing runs while the coroutine loads, including the camera update and world
                // update below.
                return;

            // フェードイン中
            case State.FadeIn:

                // Buttons are only shown once the fade-in has finished.
                if (!m_pFadeMng.IsFade())
                {
                    // Single play and MyMap show only the cancel button, and only outside
                    // tutorials and replays. Multiplayer shows cancel and next match, hides next
                    // match for a rematch, and hides all of them in replay mode.
                    if (m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Singleplay ||
                        m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.MyMap)
                    {
                        // シングルバトルにはキャンセルボタンは存在しない
                        if (m_bReplayMode == false)
                        {
                            // チュートリアル中（シングル以外）はキャンセルボタンは無し
                            if ( m_pTutorialMng.IsProcess() == false )
                            {                                
                                m_pBattleCanselBtn.SetActive(true);
                            }
                        }
                    }
                    else
                    {
                        // マッチングルームではボタンを表示
                        m_pBattleCanselBtn.SetActive(true);
                        m_pBattleNextMatchingBtn.SetActive(true);
                        if ( m_bRematchFlag == true ) {
                            m_pBattleNextMatchingBtn.SetActive(false);
                        }
                        if (m_bReplayMode == true)
                        {
                            m_pBattleCanselBtn.SetActive(false);
                            m_pBattleNextMatchingBtn.SetActive(false);
                            m_pBattleEndBtn.SetActive(false);
                        }
                    }                    
                   
                    //
                    m_iBattleStartTimer = m_iDefaultBattleStartTimer;
                    // The countdown is reset to its full length again, because the download may
                    // have taken time. Replays use the shorter countdown.
                    m_pBattleInfoMenuUI.UpdateTimerPos(280);
                    m_pBattleInfoMenuUI.UpdateTimer(m_iBattleStartTimer);
                    m_pBattleInfoMenuUI.UpdateTimerColor(new Color(1, 1, 0));

                    if (m_bReplayMode == true)
                    {
                        m_pPressStartMng.Disp(false);
                        m_iBattleStartTimer = m_iDefaultReplayBattleStartTimer;
                    }

                    //
                    m_pTouchFacilityObj = null;
                    m_pPrevTouchFacilityObj = null;

                    // チュートリアル連動
                    if (m_pTutorialMng.IsProcess())
                    {
                        // The Multi, Start01 and Start02 tutorials advance past BATTLE_START as
                        // soon as the fade ends.
                        if (m_pTutorialMng.GetTutorialType() == Tutorial.Multi &&
                            m_pTutorialMng.GetNowParam() == TutorialParam.BATTLE_START)
                        {
                            m_pTutorialMng.NextStep();
                        }
                        else if (m_pTutorialMng.GetTutorialType() == Tutorial.Start01 &&
                            m_pTutorialMng.GetNowParam() == TutorialParam.BATTLE_START)
                        {
                            m_pTutorialMng.NextStep();
                        }
                        else if (m_pTutorialMng.GetTutorialType() == Tutorial.Start02 &&
                            m_pTutorialMng.GetNowParam() == TutorialParam.BATTLE_START)
                        {
                            // The Start02 tutorial skips the countdown.
                            m_iBattleStartTimer = 0;
                            m_pTutorialMng.NextStep();
                        }
                    }

                    // Leaves FadeIn only after the fade has finished. Until then the state is
                    // re-entered each frame.
                    m_eState = State.TouchWait;
                }
                m_pGlobalValMng.ResetTime();
                return;

            //
            case State.MachingCansel:
                // While the cancel reply is pending nothing changes. An error inside
                // _SendMatchingCanselProc has already set Error.
                if (_SendMatchingCanselProc() == true)
                {
                    // m_bMatchingFlag tells a Next Match request apart from a plain cancel, which
                    // leaves the battle through the exit path.
                    if (m_bMatchingFlag == true)
                    {
                        // A next match fades out. The FadeOut case then sees m_bMatchingFlag and
                        // returns to None for a new search.
                        m_eState = State.FadeOut;
                        _StartTransitionIn();

                        m_pBattleCanselBtn.SetActive(false);
                        m_pBattleNextMatchingBtn.SetActive(false);
                        m_pBattleEndBtn.SetActive(false);

                        // おっかねえ
                        m_pGlobalValMng.UseAssetCost(AssetCostKind.Gold, m_pGlobalValMng.GetMatchingCost(), false);
                    }
                    else 
                    {
                        // A plain cancel goes through _UpdateExitGame. With m_iCharaNum at 0 and
                        // no magic used, that path fades out without a result.
                        m_bExitGame = true;
                        _UpdateExitGame();                        
                    }
                }                
                m_pGlobalValMng.ResetTime();
                return;

            case State.MachingRetry:
                // フェードが終わったらやり直し
                if (!m_pFadeMng.IsFade())
                {
                    // Back to None, which reruns mode selection and matching.
                    m_eState = State.None;
                }
                m_pGlobalValMng.ResetTime();
                return;

            //
            case State.TouchWait:
                // Records that the tap which ended the countdown should also drop a unit on the
                // same frame.
                bool bCreateCharacter = false;

                // チュートリアル：決戦用
                if (m_pTutorialMng.GetTutorialType() == Tutorial.Multi)
                {
                    // At the rental hero step only choosing the rental icon starts the battle.
                    // Every other input returns before the timer moves.
                    if (m_pTutorialMng.GetNowParam() == TutorialParam.RENTAL_HERO_ICON)
                    {
                        // The tutorial forces the start only when the rental hero icon is chosen.
                        // Every other input is ignored while this step waits.
                        if (m_pBattleMenuUI.GetTouchIcon().IsRental())
                        {
                            m_iBattleStartTimer = 0;
                            m_pPressStartMng.SetText(string.Empty);
                            m_pPressStartMng.Disp(false);
                            m_pTutorialMng.NextStep();
                            m_pTutorialMng.YajirushiOff();
                        }
                        m_pGlobalValMng.ResetTime();
                        return;
                    }
                    else if (m_pTutorialMng.GetStep() < 90 ||
                        (m_pTutorialMng.GetStep() >= 92 && m_pTutorialMng.GetStep() < 110))
                    {
                        m_pGlobalValMng.ResetTime();
                        return;
                    }
                }

                //
                _UpdateExitGame();

                // A tap on a facility shows its plate instead of starting the battle. The plate
                // changes only when a different facility is hit.
                if (_IsTouchFacility())
                {
                    if (m_pTouchFacilityObj != m_pPrevTouchFacilityObj)
                    {
                        // 前フレームのプレートを削除
                        if (m_pPrevTouchFacilityObj != null)
                        {
                            FacilityBaseClass pPrevFacilityClass = m_pPrevTouchFacilityObj.GetComponent<FacilityBaseClass>();
                            pPrevFacilityClass.ClearPlate();
                        }

                        //
                        FacilityBaseClass pFacilityClass = m_pTouchFacilityObj.GetComponent<FacilityBaseClass>();
                        pFacilityClass.DispPlate();
                        
                        //
                        if (m_pTutorialMng.IsProcess() == true && 
                            m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_MODEL)
                        {
                            // At the archer-tower tutorial step, tapping the arrow tower advances
                            // the tutorial.
                            if (pFacilityClass.GetFacilityType() == FacilityType.ArrowTower)
                            {
                                m_pTutorialMng.YajirushiOff();
                                m_pTutorialMng.NextStep();
                            }
                        }

                        m_pPrevTouchFacilityObj = m_pTouchFacilityObj;
                    }
                }
                else if (m_pBattleMenuUI.IsIconTouch())
                {

                }
                else if (m_bExitDialog)
                {
                    // 停止確認中
                }
                else
                {
                    bool bFacilityTouch = false;
                    // 兵士配置
                    if (m_bReplayMode == false)
                    {
                        // The touch is converted to world space and rounded to whole units, the
                        // same as in placement, so this check matches where a drop would land.
                        Vector3 markPos = m_pMapMng.GetMousePosToWorldPos(m_pInputMng.GetTouchPos());
                        markPos.x = Mathf.Round(markPos.x);
                        markPos.y = Mathf.Round(markPos.y);
                        FacilityBlockPos blockPos;
                        // A position where no character could fall counts as a facility touch, so
                        // tapping the base does not start the battle.
                        if (m_pMapMng.GetCharacterFallPos(markPos, out blockPos, false, false, false) == false)
                        {
                            bFacilityTouch = true;
                        }
                        
                    }
                    // In Replay, the countdown ends on the first frame without any touch. In other
                    // modes it ends on a released tap that is not a camera drag and lands on a
                    // valid drop position.
                    if ((m_pInputMng.GetState() == InputManager.State.Ended &&
                        m_eCameraState == BattleMngCameraState.None &&
                        !bFacilityTouch) ||
                        m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Replay)
                    {
                        // During the Multi tutorial's archer-tower step, a valid tap is ignored.
                        if (m_pTutorialMng.GetTutorialType() == Tutorial.Multi)
                        {
                            if (m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_MODEL)
                            {
                                // 何もしない
                                m_pGlobalValMng.ResetTime();
                                return;
                            }
                        }

                        //
                        m_iBattleStartTimer = 0;
                        // Replays end the countdown but never place from touch here. Their
                        // placements come from the log.
                        if (m_bReplayMode == false)
                        {
                            bCreateCharacter = true;
                        }
                    }
                }

                // チュートリアル用
                if (m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_MODEL)
                {
                    // During the archer-tower tutorial step the countdown is frozen; break skips
                    // the timer update and _UpdateAll.
                    break;
                }
                else if (m_pTutorialMng.GetNowParam() == TutorialParam.BATTLE_START)
                {
                    m_iBattleStartTimer = 0;
                }

                //
                m_pBattleInfoMenuUI.UpdateTimerPos(280);                
                // The timer display is drawn before the decrement, at x = 280.
                m_pBattleInfoMenuUI.UpdateTimer(m_iBattleStartTimer);
                // The timer is shown before it is decremented, so the display reaches 1 before
                // play starts on the following decrement to 0.
                if (--m_iBattleStartTimer <= 0)
                {
                    // Ending the countdown sets the battle timer, shows the give-up button,
                    // notifies the server, switches the BGM, refreshes the unit counts and
                    // restarts the log frame at 0.
                    _StartBattleMessage();
                    m_pBattleInfoMenuUI.UpdateTimerColor(new Color(1, 1, 1));
                    SoundManager.Instance.StopBGM();
                    SoundManager.Instance.PlayBGM(BGM_LIST.BATTLE_02, true, false);
                    m_pBattleMenuUI.ResetCharaNum();
                    m_pBattleMenuUI.UpdateCharaNum(-1);
                    m_iNowFrame = 0;
                    m_eState = State.Playing;

                    // 前フレームのプレートを削除
                    if (m_pTouchFacilityObj != null)
                    {
                        // The facility plate is removed when the battle starts.
                        FacilityBaseClass pFacilityClass = m_pTouchFacilityObj.GetComponent<FacilityBaseClass>();
                        pFacilityClass.ClearPlate();
                    }

                    // チュートリアル：決戦用
                    if (m_pTutorialMng.GetNowParam() == TutorialParam.BATTLE_START ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.BATTLE_PRE_START )
                    {
                        // The tutorial steps at battle start end the frame here, without the world
                        // update and without placing the tap.
                        m_pTutorialMng.NextStep();
                        if (m_pTutorialMng.GetNowParam() == TutorialParam.BATTLE_START)
                        {
                            // A tutorial that is still at BATTLE_START after the step runs one
                            // battle tick at once.
                            _UpdateBattle();
                        }

                        //
                        if (m_pTutorialMng.GetNowParam() == TutorialParam.BATTLE_PRE_START )
                        {
                            m_pPressStartMng.Disp(false);

                        }

                        //
                        if (m_pTutorialMng.GetTutorialType() == Tutorial.Single1 ||
                            m_pTutorialMng.GetTutorialType() == Tutorial.Single2)
                        {
                            // Single1 and Single2 move the camera to block (10, 1) at half the
                            // block height, and the camera is clamped through
                            // _UpdateCameraControl.
                            Vector3 vCameraPos = m_pMapMng.GetBlockPoint2WorldPos(10, 1);
                            vCameraPos.y = m_pMapMng.GetBlockHeight() * 0.5f;
                            vCameraPos.z = -10.0f;
                            Camera.main.transform.position = vCameraPos;
                            _UpdateCameraControl(true);
                        }


                        m_pGlobalValMng.ResetTime();
                        return;
                    }
                    else
                    {
                        // TouchWaitで押されている可能があるため……
                        if (bCreateCharacter || m_bReplayMode)
                        {
                            // The tap that ended the countdown places its unit on this frame.
                            // Replays read the log for frame 0.
                            _UpdateCreateCharacter();
                        }
                    }
                }
                // The world updates during the countdown too, so facilities animate before the
                // battle starts.
                _UpdateAll();
                break;

            //
            case State.AddChara:
            case State.Playing:

                // チュートリアル用
                if (m_pTutorialMng.IsProcess())
                {
                    if (m_pTutorialMng.GetTutorialType() == Tutorial.Single1)
                    {
                        // Single1 freezes battle updates below step 54. At TAP_START only a tap in
                        // row 1, columns 10 to 13, that actually places a unit lets the frame
                        // continue.
                        if (m_pTutorialMng.GetStep() < 54)
                        {
                            m_pGlobalValMng.ResetTime();
                            return;
                        }
                        else if (m_pTutorialMng.GetNowParam() == TutorialParam.TAP_START)
                        {
                            // タップ待機
                            bool bTap = false;

                            if (m_pInputMng.GetState() == InputManager.State.Ended)
                            {
                                m_eCameraState = BattleManager.BattleMngCameraState.None;

                                int iNowBlockPointX = 0;
                                int iNowBlockPointY = 0;
                                Vector3 vWorldOffset = new Vector3(0, 0, 0);
                                Vector3 markPos = m_pMapMng.GetMousePosToWorldPos(m_pInputMng.GetTouchPos());
                                markPos.x = Mathf.Round(markPos.x);
                                markPos.y = Mathf.Round(markPos.y);

                                if (m_pMapMng.GetWorldPos2BlockPoint(markPos, false, vWorldOffset,
                                    out iNowBlockPointX, out iNowBlockPointY))
                                {
                                    if (iNowBlockPointY == 1 && (10 <= iNowBlockPointX && iNowBlockPointX <= 13))
                                    {
                                        if (_UpdateCreateCharacter() == true)
                                        {
                                            // After the drop, the tap label shows how many knights
                                            // remain.
                                            int unitNum = m_pUnitMng.GetEmployUnit(CharacterType.PC_KNIGHT).GetCapacityNum();
                                            m_pPressStartMng.SetText(MessageManager.Instance.GetText((Msg.IFO_TUTORIAL_TAP_LABEL), unitNum.ToString()));
                                            m_pTutorialMng.NextStep();
                                            m_pTutorialMng.YajirushiOff();
                                            m_pPressStartMng.Disp(false);
                                            m_iTutorialWaitCount = 0;
                                            bTap = true;

                                        }
                                    }
                                }
                            }

                            //
                            if (bTap == false)
                            {
                                m_pGlobalValMng.ResetTime();
                                return;
                            }
                        }
                        else if (m_pTutorialMng.GetNowParam() == TutorialParam.BATTLE_END)
                        {
                        }
                        else
                        {
                            m_pGlobalValMng.ResetTime();
                            return;
                        }
                    }
                    else if (m_pTutorialMng.GetTutorialType() == Tutorial.Single2)
                    {
                        // Single2 waits for the hero icon, then shows the tap icon with no text.
                        // The frame is not simulated while waiting.
                        if (m_pTutorialMng.GetNowParam() == TutorialParam.HERO_ICON)
                        {
                            //
                            if (CharacterManager.Instance.IsHeroType(m_pBattleMenuUI.GetTouchIcon().GetCharacterType()))
                            {
                                m_pTutorialMng.NextStep();
                                m_pTutorialMng.YajirushiOff();
                                m_pPressStartMng.SetText(string.Empty);
                                m_pPressStartMng.Disp(true);
                            }

                            //
                            m_pGlobalValMng.ResetTime();
                            return;
                        }
                        else if (m_pTutorialMng.GetNowParam() == TutorialParam.TAP_START)
                        {
                            // タップ待機
                            bool bTap = false;

                            if (m_pInputMng.GetState() == InputManager.State.Ended)
                            {
                                m_eCameraState = BattleManager.BattleMngCameraState.None;

                                int iNowBlockPointX = 0;
                                int iNowBlockPointY = 0;
                                Vector3 vWorldOffset = new Vector3(0, 0, 0);
                                Vector3 markPos = m_pMapMng.GetMousePosToWorldPos(m_pInputMng.GetTouchPos());
                                markPos.x = Mathf.Round(markPos.x);
                                markPos.y = Mathf.Round(markPos.y);

                                if (m_pMapMng.GetWorldPos2BlockPoint(markPos, false, vWorldOffset,
                                    out iNowBlockPointX, out iNowBlockPointY))
                                {
                                    // Single2's first drop must land in row 1, columns 10 to 12.
                                    if (iNowBlockPointY == 1 && (10 <= iNowBlockPointX && iNowBlockPointX <= 12))
                                    {
                                        if (_UpdateCreateCharacter() == true)
                                        {
                                            m_pTutorialMng.NextStep();
                                            m_pTutorialMng.YajirushiOff();
                                            m_pPressStartMng.Disp(false);
                                            m_iTutorialWaitCount = 0;
                                        }
                                    }
                                }
                            }

                            //
                            if (bTap == false)
                            {
                                m_pGlobalValMng.ResetTime();
                                return;
                            }
                        }
                        else if (m_pTutorialMng.GetNowParam() == TutorialParam.HERO_FALL_WAIT)
                        {
                            // After the hero drop, the next step starts 15 frames later.
                            if (++m_iTutorialWaitCount >= 15)
                            {
                                m_pTutorialMng.NextStep();
                            }
                        }
                        else if (m_pTutorialMng.GetNowParam() == TutorialParam.ARCHER_ICON)
                        {
                            //
                            if (m_pBattleMenuUI.GetTouchIcon().GetCharacterType() == CharacterType.PC_ARCHER)
                            {
                                m_pTutorialMng.NextStep();
                                m_pTutorialMng.YajirushiOff();

                                //
                                Vector3 vPos = m_pMapMng.GetBlockPoint2WorldPos(9, 1);
                                vPos.y -= 6.0f;
                                int iUnitNum = m_pUnitMng.GetEmployUnit(CharacterType.PC_ARCHER).GetCapacityNum();
                                m_pPressStartMng.SetText(MessageManager.Instance.GetText((Msg.IFO_TUTORIAL_TAP_LABEL), iUnitNum.ToString()));
                                m_pPressStartMng.transform.localPosition = vPos;
                                m_pPressStartMng.Disp(true);
                            }

                            //
                            m_pGlobalValMng.ResetTime();
                            return;
                        }
                        else if (m_pTutorialMng.GetNowParam() == TutorialParam.TAP_5)
                        {
                            // タップ待機
                            bool bTap = false;

                            if (m_pInputMng.GetState() == InputManager.State.Ended)
                            {
                                m_eCameraState = BattleManager.BattleMngCameraState.None;

                                int iNowBlockPointX = 0;
                                int iNowBlockPointY = 0;
                                Vector3 vWorldOffset = new Vector3(0, 0, 0);
                                Vector3 markPos = m_pMapMng.GetMousePosToWorldPos(m_pInputMng.GetTouchPos());
                                markPos.x = Mathf.Round(markPos.x);
                                markPos.y = Mathf.Round(markPos.y);

                                if (m_pMapMng.GetWorldPos2BlockPoint(markPos, false, vWorldOffset,
                                    out iNowBlockPointX, out iNowBlockPointY))
                                {
                                    // The archer drop must land in row 1, columns 8 to 10.
                                    if (iNowBlockPointY == 1 && (8 <= iNowBlockPointX && iNowBlockPointX <= 10))
                                    {
                                        if (_UpdateCreateCharacter() == true)
                                        {
                                            int unitNum = m_pUnitMng.GetEmployUnit(CharacterType.PC_ARCHER).GetCapacityNum();
                                            m_pPressStartMng.SetText(MessageManager.Instance.GetText((Msg.IFO_TUTORIAL_TAP_LABEL), unitNum.ToString()));
                                            m_pTutorialMng.NextStep();
                                            m_pTutorialMng.YajirushiOff();
                                            m_pPressStartMng.Disp(false);                                            
                                        }
                                    }
                                }
                            }

                            //
                            if (bTap == false)
                            {
                                m_pGlobalValMng.ResetTime();
                                return;
                            }
                        }
                        else if (m_pTutorialMng.GetNowParam() == TutorialParam.BATTLE_END)
                        {
                        }
                        else
                        {
                            m_pGlobalValMng.ResetTime();
                            return;
                        }
                    }
                    else if (m_pTutorialMng.GetTutorialType() == Tutorial.Multi)
                    {
                        // The Multi tutorial's first drop must land in row 1, columns 12 to 14.
                        if (m_pTutorialMng.GetNowParam() == TutorialParam.TAP_START)
                        {
                            // タップ待機
                            bool bTap = false;

                            if (m_pInputMng.GetState() == InputManager.State.Ended)
                            {
                                m_eCameraState = BattleManager.BattleMngCameraState.None;

                                int iNowBlockPointX = 0;
                                int iNowBlockPointY = 0;
                                Vector3 vWorldOffset = new Vector3(0, 0, 0);
                                Vector3 markPos = m_pMapMng.GetMousePosToWorldPos(m_pInputMng.GetTouchPos());
                                markPos.x = Mathf.Round(markPos.x);
                                markPos.y = Mathf.Round(markPos.y);

                                if (m_pMapMng.GetWorldPos2BlockPoint(markPos, false, vWorldOffset,
                                    out iNowBlockPointX, out iNowBlockPointY))
                                {
                                    if (iNowBlockPointY == 1 && (12 <= iNowBlockPointX && iNowBlockPointX <= 14))
                                    {
                                        if (_UpdateCreateCharacter() == true)
                                        {
                                            m_pTutorialMng.NextStep();
                                            m_pTutorialMng.YajirushiOff();
                                            m_pPressStartMng.Disp(false);
                                            m_iTutorialWaitCount = 0;
                                        }
                                    }
                                }
                            }

                            //
                            if (bTap == false)
                            {
                                m_pGlobalValMng.ResetTime();
                                return;
                            }
                        }
                        else if (m_pTutorialMng.GetNowParam() == TutorialParam.HERO_FALL_WAIT)
                        {
                            if (++m_iTutorialWaitCount >= 15)
                            {
                                m_pTutorialMng.NextStep();
                            }
                        }
                        else if (m_pTutorialMng.GetStep() >= 115 && m_pTutorialMng.GetStep() < 125)
                        {
                            m_pGlobalValMng.ResetTime();
                            return;
                        }
                        else if (m_pTutorialMng.GetNowParam() == TutorialParam.HERO_ICON)
                        {
                            //
                            if (!m_pBattleMenuUI.GetTouchIcon().IsRental())
                            {
                                m_pTutorialMng.YajirushiOff();

                                //
                                Vector3 vPos = m_pMapMng.GetBlockPoint2WorldPos(12, 1);
                                vPos.y -= 6.0f;
                                m_pPressStartMng.transform.localPosition = vPos;
                                m_pPressStartMng.Disp(true);

                                // 
                                m_pTutorialMng.NextStep();
                                m_iTutorialWaitCount = 0;
                            }

                            m_pGlobalValMng.ResetTime();
                            return;
                        }
                        else if (m_pTutorialMng.GetNowParam() == TutorialParam.TAP_START_2)
                        {
                            // タップ待機
                            bool bTap = false;

                            if (m_pInputMng.GetState() == InputManager.State.Ended)
                            {
                                m_eCameraState = BattleManager.BattleMngCameraState.None;

                                int iNowBlockPointX = 0;
                                int iNowBlockPointY = 0;
                                Vector3 vWorldOffset = new Vector3(0, 0, 0);
                                Vector3 markPos = m_pMapMng.GetMousePosToWorldPos(m_pInputMng.GetTouchPos());
                                markPos.x = Mathf.Round(markPos.x);
                                markPos.y = Mathf.Round(markPos.y);

                                if (m_pMapMng.GetWorldPos2BlockPoint(markPos, false, vWorldOffset,
                                    out iNowBlockPointX, out iNowBlockPointY))
                                {
                                    // The second Multi tap accepts only column 29 of row 1. It
                                    // advances without placing a unit.
                                    if (iNowBlockPointY == 1 && (29 <= iNowBlockPointX && iNowBlockPointX <= 29))
                                    {
                                        m_pTutorialMng.NextStep();
                                        m_pTutorialMng.YajirushiOff();
                                        m_pPressStartMng.Disp(false);
                                        m_iTutorialWaitCount = 0;
                                        bTap = true;

                                    }
                                }
                            }

                            //
                            if (bTap == false)
                            {
                                m_pGlobalValMng.ResetTime();
                                return;
                            }
                        }
                        else if (m_pTutorialMng.GetNowParam() == TutorialParam.HERO_FALL_WAIT_2)
                        {
                            // After the second tap, the next step starts 32 frames later.
                            if (++m_iTutorialWaitCount >= 32)
                            {
                                m_pTutorialMng.NextStep();
                            }
                        }
                        else if (m_pTutorialMng.GetStep() >= 129 && m_pTutorialMng.GetStep() < 138)
                        {
                            m_pGlobalValMng.ResetTime();
                            return;
                        }
                        else if (m_pTutorialMng.GetNowParam() == TutorialParam.ENEMY_UNIT)
                        {
                            //
                            if (m_pCharaMng.GetEnemyCharaCount(true) <= 0)
                            {
                                m_pTutorialMng.NextStep();
                                m_pTutorialMng.YajirushiOff();
                            }
                        }
                        else if (m_pTutorialMng.GetStep() >= 140 && m_pTutorialMng.GetStep() < 147)
                        {
                            m_pGlobalValMng.ResetTime();
                            return;
                        }
                    }
                    else if (m_pTutorialMng.GetTutorialType() == Tutorial.Start02)
                    {
                        // In Start02, choosing the golem icon zooms the camera to size 20 on block
                        // (13, 1) and shows the tap label with 2.
                        if (m_pTutorialMng.GetNowParam() == TutorialParam.GOLEM_ICON)
                        {
                            //
                            if (m_pBattleMenuUI.GetTouchIcon().GetCharacterType() == CharacterType.PC_GOLEM)
                            {
                                m_pTutorialMng.YajirushiOff();

                                //
                                Vector3 vPos = m_pMapMng.GetBlockPoint2WorldPos(13, 1);
                                vPos.y -= 6.0f;
                                m_pPressStartMng.SetText(MessageManager.Instance.GetText((Msg.IFO_TUTORIAL_TAP_LABEL), "2"));
                                m_pPressStartMng.transform.localPosition = vPos;
                                m_pPressStartMng.Disp(true);

                                vPos.z = -10.0f;
                                m_fOrthoSize = 20;
                                Camera.main.transform.position = vPos;
                                Camera.main.orthographicSize = m_fOrthoSize;

                                //
                                m_pTutorialMng.NextStep();
                                m_iTutorialWaitCount = 0;
                            }
                        }
                        else if (m_pTutorialMng.GetNowParam() == TutorialParam.TAP_WAIT)
                        {
                            // タップ待機
                            bool bTap = false;

                            if (m_pInputMng.GetState() == InputManager.State.Ended)
                            {
                                m_eCameraState = BattleManager.BattleMngCameraState.None;

                                int iNowBlockPointX = 0;
                                int iNowBlockPointY = 0;
                                Vector3 vWorldOffset = new Vector3(0, 0, 0);
                                Vector3 markPos = m_pMapMng.GetMousePosToWorldPos(m_pInputMng.GetTouchPos());
                                markPos.x = Mathf.Round(markPos.x);
                                markPos.y = Mathf.Round(markPos.y);

                                if (m_pMapMng.GetWorldPos2BlockPoint(markPos, false, vWorldOffset,
                                    out iNowBlockPointX, out iNowBlockPointY))
                                {
                                    // Golem drops must land in row 1, columns 12 to 14.
                                    if (iNowBlockPointY == 1 && (12 <= iNowBlockPointX && iNowBlockPointX <= 14))
                                    {
                                        if (_UpdateCreateCharacter() == true)
                                        {
                                            int unitNum = m_pUnitMng.GetEmployUnit(CharacterType.PC_GOLEM).GetCapacityNum();
                                            m_pPressStartMng.SetText(MessageManager.Instance.GetText((Msg.IFO_TUTORIAL_TAP_LABEL), (4 - unitNum).ToString()));
                                            // The label shows 4 minus the remaining capacity; the
                                            // step advances once 2 are left.
                                            if (unitNum == 2)
                                            {
                                                m_pTutorialMng.NextStep();
                                                m_pTutorialMng.YajirushiOff();
                                                m_pPressStartMng.Disp(false);
                                                m_iTutorialWaitCount = 0;
                                                bTap = true;
                                            }
                                        }
                                    }
                                }
                            }

                            //
                            if (bTap == false)
                            {
                                m_pGlobalValMng.ResetTime();
                                return;
                            }
                        }
                        else if (m_pTutorialMng.GetNowParam() == TutorialParam.GOLEM_FALL_WAIT_2)
                        {
                            // After the golem drops, the next step starts 120 frames later.
                            if (++m_iTutorialWaitCount >= 120)
                            {
                                m_pTutorialMng.NextStep();
                                m_iTutorialWaitCount = 0;
                            }
                        }
                        else if (m_pTutorialMng.GetNowParam() == TutorialParam.TYPHOON_ICON)
                        {
                            //
                            if (m_pBattleMenuUI.GetTouchIcon().GetMagicType() == MagicType.Typhoon)
                            {
                                m_pTutorialMng.YajirushiOff();

                                //
                                Vector3 vPos = m_pMapMng.GetBlockPoint2WorldPos(18, 1);
                                vPos.y -= 6.0f;
                                m_pPressStartMng.transform.localPosition = vPos;
                                m_pPressStartMng.Disp(true);
                                m_pPressStartMng.SetText("TAP");

                                vPos.z = -10.0f;
                                m_fOrthoSize = 20;
                                Camera.main.transform.position = vPos;
                                Camera.main.orthographicSize = m_fOrthoSize;

                                //
                                m_pTutorialMng.NextStep();
                                m_iTutorialWaitCount = 0;
                            }

                            //
                            m_pGlobalValMng.ResetTime();
                            return;
                        }
                        else if (m_pTutorialMng.GetNowParam() == TutorialParam.TAP_WAIT_2)
                        {
                            // タップ待機
                            bool bTap = false;

                            if (m_pInputMng.GetState() == InputManager.State.Ended)
                            {
                                m_eCameraState = BattleManager.BattleMngCameraState.None;

                                int iNowBlockPointX = 0;
                                int iNowBlockPointY = 0;
                                Vector3 vWorldOffset = new Vector3(0, 0, 0);
                                Vector3 markPos = m_pMapMng.GetMousePosToWorldPos(m_pInputMng.GetTouchPos());
                                markPos.x = Mathf.Round(markPos.x);
                                markPos.y = Mathf.Round(markPos.y);

                                if (m_pMapMng.GetWorldPos2BlockPoint(markPos, false, vWorldOffset,
                                    out iNowBlockPointX, out iNowBlockPointY))
                                {
                                    // The Typhoon tap accepts only column 18 of row 1. The step
                                    // advances whether or not the drop succeeds.
                                    if (iNowBlockPointY == 1 && (18 <= iNowBlockPointX && iNowBlockPointX <= 18))
                                    {
                                        _UpdateCreateCharacter();
                                        m_pTutorialMng.NextStep();
                                        m_pTutorialMng.YajirushiOff();
                                        m_pPressStartMng.Disp(false);
                                        m_iTutorialWaitCount = 0;
                                        bTap = true;
                                    }
                                }
                            }

                            //
                            if (bTap == false)
                            {
                                m_pGlobalValMng.ResetTime();
                                return;
                            }
                        }
                        else if (m_pTutorialMng.GetNowParam() == TutorialParam.BREAK_RUSH)
                        {
                            // Waits for a collapse event to start and end, then 28 more frames
                            // before the next step.
                            if (m_iTutorialWaitCount == 0)
                            {
                                // Phase 0 waits for a collapse event to begin and phase 1 for it
                                // to end. From 2 the counter rises each frame.
                                if (m_pMapMng.IsBreakEvent())
                                {
                                    m_iTutorialWaitCount = 1;
                                }
                            }
                            else if (m_iTutorialWaitCount == 1)
                            {
                                if (!m_pMapMng.IsBreakEvent())
                                {
                                    m_iTutorialWaitCount = 2;
                                }
                            }
                            else
                            {
                                if (m_iTutorialWaitCount >= 2)
                                {
                                    ++m_iTutorialWaitCount;
                                    if (m_iTutorialWaitCount >= 30)
                                    {
                                        m_pTutorialMng.NextStep();
                                        m_pTutorialMng.YajirushiOff();
                                        m_iTutorialWaitCount = 0;
                                    }
                                }
                            }
                        }
                        else if (m_pTutorialMng.GetStep() >= 33 && m_pTutorialMng.IsProcess())
                        {
                            m_pGlobalValMng.ResetTime();
                            return;
                        }
                    }
                }

                // 倍速を考慮
                int loopNum = 1;
                // The speed index is the same one the replay speed button cycles. 2x and 4x run
                // two or four ticks per rendered frame.
                if (m_iPlaySpeedIndex == (int)GlobalVariable.BattlePlaySpeed.x2)
                {
                    loopNum = 2;
                }
                else if (m_iPlaySpeedIndex == (int)GlobalVariable.BattlePlaySpeed.x4)
                {
                    loopNum = 4;
                }

                //
                m_pMapMng.SetFacilityAnimSpeed(loopNum);

                // At 2x or 4x speed the battle updates 2 or 4 times per frame. The loop stops
                // early once _UpdateBattle reports the battle has ended, so no update runs past
                // the result.
                for (int i = 0; i < loopNum; ++i)
                {
                    if (_UpdateBattle())
                    {
                        break;
                    }
                }

                // AddChara is set by a placement during the frame and only lasts that one frame.
                if (m_eState == State.AddChara)
                {
                    m_eState = State.Playing;
                }
                break;

            // クリーチャーが倒れ切るまで待機
            case State.WaitAllEnd:
                // After the 5-frame delay from _GoToResult(eType), the result screen opens.
                if (--m_iBattleTimer <= 0)
                {
                    // When the delay has run out, the parameterless _GoToResult either opens the
                    // result screen or waits for a collapse to finish.
                    _GoToResult();
                }
                // The world keeps updating during the delay, so effects and falls finish on
                // screen.
                _UpdateAll();
                break;

            // 施設崩壊発生中
            case State.WaitBreakDown:
                // The result waits until the collapse event finishes. _GoToResult started it with
                // ImmediatelyBreakEvent.
                if (!m_pMapMng.IsBreakEvent())
                {
                    // _GoToResult is called again here and, if no break event remains, opens the
                    // result screen.
                    _GoToResult();
                }
                _UpdateAll();
                break;

            // リザルトデータ送信中
            case State.SendResultData:
                // Polls the result request. Success moves to Result and a failure moves to Error.
                _SendResultProc();
                break;

            // リザルト待機
            case State.Result:
                // チュートリアルの場合
                if ( m_eResultState == ResultState.TutorialEndWait )
                {
                    // ダイアログ待ち
                    if ( m_pTutorialMng.IsProcess() == false )
                    {
                        // Once the tutorial has finished, the result waits for auto upload as in
                        // the normal path.
                        m_eResultState = ResultState.Connecting;
                    }
                }
                else if ( m_eResultState == ResultState.Connecting )
                {
                    // 送信待ち
                    if (FacilityAutoUpload.Instance.IsWaitingMode() == true)
                    {
                        // When auto upload is idle, the exit button appears, the remaining queued
                        // data is sent once and auto upload stops.
                        m_pBattleResultUI.SetExitBtn();
                        // リザルト送信後、自動アップを停止し、送る必要があるデータのみを送信する
                        m_pAutoUploadProc.SendAllData();
                        m_pAutoUploadProc.StopAutoUpdate();

                        //
                        m_eResultState = ResultState.None;
                    }
                }
                else
                {
                    // リザルトバトン
                    if (m_pBattleResultUI.IsEnd() == true)
                    {
                        // When the result UI reports it has finished, the next frame starts the
                        // fade-out.
                        m_eState = State.FadeOutInit;
                    }
                    
                    
                    _UpdateAll();
                }                
                break;

            // マッチングエラー
            case State.MatchingError:
                // The matching-error dialog closes on OK or close, or automatically when the start
                // countdown runs out.
                if (m_pGlobalValMng.GetDialogBoxManager().IsOk() ||
                    m_pGlobalValMng.GetDialogBoxManager().IsClose())
                {
                    m_pGlobalValMng.CloseDialog();
                    m_pDialogMng = null;
                    // The battle has not started, so closing the dialog returns to the countdown.
                    m_eState = State.TouchWait;
                }

                // タイムアウト
                if ((--m_iBattleStartTimer <= 0))
                {
                    m_pGlobalValMng.CloseDialog();
                    m_pDialogMng = null;
                    m_eState = State.TouchWait;
                }
                break;
            
            // エラー発生
            case State.Error:

                if (!m_pGlobalValMng)
                {
                    // The Error case does nothing this frame when the global manager reference
                    // tests false.
                    break;
                }

                // On error, auto upload is disconnected and cleared before the fade, so stale
                // battle data is not sent after leaving.
                if (m_pGlobalValMng.GetDialogBoxManager().IsOk())
                {
                    // 送信を一応無効にする
                    m_pAutoUploadProc.SetSendBeforeCallback(null);

                    //
                    m_pAutoUploadProc.StopAutoUpdate();

                    //
                    m_pAutoUploadProc.ClearData();

                    //
                    m_eState = State.ErrorFade;
                    // A one-second black fade begins, and all battle buttons and tutorial hooks
                    // are removed.
                    m_pFadeMng.StartBlackFadeOut(1.0f);
                    m_pBattleCanselBtn.SetActive(false);
                    m_pBattleNextMatchingBtn.SetActive(false);
                    m_pBattleEndBtn.SetActive(false);
                    m_pReplayEndBtn.SetActive(false);
                    m_pReplaySpeedBtn.SetActive(false);
                    m_pTutorialMng.SetUiManager(null);
                    // Characters, effects, collisions and rental hero info are released before the
                    // fade. ErrorFade releases them again once it is over.
                    m_pCharaMng.DestroyCharaResource();
                    m_pEffMng.ReleaseEffect();
                    CollisionManager.Instance.RemoveCollision();

                    GlobalVariable.Instance.ReleaseRentalHeroInfo();
                }
                // Error and ErrorFade return early, so the camera update and trailing ResetTime
                // below do not run in them.
                return;

            // エラー発生中
            case State.ErrorFade:

                // エラー発生
                if (!m_pFadeMng.IsFade())
                {
                    GlobalVariable.Instance.CloseDialog();
                    m_pDialogMng = null;
                    m_pCharaMng.DestroyCharaResource();
                    m_pEffMng.ReleaseEffect();
                    CollisionManager.Instance.RemoveCollision();

                    //
                    GlobalVariable.Instance.ReleaseRentalHeroInfo();

                    //
                    GlobalVariable.Instance.LastSceneMode = SceneMode.Battle;
                    // The screen sleep setting goes back to the system default before the scene
                    // changes.
                    Screen.sleepTimeout = SleepTimeout.SystemSetting;
                    
                    //
                    m_pFadeMng.StartBlackFadeIn(1.0f);
                    
                    //
                    if (!m_bNotFoundError)
                    {
                        // A normal error leads to Title. Only the second failed match search goes
                        // back to MapEditor.
                        Application.LoadLevel("Title");
                    }
                    // みつからなかったとき
                    else
                    {
                        Application.LoadLevel("MapEditor");
                    }
                }
                return;

            // フェードアウト開始
            case State.FadeOutInit:
                // Battle buttons are hidden and rental units removed from the employment list.
                // Auto upload stops and the world updates one last time.
                m_eState = State.FadeOut;
                _StartTransitionIn();
                m_pBattleEndBtn.SetActive(false);
                m_pReplayEndBtn.SetActive(false);
                m_pReplaySpeedBtn.SetActive(false);
                GlobalVariable.Instance.EraseRentalEmployUnit();
                m_pAutoUploadProc.StopAutoUpdate();
                _UpdateAll();
                break;

            // フェードアウト中
            case State.FadeOut:
                if (!m_pFadeMng.IsFade())
                {
                    // End is the default. A rematch, a restart or a next match returns to None
                    // instead.
                    m_eState = State.End;

                    // 
                    if (m_pBattleResultUI.IsRematch() == true || m_pBattleResultUI.IsRestart() == true || 
                        m_bMatchingFlag == true)
                    {
                        m_eState = State.None;

                        if (m_pBattleResultUI.IsRematch() == true || m_pBattleResultUI.IsRestart() == true)
                        {
                            // Characters are destroyed on rematch or restart. A next match keeps
                            // them for now.
                            m_pCharaMng.DestroyCharaResource();
                        }
                        
                        m_pEffMng.ReleaseEffect();
                        // Rental hero info is kept for next match and rematch, which reuse it.
                        if (m_bMatchingFlag == false && m_pBattleResultUI.IsRematch() == false)
                        {
                            GlobalVariable.Instance.ReleaseRentalHeroInfo();
                        }
                        m_pMapMng.SetCameraShake(false);

                        //
                        SoundManager.Instance.StopBGM();
                        SoundManager.Instance.StopSE();
                        SoundManager.Instance.StopVoice();

                        //
                        m_pBattleResultObj.SetActive(false);
                        m_pBattleEndBtn.SetActive(false);
                        m_pReplayEndBtn.SetActive(false);
                        m_pReplaySpeedBtn.SetActive(false);
                        m_pBattleInfoMenuUI.gameObject.SetActive(true);
                        // The global rematch flag is cleared first and set again only for an
                        // actual rematch.
                        GlobalVariable.Instance.SetRematchFlag( false );

                        // 再戦しますぅ
                        if ( m_pBattleResultUI.IsRematch() == true )
                        {
                            m_pEffMng.ReleaseEffect();
                            m_pCharaMng.DestroyCharaResource();
                            
                            // A rematch reloads the Battle scene with both flags set, so the new
                            // scene's None state fetches rematch data.
                            m_bRematchFlag = true;
                            m_pGlobalValMng.SetRematchFlag( true );

                            Application.LoadLevel("Battle");
                        }
                        else
                        {                       
                            // A restart or next match stays in this scene and waits for the
                            // transition before None runs again.
                            m_pFadeMng.StartTransitionWait();
                        }
                    }
                }
                m_pGlobalValMng.ResetTime();
                return;

            // 終了
            case State.End:

                // Outside replays, a Normal-level battle writes the live facilities into the
                // player's factory list before leaving.
                if (m_bReplayMode == false)
                {
                    // チュートリアル終了フラグを保存させるため更新
                    if (GlobalVariable.Instance.GetBattleLevel() == BattleLevel.Normal)
                    {
                        List<FacilitySaveItem> saveFacilityList = m_pGlobalValMng.GetFactoryList();
                        FacilityDataManager.Instance.CreateSaveData(ref saveFacilityList);
                    }
                }

                //
                m_pAutoUploadProc.SetSendBeforeCallback(null);
                
                //
                m_pTutorialMng.SetUiManager(null);

                // デバッグログのクリア
                m_pGlobalValMng.ReleaseDebugOutput();

                //
                m_pCharaMng.DestroyCharaResource();

                // ロビーへ復帰
                GlobalVariable.Instance.LastSceneMode = SceneMode.Battle;
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
                m_pGlobalValMng.SetRematchFlag( false );
                // MapEditor is loaded; the cleanup below still runs in this frame.
                Application.LoadLevel("MapEditor");
                m_pEffMng.ReleaseEffect();
                m_pMapMng.SetCameraShake(false);

                //
                SoundManager.Instance.StopBGM();
                SoundManager.Instance.StopSE();
                SoundManager.Instance.StopVoice();
                break;
        }

        // キャラ配置ある
        if (m_eState == State.TouchWait ||
            m_eState == State.Playing ||
            m_eState == State.AddChara)
        {
            _UpdateCameraControl();
        }

        // 念のため・・
        m_pGlobalValMng.ResetTime();
    }


    //############################################################
    /// <summary>
    /// バトル中
    /// 
    /// Returns:true - ブロックが出現
    ///        false - なにも起きず
    /// </summary>
    //############################################################       
    bool _UpdateBattle()
    {
        // Runs one battle tick: it counts the frame and timer down, updates the world, checks time
        // and facility count, handles exit conditions and placement. It returns true once a result
        // has been triggered, so LateUpdate's speed loop stops.
        int iCount;

        // バトルカウントアップ
        float fPercentage = 1f;
        bool bEnd = false;

        // Frame and timer move together. The frame is the key the battle log is written and read
        // with.
        ++m_iNowFrame;
        --m_iBattleTimer;

        // The displayed timer is drawn before the time-up check.
        m_pBattleInfoMenuUI.UpdateTimer(m_iBattleTimer);

        //
        if (m_pTutorialMng.GetTutorialType() == Tutorial.Start01 ||
            m_pTutorialMng.GetTutorialType() == Tutorial.Start02)
        {
            // Start tutorials pin the timer at 60 every frame, so their battle never ends on time.
            m_iBattleTimer = 60 * 1;
        }

        //
        m_pGlobalValMng.DebugOutput("-----------------------------------");
        m_pGlobalValMng.DebugOutput(m_iNowFrame.ToString());

        //
        _UpdateAll();

        // 時間終了
        if (m_iBattleTimer <= 0)
        {
            m_iBattleTimer = 0;
            if (m_bReplayMode == false)
            {
                // マップのデータ取得
                int iFacilityNum = m_pMapMng.GetFacilityNum(FacilityTypeForCheck.All, true);

                ResultMode conquestMode = ResultMode.Lose;

                //
                fPercentage = (float)iFacilityNum / (float)m_iFacilityMaxNum;

                //
                m_pBattleInfoMenuUI.UpdateConquestUI(fPercentage);
                m_iFacilityNum = iFacilityNum;
                if (m_pBattleInfoMenuUI.IsVictory())
                {
                    conquestMode = ResultMode.Win;
                }
                else
                {
                    conquestMode = ResultMode.Lose;
                }

                // メインこわしてないと負け
                if ( conquestMode != ResultMode.None && 
                     m_pGlobalValMng.GetBattleNpcMapData() != null && 
                     m_pGlobalValMng.GetBattleNpcMapData().IsWinToBreakMainBase() == true)
                {
                    // 攻撃施設(メインベース以外)
                    FacilityBaseClass pFacilityClass = m_pMapMng.GetFacilityData(FacilityType.Fortress);
                    if (pFacilityClass.IsDead() == false)
                    {
                        conquestMode = ResultMode.Lose;
                    }
                }

                //
                _GoToResult(conquestMode);
            }
            else
            {
                // A replay ends with the result mode stored in the replay data, not a fresh
                // calculation.
                _GoToResult(m_pGlobalValMng.GetReplayResultData().GetResultMode());
            }

            //
            return true;
        }

        //　時間色変え
        if (m_iBattleTimer == m_iDefaultColorChangeTime)
        {
            m_pBattleInfoMenuUI.UpdateTimerColor(new Color(1, 0, 0));
        }

        // マップのデータ取得
        iCount = m_pMapMng.GetFacilityNum(FacilityTypeForCheck.All, true);

        //
        if (iCount != m_iFacilityNum)
        {
            //
            fPercentage = (float)iCount / (float)m_iFacilityMaxNum;

            //
            m_pBattleInfoMenuUI.UpdateConquestUI(fPercentage);

            m_iFacilityNum = iCount;

            //
            if (fPercentage <= 0)
            {
                _GoToResult(ResultMode.Prefect);
                // The true return tells the speed loop in LateUpdate to stop updating.
                bEnd = true;
            }
        }

        // Exit conditions run every tick, such as no forces left or an answered give-up dialog.
        _UpdateExitGame();

        // サモン
        if (m_eState == State.Playing)
        {
            _UpdateCreateCharacter();
        }

        if (bEnd)
        {
            return true;
        }
        return false;
    }

    //############################################################
    /// <summary>
    /// 全体更新
    /// </summary>
    //############################################################       
    void _UpdateAll()
    {
        // Runs one world update in a fixed order: menus, collision, effects, skills, magic, map,
        // then characters.
        m_pBattleMenuUI.Process();
        m_pBattleRecoveryItemUI.Process();
        m_pCollMng.Process();
        m_pEffMng.UpdateEffect();
        m_pSkillMng.UpdateSkill();
        m_pMagicMng.Process();

        // マップ処理
        m_pMapMng.UpdateAll();
        
        // 
        m_pCharaMng.UpdateCharacter();
    }

    //############################################################
    // 相手ダウンロード処理
    //############################################################
    void _EnemyDownloadProc()
    {
        // Polls until the matching request ends. The state stays EnemyDownload meanwhile.
        if (!m_pConnectInfo.IsEnd())
        {
            m_pGlobalValMng.ResetTime();
            return;
        }

        // 結果を読み込み
        DebugLog.Log(m_pConnectInfo.GetDownloadText());
        // Parsing failures are caught, and the "0501" dialog leads to Error.
        m_pResultEnemyDownload = new ResultEnemyDownload();
        try
        {
            m_pResultEnemyDownload.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
        }
        catch
        {
            // エラー
            DebugLog.Log("Matching Error...");
            DebugLog.Log(m_pConnectInfo.GetDownloadText());
            GlobalVariable.Instance.ShowErrorDialog("0501", string.Empty);
            m_eState = State.Error;
            // フェードアウト中なら、フェードイン
            if (m_pFadeMng.GetAlphaValue() > 0.0f)
            {
                m_pFadeMng.StartBlackFadeIn(1.0f);
            }
            return;
        }      

        // エラーがあった場合
        if (m_pConnectInfo.IsError() || m_pResultEnemyDownload.code != "0000")
        {
            GlobalVariable.Instance.ShowErrorDialog(m_pResultEnemyDownload.code, string.Empty);
            m_eState = State.Error;
            // フェードアウト中なら、フェードイン
            if (m_pFadeMng.GetAlphaValue() > 0.0f)
            {
                m_pFadeMng.StartBlackFadeIn(1.0f);
            }
            return;
        }

        // データがない場合
        if (m_pResultEnemyDownload.fielddata == null)
        {
            // An empty match result is retried once with reset set to 1. A second empty result
            // shows the not-found error, which sends the player back to MapEditor instead of
            // Title.
            if (m_iResetFlag == 1)
            {
                GlobalVariable.Instance.ShowErrorDialog("MATCH NOT FOUND", string.Empty);
                m_eState = State.Error;

                // 見つからない特別エラー
                m_bNotFoundError = true;

                // フェードアウト中なら、フェードイン
                if (m_pFadeMng.GetAlphaValue() > 0.0f)
                {
                    m_pFadeMng.StartBlackFadeIn(1.0f);
                }
            }
            else
            {
                // Returning to None makes LateUpdate call _SwitchBattleMode again, which resends
                // matching_search with this reset flag.
                m_iResetFlag = 1;
                m_eState = State.None;
            }
            return;                                
        }


        //
        PlayerSaveData pSaveData = m_pResultEnemyDownload.fielddata;
        GlobalVariable.Instance.SetEnemyInfo(pSaveData);
        m_strEnemyPlayerID = m_pResultEnemyDownload.pid;

        _StartLoad();

        //
        m_eState = State.Loading;     
    }


    //############################################################
    // リプレイデータダウンロード処理
    //############################################################
    void _ReplayDownloadProc()
    {
        // Polls until the battle_play request ends.
        if (!m_pConnectInfo.IsEnd())
        {
            m_pGlobalValMng.ResetTime();
            return;
        }

        // 結果を読み込み
        DebugLog.Log(m_pConnectInfo.GetDownloadText());
        m_pResultReplayDownload = new ResultReplayDownload();
        try
        {
            // Text that cannot be parsed shows "0502" and leads to Error.
            m_pResultReplayDownload.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
        }
        catch
        {
            // エラー
            GlobalVariable.Instance.ShowErrorDialog("0502", string.Empty);
            m_eState = State.Error;
            // フェードアウト中なら、フェードイン
            if (m_pFadeMng.GetAlphaValue() > 0.0f)
            {
                m_pFadeMng.StartBlackFadeIn(1.0f);
            }
            return;
        }        

        // エラーがあった場合
        if (m_pConnectInfo.IsError() || m_pResultReplayDownload.code != "0000")
        {
            GlobalVariable.Instance.ShowErrorDialog(m_pResultReplayDownload.code, string.Empty);
            m_eState = State.Error;
            // フェードアウト中なら、フェードイン
            if (m_pFadeMng.GetAlphaValue() > 0.0f)
            {
                m_pFadeMng.StartBlackFadeIn(1.0f);
            }
            return;
        }

        //
        PlayerSaveData pSaveData = LitJson.JsonMapper.ToObject<PlayerSaveData>(m_pResultReplayDownload.offpredata);
        GlobalVariable.Instance.SetPlayerInfo(pSaveData);
        PlayerSaveData pSaveDataDeff = LitJson.JsonMapper.ToObject<PlayerSaveData>(m_pResultReplayDownload.deffpredata);        
        GlobalVariable.Instance.SetEnemyInfo(pSaveDataDeff);

        // リプレイデータを取得
        m_iRandomSeedValue = int.Parse(m_pResultReplayDownload.randomvariable);
        // The log manager is set up from the recorded history. _UpdateCreateCharacter reads
        // placements from it frame by frame.
        m_pBtlLogMng.Initialize(m_iRandomSeedValue, m_pResultReplayDownload.historydata);
        // Employment lists and menu icons are rebuilt from the replayed player data, so log icon
        // indices match the recorded menu.
        m_pGlobalValMng.FacilityDataOffenceCapacity();
        m_pUnitMng.CreateEmployUnitList();
        m_pMagicMng.CreateEmployMagicList();
        m_pBattleMenuUI.ResetCharaNum();
        m_pBattleMenuUI.ResetIcon();
        m_pBattleMenuUI.SetIcon();
        m_pPressStartMng.Disp(false);

        // リプレイモード
        m_bReplayMode = true;

        _StartLoad();

        //
        m_eState = State.Loading;
    }


    //############################################################
    // 再戦ダウンロード処理
    //############################################################
    void _RematchDownloadProc()
    {
        // Polls until the rematch_start request ends.
        if (!m_pConnectInfo.IsEnd())
        {
            m_pGlobalValMng.ResetTime();
            return;
        }
        
        // 結果を読み込み
        DebugLog.Log(m_pConnectInfo.GetDownloadText());
        m_pResultRematchDownload = new ResultRematchDownload();
        try
        {
            // Text that cannot be parsed shows "0536" and leads to Error.
            m_pResultRematchDownload.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
        }
        catch
        {
            // エラー
            DebugLog.Log("_RematchDownload Error...");
            DebugLog.Log(m_pConnectInfo.GetDownloadText());

            GlobalVariable.Instance.ShowErrorDialog("0536", string.Empty);
            m_eState = State.Error;
            // フェードアウト中なら、フェードイン
            if (m_pFadeMng.GetAlphaValue() > 0.0f)
            {
                m_pFadeMng.StartBlackFadeIn(1.0f);
            }
            return;
        }

        // エラーがあった場合
        if (m_pConnectInfo.IsError() || m_pResultRematchDownload.code != "0000")
        {
            GlobalVariable.Instance.ShowErrorDialog(m_pResultRematchDownload.code, string.Empty);
            m_eState = State.Error;
            // フェードアウト中なら、フェードイン
            if (m_pFadeMng.GetAlphaValue() > 0.0f)
            {
                m_pFadeMng.StartBlackFadeIn(1.0f);
            }
            return;
        }

        //
        PlayerSaveData pSaveData = LitJson.JsonMapper.ToObject<PlayerSaveData>(m_pResultRematchDownload.deffpredata);
        GlobalVariable.Instance.SetEnemyInfo(pSaveData);

        PlayerSaveData pSaveDataSelf = LitJson.JsonMapper.ToObject<PlayerSaveData>(m_pResultRematchDownload.offpredata);
        GlobalVariable.Instance.SetPlayerInfo(pSaveDataSelf);

        m_strEnemyPlayerID = m_pResultRematchDownload.deffpid;

        UnitManager.Instance.CreateEmployUnitList();
        MagicManager.Instance.CreateEmployMagicList();
        m_pBattleMenuUI.ResetCharaNum();
        m_pBattleMenuUI.ResetIcon();
        m_pBattleMenuUI.SetIcon();

        //
        _StartLoad();

        //
        m_eState = State.Loading;
    }

    //############################################################
    // キャラ配置通知
    //############################################################
    void _BattleStartConnectProc()
    {
        // Checks the battle-start notice sent by _SendBattleStart once the request has ended.
        if (!m_pConnectInfo.IsEnd())
        {
            return;
        }

        ResultBase pResult = new ResultBase();
        try
        {
            // Text that cannot be parsed shows "0503" and leads to Error.
            pResult.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
        }
        catch
        {
            GlobalVariable.Instance.ShowErrorDialog("0503", string.Empty);
            m_eState = State.Error;
            // フェードアウト中なら、フェードイン
            if (m_pFadeMng.GetAlphaValue() > 0.0f)
            {
                m_pFadeMng.StartBlackFadeIn(1.0f);
            }
            return;
        }  

        // エラーがあった場合
        if (m_pConnectInfo.IsError() || pResult.code != "0000")
        {
            GlobalVariable.Instance.ShowErrorDialog(pResult.code, string.Empty);
            m_eState = State.Error;
            return;
        }

        //
        m_bBattleStartConnect = false;

        // シールドの有効時間中だった場合は、以下の処理を行う
        if (m_pGlobalValMng.IsShieldTime() == true)
        {
            // 現在の時間を取得し、シールドの有効時間とする
            m_pGlobalValMng.SetShieldEndTime(m_pGlobalValMng.GetNowTime().ToBinary().ToString());
        }
    }

    //############################################################
    // 結果送信処理
    //############################################################
    void _SendResultProc()
    {
        // Polls until the result request ends.
        if (!m_pConnectInfo.IsEnd())
        {
            return;
        }

        // 結果を読み込み
        ResultBase pResult = new ResultBase();
        try
        {
            // Text that cannot be parsed shows "0505" and leads to Error.
            pResult.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
        }
        catch
        {
            GlobalVariable.Instance.ShowErrorDialog("0505", string.Empty);
            m_eState = State.Error;
            return;
        }  

        // エラーがあった場合
        if (m_pConnectInfo.IsError() || pResult.code != "0000")
        {
            GlobalVariable.Instance.ShowErrorDialog(pResult.code, string.Empty);
            m_eState = State.Error;
            return;
        }

        //
        m_eState = State.Result;
    }

    //############################################################
    // マッチングキャンセル通知処理
    //############################################################
    bool _SendMatchingCanselProc()
    {
        // Returns false while the request is pending or after it failed (which sets Error), and
        // true once the server confirms the cancel.
        if (!m_pConnectInfo.IsEnd())
        {
            return false;
        }

        // 結果を読み込み
        ResultBase pResult = new ResultBase();
        try
        {
            pResult.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
        }
        catch
        {
            GlobalVariable.Instance.ShowErrorDialog("0506", string.Empty);
            m_eState = State.Error;
            return false;
        }  

        // エラーがあった場合
        if (m_pConnectInfo.IsError() || pResult.code != "0000")
        {
            GlobalVariable.Instance.ShowErrorDialog(pResult.code, string.Empty);
            m_eState = State.Error;
            return false;
        }
        return true;
    }

    //############################################################
    /// <summary>
    /// 
    /// </summary>
    //############################################################
    void _UpdateExitGame()
    {
        // The back key acts like the exit or replay-end button and opens the confirm dialog.
        if (m_pGlobalValMng.IsPressBackKey())
        {
            if (!m_bReplayMode)
            {
                InuOnButtonClick(m_pBattleEndBtn);
            }
            else
            {
                InuOnButtonClick(m_pReplayEndBtn);
            }
            return;
        }
        else if (m_bExitDialog)
        {
            // The dialog is read only after it has closed. OK acts on it; any other close just
            // clears the dialog flags.
            m_pDialogMng = m_pGlobalValMng.GetDialogBoxManager();
            if (m_pDialogMng.IsClose())
            {
                if (m_pDialogMng.IsOk())
                {
                    // The same dialog handles both the cancel-matching and the give-up cases;
                    // m_bBattleCancel says which one was asked.
                    if (m_bBattleCancel)
                    {
                        _SendMatchingCanselMessage();
                    }
                    else
                    {
                        // Giving up marks the battle as an escape. The result screen receives that
                        // flag through SetEscape.
                        m_bExitGame = true;
                        m_bEscape = true;
                        m_pBattleResultUI.SetEscape(true);
                    }
                }
                m_bExitDialog = false;
                m_bBattleCancel = false;
                m_pGlobalValMng.CloseDialog();
                m_pDialogMng = null;
            }
            return;
        }

        //
        if (m_bReplayMode)
        {
            //　リプレイなら終了条件が変わる
            BattleLogInfo pBtlLogInfo;
            if (m_pBtlLogMng.GetBattleLog(m_iNowFrame, out pBtlLogInfo))
            {
                // The 65535 frame written at the end of recording marks where playback stops.
                if (pBtlLogInfo.GetIndex() == 65535)
                {
                    m_bExitGame = true;
                }
            }
            // A recovery replay also ends when no unit capacity is left and no non-enemy character
            // is alive, even before the log's end marker.
            if (m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Recovery)
            {
                int i, len;
                int iUseUnitNum = 0;
                int iLiveCharaNum = 0;

                // 使用ユニットがなし
                len = m_pUnitMng.GetEmployUnitNum();
                // Sums the capacity still left across all employed units.
                for (i = 0; i < len; ++i)
                {
                    UnitInfo pInfo = m_pUnitMng.GetEmployUnit(i);
                    iUseUnitNum += pInfo.GetCapacityNum();
                }

                // 残キャラクターがなし
                iLiveCharaNum = 0;
                // Counts living characters that are not in enemy mode.
                len = m_pCharaMng.GetCharaCount(CharacterType.All);
                for (i = 0; i < len; ++i)
                {
                    CharaBaseClass pChara = m_pCharaMng.GetChara(CharacterType.All, i);
                    if (pChara.GetCharacterMode() == CharacterMode.Enemy)
                    {
                        continue;
                    }
                    if (pChara.IsDead() == false)
                    {
                        ++iLiveCharaNum;
                    }
                }

                //
                if (iUseUnitNum == 0 && iLiveCharaNum == 0)
                {

                    m_bExitGame = true;
                }
            }
        }
        else
        {
            // 残り兵士がいない
            if (!_IsRestUnitMagic())
            {
                // No units, magic, living characters, active magic or skills remain.
                m_bExitGame = true;
            }
        }

        //
        if (m_bExitGame)
        {
            // The share of facilities still standing decides Prefect.
            int iFacilityNum = m_pMapMng.GetFacilityNum(FacilityTypeForCheck.All, true);
            float fPercentage = (float)iFacilityNum / (float)m_iFacilityMaxNum;

            // 停止
            m_pEffMng.ReleaseEffect();

            //
            m_pGlobalValMng.CloseDialog();

            // 通常/リプレイでのゲーム終了
            if (!m_bReplayMode)
            {
                ResultMode resultMode = ResultMode.None;

                // 使用ユニットがなし
                if (m_iCharaNum == 0 && !m_bMagic)
                {
                    m_eState = State.FadeOut;
                    _StartTransitionIn();
                    m_pBattleEndBtn.SetActive(false);
                    m_pReplayEndBtn.SetActive(false);
                    m_pReplaySpeedBtn.SetActive(false);
                }
                // ここ以下のフロアにいったら敗け
                else if (!m_pBattleInfoMenuUI.IsVictory())
                {
                    resultMode = ResultMode.Lose;
                }
                // 完全破壊
                else if (fPercentage <= 0)
                {
                    resultMode = ResultMode.Prefect;
                }
                // 通常リザルト完了
                else
                {
                    resultMode = ResultMode.Win;
                }

                // メインベースが壊れているか
                if (resultMode != ResultMode.None &&
                    m_pGlobalValMng.GetBattleNpcMapData() != null &&
                    m_pGlobalValMng.GetBattleNpcMapData().IsWinToBreakMainBase() == true)
                {
                    // 攻撃施設(メインベース以外)
                    FacilityBaseClass pFacilityClass = m_pMapMng.GetFacilityData(FacilityType.Fortress);
                    if (pFacilityClass.IsDead() == false)
                    {
                        resultMode = ResultMode.Lose;
                    }
                }

                // 結果終了
                if (resultMode != ResultMode.None)
                {
                    // None is reached only by the no-placement exit, which has already started the
                    // fade-out.
                    _GoToResult(resultMode);
                }
            }
            else
            {
                _GoToResult(m_pGlobalValMng.GetReplayResultData().GetResultMode());
            }
        }
    }

    //############################################################
    // リザルトに移動
    //############################################################
    void _GoToResult(ResultMode eType)
    {
        // Stores the result and starts a short delay. The parameterless overload then opens the
        // result screen.
        m_eResultType = eType;

        // 
        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        // チュートリアル用
        if (m_pTutorialMng.GetNowParam() == TutorialParam.SHAKE_END ||
            m_pTutorialMng.GetNowParam() == TutorialParam.BATTLE_END)
        {
            m_pTutorialMng.YajirushiOff();
            m_pTutorialMng.NextStep();
        }

        // ダイアログを閉じる
        if (m_bExitDialog == true)
        {
            m_pDialogMng = m_pGlobalValMng.GetDialogBoxManager();
            if (m_pDialogMng != null)
            {
                m_bExitDialog = false;
                m_pGlobalValMng.CloseDialog();
                m_pDialogMng = null;
            }
        }

        //
        m_iBattleTimer = 5;
        // The timer is reused as a 5-frame delay in WaitAllEnd. The parameterless _GoToResult runs
        // after it, giving the last hits a few frames to resolve.
        m_eState = State.WaitAllEnd;
    }

    //############################################################
    // リザルトに移動
    //############################################################
    void _GoToResult()
    {
        // チュートリアル用
        if (m_pTutorialMng.IsTutorialProgress(Tutorial.Multi))
        {
            // In the Multi tutorial, the result jumps the tutorial to step 157 and advances it,
            // unless it is already at BATTLE_END.
            if (m_pTutorialMng.GetNowParam() != TutorialParam.BATTLE_END)
            {
                m_pPressStartMng.Disp(false);
                m_pTutorialMng.YajirushiOff();
                m_pTutorialMng.SetStep(157);
                m_pTutorialMng.NextStep();
            }
        }
        else if (!m_pTutorialMng.IsTutorialProgress(Tutorial.Single3))
        {
            // Outside the Single3 tutorial, winning event 9's maps "NPC_274" or "NPC_279" starts
            // the AcqStage5 or AcqStage10 tutorial, when the event flag is 0 or 1.
            NpcMapData pMapData = m_pGlobalValMng.GetBattleNpcMapData();
            if (pMapData != null && m_eResultType != ResultMode.Lose)
	        {
                // おきつね
                if (pMapData.GetEventID() == 9 && pMapData.GetMapID() == "NPC_274")
                {
                    int conquest = m_pGlobalValMng.GetPlayerInfo().GetEventFlag(pMapData.GetEventID(), pMapData.GetEventKind(),
                            TutorialManager.SpAcqEventStage);

                    //
                    if (conquest == 0)
                    {
                        m_pTutorialMng.InitMode(Tutorial.AcqStage5, MaidColor.Acquire, pMapData.GetEventID(), pMapData.GetEventKind(), -1);
                        m_pTutorialMng.NextStep();
                    }
                }
                else if (m_pGlobalValMng.GetBattleNpcMapData().GetEventID() == 9 && 
                    m_pGlobalValMng.GetBattleNpcMapData().GetMapID() == "NPC_279")
        		{
                    int conquest = m_pGlobalValMng.GetPlayerInfo().GetEventFlag(pMapData.GetEventID(), pMapData.GetEventKind(),
                            TutorialManager.SpAcqEventStage);

                    //
                    if (conquest == 1)
                    {
                        m_pTutorialMng.InitMode(Tutorial.AcqStage10, MaidColor.Acquire, pMapData.GetEventID(), pMapData.GetEventKind(), -1);
                        m_pTutorialMng.NextStep();
                    }
        		}
        	}
        }
        // クリーチャーの動作を止める
        m_pCharaMng.SendCharacterAllStop(true);
        m_pMapMng.SendFacilityAllStop(true);

        //
        if (m_pMapMng.IsBreakEvent())
        {
            m_eState = State.WaitBreakDown;
            m_pMapMng.ImmediatelyBreakEvent();
        }        
        else 
        {
            // The result UI starts with this manager, the result mode and the rematch flag. The
            // battle menus are hidden.
            m_pBattleResultObj.SetActive(true);
            m_pBattleResultUI.Initialize(this, m_eResultType, m_bRematchFlag);
            m_pBattleEndBtn.SetActive(false);
            m_pReplayEndBtn.SetActive(false);
            m_pReplaySpeedBtn.SetActive(false);
            m_pBattleInfoMenuUI.gameObject.SetActive(false);
            m_pBattleMenuUI.Disp(false);
            m_pBattleRecoveryItemUI.Disp(false);
            // The escape flag set by giving up reaches the result data here.
            m_pBattleResultUI.SetResultData(m_bEscape, m_eResultType);

            // リプレイログ保存
            if (!m_bReplayMode)
            {
                // Writes the same 65535 end marker that replay playback waits for in
                // _UpdateExitGame. Without it, a replay of this battle would only end by the
                // timer.
                m_pBtlLogMng.AddFrame(m_iNowFrame, -1, -1, 65535, false);
            }

            // MyMap and Replay send nothing. Outside tutorials the exit button appears and
            // remaining uploads are sent at once.
            if (m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.MyMap ||
                m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Replay)
            {
                // 送信しない
                m_eState = State.Result;

                if ( m_pTutorialMng.IsProcess() == false )
                {
                    m_pBattleResultUI.SetExitBtn();
                    
                    // リザルト送信後、自動アップを停止し、送る必要があるデータのみを送信する
                    m_pAutoUploadProc.SendAllData();
                    m_pAutoUploadProc.StopAutoUpdate();
                }
            }
            else if (m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Singleplay)
            {
                // 送信
                _SendSingleMapResultData();

                // おしまい
                _ReleaseSingleMap();

                // チュートリアル早抜けターン
                if (m_pTutorialMng.IsProcess() == true)
                {
                    if (m_pTutorialMng.GetTutorialType() == Tutorial.Single1 ||
                        m_pTutorialMng.GetTutorialType() == Tutorial.Single2)
                    {
                        // The flags are cloned, so the player's own array only changes through the
                        // synced copy.
                        int[] tutorialFlags = (int[])m_pGlobalValMng.GetPlayerInfo().sTutorial.Clone();
                        if (m_pTutorialMng.GetTutorialType() == Tutorial.Single1)
                        {
                            tutorialFlags[(int)TutorialIndex.FirstDesc] = (int)GameBattleTutorialIndex.Single1Complete;
                        }
                        else if (m_pTutorialMng.GetTutorialType() == Tutorial.Single2)
                        {                            
                            tutorialFlags[(int)TutorialIndex.FirstDesc] = (int)GameBattleTutorialIndex.Single2Complete;
                        }
                        FacilityAutoUpload.Instance.AddSyncTutorial(tutorialFlags, 0);
                    }
                }

                //
                _SetAchievementProgress();

                //
                m_eState = State.Result;
                // Result then waits for auto upload before enabling exit. A tutorial switches this
                // to waiting for the tutorial first.
                m_eResultState = ResultState.Connecting;

                // チュートリアル早抜けターン
                if (m_pTutorialMng.IsProcess() == true)
                {
                    if (m_pTutorialMng.GetTutorialType() == Tutorial.Single1 ||
                        m_pTutorialMng.GetTutorialType() == Tutorial.Single2)
                    {
                        int[] tutorialFlags = (int[])m_pGlobalValMng.GetPlayerInfo().sTutorial.Clone();
                        if (m_pTutorialMng.GetTutorialType() == Tutorial.Single1)
                        {
                            tutorialFlags[(int)TutorialIndex.FirstDesc] = (int)GameBattleTutorialIndex.Single1Complete;
                        }
                        else if (m_pTutorialMng.GetTutorialType() == Tutorial.Single2)
                        {
                            tutorialFlags[(int)TutorialIndex.FirstDesc] = (int)GameBattleTutorialIndex.Single2Complete;
                        }
                        FacilityAutoUpload.Instance.AddSyncTutorial(tutorialFlags, 0);
                    }

                    m_eResultState = ResultState.TutorialEndWait;
                }
            }
            else
            {
                // Multiplayer and recovery send their result request, and the Multi tutorial is
                // marked complete.
                _SendResultData();

                // チュートリアル用
                if (m_pTutorialMng.IsProcess() == true)
                {
                    if (m_pTutorialMng.GetTutorialType() == Tutorial.Multi )
                    {
                        int[] tutorialFlags = (int[])m_pGlobalValMng.GetPlayerInfo().sTutorial.Clone();
                        tutorialFlags[(int)TutorialIndex.FirstDesc] = (int)GameBattleTutorialIndex.MultiplayComplete;
                        FacilityAutoUpload.Instance.AddSyncTutorial(tutorialFlags, 0);
                    }
                }

                //
                _SetAchievementProgress();

                //
                m_eResultState = ResultState.Connecting;

                // チュートリアル用
                if (m_pTutorialMng.IsProcess() == true)
                {    
                    m_eResultState = ResultState.TutorialEndWait;
                }
            }
        }

        m_pGlobalValMng.DebugOutput("================ Battle End ================");
    }

    //############################################################
    // おしまい
    //############################################################
    void _ReleaseSingleMap()
    {
        // ナンバー
        int iPercentage = m_pBattleInfoMenuUI.GetConpletePercent();
        // The NPC table stores this map's completion percentage and whether its first Fortress
        // fell.
        int iIndex = m_pGlobalValMng.GetBattleNpcIndex();
        bool bBaseBreak = MapManager.Instance.GetFacilityItem(FacilityTypeForCheck.Fortress, 0).IsDead();
        m_pGlobalValMng.SetNpcTable(iIndex, iPercentage, bBaseBreak);

        // シングルプレイのエクストライベント用の記録
        if (m_pGlobalValMng.IsSpStageSelect())
        {
            if (m_eResultType != ResultMode.Lose)
            {
                // 最後のステージに到達し、最初の1回目かをチェック
                if (m_pGlobalValMng.GetBattleNpcMapData().IsSpecialMapLastStage() &&
                    m_pGlobalValMng.GetPlayerInfo().GetEventFlag(m_pGlobalValMng.GetBattleNpcMapData().GetEventID(),
                    m_pGlobalValMng.GetBattleNpcMapData().GetEventKind(), TutorialManager.SpEventEndID) == 0)
                {
                    // 最初にクリア
                    m_pGlobalValMng.GetPlayerInfo().SetEventFlag(m_pGlobalValMng.GetBattleNpcMapData().GetEventID(),
                        m_pGlobalValMng.GetBattleNpcMapData().GetEventKind(), TutorialManager.SpEventEndID, TutorialManager.SpEventEndStartFlag);
                    m_pAutoUploadProc.AddSpecialEventFlagUpdate();
                }
                // ストーリー進行用
                if (m_pGlobalValMng.IsSpStageSelect())
                {
                    NpcMapData pNpcMapData = m_pGlobalValMng.GetBattleNpcMapData();
                    // The first win of event 9's "NPC_274" sets its stage flag to 1 and grants the
                    // hero an open period. With 7 open days, for example, the period ends now plus
                    // 7 days, and the unit level is set to 0.
                    if (pNpcMapData.GetEventID() == 9 && pNpcMapData.GetMapID() == "NPC_274")
                    {
                        int conquest = m_pGlobalValMng.GetPlayerInfo().GetEventFlag(pNpcMapData.GetEventID(), pNpcMapData.GetEventKind(),
                            TutorialManager.SpAcqEventStage);

                        //
                        if (conquest == 0)
                        {
                            m_pGlobalValMng.GetPlayerInfo().SetEventFlag(pNpcMapData.GetEventID(), pNpcMapData.GetEventKind(),
                                TutorialManager.SpAcqEventStage, 1);

                            m_pAutoUploadProc.AddSpecialEventFlagUpdate();

                            //
                            DateTime pTime = m_pGlobalValMng.GetNowTime().Add(new TimeSpan(
                                m_pGlobalValMng.GetAcquireChanOpenDays(), 0, 0, 0));
                            HeroInfo pHeroInfo = m_pGlobalValMng.GetHeroData(CharacterType.HERO_ACQUIRE_CHAN);
                            pHeroInfo.SetPeriod(pTime);
                            CharacterManager.Instance.SetUnitLevel(CharacterType.HERO_ACQUIRE_CHAN, 0);

                            m_pAutoUploadProc.AddSpecialEventFlagUpdate();
                            m_pAutoUploadProc.AddSyncUnitSaveData();
                            m_pAutoUploadProc.SendAllData();
                        }
                    }
                    else if (m_pGlobalValMng.GetBattleNpcMapData().GetEventID() == 9 &&
                        m_pGlobalValMng.GetBattleNpcMapData().GetMapID() == "NPC_279")
                    {
                        int conquest = m_pGlobalValMng.GetPlayerInfo().GetEventFlag(pNpcMapData.GetEventID(), pNpcMapData.GetEventKind(),
                            TutorialManager.SpAcqEventStage);

                        //
                        if (conquest == 1)
                        {
                            //
                            m_pGlobalValMng.GetPlayerInfo().SetEventFlag(pNpcMapData.GetEventID(), pNpcMapData.GetEventKind(),
                                TutorialManager.SpAcqEventStage, 2);

                            m_pAutoUploadProc.AddSpecialEventFlagUpdate();

                            //
                            HeroInfo pHeroInfo = m_pGlobalValMng.GetHeroData(CharacterType.HERO_ACQUIRE_CHAN);
                            DateTime pCurrTime = DateTime.FromBinary(pHeroInfo.GetPeriodValue());
                            DateTime pAddTime;
                            // The period is extended from the later of its current end and now. An
                            // expired period therefore restarts from today.
                            if (pCurrTime >= m_pGlobalValMng.GetNowTime())
                            {
                                pAddTime = pCurrTime.Add(new TimeSpan(m_pGlobalValMng.GetAcquireChanOpenDays(), 0, 0, 0));
                            }
                            else
                            {
                                pAddTime = m_pGlobalValMng.GetNowTime().Add(new TimeSpan(m_pGlobalValMng.GetAcquireChanOpenDays(), 0, 0, 0));
                            }
                            pHeroInfo.SetPeriod(pAddTime);
                            CharacterManager.Instance.SetUnitLevel(CharacterType.HERO_ACQUIRE_CHAN, 9);

                            // 災害終了
                            m_pGlobalValMng.GetPlayerInfo().SetEventFlag(m_pGlobalValMng.GetBattleNpcMapData().GetEventID(),
                                m_pGlobalValMng.GetBattleNpcMapData().GetEventKind(), TutorialManager.SpEventEndID, 1);

                            m_pAutoUploadProc.AddSpecialEventFlagUpdate();
                            m_pAutoUploadProc.AddSyncUnitSaveData();
                            m_pAutoUploadProc.SendAllData();
                        }
                    }
                }
            }

            // Extra-stage battles stop here and never unlock the next NPC stage.
            m_pAutoUploadProc.SendAllData();
            return;
        }

        // 勝ったら
        if(m_pBattleInfoMenuUI.IsVictory() && m_pGlobalValMng.GetNpcTable(iIndex+1) == (int)NpcReleaseStatus.None)
        {
            // 次にやるマップ
            m_pGlobalValMng.SetNpcTable(iIndex+1, NpcReleaseStatus.NewStage);
        }
    }

    //############################################################
    // 使用ユニット
    //############################################################
    int _GetUseEmployUnitNum()
    {
        // Counts remaining unit capacity and, only when that total is zero, counts living
        // characters in m_pCharaList instead.
        int i, len;
        int iCount = 0;
        len = m_pUnitMng.GetEmployUnitNum();
        for (i = 0; i < len; ++i)
        {
            UnitInfo pInfo = m_pUnitMng.GetEmployUnit(i);
            if (pInfo != null)
            {
                iCount += pInfo.GetCapacityNum();
            }
        }

        //
        if (iCount > 0)
        {
            return iCount;
        }

        //
        iCount = 0;
        len = m_pCharaList.Count;
        for (i = 0; i < len; ++i)
        {
            CharaBaseClass pChara = m_pCharaList[i];
            if (!pChara.IsDead())
            {
                iCount++;
            }
        }
        return iCount;
    }

    //############################################################
    // キャラクター配置更新
    //############################################################
    bool _UpdateCreateCharacter()
    {
        // Returns true only when a touch actually dropped a unit. The replay path always returns
        // false.
        bool bRet = false;
        if (m_bReplayMode)
        {
            // りぷれい
            BattleLogInfo pLogInfo;
            // Replays act only when the log has an entry at the current frame. The entry either
            // drops a unit at its logged x, y with its icon index, or triggers a skill.
            if (m_pBtlLogMng.GetBattleLog(m_iNowFrame, out pLogInfo))
            {
                if (!pLogInfo.IsSkill())
                {
                    Vector3 vPos = new Vector3(pLogInfo.GetX(), pLogInfo.GetY(), 0);
                    CharaBtnIconBase pBtnIcon = m_pBattleMenuUI.GetIcon(pLogInfo.GetIndex());
                    if (pBtnIcon == null)
                    {
                        // A logged index with no matching icon is skipped.
                        return false;
                    }
                    _FallCharacter(vPos, pBtnIcon);
                    m_pGlobalValMng.DebugOutput("CreateCharacter [" + m_iNowFrame.ToString("d5") + "] " + pLogInfo.GetX().ToString() + "/" + pLogInfo.GetY().ToString() + "/" + pLogInfo.GetIndex().ToString());
                }
                else
                {
                    // スキル発動
                    m_pBattleMenuUI._SetSelectItem(pLogInfo.GetIndex());
                    m_pBattleMenuUI._SelectItem(pLogInfo.GetIndex());
                }
            }
            // Recovery items are placed from touch even in replay mode. _FallRecovery returns at
            // once unless the battle is a recovery.
            _FallRecovery();
        }
        else
        {
            // Touches on GUI elements never place units.
            if (m_pInputMng.IsTouchGUI())
            {
                return false;
            }
            // A camera drag or pinch blocks placement, except while a break event is running.
            if (m_eCameraState != BattleMngCameraState.None && !m_pMapMng.IsBreakEvent())
            {
                return false;
            }
            // No placement while any dialog is open.
            if (m_pDialogMng != null)
            {
                return false;
            }

            // タッチ
            if (m_pInputMng.GetState() == InputManager.State.Ended)
            {
                // Placement needs a selected menu icon. Without one the release does nothing.
                CharaBtnIconBase pIcon = m_pBattleMenuUI.GetTouchIcon();
                if (pIcon == null)
                {
                    return false;                    
                }
            
                // The touch is rounded to whole world units, and the log stores these values.
                Vector3 markPos = m_pMapMng.GetMousePosToWorldPos(m_pInputMng.GetTouchPos());
                markPos.x = Mathf.Round(markPos.x);
                markPos.y = Mathf.Round(markPos.y);

                bRet = _FallCharacter(markPos, pIcon);

                // 魔法選択の案内表示を切る
                if (m_pPressStartMng.IsDisp() == true)
                {
                    if (m_pTutorialMng.IsProcess() == true)
                    {
                        int unitNum = 0;
                        if (m_pTutorialMng.GetTutorialType() == Tutorial.Single1)
                        {
                            unitNum = m_pGlobalValMng.GetUnitData(CharacterType.PC_KNIGHT).GetCapacityNum();
                            m_pPressStartMng.SetText(MessageManager.Instance.GetText((Msg.IFO_TUTORIAL_TAP_LABEL), unitNum.ToString()));
                            if (unitNum <= 0)
                            {
                                m_pPressStartMng.Disp(false);
                            }
                        }
                        else if (m_pTutorialMng.GetTutorialType() == Tutorial.Single3)
                        {
                            m_pPressStartMng.Disp(false);
                        }
                    }
                    else
                    {
                        m_pPressStartMng.Disp(false);
                    }
                }
            }
        }

        return bRet;
    }

    //############################################################
    // キャラクター落下処理
    //############################################################
    bool _FallCharacter(Vector3 vPos, CharaBtnIconBase pIcon)
    {
        // Returns true only when a character was created. Magic drops through _FallMagic never
        // change the return value.
        bool bRet = false;

		// アイコンが押せる状態にあるか
		if( !pIcon.IsGray() && pIcon.GetCharacterType() != CharacterType.None )
		{
			// The icon's index selects the battle employment entry, which holds the capacity left
			// for this fight.
			m_pEmployUnitInfo = m_pUnitMng.GetEmployUnit( pIcon.GetIndex() );

			// 選択中のユニット特性が存在する場合
			if( m_pEmployUnitInfo != null )
			{
				// 選択中の兵数が0以上あるか
				if( m_pEmployUnitInfo.GetCapacityNum() > 0)
				{
					// キャラクターを作成
					CharacterType eType;
					FacilityBlockPos posBlock;
                    bool bFlyType = false;

                    bool bLimitArea = false;
					
					eType = pIcon.GetCharacterType();
					// Fly types are passed to the drop-position check, which may accept different
					// blocks for them.
					bFlyType = m_pCharaMng.IsFlyType(eType);

                    //
                    if (m_pTutorialMng.IsProcess() == true &&
                        m_pTutorialMng.GetTutorialType() == Tutorial.Start02)                        
                    {
                        // In the Start02 tutorial only golems can be placed, and only during the
                        // TAP_WAIT step.
                        if (m_pTutorialMng.GetNowParam() == TutorialParam.TAP_WAIT)
                        {
                            if (eType != CharacterType.PC_GOLEM)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }

                    // ギミックではないかどうか
                    if (GlobalVariable.Instance.GetBattleNpcMapData() != null && GlobalVariable.Instance.GetBattleNpcMapData().GetGimmickData() != null)
                    {
                        // On NPC maps with gimmicks, the touch must map to a block with y below
                        // 10. Otherwise a cancel sound plays and nothing is placed.
                        bool bFindBlock = true;
                        int iBlockPointX, iBlockPointY;
                        // On gimmick maps, only rows below 10 accept drops; the same check exists
                        // in _FallMagic.
                        if (!MapManager.Instance.GetWorldPos2BlockPoint(vPos, false, new Vector3(0, 0, 0),
                                                            out iBlockPointX, out iBlockPointY))
                        {
                            bFindBlock = false;
                        }
                        // ギミックなら配置不可能
                        if (bFindBlock && iBlockPointY >= 10)
                        {
                            bFindBlock = false;
                        }
                        if (!bFindBlock)
                        {
                            SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
                            return false;
                        }
                        // Gimmick maps also pass the limited-area flag to the drop-position check.
                        bLimitArea = true;
                    }

					// When the drop position is invalid, ZOC is shown for 60 frames and then
					// hidden by the countdown at the top of LateUpdate.
					if( m_pMapMng.GetCharacterFallPos( vPos, out posBlock, false, bFlyType, bLimitArea ) )
					{
                        // チュートリアル用
                        if (m_pTutorialMng.GetTutorialType() == Tutorial.Multi)
                        {
                            // The Multi tutorial accepts only the rental hero at one step and only
                            // the player's own hero at the other.
                            if (m_pTutorialMng.GetNowParam() == TutorialParam.RENTAL_HERO_ICON)
                            {
                                if (!m_pCharaMng.IsHeroType(pIcon.GetCharacterType()) || !pIcon.IsRental())
                                {
                                    return false;
                                }
                            }
                            else if (m_pTutorialMng.GetNowParam() == TutorialParam.HERO_MODEL)
                            {
                                if (!m_pCharaMng.IsHeroType(pIcon.GetCharacterType()) || pIcon.IsRental())
                                {
                                    return false;
                                }
                            }
                        }

						//配置
						m_pFallIcon = pIcon;
						m_vFallPos = vPos;
						m_sFallBlockPos = posBlock;
						
						// キャラクター名決定
						string strName = "Chara" + m_iCharaNum;

						// キャラクター生成
						GameObject charaObj;
						// The new character is created, initialized for its type, coloured for its
						// unit level, set to battle mode, placed in its fall state, and given its
						// ability skill, in that order.
						charaObj = m_pCharaMng.Create( eType, strName );
						CharaBaseClass pChara = charaObj.GetComponent<CharaBaseClass>();
						
						// キャラクターの基本処理開始
						pChara.Initialize( eType );

                        // キャラの色を施設のレベルにあわせる
                        pChara.ChangeModelColor(m_pCharaMng.GetUnitLevel(eType));

						// バトルパラメータ初期化
						pChara.InitBattleMode();

                        //
                        pChara.InitFallState(m_vFallPos, m_sFallBlockPos );

                        // アビリティスキルを発生させる
                        pChara.SetAbilitySkill();

						// The list and count feed the survivor check in _IsRestUnitMagic and the
						// no-placement exit.
						m_pCharaList.Add( pChara );
						m_iCharaNum++;

						// 配置されたので、配置兵士数を減らす
						m_pEmployUnitInfo.SubCapacityNum( 1 );

                        // 
                        m_pGlobalValMng.GetUnitData(eType).SubCapacityNum(1);

						// アイコンの数字更新
                        m_pBattleMenuUI.UpdateCharaNum(m_pFallIcon.GetIndex());

						// ヒーローなら光エフェクト
						if( m_pCharaMng.IsHeroType( eType ) )
						{
							// The hero is the last character created, so its index is the count
							// minus one.
							pIcon.SetHeroIndex( m_pCharaMng.GetCharaCount( CharacterType.All ) - 1 );
							m_pEffMng.CreateEffect( EffectType.HeroAura, m_vFallPos, true, false,string.Empty );
							// 自分のヒーローは出撃したら休息に入る
							if( !pIcon.IsRental() && m_pGlobalValMng.GetPossessHeroData( eType ) != null )
							{
								// A non-rental owned hero starts resting: its wait time is now
								// plus CalculationWaitTime(level + 1) minutes.
								m_pGlobalValMng.GetPossessHeroData( eType ).SetWaitTime( m_pGlobalValMng.GetNowTime().AddMinutes( m_pCharaMng.CalculationWaitTime( m_pCharaMng.GetUnitLevel( eType ) + 1 ) ) );
							}
							SoundManager.Instance.PlaySE( SE_LIST.EFFECT_HERO_CALL, false );
						}
                        // 
                        else
                        {
                            // Non-hero units are also removed from the employment list; -1 means
                            // none was found.
                            int usedUnitIndex = m_pGlobalValMng.GetEmploymentUnitIndex(eType, false);
                            if (usedUnitIndex != -1)
                                m_pGlobalValMng.SubEmploymentUnit(usedUnitIndex);
                        }

                        // AddChara marks that a character was added this frame; LateUpdate turns
                        // it back into Playing.
                        m_eState = State.AddChara;

                        // ZOC表示オフ
                        m_pMapMng.DispZoc(false);

                        // リプレイログを保存
                        if (m_bReplayMode == false)
                        {
                            // Positions are logged truncated to int. Replays rebuild them from
                            // these values, so both paths must use the same rounding.
                            int iPosX = (int)vPos.x;
                            int iPosY = (int)vPos.y;
                            m_pBtlLogMng.AddFrame(m_iNowFrame, iPosX, iPosY, pIcon.GetIndex(), false);
                            m_pGlobalValMng.DebugOutput("CreateCharacter [" + m_iNowFrame.ToString("d5") + "] " + iPosX.ToString() + "/" + iPosY.ToString() + "/" + pIcon.GetIndex().ToString());
                        }
                        // 召喚音
                        SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);

                        // チュートリアル用：決戦用
                        if (m_pTutorialMng.GetNowParam() == TutorialParam.HERO_MODEL)
                        {
                            m_pTutorialMng.YajirushiOff();
                            m_pTutorialMng.NextStep();
                            m_pPressStartMng.Disp(false);
                        }

                        //
                        bRet = true;
					}
                    else 
                    {
                        // ZOCあり
                        if (m_bReplayMode == false)
                        {
                            m_pMapMng.DispZoc(true);
                            m_iZocDispCount = 60;
                        }
                    }
				}
				else
				{
					// An icon with no capacity left only plays the cancel sound.
					SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
				}
			}
		}
		// 魔法の場合
		else 
		{
			// Icons that are gray or have no character type fall through to the magic path.
			_FallMagic( vPos, pIcon );
		}

        return bRet;
    }

    //############################################################
    // 魔法落下処理
    //############################################################
    void _FallMagic(Vector3 vPos, CharaBtnIconBase pIcon )
    {
        // Magic needs a matching employed magic, a non-gray icon and capacity above 0. Otherwise
        // nothing happens.
        MagicInfo pInfo = m_pMagicMng.GetEmployMagic( pIcon.GetMagicType() );
        if( pInfo != null
             && ! pIcon.IsGray()
             && pInfo.GetCapacityNum() > 0 )
        {
            FacilityBlockPos posBlock;
			bool bFlyType = false;
			bool bGroundType = false;


            // ギミックではないかどうか
            if (GlobalVariable.Instance.GetBattleNpcMapData() != null && GlobalVariable.Instance.GetBattleNpcMapData().GetGimmickData() != null)
            {
                bool bFindBlock = true;
                int iBlockPointX, iBlockPointY;
                if (!MapManager.Instance.GetWorldPos2BlockPoint(vPos, false, new Vector3(0, 0, 0),
                                                    out iBlockPointX, out iBlockPointY))
                {
                    bFindBlock = false;
                }
                // ギミックなら配置不可能
                if (bFindBlock && iBlockPointY >= 10)
                {
                    bFindBlock = false;
                }
                if (!bFindBlock)
                {
                    SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
                    return;
                }
            }

			// Magic uses the drop check with the magic flag true and both type flags false.
			if( m_pMapMng.GetCharacterFallPos( vPos, out posBlock, true, bFlyType, bGroundType ) )
			{   
				// z = 1 is the depth used for magic objects.
				vPos.z = 1;

                // 生成
                MagicBaseClass pMagic = m_pMagicMng.CreateMagic(pInfo.GetMagicType(), vPos);
                pMagic.InitAttack( null );

				// 残りメタル
                pInfo.SubCapacityNum(1);

                // 
                m_pGlobalValMng.GetMagicData( pInfo.GetMagicType() ).SubCapacityNum(1);

				// アイコン
                m_pBattleMenuUI.UpdateCharaNum(pIcon.GetIndex());

				// ZOCエフェクト/スプライト描画
                m_pMapMng.DispZoc(false);

                // リプレイログを保存
                if (m_bReplayMode == false)
                {
                    int iPosX = (int)vPos.x;
                    int iPosY = (int)vPos.y;
                    // Magic drops are logged like units, with the icon index and truncated
                    // position.
                    m_pBtlLogMng.AddFrame(m_iNowFrame, iPosX, iPosY, pIcon.GetIndex(), false);
                }

                //
                m_bMagic = true;
			}
        }
    }

    //############################################################
    // 回復アイテム落下処理
    //############################################################
    void _FallRecovery()
    {
        // Recovery items only exist in recovery battles.
        if (m_pGlobalValMng.GetBattlePlayType() != BattlePlayType.Recovery)
        {
            return;
        }
        // GUI touches and camera gestures are ignored, as in unit placement.
        if (m_pInputMng.IsTouchGUI())
        {
            return;
        }
        if (m_eCameraState != BattleMngCameraState.None && !m_pMapMng.IsBreakEvent())
        {
            return;
        }

        //
        if (m_pInputMng.GetState() == InputManager.State.Ended)
        {
            // A recovery icon with a character type drops a character. An icon without one casts
            // the item's magic.
            RecoveryItemInfo result;
            CharaBtnIconBase pIcon = m_pBattleRecoveryItemUI.GetTouchIcon();
            if (pIcon == null)
            {
                return;
            }

            //
            Vector3 markPos = m_pMapMng.GetMousePosToWorldPos(m_pInputMng.GetTouchPos());
            markPos.x = Mathf.Round(markPos.x);
            markPos.y = Mathf.Round(markPos.y);
            if (pIcon.GetCharacterType() != CharacterType.None)
            {
                // Character items are looked up by icon index and need capacity above 0.
                result = m_pRecoveryItemMng.GetRecoveryItem(pIcon.GetIndex());
                if (result != null && result.GetCapacityNum() > 0)
                {
                    // キャラクターを作成
                    CharacterType eType;
                    FacilityBlockPos posBlock;
                    bool bFlyType = false;

                    eType = pIcon.GetCharacterType();
                    bFlyType = m_pCharaMng.IsFlyType(eType);

                    // Recovery characters use the normal drop check without the limited-area flag.
                    if (m_pMapMng.GetCharacterFallPos(markPos, out posBlock,
                                                                false, bFlyType, false))
                    {
                        // キャラクター名決定
                        string strName = "Chara" + m_iCharaNum;

                        // キャラクター生成
                        GameObject charaObj;
                        charaObj = m_pCharaMng.Create(eType, strName);
                        CharaBaseClass pChara = charaObj.GetComponent<CharaBaseClass>();

                        // キャラクターの基本処理開始
                        pChara.Initialize(eType);

                        // キャラの色を施設のレベルにあわせる
                        pChara.ChangeModelColor(pIcon.GetLevel());

                        // バトルパラメータ初期化
                        pChara.InitBattleMode();

                        //
                        pChara.InitFallState(markPos, posBlock);

                        // アビリティスキルを発生させる
                        pChara.SetAbilitySkill();
                        // Recovery characters fight on the other side: group mask 2 and enemy
                        // mode.
                        pChara.SetGroupMask(2);
                        pChara.SetCharacterMode(CharacterMode.Enemy);

                        // 出現時間無視
                        pChara.CheckActiveTime();

                        m_pCharaList.Add(pChara);
                        m_iCharaNum++;

                        // 配置されたので、配置兵士数を減らす
                        result.UseItem();

                        //
                        m_pBattleRecoveryItemUI.UpdateCharaNum(pIcon.GetIndex());
                        result.SetUseNum(result.GetUseNum() + 1);

                        // ヒーローなら光エフェクト
                        if (m_pCharaMng.IsHeroType(eType))
                        {
                            pIcon.SetHeroIndex(m_pCharaMng.GetCharaCount(CharacterType.All) - 1);
                            // Heroes get the aura effect at the drop position.
                            m_pEffMng.CreateEffect(EffectType.HeroAura, markPos, true, false, string.Empty);
                            SoundManager.Instance.PlaySE(SE_LIST.EFFECT_HERO_CALL, false);
                        }

                        // ZOC表示オフ
                        m_pMapMng.DispZoc(false);
                    }
                    else
                    {
                        // ZOCあり
                        m_pMapMng.DispZoc(true);
                        // A refused recovery drop shows ZOC for 60 frames, like a refused unit
                        // drop.
                        m_iZocDispCount = 60;
                    }
                }
            }
            // 魔法の場合
            else
            {
                // Magic items are looked up by magic type and cast at the item's level.
                result = m_pRecoveryItemMng.GetRecoveryItem(pIcon.GetMagicType());

                //
                if (result != null && result.GetCapacityNum() > 0)
                {
                    FacilityBlockPos posBlock;
                    bool bFlyType = false;

                    // ここに配置可能かどうか
                    if (m_pMapMng.GetCharacterFallPos(markPos, out posBlock, true, bFlyType, false))
                    {
                        markPos.z = 1;

                        // 生成
                        MagicBaseClass pMagic = m_pMagicMng.CreateMagic(result.GetMagicType(), markPos, result.GetLevel());
                        // Recovery magic is set to enemy mode, matching the recovery characters'
                        // side.
                        pMagic.SetCharacterMode(CharacterMode.Enemy);
                        pMagic.InitAttack(null);

                        // 残りメタル
                        result.UseItem();

                        // アイコン
                        m_pBattleRecoveryItemUI.UpdateCharaNum(pIcon.GetIndex());
                        result.SetUseNum(result.GetUseNum() + 1);

                        // ZOCエフェクト/スプライト描画
                        m_pMapMng.DispZoc(false);
                    }
                }
            }
        }
    }

    //############################################################
    // 残り兵士がいないか調べるメソッド
    //############################################################
    bool _IsRestUnitMagic()
    {
        //
        int iCount = m_pUnitMng.GetEmployUnitNum();
        // Returns true as soon as anything remains: unit capacity, magic capacity, a living placed
        // character, running magic, or running skills.
        for (int i = 0; i < iCount; ++i)
        {
            UnitInfo pInfo = m_pUnitMng.GetEmployUnit(i);
            if (0 < pInfo.GetCapacityNum())
            {
                return true;
            }
        }

        // マジック
        iCount = m_pMagicMng.GetEmployMagicNum();
        for (int i = 0; i < iCount; ++i)
        {
            MagicInfo pInfo = m_pMagicMng.GetEmployMagic(i);
            if (0 < pInfo.GetCapacityNum())
            {
                return true;
            }
        }

        //
        int iLiveCharaNum = 0;
        iCount = m_pCharaList.Count;
        for (int i = 0; i < iCount; ++i)
        {
            // 生きてるかどうか
            CharaBaseClass pChara = m_pCharaList[i];
            if (!pChara.IsDead())
            {
                iLiveCharaNum++;
            }
        }

        //
        if (0 < iLiveCharaNum)
        {
            return true;
        }

        // 召喚中
        if (0 < m_pMagicMng.GetMagicExecDataNum())
        {
            return true;
        }

        if (0 < SkillManager.Instance.GetExecSkillNum())
        {
            return true;
        }

        return false;
    }

    //############################################################
    // カメラ更新
    //############################################################
    private bool _UpdateCameraControl( bool bMove = false )
    {
        // Handles drag-to-pan and pinch-to-zoom, keeps the zoom within bounds, and when the camera
        // moved or bMove is true, clamps the position and moves the parallax layers.
        float fPower;
        Vector3 vAmount;
		vAmount = new Vector3();
		
        Vector3 vCameraPos;

        // vAmount is zero here, so vCameraPos starts as the current camera position. A call with
        // bMove true and no touch just re-clamps where the camera is.
        vCameraPos = Camera.main.transform.position + vAmount;


        if (m_pInputMng.IsTouch())
        {
            if (m_pInputMng.GetState() == InputManager.State.Begin)
            {                
                // On touch begin, the screen point and the world point under it are saved as the
                // drag's anchor.
                m_vOldTouchPos = m_pInputMng.GetTouchPos();
                // The depth is set to the camera's distance, so ScreenToWorldPoint lands on the z
                // = 0 plane; the camera sits at z = -10.
                m_vOldTouchPos.z = -m_vCameraPos.z;
                m_vTempCameraPos = Camera.main.ScreenToWorldPoint(m_vOldTouchPos);
            }
            else if (m_pInputMng.GetState() == InputManager.State.Moved)
            {
                // A drag becomes a camera move only from the None state. A pinch in progress is
                // not turned into a pan.
                if (m_eCameraState == BattleMngCameraState.None)
                {
                    Vector3 touchPos = m_pInputMng.GetTouchPos();
                    touchPos.z = -m_vCameraPos.z;
                    Vector3 pos2 = Camera.main.ScreenToWorldPoint(touchPos);
                    fPower = 0.2f * Screen.height;

                    // A drag only becomes a camera move after the touch moves beyond a tolerance
                    // of 10 from its start, and not over GUI.
                    if (!m_pGlobalValMng.CheckVector3(m_vOldTouchPos, touchPos, 10)
                        && !m_pInputMng.IsTouchGUI() ) 
                    {
                        m_eCameraState = BattleMngCameraState.CameraMove;
                    }
                }

                if (m_eCameraState == BattleMngCameraState.CameraMove)
                {
                    Vector3 touchPos = m_pInputMng.GetTouchPos();
                    touchPos.z = -m_vCameraPos.z;
                    Vector3 pos = Camera.main.ScreenToWorldPoint(touchPos);
                    // The pan follows the drag at 0.75 of the offset from the world point under
                    // the first touch.
                    vAmount = (m_vTempCameraPos - pos) * 0.75f;
                    vAmount.z = 0;
                    // The move is added to the current position, not to the saved start, so the
                    // pan accumulates frame by frame.
                    vCameraPos = Camera.main.transform.position;
                    vCameraPos += vAmount;
                    // z is kept at -10, so the camera's depth never changes.
                    vCameraPos.z = -10.0f;

                    // カメラ更新
                    Camera.main.transform.position = vCameraPos;
                    bMove = true;
                }
            }
            else if (m_pInputMng.GetState() == InputManager.State.Ended)
            {
                // At the end of a gesture, the final position and size become the new base for the
                // next pinch.
                if (m_eCameraState == BattleMngCameraState.CameraMove || m_eCameraState == BattleMngCameraState.CameraPinch)
                {
                    // カメラ更新
                    m_vCameraPos = Camera.main.transform.position;

                    // カメラ更新
                    m_fOrthoSize = Camera.main.orthographicSize;
                }

                // 無し
                m_eCameraState = BattleMngCameraState.None;
            }
            else if (m_pInputMng.GetState() == InputManager.State.Pinch)
            {
                m_eCameraState = BattleMngCameraState.CameraPinch;

                // The pinch scales the size saved at the end of the last gesture, not the current
                // size. This keeps the zoom from compounding each frame.
                fPower = m_fOrthoSize * m_pInputMng.GetPinchValue();
                Camera.main.orthographicSize = fPower;
                bMove = true;
            }
        }

        // ゆっくり空にいく
        if (Camera.main.orthographicSize < 15.0f)
        {
            Camera.main.orthographicSize += 0.25f;
            if (Camera.main.orthographicSize < 12.0f)
            {
                Camera.main.orthographicSize = 12.0f;
            }
        }
        // ズームしすぎたら戻す
        if (Camera.main.orthographicSize >= 50.0f)
        {
            Camera.main.orthographicSize -= 0.5f;
            if (Camera.main.orthographicSize > 57.0f)
            {
                Camera.main.orthographicSize = 57.0f;
            }
        }

        // 無駄にカメラを動かすのも処理のムダ
        if (bMove)
        {
            float fLimitExX = 1.0f;
            float fLimitExY = 1.0f;
            float fLimitFactor = 1.0f;

            // 中央
            float fLimit = 52.0f;
            float fLimitH = 110.0f;

            // 画面半分のは仕方がないので加算する
            if (Screen.width == 2048 && Screen.height == 1536 ||
                Screen.width == 1024 && Screen.height == 768 )
            {
                fLimitFactor = 1.3f;
            }
            else
            {
                fLimitFactor = 1.0f;
            }

            // For example, with size 20 and factor 1, fLimitExX = 1 + (1 - 20/30) = 1.33, giving
            // fLimit 69.3. fLimitExY = 15/20 = 0.75, giving fLimitH = 110 + 14.25 = 124.25.
            if (Camera.main.orthographicSize < 30.0f)
            {
                // 小さくなると　見えている幅が狭くなるので
                // 小さいほど、広く動けるようにしたい
                float fMaxOrtho = 30.0f;
                float fMinOrtho = 15.0f;
                fLimitExX = 1 + ((fLimitFactor - (float)Camera.main.orthographicSize / fMaxOrtho));
                fLimitExY = fMinOrtho / (float)Camera.main.orthographicSize;
                fLimit *= fLimitExX;
                fLimitH += 19.0f * fLimitExY;
            }
            else if (Camera.main.orthographicSize > 30.0f)
            {
                // 大きくなると 見えている高さが狭くなるので
                // 大きいほど、高く動けるようにしたい
                float fMaxOrtho = 30.0f;
                float fMinOrtho = 20.0f;
                fLimitExX = 1 + ((fLimitFactor - (float)Camera.main.orthographicSize / fMaxOrtho));
                fLimitExY = (Camera.main.orthographicSize - fMaxOrtho) / fMinOrtho;
                fLimit *= fLimitExX;
                fLimitH -= 16.0f * fLimitExY;
            }

            // 移動制限
            if (vCameraPos.x < -fLimit) { vCameraPos.x = -fLimit; }
            if (vCameraPos.x > fLimit) { vCameraPos.x = fLimit; }
            if (vCameraPos.y < 0.0f) { vCameraPos.y = 0.0f; }
            if (vCameraPos.y > fLimitH) { vCameraPos.y = fLimitH; }
            vCameraPos.z = -10.0f;

            // カメラ更新
            Camera.main.transform.position = vCameraPos;

            //
            m_pMapMng.UpdateCameraPos(vCameraPos);

            //
            m_pMountainObj.transform.localPosition = new Vector3(Camera.main.transform.position.x * 0.2f, 0, 30);
            m_pSkyObj.transform.localPosition = new Vector3(Camera.main.transform.position.x * 0.3f, 0, 40);
        }

        // Always returns false; callers rely only on the side effects.
        return false;
    }

    /// <summary>
    /// ボタンが押されたら
    /// </summary>
    /// <param name="obj"></param>
    void InuOnButtonClick(GameObject obj)
    {
        // The end and replay-end buttons open a confirm dialog only during Playing or AddChara and
        // outside tutorials. Replay, recovery, rematch and normal battles each use their own text.
        if (obj == m_pBattleEndBtn || obj == m_pReplayEndBtn)
        {
            MessageManager msg = MessageManager.Instance;
            //
            if (m_pTutorialMng.IsProcess())
            {
                return;
            }

            if (m_eState != State.Playing &&
                m_eState != State.AddChara)
            {
                return;
            }

            // メッセージ
            if (m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Replay)
            {
                m_pGlobalValMng.ShowDialog(BtnType.SelectBtn, msg.GetText(Msg.DLG_REPLAY_EXIT_TITLE), msg.GetText(Msg.DLG_REPLAY_EXIT_MSG),
                    false, string.Empty);
            }
            else if (m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Recovery)
            {
                m_pGlobalValMng.ShowDialog(BtnType.SelectBtn, msg.GetText(Msg.DLG_REPLAY_EXIT_TITLE), msg.GetText(Msg.DLG_RECOVERY_EXIT_GAME_MSG),
                    false, string.Empty);
            }
            // 再戦
            else if (m_pGlobalValMng.IsRematchFlag() == true)
            {
                m_pGlobalValMng.ShowDialog(BtnType.SelectBtn, msg.GetText(Msg.DLG_BATTLE_EXIT_GAME_TITLE), msg.GetText(Msg.DLG_BATTLE_EXIT_GAME_MSG),
                    false, msg.GetText(Msg.DLG_REMATCH_BATTLE_EXIT_MEG));
            }
            else
            {
                m_pGlobalValMng.ShowDialog(BtnType.SelectBtn, msg.GetText(Msg.DLG_BATTLE_EXIT_GAME_TITLE), msg.GetText(Msg.DLG_BATTLE_EXIT_GAME_MSG),
                    false, string.Empty);
            }
            // _UpdateExitGame reads the answer once the dialog closes.
            m_bExitDialog = true;

            // SE
            SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
        }
        else if (obj == m_pBattleCanselBtn)
        {
            // A cancel is ignored while another cancel is pending or during a tutorial. It always
            // clears m_bMatchingFlag, so the reply ends in an exit, not a new search.
            MessageManager msg = MessageManager.Instance;
            //
            if (m_pTutorialMng.IsProcess())
            {
                return;
            }

            //
            if (m_bBattleCancel)
            {
                return;
            }
            
            //
            m_bBattleCancel = true;

            //
            m_bMatchingFlag = false;

            // 再戦があったら問答無用で再戦にする
            if (m_pGlobalValMng.IsRematchFlag() == true)
            {
                // A rematch asks for confirmation first. The cancel message is sent from
                // _UpdateExitGame when the player presses OK.
                m_bExitDialog = true;
                m_pGlobalValMng.ShowDialog(BtnType.SelectBtn, msg.GetText(Msg.DLG_BATTLE_CANSEL_TITLE), msg.GetText(Msg.DLG_BATTLE_CANSEL_MSG),
                    false, msg.GetText(Msg.DLG_REMATCH_BATTLE_EXIT_MEG));
            }
            else
            {
                // Outside a rematch the cancel is sent at once.
                _SendMatchingCanselMessage();
            }

            // キャンセルしたので雇用したレンタルユニットは元に戻すよー
            GlobalVariable.Instance.EraseRentalEmployUnit();
            SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
        }
        else if ( obj == m_pBattleNextMatchingBtn )
        {
            // チュートリアル時は無効
            if (m_pTutorialMng.IsProcess())
            {
                return;
            }

            SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);

            //
            if (!m_pGlobalValMng.IsSufficientAssetCost(AssetCostKind.Gold, m_pGlobalValMng.GetMatchingCost()))
            {
                m_pGlobalValMng.ShowDialog(BtnType.OkBtn, MessageManager.Instance.GetText(Msg.DLG_MALTIPLAY_TITLE),
                    MessageManager.Instance.GetText(Msg.DLG_MATCHING_ERROR_MSG), false, string.Empty);
                m_eState = State.MatchingError;
                return;
            }

            //
            m_bMatchingFlag = true;

            //
            _SendMatchingCanselMessage();
        }
        // リプレイデータ再生速度変更
        else if ( obj == m_pReplaySpeedBtn )
        {
            // The speed button only changes the replay playback speed.
            _ChangePlaySpeed();
        }
    }

    //############################################################
    // リプレイデータ再生速度変更
    //############################################################
    void _ChangePlaySpeed()
    {
        // Cycles the replay speed through index 0, 1 and 2 for 1x, 2x and 4x, updating the label
        // and character animation speed. LateUpdate reads the same index to set its tick count.
        float fSpeed = 1.0f;
        Msg eMsg = Msg.IFO_REPLAY_SPEED_1X;

        //
        ++m_iPlaySpeedIndex;

        // Speed index cycles 0, 1, 2 for 1x, 2x and 4x.
        if( m_iPlaySpeedIndex >= 3 )
        {
            m_iPlaySpeedIndex = 0;
        }

        if( m_iPlaySpeedIndex == (int)GlobalVariable.BattlePlaySpeed.x2 )
        {
            eMsg = Msg.IFO_REPLAY_SPEED_2X;
            fSpeed = 2.0f;
        }
        else if( m_iPlaySpeedIndex == (int)GlobalVariable.BattlePlaySpeed.x4 )
        {
            eMsg = Msg.IFO_REPLAY_SPEED_4X;
            fSpeed = 4.0f;
        }

        m_pReplaySpeedLabel.text = MessageManager.Instance.GetText( eMsg );
        m_pCharaMng.SetAnimationSpeed( fSpeed );
    }

    //############################################################
    // リセット
    //############################################################
    void _StartBattleMessage()
    {
        // The battle length comes from GlobalVariable. Replay and recovery battles use the log's
        // end time instead.
        m_iBattleTimer = m_pGlobalValMng.GetBattleTime();

        // リレイだったら・リカバリだったら
        if ((m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Replay) || 
            (m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Recovery))
        {
            // Replay and recovery battles run to the end time recorded in the log, not to the
            // normal battle time.
            m_iBattleTimer = m_pBtlLogMng.GetEndTime();
        }

        //
        if (m_pTutorialMng.IsProcess() == true)
        {
            if (m_pTutorialMng.GetTutorialType() == Tutorial.Single1 ||
                m_pTutorialMng.GetTutorialType() == Tutorial.Single2)
            {
                // 29970 frames is 999 s, so the scripted Single tutorials are not cut off by time.
                m_iBattleTimer = 29970;
            }
        }
        // Every facility on the map is told the battle has started.
        for (int i = 0; i < m_pMapMng.GetFacilityDataCount(); ++i)
        {
            m_pMapMng.GetFacilityData(i).InuOnBattleStartMessage();
        }
        // Cancel and next-match are no longer possible once the battle runs.
        m_pBattleCanselBtn.SetActive(false);
        m_pBattleNextMatchingBtn.SetActive(false);

        // The give-up button stays hidden in Replay and in the listed tutorial indices.
        if (m_pGlobalValMng.GetBattlePlayType() != BattlePlayType.Replay &&
            m_pGlobalValMng.GetPlayerInfo().GetTutorialIndex() != 2 &&
            m_pGlobalValMng.GetPlayerInfo().GetTutorialIndex() != 4 &&
            m_pGlobalValMng.GetPlayerInfo().GetTutorialIndex(TutorialIndex.Start) != 14 &&
            m_pGlobalValMng.GetPlayerInfo().GetTutorialIndex(TutorialIndex.Start) != 15)
        {
            m_pBattleEndBtn.SetActive(true);
        }

        //
        _SendBattleStart();
    }

    //############################################################
    // 施設をタッチしたか
    //############################################################
    private bool _IsTouchFacility()
    {
        // Returns true only for a released, non-GUI, non-drag touch whose ray hits a facility that
        // is neither a block nor a trap.
        if (!m_pInputMng.IsTouchGUI() && 
            m_pInputMng.GetState() == InputManager.State.Ended &&
            m_eCameraState == BattleMngCameraState.None)
        {
            Vector3 vPos = m_pInputMng.GetTouchPos();
            // ScreenPointToRay uses only the x and y of this point.
            vPos.z = -10;

            Ray ray = Camera.main.ScreenPointToRay(vPos);
            RaycastHit hit;
            // The ray is limited to a length of 100. Blocks and traps do not count as facility
            // touches.
            if (Physics.Raycast(ray, out hit, 100.0f))
            {
                // The hit object is stored even when the method returns false. TouchWait only
                // reads it after a true result.
                m_pTouchFacilityObj = hit.collider.gameObject;
                FacilityBaseClass pFacilityClass = m_pTouchFacilityObj.GetComponent<FacilityBaseClass>();

                //
                if (pFacilityClass == null)
                {
                    return false;
                }

                //
                if (pFacilityClass.IsBlockObject())
                {
                    return false;
                }

                // 落とし穴があるか
                if (pFacilityClass.IsTrapObject())
                {
                    return false;
                }

                return true;
            }
        }

        return false;
    }


    //############################################################
    // バトル終了までの時間を返す
    //############################################################
    public int GetBattleTimer()
    {
      // Frames left in the battle, or in the short delay before the result.
      return m_iBattleTimer;
    }

    //############################################################
    // バトルフレーム取得
    //############################################################
    public int GetBattleFrame()
    {
        // The current tick number, counted from the start of the battle. It is the key used to
        // write and read the battle log.
        return m_iNowFrame;
    }

    //############################################################
    // 対戦相手のプラットフォームタイプ
    //############################################################
    public PlatformType GetEnemyPlatformType()
    {
        // Depends on a completed matching download. platformtype defaults to "0" when the server
        // omits it.
        return m_pGlobalValMng.GetPlatformType( m_pResultEnemyDownload.platformtype );
    }

    //############################################################
    // アチーブメント設定
    //############################################################
    private void _SetAchievementProgress()
    {
        // Updates achievement progress from the result and queues it for upload. Extra-stage
        // battles skip this.
        BattleResultDataClass pResultData = m_pBattleResultUI.GetBattleResultData();

        // エクストラモードならスキップ
        if (m_pGlobalValMng.IsSpStageSelect())
        {
            return;
        }
        
        // 全モードで共通
        m_pGlobalValMng.GetPlayerInfo().AddAchievementProgress(36, pResultData.GetResource());
        m_pGlobalValMng.GetPlayerInfo().AddAchievementProgress(37, pResultData.GetResource());
        m_pGlobalValMng.GetPlayerInfo().AddAchievementProgress(38, pResultData.GetResource());

        switch(m_pGlobalValMng.GetBattlePlayType())
        {
            case BattlePlayType.Singleplay:
                if (m_eResultType != ResultMode.Lose)
                {
                    // Single-play progress stores the highest cleared stage number (index plus
                    // one); it never goes down.
                    int iSet = m_pGlobalValMng.GetBattleNpcIndex() + 1;
                    // Achievements 45 to 47 only increase: each is raised to the stage number if
                    // it is lower.
                    for (int i = 45; i <= 47; ++i)
                    {
                        int iCurr = m_pGlobalValMng.GetPlayerInfo().GetAchievementProgress(i);
                        if (iCurr < iSet)
                        {
                            m_pGlobalValMng.GetPlayerInfo().SetAchievementProgress(i, iSet);
                        }
                    }
                }
                break;
            case BattlePlayType.Recovery:
                // Recovery achievements require a recovery ratio of at least 75.
                if (m_pBattleResultUI.GetBattleResultData().GetRecoveryRatio() >= 75.0f)
                {
                    m_pGlobalValMng.AddAchievBackupProgress(60, 1);
                    m_pGlobalValMng.AddAchievBackupProgress(61, 1);
                    m_pGlobalValMng.AddAchievBackupProgress(62, 1);
                }
                break;
            case BattlePlayType.Multiplaye:
                // Multiplayer adds gold to 30 to 32 and mana to 33 to 35. It counts a base break
                // on 51 to 53, any non-losing result on 54 to 56, and Prefect on 57 to 59.
                m_pGlobalValMng.GetPlayerInfo().AddAchievementProgress(30, pResultData.GetGold());
                m_pGlobalValMng.GetPlayerInfo().AddAchievementProgress(31, pResultData.GetGold());
                m_pGlobalValMng.GetPlayerInfo().AddAchievementProgress(32, pResultData.GetGold());
                m_pGlobalValMng.GetPlayerInfo().AddAchievementProgress(33, pResultData.GetMana());
                m_pGlobalValMng.GetPlayerInfo().AddAchievementProgress(34, pResultData.GetMana());
                m_pGlobalValMng.GetPlayerInfo().AddAchievementProgress(35, pResultData.GetMana());

                if (MapManager.Instance.GetFacilityItem(FacilityTypeForCheck.Fortress, 0).IsDead())
                {
                    m_pGlobalValMng.GetPlayerInfo().AddAchievementProgress(51, 1);
                    m_pGlobalValMng.GetPlayerInfo().AddAchievementProgress(52, 1);
                    m_pGlobalValMng.GetPlayerInfo().AddAchievementProgress(53, 1);
                }
                if (m_eResultType != ResultMode.Lose)
                {
                    m_pGlobalValMng.GetPlayerInfo().AddAchievementProgress(54, 1);
                    m_pGlobalValMng.GetPlayerInfo().AddAchievementProgress(55, 1);
                    m_pGlobalValMng.GetPlayerInfo().AddAchievementProgress(56, 1);

                    if (m_eResultType == ResultMode.Prefect)
                    {
                        m_pGlobalValMng.GetPlayerInfo().AddAchievementProgress(57, 1);
                        m_pGlobalValMng.GetPlayerInfo().AddAchievementProgress(58, 1);
                        m_pGlobalValMng.GetPlayerInfo().AddAchievementProgress(59, 1);
                    }
                }
                break;
        };
        
        // The sync call receives true only for recovery battles, and everything queued is sent at
        // once.
        m_pAutoUploadProc.AddSyncAchievementData(m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Recovery ? true : false);
        m_pAutoUploadProc.SendAllData();
    }

    //############################################################
    // フェードイン開始
    //############################################################
    private void _StartTransitionIn()
    {
        // Release before Initialize, so each transition starts from a fresh fader.
        m_pFadeMng.Release();
        m_pFadeMng.Initialize();
        m_pFadeMng.StartTransitionIn();
    }

    //############################################################
    // ポーズ状態での復帰
    //############################################################
    void OnApplicationPause(bool isPause)
    {
        // Every pause and resume flushes pending uploads, whatever the state.
        int iLoop;
        m_pGlobalValMng.ResetTime();
        m_pAutoUploadProc.SendAllData();

        // Catch-up only applies while placing or fighting. Other states are driven by fades or
        // network waits that do not depend on elapsed time.
        if (m_eState != State.TouchWait &&
            m_eState != State.AddChara &&
            m_eState != State.Playing)
        {
            return;
        }

        // Pausing only records the time. The catch-up happens when the app resumes.
        if (isPause)
        {
            // 中断を始めた日時を取得
            m_tWaitStartTime = m_pGlobalValMng.GetNowTime();
        }
        else
        {
            // Tutorials are not fast-forwarded, so scripted steps cannot be skipped by
            // backgrounding the app.
            if (m_pTutorialMng.IsProcess())
            {
                return;
            }

            // 
            DateTime tNowTime = m_pGlobalValMng.GetNowTime();

            //
            TimeSpan tTimeSpan = tNowTime.Subtract( m_tWaitStartTime );

            //
            int iEventCount = 0;

            //
            DebugLog.Log( "WaitTime -> " + tTimeSpan.TotalSeconds );
            // Elapsed time is turned into ticks at 30 per second. For example, 4.5 s away gives
            // 135 ticks.
            iEventCount = (int)( tTimeSpan.TotalSeconds * 30 );

            // キャラほっぽりだし
            if (m_eState == State.TouchWait)
            {
                m_iBattleStartTimer -= iEventCount;
                iEventCount = 0;

                //
                if (m_iBattleStartTimer <= 0)
                {
                    _StartBattleMessage();
                    m_pBattleInfoMenuUI.UpdateTimerColor(new Color(1, 1, 1));
                    SoundManager.Instance.StopBGM();
                    SoundManager.Instance.PlayBGM(BGM_LIST.BATTLE_02, true, false);
                    m_iNowFrame = 0;
                    m_eState = State.Playing;

                    // 前フレームのプレートを削除
                    if (m_pTouchFacilityObj != null)
                    {
                        FacilityBaseClass pFacilityClass = m_pTouchFacilityObj.GetComponent<FacilityBaseClass>();
                        pFacilityClass.ClearPlate();
                    }               

                    //
                    iEventCount = Mathf.Abs( m_iBattleStartTimer );
                }
            }

            //
            if( iEventCount > 0 )
            {
                // The missed ticks run one after another within this call.
                for (iLoop = 0; iLoop < iEventCount; iLoop++)
                {
                    _UpdateBattle();
                }
            }

            // 倍速を考慮
            float fSpeed = 1.0f;
            if (m_iPlaySpeedIndex == (int)GlobalVariable.BattlePlaySpeed.x2)
            {
                fSpeed = 2.0f;
            }
            else if (m_iPlaySpeedIndex == (int)GlobalVariable.BattlePlaySpeed.x4)
            {
                fSpeed = 4.0f;
            }

            //
            m_pCharaMng.SetAnimationSpeed(fSpeed);
        }
        m_pGlobalValMng.ResetTime();
    }

    //############################################################
    // チュートリアル矢印設定
    //############################################################
    public void InitTutorialArrow( TutorialParam eTutorialParam )
    {
        // The arrow is detached and reset before each step places it again.
        m_pTutorialArrow.transform.parent = null;
        m_pTutorialArrow.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
        m_pTutorialArrow.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

        //
        if (eTutorialParam == TutorialParam.ARCHERTOWER_MODEL)
        {
            // At the archer-tower step, the arrow is placed 10 units above the arrow tower, if
            // there is one.
            FacilityBaseClass pFacility = m_pMapMng.GetFacilityData(FacilityType.ArrowTower);
            if (pFacility != null)
            {
                Vector3 vPos = pFacility.transform.position;
                vPos.y += 10.0f;
                m_pTutorialArrow.transform.position = vPos;
                m_pTutorialArrow.SetActive(true);
            }
        }
        // At the camp step, the arrow goes 10 units above the guard camp, and the tap icon half a
        // block below block (20, 2).
        if (eTutorialParam == TutorialParam.CAMP_MODEL)
        {
            FacilityBaseClass pFacility = m_pMapMng.GetFacilityData(FacilityType.GuardCamp);
            if (pFacility != null)
            {
                Vector3 vPos = pFacility.transform.position;
                vPos.y += 10.0f;
                m_pTutorialArrow.transform.position = vPos;
                m_pTutorialArrow.SetActive(true);

                vPos = m_pMapMng.GetBlockPoint2WorldPos(new FacilityBlockPos(20, 2));
                vPos.y -= m_pMapMng.GetBlockHeight() * 0.5f;
                m_pPressStartMng.transform.localPosition = vPos;
                m_pPressStartMng.SetText(string.Empty);
                m_pPressStartMng.Disp(true);
            }
        }
        else if (eTutorialParam == TutorialParam.EXIT_BTN)
        {
            //
            BattleInfomationMenuManager pUI = GameObject.Find("UI/Camera/Anchor").GetComponentInChildren<BattleInfomationMenuManager>();

            //
            GameObject pObj = pUI.transform.FindChild("Battle/CanselMatchingBtn").gameObject;
            // The button arrows are new instances destroyed in ReleaseTutorialArrow. The shared
            // arrow from Awake is only hidden.
            m_pTutorialExitBtnArrow = (GameObject)GameObject.Instantiate( m_pTutorialUI.GetArrowObject() );
            m_pTutorialExitBtnArrow.SetActive(true);
            m_pTutorialExitBtnArrow.transform.parent = pObj.transform;
            m_pTutorialExitBtnArrow.transform.localPosition = new Vector3(0, -40.0f, 0);
            m_pTutorialExitBtnArrow.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 180.0f);
            m_pTutorialExitBtnArrow.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            m_pTutorialExitBtnArrow.transform.FindChild("Sprite").GetComponent<UISprite>().depth = 25;

            //
            pObj = pUI.transform.FindChild("Battle/NextMatchingBtn").gameObject;
            m_pTutorialNextMatchingArrow = (GameObject)GameObject.Instantiate(m_pTutorialUI.GetArrowObject());
            m_pTutorialNextMatchingArrow.SetActive(true);
            m_pTutorialNextMatchingArrow.transform.parent = pObj.transform;
            m_pTutorialNextMatchingArrow.transform.localPosition = new Vector3(0, -40.0f, 0);
            m_pTutorialNextMatchingArrow.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 180.0f);
            m_pTutorialNextMatchingArrow.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            m_pTutorialNextMatchingArrow.transform.FindChild("Sprite").GetComponent<UISprite>().depth = 25;
        }
        else if (eTutorialParam == TutorialParam.TAP_START)
        {
            //
            if (m_pTutorialMng.GetTutorialType() == Tutorial.Single1)
            {
                int unitNum = m_pUnitMng.GetEmployUnit(CharacterType.PC_KNIGHT).GetCapacityNum();
                m_pPressStartMng.SetText(MessageManager.Instance.GetText((Msg.IFO_TUTORIAL_TAP_LABEL), unitNum.ToString()));
                m_pPressStartMng.Disp(true);
                _UpdateBattle();
            }
            else if (m_pTutorialMng.GetTutorialType() == Tutorial.Multi)
            {
                m_pPressStartMng.SetText(string.Empty);
                m_pPressStartMng.Disp(true);

                Vector3 vCameraPos = m_pMapMng.GetBlockPoint2WorldPos(14, 1);
                vCameraPos.y = m_pMapMng.GetBlockHeight() * 0.5f;
                vCameraPos.z = -10.0f;
                Camera.main.transform.position = vCameraPos;
                _UpdateCameraControl(true);
            }
        }
        else if (eTutorialParam == TutorialParam.TAP_START_2)
        {
            //
            if (m_pTutorialMng.GetTutorialType() == Tutorial.Multi)
            {
                Vector3 vPos = m_pMapMng.GetBlockPoint2WorldPos(29, 1);
                vPos.y -= 6.0f;
                m_pPressStartMng.transform.localPosition = vPos;
                m_pPressStartMng.SetText(string.Empty);                
                m_pPressStartMng.Disp(true);

                Vector3 vCameraPos = m_pMapMng.GetBlockPoint2WorldPos(29, 1);
                vCameraPos.y = m_pMapMng.GetBlockHeight() * 0.5f;
                vCameraPos.z = -10.0f;
                Camera.main.transform.position = vCameraPos;
                _UpdateCameraControl(true);
            }
        }
    }

    //############################################################
    // チュートリアル矢印解放
    //############################################################
    public void ReleaseTutorialArrow()
    {
        // The shared arrow is only hidden, and the two button arrows are destroyed and cleared so
        // a later step can create them again.
        if (m_pTutorialArrow != null)
        {
            m_pTutorialArrow.SetActive(false);
        }

        //
        if (m_pTutorialExitBtnArrow)
        {
            GameObject.Destroy(m_pTutorialExitBtnArrow);
        }
        m_pTutorialExitBtnArrow = null;

        //
        if (m_pTutorialNextMatchingArrow)
        {
            GameObject.Destroy(m_pTutorialNextMatchingArrow);
        }
        m_pTutorialNextMatchingArrow = null;
    }
}
