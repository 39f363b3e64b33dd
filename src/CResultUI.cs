/*
 * Runs the result screen shown after a stage ends. Start works out the experience and level
 * change, the clear grade and the round reached, merges them with the stored record for the map,
 * reports leaderboards and achievements, adds gold and saves. Update then plays a timed sequence:
 * the experience bar fills, relic or character popups appear, and finally the navigation buttons
 * show. Each step waits on m_fxPopTime and a set of flags, and each popup pushes m_fxPopTime
 * forward so the next step waits for it. Button handlers leave for the main scene, a retry, the
 * cutscene, a review page or a rewarded video.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;

/// <summary>
/// Uses the CUI base for finding, enabling, labelling and timing UI children by name; every UI call
/// here targets a child by its string name.
/// </summary>
public class CResultUI : CUI
{
    /// <summary>
    /// Set in Start to the cleared map's nStageIndex and used to build the sprite name of the
    /// character-unlock popup.
    /// </summary>
    private ushort m_ObtainItemWeightCode = 1;
    /// <summary>
    /// Gates the navigation buttons in Update: cleared while a reward popup must play first, set
    /// again when the popups end.
    /// </summary>
    private bool m_buttonInput = true;
    private bool m_isLvUp;
    private bool m_isSpeedUp;
    private bool m_upRelic;
    /// <summary>
    /// When set, Update shows the grade relic popup once m_fxPopTime passes, then clears it.
    /// </summary>
    private bool m_bytGetItemWeight;
    private bool m_upGetItemWeightImg;
    private bool m_upTryPopup;
    /// <summary>
    /// True while the experience bar animation is still running; the navigation buttons wait until
    /// UpdateExpBar clears it.
    /// </summary>
    private bool m_upcheckUpstatue;
    /// <summary>
    /// Set when the map already had a cleared entry in MapClearInfo before this run, not when this
    /// run beat a record.
    /// </summary>
    private bool m_newRecord;
    private bool m_upCharacter;
    private bool m_upCharacterSkill;
    /// <summary>
    /// Set when the screen heads to the cutscene, so the navigation buttons never appear in Update.
    /// </summary>
    private bool m_isSkipLobby;
    private bool m_checkCharaterUnlockForPromotedStage2;
    /// <summary>
    /// Number of levels gained this run (level after minus level before), which picks the
    /// UpdateExpBar branch.
    /// </summary>
    private int m_nLvUpExp;
    /// <summary>
    /// Last whole level step shown by UpdateExpBar, so the level-up text and effect fire once per
    /// step.
    /// </summary>
    private int m_nLvupTxt;
    private int m_nBefore;
    private int m_nAfter;
    /// <summary>
    /// Game time when the experience bar animation starts; UpdateExpBar measures elapsed time from
    /// here.
    /// </summary>
    private float m_lvUpExpTime;
    /// <summary>
    /// Shared time gate for the popup sequence: each popup step runs only after Time.time passes
    /// it, and spawning a popup moves it to the end of that popup's tween.
    /// </summary>
    private float m_fxPopTime;
    /// <summary>
    /// Growing step for the lv_image slide in Update; it rises by 0.2 each frame, so the slide
    /// speeds up.
    /// </summary>
    private float m_hudTime;
    private GameObject m_TmpTxtLvUp;
    /// <summary>
    /// Zone, weight and round read from CMapControl in Start before SetClearMap, kept as the
    /// baseline for the new-record check after it.
    /// </summary>
    private ushort m_IngameStartZone;
    private ushort m_IngameStartWeight;
    private int m_IngameStartRound;
    /// <summary>
    /// This run's own grade before it is merged with the stored grade; Update uses it to pick the
    /// relic row and star count.
    /// </summary>
    private CUserInfo.e_MapResult m_ecTryResult;
    private bool m_isButtonShown = false;
    /// <summary>
    /// Remembers which outside action (review page or video ad) is pending, so OnApplicationPause
    /// knows what to close on resume.
    /// </summary>
    private e_Review m_eReview = e_Review.none;
    /// <summary>
    /// Set by ThisRemovePopupUI so its teardown runs only once, although both the close button and
    /// OnDestroy call it.
    /// </summary>
    private bool ___eisDestroyed;

    /// <summary>
    /// Tracks the review and ad flow: review and ad are handled when the app resumes, cancel and
    /// none are left alone.
    /// </summary>
    public enum e_Review
    {
        none,
        review,
        cancel,
        ad,
    }

    public enum e_PressButton
    {
        none,
        goMain,
        oneMore,
    }

    /// <summary>
    /// The teardown runs before the base cleanup, and the guard flag keeps it from repeating if the
    /// close button already ran it.
    /// </summary>
    private void OnDestroy()
    {
        ThisRemovePopupUI();
        baseOnDestroy();
    }

    /// <summary>
    /// Sets the UI name and game state, and initialises the client before building the UI, so that
    /// Start can rely on the controls.
    /// </summary>
    private void Awake()
    {
        uiName = CDefine.SCENENAME_RESULT;

        CSingleton<CState>.Instance.GameState = CState.GAME_STATE.GAME_STATE_RESULT;

        CSingleton<CClient>.Instance.Init();

        InitUI();
        Init3DUI();

        // The review button starts hidden; Update shows it only when the review conditions hold.
        ActiveUI("Btt_review", false, true);
    }

    /// <summary>
    /// Does all result bookkeeping once. It reads the run's gains, updates the stored clear record,
    /// grades the run, applies first-clear rewards, fills the labels with staggered reveal delays
    /// and arms the timers that Update and UpdateExpBar follow.
    /// </summary>
    void Start()
    {
        CSystemMessageControl systemMessageControl = (CSystemMessageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL);
        systemMessageControl.Clear(E_SYS_MESSAGE.dropitem);

        CUnitControl unitControl = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
        CSoundControl soundControl = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
        CMapControl mapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        CLanguageControl languageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);

        soundControl.IsNextPlayingPlayerBGM = false;
        soundControl.Play("BGM_result");

        // The close button is linked to ThisRemovePopupUI on this object.
        EditButtonLinkScript("Btt_close", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_close", "ThisRemovePopupUI", UIButtonMessage.Trigger.OnClick);

        CUserInfo userInfo = CSingleton<CClient>.Instance.eUser.eUserInfo;

        // 추가: 경험치 관련
        m_isLvUp = userInfo.ResultLevelUp();
        // baseExp is shown below as the experience gained ("+ baseExp"). Subtracting it from the
        // hero's current exp gives afterEXP, the total before this run.
        int baseExp = userInfo.GetHunterExp();

        CSingleton<CClient>.Instance.m_Game.IsResultTag = !CSingleton<CClient>.Instance.m_Game.IsPlayingStageFirst;

        // Each pair below finds a level from a total, then that level's progress as testFloat
        // (before) and testFloat2 (after); both are used as bar fill fractions.
        int afterEXP = userInfo.mainHero.exp - baseExp;
        short nLv = unitControl.ExpToLevel(afterEXP);
        int testEXP = unitControl.LevelToGainExp(afterEXP);
        int testEXP2 = unitControl.LevelNeedExp(nLv);
        float testFloat = CDefine.CalPercent(testEXP2, testEXP);

        short nLv2 = unitControl.ExpToLevel(userInfo.mainHero.exp);
        int testEXP3 = unitControl.LevelToGainExp(userInfo.mainHero.exp);
        int testEXP4 = unitControl.LevelNeedExp(nLv2);
        float testFloat2 = CDefine.CalPercent(testEXP4, testEXP3);

        // The fraction is shown as a percent with one decimal, floored: 0.4567 becomes 456 and
        // then 45.6 %.
        EditUILabelText("txt_exp_num", SbString(Mathf.Floor(testFloat * 1000f) * 0.1, "%"));
        EditUISpriteFillAmount("uisprite_exp_bar", testFloat);
        // If a level was crossed, the next-level bar starts full; otherwise it shows the after
        // fraction, so the main bar can animate up to it.
        if (nLv < nLv2)
            EditUISpriteFillAmount("uisprite_next_exp_bar", 1);
        else
            EditUISpriteFillAmount("uisprite_next_exp_bar", testFloat2);

        if (Social.localUser.authenticated)
        {
            CAchieveControl ac = (CAchieveControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ACHIEVE_CONTROL);

            // Level reports run only when the level changed, and only while the local user is
            // signed in.
            if (nLv != nLv2)
            {
                string id = ac.GetRankingID(stRanking.e_Type.level, (byte)CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo, 0);

                if (!string.IsNullOrEmpty(id))
                {
                    CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmGoogle = true;
                    CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmLeaderBoard = true;
                    // The completion callback ignores its result, so a failed report is not
                    // retried here.
                    Social.ReportScore(nLv2, id, delegate(bool success) { return; });
                }

                // The loop is inclusive at both ends: going from level 4 to 6 checks achievements
                // for 4, 5 and 6. Levels with no achievement id are skipped.
                for (short i = nLv; i <= nLv2; i++)
                {
                    string id2 = ac.GetAchieveID(stAchieve.e_Type.level, (byte)CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo, i);

                    if (!string.IsNullOrEmpty(id2))
                    {
                        CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmGoogle = true;
                        CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmAchieve = true;
                        Social.ReportProgress(id2, 100, delegate(bool success) { return; });
                    }
                }
            }
        }
        // ~추가: 경험치 관련

        m_newRecord = false;

        bool bBetterResult = false;

        // Starts at long.MaxValue so any measured first-play time counts as better when the map
        // has no stored clear time.
        long newTime = long.MaxValue;
        int oneMore = 0;

        // Both start at the current map; finalStage may move to the furthest later stage in the
        // loop below.
        int stageNum = CSingleton<CClient>.Instance.m_Game.NowMapCode;
        int finalStage = CSingleton<CClient>.Instance.m_Game.NowMapCode;

        // lv holds the gold earned, shown as "+ gold" and added to nGold after the labels are
        // filled.
        int lv = userInfo.GetHunterGold();
        int round = CSingleton<CClient>.Instance.m_Game.Round;

        byte hunterLevel = userInfo.mainHero.GetLevel();

        // Stays F unless a stored clear exists for this map, in which case it takes the stored
        // grade.
        CUserInfo.e_MapResult result = CUserInfo.e_MapResult.F;
        // 20170704 추가 - 인피니티 표시
        mapControl.GetLastZoneRound(ref m_IngameStartZone, ref m_IngameStartWeight, ref m_IngameStartRound);
        // ~20170704 추가

        stMapInfo stClearMap = mapControl.GetMapInfo(stageNum);
        m_ObtainItemWeightCode = stClearMap.nStageIndex;

        //무한이면
        if (stClearMap.eMapType == stMapInfo.e_Type.infinity)
        {
            // On an infinity map the start round is reread from GetInfinityRound; the shown round
            // is the higher of that and the round played.
            round = m_IngameStartRound = mapControl.GetInfinityRound();

            if (m_IngameStartRound < CSingleton<CClient>.Instance.m_Game.Round)
            {
                round = CSingleton<CClient>.Instance.m_Game.Round;
            }
        }
        else
        {
            int compareStage = stageNum;

            // Finds the largest key above stageNum whatever order the keys come in, because
            // compareStage only rises. For example, stageNum 5 with keys {3, 7, 9} ends with
            // finalStage 9 and that entry's RoundCount.
            foreach (int val in mapControl.MapClearInfo.Keys)
            {
                if (val > compareStage)
                {
                    round = mapControl.MapClearInfo[val].RoundCount;
                    compareStage = val;
                    finalStage = val;
                }
            }

            // The stored entry for this map supplies the prior clear state, time, grade and clear
            // count.
            if (mapControl.MapClearInfo.ContainsKey(stageNum))
            {
                if (mapControl.MapClearInfo[stageNum].IsClear)
                {
                    m_newRecord = true;
                    newTime = mapControl.MapClearInfo[stageNum].fClearTime;
                    result = mapControl.MapClearInfo[stageNum].result;
                }

                oneMore = mapControl.MapClearInfo[stageNum].clearPlay;

                // When no later stage has a record, the round kept is the larger of the stored and
                // current rounds.
                if (finalStage <= stageNum)
                {
                    finalStage = stageNum;

                    if (mapControl.MapClearInfo[stageNum].RoundCount > CSingleton<CClient>.Instance.m_Game.Round)
                    {
                        round = mapControl.MapClearInfo[stageNum].RoundCount;
                    }
                }

                // The old entry is fully read above, then removed before the new stClearMapInfo is
                // built and stored with SetClearMap.
                mapControl.MapClearInfo.Remove(stageNum);
            }
        }

        stMapInfo finalMap = mapControl.GetMapInfo(finalStage);

        // Only a first-time play adds to the clear count and times the run.
        if (CSingleton<CClient>.Instance.m_Game.IsPlayingStageFirst)
        {
            oneMore++;

            // The cast truncates to whole seconds before scaling: 83.7 s gives 83 and then 83000,
            // so the value is always a multiple of 1000.
            long nEndTime = (long)(Time.time - CSingleton<CClient>.Instance.m_Game.fCheckStageTime) * 1000;

            // Lower is better: the time is kept and reported only when it beats the stored time or
            // when there is none.
            if (nEndTime < newTime)
            {
                newTime = nEndTime;
                if (Social.localUser.authenticated)
                {
                    CAchieveControl ac = (CAchieveControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ACHIEVE_CONTROL);
                    // The ranking key for a stage is worldIndex*10 + stageIndex; for example,
                    // world 2, stage 3 gives 23.
                    string id = ac.GetRankingID(stRanking.e_Type.stage, (byte)CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo, (stClearMap.nWorldIndex * 10) + stClearMap.nStageIndex);

                    if (!string.IsNullOrEmpty(id))
                    {
                        CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmGoogle = true;
                        CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmLeaderBoard = true;
                        Social.ReportScore(newTime, id, delegate(bool success) { return; });
                    }
                }
            }
        }

        // 어드밥 2P
        // 첫 번째 유니크 런칭 시간 분배
        IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("result_game_" + CSingleton<CClient>.Instance.m_Game.NowMapCode.ToString());
        // 지속 진행 시간 분배
        IgaworksUnityPluginAOS.Adbrix.retention("result_game_" + CSingleton<CClient>.Instance.m_Game.NowMapCode.ToString(), CSingleton<CClient>.Instance.m_Game.IsPlayingStageFirst.ToString());

        #region 어드벅스 IOS
        // The second plugin receives the same map-code events, plus the first-play flag on the
        // retention event.
        CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixFirstTimeExperience("result_game_" + CSingleton<CClient>.Instance.m_Game.NowMapCode.ToString());
        CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixRetentionWithParam("result_game_" + CSingleton<CClient>.Instance.m_Game.NowMapCode.ToString(), CSingleton<CClient>.Instance.m_Game.IsPlayingStageFirst.ToString());
        #endregion
        // ~어드밥 2P

        // 어드밥 2P
        if (m_isLvUp)
        {
            // 지속 진행 시간 재화 추적
            IgaworksUnityPluginAOS.Adbrix.retention("levelup_" + CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo, nLv2.ToString());
            #region 어드벅스 IOS
            // The level-up event is tagged with the character number and carries the new level.
            CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixRetentionWithParam("levelup_" + CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo, nLv2.ToString());
            #endregion
        }
        // ~어드밥 2P

        stClearMapInfo clear = new stClearMapInfo();
        clear.MapIndex = CSingleton<CClient>.Instance.m_Game.NowMapCode;
        clear.iCharacter = CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo;
        clear.clearPlay = oneMore;
        clear.RoundCount = round;
        // A run counts as a clear when the map was cleared before or this is a first play.
        clear.IsClear = m_newRecord || CSingleton<CClient>.Instance.m_Game.IsPlayingStageFirst;
        clear.ClearTime = System.DateTime.Now;
        clear.fClearTime = newTime;

        string timeH, timeM;

        // Whole seconds of play; used for the grade limits and the time label.
        long nPlayTime = (long)(Time.time - CSingleton<CClient>.Instance.m_Game.fCheckStageTime);

        // timeH holds whole minutes and timeM the leftover seconds, each padded to two digits: 125
        // s shows as [02:05].
        timeH = (nPlayTime / 60).ToString();
        if (timeH.Length == 1)
        {
            timeH = "0" + timeH;
        }

        timeM = (nPlayTime % 60).ToString();
        if (timeM.Length == 1)
        {
            timeM = "0" + timeM;
        }

        CCharacterControl characterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
        stCharacterInfo ci = characterControl.GetCharacterInfo(CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo);
        // Maps each active skill code to the skill level (0 or 1) that this grade grants; used for
        // world-1 character upgrades below.
        System.Collections.Generic.Dictionary<int, byte> dicPassive = new System.Collections.Generic.Dictionary<int, byte>();
        byte bySkillLv = 0;

        //성공
        if (clear.IsClear)
        {
            CCharacter characters = CSingleton<CClient>.Instance.eUser.eUserInfo.mainHero;

            // HP percent, floored: 37 of 50 HP gives 74, which misses the SS limit of 75.
            int per = Mathf.FloorToInt(characters.GetMainPlayer().HitPoint * 100.0f / characters.GetMainPlayer().MaxHP);

            // Grades are checked from best down. 60 % HP in 250 s fails SS (HP) but meets S (50 %
            // and 600 s), giving S and skill level 2.
            if (per >= 75 && nPlayTime <= 300)
            {
                clear.result = CUserInfo.e_MapResult.SS;
                bySkillLv = 3;
            }
            else if (per >= 50 && nPlayTime <= 600)
            {
                clear.result = CUserInfo.e_MapResult.S;
                bySkillLv = 2;
            }
            else
            {
                clear.result = CUserInfo.e_MapResult.A;
                bySkillLv = 1;
            }

            if (bySkillLv > 0)
            {
                // The first bySkillLv of the first three active skills get level 1 and the rest 0;
                // S marks two, SS all three.
                for (int i = 0; i < 3; i++)
                {
                    byte byPassive = 0;

                    if (i < bySkillLv)
                    {
                        byPassive = 1;
                    }

                    dicPassive.Add(ci.SkillActives[i], byPassive);
                }
            }

            // The comparisons rely on the numeric order of e_MapResult, with better grades above
            // worse ones.
            if (result < clear.result)
            {
                bBetterResult = true;
            }
        }
        else
        {
            clear.result = CUserInfo.e_MapResult.F;
        }
        //실패 성공햇던거가 있으면 보상
        m_ecTryResult = clear.result;

        // The saved grade never drops below the stored one.
        if (result > clear.result)
        {
            clear.result = result;
        }

        //한번쯤은 높은순위를 받아보자.
        if (m_newRecord && !CSingleton<CClient>.Instance.m_Game.IsPlayingStageFirst && result == CUserInfo.e_MapResult.F)
        {
            clear.result = CUserInfo.e_MapResult.F;
        }

        mapControl.SetClearMap(clear);

        // Buttons are allowed by default; the reward branches below clear this when a popup must
        // play first.
        m_buttonInput = true;

        m_upRelic = false;

        // Character, rank and relic rewards apply only on a first play of a non-tutorial map.
        if (CSingleton<CClient>.Instance.m_Game.IsPlayingStageFirst && !stClearMap.IsTutorial())
        {
            m_upCharacter = (stClearMap.nIndex == 10117) || (stClearMap.nIndex == 20117) || (stClearMap.nIndex == 30117);

            if (m_upCharacter)
            {
                CSingleton<CClient>.Instance.eUser.eUserInfo.SetStatue(stClearMap.nWorldIndex);

                if (stClearMap.nIndex == 20117 && ci.SkillPassives.Count > 0)
                {
                    // The relic popup in Update is armed only if AddSkillPassive returns true for
                    // the character's first passive skill.
                    m_upRelic = CSingleton<CClient>.Instance.eUser.eUserInfo.AddSkillPassive(ci.SkillPassives[0]);
                }
            }

            // Hunter rank is set and reported only when the map had no prior clear.
            if (!m_newRecord)
            {
                CSingleton<CClient>.Instance.eUser.eUserInfo.SetHunterRank();

                if (Social.localUser.authenticated)
                {
                    CAchieveControl ac = (CAchieveControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ACHIEVE_CONTROL);
                    string id = ac.GetRankingID(stRanking.e_Type.hunterRank, (byte)CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo, 0);

                    if (!string.IsNullOrEmpty(id))
                    {
                        CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmGoogle = true;
                        CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmLeaderBoard = true;
                        Social.ReportScore(CSingleton<CClient>.Instance.eUser.eUserInfo.mainHero.GetLevel(), id, delegate(bool success) { return; });
                    }
                }
            }

            // The result of CheckCharacter(2) decides below whether a character unlock and its
            // popup are still due.
            m_checkCharaterUnlockForPromotedStage2 = CSingleton<CClient>.Instance.eUser.eUserInfo.CheckCharacter(2);

            //챕터1 카드를 처음클리어 하면
            if (!m_newRecord || (m_newRecord && bBetterResult))
            {
                if (stClearMap.nWorldIndex == 1 || stClearMap.nWorldIndex == 2)
                {
                    // && binds tighter than ||, so this reads as !m_upCharacter || (m_upCharacter
                    // && !m_checkCharaterUnlockForPromotedStage2).
                    if (!m_upCharacter || m_upCharacter && !m_checkCharaterUnlockForPromotedStage2)
                    {
                        // For character 4 on a character-upgrade map, no grade relic popup is
                        // queued; the button hold below still applies.
                        if (CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo == 4 && m_upCharacter)
                        {
                            m_bytGetItemWeight = false;
                        }
                        else
                        {
                            m_bytGetItemWeight = true;
                        }

                        // Holds the buttons until the queued popups finish in Update.
                        m_buttonInput = false;

                        if (m_upCharacter && !m_checkCharaterUnlockForPromotedStage2)
                        {
                            CSingleton<CClient>.Instance.eUser.eUserInfo.NewCharacter(2, false);
                        }
                    }

                    ActiveUI("Fx_02", true, true, 2.8f);
                    CSingleton<CClient>.Instance.eUser.eUserInfo.mainHero.m_checkStage = true;
                }
            }

            // On the world-1 upgrade map, the hero's active skills are raised to the levels this
            // grade granted.
            if (m_upCharacter && stClearMap.nWorldIndex == 1)
            {
                CCharacter target = CSingleton<CClient>.Instance.eUser.eUserInfo.mainHero;

                if (target.SkillLevel == null)
                {
                    target.SetDefaultSkillLevel();
                }

                CSkillControl skillControl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);

                for (int i = 0; i < ci.SkillActives.Count; i++)
                {
                    int nSkillCode = ci.SkillActives[i];

                    // A skill is changed only if the hero already has a level for it and the grade
                    // gave it an entry.
                    if (target.SkillLevel.ContainsKey(nSkillCode))
                    {
                        if (dicPassive.ContainsKey(nSkillCode))
                        {
                            stSkillInfo skill = skillControl.GetSkillInfo(nSkillCode);
                            
                            // Skills with enumType 0, or with fewer than two bonusInfo entries,
                            // are left as they are.
                            if (skill.enumType == 0)
                            {
                                continue;
                            }
                            else
                            {
                                if (skill.bonusInfo.Count < 2)
                                {
                                    continue;
                                }
                            }
                            // Levels only rise: an existing level of 1 is never lowered to 0.
                            if (target.SkillLevel[nSkillCode] < dicPassive[nSkillCode])
                            {
                                target.SkillLevel[nSkillCode] = dicPassive[nSkillCode];
                                m_upCharacterSkill = true;
                            }
                        }
                    }
                }

                // If skills rose and the unlock check was already true, the grade relic popup is
                // queued instead of the unlock popup.
                if (m_upCharacterSkill && m_checkCharaterUnlockForPromotedStage2)
                {
                    m_bytGetItemWeight = true;
                    m_buttonInput = false;
                }
            }
        }

        // The result labels are hidden first and then re-enabled below with rising delays (2.0 s
        // to 3.2 s), so they appear one after another.
        ActiveUI("txt_result01", false, true);
        ActiveUI("txt_result06", false, true);
        ActiveUI("txt_result04", false, true);
        ActiveUI("txt_result03", false, true);
        ActiveUI("txt_result07", false, true);
        ActiveUI("txt_result08", false, true);

        string Round_testK = languageControl.GetText(10000042);

        System.Text.StringBuilder result_round = new System.Text.StringBuilder(256);
        System.Text.StringBuilder result_round_2 = new System.Text.StringBuilder(256);
        result_round.Remove(0, result_round.Length);
        result_round_2.Remove(0, result_round_2.Length);

        // Infinity maps show a prefix plus round counts: the rounds played now, and the stored
        // RoundCount.
        if (stClearMap.eMapType == stMapInfo.e_Type.infinity)
        {
            result_round.AppendFormat("{0} ", languageControl.GetText(10000257));
            result_round_2.AppendFormat("{0} ", languageControl.GetText(10000257));
            result_round.AppendFormat("{0} {1}", CSingleton<CClient>.Instance.m_Game.Round, Round_testK);
            result_round_2.AppendFormat("{0} {1}", clear.RoundCount, Round_testK);
        }
        else
        {
            // World 2 and 3 maps get a prefix text; world 1 gets none. The second label uses the
            // furthest stage reached.
            if (stClearMap.nWorldIndex == 2)
            {
                result_round.AppendFormat("{0} ", languageControl.GetText(10000153));
            }
            else if (stClearMap.nWorldIndex == 3)
            {
                result_round.AppendFormat("{0} ", languageControl.GetText(10000212));
            }

            if (finalMap.nWorldIndex == 2)
            {
                result_round_2.AppendFormat("{0} ", languageControl.GetText(10000153));
            }
            else if (finalMap.nWorldIndex == 3)
            {
                result_round_2.AppendFormat("{0} ", languageControl.GetText(10000212));
            }

            // Printed as stage-round followed by the round word, e.g. "3-12 ".
            result_round.AppendFormat("{0}-{1} {2}", stClearMap.nStageIndex, CSingleton<CClient>.Instance.m_Game.Round, Round_testK);
            result_round_2.AppendFormat("{0}-{1} {2}", finalMap.nStageIndex, round, Round_testK);
        }

        EditUILabelText("txt_result01", SbString("+ ", InsertComma(lv.ToString())));
        ActiveUI("txt_result01", true, true, 2.0f);

        EditUILabelText("txt_result06", nLv.ToString());
        ActiveUI("txt_result06", true, true, 2.2f);

        EditUILabelText("txt_result04", SbString("+ ", InsertComma(baseExp.ToString())));
        ActiveUI("txt_result04", true, true, 2.4f);

        EditUILabelText("txt_result03", hunterLevel.ToString());
        ActiveUI("txt_result03", true, true, 2.8f);

        EditUILabelText("txt_result07", result_round.ToString());
        ActiveUI("txt_result07", true, true, 3.0f);

        EditUILabelText("txt_result08", result_round_2.ToString());
        ActiveUI("txt_result08", true, true, 3.2f);

        AddEditUILabelTextNumber("txt_result06", 2.2f, 1.0f, nLv, userInfo.mainHero.skillPoint, 0f, string.Empty, string.Empty);
        
        // From here on UpdateExpBar animates the bar, until it clears this flag.
        m_upcheckUpstatue = true;

        m_nLvUpExp = nLv2 - nLv;
        // The bar starts 2.2 s from now, matching the delayed reveal of txt_result06; popups wait
        // until 3.2 s, matching txt_result08.
        m_lvUpExpTime = Time.time + 2.2f;
        m_fxPopTime = Time.time + 3.2f;
        m_nBefore = afterEXP;
        m_nAfter = userInfo.mainHero.exp;

        // Gold is added after the labels are set, and the save at the end of Start writes it
        // together with the clear record.
        userInfo.nGold += lv;

        if (stClearMap.eMapType == stMapInfo.e_Type.infinity)
        {
            int infinityRound = 1;
            // This value is read after SetClearMap, so a rise above the value read earlier in
            // Start means this run set a new infinity record.
            infinityRound = mapControl.GetInfinityRound();

            if (m_IngameStartRound < infinityRound)
            {
                ActiveUI("new_record02", true, true);
                AddImpactUI("new_record02", 0f, 0.5f, 1f, 2, true, false);

                if (Social.localUser.authenticated)
                {
                    CAchieveControl ac = (CAchieveControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ACHIEVE_CONTROL);
                    string id = ac.GetRankingID(stRanking.e_Type.infinity, (byte)CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo, 0);

                    if (!string.IsNullOrEmpty(id))
                    {
                        CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmGoogle = true;
                        CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmLeaderBoard = true;
                        long m_highscore = infinityRound;

                        Social.ReportScore(m_highscore, id, delegate(bool success) { return; });
                    }
                }
            }
        }
        else
        {
            // After SetClearMap, any rise in zone, weight or round over the values read at the
            // start of Start counts as a new record.
            ushort maxZone = 1, maxWeight = 1;
            int maxRound = 1;

            mapControl.GetLastZoneRound(ref maxZone, ref maxWeight, ref maxRound);

            if (m_IngameStartZone < maxZone || m_IngameStartWeight < maxWeight || m_IngameStartRound < maxRound)
            {
                ActiveUI("new_record02", true, true);
                AddImpactUI("new_record02", 0f, 0.5f, 1f, 2, true, false);

                if (Social.localUser.authenticated)
                {
                    CAchieveControl ac = (CAchieveControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ACHIEVE_CONTROL);
                    string id = ac.GetRankingID(stRanking.e_Type.round, (byte)CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo, 0);

                    if (!string.IsNullOrEmpty(id))
                    {
                        CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmGoogle = true;
                        CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmLeaderBoard = true;

                        // Packs progress into one score: zone 2, weight 3, round 7 reports 2307.
                        long highscore = (maxZone * 1000) + (maxWeight * 100) + maxRound;
                        Social.ReportScore(highscore, id, delegate(bool success) { return; });
                    }
                }
            }
        }

        // Saves once, after gold, the clear record and any character or skill changes are applied.
        CSingleton<CFileControl>.Instance.SaveFile(false, false);

        ActiveUI("ui_txt_scale", false, true);
        ActiveUI("txt_help", false, true);
        EditUILabelText("txt_playTime", SbString(languageControl.GetText(10000168), " : [", timeH, ":", timeM, "]"));
    }

    /// <summary>
    /// Hides the interstitial ad if its manager exists. The flag makes later calls return at once.
    /// </summary>
    private void ThisRemovePopupUI()
    {
        if(___eisDestroyed)
        {
            return;
        }

        if (CSingletonMono<AdMobManager>.Instance != null)
        {
            CSingletonMono<AdMobManager>.Instance.HideInterstitial();
        }
        
        ___eisDestroyed = true;
    }

    /// <summary>
    /// Drives the client, the UI and the experience bar every frame, then advances the popup and
    /// button sequence through flags and the m_fxPopTime gate. The steps run in a fixed order each
    /// frame, so one frame can both end one popup and start the next.
    /// </summary>
    private void Update()
    {
        CSingleton<CClient>.Instance.Update();
        UpdateUI();
        UpdateExpBar();

        if (Input.GetKeyDown(KeyCode.Escape) || CSingleton<CInput>.Instance.m_isHWButton)
        {
            if (!ExistProcessEscape())
            {
                // Escape speeds the game up fivefold while the bar animates; UpdateExpBar restores
                // timeScale 1 when it finishes. Time.time is scaled, so the timers speed up as
                // well.
                if (m_lvUpExpTime != 0 && !m_isSpeedUp)
                {
                    m_isSpeedUp = true;
                    Time.timeScale = 5.0f;
                }
            }
        }

        // One second after the bar starts, lv_image slides right with growing steps (0.2, 0.4, 0.6
        // ...) until it is clamped at x = -110. m_isLvUp is then cleared so the slide stops.
        if (m_isLvUp && Time.time - m_lvUpExpTime > 1.0f)
        {
            if (GetUI("lv_image"))
            {
                Transform _trs = GetUI("lv_image").transform;
                Vector3 _vPos = _trs.localPosition;
                m_hudTime += 0.2f;
                _vPos.x += m_hudTime;

                if (_vPos.x > -110.0f)
                {
                    _vPos.x = -110.0f;
                    m_isLvUp = false;
                }

                _trs.localPosition = _vPos;
            }
        }

        // Buttons appear once: only after the bar ends, after the popup gate passes, when no popup
        // holds them and no cutscene is pending. m_isButtonShown keeps the block from running
        // again.
        if (!m_isButtonShown && !m_isSkipLobby && !m_upCharacter && m_buttonInput && (m_fxPopTime < Time.time) && !m_upcheckUpstatue)
        {
            ActiveUI("Btt_reward_back_home", true, true);
            EditButtonLinkScript("Btt_reward_back_home", this, UIButtonMessage.Trigger.OnClick);
            EditButtonLinkFunction("Btt_reward_back_home", "EH_btn_TryPopupFailYesOrNoMain", UIButtonMessage.Trigger.OnClick);

            ActiveUI("Btt_reward_onemore", true, true);
            EditButtonLinkScript("Btt_reward_onemore", this, UIButtonMessage.Trigger.OnClick);
            EditButtonLinkFunction("Btt_reward_onemore", "EH_btn_TryPopupFailYesOrNoOneMore", UIButtonMessage.Trigger.OnClick);

            CMapControl mapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);

            // The ending button is offered only on a first play of one of the three listed maps
            // that already had a stored clear.
            if (m_newRecord)
            {
                stMapInfo clearedMap = mapControl.GetMapInfo(CSingleton<CClient>.Instance.m_Game.NowMapCode);

                if ((clearedMap.nIndex == 10117) ||  // 이젠 병약, 병약각성
                    (clearedMap.nIndex == 20117) ||  // 니아, 대악마
                    (clearedMap.nIndex == 30117))    // 노엘, 광기각성
                {
                    if (CSingleton<CClient>.Instance.m_Game.IsPlayingStageFirst)
                    {
                        ActiveUI("Btt_view_ending", true, true);
                        EditButtonLinkScript("Btt_view_ending", this, UIButtonMessage.Trigger.OnClick);
                        EditButtonLinkFunction("Btt_view_ending", "EH_btn_ViewEnding", UIButtonMessage.Trigger.OnClick);
                    }
                }
            }

            m_isButtonShown = true;

            // The review and video-ad buttons need map 10110 cleared. Review also needs
            // bFlagReview unset; the ad also needs the ad timer elapsed and m_bAdTimerFisrt set.
            if (mapControl.CheckStageClear(10110))
            {
                if (!CSingleton<CClient>.Instance.eUser.eUserInfo.bFlagReview)
                {
                    ActiveUI("Btt_review", true, true);
                    EditButtonLinkScript("Btt_review", this, UIButtonMessage.Trigger.OnClick);
                    EditButtonLinkFunction("Btt_review", "EH_btn_Review", UIButtonMessage.Trigger.OnClick);
                }

                if (CSingleton<CClient>.Instance.eUser.eUserInfo.GetRemineAdPossibleOnTime() < 0 && CSingleton<CClient>.Instance.eUser.eUserInfo.m_bAdTimerFisrt)
                {
                    ActiveUI("Btt_movie_ad", true, true);
                    EditButtonLinkScript("Btt_movie_ad", this, UIButtonMessage.Trigger.OnClick);
                    EditButtonLinkFunction("Btt_movie_ad", "EH_btn_Movie_Ad", UIButtonMessage.Trigger.OnClick);

                    // The ad reward shown here matches the amount EH_btn_Movie_Ad grants: at level
                    // 5 it is 300 + 500 = 800.
                    int nAdGold = 300 + CSingleton<CClient>.Instance.eUser.eUserInfo.mainHero.GetLevel() * 100;
                    EditUILabelText("Label_movie_ad_gold", "+" + InsertComma(nAdGold.ToString()));
                }
            }
        }

        // Runs once per arming: the flag is cleared before the popup is built.
        if (m_bytGetItemWeight && m_fxPopTime < Time.time)
        {
            m_bytGetItemWeight = false;

            CItemControl itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ITEM_CONTROL);
            int mapCode = CSingleton<CClient>.Instance.m_Game.NowMapCode;
            CLanguageControl languageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);

            // The relic table is keyed by map code, then by the grade as a byte. Only grades above
            // A give a popup.
            if (itemControl.getRelicTable.ContainsKey(mapCode) && m_ecTryResult > CUserInfo.e_MapResult.A)
            {
                m_upTryPopup = true;

                string iconName = string.Empty;
                string itemName = string.Empty;
                string desc = string.Empty;

                // When a skill upgrade happened, the character's name is put before the relic's
                // name and description, and a character icon is used.
                if (m_upCharacterSkill)
                {
                    string characterName = string.Empty;

                    // Any character number without a case, 4 included, leaves characterName empty.
                    switch (CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo)
                    {
                        case 0:
                            characterName = languageControl.GetText(10000023);
                            break;
                        case 1:
                            characterName = languageControl.GetText(10000024);
                            break;
                        case 2:
                            characterName = languageControl.GetText(10000025);
                            break;
                        case 3:
                            characterName = languageControl.GetText(10000172);
                            break;
                        case 5:
                            characterName = languageControl.GetText(10000291);
                            break;
                    }

                    iconName = SbString("relic_cha_", CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo);
                    itemName = SbString(characterName, " ", languageControl.GetText(itemControl.getRelicTable[mapCode][(byte)m_ecTryResult].NameCode));
                    desc = SbString(characterName, languageControl.GetText(itemControl.getRelicTable[mapCode][(byte)m_ecTryResult].OptionCode));
                }
                else
                {
                    iconName = itemControl.getRelicTable[mapCode][(byte)m_ecTryResult].IconFile;
                    itemName = languageControl.GetText(itemControl.getRelicTable[mapCode][(byte)m_ecTryResult].NameCode);
                    desc = languageControl.GetText(itemControl.getRelicTable[mapCode][(byte)m_ecTryResult].OptionCode);
                }

                GameObject go = Instantiate(ResourceSwitcher.Load("Prefabs/FX/get_relic_set")) as GameObject;

                AddDynamicUI(go.transform, "Anchor", string.Empty);

                // Pushes the gate to the end of the popup tween, so the next steps wait for it.
                m_fxPopTime = Time.time + GetTweenTime(go.name);

                EditUISprite("get_relic_txt", iconName);

                ActiveUI("get_relic_star01", true, true);
                // One star is always lit; S lights two and SS three.
                switch (m_ecTryResult)
                {
                    case CUserInfo.e_MapResult.SS:
                        ActiveUI("get_relic_star02", true, true);
                        ActiveUI("get_relic_star03", true, true);
                        break;
                    case CUserInfo.e_MapResult.S:
                        ActiveUI("get_relic_star02", true, true);
                        ActiveUI("get_relic_star03", false, true);
                        break;
                    default:
                        ActiveUI("get_relic_star02", false, true);
                        ActiveUI("get_relic_star03", false, true);
                        break;
                }

                if (itemControl.getRelicTable[mapCode].ContainsKey((byte)m_ecTryResult))
                {
                    EditUILabelText("txt_get_relic", itemName);
                    EditUILabelText("txt_get_relic03", desc);
                }
            }
            // No relic for this grade: no popup to wait for, the buttons come as after one.
            else if (!m_upCharacter)
            {
                m_buttonInput = true;
            }
        }

        // Once the popup's time passes, it is removed and the buttons are released unless a
        // character upgrade is still pending. m_upGetItemWeightImg is never cleared, so the unlock
        // popup below runs once.
        if (m_upGetItemWeightImg || m_upTryPopup)
        {
            if (m_fxPopTime < Time.time)
            {
                m_upTryPopup = false;
                RemoveDynamicUI("get_relic_set(Clone)");
                
                if (!m_upCharacter)
                {
                    m_buttonInput = true;
                }
            }
        }

        // The character-unlock popup follows any relic popup and is shown only while the unlock
        // check was false.
        if (!m_upGetItemWeightImg && !m_upTryPopup && m_fxPopTime < Time.time && m_upCharacter && !m_checkCharaterUnlockForPromotedStage2)
        {
            m_upGetItemWeightImg = true;

            GameObject go = Instantiate(ResourceSwitcher.Load("Prefabs/FX/get_relic_set")) as GameObject;

            AddDynamicUI(go.transform, "Anchor", string.Empty);

            m_fxPopTime = Time.time + GetTweenTime(go.name);

            // The sprite name is built from the stage index kept in m_ObtainItemWeightCode.
            EditUISprite("get_relic_txt", SbString("relic_00", m_ObtainItemWeightCode));

            // Unlock and passive-relic popups show no grade stars or star backs.
            for(int i = 1; i < 4; i++)
            {
                ActiveUI("get_relic_star0" + i, false, true);
                ActiveUI("get_relic_starback0" + i, false, true);
            }

            CLanguageControl languageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);

            EditUILabelText("txt_get_relic", languageControl.GetText(10000132));
            EditUILabelText("txt_get_relic02", languageControl.GetText(10000133));
            ActiveUI("txt_get_relic03", false, true);
        }

        // The passive-relic popup waits for any other popup; m_upRelic is cleared so it is built
        // at most once.
        if (!m_upTryPopup && (m_fxPopTime < Time.time) && m_upRelic)
        {
            m_upRelic = false;
            m_upTryPopup = true;
            CCharacterControl characterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
            stCharacterInfo ci = characterControl.GetCharacterInfo(CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo);

            if (ci.SkillPassives.Count > 0)
            {
                CSkillControl skillControl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);

                stSkillPassive ps = skillControl.GetSkillPassive(ci.SkillPassives[0]);

                // A passive whose skill_index is 0 gets no popup, but m_upTryPopup is still set,
                // so the removal step above still releases the buttons when the gate passes.
                if (ps.skill_index != 0)
                {
                    GameObject go = Instantiate(ResourceSwitcher.Load("Prefabs/FX/get_relic_set")) as GameObject;

                    AddDynamicUI(go.transform, "Anchor", string.Empty);

                    m_fxPopTime = Time.time + GetTweenTime(go.name);

                    EditUISprite("get_relic_txt", ps.strIconFile);

                    for (int i = 1; i < 4; i++)
                    {
                        ActiveUI("get_relic_star0" + i, false, true);
                        ActiveUI("get_relic_starback0" + i, false, true);
                    }

                    CLanguageControl languageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);

                    EditUILabelText("txt_get_relic", languageControl.GetText(ps.nCodeSkillName));
                    EditUILabelText("txt_get_relic03", languageControl.GetText(ps.n_commentCode));
                }
            }
        }

        // Two seconds after the last popup, a character upgrade either fades to the cutscene
        // (first clear) or releases the buttons (map cleared before).
        if (m_upCharacter && (m_fxPopTime + 2f < Time.time))
        {
            m_upCharacter = false;

            if(m_newRecord == false)
            {
                AddFadeUI("blackscreen", 0f, 0.5f, true);
                m_isSkipLobby = true;
                StartCoroutine(LoadScene(CDefine.SCENENAME_CUTSCENE, 1f));
            }
            else
            {
                m_buttonInput = true;
            }
        }
    }

    /// <summary>
    /// When the app resumes from the review page or a video, the waiting popup is closed. A review
    /// also sets bFlagReview and saves, so the review button is not offered again.
    /// </summary>
    void OnApplicationPause(bool IsPause)
    {
        base.OnApplicationPause(IsPause);

        // 최소화 후에 다시 들어 왔을 때
        if (IsPause == false)
        {
            if (m_eReview == e_Review.review)
            {
                m_eReview = e_Review.none;
                EH_btn_popup_empty();
                
                CSingleton<CClient>.Instance.eUser.eUserInfo.bFlagReview = true;
                CSingleton<CFileControl>.Instance.SaveFile(false, false);
            }
            else if (m_eReview == e_Review.ad)
            {
                m_eReview = e_Review.none;
                EH_btn_popup_empty();
            }
        }
    }

    /// <summary>
    /// Returns false without building anything when a review was already given. Otherwise it opens
    /// the review popup with its buttons linked to this screen.
    /// </summary>
    private bool SetReview()
    {
        if (CSingleton<CClient>.Instance.eUser.eUserInfo.bFlagReview)
        {
            return false;
        }

        string keyName = "Review";

        GameObject go = Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_review_ok")) as GameObject;
        
        // The key is added to the names of the popup's children, which is why the button names
        // below end with it.
        AddDynamicUI(go.transform, "Anchor", keyName);

        AddPopupUI(go.transform.name, CChildUI.EChildID.none);

        EditButtonLinkScript("Btt_review" + keyName, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_review" + keyName, "EH_btn_Review", UIButtonMessage.Trigger.OnClick);

        EditButtonLinkScript("Btt_cancel" + keyName, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_cancel" + keyName, "EH_btn_Review_Cancel", UIButtonMessage.Trigger.OnClick);

        return true;
    }

    /// <summary>
    /// Opens the external review page, closes the review popup, shows a waiting popup and marks the
    /// review pending; OnApplicationPause finishes the flow when the app resumes.
    /// </summary>
    private void EH_btn_Review()
    {
        Application.OpenURL("market://details?id=com.calmetro.demonghunter.pay");

        RemovePopupUI("popup_review_ok");

        CLanguageControl languageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(languageControl.GetText(10006045), this);

        m_eReview = e_Review.review;
        ActiveUI("Btt_review", false, true);
    }

    /// <summary>
    /// Closes the review popup and marks the choice as cancel, which OnApplicationPause ignores.
    /// </summary>
    private void EH_btn_Review_Cancel()
    {
        RemovePopupUI("popup_review_ok");
        EH_btn_popup_set_ok_OK();
        m_eReview = e_Review.cancel;
    }

    /// <summary>
    /// Plays a rewarded video when one is ready, showing a waiting popup first; otherwise it closes
    /// that popup and posts a system message.
    /// </summary>
    private void EH_btn_Movie_Ad()
    {
        if (Advertisement.isReady("rewardedVideoZone"))
        {
            // The time when the video starts, used below to measure how long it ran.
            var sendTime = System.DateTime.Now;

            CLanguageControl languageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(languageControl.GetText(10006045), this);

            m_eReview = e_Review.ad;

            Advertisement.Show("rewardedVideoZone", new ShowOptions
            {
                pause = false,
                resultCallback = result =>
                {
                    // A failed video closes the waiting popup and posts the same message as when
                    // no video is ready.
                    if (result == ShowResult.Failed)
                    {
                        EH_btn_popup_empty();

                        CSystemMessageControl systemMessageControl = (CSystemMessageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL);
                        systemMessageControl.Add(E_SYS_MESSAGE.getItem, 5f, languageControl.GetText(10000255));
                    }
                    else
                    {
                        var diffTime = System.DateTime.Now - sendTime;

                        // A non-failed result pays out only if more than 7000 ms passed since the
                        // show call; shorter results do nothing.
                        if (7000 < diffTime.TotalMilliseconds)
                        {
                            ActiveUI("Btt_movie_ad", false, true);

                            EH_btn_popup_empty();

                            int nGold = 300 + CSingleton<CClient>.Instance.eUser.eUserInfo.mainHero.GetLevel() * 100;

                            string _popName = "adpop";

                            // The reward popup is built only if one with this suffix is not
                            // already present.
                            if (GetUI("popup_Adpop(Clone)" + _popName) == null)
                            {
                                GameObject _go = Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_Adpop")) as GameObject;
                                AddDynamicUI(_go.transform, "Anchor", _popName);

                                EditButtonLinkScript("Btt_popup_Adpop" + _popName, this, UIButtonMessage.Trigger.OnClick);
                                EditButtonLinkFunction("Btt_popup_Adpop" + _popName, "RemovePopupUI", UIButtonMessage.Trigger.OnClick);

                                EditUILabelText("Gold_num" + _popName, SbString(InsertComma(nGold.ToString()), " ", languageControl.GetText(10006050)));
                                AddPopupUI(_go.name, CChildUI.EChildID.none);
                            }

                            // Gold is added and saved at once; the ad timer then restarts from now
                            // and the first-timer flag is cleared.
                            CSingleton<CClient>.Instance.eUser.eUserInfo.nGold += nGold;

                            CSoundControl soundControl = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
                            soundControl.Play("fx_Get_item");

                            CSingleton<CGlobalUI>.Instance.SetMainUI(this);
                            CSingleton<CFileControl>.Instance.SaveFile(false, false);

                            CSingleton<CClient>.Instance.eUser.eUserInfo.eAdPossibleTime = System.DateTime.Now;
                            CSingleton<CClient>.Instance.eUser.eUserInfo.m_bAdTimerFisrt = false;

                            COptionControl optionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
                            optionControl.requestAd();
                        }
                    }
                }
            });
        }
        else
        {
            EH_btn_popup_empty();

            CSystemMessageControl systemMessageControl = (CSystemMessageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL);
            CLanguageControl languageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
            systemMessageControl.Add(E_SYS_MESSAGE.getItem, 5f, languageControl.GetText(10000255));
        }
    }

	/// <summary>
	/// The "back home" button loads the main scene with no delay.
	/// </summary>
	protected void EH_btn_TryPopupFailYesOrNoMain()
	{
		StartCoroutine(LoadScene(CDefine.SCENENAME_MAIN, 0f));
	}
	
	protected void EH_btn_TryPopupFailYesOrNoOneMore()
	{
        OneMore();
	}
	
	/// <summary>
	/// Fades to black, hides the buttons through m_isSkipLobby, and loads the cutscene after one
	/// second.
	/// </summary>
	protected void EH_btn_ViewEnding()
	{
        AddFadeUI("blackscreen", 0f, 0.5f, true);
        m_isSkipLobby = true;
        StartCoroutine(LoadScene(CDefine.SCENENAME_CUTSCENE, 1f));
	}

    /// <summary>
    /// Restarts the same map. It resets the stage timer and experience, sets the map type and
    /// current map in the global UI, sends the retry events and loads the gameplay scene.
    /// </summary>
    private void OneMore()
    {
		CMapControl mapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        stMapInfo tempMapInfo = mapControl.GetMapInfo(CSingleton<CClient>.Instance.m_Game.NowMapCode);
		
		// A map index of 0 cannot be replayed, so the player is sent to the main scene instead.
		if(tempMapInfo.nIndex == 0)
		{
			StartCoroutine(LoadScene(CDefine.SCENENAME_MAIN, 0f));
			return;
		}

        // The stage timer restarts here; Start measures the next run from it.
        CSingleton<CClient>.Instance.m_Game.fCheckStageTime = Time.time;
        CDefine.g_nCurrentMapSkinID = tempMapInfo.m_usVideoAdID;

        CSingleton<CClient>.Instance.eUser.eUserInfo.ResetExperience();

        CSingleton<CClient>.Instance.m_Game.SetMapType(tempMapInfo.eMapType, false);

        CSingleton<CGlobalUI>.Instance.m_nCurrentPlayerGameMapID = tempMapInfo.nIndex;
        CSingleton<CGlobalUI>.Instance.m_setPointInfoPopup.Clear();

        CSingleton<CGlobalUI>.Instance.SetMainUI(this);

        // 어드밥 2P
        // 첫 번째 유니크 런칭 시간 분배
        IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("retry_game_" + CSingleton<CClient>.Instance.m_Game.NowMapCode.ToString());
        // 지속 진행 시간 분배
        IgaworksUnityPluginAOS.Adbrix.retention("retry_game_" + CSingleton<CGlobalUI>.Instance.m_nCurrentPlayerGameMapID);
        #region 어드벅스 IOS
        CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixFirstTimeExperience("retry_game_" + CSingleton<CClient>.Instance.m_Game.NowMapCode.ToString());
        CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixRetention("retry_game_" + CSingleton<CGlobalUI>.Instance.m_nCurrentPlayerGameMapID);
        #endregion
        // ~어드밥 2P

        StartCoroutine(LoadScene(CDefine.SCENENAME_GAMEPLAY, 0f));
    }

	/// <summary>
	/// Animates the experience bar from m_nBefore to m_nAfter, starting at m_lvUpExpTime. It ends
	/// by clearing m_upcheckUpstatue and setting timeScale back to 1.
	/// </summary>
	private void UpdateExpBar()
	{
        if (!m_upcheckUpstatue)
            return;

        if (Time.time < m_lvUpExpTime)
            return;

        CUnitControl unitControl = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);

        short nLv = unitControl.ExpToLevel(m_nBefore);
        int testEXP = unitControl.LevelToGainExp(m_nBefore);
        int testEXP2 = unitControl.LevelNeedExp(nLv);
        float testFloat = CDefine.CalPercent(testEXP2, testEXP);

        short nLv2 = unitControl.ExpToLevel(m_nAfter);
        int testEXP3 = unitControl.LevelToGainExp(m_nAfter);
        int testEXP4 = unitControl.LevelNeedExp(nLv2);
        float testFloat2 = CDefine.CalPercent(testEXP4, testEXP3);

        // No level gained: the bar fills within the same level.
        if (m_nLvUpExp == 0)
        {
            // Progress fraction of the fill; the animation ends when it reaches 1.
            float fTestFloat3 = CDefine.CalPercent(testFloat2 - testFloat, Time.time - m_lvUpExpTime);
            // A run that gained no exp has nothing to fill (the ratio above stays 0): the bar is done.
            if (m_nBefore == m_nAfter)
                fTestFloat3 = 1f;
            // Interpolates the exp within the level: before 200, after 500 and progress 0.5 give
            // 350.
            int testEXP5 = (int)((testEXP3 - testEXP) * fTestFloat3) + testEXP;
            float testFloat4 = CDefine.CalPercent(testEXP2, testEXP5);

            EditUILabelText("txt_exp_num", SbString(Mathf.Floor(testFloat4 * 1000f) * 0.1, "%"));
            EditUISpriteFillAmount("uisprite_exp_bar", testFloat4);

            if (1f <= fTestFloat3)
            {
                m_upcheckUpstatue = false;
                Time.timeScale = 1.0f;
            }
        }
        else
        {
            // Adding testFloat starts the clock at the bar's starting fill, so each whole unit of
            // the sum marks one level crossed.
            float tesf = CDefine.FloorPoint(Time.time + testFloat - m_lvUpExpTime, 0f);
            int num = (int)tesf;
            
            // On each new whole step, the level text, a restarted effect and a temporary copy of
            // the level-up label are shown once.
            if (m_nLvupTxt != num)
            {
                EditUILabelText("txt_Lv", SbString("레벨. ", (byte)(nLv + tesf)));
                AddImpactUI("txt_Lv", 0f, 0.8f, true, false);

                ActiveUI("Fx_01", false, true);
                // Turning the effect off and on again restarts it.
                ActiveUI("Fx_01", true, true);

                Component com = GetUI("txt_Lv_up");

                if (com != null)
                {
                    // The copy is placed over the original and destroyed 0.8 s later by
                    // DestroyCopytxtLvUp.
                    m_TmpTxtLvUp = Instantiate(com.gameObject) as GameObject;
                    m_TmpTxtLvUp.transform.parent = com.gameObject.transform.parent;
                    m_TmpTxtLvUp.transform.localPosition = com.gameObject.transform.localPosition;
                    m_TmpTxtLvUp.transform.localRotation = com.gameObject.transform.localRotation;
                    m_TmpTxtLvUp.transform.localScale = com.gameObject.transform.localScale;
                    m_TmpTxtLvUp.SetActive(true);
                    StartCoroutine(DestroyCopytxtLvUp(0.8f));
                }
            }
            
            // After the last level step, the bar fills toward the after fraction and sets the
            // next-level bar to it.
            if (m_nLvUpExp <= (int)tesf)
            {
                float float2 = CDefine.CalPercent(testFloat2, Time.time + testFloat - m_lvUpExpTime - tesf);
                int num2 = (int)(testEXP3 * float2);
                float float3 = CDefine.CalPercent(testEXP4, num2);

                EditUILabelText("txt_exp_num", SbString(Mathf.Floor(float3 * 1000f) * 0.1, "%"));
                EditUISpriteFillAmount("uisprite_exp_bar", float3);
                EditUISpriteFillAmount("uisprite_next_exp_bar", testFloat2);

                if (1f <= float2)
                {
                    m_upcheckUpstatue = false;
                    Time.timeScale = 1.0f;
                }
            }
            else
            {
                // The first step fills from the starting exp to the end of the starting level;
                // later steps fill each whole level from zero.
                if ((int)tesf == 0)
                {
                    float float4 = CDefine.CalPercent(1, Time.time + testFloat - m_lvUpExpTime);
                    int num3 = (int)((testEXP2 - testEXP) * float4) + testEXP;
                    float float5 = CDefine.CalPercent(testEXP2, num3);

                    EditUILabelText("txt_exp_num", SbString(Mathf.Floor(float5 * 1000f) * 0.1, "%"));
                    EditUISpriteFillAmount("uisprite_exp_bar", float5);
                }
                else
                {
                    float float6 = CDefine.CalPercent(1f, Time.time + testFloat - m_lvUpExpTime - tesf);
                    int nEX4 = unitControl.LevelNeedExp((byte)(nLv + tesf));
                    int num4 = (int)((nEX4) * float6);
                    float float7 = CDefine.CalPercent(nEX4, num4);
                    EditUILabelText("txt_exp_num", SbString(Mathf.Floor(float7 * 1000f) * 0.1, "%"));
                    EditUISpriteFillAmount("uisprite_exp_bar", float7);
                }
            }
            // Saved so the step change at the start of this branch fires only once per level.
            m_nLvupTxt = num;
        }
	}

	/// <summary>
	/// Destroys whatever clone m_TmpTxtLvUp holds when the wait ends.
	/// </summary>
	IEnumerator DestroyCopytxtLvUp(float fDestroyTime)
	{
		yield return new WaitForSeconds(fDestroyTime);
		Destroy(m_TmpTxtLvUp);
	}
}
