/*
 * Runs the map editor screen one frame at a time from Unity's Update callback. Each frame first
 * runs checks that apply whatever the state: the ZOC overlay countdown, timeout, upload-error and
 * game-time-limit handling, tutorial touch blocking, rebuilding of facilities queued in
 * m_pRemakeFacilityList, tutorial step progress and the special-event stamina refill. It then
 * dispatches on m_eState, where most cases poll a menu or dialog manager's IsClose, IsEnd, IsOk or
 * IsShop flag and set the next state only on the frame that flag is raised. The selected facility
 * lives in m_pNewObject and m_pNewObjectBaseClass, and nested menus record their way back in
 * m_ePrevState and m_pPrevObj. Leaving the scene goes through a fade state first: Fade then End
 * for battle, viewer, full edit or quit; ErrorFade for Title; TutorialSkipFade for a reload.
 * Frames that reach the end run camera control in map-using states and reset the idle timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class MapEditorProc : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Per-frame driver of the map editor screen. Global checks (ZOC timer, timeouts, server
    /// errors, remote facility rebuilds, tutorial progress, stamina) run before the state switch,
    /// and any of them may return early so the switch is skipped for that frame.
    /// </summary>
    private void Update()
    {
        // Frame countdown for the ZOC overlay: it is hidden on the frame the counter reaches zero,
        // and nothing happens while it is already zero or negative.
        if (m_iDispZocTime > 0)
        {
            m_iDispZocTime--;
            if (m_iDispZocTime <= 0)
            {
                // The outer check needs the counter to be positive before it is decremented, so
                // DispZoc(false) is called once per countdown. Example: a value of 3 becomes 2, 1
                // and then 0 over three frames, and the overlay is hidden on the third.
                m_pMapMng.DispZoc(false);
            }
        }

        // These checks are skipped once the screen is in Error or ErrorFade, so a second error
        // dialog cannot replace the one already on screen.
        if (m_eState != MapEditorState.Error &&
            m_eState != MapEditorState.ErrorFade)
        {
            // タイムアウトチェック
            if (m_pGlobalVal.CheckTimeOut())
            {
                // ダイアログが開いていない時だけ
                if (m_pGlobalVal.GetDialogBoxManager() == null)
                {
                    // Auto upload is stopped and its queue cleared before the error dialog is
                    // shown, so no partial data is sent after a timeout.
                    m_pAutoUploadProc.StopAutoUpdate();
                    // ClearData drops whatever was queued for upload, and SetErrorState puts the
                    // uploader itself into its error state as well, so the auto upload stays
                    // stopped while the error dialog is up.
                    m_pAutoUploadProc.ClearData();
                    m_pAutoUploadProc.SetErrorState();

                    // Entering Error makes the outer guard skip every check in this block on later
                    // frames. The Error case of the switch then waits for the dialog's OK before
                    // it fades back to Title.
                    m_eState = MapEditorState.Error;

                    m_pGlobalVal.ShowErrorDialog("0528", string.Empty);
                }
            }

            // A failed upload puts the screen into Error even if the timeout branch above already
            // did; stopping the upload twice is harmless here.
            if (m_pAutoUploadProc.IsError())
            {
                // Unlike the timeout branch, the state is set to Error whether or not a dialog is
                // already open; only the dialog itself depends on GetDialogBoxManager being null.
                m_eState = MapEditorState.Error;

                m_pAutoUploadProc.StopAutoUpdate();
                m_pAutoUploadProc.ClearData();

                // In the skip case there is no dialog: the screen fades to black and ErrorFade
                // loads the Title scene once the fade ends.
                if (m_pAutoUploadProc.IsErrorSkip())
                {
                    // Every black fade-out in this method uses the same length of 1.0f, whether it
                    // leads to Title, to quitting, or to the restart paths.
                    m_pFadeMng.StartBlackFadeOut(1.0f);
                    m_eState = MapEditorProc.MapEditorState.ErrorFade;
                    // Returning here skips the game time limit check, the tutorial touch block,
                    // the facility rebuild, the stamina refill and the whole switch, and also the
                    // camera update and the final ResetTime. ErrorFade is first handled on the
                    // next frame.
                    return;
                }
                else
                {
                    // The generic error dialog is shown only when no other dialog is open, so a
                    // dialog that is already up is not overwritten.
                    if (m_pGlobalVal.GetDialogBoxManager() == null)
                    {
                        m_pGlobalVal.ShowErrorDialog("0001", string.Empty);
                    }
                }
            }

            // When the game time limit is hit, open menus are closed first so the error dialog is
            // the only UI left.
            if (m_pGlobalVal.CheckGameTimeLimit())
            {
                // Menus are closed before the uploader is stopped, so whatever the open menu
                // queues while closing is then cleared by ClearData.
                _CloseMenuWindow();

                m_pAutoUploadProc.StopAutoUpdate();
                m_pAutoUploadProc.ClearData();

                // Unlike the timeout and upload-error paths, this dialog is shown without first
                // checking GetDialogBoxManager for an open dialog.
                m_pGlobalVal.ShowErrorDialog("0599", string.Empty);
                m_eState = MapEditorState.Error;
                // This return ends the frame as soon as the limit is hit, so no state case, camera
                // update or tutorial progress runs; from the next frame the outer guard skips
                // these checks because the state is Error.
                return;
            }

            // While the tutorial blocks touch, the rest of the frame is skipped. The idle timer is
            // still reset so the tutorial pause does not count toward the timeout. The skip dialog
            // is exempt so it can still be answered.
            if (IsTutorialSkipDlg() == false &&
                m_pTutorialMng.IsNotTouch())
            {
                m_pGlobalVal.ResetTime();
                // Because of this return, the facility rebuild, tutorial progress, stamina refill
                // and state switch all wait until the tutorial allows touch again. Only the ZOC
                // countdown and the checks above still run.
                return;
            }
        }

        // リモートで削除された施設チェック
        if (m_pRemakeFacilityList.Count > 0)
        {
            // bClosed is set inside the loop when the selected facility is among those rebuilt,
            // and it is read once after the loop to decide whether the menu window is closed.
            bool bClosed = false;
            // Walks backwards because entries are removed inside the loop. The list is cleared
            // afterwards anyway, so null entries left behind do no harm.
            for (int i = (m_pRemakeFacilityList.Count - 1); i >= 0; --i)
            {
                // The selection comparison runs before the null check, so a null entry also
                // matches when nothing is selected; that clears the selection fields, detaches the
                // markers and sets bClosed even though no facility is rebuilt.
                FacilityBaseClass pFcltData = m_pRemakeFacilityList[i];
                // The facility being edited is one that gets rebuilt, so editor references to it
                // are dropped and the arrow and X markers are detached before the old GameObject
                // is destroyed.
                if (m_pNewObjectBaseClass == pFcltData)
                {
                    m_pNewObject = null;
                    m_pNewObjectBaseClass = null;

                    m_pNewObjectArrow.transform.parent = null;
                    m_pNewObjectXmark.transform.parent = null;

                    // The saved JSON of the selected facility is dropped together with the
                    // selection; obstacle removal in DialogBox clears it the same way when it
                    // destroys the selected object.
                    m_strOldFacilityJsonString = null;

                    bClosed = true;
                }

                if (pFcltData == null)
                {
                    continue;
                }

                // Rebuild order: unregister the old object, create a fresh facility from it,
                // initialise it, copy the old data across, and only then destroy the old object,
                // because DataTransfer still reads from it.
                m_pMapMng.DeleteFacility(pFcltData.gameObject);

                // This overload takes the old GameObject and returns a FacilityBaseClass, unlike
                // the position-based overloads used when placing from the shop or from storage,
                // which return a GameObject.
                FacilityBaseClass pFcltNewData = m_pMapMng.CreateFacility(pFcltData.gameObject);

                // The rebuilt facility is put straight into edit mode and given the FACILITY group
                // mask; facilities placed from the menus use InitEditWaitingMode instead.
                pFcltNewData.InitFacility();

                pFcltNewData.InitEditMode();
                pFcltNewData.SetGroupMask((int)GROUP_MASK.FACILITY);

                pFcltNewData.DataTransfer(pFcltData);

                UnityEngine.Object.Destroy(pFcltData.gameObject);

                // Removing by value while walking down from the end leaves the lower indexes,
                // which are still to be visited, where they were.
                m_pRemakeFacilityList.Remove(pFcltData);
            }
            // Clear leaves the list empty, so this whole block runs again only when new facilities
            // are queued.
            m_pRemakeFacilityList.Clear();

            // The operation menu is closed only when it was attached to a rebuilt facility.
            if (bClosed)
            {
                _CloseMenuWindow();
            }

            // Badges are refreshed after every rebuild pass, whether or not the selected facility
            // was affected.
            UpdateBadgeValue();
        }

        // チュートリアル通知
        if (m_pTutorialMng.IsProcess())
        {
            // Only one tutorial branch runs per frame: Edit is checked first, then ReEmploy, then
            // PreMulti, as an else-if chain.
            if (m_pTutorialMng.IsTutorialProgress(Tutorial.Edit))
            {
                // ゴールドポンプ作成
                if (m_pTutorialMng.GetNowAction() == TutorialAction.WAIT)
                {
                    // Any of the three gold pump tutorial steps counts: once the pump is complete,
                    // whether it was built normally or finished with crystals, the tutorial jumps
                    // to the step after 148.
                    if (m_pTutorialMng.GetNowParam() == TutorialParam.GOLDPOMP_MODEL ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.GOLDPOMP_CRYSTAL_BTN ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.GOLDPOMP_DIALOG_YES_BTN)
                    {
                        FacilityBaseClass pFacility = m_pMapMng.GetFacilityData(FacilityType.GoldPomp);
                        // Falls back to the object being placed, which may not yet be registered
                        // with the map manager.
                        if (pFacility == null)
                        {
                            pFacility = m_pNewObjectBaseClass;
                        }

                        // IsCompleteData is polled every frame while one of the three gold pump
                        // params is active, so the jump happens on the first frame the pump
                        // reports completion.
                        if (pFacility != null &&
                            pFacility.IsCompleteData())
                        {
                            // SetStep(148) followed by NextStep puts the tutorial on the step
                            // after 148, whichever of the three params it was on; YajirushiOff is
                            // called once the step has changed.
                            m_pTutorialMng.SetStep(148);
                            m_pTutorialMng.NextStep();
                            m_pTutorialMng.YajirushiOff();
                        }
                    }
                }

                // マナポンプ作成
                if (m_pTutorialMng.GetNowAction() == TutorialAction.WAIT)
                {
                    // Same jump for the mana pump, to the step after 183.
                    if (m_pTutorialMng.GetNowParam() == TutorialParam.MANAPOMP_MODEL ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.MANAPOMP_CRYSTAL_BTN ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.MANAPOMP_DIALOG_YES_BTN)
                    {
                        // GetNowAction and GetNowParam are read again here, so if the gold pump
                        // block just advanced the tutorial this same frame, this check sees the
                        // new step's values, not the old ones.
                        FacilityBaseClass pFacility = m_pMapMng.GetFacilityData(FacilityType.ManaPomp);
                        if (pFacility == null)
                        {
                            pFacility = m_pNewObjectBaseClass;
                        }

                        if (pFacility != null &&
                            pFacility.IsCompleteData())
                        {
                            m_pTutorialMng.SetStep(183);
                            m_pTutorialMng.NextStep();
                            m_pTutorialMng.YajirushiOff();
                        }
                    }
                }

                // This step needs three things before it moves on: at least 25 map blocks, a
                // finished inn and a finished guard camp.
                if (m_pTutorialMng.GetNowParam() == TutorialParam.SAKABA_ETC_PLACE)
                {
                    // bOk0, bOk1 and bOk2 are the three conditions that must all hold before the
                    // step moves on; bTarget1 and bTarget2 are used only to decide whether the
                    // shop arrow is shown.
                    bool bOk0 = false;
                    bool bOk1 = false;
                    bool bOk2 = false;
                    bool bTarget1 = false;
                    bool bTarget2 = false;

                    // 拡張数調査
                    int nMapSize = m_pMapMng.GetBlockNum();
                    // Example: with 24 blocks bOk0 stays false even when the inn and guard camp
                    // are both finished, so the step waits until a 25th block is added.
                    if (nMapSize >= 25)
                    {
                        bOk0 = true;
                    }

                    // 宿屋作成チェック
                    if (m_pMapMng.GetFacilityDataNum(FacilityType.Inn, true) > 0)
                    {
                        // GetFacilityDataNum is called with true and must be above zero before the
                        // lookup; the facility found may still be null, in which case the object
                        // being placed is checked instead.
                        FacilityBaseClass pFacility = m_pMapMng.GetFacilityData(FacilityType.Inn);
                        if (pFacility == null)
                        {
                            pFacility = m_pNewObjectBaseClass;
                        }

                        // bTarget marks a facility that exists but is still being built. The shop
                        // arrow is shown only when neither facility is in progress.
                        if (pFacility != null)
                        {
                            bTarget1 = true;
                            // When the facility is complete, bTarget1 is switched back off, so a
                            // finished inn no longer counts as one still being built.
                            if (pFacility.IsCompleteData())
                            {
                                bTarget1 = false;
                                bOk1 = true;

                                // The arrow for a facility is removed once it is complete. Setting
                                // the slot to null keeps this from running again on later frames.
                                if (m_pSakabaTutorialArrow[0] != null)
                                {
                                    UnityEngine.Object.Destroy(m_pSakabaTutorialArrow[0]);
                                }
                                m_pSakabaTutorialArrow[0] = null;
                            }
                        }
                    }

                    // 門作成チェック
                    if (m_pMapMng.GetFacilityDataNum(FacilityType.GuardCamp, true) > 0)
                    {
                        // The guard camp uses the same lookup and fallback as the inn, with its
                        // own slot 1 in m_pSakabaTutorialArrow.
                        FacilityBaseClass pFacility = m_pMapMng.GetFacilityData(FacilityType.GuardCamp);
                        if (pFacility == null)
                        {
                            pFacility = m_pNewObjectBaseClass;
                        }

                        if (pFacility != null)
                        {
                            bTarget2 = true;
                            if (pFacility.IsCompleteData())
                            {
                                bTarget2 = false;
                                bOk2 = true;

                                if (m_pSakabaTutorialArrow[1] != null)
                                {
                                    UnityEngine.Object.Destroy(m_pSakabaTutorialArrow[1]);
                                }
                                m_pSakabaTutorialArrow[1] = null;
                            }
                        }
                    }

                    // 未作成の場合はアロー
                    if ((bTarget1 == false && bTarget2 == false) &&
                        m_pMapArrowTutorial != TutorialParam.SHOP_BTN)
                    {
                        // The m_pMapArrowTutorial check keeps this call from being repeated while
                        // the shop button arrow is the one recorded as shown.
                        InitTutorialArrow(TutorialParam.SHOP_BTN);
                    }

                    // 次へ進む
                    if (bOk0 &&
                        bOk1 &&
                        bOk2)
                    {
                        // Unlike the pump jumps, this step advances with NextStep alone, without
                        // SetStep, and the arrow is turned off before the step changes.
                        m_pTutorialMng.YajirushiOff();
                        m_pTutorialMng.NextStep();
                    }
                }

                // 酒場作成
                if (m_pTutorialMng.GetNowAction() == TutorialAction.WAIT)
                {
                    // This check runs in the same frame as the SAKABA_ETC_PLACE check above,
                    // reading the param again, so it uses whatever step that block may have moved
                    // to.
                    if (m_pTutorialMng.GetNowParam() == TutorialParam.SAKABA_MODEL ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.KOYOU_BTN)
                    {
                        // Hiring three knights finishes the tavern step and jumps to the step
                        // after 244.
                        if (m_pGlobalVal.GetEmploymentUnitCount(CharacterType.PC_KNIGHT, false) >= 3)
                        {
                            m_pTutorialMng.YajirushiOff();

                            // Example: with 3 or more knights hired the tutorial jumps to the step
                            // after 244; with 2 it keeps waiting on the tavern or hire button.
                            m_pTutorialMng.SetStep(244);
                            m_pTutorialMng.NextStep();
                        }
                    }
                }
            }
            else if (m_pTutorialMng.IsTutorialProgress(Tutorial.ReEmploy))
            {
                // 酒場作成
                if (m_pTutorialMng.GetNowAction() == TutorialAction.WAIT &&
                    (m_pTutorialMng.GetNowParam() == TutorialParam.SAKABA_MODEL ||
                     m_pTutorialMng.GetNowParam() == TutorialParam.KOYOU_BTN))
                {
                    // In the rehire tutorial, three archers hired jumps to the step after 20.
                    if (m_pGlobalVal.GetEmploymentUnitCount(CharacterType.PC_ARCHER, false) >= 3)
                    {
                        // The rehire tutorial counts archers, not knights, and hides the arrow
                        // before setting the step.
                        m_pTutorialMng.YajirushiOff();

                        m_pTutorialMng.SetStep(20);
                        m_pTutorialMng.NextStep();
                    }
                }
                else
                {
                    // ヒーローベース作成
                    if (m_pTutorialMng.GetStep() < 49)
                    {
                        // The hero base check applies only below step 49, so once the jump to 49
                        // has been made the block cannot fire again.
                        if (m_pTutorialMng.GetNowAction() == TutorialAction.WAIT)
                        {
                            if (m_pTutorialMng.GetNowParam() == TutorialParam.HEROBASE_MODEL ||
                            m_pTutorialMng.GetNowParam() == TutorialParam.HEROBASE_CRYSTAL_BTN ||
                            m_pTutorialMng.GetNowParam() == TutorialParam.HEROBASE_DIALOG_YES_BTN)
                            {
                                FacilityBaseClass pFacility = m_pMapMng.GetFacilityData(FacilityType.HeroBase);
                                if (pFacility == null)
                                {
                                    pFacility = m_pNewObjectBaseClass;
                                }

                                if (pFacility != null &&
                                    pFacility.IsCompleteData())
                                {
                                    // Unlike the Edit pump jumps, this path also calls
                                    // _CloseMenuWindow, so the menu that finished the hero base is
                                    // closed together with the step change.
                                    m_pTutorialMng.SetStep(49);
                                    m_pTutorialMng.NextStep();
                                    m_pTutorialMng.YajirushiOff();
                                    _CloseMenuWindow();
                                }
                            }
                        }
                    }

                }
            }
            else if (m_pTutorialMng.IsTutorialProgress(Tutorial.PreMulti))
            {
                // Step23から移動開始
                if ((23 <= m_pTutorialMng.GetStep()) &&
                    (m_pTutorialMng.GetStep() < 32))
                {
                    // 移動判定
                    bool bMove = false;
                    // The hero count is taken once; each hero's character type is then passed to
                    // CharacterManager to ask whether that hero is still in its wait time.
                    int nNum = m_pGlobalVal.GetHeroDataNum();
                    // The loop does not break early, so every hero is checked; it is enough for
                    // any single one to still be waiting.
                    for (int i = 0; i < nNum; ++i)
                    {
                        HeroInfo info = m_pGlobalVal.GetHeroData(i);
                        if (CharacterManager.Instance.IsHeroWaitTime(info.GetCharacterType()))
                        {
                            bMove = true;
                        }
                    }

                    // Example: with two heroes and one still waiting, bMove is true and the
                    // tutorial stays in steps 23 to 31; once IsHeroWaitTime is false for both, it
                    // jumps to the step after 33. With no heroes at all bMove stays false and the
                    // jump happens at once.
                    if (bMove == false)
                    {
                        m_pTutorialMng.SetStep(33);
                        m_pTutorialMng.NextStep();
                        m_pTutorialMng.YajirushiOff();
                        _CloseMenuWindow();
                    }
                }
                // 本拠地作成
                else if ((86 <= m_pTutorialMng.GetStep()) &&
                    (m_pTutorialMng.GetStep() < 92))
                {
                    if (m_pTutorialMng.GetNowAction() == TutorialAction.WAIT)
                    {
                        if (m_pTutorialMng.GetNowParam() == TutorialParam.MAINBASE_MODEL ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.MAINBASE_CRYSTAL_BTN ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.MAINBASE_DIALOG_YES_BTN)
                        {
                            // Steps 86 to 91 watch the Fortress facility, with the same fallback
                            // to the object being placed and the same three params as the other
                            // build checks.
                            FacilityBaseClass pFacility = m_pMapMng.GetFacilityData(FacilityType.Fortress);
                            if (pFacility == null)
                            {
                                pFacility = m_pNewObjectBaseClass;
                            }

                            if (pFacility != null &&
                                pFacility.IsCompleteData())
                            {
                                m_pTutorialMng.SetStep(92);
                                m_pTutorialMng.NextStep();
                                m_pTutorialMng.YajirushiOff();
                                _CloseMenuWindow();
                            }
                        }
                    }
                }
                else if (m_pTutorialMng.GetStep() == 130 || m_pTutorialMng.GetStep() == 131)
                {
                    // Steps 130 and 131 wait until the player has at least two workers, then jump
                    // to the step after 140 and close any open menu.
                    if (m_pGlobalVal.GetWorkerNum() >= 2)
                    {
                        m_pTutorialMng.YajirushiOff();
                        m_pTutorialMng.SetStep(140);
                        m_pTutorialMng.NextStep();
                        _CloseMenuWindow();
                    }
                }
                // 弓タワー作成
                else if ((176 <= m_pTutorialMng.GetStep()) &&
                    (m_pTutorialMng.GetStep() < 181))
                {
                    if (m_pTutorialMng.GetNowAction() == TutorialAction.WAIT)
                    {
                        if (m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_MODEL ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_CRYSTAL_BTN ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_DIALOG_YES_BTN)
                        {
                            // Steps 176 to 180 watch the ArrowTower facility; on completion the
                            // tutorial jumps to the step after 182 and the menu is closed.
                            FacilityBaseClass pFacility = m_pMapMng.GetFacilityData(FacilityType.ArrowTower);
                            if (pFacility == null)
                            {
                                pFacility = m_pNewObjectBaseClass;
                            }

                            if (pFacility != null &&
                                pFacility.IsCompleteData())
                            {
                                m_pTutorialMng.SetStep(182);
                                m_pTutorialMng.NextStep();
                                m_pTutorialMng.YajirushiOff();
                                _CloseMenuWindow();
                            }
                        }
                    }
                }
            }
        }

        // スペシャルイベント
        if (m_bSpEvent == true)
        {
            // The stamina count is read once per frame while m_bSpEvent is set; this local keeps
            // that value for the rest of the block even after stamina is added below.
            int nStaminaNum = m_pGlobalVal.GetPlayerInfo().GetStaminaNum();
            // Stamina refills only while it is below 3, at one point per full 4 hours since the
            // last recorded refill.
            if (nStaminaNum < 3)
            {
                // スタミナタイム再計算
                long nLong = 0;
                System.DateTime nTime;
                // The last refill time is stored as a DateTime.ToBinary value in a string. If it
                // does not parse, the clock restarts from now, so no stamina is granted this
                // frame.
                if (long.TryParse(m_pGlobalVal.GetPlayerInfo().GetStaminaLastTime(), out nLong) == true)
                {
                    // DateTime.FromBinary restores the value written with ToBinary, including its
                    // Kind.
                    nTime = System.DateTime.FromBinary(nLong);
                }
                else
                {
                    nTime = m_pGlobalVal.GetNowTime();
                    // Writing the current time back means that next frame the string parses and
                    // the 4-hour clock runs from this moment.
                    m_pGlobalVal.GetPlayerInfo().UpdateStaminaLastTime(nTime);
                }

                // A stored time in the future gives a negative span, whose TotalHours is below 4,
                // so nothing is granted until the clock passes the stored time by 4 hours.
                System.TimeSpan nTimeSpan = m_pGlobalVal.GetNowTime().Subtract(nTime);
                if (nTimeSpan.TotalHours >= 4.0)
                {
                    // Example: 9.5 hours gives 2 points, and the stored time moves forward 8 hours
                    // so the 1.5 hours left over still count toward the next point.
                    int nNum = (int)(nTimeSpan.TotalHours / 4.0);
                    // The TimeSpan arguments are hours, minutes and seconds, so the stored time
                    // moves forward exactly 4 hours per point granted.
                    System.DateTime nNextTime = nTime.Add(new System.TimeSpan(4 * nNum, 0 , 0));
                    // The new stored time is kept from moving past the current time.
                    if (nNextTime > GlobalVariable.Instance.GetNowTime())
                    {
                        nNextTime = GlobalVariable.Instance.GetNowTime();
                    }
                    // AddStaminaNum is not capped here against the limit of 3.
                    m_pGlobalVal.GetPlayerInfo().AddStaminaNum(nNum);
                    m_pGlobalVal.GetPlayerInfo().UpdateStaminaLastTime(nNextTime);

                    // スタミナ表示更新
                    m_pAutoUploadProc.AddStaminaUpdate();
                }

                // 表示更新
                if (!m_pStaminaTimeObj.activeSelf) 
                {
                    // SetActive is called only on a change, so the recovery timer object is not
                    // toggled every frame.
                    m_pStaminaTimeObj.SetActive(true);
                }

                // The label is rewritten every frame while stamina is below 3: the recovery time
                // message followed by the value of GetStaminaMaxTime.
                m_pStaminaTimeLabel.text = m_pMsg.GetText(Msg.DLG_STAMINA_RECOVERY_TIME) + m_pGlobalVal.GetStaminaMaxTime();
            }
            else
            {
                if (m_pStaminaTimeObj.activeSelf)
                {
                    // At 3 or more the timer is hidden; it reappears on the first frame stamina
                    // drops below 3 again.
                    m_pStaminaTimeObj.SetActive(false);
                }
            }
        }

        // Each case handles one state of the screen. Most wait for a flag on a menu or dialog
        // manager and act only on the frame it is set, so a state with nothing to do simply falls
        // through to the camera check and ResetTime.
        switch (m_eState)
        {
            case MapEditorState.None:
                {
                    // Restores the system sleep setting on entry. How the screen is set up depends
                    // on the scene it came from.
                    UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.SystemSetting;
                    // Both branches below leave None in this same frame, so the sleep setting and
                    // DisplayScaling are applied once per load of this scene.
                    GlobalVariable.Instance.DisplayScaling();

                    // Coming from Title, the player data has already been downloaded, so loading
                    // starts right away; from any other scene it is fetched again first.
                    if (m_pGlobalVal.LastSceneMode == SceneMode.Title)
                    {
                        ServerNoticeValue notice = m_pGlobalVal.GetNoticeValue();
                        // The notice values held by the global data are copied into this screen's
                        // m_pServerNoticeValue: battle, present and capture through one SetValue
                        // overload, friend through another.
                        m_pServerNoticeValue.SetValue(notice.GetBattleValue(), notice.GetPresentValue(), notice.GetCaptureValue());
                        m_pServerNoticeValue.SetValue(notice.GetFriendValue());

                        // _StartLoad is called right before the state becomes Load; the Load case
                        // itself does nothing while loading runs.
                        _StartLoad();

                        m_eState = MapEditorProc.MapEditorState.Load;
                    }
                    else
                    {
                        _ServerPlayerDataDownload();
                        // Download then polls _ServerPlayerDataDownloadProc each frame until it
                        // reports that the player data is set.
                        m_eState = MapEditorProc.MapEditorState.Download;
                    }
                }
                break;

            case MapEditorProc.MapEditorState.Download:
                // ダウンロードされたプレイヤーデータをセット
                if (_ServerPlayerDataDownloadProc())
                {
                    // Both the Title path and the download path end in the same _StartLoad call,
                    // so loading always sees downloaded player data.
                    _StartLoad();

                    m_eState = MapEditorProc.MapEditorState.Load;
                }
                break;

            // Load waits here; this switch never leaves Load, so the state is changed elsewhere.
            case MapEditorProc.MapEditorState.Load:
                break;

            case MapEditorProc.MapEditorState.StandbyInit:
                {
                    // The state moves on to StandbyWait first; the rest of this case only adjusts
                    // the UI, so StandbyWait runs on the next frame.
                    m_eState = MapEditorProc.MapEditorState.StandbyWait;

                    m_pMapMng.SetCollectButtonTouch(true);
                    m_pOparationMenuMng.SetFacilityName(null);
                    // This hides the battle menu UI that the Battle button in Standby turns on
                    // with _SetBattleMenuUI(true).
                    _SetBattleMenuUI(false);
                }
                break;

            case MapEditorProc.MapEditorState.StandbyWait:
                {
                    // StandbyWait brings back the main HUD and shuts the battle level, rental hero
                    // and battle log menus, so whichever of them led back here ends up closed.
                    m_pInfomationUiObj.SetActive(true);
                    m_pTopMenuObj.SetActive(true);
                    m_pSubEditorMenuObj.SetActive(true);
                    // Each menu is sent the reset message before it is deactivated, so it clears
                    // its own state first.
                    m_pBattleLevelSelMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                    m_pBattleLevelSelMenuObj.SetActive(false);

                    m_pRentalHeroSelMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                    m_pRentalHeroSelMenuObj.SetActive(false);
                    m_pRentalHeroSelMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                    m_pRentalHeroSelMenuObj.SetActive(false);

                    m_pBattleLogMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                    m_pBattleLogMenuObj.SetActive(false);
                    m_pMapMng.SetCollectButtonTouch(true);

                    // EndTransition ends the scene transition; FadeIn then waits for IsFade to
                    // report false before choosing what the screen shows first.
                    m_pFadeMng.EndTransition();

                    m_eState = MapEditorProc.MapEditorState.FadeIn;
                }
                break;

            case MapEditorProc.MapEditorState.FadeIn:
                {
                    // The flow waits for the fade to finish. Start tutorials take priority, then
                    // the login reward, then the normal screen setup.
                    if (m_pFadeMng.IsFade() == false)
                    {
                        m_eState = MapEditorProc.MapEditorState.Standby;

                        // The Start tutorial index is stored as an int and cast to the Tutorial
                        // enum; only Start01 to Start03 take this branch.
                        Tutorial eTutorialType = (Tutorial)(m_pGlobalVal.GetPlayerInfo().GetTutorialIndex(TutorialIndex.Start));
                        if (eTutorialType == Tutorial.Start01 ||
                            eTutorialType == Tutorial.Start02 ||
                            eTutorialType == Tutorial.Start03
                            ) // スタート用
                        {
                            m_pTutorialMng.InitMode(eTutorialType);
                            // The saved step is restored and NextStep then moves past it, so the
                            // tutorial resumes at the step after the one that was saved.
                            m_pTutorialMng.SetStep(m_pGlobalVal.GetPlayerInfo().GetTutorialStep());
                            m_pTutorialMng.NextStep();

                            m_pInfomationMenuMng.Reflesh();

                            // This return skips the camera update and the ResetTime at the end of
                            // Update for this frame; the single map menu drives the start tutorial
                            // from here.
                            m_eState = MapEditorProc.MapEditorState.SingleMapMenu;
                            return;
                        }
                        else
                        {
                            // The login reward is shown once per session. Clearing
                            // EnableLoginReward first keeps it from opening again when LoginReward
                            // returns to FadeIn.
                            if (!m_pLoginRewardMng.IsDone &&
                                GlobalVariable.Instance.EnableLoginReward &&
                                m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() != (int)Tutorial.Single1)
                            {
                                GlobalVariable.Instance.EnableLoginReward = false;
                                // HasCheckedLoginRewardYet is set on the reward manager before its
                                // object is activated.
                                m_pLoginRewardMng.HasCheckedLoginRewardYet = true;
                                m_pLoginRewardObj.SetActive(true);
                                // LoginReward waits for IsDone and then returns here to FadeIn,
                                // where IsDone makes this branch fail and the normal setup below
                                // runs.
                                m_eState = MapEditorProc.MapEditorState.LoginReward;
                                return;
                            }
                            else
                            {
                                m_pTopMenuObj.SetActive(true);
                                m_pSubEditorMenuObj.SetActive(true);
                                // The sub editor menu is given a reference to this screen when it
                                // is initialised.
                                m_pSubEditorMenuMng.Initialize(this);

                                //ヴィータ施設が壊れているかの判定
                                if (m_pMapMng.IsBrokenFacility() == true)
                                {
                                    // Broken facilities are repaired 10 seconds after the screen
                                    // appears; Standby checks this deadline.
                                    System.TimeSpan timeSpan = new System.TimeSpan(0, 0, 10);
                                    // Example: entering at 12:00:00 sets the repair time to
                                    // 12:00:10, and Standby calls RecoveryFacility on its first
                                    // frame at or after that time.
                                    m_tRecoveryFacilityTime = GlobalVariable.Instance.GetNowTime().Add(timeSpan);
                                    m_bIsRecoveryFacility = true;
                                }

                                m_pMapMng.SetCollectButtonTouch(true);

                                // m_bFirstFlag limits the news notice and the startup chain to the
                                // first pass through this setup; it is cleared once the chain ends
                                // in Standby.
                                if (m_bFirstFlag == true)
                                {
                                    // Because && binds tighter than ||, this reads as
                                    // ForceNoticeFlag OR (showInfo is 1 AND the notice has not
                                    // been shown yet).
                                    if (m_pGlobalVal.ForceNoticeFlag ||
                                        m_pGlobalVal.GetSystemData().showInfo == 1 &&
                                        m_pGlobalVal.GetDispInfomationFlag() == false)
                                    {
                                        _MenuAllDispOFF();
                                        m_pMapMng.SetCollectButtonTouch(false);

                                        m_pNewsMenuObj.SetActive(true);
                                        // The news window opens in Startup style; NewsInfo
                                        // restores the HUD when it closes and then continues the
                                        // startup chain.
                                        m_pNewsMenuMng.Initialize(WebViewStyle.Startup, "http://news.example/new_CBT.html");
                                        // SetDispInfomationFlag marks the notice as shown, so on
                                        // later passes the showInfo condition fails and only
                                        // ForceNoticeFlag can open it again.
                                        m_pGlobalVal.SetDispInfomationFlag();
                                        m_eState = MapEditorProc.MapEditorState.NewsInfo;
                                        // This break leaves the switch with the defense and
                                        // ranking popups still pending; NewsInfo shows them after
                                        // the news window closes.
                                        break;
                                    }
                                }

                                // Startup popups are shown one per frame cycle in this order:
                                // defense result, ranking announcement, then the tutorial or a
                                // special event.
                                if (m_pGlobalVal.IsDefenseInfo() == true)
                                {
                                    m_pGlobalVal.ShowDefenseResultMenu();
                                    m_eState = MapEditorProc.MapEditorState.DefenseInfo;
                                }
                                else if (m_pGlobalVal.IsRankingAnnounce() == true)
                                {
                                    m_pGlobalVal.ShowRankingAnnounceMenu();
                                    m_eState = MapEditorProc.MapEditorState.RankingAnnounce;
                                }
                                else if (m_pTutorialMng.IsProcess() == false)
                                {
                                    // These six tutorial indexes resume a tutorial saved part way;
                                    // any other index, including one with no tutorial left, falls
                                    // through to the special event check.
                                    if (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Single1 ||
                                        m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Edit ||
                                        m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Single2 ||
                                        m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.ReEmploy ||
                                        m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Ending ||
                                        m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Multi)
                                    {
                                        m_pTutorialMng.InitMode((Tutorial)(m_pGlobalVal.GetPlayerInfo().GetTutorialIndex()));
                                        m_pTutorialMng.SetStep(m_pGlobalVal.GetPlayerInfo().GetTutorialStep());
                                        m_pTutorialMng.NextStep();

                                        m_pInfomationMenuMng.Reflesh();
                                    }
                                    else
                                    {
                                        // スペシャルイベント確認
                                        this.CheckSpecialEvent();
                                        // CheckSpecialEvent runs first; nNo is then filled by
                                        // _CheckSpecialEventEndManzaiFlag and passed to the single
                                        // map menu.
                                        int nNo = 0;
                                        // When the special event end flag is set, the offence and
                                        // employ lists are rebuilt before the single map menu
                                        // opens at event number nNo.
                                        if (_CheckSpecialEventEndManzaiFlag(out nNo))
                                        {
                                            GlobalVariable.Instance.UpdateOffenceCapacity();
                                            m_pMapMng.CreateFaciiltyTable();
                                            UnitManager.Instance.CreateEmployUnitList();
                                            MagicManager.Instance.CreateEmployMagicList();
                                            SpecialDecoManager.Instance.UpdateSpdDecoList();

                                            this._MenuAllDispOFF();
                                            m_pSingleMapMenuObj.SetActive(true);
                                            m_pSingleMapMenuMng.Initialize(nNo);

                                            m_eState = MapEditorProc.MapEditorState.SingleMapMenu;

                                            // The BGM is stopped and SELECT_01 started looping;
                                            // the same pair is used wherever the single map or
                                            // rental hero menu opens.
                                            SoundManager.Instance.StopBGM();
                                            SoundManager.Instance.PlayBGM(BGM_LIST.SELECT_01, true);
                                        }
                                        else
                                        {
                                            // _CheckNewMagicLabo is the last fallback, reached
                                            // when no popup, tutorial or event applies.
                                            this._CheckNewMagicLabo();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                break;

            // This is the tutorial skip dialog owned by the scene, as opposed to TutorialSkipDlg,
            // which uses the global dialog.
            case MapEditorProc.MapEditorState.TutorialStartSkipDlg:
                // m_pDialogBoxMng is the scene's own dialog. IsClose is checked first, and IsOk
                // then tells a confirm from a cancel.
                if (m_pDialogBoxMng.IsClose())
                {
                    // Confirming stops the uploads so the skip request is the only thing sent.
                    if (m_pDialogBoxMng.IsOk())
                    {
                        m_pAutoUploadProc.StopAutoUpdate();
                        m_pAutoUploadProc.ClearData();
                        // _TutorialSkipWait starts the skip, and TutorialSkipWait then polls
                        // _TutorialSkipWaitProc each frame for its result.
                        _TutorialSkipWait();
                        m_eState = MapEditorProc.MapEditorState.TutorialSkipWait;
                    }
                    else
                    {
                        m_pInfomationUiObj.SetActive(true);
                        m_pTopMenuObj.SetActive(true);
                        m_pSubEditorMenuObj.SetActive(true);
                        // Cancelling brings back the HUD and the skip button and moves the
                        // tutorial on by one step instead of skipping it.
                        m_pButtonList[(int)TouchObject.SkipBtn].SetActive(true);
                        m_pTutorialMng.NextStep();

                        m_eState = MapEditorProc.MapEditorState.Standby;
                    }

                    // The dialog object is hidden after either answer.
                    m_pDialogBoxObj.SetActive(false);
                }
                break;

            case MapEditorProc.MapEditorState.TutorialSkipDlg:
                {
                    // This case uses GlobalVariable's dialog manager, and CloseDialog at the end
                    // of the case releases it after either answer.
                    if (m_pGlobalVal.GetDialogBoxManager().IsClose())
                    {
                        if (m_pGlobalVal.GetDialogBoxManager().IsOk())
                        {
                            m_pAutoUploadProc.StopAutoUpdate();
                            m_pAutoUploadProc.ClearData();
                            // Skipping from PreMulti jumps straight to Ending step 65 and syncs
                            // that. The other tutorials use the skip request.
                            if (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.PreMulti)
                            {
                                // The Ending index with step 65 is set locally first;
                                // AddSyncTutorial then queues it and SendAllData sends it, after
                                // ClearData emptied the queue above.
                                m_pGlobalVal.GetPlayerInfo().SetTutorialIndex(Tutorial.Ending, 0);
                                m_pGlobalVal.GetPlayerInfo().SetTutorialStep(65);
                                m_pAutoUploadProc.AddSyncTutorial();
                                m_pAutoUploadProc.SendAllData();
                            }
                            else
                            {
                                _TutorialSkipWait();
                            }

                            // Both branches wait in TutorialSkipWait, which reloads the scene once
                            // _TutorialSkipWaitProc reports done and the uploader is idle.
                            m_eState = MapEditorProc.MapEditorState.TutorialSkipWait;
                        }
                        else
                        {
                            // Cancelling returns to the state that was active when the dialog
                            // opened.
                            m_eState = m_ePrevState;
                        }

                        // CloseDialog runs whichever answer was given.
                        m_pGlobalVal.CloseDialog();
                    }
                }
                break;

            case MapEditorProc.MapEditorState.TutorialSkipWait:
                {
                    if (_TutorialSkipWaitProc())
                    {
                        // The scene reload starts only after the skip is processed and the
                        // uploader is idle.
                        if (m_pAutoUploadProc.IsWaitingMode())
                        {
                            // StartTransitionIn starts the transition that TutorialSkipFade waits
                            // on through IsFade.
                            m_pFadeMng.StartTransitionIn();
                            m_eState = MapEditorProc.MapEditorState.TutorialSkipFade;
                        }
                    }
                }
                break;

            case MapEditorProc.MapEditorState.TutorialSkipFade:
                {
                    if (!m_pFadeMng.IsFade())
                    {
                        // Resources are released before MapEditor is reloaded. LastSceneMode is
                        // set so the reloaded scene downloads the player data again.
                        GlobalVariable.Instance.CloseDialog();
                        m_pEffMng.ReleaseEffect();

                        CharacterManager.Instance.DestroyCharaResource();
                        m_pAutoUploadProc.SetSendBeforeCallback(null);
                        m_pMapMng.ReleaseFacilityData();

                        SoundManager.Instance.StopSE();
                        m_pGlobalVal.LastSceneMode = SceneMode.MapEditor;
                        // Loading MapEditor again restarts this screen at state None, which takes
                        // the download path because LastSceneMode is not Title.
                        UnityEngine.Application.LoadLevel("MapEditor");
                    }
                }
                break;

            case MapEditorProc.MapEditorState.BattleSelectMenu:
                {
                    // 戦わなかった時の処理フラグ
                    bool bEndProcFlag = true;

                    // キャンセルフラグ
                    bool bCanselFlag = false;

                    // BackKeyチェック
                    if (m_pGlobalVal.IsPressBackKey())
                    {
                        // The back key only sets the cancel flag; the touch release block below
                        // treats it the same as a tap outside the GUI.
                        bCanselFlag = true;
                    }

                    if (m_eSelectButton == TouchObject.SinglePlayBtn ||
                        m_eSelectButton == TouchObject.MultiPlayBtn)
                    {
                        // 傭兵リスト確認中
                        if (m_pEmployItemListMng.IsDisp())
                        {
                            // While the employ list is shown, the first pass hides it and ends the
                            // frame; battle setup waits until the list reports IsClose.
                            m_pEmployItemListMng.SetDisp(false);
                            m_pGlobalVal.ResetTime();
                            return;
                        }
                        else if (m_pEmployItemListMng.IsClose() == false)
                        {
                            m_pGlobalVal.ResetTime();
                            return;
                        }

                        // Offence capacity and the employ lists are rebuilt, and everything is
                        // synced, before entering either battle flow.
                        GlobalVariable.Instance.UpdateOffenceCapacity();
                        m_pMapMng.CreateFaciiltyTable();
                        UnitManager.Instance.CreateEmployUnitList();
                        MagicManager.Instance.CreateEmployMagicList();
                        SpecialDecoManager.Instance.UpdateSpdDecoList();
                        m_pAutoUploadProc.SendAllData();

                        // The top menu is sent the reset message before it is hidden, the pattern
                        // used for each menu closed in this method.
                        m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                        m_pTopMenuObj.SetActive(false);
                        m_pSubEditorMenuObj.SetActive(false);

                        switch (m_eSelectButton)
                        {
                            case TouchObject.SinglePlayBtn:
                                _MenuAllDispOFF();
                                // If the tutorial is waiting on the single play button, pressing
                                // it moves the tutorial on and hides its arrow through
                                // m_pTutorialUI.
                                if (m_pTutorialMng.GetNowParam() == TutorialParam.SINGLE_BTN)
                                {
                                    m_pTutorialMng.NextStep();
                                    m_pTutorialUI.YajirushiOff();
                                }
                                m_pSingleMapMenuObj.SetActive(true);
                                // Initialize(-1) opens the single map menu without a special event
                                // number, unlike the event path, which passes nNo.
                                m_pSingleMapMenuMng.Initialize(-1);
                                m_eState = MapEditorProc.MapEditorState.SingleMapMenu;

                                SoundManager.Instance.StopBGM();
                                SoundManager.Instance.PlayBGM((int)BGM_LIST.SELECT_01, true);
                                break;

                            case TouchObject.MultiPlayBtn:
                                // Multiplayer needs enough gold for the matching cost. That cost
                                // is only checked here; it is paid later, in RentalHeroSelMenu.
                                if (m_pGlobalVal.IsSufficientAssetCost(AssetCostKind.Gold, FacilityItemManager.Instance.GetMatchingCost()) == false)
                                {
                                    // The gold shortage is shown in the scene dialog with an OK
                                    // button only; BattleSelectMenuError waits for OK or close
                                    // before going back to Standby.
                                    m_pDialogBoxObj.SetActive(true);
                                    m_pDialogBoxMng.Initialize(BtnType.OkBtn, m_pMsg.GetText(Msg.DLG_MALTIPLAY_TITLE), m_pMsg.GetText(Msg.DLG_MATCHING_ERROR_MSG));
                                    m_eSelectButton = TouchObject.None;
                                    m_eState = MapEditorProc.MapEditorState.BattleSelectMenuError;
                                    m_pGlobalVal.ResetTime();
                                    return;
                                }

                                // During a shield, the player must confirm before matching,
                                // because confirming ends the shield.
                                if (GlobalVariable.Instance.IsShieldTime())
                                {
                                    m_pDialogBoxObj.SetActive(true);
                                    m_pDialogBoxMng.Initialize(BtnType.SelectBtn, m_pMsg.GetText(Msg.DLG_SHIELD_TITLE), m_pMsg.GetText(Msg.DLG_SHIELD_LABEL));
                                    m_eSelectButton = TouchObject.None;
                                    // BattleSelectDialog then ends the shield on OK, or returns to
                                    // Standby on close.
                                    m_eState = MapEditorProc.MapEditorState.BattleSelectDialog;
                                }
                                else
                                {
                                    m_eState = MapEditorProc.MapEditorState.RentalHeroSelMenuInit;
                                }
                                break;
                        }
                        // Clearing bEndProcFlag keeps the return-to-Standby block at the end of
                        // this case from replacing the state that was just set.
                        bEndProcFlag = false;
                        m_eSelectButton = TouchObject.None;
                    }
                    else if (m_eSelectButton != TouchObject.None)
                    {
                        // キャンセル
                        bCanselFlag = true;
                    }
                    // ダイアログ処理
                    else if (m_pDialogBoxMng.IsShop())
                    {
                        // A shop request from the scene dialog closes the battle menu and opens
                        // the shop on its treasure tab.
                        _SetBattleMenuUI(false);
                        m_eSelectButton = TouchObject.None;

                        m_eDispShopType = ShopMenuDisp.ShopTreasure;
                        m_eState = MapEditorProc.MapEditorState.ShopMenuInit;

                        m_eSelectButton = TouchObject.None;
                        m_pDialogBoxObj.SetActive(false);
                        // AllFlagOff clears the dialog's flags so IsShop does not fire again on
                        // the next frame.
                        m_pDialogBoxMng.AllFlagOff();
                    }

                    // 確認中解除
                    if ((m_pInputMng.IsTouchGUI() == false &&
                        m_pInputMng.GetState() == InputManager.State.Ended) ||
                        bCanselFlag)
                    {
                        // チュートリアル確認
                        if (m_pTutorialMng.IsProcess() &&
                            m_pTutorialMng.GetNowParam() == TutorialParam.SINGLE_BTN)
                        {
                            // While the tutorial waits on the single play button, taps elsewhere
                            // and the back key are ignored, so the battle menu cannot be
                            // dismissed.
                            m_pGlobalVal.ResetTime();
                            return;
                        }

                        if (m_pEmployItemListMng.IsTouch() == false)
                        {
                            // A tap that did not land on the employ list hides it; the check below
                            // then returns to Standby once the list is closed.
                            m_pEmployItemListMng.SetDisp(false);
                        }
                    }

                    // Goes back to Standby only when the list is closed and no battle flow started
                    // (bEndProcFlag).
                    if (m_pEmployItemListMng.IsDisp() == false &&
                        m_pEmployItemListMng.IsClose() &&
                        bEndProcFlag)
                    {
                        _SetBattleMenuUI(false);
                        m_eSelectButton = TouchObject.None;
                        m_eState = MapEditorProc.MapEditorState.Standby;
                        m_pMapMng.SetCollectButtonTouch(true);
                    }
                }
                break;

            case MapEditorProc.MapEditorState.BattleSelectDialog:
                {
                    if (m_pDialogBoxMng.IsOk())
                    {
                        // Confirming ends the shield now: the end time is set to now and synced.
                        m_pGlobalVal.SetShieldEndTime(m_pGlobalVal.GetNowTime().ToBinary().ToString());
                        m_pAutoUploadProc.AddSyncShieldTime(m_pGlobalVal.GetNowTime());
                        m_pInfomationMenuMng.Reflesh();

                        m_eSelectButton = TouchObject.None;
                        // After the shield is ended the flow continues to the rental hero menu,
                        // the same state taken directly when no shield is active.
                        m_eState = MapEditorProc.MapEditorState.RentalHeroSelMenuInit;
                        m_pDialogBoxObj.SetActive(false);
                        m_pDialogBoxMng.AllFlagOff();
                    }
                    else if (m_pDialogBoxMng.IsClose())
                    {
                        // Closing the shield dialog without OK restores the top and sub editor
                        // menus and goes back to Standby with the shield untouched.
                        _SetBattleMenuUI(false);
                        m_pTopMenuObj.SetActive(true);
                        m_pSubEditorMenuObj.SetActive(true);
                        m_pDialogBoxObj.SetActive(false);
                        m_pDialogBoxMng.AllFlagOff();
                        _SetBattleMenuUI(false);
                        m_eSelectButton = TouchObject.None;
                        m_eState = MapEditorProc.MapEditorState.Standby;
                    }
                }
                break;

            case MapEditorProc.MapEditorState.BattleSelectMenuError:
                {
                    if (m_pDialogBoxMng.IsOk() ||
                        m_pDialogBoxMng.IsClose())
                    {
                        // OK and close are handled alike: the HUD comes back and the screen
                        // returns to Standby with collect buttons enabled.
                        m_pTopMenuObj.SetActive(true);
                        m_pSubEditorMenuObj.SetActive(true);
                        m_pDialogBoxObj.SetActive(false);
                        m_pDialogBoxMng.AllFlagOff();
                        _SetBattleMenuUI(false);
                        m_eSelectButton = TouchObject.None;
                        m_eState = MapEditorProc.MapEditorState.Standby;
                        MapManager.Instance.SetCollectButtonTouch(true);
                    }
                }
                break;

            case MapEditorProc.MapEditorState.EndMessage:
                {
                    // Exit confirmed: data is flushed, then fade, and the End state quits the app
                    // because m_bAppliQuit is set.
                    if (m_pDialogBoxMng.IsOk())
                    {
                        {
                            m_pAutoUploadProc.SendAllData();
                            m_bAppliQuit = true;

                            m_pDialogBoxMng.AllFlagOff();

                            m_pFadeMng.StartBlackFadeOut(1.0f);
                            // Fade will stop the uploader, save the facility data and move to End,
                            // where m_bAppliQuit makes End call Application.Quit instead of
                            // loading a scene.
                            m_eState = MapEditorProc.MapEditorState.Fade;
                        }
                    }
                    else if (m_pDialogBoxMng.IsClose())
                    {
                        // Answering no to the exit question hides the dialog and returns to
                        // Standby.
                        m_pDialogBoxMng.AllFlagOff();
                        m_pDialogBoxObj.SetActive(false);
                        m_eState = MapEditorProc.MapEditorState.Standby;
                    }
                }
                break;

            case MapEditorProc.MapEditorState.DefenseInfo:
            case MapEditorProc.MapEditorState.RankingAnnounce:
                {
                    // This case serves both popups; which manager is checked and released depends
                    // on the current state.
                    bool bClose = false;
                    if (m_eState == MapEditorProc.MapEditorState.DefenseInfo)
                    {
                        // The defense result menu is polled through its manager, while the ranking
                        // menu is polled through GlobalVariable.
                        bClose = m_pGlobalVal.GetDefenseMenuManager().IsClose();
                    }
                    else if (m_eState == MapEditorProc.MapEditorState.RankingAnnounce)
                    {
                        bClose = m_pGlobalVal.IsCloseRankingAnnounceMenu();
                    }

                    if (bClose)
                    {
                        if (m_eState == MapEditorProc.MapEditorState.DefenseInfo)
                        {
                            m_pGlobalVal.CloseDefenseMenu();
                            // The defense result is cleared after its menu closes; the ranking
                            // branch clears its item the same way, with
                            // SetRankingAnnounceItem(null).
                            m_pGlobalVal.SetDefenseInfo(null);
                        }
                        else if (m_eState == MapEditorProc.MapEditorState.RankingAnnounce)
                        {
                            m_pGlobalVal.ReleaseRankingAnnounceMenu();
                            m_pGlobalVal.SetRankingAnnounceItem(null);
                        }
                        m_eState = MapEditorProc.MapEditorState.Standby;
                        // Once one startup popup is closed, the first-time flag is cleared, so a
                        // later visit to Standby does not show the startup chain again.
                        m_bFirstFlag = false;

                            // After one popup closes, the next is checked in the same order as
                            // FadeIn: ranking announcement, then a saved tutorial, then a special
                            // event or the magic lab check.
                            if (m_pGlobalVal.IsRankingAnnounce() == true)
                            {
                                m_pGlobalVal.ShowRankingAnnounceMenu();
                                m_eState = MapEditorProc.MapEditorState.RankingAnnounce;
                            }
                            else if (m_pTutorialMng.IsProcess() == false)
                            {
                                if (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Single1 ||
                                m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Edit ||
                                m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Single2 ||
                                m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.ReEmploy ||
                                m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Ending ||
                                m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Multi)
                            {
                                // A saved tutorial resumes at the step after the saved one,
                                // exactly as in FadeIn.
                                m_pTutorialMng.InitMode((Tutorial)(m_pGlobalVal.GetPlayerInfo().GetTutorialIndex()));
                                m_pTutorialMng.SetStep(m_pGlobalVal.GetPlayerInfo().GetTutorialStep());
                                m_pTutorialMng.NextStep();

                                m_pInfomationMenuMng.Reflesh();
                            }
                            else
                            {
                                // スペシャルイベント確認
                                this.CheckSpecialEvent();
                                int nNo = 0;
                                if (_CheckSpecialEventEndManzaiFlag(out nNo))
                                {
                                    GlobalVariable.Instance.UpdateOffenceCapacity();
                                    m_pMapMng.CreateFaciiltyTable();
                                    UnitManager.Instance.CreateEmployUnitList();
                                    MagicManager.Instance.CreateEmployMagicList();
                                    SpecialDecoManager.Instance.UpdateSpdDecoList();

                                    this._MenuAllDispOFF();
                                    m_pSingleMapMenuObj.SetActive(true);
                                    m_pSingleMapMenuMng.Initialize(nNo);

                                    m_eState = MapEditorProc.MapEditorState.SingleMapMenu;

                                    SoundManager.Instance.StopBGM();
                                    SoundManager.Instance.PlayBGM((int)BGM_LIST.SELECT_01, true);
                                }
                                else
                                {
                                    this._CheckNewMagicLabo();
                                }
                            }
                        }
                    }
                }
                break;

            case MapEditorProc.MapEditorState.NewsInfo:
                if (m_pNewsMenuMng.IsClose())
                {
                    // Closing the news window restores the HUD and map touch and returns to
                    // Standby before the startup chain continues.
                    m_pNewsMenuObj.SetActive(false);
                    m_pInfomationUiObj.SetActive(true);
                    m_pTopMenuObj.SetActive(true);
                    m_pSubEditorMenuObj.SetActive(true);
                    m_pMapMng.SetCollectButtonTouch(true);
                    m_eState = MapEditorProc.MapEditorState.Standby;

                    // The startup chain continues after the news window when it was opened as the
                    // first-time notice.
                    if (m_bFirstFlag == true)
                    {
                        // The defense result, then the ranking announcement, are shown here only
                        // when the news window was the first-time notice.
                        if (m_pGlobalVal.IsDefenseInfo() == true)
                        {
                            m_pGlobalVal.ShowDefenseResultMenu();
                            m_eState = MapEditorProc.MapEditorState.DefenseInfo;
                            // These breaks leave the case before m_bFirstFlag is cleared, so the
                            // chain resumes after the popup that follows.
                            break;
                        }
                        else if (m_pGlobalVal.IsRankingAnnounce() == true)
                        {
                            m_pGlobalVal.ShowRankingAnnounceMenu();
                            m_eState = MapEditorProc.MapEditorState.RankingAnnounce;
                            break;
                        }
                        else if (m_pTutorialMng.IsProcess() == false)
                        {
                            if (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Single1 ||
                                m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Edit ||
                                m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Single2 ||
                                m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.ReEmploy ||
                                m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Ending ||
                                m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Multi)
                            {
                                m_pTutorialMng.InitMode((Tutorial)(m_pGlobalVal.GetPlayerInfo().GetTutorialIndex()));
                                m_pTutorialMng.SetStep(m_pGlobalVal.GetPlayerInfo().GetTutorialStep());
                                m_pTutorialMng.NextStep();

                                m_pInfomationMenuMng.Reflesh();
                            }
                            else
                            {
                                    // スペシャルイベント確認
                                    this.CheckSpecialEvent();
                                int nNo = 0;
                                if (_CheckSpecialEventEndManzaiFlag(out nNo))
                                {
                                    GlobalVariable.Instance.UpdateOffenceCapacity();
                                    m_pMapMng.CreateFaciiltyTable();
                                    UnitManager.Instance.CreateEmployUnitList();
                                    MagicManager.Instance.CreateEmployMagicList();
                                    SpecialDecoManager.Instance.UpdateSpdDecoList();

                                    this._MenuAllDispOFF();
                                    m_pSingleMapMenuObj.SetActive(true);
                                    m_pSingleMapMenuMng.Initialize(nNo);

                                    m_eState = MapEditorProc.MapEditorState.SingleMapMenu;

                                    SoundManager.Instance.StopBGM();
                                    SoundManager.Instance.PlayBGM((int)BGM_LIST.SELECT_01, true);
                                    break;
                                }
                                else
                                {
                                    this._CheckNewMagicLabo();
                                }
                            }
                        }

                        // m_bFirstFlag is cleared only when the chain ends without opening another
                        // popup or the single map menu, because those paths leave through break.
                        m_bFirstFlag = false;
                    }
                }
                break;

            case MapEditorProc.MapEditorState.PresentMenu:
                if (m_pPresentMenuMng.IsClose())
                {
                    // Closing the present menu restores the HUD and map touch before the startup
                    // chain is checked.
                    m_pPresentMenuObj.SetActive(false);
                    m_pInfomationUiObj.SetActive(true);
                    m_pTopMenuObj.SetActive(true);
                    m_pSubEditorMenuObj.SetActive(true);
                    m_pMapMng.SetCollectButtonTouch(true);
                    m_eState = MapEditorProc.MapEditorState.Standby;

                    // This chain has no ranking announcement branch, unlike the one after the news
                    // window.
                    if (m_bFirstFlag == true)
                    {
                        if (m_pGlobalVal.IsDefenseInfo() == true)
                        {
                            m_pGlobalVal.ShowDefenseResultMenu();
                            m_eState = MapEditorProc.MapEditorState.DefenseInfo;
                            break;
                        }
                        else if (m_pTutorialMng.IsProcess() == false)
                        {
                            if (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Single1 ||
                                m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Edit ||
                                m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Single2 ||
                                m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.ReEmploy ||
                                m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Ending ||
                                m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Multi)
                            {
                                m_pTutorialMng.InitMode((Tutorial)(m_pGlobalVal.GetPlayerInfo().GetTutorialIndex()));
                                m_pTutorialMng.SetStep(m_pGlobalVal.GetPlayerInfo().GetTutorialStep());
                                m_pTutorialMng.NextStep();

                                m_pInfomationMenuMng.Reflesh();
                            }
                            else
                            {
                                    // スペシャルイベント確認
                                    this.CheckSpecialEvent();
                                int nNo = 0;
                                if (_CheckSpecialEventEndManzaiFlag(out nNo))
                                {
                                    GlobalVariable.Instance.UpdateOffenceCapacity();
                                    m_pMapMng.CreateFaciiltyTable();
                                    UnitManager.Instance.CreateEmployUnitList();
                                    MagicManager.Instance.CreateEmployMagicList();
                                    SpecialDecoManager.Instance.UpdateSpdDecoList();

                                    this._MenuAllDispOFF();
                                    m_pSingleMapMenuObj.SetActive(true);
                                    m_pSingleMapMenuMng.Initialize(nNo);

                                    m_eState = MapEditorProc.MapEditorState.SingleMapMenu;

                                    SoundManager.Instance.StopBGM();
                                    SoundManager.Instance.PlayBGM((int)BGM_LIST.SELECT_01, true);
                                    break;
                                }
                                else
                                {
                                    this._CheckNewMagicLabo();
                                }
                            }
                        }

                        // The flag is cleared here when the chain ends without opening the defense
                        // result or the single map menu.
                        m_bFirstFlag = false;
                    }
                }
                break;

            case MapEditorProc.MapEditorState.DetailWindow:
                // The detail popup closes on any touch release.
                if (m_pInputMng.GetState() == InputManager.State.Ended)
                {
                    // The detail window was instantiated from the DetailWindow prefab in Standby;
                    // destroying it and clearing the field lets the next press create a fresh one.
                    Destroy(m_pDetailWindowObj);
                    m_pDetailWindowObj = null;

                    m_pMapMng.SetCollectButtonTouch(true);
                    m_eState = MapEditorProc.MapEditorState.Standby;
                }
                break;

            case MapEditorProc.MapEditorState.StaminaDlg:
                // 表示終了
                if (m_pStaminaDlgMng.IsClose())
                {
                    // nBuyNum stays 0 when the dialog closed without one of the three buy buttons,
                    // and nothing is bought.
                    int nBuyNum = 0;

                    m_eState = MapEditorProc.MapEditorState.Standby;
                    m_pMapMng.SetCollectButtonTouch(true);

                    // The button chosen maps to a purchase of 1 to 3 points. The cost table is
                    // indexed from 0, so a purchase of n uses entry n-1.
                    if (m_pStaminaDlgMng.GetSelectBtn() == StaminaDialogBtnType.One)
                    {
                        nBuyNum = 1;
                    }
                    else if (m_pStaminaDlgMng.GetSelectBtn() == StaminaDialogBtnType.Tow)
                    {
                        nBuyNum = 2;
                    }
                    else if (m_pStaminaDlgMng.GetSelectBtn() == StaminaDialogBtnType.Three)
                    {
                        nBuyNum = 3;
                    }

                    if (nBuyNum > 0)
                    {
                        // Example: choosing Tow gives nBuyNum 2 and reads GetStaminaData(1) as the
                        // crystal cost for two points.
                        int nCost = m_pFacilityItemMng.GetStaminaData(nBuyNum - 1);
                        // The confirmation message is filled with the cost first and the count
                        // second.
                        string strTitle = m_pMsg.GetText(Msg.DLG_STAMINA_BUY_DIALOG_MSG, nCost.ToString(), nBuyNum.ToString());

                        m_pDialogBoxObj.SetActive(true);
                        m_pDialogBoxMng.Initialize(BtnType.CrystalBtn, m_pMsg.GetText(Msg.DLG_STAMINA_DIALOG_TITLE), strTitle, false, nCost, BtnItemType.Crystal);
                        // SetResorceBuy stores the count in the dialog, and AddStamina reads it
                        // back with GetResourceBuyValue.
                        m_pDialogBoxMng.SetResorceBuy(nBuyNum, true);
                        m_eState = MapEditorProc.MapEditorState.AddStamina;
                    }

                    // The stamina dialog is destroyed whatever was picked; if nothing was bought,
                    // the state stays Standby.
                    Destroy(m_pStaminaDlgObj);
                    m_pStaminaDlgObj = null;
                    // The object and its manager reference are both cleared, since the AddStamina
                    // button in Standby instantiates a new dialog each time.
                    m_pStaminaDlgMng = null;
                }
                break;

            case MapEditorProc.MapEditorState.AddStamina:
                if (m_pDialogBoxMng.IsCrystal())
                {
                    // The amount is read back from the dialog, so the price charged is the one for
                    // the count the dialog was set up with.
                    int nBuyNum = m_pDialogBoxMng.GetResourceBuyValue(); // 石で補充した数
                    int nCost = m_pFacilityItemMng.GetStaminaData(nBuyNum - 1); // 消費した石
                    // Crystals are spent only when enough are held. Otherwise the screen offers to
                    // go to the shop instead.
                    if (m_pGlobalVal.IsSufficientAssetCost(AssetCostKind.Crystal, nCost))
                    {
                        // Spending crystals, adding stamina and queueing both uploads happen
                        // together, and only after the crystal check passes.
                        m_pGlobalVal.UseAssetCost(AssetCostKind.Crystal, nCost);
                        m_pGlobalVal.GetPlayerInfo().AddStaminaNum(nBuyNum);
                        m_pAutoUploadProc.AddStaminaUpdate();
                        m_pAutoUploadProc.AddSyncUseCrystal(nCost, CrystalKind.Buy, (int)ShopMenuItem.Stamina);
                        m_pDialogBoxMng.AllFlagOff();

                        _CloseMenuWindow();
                    }
                    else
                    {
                        // ショプ誘導ダイアログ画面に遷移
                        m_pDialogBoxObj.SetActive(true);
                        m_pDialogBoxMng.Initialize(BtnType.ShopBtn, m_pMsg.GetText(Msg.DLG_GOTO_SHOP_TITLE), m_pMsg.GetText(Msg.DLG_GOTO_SHOP_MSG_01, m_pMsg.GetText(Msg.IFO_CRYSTAL_NAME)));
                        // The shop prompt reuses the scene dialog; UpgradeGotoShopWindow handles
                        // its shop and close buttons.
                        m_eState = MapEditorProc.MapEditorState.UpgradeGotoShopWindow;
                    }
                }
                else if (m_pDialogBoxMng.IsClose())
                {
                    m_pDialogBoxMng.AllFlagOff();
                    // Closing the purchase dialog buys nothing and closes the menu window.
                    _CloseMenuWindow();
                }
                break;

            case MapEditorProc.MapEditorState.AlchemyMenu:
                {
                    // Close and End both finish the alchemy menu, and in either case the costs
                    // collected by the menu are spent below.
                    if (m_pFacilityMenuMng.IsClose() ||
                        m_pFacilityMenuMng.IsEnd())
                    {
                        // An alchemy job is given a free worker if there is one; if none is free,
                        // the job starts without one.
                        if (m_pFacilityMenuMng.IsAlchemyStart())
                        {
                            CharaBaseClass pFreeworker = this._GetFreeWorker();
                            if (pFreeworker != null)
                            {
                                // InitWorkerState is given the facility being edited, so the free
                                // worker is set to work on it.
                                pFreeworker.InitWorkerState(m_pNewObjectBaseClass);
                            }
                        }

                        // コスト削除
                        List<UseAssetCostItem> pCostList = m_pFacilityMenuMng.GetCostList();
                        // Costs collected by the facility menu are spent only when the menu ends.
                        // Crystal costs are also synced as a purchase.
                        for (int i = 0; i < pCostList.Count; ++i)
                        {
                            m_pGlobalVal.UseAssetCost(pCostList[i].CostKind, pCostList[i].CostNum, true);

                            if (pCostList[i].CostKind == AssetCostKind.Crystal)
                            {
                                m_pAutoUploadProc.AddSyncUseCrystal(pCostList[i].CostNum, CrystalKind.Buy, (int)pCostList[i].GetCrystalBuyTarget());
                            }
                        }
                        // ClearCostList empties the list after it has been spent, so the same
                        // costs are not charged again the next time the menu ends.
                        m_pFacilityMenuMng.ClearCostList();
                        m_pFacilityMenuMng.ReleaseButton();

                        m_pDialogBoxMng.AllFlagOff();

                        _CloseMenuWindow();
                    }
                    else if (m_pFacilityMenuMng.IsShop())
                    {
                        // Asking for the shop closes the alchemy menu and opens the treasure tab,
                        // without spending the collected costs.
                        _CloseMenuWindow();
                        m_eDispShopType = ShopMenuDisp.ShopTreasure;
                        m_eState = MapEditorProc.MapEditorState.ShopMenuInit;
                    }
                }
                break;

            case MapEditorProc.MapEditorState.Standby:
                {
                    // バトルメッセージ表示
                    if (this.IsTimeUpMessage())
                    {
                        // Compares battle time at the previous and the current fortress level. The
                        // values are divided by 30 to get seconds, which suggests they are frame
                        // counts; example: 5400 / 30 = 180 s.
                        int nBeforeSec = FacilityItemManager.Instance.GetBattleTime(
                            m_pMapMng.GetFacilityData(FacilityType.Fortress).GetLevel() - 1);
                        int nAfterSec = FacilityItemManager.Instance.GetBattleTime(
                            m_pMapMng.GetFacilityData(FacilityType.Fortress).GetLevel());
                        // The message is shown only when the fortress level changed the battle
                        // time.
                        if (nBeforeSec != nAfterSec)
                        {
                            // Integer division drops any remainder, so 5429 also gives 180
                            // seconds.
                            System.TimeSpan beforeSpan = new System.TimeSpan(0, 0, nBeforeSec / 30);
                            System.TimeSpan afterSpan = new System.TimeSpan(0, 0, nAfterSec / 30);

                            // IsDispTimeSecond decides for each span whether seconds appear in the
                            // text.
                            string strBeforeSpan = m_pGlobalVal.GetTimeStr(
                                beforeSpan,
                                m_pGlobalVal.IsDispTimeSecond(beforeSpan),
                                false,
                                false,
                                false,
                                false);
                            string strAfterSpan = m_pGlobalVal.GetTimeStr(
                                afterSpan,
                                m_pGlobalVal.IsDispTimeSecond(afterSpan),
                                false,
                                false,
                                false,
                                false);


                            m_pMessageBoxMng.InitMessage(m_pMsg.GetText(Msg.DLG_BATTLE_TIME_UP_MSG,
                                strBeforeSpan,
                                strAfterSpan));
                        }
                        // The flag is cleared even when the times are the same, so the check runs
                        // once.
                        this.SetTimeUpMessage(false);
                    }

                    //ヴィータ施設が壊れているかの判定
                    if (m_bIsRecoveryFacility)
                    {
                        System.DateTime timePresent = GlobalVariable.Instance.GetNowTime();
                        if (timePresent >= m_tRecoveryFacilityTime)
                        {
                            // RecoveryFacility runs once; clearing m_bIsRecoveryFacility stops the
                            // check until FadeIn sets a new deadline.
                            m_pMapMng.RecoveryFacility();
                            m_bIsRecoveryFacility = false;
                        }
                    }

                    // An open sub menu or side button takes priority over the back key and every
                    // other button this frame.
                    if (m_pSubEditorMenuMng.IsSubMenu() || m_pSubEditorMenuMng.IsSideBtn())
                    {
                        m_pSubEditorMenuMng.Reset(this);
                        m_eState = MapEditorProc.MapEditorState.SubEditorMenu;
                        m_pGlobalVal.ResetTime();
                        m_pMapMng.SetCollectButtonTouch(false);
                        return;
                    }
                    // BackKeyチェック
                    else if (m_pGlobalVal.IsPressBackKey())
                    {
                        // The back key opens an exit question in the scene dialog, and EndMessage
                        // handles the answer.
                        m_pDialogBoxObj.SetActive(true);
                        m_pDialogBoxMng.Initialize(
                            BtnType.SelectBtn,
                            MessageManager.Instance.GetText(Msg.IFO_GAME_END_TITLE),
                            MessageManager.Instance.GetText(Msg.IFO_GAME_END_MSG));
                        m_eState = MapEditorProc.MapEditorState.EndMessage;
                        m_pGlobalVal.ResetTime();
                        return;
                    }

                    if (m_eSelectButton != TouchObject.None)
                    {
                        // Each case sets what follows the press; the shared code after this switch
                        // clears the button, resets the timer and ends the frame.
                        switch (m_eSelectButton)
                        {
                            case TouchObject.ShopBtn:
                                m_eDispShopType = ShopMenuDisp.ShopTopMenu;
                                m_eState = MapEditorProc.MapEditorState.ShopMenuInit;
                                m_eSelectButton = TouchObject.None;
                                m_pMapMng.SetCollectButtonTouch(false);
                                break;

                            case TouchObject.BattleBtn:
                                {
                                    // m_eSelectButton is cleared early because this case can break
                                    // out before the common reset below.
                                    m_eSelectButton = TouchObject.None;

                                    // 騎士と弓兵の雇用状態を戻す。（チュートリアルだから特別処理）
                                    if (m_pTutorialMng.GetNowParam() == TutorialParam.BATTLE_BTN)
                                    {
                                        // The tutorial battle button grants three knights
                                        // (Single1) or three archers (Single2) if none are hired,
                                        // and clears hero wait times, so the tutorial battle is
                                        // always possible.
                                        if (m_pTutorialMng.GetTutorialType() == Tutorial.Single1)
                                        {
                                            // シングルプレイチュートリアル（騎士）
                                            EmploymentUnitInfo employ = GlobalVariable.Instance.GetEmploymentUnit(CharacterType.PC_KNIGHT);
                                            if (employ == null)
                                            {
                                                // Three AddEmploymentUnit calls add three knights,
                                                // but only when no knight employment record exists
                                                // at all.
                                                GlobalVariable.Instance.AddEmploymentUnit(CharacterType.PC_KNIGHT);
                                                GlobalVariable.Instance.AddEmploymentUnit(CharacterType.PC_KNIGHT);
                                                GlobalVariable.Instance.AddEmploymentUnit(CharacterType.PC_KNIGHT);
                                            }
                                        }
                                        else if (m_pTutorialMng.GetTutorialType() == Tutorial.Single2)
                                        {
                                            // シングルプレイ用チュートリアル（弓兵）
                                            EmploymentUnitInfo employ = GlobalVariable.Instance.GetEmploymentUnit(CharacterType.PC_ARCHER);
                                            if (employ == null)
                                            {
                                                GlobalVariable.Instance.AddEmploymentUnit(CharacterType.PC_ARCHER);
                                                GlobalVariable.Instance.AddEmploymentUnit(CharacterType.PC_ARCHER);
                                                GlobalVariable.Instance.AddEmploymentUnit(CharacterType.PC_ARCHER);
                                            }

                                            // Every possessed hero has its wait time set to now;
                                            // the loop bound is read again from
                                            // GetPossessHeroDataNum on each pass.
                                            for (int nidx = 0; nidx < GlobalVariable.Instance.GetPossessHeroDataNum(); nidx++)
                                            {
                                                GlobalVariable.Instance.GetPossessHeroData(nidx).SetWaitTime(GlobalVariable.Instance.GetNowTime());
                                            }
                                        }
                                    }

                                    GlobalVariable.Instance.UpdateOffenceCapacity();
                                    // Offence capacity is updated and the employ list rebuilt from
                                    // the current hires before it is counted below.
                                    UnitManager.Instance.CreateEmployUnitList();

                                    // チュートリアルの初めと殆ど同じ状態の時は雇用をさせる
                                    if (UnitManager.Instance.GetEmployAllUnitNum() <= 0)
                                    {
                                        // With nothing hired, a message asks the player to hire
                                        // first and the battle menu is not opened.
                                        m_pMessageBoxMng.InitMessage(m_pMsg.GetText(Msg.DLG_PLEASE_EMPLOY_MSG));
                                        m_eSelectButton = TouchObject.None;
                                        // This break leaves the inner switch; the code after it
                                        // still clears the button, resets the timer and ends the
                                        // frame.
                                        break;
                                    }

                                    if (m_pTutorialMng.GetNowParam() == TutorialParam.BATTLE_BTN)
                                    {
                                        m_pTutorialUI.YajirushiOff();
                                        m_pTutorialMng.NextStep();
                                    }
                                    m_pMapMng.SetCollectButtonTouch(false);
                                    _SetBattleMenuUI(true);
                                    // During the Multi tutorial the multiplayer button is enabled,
                                    // then shown locked again while the tutorial index is from
                                    // Single1 up to, but not including, PreMulti.
                                    if (m_pGlobalVal.GetPlayerInfo().IsTutorialProgress(Tutorial.Multi))
                                    {
                                        // The multiplayer button is first made usable: its sprite,
                                        // collider and scale effect are all switched on.
                                        m_pButtonList[(int)TouchObject.MultiPlayBtn].GetComponent<UISprite>().spriteName = "icon_0048";
                                        m_pButtonList[(int)TouchObject.MultiPlayBtn].GetComponent<Collider>().enabled = true;
                                        m_pButtonList[(int)TouchObject.MultiPlayBtn].GetComponent<UIButtonScale>().enabled = true;
                                        // The tutorial index is cast to the Tutorial enum and
                                        // compared by value, so this range relies on the enum
                                        // order from Single1 to PreMulti.
                                        if (Tutorial.Single1 <= (Tutorial)m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() &&
                                            (Tutorial)m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() < Tutorial.PreMulti)
                                        {
                                            m_pButtonList[(int)TouchObject.MultiPlayBtn].GetComponent<UISprite>().spriteName = "tutorial_06";
                                            m_pButtonList[(int)TouchObject.MultiPlayBtn].GetComponent<Collider>().enabled = false;
                                            m_pButtonList[(int)TouchObject.MultiPlayBtn].GetComponent<UIButtonScale>().enabled = false;
                                        }
                                    }
                                    m_eState = MapEditorProc.MapEditorState.BattleSelectMenu;
                                }
                                break;

                            case TouchObject.ReplayBtn:
                                m_eSelectButton = TouchObject.None;

                                m_pInfomationUiObj.SetActive(false);
                                m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                                m_pTopMenuObj.SetActive(false);
                                m_pBattleLevelSelMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                                m_pBattleLevelSelMenuObj.SetActive(false);
                                m_pSubEditorMenuObj.SetActive(false);

                                // SendAllData flushes pending changes before the battle log menu
                                // opens.
                                m_pAutoUploadProc.SendAllData();

                                m_pBattleLogMenuObj.SetActive(true);
                                m_pBattleLogMenuMng.Initialize();

                                m_pMapMng.SetCollectButtonTouch(false);

                                // チュートリアル通知
                                if (m_pTutorialMng.GetNowAction() == TutorialAction.WAIT &&
                                    m_pTutorialMng.GetNowParam() == TutorialParam.REPLAY_BTN)
                                {
                                    m_pTutorialMng.YajirushiOff();
                                    m_pTutorialMng.NextStep();
                                }

                                m_eState = MapEditorProc.MapEditorState.BattleLogMenu;
                                break;

                            case TouchObject.FriendBtn:
                            case TouchObject.RankingBtn:
                                m_pInfomationUiObj.SetActive(false);
                                m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                                m_pTopMenuObj.SetActive(false);
                                m_pBattleLevelSelMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                                m_pBattleLevelSelMenuObj.SetActive(false);
                                m_pSubEditorMenuObj.SetActive(false);

                                m_pAutoUploadProc.SendAllData();

                                // Ranking is the default; only the friend button switches it to
                                // Friend, since both buttons share this case.
                                FriendRankingMenuType eType = FriendRankingMenuType.Ranking;
                                if (m_eSelectButton == TouchObject.FriendBtn)
                                {
                                    eType = FriendRankingMenuType.Friend;
                                }
                                m_pFriendRankingMenuObj.SetActive(true);
                                m_pFriendRankingMenuMng.Initialize(eType);

                                m_eState = MapEditorProc.MapEditorState.FriendRankingMenu;
                                m_pMapMng.SetCollectButtonTouch(false);
                                break;

                            case TouchObject.StorageMenuBtn:
                            {
                                // nNum adds up the item counts of all storage entries, so entries
                                // holding zero items do not count.
                                int nNum = 0;
                                // The storage menu opens only when the total item count is
                                // positive; otherwise the button does nothing.
                                for (int i = 0; i < m_pGlobalVal.GetStorageItemNum(); ++i)
                                {
                                    StorageSaveItem item = m_pGlobalVal.GetStorageItem(i);
                                    nNum += item.GetNum();
                                }
                                if (0 < nNum)
                                {
                                    m_pInfomationUiObj.SetActive(false);
                                    m_pTopMenuObj.BroadcastMessage(
                                        "inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                                    m_pTopMenuObj.SetActive(false);
                                    m_pBattleLevelSelMenuObj.BroadcastMessage(
                                        "inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                                    m_pBattleLevelSelMenuObj.SetActive(false);
                                    m_pSubEditorMenuObj.SetActive(false);

                                    m_pStorageMenuObj.SetActive(true);
                                    m_pStorageMenuMng.Initialize();
                                    // Opening the storage menu leaves the state at Standby;
                                    // m_bStorageMenu makes Standby poll the storage menu on later
                                    // frames.
                                    m_bStorageMenu = true;
                                }
                                // With an empty storage nothing opens, and the press is still
                                // consumed by the shared code after the switch.
                                break;
                            }

                            case TouchObject.ProfileBtn:
                                m_pInfomationUiObj.SetActive(false);
                                m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                                m_pTopMenuObj.SetActive(false);
                                m_pBattleLevelSelMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                                m_pBattleLevelSelMenuObj.SetActive(false);
                                m_pSubEditorMenuObj.SetActive(false);

                                m_pProfileMenuObj.SetActive(true);
                                // MyPage is opened with an empty user ID, while the battle log and
                                // ranking paths open UserPage with an ID.
                                m_pProfileMenuMng.Initialize(PageType.MyPage, string.Empty);
                                m_eState = MapEditorProc.MapEditorState.Profile;
                                m_pMapMng.SetCollectButtonTouch(false);
                                break;

                            case TouchObject.AddCrystalBtn:
                                m_eDispShopType = ShopMenuDisp.ShopTreasure;
                                m_eState = MapEditorProc.MapEditorState.ShopMenuInit;
                                m_eSelectButton = TouchObject.None;
                                m_pMapMng.SetCollectButtonTouch(false);
                                break;

                            case TouchObject.GoldDetail:
                            case TouchObject.ManaDetail:
                            case TouchObject.ResourceDetail:
                                {
                                    // The gold button is the default parent; mana and resource
                                    // replace both the parent and the cost kind.
                                    GameObject pDetailParent = m_pButtonList[(int)TouchObject.GoldDetail];
                                    AssetCostKind eAssetCost = AssetCostKind.Gold;
                                    if (m_eSelectButton == TouchObject.ManaDetail)
                                    {
                                        eAssetCost = AssetCostKind.Mana;
                                        pDetailParent = m_pButtonList[(int)TouchObject.ManaDetail];
                                    }
                                    else if (m_eSelectButton == TouchObject.ResourceDetail)
                                    {
                                        eAssetCost = AssetCostKind.Resource;
                                        pDetailParent = m_pButtonList[(int)TouchObject.ResourceDetail];
                                    }

                                    // The window is loaded from Resources and made a child of the
                                    // pressed button, so it is positioned relative to that button.
                                    m_pDetailWindowObj = (GameObject)Instantiate(Resources.Load("Prefab/UI/DetailWindow"));
                                    m_pDetailWindowObj.GetComponent<DetailWindowManager>().Initialize(eAssetCost);
                                    m_pDetailWindowObj.transform.parent = pDetailParent.transform;
                                    // The local offset is applied after parenting, and the scale
                                    // is reset to 1 so the parent's scale does not carry over.
                                    m_pDetailWindowObj.transform.localPosition = new Vector3(-20.0f, -130.0f, 0.0f);
                                    m_pDetailWindowObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                                    m_eState = MapEditorProc.MapEditorState.DetailWindow;
                                    m_eSelectButton = TouchObject.None;
                                    m_pMapMng.SetCollectButtonTouch(false);
                                }
                                break;

                            case TouchObject.AddStamina:
                                // The stamina dialog is offered only below the stamina limit of 3.
                                if (m_pGlobalVal.GetPlayerInfo().GetStaminaNum() < 3)
                                {
                                    // The stamina dialog prefab is parented under m_pAnchorObj at
                                    // the origin with unit scale.
                                    m_pStaminaDlgObj = (GameObject)Instantiate(Resources.Load("Prefab/UI/StaminaDialogBox"));
                                    m_pStaminaDlgObj.transform.parent = m_pAnchorObj.transform;
                                    m_pStaminaDlgObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                                    m_pStaminaDlgObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                                    m_pStaminaDlgMng = m_pStaminaDlgObj.GetComponent<StaminaDialogBoxManager>();
                                    m_pStaminaDlgMng.Initialize();

                                    m_eState = MapEditorProc.MapEditorState.StaminaDlg;
                                    m_pMapMng.SetCollectButtonTouch(false);
                                }
                                break;

                            case TouchObject.PromotionBtn:
                                {
                                    m_eSelectButton = TouchObject.None;

                                    m_pInfomationUiObj.SetActive(false);
                                    m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                                    m_pTopMenuObj.SetActive(false);
                                    m_pBattleLevelSelMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                                    m_pBattleLevelSelMenuObj.SetActive(false);
                                    m_pSubEditorMenuObj.SetActive(false);

                                    m_pAutoUploadProc.SendAllData();

                                    m_pNewsMenuObj.SetActive(true);
                                    // The promotion page opens in the news window; Promotion then
                                    // watches it for close or for a dialog request.
                                    m_pNewsMenuMng.Initialize(WebViewStyle.Startup, "http://www.news.example/promotion/main_page.html");

                                    m_pMapMng.SetCollectButtonTouch(false);
                                    m_eState = MapEditorProc.MapEditorState.Promotion;
                                }
                                break;
                        }

                        // Every button press ends the frame here, so touch handling is not run on
                        // the same tap.
                        m_eSelectButton = TouchObject.None;
                        m_pGlobalVal.ResetTime();
                        return;
                    }

                    if (m_bStorageMenu == true)
                    {
                        // 終了
                        if (m_pStorageMenuMng.IsClose())
                        {
                            // The flag is cleared first so this block stops polling the storage
                            // menu.
                            m_bStorageMenu = false;
                            _CloseMenuWindow();
                            m_pGlobalVal.ResetTime();
                            return;
                        }
                        else if (m_pStorageMenuMng.IsFullEditMode()) {
                            // Full edit mode leaves through Fade, and End loads the full edit
                            // scene because m_bFullEditMode is set.
                            m_bFullEditMode = true;
                            m_pAutoUploadProc.SendAllData();

                            m_eState = MapEditorProc.MapEditorState.Fade;
                            _StartTransitionIn();
                            return;
                        }
                        // 施設選択された時
                        else if (m_pStorageMenuMng.IsSelect())
                        {
                            float fNewObjLookX = 0.0f;
                            // fNewObjArrowY is the Z offset of the arrow and X mark, and
                            // fNewObjLookX lowers them from a height of 10. Example: a trap gives
                            // LookX 4, so the markers sit 6 units above the facility and 5 units
                            // toward -Z.
                            float fNewObjArrowY = -5.0f;
                            OperationMenuMode eOperationMode = OperationMenuMode.Create;

                            // The storage selection is copied into fields rather than locals, so
                            // the stored index, type, time, monument and boost time outlive this
                            // frame.
                            m_iStorageIndex = m_pStorageMenuMng.GetSelectFacilityIndex();
                            m_eStorageFctType = m_pStorageMenuMng.GetSelectFacilityType();
                            int nType = m_pStorageMenuMng.GetSelectFacilityLevel();
                            m_tStorageFctTime = m_pStorageMenuMng.GetSelectFacilityTime();
                            m_eStorageMonument = m_pStorageMenuMng.GetSelectMonumentType();
                            m_tStorageBoostTime = m_pStorageMenuMng.GetSelectFacilityBoostTime();

                            m_pWidthLimitMng.SetDisp();

                            // A facility taken from storage is placed at the world point under the
                            // centre of the screen.
                            Vector3 vCreatePos = new Vector3(
                                Screen.width * 0.5f,
                                Screen.height * 0.5f,
                                m_vCameraPos.z);
                            // ScreenToWorldPoint uses the camera z kept in m_vCameraPos as the
                            // depth, giving the world point at the centre of the screen.
                            Vector3 vCreatePosEnd = Camera.main.ScreenToWorldPoint(vCreatePos);

                            // 施設生成
                            m_pNewObject = m_pMapMng.CreateFacility(
                                vCreatePosEnd.x,
                                vCreatePosEnd.y,
                                m_eStorageFctType, nType, false, false);
                            // The stored level nType is passed to CreateFacility, unlike the shop
                            // path, which always creates level 0.
                            m_pNewObjectBaseClass = m_pNewObject.GetComponent<FacilityBaseClass>();

                            // Blocks get the full edit set-up and a lower marker offset. Traps
                            // restore their stored use state.
                            if (m_pMapMng.IsBlockType(m_eStorageFctType))
                            {
                                // 土地ブロックの場合の処理
                                m_pNewObjectBaseClass.Initialize(m_eStorageFctType, nType);
                                m_pNewObjectBaseClass.InitFacility();
                                m_pNewObjectBaseClass.InitEditMode();
                                m_pNewObjectBaseClass.SetBlockType(m_eStorageFctType);
                                // For a block, the markers are lowered by the block height minus
                                // 2.
                                fNewObjLookX = m_pMapMng.GetBlockHeight() - 2.0f;
                                m_pOparationMenuMng.SetStairsBtn(true);
                                this.SetStageLimit();
                            }
                            else if (m_pNewObjectBaseClass.IsTrapObject())
                            {
                                // トラップ
                                fNewObjLookX = 4.0f;
                                m_pNewObjectBaseClass.SetTrapUse(m_pStorageMenuMng.IsUse());
                                m_pNewObjectBaseClass.DispTrap();
                            }

                            // Every stored facility, blocks included, then gets InitFacility and
                            // InitEditWaitingMode; blocks were already given InitFacility and
                            // InitEditMode above.
                            m_pNewObjectBaseClass.InitFacility();
                            m_pNewObjectBaseClass.InitEditWaitingMode();

                            // 矢印移動
                            Vector3 vArrow = new Vector3(0.0f, 10.0f - fNewObjLookX, fNewObjArrowY);
                            m_pNewObjectArrow.transform.parent = m_pNewObject.transform;
                            m_pNewObjectXmark.transform.parent = m_pNewObject.transform;
                            m_pNewObjectArrow.transform.position = m_pNewObject.transform.position + vArrow;
                            m_pNewObjectXmark.transform.position = m_pNewObject.transform.position + vArrow;
                            // A facility from storage starts with the arrow hidden and the X mark
                            // shown.
                            m_pNewObjectArrow.SetActive(false);
                            m_pNewObjectXmark.SetActive(true);

                            // 施設メニューを閉じる
                            m_pFacilityMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                            m_pFacilityMenuObj.SetActive(false);
                            m_pInfomationUiObj.SetActive(true);
                            m_pOparationMenuObj.SetActive(true);
                            m_pOparationMenuMng.SetMenuMode(eOperationMode);
                            // SetMenuMode is called twice: first with the create mode, then with
                            // the current tutorial param and the facility.
                            m_pOparationMenuMng.SetFacilityName(m_pNewObjectBaseClass);

                            // チュートリアル
                            m_pOparationMenuMng.SetMenuMode(m_pTutorialMng.GetNowParam(), m_pNewObjectBaseClass);

                            m_pMapMng.DispAttackZoc(true);
                            m_pNewObjectBaseClass.ChangeZocType(true);
                            // A facility from storage is always movable; only the shop path sets
                            // m_bCanNotMove, for fixed tutorial placements.
                            m_bCanNotMove = false;

                            m_pMapMng.SetCollectButtonTouch(true);
                            m_eState = MapEditorState.CreateObj;

                            m_pStorageMenuObj.SetActive(false);
                        }
                    }

                    // 操作に制限をかける
                    if (m_pInputMng.IsTouchGUI() == false)
                    {
                        // Touch handling applies only when the touch is not on the GUI. Pressing a
                        // free-walking maid starts a maid drag.
                        if (m_pInputMng.GetState() == InputManager.State.Begin)
                        {
                            // A tutorial that blocks touch makes this break out, which skips maid
                            // selection but still runs camera control and ResetTime.
                            if (m_pTutorialMng.IsNotTouch())
                            {
                                break;
                            }

                            // The previous maid selection is cleared on every press, before the
                            // raycast.
                            m_bMaidMoveMode = false;
                            m_pTouchMaidObject = null;
                            m_pTouchMaidClass = null;

                            // マウスの位置に移動
                            Vector3 vMousePos = m_pInputMng.GetTouchPos();
                            vMousePos.z = -10.0f;
                            Ray mousePointRay = Camera.main.ScreenPointToRay(vMousePos); //スクリーン座標から変換

                            // 施設選択
                            if (Physics.Raycast(mousePointRay, out m_Hit, 100) &&
                                m_pDdmrManager.GetFreeWalkMaid(m_Hit.collider.gameObject))
                            {
                                // The ray length is 100, and the hit must be a free-walking maid
                                // for MaidMove to start; the press position is saved for that
                                // state.
                                m_vTouchMaidPos = m_pInputMng.GetTouchPos();
                                m_pTouchMaidObject = m_Hit.collider.gameObject;
                                m_pTouchMaidClass = m_pTouchMaidObject.GetComponent<maid>();
                                m_eState = MapEditorState.MaidMove;
                            }
                        }
                        else if (m_pInputMng.GetState() == InputManager.State.Ended)
                        {
                            // チュートリアル
                            if (m_pTutorialMng.IsNotTouch())
                            {
                                break;
                            }

                            // 移動なしでメニュー範囲に来たら上に当たる前にレイキャストしてしまうので再度確認
                            if (m_eCameraState == MapEditorCameraState.None &&
                                m_bStorageMenu == false)
                            {
                                // The touched object and its base class are cleared before each
                                // release raycast.
                                m_pTouchObject = null;
                                m_pTouchModelBaseClass = null;

                                // マウスの位置に移動
                                Vector3 vMousePos = m_pInputMng.GetTouchPos();
                                vMousePos.z = -10.0f;
                                Ray mousePointRay = Camera.main.ScreenPointToRay(vMousePos); //スクリーン座標から変換

                                // 施設選択
                                if (Physics.Raycast(mousePointRay, out m_Hit, 100))
                                {
                                    // Whatever the ray hits becomes m_pNewObject even without a
                                    // FacilityBaseClass, in which case GetComponent leaves the
                                    // base class null and TouchSelectObject decides what to do.
                                    m_pNewObject = m_Hit.collider.gameObject;
                                    m_pNewObjectBaseClass = m_pNewObject.GetComponent<FacilityBaseClass>();

                                    // Blocks that are under an obstacle waiting to be removed
                                    // cannot be selected, and the selection is cleared.
                                    if (m_pNewObjectBaseClass &&
                                        m_pMapMng.IsBlockOnRemovalObstacle(m_pNewObjectBaseClass))
                                    {
                                        m_pNewObject = null;
                                        m_pNewObjectBaseClass = null;
                                        // This return skips camera control and ResetTime for the
                                        // frame.
                                        return;
                                    }

                                    TouchSelectObject(m_Hit.collider.gameObject);
                                }
                            }
                            // マウスから指を離した時にカメラが停止していたらメニューを閉じる
                            else if (m_eCameraState == MapEditorCameraState.None &&
                                m_bStorageMenu == true)
                            {
                                if (m_pStorageMenuMng.IsWindowTouch() == false)
                                {
                                    // A release outside the storage window closes it as if its
                                    // close button were clicked.
                                    m_pStorageMenuMng.CloseButtonClick();
                                }
                            }
                        }
                    }
                }
                break;

            // ショプメニュー初期化
            case MapEditorProc.MapEditorState.ShopMenuInit:
                {
                    // ShopMenuInit lasts one frame: it resets the shop to m_eDispShopType, hides
                    // the other menus and moves to ShopMenu.
                    m_pShopMenuObj.SetActive(true);
                    m_pShopMenuMng.Reset(m_eDispShopType);

                    m_pInfomationUiObj.SetActive(false);
                    m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                    m_pTopMenuObj.SetActive(false);
                    m_pFacilityMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                    m_pFacilityMenuObj.SetActive(false);
                    m_pSubEditorMenuObj.SetActive(false);
                    m_eState = MapEditorProc.MapEditorState.ShopMenu;

                    // チュートリアル
                    if (m_pTutorialMng.GetNowParam() == TutorialParam.SHOP_BTN)
                    {
                        // In the tutorial, the 2D arrow that pointed at the shop button is
                        // destroyed once the shop opens.
                        m_pTutorialMng.NextStep();
                        Destroy(m_pTutorialArrow2D);
                        m_pTutorialArrow2D = null;
                    }
                }
                break;

            // ショップメニュー
            case MapEditorProc.MapEditorState.ShopMenu:
                {
                    if (m_pShopMenuMng.IsEnd())
                    {
                        // Each product category maps to the matching facility menu kind; any other
                        // item is treated as back.
                        switch (m_pShopMenuMng.GetMenuItem())
                        {
                            case ShopMenuItem.Treasure:
                                m_eShopMenuKind = FacilityAssetMenuKind.Treasure;
                                m_eState = MapEditorProc.MapEditorState.FacilityMenuInit;
                                break;

                            case ShopMenuItem.Factory:
                                m_eShopMenuKind = FacilityAssetMenuKind.Factory;
                                m_eState = MapEditorProc.MapEditorState.FacilityMenuInit;
                                break;

                            case ShopMenuItem.Decoration:
                                m_eShopMenuKind = FacilityAssetMenuKind.Decoration;
                                m_eState = MapEditorProc.MapEditorState.FacilityMenuInit;
                                break;

                            case ShopMenuItem.Offense:
                                m_eShopMenuKind = FacilityAssetMenuKind.Offense;
                                m_eState = MapEditorProc.MapEditorState.FacilityMenuInit;
                                break;

                            case ShopMenuItem.Defense:
                                m_eShopMenuKind = FacilityAssetMenuKind.Defense;
                                m_eState = MapEditorProc.MapEditorState.FacilityMenuInit;
                                break;

                            case ShopMenuItem.Shield:
                                m_eShopMenuKind = FacilityAssetMenuKind.Shield;
                                m_eState = MapEditorProc.MapEditorState.FacilityMenuInit;
                                break;

                            default:// 戻る
                                {
                                    m_pShopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                                    m_pShopMenuObj.SetActive(false);

                                    m_pInfomationUiObj.SetActive(true);
                                    m_pTopMenuObj.SetActive(true);
                                    m_pSubEditorMenuObj.SetActive(true);
                                    // Leaving the shop resets the shop type to the top menu.
                                    m_eDispShopType = ShopMenuDisp.ShopTopMenu;

                                    m_pMapMng.SetCollectButtonTouch(true);
                                    m_eState = MapEditorState.Standby;
                                }
                                break;
                        }
                    }
                }
                break;

            // 施設メニュー初期化
            case MapEditorProc.MapEditorState.FacilityMenuInit:
                // FacilityMenuInit lasts one frame and hands m_eShopMenuKind to the facility menu
                // before hiding the shop.
                m_pFacilityMenuObj.SetActive(true);
                m_pFacilityMenuMng.Reset(m_eShopMenuKind);

                m_pShopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                m_pShopMenuObj.SetActive(false);

                m_eState = MapEditorProc.MapEditorState.FacilityMenu;
                break;

            // 施設メニュー
            case MapEditorProc.MapEditorState.FacilityMenu:
                {
                    if (m_pFacilityMenuMng.IsEnd())
                    {
                        // The item is looked up before the branches run; for Back or a cancel it
                        // may be null.
                        m_eNewItemID = m_pFacilityItemMng.GetItem(m_eShopMenuKind, m_pFacilityMenuMng.GetSelectItem());

                        if (m_pFacilityMenuMng.IsBack())
                        {
                            m_eDispShopType = ShopMenuDisp.ShopTopMenu;
                            m_eState = MapEditorProc.MapEditorState.ShopMenuInit;
                        }
                        // チュートリアルやりなおし
                        else if (m_pFacilityMenuMng.IsRestart())
                        {
                            // Restarting the tutorial from the facility menu stops uploads and
                            // returns to Title through ErrorFade.
                            m_pAutoUploadProc.StopAutoUpdate();
                            m_pAutoUploadProc.ClearData();

                            m_pFadeMng.StartBlackFadeOut(1.0f);
                            m_eState = MapEditorProc.MapEditorState.ErrorFade;
                        }
                        else if (m_pFacilityMenuMng.GetSelectItem() == "Worker")
                        {
                            // The worker item adds the number of workers its data says, then
                            // returns to Standby and syncs.
                            for (int i = 0; i < (int)m_pFacilityMenuMng.GetSelectItemData().GetAddWorkerNum(); ++i)
                            {
                                _AddWorker();
                            }
                            // The upgrade icons on the map are refreshed after the workers are
                            // added.
                            m_pMapMng.UpdateFacilityUpgradeIcon();

                            m_pFacilityMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                            m_pFacilityMenuObj.SetActive(false);

                            m_pInfomationUiObj.SetActive(true);
                            m_pTopMenuObj.SetActive(true);
                            m_pSubEditorMenuObj.SetActive(true);
                            m_pInfomationMenuMng.Reflesh();
                            m_pMapMng.SetCollectButtonTouch(true);
                            m_eState = MapEditorProc.MapEditorState.Standby;

                            //チュートリアルで雑務補充の仕方がわからないと言われたので次へ
                            if (TutorialManager.Instance.GetNowParam() == TutorialParam.BUY_WORKER_BTN)
                            {
                                m_pTutorialMng.YajirushiOff();
                                m_pTutorialMng.NextStep();
                            }
                            // SendAllData runs last, after the tutorial step has moved.
                            m_pAutoUploadProc.SendAllData();
                        }
                        else if (m_eNewItemID != null)
                        {
                            float fNewObjLookX = 0.0f;
                            float fNewObjArrowY = -5.0f;
                            OperationMenuMode eOperationMode = OperationMenuMode.Create;
                            // By default the X mark is shown and the arrow hidden; the fixed
                            // tutorial placements below swap them.
                            bool bDispArrow = false;
                            bool bDispXmark = true;
                            m_pWidthLimitMng.SetDisp();

                            Vector3 vCreatePos = new Vector3(
                                Screen.width * 0.5f,
                                Screen.height * 0.5f,
                                m_vCameraPos.z);
                            Vector3 vCreatePosEnd = Camera.main.ScreenToWorldPoint(vCreatePos);

                            // 施設生成
                            m_pNewObject = m_pMapMng.CreateFacility(
                                vCreatePosEnd.x,
                                vCreatePosEnd.y,
                                m_eNewItemID.GetFacilityType(),
                                0,
                                false,
                                m_pFacilityMenuMng.IsVitaMonument());
                            m_pNewObjectBaseClass = m_pNewObject.GetComponent<FacilityBaseClass>();

                            if (m_pMapMng.IsBlockType(m_eNewItemID.GetFacilityType()))
                            {
                                // 土地ブロックの場合の処理
                                eOperationMode = OperationMenuMode.CreateStairs;
                                m_pNewObjectBaseClass.Initialize(m_eNewItemID.GetFacilityType(), 0);
                                m_pNewObjectBaseClass.InitFacility();
                                m_pNewObjectBaseClass.InitEditMode();
                                m_pNewObjectBaseClass.SetBlockType(m_eNewItemID.GetFacilityType());
                                fNewObjLookX = m_pMapMng.GetBlockHeight() - 2.0f;
                                m_pOparationMenuMng.SetStairsBtn(true);

                                // Staircase blocks get a child staircase object placed relative to
                                // the block, with its collider turned off so it cannot be touched.
                                if (m_eNewItemID.GetFacilityType() == FacilityType.BlockStaircaseL ||
                                    m_eNewItemID.GetFacilityType() == FacilityType.BlockStaircaseR)
                                {
                                    // The staircase piece is created at 0,0 as a FacilityStart
                                    // facility and then parented to the block.
                                    GameObject staircase = MapManager.Instance.CreateFacility(0, 0, FacilityType.FacilityStart, 0, true);
                                    staircase.name = "Staircase";
                                    staircase.transform.parent = m_pNewObjectBaseClass.transform;
                                    // The staircase sits 11 units below and 1 unit toward -Z of
                                    // the block in local space.
                                    staircase.transform.localPosition = new UnityEngine.Vector3(0.0f, -11.0f, -1.0f);
                                    staircase.transform.localScale = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
                                    staircase.GetComponent<FacilityBaseClass>().InitFacility();
                                    staircase.GetComponent<FacilityBaseClass>().InitEditMode();
                                    staircase.GetComponent<FacilityBaseClass>().SetCollider(false);
                                }

                                this.SetStageLimit();
                            }
                            else if (m_pNewObjectBaseClass.IsTrapObject())
                            {
                                fNewObjLookX = 4.0f;
                            }
                            else if (m_pNewObjectBaseClass.IsMonumentObject())
                            {
                                // Monuments are cast to MonumentClass to set the type chosen in
                                // the menu and create its ball.
                                MonumentClass pMonument = (MonumentClass)m_pNewObjectBaseClass;
                                pMonument.SetMonumentType(m_pFacilityMenuMng.GetMonumentType());
                                pMonument.SetMonumentBall();
                            }

                            // チュートリアル対応
                            if (m_pTutorialMng.IsProcess())
                            {
                                // Tutorial placements are fixed: blocks and pumps go to block
                                // column 21 or 16 in row 1, offset by half a block, and
                                // m_bCanNotMove below locks them there.
                                if (m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_RIGHT_BLOCK_BTN &&
                                    m_eNewItemID.GetFacilityType() == FacilityType.Block)
                                {
                                    // Example: the right block goes to column 21, row 1, shifted
                                    // right by half a block width, and SetBlockPos stores the same
                                    // cell on the facility.
                                    Vector3 vPos = m_pMapMng.GetBlockPoint2WorldPos(21, 1);
                                    vPos.x += m_pMapMng.GetBlockWidth() * 0.5f;
                                    m_pNewObject.transform.localPosition = vPos;
                                    m_pNewObjectBaseClass.SetBlockPos(21, 1);
                                    // Fixed tutorial placements show the arrow and hide the X
                                    // mark.
                                    bDispArrow = true;
                                    bDispXmark = false;
                                }
                                else if (m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_LEFT_BLOCK_BTN &&
                                    m_eNewItemID.GetFacilityType() == FacilityType.Block)
                                {
                                    Vector3 vPos = m_pMapMng.GetBlockPoint2WorldPos(16, 1);
                                    vPos.x += m_pMapMng.GetBlockWidth() * 0.5f;
                                    m_pNewObject.transform.localPosition = vPos;
                                    m_pNewObjectBaseClass.SetBlockPos(16, 1);
                                    bDispArrow = true;
                                    bDispXmark = false;
                                }
                                else if (m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_BTN &&
                                    m_eNewItemID.GetFacilityType() == FacilityType.GoldPomp)
                                {
                                    // The gold pump uses the left cell 16 and the mana pump the
                                    // right cell 21.
                                    Vector3 vPos = m_pMapMng.GetBlockPoint2WorldPos(16, 1);
                                    vPos.x += m_pMapMng.GetBlockWidth() * 0.5f;
                                    m_pNewObject.transform.localPosition = vPos;
                                    m_pNewObjectBaseClass.SetBlockPos(16, 1);
                                    bDispArrow = true;
                                    bDispXmark = false;
                                }
                                else if (m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_BTN &&
                                    m_eNewItemID.GetFacilityType() == FacilityType.ManaPomp)
                                {
                                    Vector3 vPos = m_pMapMng.GetBlockPoint2WorldPos(21, 1);
                                    vPos.x += m_pMapMng.GetBlockWidth() * 0.5f;
                                    m_pNewObject.transform.localPosition = vPos;
                                    m_pNewObjectBaseClass.SetBlockPos(21, 1);
                                    bDispArrow = true;
                                    bDispXmark = false;
                                }
                            }

                            // Blocks were already initialised above. This second Initialize
                            // applies to every type, so blocks are initialised twice.
                            m_pNewObjectBaseClass.Initialize(m_eNewItemID.GetFacilityType(), 0);
                            m_pNewObjectBaseClass.InitFacility();
                            // Every shop item ends in InitEditWaitingMode, as facilities from
                            // storage do.
                            m_pNewObjectBaseClass.InitEditWaitingMode();

                            // 矢印移動
                            Vector3 vArrow = new Vector3(0.0f, 10.0f - fNewObjLookX, fNewObjArrowY);
                            m_pNewObjectArrow.transform.parent = m_pNewObject.transform;
                            m_pNewObjectXmark.transform.parent = m_pNewObject.transform;
                            m_pNewObjectArrow.transform.position = m_pNewObject.transform.position + vArrow;
                            m_pNewObjectXmark.transform.position = m_pNewObject.transform.position + vArrow;
                            m_pNewObjectArrow.SetActive(bDispArrow);
                            m_pNewObjectXmark.SetActive(bDispXmark);

                            // 施設メニューを閉じる
                            m_pFacilityMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                            m_pFacilityMenuObj.SetActive(false);
                            m_pInfomationUiObj.SetActive(true);
                            m_pOparationMenuObj.SetActive(true);
                            m_pOparationMenuMng.SetMenuMode(eOperationMode);
                            m_pOparationMenuMng.SetFacilityName(m_pNewObjectBaseClass);

                            // チュートリアル
                            m_pOparationMenuMng.SetMenuMode(m_pTutorialMng.GetNowParam(), m_pNewObjectBaseClass);

                            m_pMapMng.DispAttackZoc(true);
                            m_pNewObjectBaseClass.ChangeZocType(true);
                            // m_bCanNotMove is reset for each new item and set only for the four
                            // fixed tutorial placements.
                            m_bCanNotMove = false;
                            if (m_pTutorialMng.IsProcess())
                            {
                                if (m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_RIGHT_BLOCK_BTN &&
                                    m_eNewItemID.GetFacilityType() == FacilityType.Block)
                                {
                                    m_bCanNotMove = true;
                                }
                                else if (m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_LEFT_BLOCK_BTN &&
                                    m_eNewItemID.GetFacilityType() == FacilityType.Block)
                                {
                                    m_bCanNotMove = true;
                                }
                                else if (m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_BTN &&
                                    m_eNewItemID.GetFacilityType() == FacilityType.GoldPomp)
                                {
                                    m_bCanNotMove = true;
                                }
                                else if (m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_BTN &&
                                    m_eNewItemID.GetFacilityType() == FacilityType.ManaPomp)
                                {
                                    m_bCanNotMove = true;
                                }
                            }

                            m_pMapMng.SetCollectButtonTouch(true);
                            m_eState = MapEditorState.CreateObj;
                        }
                        else
                        {
                            // A null item that is not Back, Restart or Worker closes the menus and
                            // returns to Standby.
                            this._CloseMenuWindow();
                            m_pFacilityMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                            m_pFacilityMenuObj.SetActive(false);
                            m_pInfomationUiObj.SetActive(true);
                            m_pTopMenuObj.SetActive(true);
                            m_pSubEditorMenuObj.SetActive(true);
                            m_pMapMng.SetCollectButtonTouch(true);
                            m_eState = MapEditorProc.MapEditorState.Standby;
                        }

                        // ReleaseButton runs for every IsEnd outcome.
                        m_pFacilityMenuMng.ReleaseButton();
                    }
                    else if (m_pFacilityMenuMng.IsShop())
                    {
                        _CloseMenuWindow();
                        m_eDispShopType = ShopMenuDisp.ShopTreasure;
                        // The shop request sends the facility menu to the shop's treasure tab.
                        m_eState = MapEditorProc.MapEditorState.ShopMenuInit;
                    }
                }
                break;

            // 召喚メニュー初期化
            case MapEditorProc.MapEditorState.RentalHeroSelMenuInit:
                // BGM再生時のタイムラグを防ぐため1フレーム遅らせる.
                m_eState = MapEditorProc.MapEditorState.RentalHeroSelMenuInitWait;

                // チュートリアル
                if (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.PreMulti)
                {
                    // PreMulti restarts its tutorial from step 0 when the rental hero menu opens.
                    m_pGlobalVal.GetPlayerInfo().SetTutorialStep(0);
                    m_pTutorialMng.InitMode((Tutorial)(m_pGlobalVal.GetPlayerInfo().GetTutorialIndex()));
                    m_pTutorialMng.SetStep(m_pGlobalVal.GetPlayerInfo().GetTutorialStep());
                    m_pTutorialMng.NextStep();

                    m_pInfomationMenuMng.Reflesh();
                }
                if (m_pTutorialMng.GetNowParam() == TutorialParam.MULTIPLAY_BTN)
                {
                    // The multiplayer button step moves on here if the tutorial was waiting on it.
                    m_pTutorialMng.NextStep();
                }
                break;

            case MapEditorProc.MapEditorState.RentalHeroSelMenuInitWait:
                // During the tutorial the menu waits until the hero rental step is reached.
                if (m_pTutorialMng.IsProcess())
                {
                    // This return skips the rest of Update, including camera control; ResetTime is
                    // called here instead so the wait does not trigger the timeout.
                    if (m_pTutorialMng.GetNowParam() != TutorialParam.HERO_RENTAL_MENU)
                    {
                        m_pGlobalVal.ResetTime();
                        return;
                    }
                }

                SoundManager.Instance.StopBGM();
                SoundManager.Instance.PlayBGM((int)BGM_LIST.SELECT_01, true);
                m_pRentalHeroSelMenuObj.SetActive(true);
                m_pRentalHeroSelMenuMng.Reset();

                m_pInfomationUiObj.SetActive(false);
                m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                m_pTopMenuObj.SetActive(false);
                m_pBattleLevelSelMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                m_pBattleLevelSelMenuObj.SetActive(false);
                m_pSubEditorMenuObj.SetActive(false);

                // RentalHeroSelMenuFadeIn only passes on to RentalHeroSelMenu on the next frame.
                m_eState = MapEditorProc.MapEditorState.RentalHeroSelMenuFadeIn;
                break;

            case MapEditorProc.MapEditorState.RentalHeroSelMenuFadeIn:
                m_eState = MapEditorProc.MapEditorState.RentalHeroSelMenu;
                break;

            // 召喚メニュー
            case MapEditorProc.MapEditorState.RentalHeroSelMenu:
                if (m_pRentalHeroSelMenuMng.IsEnd())
                {
                    // 65535 means nothing was selected. Any other value commits the gold matching
                    // cost and goes to battle.
                    if (m_pRentalHeroSelMenuMng.GetSelectID() != 65535)
                    {
                        // The battle is set up as multiplayer at Normal level with event ID -1.
                        m_pGlobalVal.SetEventID(-1);
                        m_pGlobalVal.SetBattlePlayType(BattlePlayType.Multiplaye);
                        m_pGlobalVal.SetBattleLevel(BattleLevel.Normal);
                        // The matching cost is stored for the battle and then paid in gold here.
                        m_pGlobalVal.SetMatchingCost(FacilityItemManager.Instance.GetMatchingCost());
                        // An empty NpcMapData is set for the multiplayer battle.
                        m_pGlobalVal.SetBattleNpcMapData(new NpcMapData());
                        m_pGlobalVal.UseAssetCost(AssetCostKind.Gold, FacilityItemManager.Instance.GetMatchingCost());

                        m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                        m_pTopMenuObj.SetActive(false);
                        m_pSubEditorMenuObj.SetActive(false);

                        SoundManager.Instance.StopSE();

                        // チュートリアル
                        if (m_pTutorialMng.GetNowParam() == TutorialParam.HERO_RENTAL_MENU)
                        {
                            m_pTutorialMng.NextStep();
                        }

                        m_eState = MapEditorState.Fade;
                        _StartTransitionIn();
                    }
                    else
                    {
                        // With no selection the screen goes back through StandbyInit, and the BGM
                        // switches back to EDIT_01.
                        m_eState = MapEditorProc.MapEditorState.StandbyInit;

                        SoundManager.Instance.StopBGM();
                        SoundManager.Instance.PlayBGM((int)BGM_LIST.EDIT_01, true);
                    }
                }
                else if (m_pRentalHeroSelMenuMng.IsShop())
                {
                    _CloseMenuWindow();
                    m_eDispShopType = ShopMenuDisp.ShopTreasure;
                    m_eState = MapEditorProc.MapEditorState.ShopMenuInit;
                }
                break;

            // BattleLevelSelMenuInit opens the level menu and hides the rental hero menu in one
            // frame.
            case MapEditorProc.MapEditorState.BattleLevelSelMenuInit:
                m_pBattleLevelSelMenuObj.SetActive(true);
                m_pBattleLevelSelMenuMng.Reset();

                m_pRentalHeroSelMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                m_pRentalHeroSelMenuObj.SetActive(false);

                m_eState = MapEditorProc.MapEditorState.BattleLevelSelMenu;
                break;

            case MapEditorProc.MapEditorState.BattleLevelSelMenu:
                if (m_pBattleLevelSelMenuMng.IsEnd())
                {
                    // A selected level goes to battle; 65535 returns to Standby.
                    if (m_pBattleLevelSelMenuMng.GetSelectID() != 65535)
                    {
                        // 傭兵フェードイン
                        m_eState = MapEditorProc.MapEditorState.Fade;
                        _StartTransitionIn();

                        m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                        m_pTopMenuObj.SetActive(false);
                        m_pSubEditorMenuObj.SetActive(false);
                    }
                    else
                    {
                        m_eState = MapEditorProc.MapEditorState.StandbyInit;
                    }
                }
                else if (m_pBattleLevelSelMenuMng.IsBack())
                {
                    // Back returns to the rental hero menu setup.
                    m_eState = MapEditorProc.MapEditorState.RentalHeroSelMenuInit;
                }
                break;

            // 雇用メニュー
            case MapEditorProc.MapEditorState.EmployMenu:
                {
                    if (m_pUnitProductionMenuMng.IsEnd())
                    {
                        // The shop state is set after _CloseMenuWindow, so ShopMenuInit is what
                        // runs next frame when the menu asked for the shop.
                        _CloseMenuWindow();

                        if (m_pUnitProductionMenuMng.IsShop())
                        {
                            m_eDispShopType = ShopMenuDisp.ShopTreasure;
                            m_eState = MapEditorProc.MapEditorState.ShopMenuInit;
                        }

                        // The knight and archer hire confirmations move the tutorial on after the
                        // menu closes.
                        if (m_pTutorialMng.GetNowParam() == TutorialParam.KOYOU_KNIGHT_DIALOG_YES_BTN ||
                            m_pTutorialMng.GetNowParam() == TutorialParam.KOYOU_ARCHER_DIALOG_YES_BTN)
                        {
                            m_pTutorialUI.YajirushiOff();
                            m_pTutorialMng.NextStep();
                        }
                    }
                    else if (m_pUnitProductionMenuMng.IsInfo())
                    {
                        m_pUnitProductionMenuObj.SetActive(false);
                        var type = m_pUnitProductionMenuMng.GetSelectCharaType();
                        int nLevel = CharacterManager.Instance.GetUnitLevel(type);
                        // The advanced info menu is opened through the global data with the unit
                        // type, no magic type and the unit's level.
                        GlobalVariable.Instance.ShowAdvancedMenu(type, MagicType.None, nLevel);

                        this.m_pPrevObj = m_pUnitProductionMenuObj;
                        // m_pPrevObj and m_ePrevState let AdvancedInfoMenu's back button reopen
                        // this menu.
                        this.m_ePrevState = this.m_eState;

                        m_pUnitProductionMenuMng.SelectReset();
                        m_eState = MapEditorState.AdvancedInfoMenu;
                    }
                }
                break;

            // 雇用メニュー
            case MapEditorProc.MapEditorState.GuardCampMenu:
                {
                    if (m_pGuardCampMenuMng.IsEnd())
                    {
                        // The explicit cast requires m_pNewObjectBaseClass to be a GuardCampClass
                        // or null.
                        GuardCampClass guardClass = (GuardCampClass)m_pNewObjectBaseClass;
                        if (guardClass != null)
                        {
                            guardClass.ResetWalkAroundUnitList();
                        }

                        _CloseMenuWindow();

                        // This reads the unit production manager's shop flag, not the guard
                        // camp's.
                        if (m_pUnitProductionMenuMng.IsShop())
                        {
                            m_eDispShopType = ShopMenuDisp.ShopTreasure;
                            m_eState = MapEditorProc.MapEditorState.ShopMenuInit;
                        }

                        if (m_pTutorialMng.GetNowParam() == TutorialParam.KOYOU_KNIGHT_DIALOG_YES_BTN)
                        {
                            m_pTutorialUI.YajirushiOff();
                            m_pTutorialMng.NextStep();
                        }
                    }
                    else if (m_pGuardCampMenuMng.IsInfo())
                    {
                        m_pGuardCampMenuObj.SetActive(false);
                        CharacterType type = m_pGuardCampMenuMng.GetSelectCharaType();
                        int nLevel = CharacterManager.Instance.GetUnitLevel(type);
                        GlobalVariable.Instance.ShowAdvancedMenu(type, MagicType.None, nLevel);

                        this.m_pPrevObj = m_pGuardCampMenuObj;
                        this.m_ePrevState = this.m_eState;

                        m_pGuardCampMenuMng.SelectReset();
                        m_eState = MapEditorState.AdvancedInfoMenu;
                    }
                }
                break;

            // ヒーローメニュー
            case MapEditorProc.MapEditorState.HeroMenu:
                {
                    if (m_pHeroMenuMng.IsClose())
                    {
                        _CloseMenuWindow();
                    }
                    else if (m_pHeroMenuMng.IsSelect())
                    {
                        // The selected facility is cast to HeroBaseClass for the info menu.
                        HeroBaseClass pHeroBase = (HeroBaseClass)m_pNewObjectBaseClass;
                        CharacterType charaType = m_pHeroMenuMng.GetCharacterType();

                        // WAIT, REST and SET each open the hero info menu with the matching menu
                        // type; LOCK with a resource lock leads to the unlock dialog instead.
                        if (m_pHeroMenuMng.GetHeroStatus() == HeroStatusType.WAIT)
                        {
                            m_pHeroMenuObj.SetActive(false);
                            m_pHeroInfoMenuObj.SetActive(true);

                            if (m_pTutorialMng.GetNowParam() == TutorialParam.HERO_ITEM_BTN)
                            {
                                m_pTutorialMng.NextStep();
                            }

                            m_pHeroInfoMenuMng.Initialize(pHeroBase, charaType, HeroBaseMenuType.WAIT);
                            m_eState = MapEditorProc.MapEditorState.HeroInfoMenu;
                        }
                        else if (m_pHeroMenuMng.GetHeroStatus() == HeroStatusType.REST)
                        {
                            m_pHeroMenuObj.SetActive(false);
                            m_pHeroInfoMenuObj.SetActive(true);
                            m_pHeroInfoMenuMng.Initialize(pHeroBase, charaType, HeroBaseMenuType.REST);
                            m_eState = MapEditorProc.MapEditorState.HeroInfoMenu;
                        }
                        else if (m_pHeroMenuMng.GetHeroStatus() == HeroStatusType.SET)
                        {
                            m_pHeroMenuObj.SetActive(false);
                            m_pHeroInfoMenuObj.SetActive(true);
                            m_pHeroInfoMenuMng.Initialize(pHeroBase, charaType, HeroBaseMenuType.SET);
                            m_eState = MapEditorProc.MapEditorState.HeroInfoMenu;
                        }
                        else if (m_pHeroMenuMng.GetHeroStatus() == HeroStatusType.LOCK &&
                            m_pHeroMenuMng.IsSelectedHeroLockedByResource() == true)
                        {
                            HeroMenuBtn pSelectedHeroButton = m_pHeroMenuMng.GetSelectedHeroButton();
                            // The unlock cost decides whether the confirm dialog or the shortage
                            // warning is shown.
                            int nUnlockCost = pSelectedHeroButton.GetUnlockCostAmount();

                            // The unlock dialog names the currency. If the cost type is not one of
                            // the four known kinds, an error dialog is shown.
                            if (GlobalVariable.Instance.IsSufficientAssetCost(pSelectedHeroButton.GetUnlockCostType(), nUnlockCost))
                            {
                                // The confirmation text is the unlock message, a newline and the
                                // amount; each branch below then appends the currency name.
                                string strMembershipUnlockResourceConfirmation = MessageManager.Instance.GetText(Msg.HERO_UNLOCK_CONFIRMATION) + "\n" + pSelectedHeroButton.GetUnlockCostAmount();        // ヒーローを雇用する指示を確認
                                string strMembershipUnlockTitle = MessageManager.Instance.GetText(Msg.HERO_UNLOCK_TITLE);

                                if (pSelectedHeroButton.GetUnlockCostType() == AssetCostKind.Gold) {
                                    strMembershipUnlockResourceConfirmation = strMembershipUnlockResourceConfirmation + " " + MessageManager.Instance.GetText(Msg.IFO_GOLD_NAME);
                                        m_pDialogBoxObj.SetActive(true);
                                        m_pDialogBoxMng.Initialize(BtnType.PurchaseBtn, strMembershipUnlockTitle, strMembershipUnlockResourceConfirmation, false, pSelectedHeroButton.GetUnlockCostAmount(), BtnItemType.Gold);                                }
                                else if (pSelectedHeroButton.GetUnlockCostType() == AssetCostKind.Mana) {
                                    strMembershipUnlockResourceConfirmation = strMembershipUnlockResourceConfirmation + " " + MessageManager.Instance.GetText(Msg.IFO_MANA_NAME);
                                    m_pDialogBoxObj.SetActive(true);
                                    m_pDialogBoxMng.Initialize(BtnType.PurchaseBtn, strMembershipUnlockTitle, strMembershipUnlockResourceConfirmation, false, pSelectedHeroButton.GetUnlockCostAmount(), BtnItemType.Mana); }
                                else if (pSelectedHeroButton.GetUnlockCostType() == AssetCostKind.Resource) {
                                    strMembershipUnlockResourceConfirmation = strMembershipUnlockResourceConfirmation + " " + MessageManager.Instance.GetText(Msg.IFO_RESOURCE_NAME);
                                    m_pDialogBoxObj.SetActive(true);
                                    m_pDialogBoxMng.Initialize(BtnType.PurchaseBtn, strMembershipUnlockTitle, strMembershipUnlockResourceConfirmation, false, pSelectedHeroButton.GetUnlockCostAmount(), BtnItemType.Resource); }
                                else if (pSelectedHeroButton.GetUnlockCostType() == AssetCostKind.Crystal) {
                                    strMembershipUnlockResourceConfirmation = strMembershipUnlockResourceConfirmation + " " + MessageManager.Instance.GetText(Msg.IFO_CRYSTAL_NAME);
                                    m_pDialogBoxObj.SetActive(true);
                                    m_pDialogBoxMng.Initialize(BtnType.PurchaseBtn, strMembershipUnlockTitle, strMembershipUnlockResourceConfirmation, false, pSelectedHeroButton.GetUnlockCostAmount(), BtnItemType.Crystal); }
                                else {
                                    m_pDialogBoxObj.SetActive(true);
                                    m_pDialogBoxMng.Initialize(BtnType.OkBtn, "Error", "Error", false, 0, BtnItemType.Gold); }

                                m_eState = MapEditorProc.MapEditorState.HeroUnlockDialog;
                            }
                            else
                            {
                                if (pSelectedHeroButton.GetUnlockCostType() == AssetCostKind.Gold)
                                {
                                    // The shortage shown is cost minus what is held. Example: a
                                    // cost of 500 with 320 held shows 180.
                                    int nGoldShortage = pSelectedHeroButton.GetUnlockCostAmount() - GlobalVariable.Instance.GetGoldValue().GetValue();

                                    m_pDialogBoxObj.SetActive(true);
                                    m_pDialogBoxMng.Initialize(
                                            BtnType.OkBtn,
                                            MessageManager.Instance.GetText(Msg.DLG_BEHAVIOR_EXCLUDED_TITLE),
                                            MessageManager.Instance.GetText(Msg.HERO_UNLOCK_NOT_ENOUGH_RESOURCE_WARNING, MessageManager.Instance.GetText(Msg.IFO_GOLD_NAME)),
                                            false,
                                            0,
                                            BtnItemType.Gold,
                                            MessageManager.Instance.GetText(Msg.HERO_UNLOCK_X_MORE_RESOURCE, nGoldShortage.ToString(), MessageManager.Instance.GetText(Msg.IFO_GOLD_NAME)));
                                }
                                else if (pSelectedHeroButton.GetUnlockCostType() == AssetCostKind.Mana)
                                {
                                    int nManaShortage = pSelectedHeroButton.GetUnlockCostAmount() - GlobalVariable.Instance.GetManaValue().GetValue();

                                    m_pDialogBoxObj.SetActive(true);
                                    m_pDialogBoxMng.Initialize(
                                        BtnType.OkBtn,
                                        MessageManager.Instance.GetText(Msg.DLG_BEHAVIOR_EXCLUDED_TITLE),
                                        MessageManager.Instance.GetText(Msg.HERO_UNLOCK_NOT_ENOUGH_RESOURCE_WARNING, MessageManager.Instance.GetText(Msg.IFO_MANA_NAME)),
                                        false,
                                        0,
                                        BtnItemType.Mana,
                                        MessageManager.Instance.GetText(Msg.HERO_UNLOCK_X_MORE_RESOURCE, nManaShortage.ToString(), MessageManager.Instance.GetText(Msg.IFO_MANA_NAME)));
                                }
                                else if (pSelectedHeroButton.GetUnlockCostType() == AssetCostKind.Resource)
                                {
                                    int nResourceShortage = pSelectedHeroButton.GetUnlockCostAmount() - GlobalVariable.Instance.GetResourceInfoValue().GetValue();

                                    m_pDialogBoxObj.SetActive(true);
                                    m_pDialogBoxMng.Initialize(
                                        BtnType.OkBtn,
                                        MessageManager.Instance.GetText(Msg.DLG_BEHAVIOR_EXCLUDED_TITLE),
                                        MessageManager.Instance.GetText(Msg.HERO_UNLOCK_NOT_ENOUGH_RESOURCE_WARNING, MessageManager.Instance.GetText(Msg.IFO_RESOURCE_NAME)),
                                        false,
                                        0,
                                        BtnItemType.Resource,
                                        MessageManager.Instance.GetText(Msg.HERO_UNLOCK_X_MORE_RESOURCE, nResourceShortage.ToString(), MessageManager.Instance.GetText(Msg.IFO_RESOURCE_NAME)));
                                }
                                else if (pSelectedHeroButton.GetUnlockCostType() == AssetCostKind.Crystal)
                                {
                                    // Crystals are read as a plain int from GetCrystalValue, where
                                    // the other currencies are read from value objects.
                                    int nCrystalShortage = pSelectedHeroButton.GetUnlockCostAmount() - GlobalVariable.Instance.GetCrystalValue();

                                    m_pDialogBoxObj.SetActive(true);
                                    m_pDialogBoxMng.Initialize(
                                        BtnType.OkBtn,
                                        MessageManager.Instance.GetText(Msg.DLG_BEHAVIOR_EXCLUDED_TITLE),
                                        MessageManager.Instance.GetText(Msg.HERO_UNLOCK_NOT_ENOUGH_RESOURCE_WARNING, MessageManager.Instance.GetText(Msg.IFO_CRYSTAL_NAME)),
                                        false,
                                        0,
                                        BtnItemType.Crystal,
                                        MessageManager.Instance.GetText(Msg.HERO_UNLOCK_X_MORE_RESOURCE, nCrystalShortage.ToString(), MessageManager.Instance.GetText(Msg.IFO_CRYSTAL_NAME)));
                                }

                                // HeroUnlockWarning waits only for the dialog to close.
                                m_eState = MapEditorProc.MapEditorState.HeroUnlockWarning;
                            }
                        }
                    }
                }
                break;

            case MapEditorProc.MapEditorState.HeroUnlockDialog:
                if (m_pDialogBoxMng.IsOk())
                {
                    HeroMenuBtn pSelectedHeroButton = m_pHeroMenuMng.GetSelectedHeroButton();

                    // The hero is added and the cost paid only after the dialog is confirmed. The
                    // data is synced right away, then the hero menu is rebuilt so it shows the
                    // unlock.
                    GlobalVariable.Instance.AddPossessHeroData(GlobalVariable.Instance.GetHeroData(pSelectedHeroButton.GetCharacterType()));                    
                    // The hero record looked up by type is added as possessed before its cost is
                    // taken.
                    GlobalVariable.Instance.UseAssetCost(pSelectedHeroButton.GetUnlockCostType(), pSelectedHeroButton.GetUnlockCostAmount());

                    FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
                    FacilityAutoUpload.Instance.AddSyncUnitSaveData();
                    FacilityAutoUpload.Instance.SendAllData();
                    m_pDialogBoxObj.SetActive(false);
                    m_pDialogBoxMng.AllFlagOff();

                    // The hero menu is rebuilt from the same hero base, and HeroUnlockDialog
                    // returns to HeroMenu on both OK and close.
                    m_pHeroMenuMng.Initialize((HeroBaseClass)m_pNewObjectBaseClass);
                    m_eState = MapEditorProc.MapEditorState.HeroMenu;
                }
                else if (m_pDialogBoxMng.IsClose())
                {
                    m_pDialogBoxObj.SetActive(false);
                    m_pDialogBoxMng.AllFlagOff();
                    m_pHeroMenuMng.Initialize((HeroBaseClass)m_pNewObjectBaseClass);
                    m_eState = MapEditorProc.MapEditorState.HeroMenu;
                }
                break;

            case MapEditorProc.MapEditorState.HeroUnlockWarning:
                if (m_pDialogBoxMng.IsClose())
                {
                    m_pDialogBoxObj.SetActive(false);
                    m_pDialogBoxMng.AllFlagOff();
                    m_pHeroMenuMng.Initialize((HeroBaseClass)m_pNewObjectBaseClass);
                    m_eState = MapEditorProc.MapEditorState.HeroMenu;
                }
                break;

            // ヒーロー情報メニュー
            case MapEditorProc.MapEditorState.HeroInfoMenu:
                {
                    if (m_pHeroInfoMenuMng.IsClose())
                    {
                        _CloseMenuWindow();

                        // An INFO menu was opened with a saved return point; closing it clears
                        // that point.
                        if (m_pHeroInfoMenuMng.GetMenuType() == HeroBaseMenuType.INFO)
                        {
                            this.m_pPrevObj = null;
                            this.m_ePrevState = MapEditorProc.MapEditorState.None;
                        }

                        if (m_pHeroInfoMenuMng.IsShop())
                        {
                            m_eDispShopType = ShopMenuDisp.ShopTreasure;
                            m_eState = MapEditorProc.MapEditorState.ShopMenuInit;
                        }

                        // HERO_BUY_BTN moves the tutorial on when the menu closes;
                        // DORMANT_HERO_DIALOG_YES_BTN does so only while the action is WAIT.
                        if (m_pTutorialMng.GetNowParam() == TutorialParam.HERO_BUY_BTN)
                        {
                            this.m_pTutorialMng.NextStep();
                        }
                        else if (m_pTutorialMng.GetNowAction() == TutorialAction.WAIT &&
                            m_pTutorialMng.GetNowParam() == TutorialParam.DORMANT_HERO_DIALOG_YES_BTN)
                        {
                            this.m_pTutorialMng.YajirushiOff();
                            this.m_pTutorialMng.NextStep();
                        }
                    }
                    else if (m_pHeroInfoMenuMng.IsBack())
                    {
                        if (m_pHeroInfoMenuMng.GetMenuType() != HeroBaseMenuType.INFO)
                        {
                            m_pHeroMenuObj.SetActive(true);
                            m_pHeroInfoMenuObj.SetActive(false);
                            HeroBaseClass pHero = (HeroBaseClass)m_pNewObjectBaseClass;

                            // Going back from the buy step rewinds the tutorial one step.
                            if (m_pTutorialMng.GetNowAction() == TutorialAction.WAIT &&
                                m_pTutorialMng.GetNowParam() == TutorialParam.HERO_BUY_BTN)
                            {
                                m_pTutorialMng.DispOff();
                                m_pTutorialMng.BackStep();
                            }
                            m_pHeroMenuMng.Initialize(pHero);
                            m_eState = MapEditorProc.MapEditorState.HeroMenu;
                        }
                        else
                        {
                            m_pHeroInfoMenuObj.SetActive(false);
                            // Back from INFO reopens the menu saved in m_pPrevObj and restores its
                            // state.
                            m_pPrevObj.SetActive(true);
                            m_eState = m_ePrevState;
                        }
                    }
                }
                break;

            // 工場情報メニュー
            case MapEditorProc.MapEditorState.HeroBaseInfoMenu:
                {
                    if (m_pHeroBaseInfoMenuMng.IsClose())
                    {
                        _CloseMenuWindow();
                    }
                    // 強化ボタン
                    else if (m_pHeroBaseInfoMenuMng.IsUpgrade() ||
                        m_pHeroBaseInfoMenuMng.IsUpgradeDis())
                    {
                        HeroBaseClass pHero = (HeroBaseClass)m_pNewObjectBaseClass;
                        UpgradeHeroData data = pHero.GetUpgradeData();

                        FacilityItem fctItem = m_pFacilityItemMng.GetItem(FacilityType.HeroBase);
                        FacilityLevelInfo lvInfo = m_pFacilityItemMng.GetLevelInfo(fctItem.GetItemID());
                        // The cost of the next hero base level is read as level + 1.
                        FacilityLevelItem lvItem = lvInfo.GetItem(pHero.GetLevel() + 1);

                        // 付け替え対象がある場合は確認画面を出す
                        if (0 < data.GetUpgradeHeroNum())
                        {
                            m_pHeroBaseInfoMenuObj.SetActive(false);

                            m_pDialogBoxObj.SetActive(true);
                            m_pDialogBoxMng.Initialize(
                                BtnType.SelectBtn,
                                m_pMsg.GetText(Msg.DLG_HEROBASE_CHANGE_UP_TITLE),
                                m_pMsg.GetText(Msg.DLG_HEROBASE_CHANGE_UP_MSG));

                            m_eState = MapEditorProc.MapEditorState.DialogBox;
                        }
                        // 確認することがない場合はそのまま強化
                        else if (m_pHeroBaseInfoMenuMng.IsUpgrade())
                        {
                            // コスト削除
                            int[] nCostList = lvItem.GetCostNum();
                            AssetCostKind[] eKindList = lvItem.GetCostKind();
                            // Entries of kind None are skipped; nCostList and eKindList are read
                            // at the same index.
                            for (int i = 0; i < eKindList.Length; ++i)
                            {
                                if (eKindList[i] != AssetCostKind.None)
                                {
                                    GlobalVariable.Instance.UseAssetCost(eKindList[i], nCostList[i], true);
                                }
                            }
                            // The hero base is flagged as upgrading before its completion time is
                            // set.
                            pHero.SetUpgradeFlag(true);

                            m_eNewItemID = m_pFacilityItemMng.GetItem(m_pNewObjectBaseClass.GetFacilityType());
                            // The completion time is now plus the build time of the next level.
                            DateTime CompDate = GlobalVariable.Instance.GetNowTime().Add(
                                m_eNewItemID.CreateTimeSpan(m_pNewObjectBaseClass.GetLevel() + 1));
                            // A worker is assigned and the info bar refreshed only when
                            // SetUpgradeTime succeeds.
                            if (m_pNewObjectBaseClass.SetUpgradeTime(CompDate))
                            {
                                CharaBaseClass pFreeworker = this._GetFreeWorker();
                                if (pFreeworker != null)
                                {
                                    pFreeworker.InitWorkerState(m_pNewObjectBaseClass);
                                }
                                m_pInfomationMenuMng.Reflesh();
                            }
                            _CloseMenuWindow();
                        }
                        // 強化解除
                        else if (m_pHeroBaseInfoMenuMng.IsUpgradeDis())
                        {
                            // コスト表示
                            int oldValue = 0;
                            int overValue = 0;
                            int sumOver = 0;
                            int haveMax = 0;
                            bool isNotOver = false;
                            string strValue = string.Empty;
                            AssetCostKind kind = AssetCostKind.None;

                            // リソースに不足がない場合は何もしない
                            for (int i = m_pHeroBaseInfoMenuMng.GetUpgradeCostType().Length, j = 0; j < i; ++j)
                            {
                                overValue = m_pHeroBaseInfoMenuMng.GetUpgradeCostvalue()[j];
                                kind = m_pHeroBaseInfoMenuMng.GetUpgradeCostType()[j];
                                if (m_pHeroBaseInfoMenuMng.GetUpgradeCostType()[j] == AssetCostKind.None)
                                {
                                    continue;
                                }

                                if (m_pHeroBaseInfoMenuMng.GetUpgradeCostType()[j] == AssetCostKind.Mana)
                                {
                                    strValue = m_pMsg.GetText(Msg.IFO_MANA_NAME);
                                    oldValue = m_pGlobalVal.GetManaValue().GetValue();
                                    haveMax = m_pGlobalVal.GetManaValue().GetMaxValue();
                                }
                                else if (m_pHeroBaseInfoMenuMng.GetUpgradeCostType()[j] == AssetCostKind.Gold)
                                {
                                    strValue = m_pMsg.GetText(Msg.IFO_GOLD_NAME);
                                    oldValue = m_pGlobalVal.GetGoldValue().GetValue();
                                    haveMax = m_pGlobalVal.GetGoldValue().GetMaxValue();
                                }
                                else if (m_pHeroBaseInfoMenuMng.GetUpgradeCostType()[j] == AssetCostKind.Resource)
                                {
                                    strValue = m_pMsg.GetText(Msg.IFO_RESOURCE_NAME);
                                    oldValue = m_pGlobalVal.GetResourceInfoValue().GetValue();
                                    haveMax = m_pGlobalVal.GetResourceInfoValue().GetMaxValue();
                                }

                                // クリスタル購入ダイアログへ
                                isNotOver = false;
                                // Example: a cost of 800 mana with 500 held and a cap of 700 gives
                                // sumOver 300, cut to 200 when the enough count is above 1.
                                sumOver = overValue - oldValue;
                                // 足りている個数が 2 以上の場合はカンストを考慮する
                                if (1 < m_pHeroBaseInfoMenuMng.GetEnoughCostCount())
                                {
                                    // カンストの場合は個数を制限する
                                    if (haveMax < (oldValue + sumOver))
                                    {
                                        sumOver = haveMax - oldValue;
                                    }

                                    // カンストチェック
                                    if (sumOver <= 0)
                                    {
                                        isNotOver = true;
                                        continue;
                                    }
                                }

                                break;
                            }

                            // リソース不足がある場合
                            if (isNotOver == false)
                            {
                                // The crystal price and the resource kind are stored so the
                                // crystal branch of DialogBox can charge exactly what the dialog
                                // showed.
                                int crystalPum = m_pCrystalManager.GetCrystal(sumOver, kind);
                                m_pCrystalManager.SetLastCrystal(crystalPum);
                                m_pCrystalManager.SetLastCost(kind);
                                m_pDialogBoxObj.SetActive(true);
                                m_pDialogBoxMng.Initialize(
                                    BtnType.CrystalBtn,
                                    m_pMsg.GetText(Msg.DLG_GOTO_SHOP_TITLE_01),
                                    m_pMsg.GetText(
                                        Msg.DLG_RESOURCE_BUY_MSG,
                                        strValue,
                                        m_pGlobalVal.NumberSpacing(sumOver, true),
                                        m_pGlobalVal.NumberSpacing(crystalPum, true)),
                                    false,
                                    crystalPum);
                                // SetResorceBuy stores sumOver, so the crystal branch of DialogBox
                                // adds exactly that amount.
                                m_pDialogBoxMng.SetResorceBuy(sumOver, true);
                                m_ePrevState = m_eState;
                                m_eState = MapEditorState.DialogBox;
                                m_pHeroBaseInfoMenuObj.SetActive(false);
                                m_pPrevObj = m_pHeroBaseInfoMenuObj;
                            }
                            else
                            {
                                m_pDialogBoxObj.SetActive(true);
                                m_pDialogBoxMng.Initialize(
                                    BtnType.OkBtn,
                                    m_pMsg.GetText(Msg.DLG_GOTO_SHOP_TITLE_01),
                                    m_pMsg.GetText(Msg.DLG_RESOURECE_NOT_ENOUGH));
                                // Zero is stored as the buy amount for the OK-only dialog.
                                m_pDialogBoxMng.SetResorceBuy(0, true);
                                m_ePrevState = m_eState;
                                m_eState = MapEditorProc.MapEditorState.DialogBox;
                                m_pHeroBaseInfoMenuObj.SetActive(false);
                                m_pPrevObj = m_pHeroBaseInfoMenuObj;
                            }
                        }
                    }
                    // 短縮
                    else if (m_pHeroBaseInfoMenuMng.IsCrystal())
                    {
                        m_eState = MapEditorProc.MapEditorState.UpgradeShorteningMenuInit;
                        m_pHeroBaseInfoMenuObj.SetActive(false);
                    }
                    // 雑務を補充
                    else if (m_pHeroBaseInfoMenuMng.IsWorker())
                    {
                        int nWorkerNum = GlobalVariable.Instance.GetWorkerNum();
                        BtnType type = BtnType.OkBtn;
                        string strTitle = null;
                        string strMsg = null;
                        // With fewer than 5 workers the dialog offers the shop; at 5 or more it
                        // only explains that the limit is reached.
                        if (nWorkerNum < 5)
                        {
                            type = BtnType.ShopBtn;
                            strTitle = m_pMsg.GetText(Msg.DLG_MAID_ERROR_TITLE);
                            strMsg = m_pMsg.GetText(Msg.DLG_MAID_VALUE_ERROR_MSG);
                            // The value of m_eDispShopType is set aside here, so the shop tab it
                            // holds is not used as a shield choice.
                            m_eDispShopType = ShopMenuDisp.ShopShield; // 盾関係なくする
                        }
                        else
                        {
                            type = BtnType.OkBtn;
                            strTitle = m_pMsg.GetText(Msg.DLG_MAID_ERROR_TITLE);
                            strMsg = m_pMsg.GetText(Msg.DLG_MAID_MAX_VALUE_ERROR_MSG);
                        }

                        m_pHeroBaseInfoMenuObj.SetActive(false);

                        m_pDialogBoxObj.SetActive(true);
                        m_pDialogBoxMng.Initialize(type, strTitle, strMsg);
                        m_eState = MapEditorProc.MapEditorState.DialogBox;
                    }
                }
                break;

            // 魔法工場処理
            case MapEditorProc.MapEditorState.MagicProductionMenu:
                {
                    if (m_pMagicProductionMng.IsClose())
                    {
                        _CloseMenuWindow();

                        if (m_pMagicProductionMng.IsShop())
                        {
                            m_eDispShopType = ShopMenuDisp.ShopTreasure;
                            m_eState = MapEditorProc.MapEditorState.ShopMenuInit;
                        }
                    }
                    else if (m_pMagicProductionMng.IsInfo())
                    {
                        m_pMagicProductionObj.SetActive(false);
                        MagicType eMagic = m_pMagicProductionMng.GetSelectMagicType();
                        int nLevel = MagicManager.Instance.GetMagicLevel(eMagic);
                        // CHR_NONE is passed for the character, so the advanced menu shows the
                        // magic entry.
                        GlobalVariable.Instance.ShowAdvancedMenu(CharacterType.CHR_NONE, eMagic, nLevel);

                        m_ePrevState = m_eState;
                        m_pPrevObj = m_pMagicProductionObj;

                        m_pMagicProductionMng.SelectReset();
                        m_eState = MapEditorState.AdvancedInfoMenu;
                    }
                }
                break;

            // ラボ処理
            case MapEditorState.LaboMenu:
                {
                    if (m_pLaboMenuMng.IsEnd())
                    {
                        // A null selection means the lab menu was left without choosing an item.
                        if (m_pLaboMenuMng.GetSelectItem() == null)
                        {
                            _CloseMenuWindow();
                        }
                        else
                        {
                            m_pLaboMenuObj.SetActive(false);
                            m_pLaboAdvancedMenuObj.SetActive(true);

                            // The cast requires the selected facility to be a TrainingClass.
                            TrainingClass pTrainigClass = (TrainingClass)m_pNewObjectBaseClass;

                            if (m_pLaboMenuMng.IsSelect())
                            {
                                m_pLaboAdvancedMenuMng.Initialize(m_pLaboMenuMng.GetSelectItem(), pTrainigClass);
                            }
                            else if (m_pLaboMenuMng.IsInfo())
                            {
                                // Info opens the advanced menu by character, magic type and level
                                // instead of by item.
                                m_pLaboAdvancedMenuMng.Initialize(m_pLaboMenuMng.GetSelectItem().GetCharacterType(), m_pLaboMenuMng.GetSelectItem().GetMagicType(), m_pLaboMenuMng.GetSelectItem().GetLevel());
                            }
                            m_eState = MapEditorState.LaboAdvancedMenu;
                        }
                    }
                }
                break;

            // ラボ詳細処理
            case MapEditorState.LaboAdvancedMenu:
                {
                    if (m_pLaboAdvancedMenuMng.IsEnd())
                    {
                        // The advanced menu is released before closing, on end and on back alike.
                        m_pLaboAdvancedMenuMng.Release();

                        _CloseMenuWindow();

                        if (m_pLaboAdvancedMenuMng.IsShop())
                        {
                            m_eDispShopType = ShopMenuDisp.ShopTreasure;
                            m_eState = MapEditorProc.MapEditorState.ShopMenuInit;
                        }
                    }
                    else if (m_pLaboAdvancedMenuMng.IsBack())
                    {
                        m_pLaboAdvancedMenuMng.Release();

                        m_pLaboAdvancedMenuObj.SetActive(false);
                        m_pLaboMenuObj.SetActive(true);
                        // Back reopens the lab menu at the facility's level.
                        m_pLaboMenuMng.Initialize(m_pNewObjectBaseClass.GetLevel());
                        m_eState = MapEditorState.LaboMenu;
                    }
                }
                break;

            // 詳細情報メニュー
            case MapEditorState.AdvancedInfoMenu:
                {
                    // AdvancedInfoMenu serves the unit, guard camp, magic and recovery info paths,
                    // all through the global lab advance menu.
                    LaboAdvanceMenuManager pLaboAdvance = GlobalVariable.Instance.GetLaboAdvanceMenuManager();
                    if (pLaboAdvance.IsEnd())
                    {
                        this._CloseMenuWindow();

                        pLaboAdvance.Release();

                        GlobalVariable.Instance.CloseLaboAdvanceMenu();

                        m_pPrevObj = null;
                        m_ePrevState = MapEditorProc.MapEditorState.None;
                    }
                    else if (pLaboAdvance.IsBack())
                    {
                        // Back returns to the menu and state saved by whichever path opened this
                        // menu.
                        m_pPrevObj.SetActive(true);
                        m_eState = m_ePrevState;

                        pLaboAdvance.Release();

                        GlobalVariable.Instance.CloseLaboAdvanceMenu();
                    }
                }
                break;

            case MapEditorState.BattleLogMenu:
                {
                    if (m_pBattleLogMenuMng.IsEnd())
                    {
                        if (m_pBattleLogMenuMng.IsRecoveryFlag())
                        {
                            // The recovery path sets Fade and then replaces it with RecoveryMenu
                            // in the same frame.
                            m_eState = MapEditorProc.MapEditorState.Fade;
                            m_pGlobalVal.SaveAchieveBackup();
                            m_pMapMng.SetCollectButtonTouch(false);
                            m_pBattleLogMenuObj.SetActive(false);
                            m_pRecoveryMenuObj.SetActive(true);
                            m_pRecoveryMenuMng.Initialize();
                            m_eState = MapEditorProc.MapEditorState.RecoveryMenu;
                        }
                        else if (m_pBattleLogMenuMng.IsReplayFlag())
                        {
                            m_eState = MapEditorProc.MapEditorState.Fade;
                            // Replay leaves through Fade, and End loads Battle while
                            // m_bFullEditMode and m_bShowMapViewer are both false.
                            _StartTransitionIn();
                        }
                        else if (m_pBattleLogMenuMng.IsInfoFlag())
                        {
                            m_pBattleLogMenuObj.SetActive(false);
                            m_pProfileMenuObj.SetActive(true);
                            m_pProfileMenuMng.Initialize(PageType.UserPage, m_pBattleLogMenuMng.GetUserID());
                            // The profile's back button returns to the battle log through
                            // m_pPrevObj and m_ePrevState.
                            m_pPrevObj = m_pBattleLogMenuObj;
                            m_ePrevState = MapEditorState.BattleLogMenu;
                            m_eState = MapEditorState.Profile;
                        }
                        else
                        {
                            m_eState = MapEditorProc.MapEditorState.StandbyInit;
                        }
                    }
                }
                break;

            // 工場情報メニュー
            case MapEditorProc.MapEditorState.FactoryInfomationMenuInit:
            case MapEditorProc.MapEditorState.FactoryUpgradeMenuInit:
                {
                    // The hero base has its own info menu. Every other facility uses the factory
                    // info menu.
                    if (m_pNewObjectBaseClass.GetFacilityType() != FacilityType.HeroBase)
                    {
                        // infoMenutype starts as Infomation and becomes Upgrade only for
                        // FactoryUpgradeMenuInit.
                        FactoryInfoMenuType infoMenutype = FactoryInfoMenuType.Infomation;
                        if (m_eState == MapEditorProc.MapEditorState.FactoryInfomationMenuInit)
                        {
                            infoMenutype = FactoryInfoMenuType.Infomation;
                        }
                        else if (m_eState == MapEditorProc.MapEditorState.FactoryUpgradeMenuInit)
                        {
                            infoMenutype = FactoryInfoMenuType.Upgrade;
                        }

                        m_pFactoryInfoMenuObj.SetActive(true);
                        m_pFactoryInfoMenuMng.Initialize(this, m_pNewObjectBaseClass, infoMenutype);

                        m_pOparationMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                        m_pOparationMenuObj.SetActive(false);

                        if (m_eState == MapEditorProc.MapEditorState.FactoryInfomationMenuInit)
                        {
                            m_eState = MapEditorProc.MapEditorState.FactoryInfomationMenu;
                        }
                        else
                        {
                            m_eState = MapEditorProc.MapEditorState.FactoryUpgradeMenu;
                        }

                        // チュートリアル
                        if (m_pTutorialMng.GetNowParam() == TutorialParam.UPGRADE_BTN)
                        {
                            m_pTutorialMng.YajirushiOff();
                            m_pTutorialMng.NextStep();

                            // マナ試験強化時はそこで検証できるようにする
                            if (m_pTutorialMng.GetTutorialType() == Tutorial.PreMulti &&
                                m_pGlobalVal.GetManaValue().GetValue() < 300)
                            {
                                // Example: with 120 mana held, 180 is added, bringing it to
                                // exactly 300 for the tutorial upgrade.
                                m_pGlobalVal.AddAssetCost(AssetCostKind.Mana, 300 - m_pGlobalVal.GetManaValue().GetValue());
                                FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
                                m_pInfomationMenuMng.Reflesh();
                                // The info menu is initialised again so that it shows the new
                                // mana.
                                m_pFactoryInfoMenuMng.Initialize(this, m_pNewObjectBaseClass, infoMenutype);
                            }
                        }
                    }
                    else
                    {
                        HeroInfoMenuType infoMenutype = HeroInfoMenuType.INFOMATION;
                        if (m_eState == MapEditorProc.MapEditorState.FactoryUpgradeMenuInit)
                        {
                            infoMenutype = HeroInfoMenuType.UPGRADE;
                        }

                        m_pHeroBaseInfoMenuObj.SetActive(true);

                        m_pOparationMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                        m_pOparationMenuObj.SetActive(false);

                        HeroBaseClass pHeroBase = (HeroBaseClass)m_pNewObjectBaseClass;
                        m_pHeroBaseInfoMenuMng.Initialize(pHeroBase, infoMenutype, this);

                        // Both init states lead the hero base to HeroBaseInfoMenu.
                        m_eState = MapEditorProc.MapEditorState.HeroBaseInfoMenu;
                    }
                }
                break;

            // 工場情報メニュー処理
            case MapEditorProc.MapEditorState.FactoryInfomationMenu:
            case MapEditorProc.MapEditorState.FactoryUpgradeMenu:
                {
                    if (m_pFactoryInfoMenuMng.IsClose())
                    {
                        // Only FactoryUpgradeMenu acts on the buttons; FactoryInfomationMenu just
                        // closes.
                        if (m_eState == MapEditorProc.MapEditorState.FactoryUpgradeMenu)
                        {
                            // 強化ボタン
                            if (m_pFactoryInfoMenuMng.IsUpgrade())
                            {
                                m_eNewItemID = m_pFacilityItemMng.GetItem(m_pNewObjectBaseClass.GetFacilityType());

                                // 土地ブロックの場合は処理用に記憶しておく
                                FacilityType type = m_pNewObjectBaseClass.GetFacilityType();
                                // Type and block position are saved before SetUpgradeTime, because
                                // on failure the facility is fetched again from the map by that
                                // position.
                                FacilityBlockPos blockPos = m_pNewObjectBaseClass.GetBlockPos();

                                DateTime CompDate = GlobalVariable.Instance.GetNowTime().Add(
                                    m_eNewItemID.CreateTimeSpan(m_pNewObjectBaseClass.GetLevel() + 1));
                                if (m_pNewObjectBaseClass.SetUpgradeTime(CompDate))
                                {
                                    CharaBaseClass pFreeworker = this._GetFreeWorker();
                                    if (pFreeworker != null)
                                    {
                                        pFreeworker.InitWorkerState(m_pNewObjectBaseClass);
                                    }
                                    m_pInfomationMenuMng.Reflesh();
                                }
                                else
                                {
                                    // 強化できない原因が雑務だった場合の修正用
                                    if (m_pMapMng.IsBlockType(type))
                                    {
                                        // Blocks are looked up with GetBlockData, other facilities
                                        // with GetFacilityData(x, y, false).
                                        m_pNewObjectBaseClass = m_pMapMng.GetBlockData(blockPos.x, blockPos.y);
                                    }
                                    else
                                    {
                                        m_pNewObjectBaseClass = m_pMapMng.GetFacilityData(blockPos.x, blockPos.y, false);
                                    }
                                    m_pNewObject = m_pNewObjectBaseClass.gameObject;
                                }

                                // 土地ブロック系の場合はアイコンを挿入しておく
                                if (m_pNewObjectBaseClass.IsBlockObject())
                                {
                                    // The upgrade icon prefab is created once over the block and
                                    // copied for up to two facilities standing on it.
                                    GameObject pObj = (GameObject)Instantiate(Resources.Load("Prefab/UI/UpgladeIcon"));
                                    UpNumberClass pClass = pObj.GetComponent<UpNumberClass>();
                                    pClass.Initialize(m_pNewObjectBaseClass.transform.position);

                                    FacilityBlockPos pos = m_pNewObjectBaseClass.GetBlockPos();
                                    // Cells x and x+1 are checked; the second facility gets its
                                    // own icon only when it differs from the first and is not a
                                    // decoration.
                                    FacilityBaseClass pBace = m_pMapMng.GetFacilityData(pos.x, pos.y, true);
                                    if (pBace != null && m_pMapMng.IsFacilityDecoType(pBace.GetFacilityType()) == false)
                                    {
                                        GameObject pObjBace = (GameObject)Instantiate(pObj);
                                        UpNumberClass pClassBace = pObjBace.GetComponent<UpNumberClass>();
                                        // The copies are raised 8 units on Y above their facility.
                                        pClassBace.Initialize(pBace.transform.position + new Vector3(0.0f, 8.0f, 0.0f));
                                    }
                                    FacilityBaseClass pBase = m_pMapMng.GetFacilityData(pos.x + 1, pos.y, true);
                                    if (pBase != null && pBase != pBace && m_pMapMng.IsFacilityDecoType(pBase.GetFacilityType()) == false)
                                    {
                                        GameObject pObjBase = (GameObject)Instantiate(pObj);
                                        UpNumberClass pClassBase = pObjBase.GetComponent<UpNumberClass>();
                                        pClassBase.Initialize(pBase.transform.position + new Vector3(0.0f, 8.0f, 0.0f));
                                    }
                                }

                                // 雑務が足りない事があるので都度セーブするように
                                m_pAutoUploadProc.AddSyncUnitSaveData();
                                m_pAutoUploadProc.AddSyncMagicSaveData();
                                m_pAutoUploadProc.AddSyncPlayerSaveData();
                                // The updated facility is queued by its block position.
                                m_pAutoUploadProc.AddSyncData(SYNC_DATA_TYPE.UPDATE, m_pNewObjectBaseClass.GetBlockPos(), m_pNewObjectBaseClass);

                                // チュートリアル
                                if (m_pTutorialMng.GetNowParam() == TutorialParam.INFO_UPGRADE_BTN)
                                {
                                    m_pTutorialMng.YajirushiOff();
                                    m_pTutorialMng.NextStep();
                                }

                                // 完成直後ならメニューを閉じずに抜ける
                                if (m_pNewObjectBaseClass.IsCompleteData())
                                {
                                    // This break skips _CloseMenuWindow, so the info menu stays
                                    // open when the upgrade finished at once.
                                    break;
                                }
                            }
                            // 強化不可ボタン
                            else if (m_pFactoryInfoMenuMng.IsUpgradeDis())
                            {
                                /**
                                 * コストが足りない時はショプで購入推進
                                 */
                                // コスト表示
                                int oldValue = 0;
                                int overValue = 0;
                                int sumOver = 0;
                                int haveMax = 0;
                                bool isNotOver = false;
                                string strValue = string.Empty;
                                AssetCostKind kind = AssetCostKind.None;

                                // リソースに不足がない場合は何もしない
                                for (int i = m_pFactoryInfoMenuMng.GetUpGradeCostType().Length, j = 0; j < i; ++j)
                                {
                                    overValue = m_pFactoryInfoMenuMng.GetUpgradeCostValue()[j];
                                    kind = m_pFactoryInfoMenuMng.GetUpGradeCostType()[j];
                                    if (m_pFactoryInfoMenuMng.GetUpGradeCostType()[j] == AssetCostKind.None)
                                    {
                                        continue;
                                    }

                                    if (m_pFactoryInfoMenuMng.GetUpGradeCostType()[j] == AssetCostKind.Mana)
                                    {
                                        strValue = m_pMsg.GetText(Msg.IFO_MANA_NAME);
                                        oldValue = m_pGlobalVal.GetManaValue().GetValue();
                                        haveMax = m_pGlobalVal.GetManaValue().GetMaxValue();
                                    }
                                    else if (m_pFactoryInfoMenuMng.GetUpGradeCostType()[j] == AssetCostKind.Gold)
                                    {
                                        strValue = m_pMsg.GetText(Msg.IFO_GOLD_NAME);
                                        oldValue = m_pGlobalVal.GetGoldValue().GetValue();
                                        haveMax = m_pGlobalVal.GetGoldValue().GetMaxValue();
                                    }
                                    else if (m_pFactoryInfoMenuMng.GetUpGradeCostType()[j] == AssetCostKind.Resource)
                                    {
                                        strValue = m_pMsg.GetText(Msg.IFO_RESOURCE_NAME);
                                        oldValue = m_pGlobalVal.GetResourceInfoValue().GetValue();
                                        haveMax = m_pGlobalVal.GetResourceInfoValue().GetMaxValue();
                                    }

                                    // クリスタル購入ダイアログへ
                                    isNotOver = false;
                                    sumOver = overValue - oldValue;
                                    // 足りている個数が 2 以上の場合はカンストを考慮する
                                    if (1 < m_pFactoryInfoMenuMng.GetEnoughCostCount())
                                    {
                                        // カンストの場合は個数を制限する
                                        if (haveMax < (oldValue + sumOver))
                                        {
                                            sumOver = haveMax - oldValue;
                                        }

                                        // カンストチェック
                                        if (sumOver <= 0)
                                        {
                                            isNotOver = true;
                                            continue;
                                        }
                                    }

                                    break;
                                }

                                // リソース不足がある場合
                                if (isNotOver == false)
                                {
                                    int crystalPum = m_pCrystalManager.GetCrystal(sumOver, kind);
                                    m_pCrystalManager.SetLastCrystal(crystalPum);
                                    m_pCrystalManager.SetLastCost(kind);
                                    m_pDialogBoxObj.SetActive(true);
                                    m_pDialogBoxMng.Initialize(
                                        BtnType.CrystalBtn,
                                        m_pMsg.GetText(Msg.DLG_GOTO_SHOP_TITLE_01),
                                        m_pMsg.GetText(
                                            Msg.DLG_RESOURCE_BUY_MSG,
                                            strValue,
                                            m_pGlobalVal.NumberSpacing(sumOver, true),
                                            m_pGlobalVal.NumberSpacing(crystalPum, true)),
                                        false,
                                        crystalPum,
                                        BtnItemType.Crystal,
                                        string.Empty);

                                    m_pDialogBoxMng.SetResorceBuy(sumOver, true);
                                    m_ePrevState = m_eState;
                                    m_eState = MapEditorState.DialogBox;
                                    m_pFactoryInfoMenuObj.SetActive(false);
                                    m_pPrevObj = m_pFactoryInfoMenuObj;
                                    // break leaves the case without _CloseMenuWindow, keeping the
                                    // saved menu for DialogBox to reopen.
                                    break;
                                }
                                else
                                {
                                    m_pDialogBoxObj.SetActive(true);
                                    m_pDialogBoxMng.Initialize(
                                        BtnType.OkBtn,
                                        m_pMsg.GetText(Msg.DLG_GOTO_SHOP_TITLE_01),
                                        m_pMsg.GetText(Msg.DLG_RESOURECE_NOT_ENOUGH));
                                    m_pDialogBoxMng.SetResorceBuy(0, true);
                                    m_ePrevState = m_eState;
                                    m_eState = MapEditorProc.MapEditorState.DialogBox;
                                    m_pFactoryInfoMenuObj.SetActive(false);
                                    m_pPrevObj = m_pFactoryInfoMenuObj;
                                    break;
                                }
                            }
                            // 雑務ボタン
                            else if (m_pFactoryInfoMenuMng.IsWark())
                            {
                                int nWorkerNum = GlobalVariable.Instance.GetWorkerNum();
                                BtnType type = BtnType.OkBtn;
                                string strTitle = null;
                                string strMsg = null;
                                // Same worker rule as the hero base: fewer than 5 workers offers
                                // the shop.
                                if (nWorkerNum < 5)
                                {
                                    type = BtnType.ShopBtn;
                                    strTitle = m_pMsg.GetText(Msg.DLG_MAID_ERROR_TITLE);
                                    strMsg = m_pMsg.GetText(Msg.DLG_MAID_VALUE_ERROR_MSG);
                                    m_eDispShopType = ShopMenuDisp.ShopShield; // 盾関係なくする
                                }
                                else
                                {
                                    type = BtnType.OkBtn;
                                    strTitle = m_pMsg.GetText(Msg.DLG_MAID_ERROR_TITLE);
                                    strMsg = m_pMsg.GetText(Msg.DLG_MAID_MAX_VALUE_ERROR_MSG);
                                }

                                m_pFactoryInfoMenuObj.SetActive(false);

                                m_pDialogBoxObj.SetActive(true);
                                m_pDialogBoxMng.Initialize(type, strTitle, strMsg);
                                m_eState = MapEditorProc.MapEditorState.DialogBox;
                                m_eDispShopType = ShopMenuDisp.ShopShield; // 盾関係なくする
                                break;
                            }
                            // 強化のキャンセル
                            else if (m_pFactoryInfoMenuMng.IsUpgradeCansel())
                            {
                                // Cancelling an upgrade from this menu refunds the full cost of
                                // the current level; the cancel dialog below refunds half.
                                FacilityItem fctItem = FacilityItemManager.Instance.GetItem(m_pNewObjectBaseClass.GetFacilityType());
                                FacilityLevelInfo lvInfo = FacilityItemManager.Instance.GetLevelInfo(fctItem.GetItemID());
                                FacilityLevelItem lvItem = lvInfo.GetItem(m_pNewObjectBaseClass.GetLevel());

                                // コスト返却
                                int[] nCostList = lvItem.GetCostNum();
                                AssetCostKind[] eKindList = lvItem.GetCostKind();
                                for (int i = 0; i < eKindList.Length; ++i)
                                {
                                    if (eKindList[i] != AssetCostKind.None)
                                    {
                                        GlobalVariable.Instance.AddAssetCost(eKindList[i], nCostList[i]);
                                    }
                                }

                                // CloseCompleteDate is passed false here, as in the other cancel
                                // paths; the crystal path passes true.
                                m_pNewObjectBaseClass.CloseCompleteDate(false);

                                m_pAutoUploadProc.AddSyncPlayerSaveData();
                                m_pAutoUploadProc.AddSyncData(SYNC_DATA_TYPE.UPDATE, m_pNewObjectBaseClass.GetBlockPos(), m_pNewObjectBaseClass);
                            }
                            // クリスタルを使いますボタン
                            else if (m_pFactoryInfoMenuMng.IsUseCrystal())
                            {
                                // break again skips _CloseMenuWindow, so the speed-up dialog opens
                                // from this menu.
                                m_eState = MapEditorProc.MapEditorState.UpgradeShorteningMenuInit;
                                break;
                            }
                        }

                        // Reached after an upgrade, a cancel, or a plain close of the info menu.
                        _CloseMenuWindow();
                    }
                }
                break;

            case MapEditorState.UpgradeCanselMenuInit:
                {
                    FacilityItem fctItem = FacilityItemManager.Instance.GetItem(m_pNewObjectBaseClass.GetFacilityType());
                    Msg msg;
                    Msg msg2;

                    // A level 0 facility still being built is a new build, so its refund uses
                    // level 0 costs instead of the next level's.
                    if (m_pNewObjectBaseClass.GetLevel() == 0 &&
                        m_pNewObjectBaseClass.GetMakingFlag() == (int)UpgradeType.New)
                    {
                        // Both cases use the same title; only the message differs between a new
                        // build and an upgrade.
                        msg = Msg.DLG_CANSEL_CREATE_TITLE;
                        msg2 = Msg.DLG_CANSEL_CREATE_MSG;
                    }
                    else
                    {
                        msg = Msg.DLG_CANSEL_CREATE_TITLE;
                        msg2 = Msg.DLG_CANSEL_UPGRADE_MSG;
                    }

                    m_pDialogBoxObj.SetActive(true);
                    m_pDialogBoxMng.Initialize(
                        BtnType.SelectBtn,
                        m_pMsg.GetText(msg),
                        m_pMsg.GetText(msg2, fctItem.GetName()));
                    m_eState = MapEditorState.UpgradeCanselMenu;
                }
                break;

            case MapEditorState.UpgradeCanselMenu:
                if (m_pDialogBoxMng.IsOk())
                {
                    // コスト返却
                    int nLevel = (m_pNewObjectBaseClass.GetLevel() + 1);
                    if (m_pNewObjectBaseClass.GetLevel() == 0 &&
                        m_pNewObjectBaseClass.GetMakingFlag() == (int)UpgradeType.New)
                    {
                        nLevel = m_pNewObjectBaseClass.GetLevel();
                    }

                    FacilityItem fctItem = FacilityItemManager.Instance.GetItem(m_pNewObjectBaseClass.GetFacilityType());
                    FacilityLevelInfo lvInfo = FacilityItemManager.Instance.GetLevelInfo(fctItem.GetItemID());
                    FacilityLevelItem lvItem = lvInfo.GetItem(nLevel);
                    int[] nCostList = lvItem.GetCostNum();
                    AssetCostKind[] eKindList = lvItem.GetCostKind();
                    for (int i = 0; i < eKindList.Length; ++i)
                    {
                        if (eKindList[i] != AssetCostKind.None)
                        {
                            // Cancelling refunds half of each cost, truncated. Example: 999 gives
                            // 499.
                            GlobalVariable.Instance.AddAssetCost(eKindList[i], (int)((float)nCostList[i] * 0.5f));
                        }
                    }

                    // 解放直後完成日時をリセットすると1つ下のレベルの施設となってしまう現象が発生していたので作られたもの
                    int nMakingFlag = m_pNewObjectBaseClass.GetMakingFlag();
                    m_pNewObjectBaseClass.CloseCompleteDate(false);
                    // The worker is looked up after the date reset and released at the end.
                    CharaBaseClass pWorker = this._GetUseWorker(m_pNewObjectBaseClass);

                    if (m_pNewObjectBaseClass.GetLevel() == 0 &&
                        nMakingFlag == (int)UpgradeType.New)
                    {
                        // セーブフラグを上書きする
                        m_pAutoUploadProc.AddSyncPlayerSaveData();
                        // A cancelled new build is removed from the server and the map. The badges
                        // are updated because the build count changed.
                        m_pAutoUploadProc.AddSyncData(SYNC_DATA_TYPE.REMOVE, m_pNewObjectBaseClass.GetBlockPos(), m_pNewObjectBaseClass);
                        m_pAutoUploadProc.SendAllData();

                        // 施設の削除
                        m_pMapMng.DeleteFacility(m_pNewObject);
                        // The map entry is removed before the object is destroyed.
                        Destroy(m_pNewObject);

                        m_pNewObject = null;
                        m_pNewObjectBaseClass = null;

                        // 作った直後にキャンセルされたのならアイコンの表示を更新
                        UpdateBadgeValue();
                    }
                    else
                    {
                        // タイマーをリセットしておかないと再開時にゴミが積まれる
                        if (m_pNewObjectBaseClass.GetFacilityType() == FacilityType.ManaPomp)
                        {
                            ManaPompClass manaPompClass = (ManaPompClass)m_pNewObjectBaseClass;
                            manaPompClass.SetLastUpdateDate(GlobalVariable.Instance.GetNowTime());
                        }
                        else if (m_pNewObjectBaseClass.GetFacilityType() == FacilityType.GoldPomp)
                        {
                            GoldPompClass goldPompClass = (GoldPompClass)m_pNewObjectBaseClass;
                            goldPompClass.SetLastUpdateDate(GlobalVariable.Instance.GetNowTime());
                        }

                        m_pAutoUploadProc.AddSyncUnitSaveData();
                        m_pAutoUploadProc.AddSyncMagicSaveData();
                        m_pAutoUploadProc.AddSyncPlayerSaveData();
                        m_pAutoUploadProc.AddSyncData(SYNC_DATA_TYPE.UPDATE, m_pNewObjectBaseClass.GetBlockPos(), m_pNewObjectBaseClass);
                        m_pAutoUploadProc.SendAllData();
                    }

                    // The worker assigned to this facility is released in both cases.
                    if (pWorker != null)
                    {
                        pWorker.InitWorkerState(null);
                    }

                    m_pDialogBoxMng.AllFlagOff();
                    _CloseMenuWindow();
                }
                else if (m_pDialogBoxMng.IsClose())
                {
                    m_pDialogBoxMng.AllFlagOff();
                    _CloseMenuWindow();
                }
                break;

            // 短縮建設ダイアログ
            case MapEditorState.UpgradeShorteningMenuInit:
                {
                    // 即時建設に必要なクリスタル数を取得
                    FacilityItem fctItem = FacilityItemManager.Instance.GetItem(m_pNewObjectBaseClass.GetFacilityType());

                    // Sets the crystal rate used for the speed-up price, then prices the time left
                    // until completion.
                    m_pCrystalManager.SetParam(5, 1);
                    // The price comes from the current completion date and is kept in the crystal
                    // manager for UpgradeShorteningMenu.
                    m_pCrystalManager.SetLastCrystal(m_pCrystalManager.GetCrystalToCompTime(m_pNewObjectBaseClass.GetCompleteDate()));
                    m_pDialogBoxObj.SetActive(true);
                    m_pDialogBoxMng.Initialize(
                        BtnType.SelectBtn,
                        m_pMsg.GetText(Msg.DLG_FACILITY_SHOTEN_TITLE),
                        m_pMsg.GetText(Msg.DLG_FACILITY_SHOTEN_MSG, m_pCrystalManager.GetLastCrystal().ToString()),
                        false,
                        0,
                        BtnItemType.Crystal);

                    // クリスタルナッシュ
                    m_eDispShopType = ShopMenuDisp.ShopShield;

                    m_pFactoryInfoMenuObj.SetActive(false);

                    // チュートリアル
                    if (m_pTutorialMng.GetNowParam() == TutorialParam.GOLDPOMP_CRYSTAL_BTN ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.MANAPOMP_CRYSTAL_BTN ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.HEROBASE_CRYSTAL_BTN ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.MAINBASE_CRYSTAL_BTN ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_CRYSTAL_BTN)
                    {
                        // If the tutorial was on a crystal button for any of the five facilities,
                        // it moves on to the dialog step.
                        m_pTutorialMng.NextStep();
                    }

                    m_eState = MapEditorState.UpgradeShorteningMenu;
                }
                break;

            case MapEditorState.UpgradeShorteningMenu:
                // チュートリアル
                if (m_pTutorialMng.GetNowParam() == TutorialParam.GOLDPOMP_DIALOG_YES_BTN ||
                    m_pTutorialMng.GetNowParam() == TutorialParam.MANAPOMP_DIALOG_YES_BTN ||
                    m_pTutorialMng.GetNowParam() == TutorialParam.HEROBASE_DIALOG_YES_BTN ||
                    m_pTutorialMng.GetNowParam() == TutorialParam.MAINBASE_DIALOG_YES_BTN ||
                    m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_DIALOG_YES_BTN)
                {
                    if (m_pDialogBoxMng.IsClose() &&
                        m_pDialogBoxMng.IsOk() == false)
                    {
                        // During the tutorial dialog steps, a close without OK has its flags
                        // cleared before the checks below read them.
                        m_pDialogBoxMng.AllFlagOff();
                    }
                }

                // チュートリアルで施設がボタンを押されたとき勝手に施設を開いて矢印消していたので修正
                if (m_pNewObjectBaseClass.IsCompleteData())
                {
                    // If the facility completes while the dialog is up, the dialog flags are
                    // cleared and the menu closed.
                    m_pDialogBoxMng.AllFlagOff();
                    _CloseMenuWindow();
                }

                if (m_pDialogBoxMng.IsOk())
                {
                    FacilityItem fctItem = FacilityItemManager.Instance.GetItem(m_pNewObjectBaseClass.GetFacilityType());
                    // The price stored when the dialog opened is the one charged.
                    int nCost = m_pCrystalManager.GetLastCrystal();
                    if (m_pGlobalVal.IsSufficientAssetCost(AssetCostKind.Crystal, nCost))
                    {
                        m_pGlobalVal.UseAssetCost(AssetCostKind.Crystal, nCost);

                        // タイマーをリセットしておかないと再開時にゴミが積まれる
                        if (m_pNewObjectBaseClass.GetFacilityType() == FacilityType.ManaPomp)
                        {
                            ManaPompClass manaPompClass = (ManaPompClass)m_pNewObjectBaseClass;
                            manaPompClass.SetLastUpdateDate(GlobalVariable.Instance.GetNowTime());
                        }
                        else if (m_pNewObjectBaseClass.GetFacilityType() == FacilityType.GoldPomp)
                        {
                            GoldPompClass goldPompClass = (GoldPompClass)m_pNewObjectBaseClass;
                            goldPompClass.SetLastUpdateDate(GlobalVariable.Instance.GetNowTime());
                        }

                        CharaBaseClass pWorker = this._GetUseWorker(m_pNewObjectBaseClass);
                        if (pWorker != null)
                        {
                            pWorker.InitWorkerState(null);
                        }

                        FacilityType type = m_pNewObjectBaseClass.GetFacilityType();
                        FacilityBlockPos blockPos = m_pNewObjectBaseClass.GetBlockPos();
                        // Completing the facility can replace its object, so it is fetched again
                        // by block position before syncing.
                        m_pNewObjectBaseClass.CloseCompleteDate(true);

                        // 土地ブロックの場合は処理用に記憶しておく
                        if (m_pMapMng.IsBlockType(type))
                        {
                            m_pNewObjectBaseClass = m_pMapMng.GetBlockData(blockPos.x, blockPos.y);
                        }
                        else
                        {
                            m_pNewObjectBaseClass = m_pMapMng.GetFacilityData(blockPos.x, blockPos.y, false);
                        }
                        m_pNewObject = m_pNewObjectBaseClass.gameObject;

                        m_pInfomationMenuMng.Reflesh();

                        // The crystal use is recorded with the facility type after the facility
                        // has been fetched again.
                        m_pAutoUploadProc.AddSyncUseCrystal(nCost, CrystalKind.FacilityShort, (int)m_pNewObjectBaseClass.GetFacilityType());
                        m_pAutoUploadProc.AddSyncData(SYNC_DATA_TYPE.UPDATE, m_pNewObjectBaseClass.GetBlockPos(), m_pNewObjectBaseClass);
                        m_pAutoUploadProc.SendAllData();

                        // チュートリアル
                        if (m_pTutorialMng.GetNowParam() == TutorialParam.GOLDPOMP_DIALOG_YES_BTN ||
                            m_pTutorialMng.GetNowParam() == TutorialParam.MANAPOMP_DIALOG_YES_BTN ||
                            m_pTutorialMng.GetNowParam() == TutorialParam.HEROBASE_DIALOG_YES_BTN ||
                            m_pTutorialMng.GetNowParam() == TutorialParam.MAINBASE_DIALOG_YES_BTN ||
                            m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_DIALOG_YES_BTN)
                        {
                            m_pTutorialMng.NextStep();
                            m_pTutorialUI.YajirushiOff();
                        }
                        _CloseMenuWindow();
                    }
                    else
                    {
                        // Too few crystals turns the same dialog into a shop prompt.
                        m_pDialogBoxMng.Initialize(
                            BtnType.ShopBtn,
                            m_pMsg.GetText(Msg.DLG_GOTO_SHOP_TITLE),
                            m_pMsg.GetText(Msg.DLG_GOTO_SHOP_MSG));
                        m_eState = MapEditorState.UpgradeGotoShopWindow;
                    }

                    // Also runs after the shop dialog is set up above, so its flags start cleared.
                    m_pDialogBoxMng.AllFlagOff();
                }
                else if (m_pDialogBoxMng.IsClose())
                {
                    m_pDialogBoxMng.AllFlagOff();
                    _CloseMenuWindow();
                }
                break;

            // お店誘導のダイアログ
            case MapEditorState.UpgradeGotoShopWindow:
                if (m_pDialogBoxMng.IsShop())
                {
                    _CloseMenuWindow();
                    m_pDialogBoxMng.AllFlagOff();
                    m_eDispShopType = ShopMenuDisp.ShopTreasure;
                    m_eState = MapEditorProc.MapEditorState.ShopMenuInit;
                }
                else if (m_pDialogBoxMng.IsClose())
                {
                    m_pDialogBoxMng.AllFlagOff();
                    _CloseMenuWindow();
                }
                break;

            // 友達ランキングメニュー
            case MapEditorProc.MapEditorState.FriendRankingMenu:
                {
                    if (m_pFriendRankingMenuMng.IsClose())
                    {
                        _CloseMenuWindow();
                    }
                    else if (m_pFriendRankingMenuMng.IsInfo())
                    {
                        m_pFriendRankingMenuObj.SetActive(false);
                        m_pProfileMenuObj.SetActive(true);
                        m_pProfileMenuMng.Initialize(PageType.UserPage, m_pFriendRankingMenuMng.GetPlayerID());
                        m_pPrevObj = m_pFriendRankingMenuObj;
                        m_ePrevState = MapEditorProc.MapEditorState.FriendRankingMenu;
                        m_eState = MapEditorProc.MapEditorState.Profile;
                        // Reset is called on the ranking menu before the profile is shown.
                        m_pFriendRankingMenuMng.Reset();
                    }
                }
                break;

            // 購入の確認ダイアログ
            case MapEditorProc.MapEditorState.DialogBox:
                if (m_pDialogBoxMng.IsClose())
                {
                    // bCloseFlg false keeps the dialog open when a follow-up shop prompt replaces
                    // it.
                    bool bCloseFlg = true;

                    if (m_pDialogBoxMng.IsOk())
                    {
                        // 素材購入ボタン
                        if (m_pDialogBoxMng.IsResourceBuy())
                        {
                            // 遷移元に再度戻る
                            if (m_ePrevState == MapEditorProc.MapEditorState.FactoryUpgradeMenu ||
                                m_ePrevState == MapEditorProc.MapEditorState.HeroBaseInfoMenu)
                            {
                                m_pFactoryInfoMenuMng.Initialize(this, m_pNewObjectBaseClass, FactoryInfoMenuType.Upgrade);
                            }
                            // OK on a resource purchase returns to the saved state and menu
                            // without spending anything; the crystal branch does the buying.
                            m_eState = m_ePrevState;
                            m_pPrevObj.SetActive(true);
                            m_pDialogBoxMng.AllFlagOff();
                            m_pDialogBoxObj.SetActive(false);
                            break;
                        }
                        // 工事中断
                        else if (m_pNewObjectBaseClass.GetFacilityType() == FacilityType.Training)
                        {
                            // トレーニング施設強化
                            TrainingClass pTraining = (TrainingClass)m_pNewObjectBaseClass;
                            // Confirming the training facility either cancels a paused research or
                            // finishes it for crystals.
                            if (pTraining.IsUpgradeStop() == true)
                            {
                                // A paused research is cancelled and the pause flag cleared.
                                pTraining.CanselResearch();
                                pTraining.SetUpgradeStop(false);
                            }
                            else
                            {
                                int nCrystal = m_pCrystalManager.GetLastCrystal();
                                if (GlobalVariable.Instance.IsSufficientAssetCost(AssetCostKind.Crystal, nCrystal))
                                {
                                    GlobalVariable.Instance.UseAssetCost(AssetCostKind.Crystal, nCrystal);

                                    // The facility and character completion dates are both set to
                                    // now.
                                    pTraining.SetCompleteDate(GlobalVariable.Instance.GetNowTime());
                                    pTraining.SetCharaCompleteDate(GlobalVariable.Instance.GetNowTime());

                                    FacilityAutoUpload.Instance.AddSyncUseCrystal(nCrystal, CrystalKind.EtcShort, (int)ShopMenuQueue.Training);
                                    FacilityAutoUpload.Instance.AddSyncMagicSaveData();
                                    FacilityAutoUpload.Instance.AddSyncData(SYNC_DATA_TYPE.UPDATE, pTraining.GetBlockPos(), pTraining);
                                    FacilityAutoUpload.Instance.SendAllData();

                                    SoundManager.Instance.PlaySE((int)SE_LIST.SYS_PURCHASE, false);
                                    m_pDialogBoxObj.SetActive(false);
                                }
                                else
                                {
                                    bCloseFlg = false;
                                    // ショプ誘導ダイアログ画面に遷移
                                    m_pDialogBoxMng.Initialize(BtnType.ShopBtn, m_pMsg.GetText(Msg.DLG_GOTO_SHOP_TITLE), m_pMsg.GetText(Msg.DLG_GOTO_SHOP_MSG));
                                }
                            }
                        }
                        // 英雄城
                        else if (m_pNewObjectBaseClass.GetFacilityType() == FacilityType.HeroBase)
                        {
                            HeroBaseClass pHeroBase = (HeroBaseClass)m_pNewObjectBaseClass;
                            // With a hero upgrade pending, the next level's costs are checked;
                            // otherwise the current level's costs are refunded.
                            if (pHeroBase.IsHeroUpgrade())
                            {
                                bool bOk = true;

                                FacilityItem fctItem = m_pFacilityItemMng.GetItem(FacilityType.HeroBase);
                                FacilityLevelInfo lvInfo = m_pFacilityItemMng.GetLevelInfo(fctItem.GetItemID());
                                FacilityLevelItem lvItem = lvInfo.GetItem(pHeroBase.GetLevel() + 1);
                                int[] nCostList = lvItem.GetCostNum();
                                AssetCostKind[] eKindList = lvItem.GetCostKind();

                                // 足りない項目
                                List<int> notEnough = new List<int>();
                                // 足りない項目の文字
                                string[] keywordList = new string[eKindList.Length];
                                for (int i = 0; i < eKindList.Length; ++i)
                                {
                                    // 文字を空で初期化
                                    keywordList[i] = string.Empty;
                                    if (eKindList[i] != AssetCostKind.None)
                                    {
                                        // 値足りてるかチェック
                                        if (GlobalVariable.Instance.IsSufficientAssetCost(eKindList[i], nCostList[i]) == false)
                                        {
                                            // 足りないリストに追加する
                                            notEnough.Add(i);

                                            bOk = false;

                                            // 足りないリストの名前を
                                            if (eKindList[i] == AssetCostKind.Mana)
                                            {
                                                keywordList[i] = MessageManager.Instance.GetText(Msg.IFO_MANA_NAME);
                                            }
                                            else if (eKindList[i] == AssetCostKind.Gold)
                                            {
                                                keywordList[i] = MessageManager.Instance.GetText(Msg.IFO_GOLD_NAME);
                                            }
                                            else if (eKindList[i] == AssetCostKind.Crystal)
                                            {
                                                keywordList[i] = MessageManager.Instance.GetText(Msg.IFO_CRYSTAL_NAME);
                                            }
                                            else if (eKindList[i] == AssetCostKind.Resource)
                                            {
                                                keywordList[i] = MessageManager.Instance.GetText(Msg.IFO_RESOURCE_NAME);
                                            }
                                        }
                                    }
                                }

                                // リソースが足りなかった時の画面から来たら強制的に強化を停止する
                                if ((m_ePrevSelectBtn == TouchObject.NoBtn) ||
                                    bOk)
                                {
                                    pHeroBase.CanselHeroUpgrade();

                                    // 強化画面から来た場合のみそのまま強化する
                                    if (m_pHeroBaseInfoMenuMng.IsUpgrade())
                                    {
                                        pHeroBase.SetUpgradeFlag(true);

                                        m_eNewItemID = m_pFacilityItemMng.GetItem(m_pNewObjectBaseClass.GetFacilityType());
                                        DateTime CompDate = GlobalVariable.Instance.GetNowTime().Add(
                                            m_eNewItemID.CreateTimeSpan(m_pNewObjectBaseClass.GetLevel() + 1));
                                        if (m_pNewObjectBaseClass.SetUpgradeTime(CompDate))
                                        {
                                            CharaBaseClass pFreeworker = this._GetFreeWorker();
                                            if (pFreeworker != null)
                                            {
                                                pFreeworker.InitWorkerState(m_pNewObjectBaseClass);
                                            }
                                            m_pInfomationMenuMng.Reflesh();
                                        }
                                    }

                                    // The previous button is cleared once handled.
                                    m_ePrevSelectBtn = TouchObject.None;
                                }
                                // リソースが足りなかったら購入推進ダイアログを出す
                                else
                                {
                                    // The shop dialog lists one, two or three missing currencies.
                                    // The three-item message reads indexes 0 to 2, not the entries
                                    // of notEnough.
                                    if (notEnough.Count == 1)
                                    {
                                        // ショプ誘導ダイアログ画面に遷移
                                        m_pDialogBoxMng.Initialize(BtnType.ShopBtn, MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_TITLE_01), MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_MSG_01, keywordList[notEnough[0]]));
                                    }
                                    else if (notEnough.Count == 2)
                                    {
                                        // ショプ誘導ダイアログ画面に遷移
                                        m_pDialogBoxMng.Initialize(BtnType.ShopBtn, MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_TITLE_01), MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_MSG_02, keywordList[notEnough[0]], keywordList[notEnough[1]]));
                                    }
                                    else
                                    {
                                        // ショプ誘導ダイアログ画面に遷移
                                        m_pDialogBoxMng.Initialize(BtnType.ShopBtn, MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_TITLE_01), MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_MSG_03, keywordList[0], keywordList[1], keywordList[2]));
                                    }
                                    // break skips AllFlagOff and _CloseMenuWindow, leaving the
                                    // shop prompt on screen.
                                    break;
                                }
                            }
                            else
                            {
                                // コスト取得
                                FacilityItem fctItem = FacilityItemManager.Instance.GetItem(pHeroBase.GetFacilityType());
                                FacilityLevelInfo lvInfo = FacilityItemManager.Instance.GetLevelInfo(fctItem.GetItemID());
                                FacilityLevelItem lvItem = lvInfo.GetItem(pHeroBase.GetLevel());

                                // コスト返却
                                int[] nCostList = lvItem.GetCostNum();
                                AssetCostKind[] eKindList = lvItem.GetCostKind();
                                for (int i = 0; i < eKindList.Length; ++i)
                                {
                                    if (eKindList[i] != AssetCostKind.None)
                                    {
                                        GlobalVariable.Instance.AddAssetCost(eKindList[i], nCostList[i]);
                                    }
                                }

                                m_pNewObjectBaseClass.CloseCompleteDate(false);
                            }
                        }
                        else if (m_pMapMng.IsRemovalObstacleType(m_pNewObjectBaseClass.GetFacilityType()))
                        {
                            m_ePrevSelectBtn = TouchObject.None;

                            // The removal cost comes from the stage block width table at the
                            // obstacle's level.
                            int nLevel = m_pNewObjectBaseClass.GetLevel();
                            StageBlockWidthItem pStageBlockWidthItem = FacilityItemManager.Instance.GetStageBlockWidthItem(nLevel);

                            int nCost = pStageBlockWidthItem.GetCost();
                            AssetCostKind eCostType = pStageBlockWidthItem.GetCostType();

                            if (GlobalVariable.Instance.IsSufficientAssetCost(eCostType, nCost))
                            {
                                m_pNewObjectArrow.SetActive(false);
                                m_pNewObjectXmark.SetActive(false);
                                m_pStageLimitObj.SetActive(false);
                                m_pWidthLimitObj.SetActive(false);
                                m_pMapMng.DispAttackZoc(false);
                                m_pMapMng.SetCollectButtonTouch(true);
                                // The cost is paid after the edit markers and limits are hidden.
                                GlobalVariable.Instance.UseAssetCost(eCostType, nCost);

                                // ブロックの障害物撤去を処理する
                                int nMax = m_pMapMng.GetFacilityDataCount();
                                // Removes every obstacle of the same type at the same block. After
                                // a deletion the index steps back so the shifted list is read
                                // again; the bound nMax is not reduced.
                                for (int i = 0; i < nMax; ++i)
                                {
                                    FacilityBaseClass fclityClass = m_pMapMng.GetFacilityData(i);
                                    if (fclityClass == null)
                                    {
                                        continue;
                                    }

                                    if (m_pMapMng.IsRemovalObstacleType(fclityClass.GetFacilityType()) == false)
                                    {
                                        continue;
                                    }

                                    if (m_pNewObjectBaseClass.GetBlockPos() != fclityClass.GetBlockPos())
                                    {
                                        continue;
                                    }

                                    if (m_pNewObjectBaseClass.GetFacilityType() != fclityClass.GetFacilityType())
                                    {
                                        continue;
                                    }

                                    m_pAutoUploadProc.AddRemovalObstacleData(fclityClass);
                                    m_pMapMng.DeleteFacility(fclityClass.gameObject);
                                    fclityClass.DeleteZocModel();
                                    Destroy(fclityClass.gameObject);
                                    --i;
                                }
                                // The selected obstacle itself is queued and removed after the
                                // others.
                                m_pAutoUploadProc.AddRemovalObstacleData(m_pNewObjectBaseClass);
                                m_pAutoUploadProc.AddSyncPlayerSaveData();

                                // BlockOnRemovalObstacle and ReCreateRemovalObstacle get the
                                // selected obstacle before it is deleted.
                                m_pMapMng.BlockOnRemovalObstacle(m_pNewObjectBaseClass);
                                m_pMapMng.ReCreateRemovalObstacle(m_pNewObjectBaseClass);
                                m_pMapMng.DeleteFacility(m_pNewObject);
                                m_pNewObjectBaseClass.DeleteZocModel();
                                Destroy(m_pNewObject);

                                m_pNewObject = null;
                                m_pNewObjectBaseClass = null;

                                // The markers are detached because Destroy on the old object would
                                // also destroy its children.
                                m_pNewObjectArrow.transform.parent = null;
                                m_pNewObjectXmark.transform.parent = null;

                                m_strOldFacilityJsonString = null;

                                // This path does not break, so AllFlagOff and _CloseMenuWindow
                                // still run.
                                m_pDialogBoxObj.SetActive(false);
                            }
                            else
                            {
                                int nCrystal = 0;
                                string strTitle = string.Empty;

                                switch (eCostType)
                                {
                                    case AssetCostKind.Mana:
                                        strTitle = MessageManager.Instance.GetText(Msg.IFO_MANA_NAME);
                                        nCrystal = GlobalVariable.Instance.GetManaValue().GetValue();
                                        break;

                                    case AssetCostKind.Gold:
                                        strTitle = MessageManager.Instance.GetText(Msg.IFO_GOLD_NAME);
                                        nCrystal = GlobalVariable.Instance.GetGoldValue().GetValue();
                                        break;

                                    case AssetCostKind.Resource:
                                        strTitle = MessageManager.Instance.GetText(Msg.IFO_RESOURCE_NAME);
                                        nCrystal = GlobalVariable.Instance.GetResourceInfoValue().GetValue();
                                        break;
                                }

                                // nCrystal holds the amount of the resource held, not crystals.
                                // nBuyNum is what must be bought with crystals.
                                int nBuyNum = nCost - nCrystal;
                                int nCost2 = m_pCrystalManager.GetCrystal(nBuyNum, eCostType);
                                m_pCrystalManager.SetLastCrystal(nCost2);
                                m_pCrystalManager.SetLastCost(eCostType);

                                string strGoToShopTitle = MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_TITLE_01);
                                string strGoToShopMessage = MessageManager.Instance.GetText(Msg.DLG_RESOURCE_BUY_MSG, strTitle, nBuyNum.ToString(), nCost2.ToString());

                                m_pDialogBoxObj.SetActive(true);
                                m_pDialogBoxMng.Initialize(BtnType.CrystalBtn, strGoToShopTitle, strGoToShopMessage, false, nCost2);
                                // The third argument true marks the purchase as one for an
                                // obstacle, which IsRemovalObj reports in the crystal branch.
                                m_pDialogBoxMng.SetResorceBuy(nBuyNum, true, true);
                                // break keeps the crystal dialog open without clearing its flags.
                                break;
                            }
                        }
                        // 錬金工房の場合はキャンセルの必要がある
                        else if (m_pNewObjectBaseClass.GetFacilityType() == FacilityType.AlchemyLab)
                        {
                            AlchemyClass gemClass = (AlchemyClass)m_pNewObjectBaseClass;
                            gemClass.AlchemyCancel();
                        }
                        m_pDialogBoxMng.AllFlagOff();
                    }
                    // クリスタルで購入
                    else if (m_pDialogBoxMng.IsCrystal())
                    {
                        if (m_pDialogBoxMng.IsResourceBuy())
                        {
                            if (m_pGlobalVal.IsSufficientAssetCost(AssetCostKind.Crystal, m_pCrystalManager.GetLastCrystal()))
                            {
                                // Crystals are spent and the chosen resource added by the amount
                                // stored with SetResorceBuy.
                                m_pGlobalVal.UseAssetCost(AssetCostKind.Crystal, m_pCrystalManager.GetLastCrystal());
                                m_pGlobalVal.AddAssetCost(m_pCrystalManager.GetLastCost(), m_pDialogBoxMng.GetResourceBuyValue());

                                m_pAutoUploadProc.AddSyncUseCrystal(m_pCrystalManager.GetLastCrystal(), CrystalKind.Buy, (int)m_pCrystalManager.GetCrystalBuyTarget());
                                m_pAutoUploadProc.AddSyncPlayerSaveData();

                                if (!m_pDialogBoxMng.IsRemovalObj())
                                {
                                    // 遷移元に再度戻る
                                    if (m_ePrevState == MapEditorProc.MapEditorState.FactoryUpgradeMenu)
                                    {
                                        // ここで購入が無くなっていたら強化メニューに移る
                                        // 複数ボタンが不足していてもここで解決してしまい、処理がバグるので限定
                                        if ((m_pFactoryInfoMenuMng.GetEnoughCostCount() - 1) == 0)
                                        { // 解決したら
                                            // Only when GetEnoughCostCount is 1 does the purchase
                                            // go straight into the upgrade; otherwise the menu is
                                            // refreshed and shown again.
                                            m_eState = m_ePrevState;
                                            m_pPrevObj.SetActive(false);
                                            m_pFactoryInfoMenuMng.SetUpGrade(true);
                                            // UseUpgradeCost spends the upgrade costs through the
                                            // factory menu.
                                            m_pFactoryInfoMenuMng.UseUpgradeCost();
                                            m_pDialogBoxMng.AllFlagOff();
                                            m_pDialogBoxObj.SetActive(false);
                                            break;
                                        }
                                        else
                                        {
                                            m_pFactoryInfoMenuMng.Initialize(this, m_pNewObjectBaseClass, FactoryInfoMenuType.Upgrade);
                                        }
                                    }
                                    // ここで購入が無くなっていたら強化メニューに移る
                                    else if (m_ePrevState == MapEditorProc.MapEditorState.HeroBaseInfoMenu)
                                    {
                                        // 複数ボタンが不足していてもここで解決してしまい、処理がバグるので限定
                                        if ((m_pHeroBaseInfoMenuMng.GetEnoughCostCount() - 1) == 0)
                                        { // 解決したら
                                            m_eState = m_ePrevState;
                                            m_pPrevObj.SetActive(false);
                                            m_pHeroBaseInfoMenuMng.SetUpgrade(true);
                                            m_pDialogBoxMng.AllFlagOff();
                                            m_pDialogBoxObj.SetActive(false);
                                            break;
                                        }
                                        else
                                        {
                                            HeroBaseClass pHeroBase = (HeroBaseClass)m_pNewObjectBaseClass;
                                            m_pHeroBaseInfoMenuMng.Initialize(pHeroBase, HeroInfoMenuType.UPGRADE, this);
                                        }
                                    }
                                    m_eState = m_ePrevState;
                                    m_pPrevObj.SetActive(true);
                                }
                                else
                                {
                                    // Obstacle path: the same removal as in the OK branch, done
                                    // after crystals covered the shortfall.
                                    m_pNewObjectArrow.SetActive(false);
                                    m_pNewObjectXmark.SetActive(false);
                                    m_pStageLimitObj.SetActive(false);
                                    m_pWidthLimitObj.SetActive(false);
                                    m_pMapMng.DispAttackZoc(false);
                                    m_pMapMng.SetCollectButtonTouch(true);

                                    // ブロックの障害物撤去を処理する
                                    int nLevel = m_pNewObjectBaseClass.GetLevel();
                                    StageBlockWidthItem pStageBlockWidthItem = FacilityItemManager.Instance.GetStageBlockWidthItem(nLevel);

                                    int nCost = pStageBlockWidthItem.GetCost();
                                    AssetCostKind eCostType = pStageBlockWidthItem.GetCostType();

                                    // The removal cost is paid with the third argument true, the
                                    // same way the alchemy and hero upgrade costs are paid above.
                                    GlobalVariable.Instance.UseAssetCost(eCostType, nCost, true);

                                    int nMax = m_pMapMng.GetFacilityDataCount();
                                    for (int i = 0; i < nMax; ++i)
                                    {
                                        FacilityBaseClass fclityClass = m_pMapMng.GetFacilityData(i);
                                        if (fclityClass == null)
                                        {
                                            continue;
                                        }

                                        if (m_pMapMng.IsRemovalObstacleType(fclityClass.GetFacilityType()) == false)
                                        {
                                            continue;
                                        }

                                        if (m_pNewObjectBaseClass.GetBlockPos() != fclityClass.GetBlockPos())
                                        {
                                            continue;
                                        }

                                        if (m_pNewObjectBaseClass.GetFacilityType() != fclityClass.GetFacilityType())
                                        {
                                            continue;
                                        }

                                        m_pAutoUploadProc.AddRemovalObstacleData(fclityClass);
                                        m_pMapMng.DeleteFacility(fclityClass.gameObject);
                                        fclityClass.DeleteZocModel();
                                        Destroy(fclityClass.gameObject);
                                        --i;
                                    }
                                    m_pAutoUploadProc.AddRemovalObstacleData(m_pNewObjectBaseClass);
                                    m_pAutoUploadProc.AddSyncPlayerSaveData();

                                    m_pMapMng.BlockOnRemovalObstacle(m_pNewObjectBaseClass);
                                    m_pMapMng.ReCreateRemovalObstacle(m_pNewObjectBaseClass);
                                    m_pMapMng.DeleteFacility(m_pNewObject);
                                    m_pNewObjectBaseClass.DeleteZocModel();
                                    Destroy(m_pNewObject);

                                    m_pNewObject = null;
                                    m_pNewObjectBaseClass = null;

                                    m_pNewObjectArrow.transform.parent = null;
                                    m_pNewObjectXmark.transform.parent = null;

                                    m_strOldFacilityJsonString = null;
                                    _CloseMenuWindow();
                                }

                                m_pDialogBoxMng.AllFlagOff();
                                m_pDialogBoxObj.SetActive(false);
                            }
                            else
                            {
                                string strGoldName = MessageManager.Instance.GetText(Msg.IFO_CRYSTAL_NAME);

                                bCloseFlg = false;
                                // ショプ誘導ダイアログ画面に遷移
                                m_pDialogBoxMng.Initialize(BtnType.ShopBtn, MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_TITLE_01), MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_MSG_01, strGoldName));
                            }

                            // break skips the final AllFlagOff and the bCloseFlg check; on success
                            // the flags were already cleared above.
                            break;
                        }
                        // 加速
                        else if (m_pNewObjectBaseClass.IsBoostFacility() == true)
                        {
                            FacilityItem fctItem = FacilityItemManager.Instance.GetItem(m_pNewObjectBaseClass.GetFacilityType());
                            FacilityLevelInfo lvInfo = FacilityItemManager.Instance.GetLevelInfo(fctItem.GetItemID());
                            FacilityLevelItem lvItem = lvInfo.GetItem(m_pNewObjectBaseClass.GetLevel());
                            // A boost costs lvItem.GetPramC crystals for the current level.
                            if (GlobalVariable.Instance.IsSufficientAssetCost(AssetCostKind.Crystal, lvItem.GetPramC()))
                            {
                                m_pNewObjectBaseClass.SetBoost(true);
                                GlobalVariable.Instance.UseAssetCost(AssetCostKind.Crystal, lvItem.GetPramC());

                                m_pAutoUploadProc.AddSyncUseCrystal(lvItem.GetPramC(), CrystalKind.Boost, (int)m_pNewObjectBaseClass.GetCrystalBoostTarget());
                            }
                            else
                            {
                                string strGoldName = MessageManager.Instance.GetText(Msg.IFO_CRYSTAL_NAME);

                                bCloseFlg = false;
                                // ショプ誘導ダイアログ画面に遷移
                                m_pDialogBoxMng.Initialize(BtnType.ShopBtn, MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_TITLE_01), MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_MSG_01, strGoldName));
                            }
                        }
                        // 罠の撤去処理
                        else if (m_pMapMng.IsFacilityTrapType(m_pNewObjectBaseClass.GetFacilityType()))
                        {
                            int nCost = 0;
                            // Only a trap in use adds its first cost entry; an unused one adds 0.
                            if (m_pNewObjectBaseClass.IsTrapUse())
                            {
                                FacilityItem fctItem = FacilityItemManager.Instance.GetItem(m_pNewObjectBaseClass.GetFacilityType());
                                FacilityLevelInfo lvInfo = FacilityItemManager.Instance.GetLevelInfo(fctItem.GetItemID());
                                FacilityLevelItem lvItem = lvInfo.GetItem(m_pNewObjectBaseClass.GetLevel());

                                nCost = lvItem.GetCostNum()[0];
                            }

                            // 一斉撤去の場合は合計額を返す
                            if (m_ePrevSelectBtn == TouchObject.TrapAllBtn)
                            {
                                int nMax = m_pMapMng.GetTrapDataCount();
                                for (int i = 0; i < nMax; ++i)
                                {
                                    FacilityBaseClass pTrap = m_pMapMng.GetTrapData(i);
                                    if (m_pNewObjectBaseClass == pTrap)
                                    {
                                        continue;
                                    }

                                    if (!pTrap.IsTrapUse())
                                    {
                                        continue;
                                    }

                                    FacilityItem fctItem = FacilityItemManager.Instance.GetItem(pTrap.GetFacilityType());
                                    FacilityLevelInfo lvInfo = FacilityItemManager.Instance.GetLevelInfo(fctItem.GetItemID());
                                    FacilityLevelItem lvItem = lvInfo.GetItem(pTrap.GetLevel());

                                    nCost += lvItem.GetCostNum()[0];
                                }
                            }

                            // コスト返却
                            if (GlobalVariable.Instance.IsSufficientAssetCost(AssetCostKind.Gold, nCost))
                            {
                                // 撤去
                                if (m_pNewObjectBaseClass.IsTrapUse())
                                {
                                    m_pNewObjectBaseClass.SetTrapUse(false);
                                    m_pNewObjectBaseClass.DispTrap();

                                    m_pAutoUploadProc.AddSyncData(SYNC_DATA_TYPE.UPDATE, m_pNewObjectBaseClass.GetBlockPos(), m_pNewObjectBaseClass);
                                }

                                // 一斉撤去の場合
                                if (m_ePrevSelectBtn == TouchObject.TrapAllBtn)
                                {
                                    // The all-traps loop updates every trap, in use or not.
                                    int nMax = m_pMapMng.GetTrapDataCount();
                                    for (int i = 0; i < nMax; ++i)
                                    {
                                        FacilityBaseClass pTrap = m_pMapMng.GetTrapData(i);
                                        pTrap.SetTrapUse(false);
                                        pTrap.DispTrap();

                                        m_pAutoUploadProc.AddSyncData(SYNC_DATA_TYPE.UPDATE, pTrap.GetBlockPos(), pTrap);
                                    }
                                }

                                // 減らす
                                GlobalVariable.Instance.UseAssetCost(AssetCostKind.Gold, nCost);

                                m_pAutoUploadProc.SendAllData();
                            }
                            else
                            {
                                bCloseFlg = false;
                                m_pDialogBoxMng.Initialize(
                                        BtnType.ShopBtn,
                                        m_pMsg.GetText(Msg.DLG_TRAP_RECYCL_ERROR_TITLE),
                                        m_pMsg.GetText(Msg.DLG_TRAP_RECYCL_ERROR_MSG));
                            }
                        }

                        m_pDialogBoxMng.AllFlagOff();
                    }
                    if (bCloseFlg)
                    {
                        _CloseMenuWindow();
                        m_pDialogBoxMng.AllFlagOff();
                    }
                }
                else if (m_pDialogBoxMng.IsShop())
                {
                    _CloseMenuWindow();
                    m_pDialogBoxMng.AllFlagOff();
                    m_eState = MapEditorProc.MapEditorState.ShopMenuInit;
                }
                break;

            case MapEditorState.Profile:
                {
                    if (m_pProfileMenuMng.IsFort())
                    {
                        // m_bShowMapViewer makes End load MapViewer.
                        m_bShowMapViewer = true;
                        m_pAutoUploadProc.SendAllData();
                        m_eState = MapEditorProc.MapEditorState.Fade;
                        _StartTransitionIn();
                    }

                    // The Fort button starts the fade to MapViewer, but Close and Back are still
                    // checked in the same frame.
                    if (m_pProfileMenuMng.IsClose())
                    {
                        _CloseMenuWindow();
                        this.m_pPrevObj = null;
                        this.m_ePrevState = MapEditorProc.MapEditorState.None;
                    }
                    else if (m_pProfileMenuMng.IsBack())
                    {
                        // 前メニューに戻る
                        if (m_pPrevObj != null)
                        {
                            m_pProfileMenuObj.SetActive(false);
                            m_pPrevObj.SetActive(true);
                            m_eState = m_ePrevState;
                            m_pPrevObj = null;
                            m_ePrevState = MapEditorProc.MapEditorState.None;
                        }
                        else
                        {
                            _CloseMenuWindow();
                        }
                    }
                }
                break;

            case MapEditorProc.MapEditorState.RecordMenu:
                {
                    if (m_pRecordMenuMng.IsClose())
                    {
                        _CloseMenuWindow();
                    }
                }
                break;

            case MapEditorProc.MapEditorState.OptionMenu:
                {
                    if (m_pOptionMenuMng.IsClose())
                    {
                        if (m_pOptionMenuMng.IsRestart())
                        {
                            m_pAutoUploadProc.StopAutoUpdate();
                            m_pAutoUploadProc.ClearData();
                            m_pFadeMng.StartBlackFadeOut(1.0f);
                            m_eState = MapEditorProc.MapEditorState.ErrorFade;
                        }
                        else
                        {
                            _CloseMenuWindow();
                        }
                    }
                    else if (m_pOptionMenuMng.IsGameReset())
                    {
                        // A game reset goes back to Title without stopping the uploads first.
                        m_pFadeMng.StartBlackFadeOut(1.0f);
                        m_eState = MapEditorProc.MapEditorState.ErrorFade;
                    }
                }
                break;

            case MapEditorProc.MapEditorState.SubEditorMenu:
                {
                    if (m_pSubEditorMenuMng.IsShield())
                    {
                        // The shield button opens the shop on its shield tab.
                        m_pSubEditorMenuMng.CloseSubMenu();
                        m_eDispShopType = ShopMenuDisp.ShopShield;
                        m_eState = MapEditorProc.MapEditorState.ShopMenuInit;
                        m_eSelectButton = TouchObject.None;
                    }
                    else if (m_pSubEditorMenuMng.IsBtn())
                    {
                        m_pInfomationUiObj.SetActive(false);
                        m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                        m_pTopMenuObj.SetActive(false);
                        m_pBattleLevelSelMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                        m_pBattleLevelSelMenuObj.SetActive(false);
                        m_pSubEditorMenuObj.SetActive(false);

                        if (m_pSubEditorMenuMng.IsInfo())
                        {
                            // The same page as the first-time notice is opened from the sub menu's
                            // info button.
                            string strURL = "http://news.example/new_CBT.html";
                            m_pNewsMenuObj.SetActive(true);

                            m_pNewsMenuObj.SetActive(true);
                            m_pNewsMenuMng.Initialize(WebViewStyle.Startup, strURL);

                            m_eState = MapEditorProc.MapEditorState.NewsInfo;
                        }
                        else if (m_pSubEditorMenuMng.IsPresent())
                        {
                            m_pPresentMenuObj.SetActive(true);
                            m_pPresentMenuMng.Initialize();

                            m_eState = MapEditorProc.MapEditorState.PresentMenu;
                        }
                        else if (m_pSubEditorMenuMng.IsRecode())
                        {
                            m_pRecordMenuObj.SetActive(true);
                            m_pRecordMenuMng.Initialize();
                            m_eState = MapEditorProc.MapEditorState.RecordMenu;
                        }
                        else if (m_pSubEditorMenuMng.IsFriendRank())
                        {
                            m_pAutoUploadProc.SendAllData();

                            // The ranking type is always overwritten with Friend.
                            FriendRankingMenuType eType = FriendRankingMenuType.Ranking;
                            eType = FriendRankingMenuType.Friend;
                            m_pFriendRankingMenuObj.SetActive(true);
                            m_pFriendRankingMenuMng.Initialize(eType);

                            m_eState = MapEditorProc.MapEditorState.FriendRankingMenu;
                        }
                        else if (m_pSubEditorMenuMng.IsOption())
                        {
                            m_pOptionMenuObj.SetActive(true);
                            m_pOptionMenuMng.Initialize(this);
                            m_eState = MapEditorProc.MapEditorState.OptionMenu;
                        }
                        else if (m_pSubEditorMenuMng.IsAddWorkerBtn())
                        {
                            // Adding a worker also opens the shop through the ShopShield value.
                            m_pSubEditorMenuMng.CloseSubMenu();
                            m_eDispShopType = ShopMenuDisp.ShopShield;
                            m_eState = MapEditorProc.MapEditorState.ShopMenuInit;
                            m_eSelectButton = TouchObject.None;
                            // break skips the CloseSubMenu at the end, since it was already
                            // called.
                            break;
                        }

                        m_pSubEditorMenuMng.CloseSubMenu();
                    }
                    else if (m_pSubEditorMenuMng.IsSubMenu() == false)
                    {
                        // Once the sub menu is no longer open, control returns to Standby.
                        m_eState = MapEditorProc.MapEditorState.Standby;
                    }
                }
                break;

            case MapEditorProc.MapEditorState.RecoveryMenu:
                {
                    if (m_pRecoveryMenuMng.IsClose())
                    {
                        _CloseMenuWindow();

                        if (m_pRecoveryMenuMng.IsBack())
                        {
                            // Back from recovery reopens the battle log, the way the replay button
                            // does.
                            m_pInfomationUiObj.SetActive(false);
                            m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                            m_pTopMenuObj.SetActive(false);
                            m_pBattleLevelSelMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                            m_pBattleLevelSelMenuObj.SetActive(false);
                            m_pSubEditorMenuObj.SetActive(false);

                            m_pAutoUploadProc.SendAllData();

                            m_pMapMng.SetCollectButtonTouch(false);
                            m_pBattleLogMenuObj.SetActive(true);
                            m_pBattleLogMenuMng.Initialize();

                            m_eState = MapEditorProc.MapEditorState.BattleLogMenu;
                        }
                        else if (m_pRecoveryMenuMng.IsSelected())
                        {
                            _StartTransitionIn();
                            m_eState = MapEditorProc.MapEditorState.Fade;
                        }
                    }
                    else if (m_pRecoveryMenuMng.IsInfo())
                    {
                        MagicType magicType = MagicType.None;
                        CharacterType charaType = CharacterType.CHR_NONE;

                        // The recovery menu is saved as the return point for the AdvancedInfoMenu
                        // back button and the HeroInfoMenu INFO back.
                        this.m_pPrevObj = m_pRecoveryMenuObj;
                        this.m_ePrevState = this.m_eState;
                        m_pRecoveryMenuObj.SetActive(false);
                        m_pMapMng.SetCollectButtonTouch(false);

                        RecoveryType type = m_pRecoveryMenuMng.GetRecoveryType();
                        int nLevel;
                        if (type == RecoveryType.Hero)
                        {
                            charaType = m_pRecoveryMenuMng.GetSelectCharaType();
                            nLevel = CharacterManager.Instance.GetUnitLevel(charaType);
                            // Hero info opens in INFO mode with no hero base and the unit's level.
                            m_pHeroInfoMenuMng.Initialize(null, charaType, HeroBaseMenuType.INFO, nLevel);
                            m_pHeroInfoMenuObj.SetActive(true);

                            m_eState = MapEditorState.HeroInfoMenu;
                        }
                        else
                        {
                            magicType = m_pRecoveryMenuMng.GetSelectMagicType();
                            nLevel = MagicManager.Instance.GetMagicLevel(magicType);
                            GlobalVariable.Instance.ShowAdvancedMenu(charaType, magicType, nLevel);
                            m_eState = MapEditorProc.MapEditorState.AdvancedInfoMenu;
                        }

                        m_pRecoveryMenuMng.Reset();
                    }
                    else if (m_pRecoveryMenuMng.IsShop())
                    {
                        _CloseMenuWindow();
                        m_pMapMng.SetCollectButtonTouch(false);
                        m_pDialogBoxMng.AllFlagOff();
                        m_eDispShopType = ShopMenuDisp.ShopTreasure;
                        m_eState = MapEditorState.ShopMenuInit;
                    }
                }
                break;

            case MapEditorState.SpEventManzai:
                // チュートリアルが終了したら普通のプレイ選択に戻してスペシャルイベントを終了する
                if (!m_pTutorialMng.IsProcess())
                {
                    m_pSingleMapMenuObj.SetActive(true);
                    m_pSingleMapMenuMng.Initialize(-1);
                    m_eState = MapEditorState.SingleMapMenu;

                    SoundManager.Instance.StopBGM();
                    SoundManager.Instance.PlayBGM((int)BGM_LIST.SELECT_01, true);
                }
                break;

            case MapEditorState.SingleMapMenu:
                {
                    if (m_pSingleMapMenuMng.IsShop())
                    {
                        _CloseMenuWindow();
                        m_pDialogBoxMng.AllFlagOff();
                        m_eDispShopType = ShopMenuDisp.ShopTreasure;
                        m_eState = MapEditorProc.MapEditorState.ShopMenuInit;
                    }
                    else if (m_pSingleMapMenuMng.IsEnd())
                    {
                        // バトルシーンへ
                        if (m_pSingleMapMenuMng.IsSelected())
                        {
                            m_eState = MapEditorProc.MapEditorState.Fade;
                            _StartTransitionIn();
                            m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                            m_pTopMenuObj.SetActive(false);
                            m_pSubEditorMenuObj.SetActive(false);
                        }
                        else
                        {
                            SoundManager.Instance.StopBGM();
                            SoundManager.Instance.PlayBGM((int)BGM_LIST.EDIT_01, true);
                            _CloseMenuWindow();
                        }
                    }
                    else if (m_pSingleMapMenuMng.IsTutorialClose())
                    {
                        // Closing the tutorial from the single map menu reloads this scene through
                        // TutorialSkipFade.
                        m_pFadeMng.StartTransitionIn();
                        m_eState = MapEditorState.TutorialSkipFade;
                    }
                }
                break;

            // オブジェクト作成移動制御
            case MapEditorProc.MapEditorState.CreateObj:
                {
                    // A true result ends the frame early, as in the other editing states.
                    if (this._UpdateObjCreateAndMove())
                    {
                        m_pGlobalVal.ResetTime();
                        return;
                    }
                }
                break;

            // オブジェクト作成移動制御
            case MapEditorProc.MapEditorState.ObjMove:
                {
                    if (this._UpdateObjCreateAndMove())
                    {
                        m_pGlobalVal.ResetTime();
                        return;
                    }
                }
                break;

            // メイドの移動制御
            case MapEditorProc.MapEditorState.MaidMove:
                {
                    if (this._UpdateMaidMove())
                    {
                        m_pGlobalVal.ResetTime();
                        return;
                    }
                }
                break;

            // カメラ操作直後
            case MapEditorProc.MapEditorState.SelectEnd:
                {
                    // SelectEnd waits for the finger to lift after a camera move before going back
                    // to Standby.
                    if (m_pInputMng.IsTouch() == false)
                    {
                        m_eState = MapEditorProc.MapEditorState.Standby;
                    }
                }
                break;

            case MapEditorState.Fade:
                {
                    if (!m_pFadeMng.IsFade())
                    {
                        m_pAutoUploadProc.StopAutoUpdate();
                        m_pAutoUploadProc.ClearData();

                        //最後まで残っていた施設データを保存
                        List<FacilitySaveItem> saveFactoryList = GlobalVariable.Instance.GetFactoryList();
                        // Facility save data is built, and battle tables are prepared, before the
                        // scene is released; End then chooses the scene to load.
                        FacilityDataManager.Instance.CreateSaveData(ref saveFactoryList);

                        GlobalVariable.Instance.UpdateOffenceCapacity();
                        m_pGlobalVal.InitBattleTime();
                        m_pMapMng.CreateFaciiltyTable();
                        UnitManager.Instance.CreateEmployUnitList();
                        MagicManager.Instance.CreateEmployMagicList();
                        // FortressLevel is read from the map before the facility data is released.
                        m_pGlobalVal.FortressLevel = m_pMapMng.GetFacilityData(FacilityType.Fortress).GetLevel();
                        FacilityDataManager.Instance.DebugFileSave(GlobalVariable.Instance.GetPlayerInfo());

                        m_pEffMng.ReleaseEffect();

                        CharacterManager.Instance.DestroyCharaResource();
                        m_pAutoUploadProc.SetSendBeforeCallback(null);
                        m_pMapMng.ReleaseFacilityData();

                        // End is handled on the next frame.
                        m_eState = MapEditorProc.MapEditorState.End;
                    }
                }
                break;

            case MapEditorState.Error:
                {
                    DialogBoxManager pDlgMng = GlobalVariable.Instance.GetDialogBoxManager();

                    // The error dialog must be confirmed before going back to Title.
                    if (pDlgMng.IsOk())
                    {
                        m_pAutoUploadProc.StopAutoUpdate();
                        m_pAutoUploadProc.ClearData();

                        m_pFadeMng.StartBlackFadeOut(1.0f);
                        m_eState = MapEditorState.ErrorFade;
                    }
                }
                break;

            case MapEditorState.ErrorFade:
                {
                    if (!m_pFadeMng.IsFade())
                    {
                        GlobalVariable.Instance.CloseDialog();
                        m_pEffMng.ReleaseEffect();

                        CharacterManager.Instance.DestroyCharaResource();
                        m_pAutoUploadProc.SetSendBeforeCallback(null);
                        m_pMapMng.ReleaseFacilityData();

                        SoundManager.Instance.StopSE();

                        // A black fade-in starts right before Title is loaded.
                        m_pFadeMng.StartBlackFadeIn(1.0f);
                        UnityEngine.Application.LoadLevel("Title");
                    }
                }
                break;

            case MapEditorProc.MapEditorState.End:
                {
                    if (m_bAppliQuit)
                    {
                        // Quitting returns before any scene load below.
                        Application.Quit();
                        return;
                    }
                    SoundManager.Instance.StopSE();
                    // The rematch flag is cleared and LastSceneMode set before any scene load.
                    m_pGlobalVal.SetRematchFlag(false);
                    GlobalVariable.Instance.LastSceneMode = SceneMode.MapEditor;
                    // Scene priority: app quit, full edit mode, map viewer (set from the profile
                    // fort button), otherwise battle.
                    if (m_bFullEditMode)
                    {
                        UnityEngine.Application.LoadLevel("MapFullEditMode");
                    }
                    else if (!m_bShowMapViewer)
                    {
                        UnityEngine.Application.LoadLevel("Battle");
                    }
                    else
                    {
                        UnityEngine.Application.LoadLevel("MapViewer");
                    }
                }
                break;

            case MapEditorState.LoginReward:
                if (m_pLoginRewardMng.IsDone) {
                    m_eState = MapEditorProc.MapEditorState.FadeIn;
                }
                break;

            case MapEditorState.Promotion:
                if (m_pNewsMenuMng.IsClose())
                {
                    m_pNewsMenuObj.SetActive(false);
                    m_pInfomationUiObj.SetActive(true);
                    m_pTopMenuObj.SetActive(true);
                    m_pSubEditorMenuObj.SetActive(true);
                    m_pMapMng.SetCollectButtonTouch(true);
                    m_eState = MapEditorProc.MapEditorState.Standby;
                }

                // IsShowDialog is checked after the close check, so in a frame where both are set
                // the dialog state wins.
                if (m_pNewsMenuMng.IsShowDialog() == true)
                {
                    m_pNewsMenuObj.SetActive(false);
                    m_eState = MapEditorProc.MapEditorState.PromotionDlg;
                }
                break;

            case MapEditorState.PromotionDlg:
                // PromotionDlg restores the HUD only after OK; no other path out of this state is
                // shown.
                if (GlobalVariable.Instance.GetDialogBoxManager().IsOk() == true)
                {
                    GlobalVariable.Instance.CloseDialog();
                    m_pInfomationUiObj.SetActive(true);
                    m_pTopMenuObj.SetActive(true);
                    m_pSubEditorMenuObj.SetActive(true);
                    m_pMapMng.SetCollectButtonTouch(true);
                    m_eState = MapEditorProc.MapEditorState.Standby;
                }
                break;
        }

        // Camera control runs only in states where the map itself is being used.
        if (m_eState == MapEditorProc.MapEditorState.Standby ||
            m_eState == MapEditorProc.MapEditorState.CreateObj ||
            m_eState == MapEditorProc.MapEditorState.ObjMove ||
            m_eState == MapEditorProc.MapEditorState.SelectEnd)
        {
            // Camera control runs after the switch, so it sees the state set during this frame.
            this._UpdateCameraControl();
        }

        // Reached only when nothing returned early; it resets the idle timer for the timeout
        // check.
        m_pGlobalVal.ResetTime();
    }
}
