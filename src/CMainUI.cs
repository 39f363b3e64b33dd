/*
 * Runs the lobby (main) screen. Awake hooks the client controls, the Android network callback and
 * the ad-reward delegates to this screen. Start builds the lobby buttons, popups and shop statues.
 * Once all client loading is done, Update rebuilds or reuses the player character and the NPC
 * members, spins the 3D lobby from horizontal drags, walks the members between random points,
 * slides the bottom status panel and handles the Escape key. Much of the flow hangs on
 * CSingleton<CGlobalUI> flags (cuq, cur, cuo, cui) that this screen or earlier screens set. It
 * also assumes mPlayer[0] exists once mStartWaitWork is true. Offerwall and coupon callbacks
 * record rewards in the user's ad list and add them up in PostRewardTicket, then pay them out as
 * gold after a short delay.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using SimpleJSON;

using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;

public partial class CMainUI : CUI
{
    /// <summary>
    /// Set by the achievement or leaderboard button just before the Android network check.
    /// onCheckNetworkStateMain reads it when the answer arrives to decide which Google Play screen
    /// to open.
    /// </summary>
    enum e_GoogleMenu
    {
        achieve = 0,
        leaderboard = 1,
    }

    private e_GoogleMenu mGoogleMenu = e_GoogleMenu.achieve;

    /// <summary>
    /// States of the bottom Guideline panel. view and hide are resting states. view_work and
    /// hide_work mean Update is sliding the panel's y scale toward 310 or 105 each frame. Only
    /// EH_btn_ViewStatus enters the work states.
    /// </summary>
    private enum eStateView
    {
        view = 0,
        view_work,
        hide,
        hide_work,
    }

    /// <summary>
    /// Lobby camera states. EventTouchScreen moves zoomout to zoominwork and zoomin to zoomoutwork
    /// on a tap on a shop object. Update spins the lobby only while the state is zoomout.
    /// </summary>
    private enum eStateCamera
    {
        zoomout = 0,
        zoomoutwork,
        zoomin,
        zoominwork,
    }

    /// <summary>
    /// Turns true on the first frame where all client loading is complete and mMainEnter is set.
    /// From then on, Update runs the per-frame lobby logic, which reads mPlayer[0].
    /// </summary>
    private bool mStartWaitWork = false;
    private bool mMainEnter = false;        // MainUI 초기 시작을 확인하기 위한 플래그
    /// <summary>
    /// Decided once per touch while a popup is open. It is true when that touch began on an object
    /// whose name contains Btt_comment, and only then does horizontal drag add to mCameraMoveX.
    /// </summary>
    private bool mRotationMaker = false;
    /// <summary>
    /// Cleared by every MakeUserCharacter call. Update's one-time block then sets it again after
    /// posing the new player, so that block runs once per character build.
    /// </summary>
    private bool mMemberMotion = false;
    /// <summary>
    /// Raised when the mission-select player had no root object yet. Update calls
    /// SetSelectMapPosition once the mission-select child exists and then clears it.
    /// </summary>
    private bool mChampSelectUI = false;

    /// <summary>
    /// Drag adds to it and Update divides it by 1.2 each frame before turning m3DUI by that many
    /// degrees. A flick of 10 spins 8.33, 6.94, 5.79 and so on, fading out over a few dozen frames.
    /// </summary>
    private float mMainPanelRotationRate = 0.0f;            // 메인 화면 회전 정도
    private float mCameraMoveX = 0.0f;
    private float mCameraMoveRate = 0.0f;
    /// <summary>
    /// Used as the growing step of the Guideline slide. It gains 100 * deltaTime every frame of a
    /// slide and is reset to 0 when the slide ends, so each slide starts slow and speeds up.
    /// </summary>
    private float mMainPanelRotationAcceleration = 0.0f;

    /// <summary>
    /// Filled in Start by GetLastZoneRound through ref arguments. DisplayState shows these three as
    /// the last played world, stage and zone.
    /// </summary>
    private int mLastZoneIdx;
    private ushort mLastStageNo = 0;
    private ushort mLastWorldNo = 0;

    /// <summary>
    /// Holds the dumpItem child of the NPC member built last by MakeNpcCharacer, since each loop
    /// pass overwrites it. UpdateReceivedGoldTime shows it when timed gold is due and pays out when
    /// the member carrying it is tapped.
    /// </summary>
    private GameObject mDUMP = null;
    /// <summary>
    /// Looked up lazily by EH_btn_ViewStatus. Update's slide code uses it only in the work states,
    /// which only EH_btn_ViewStatus sets, so the lookup always comes first.
    /// </summary>
    private GameObject mGuidelineObj = null;
    /// <summary>
    /// The Mapset object found in Start. The lobby player, the NPC members and the statues are
    /// parented to it.
    /// </summary>
    private GameObject mFullScreenGameObject = null;

    /// <summary>
    /// Player animation state seen by the previous UpdateLobbyMotion call. It is compared with the
    /// current state to act only on changes.
    /// </summary>
    private CAnimatorController.e_State mPrevAniState;

    /// <summary>
    /// Guards the single automatic close of the status panel. It is false while the shown panel
    /// waits out mWaitTime, and set true once that close starts or the hide slide ends.
    /// </summary>
    private bool mMemberRotationMoveWork = false;
    /// <summary>
    /// Time.time after which Update closes the status panel. DisplayState and the end of the
    /// slide-in both set it 15 seconds ahead.
    /// </summary>
    private float mWaitTime = 0.0f;

    /// <summary>
    /// Root of the lobby 3D scene. Update rotates it around mRotationPivot, and its Camera
    /// component is used for tap raycasts on members and shop objects.
    /// </summary>
    public GameObject m3DUI;

    private CMainUI.eStateCamera mCurCameraState = CMainUI.eStateCamera.zoomout;
    private CMainUI.eStateView mGuideLineState = CMainUI.eStateView.hide;

    /// <summary>
    /// Cloud slot passed to CFileControl. The save and load buttons both reset it to 0 before
    /// asking, so the first slot is the one used.
    /// </summary>
    private int mSelectCloudSaveLoadSlot = 0;

    /// <summary>
    /// NPC members. A member's position in this list is also its slot in mMemberMoveRandom and the
    /// digit of its MemIdle coroutine name.
    /// </summary>
    private List<CUnit> mMemberList = new List<CUnit>();
    private List<CUnit> mPlayer = new List<CUnit>();

    /// <summary>
    /// Per-member walk target. Vector3.zero marks a member that has arrived and is waiting for
    /// ResetMovePoint to pick a new point.
    /// </summary>
    private List<Vector3> mMemberMoveRandom = new List<Vector3>();
    /// <summary>
    /// Drag multiplier. Its x scales the Mouse X axis for both the lobby spin and mCameraMoveX.
    /// </summary>
    private Vector2 mRotationSpeed = new Vector2(1, 1);

    /// <summary>
    /// Touch start position from the previous frame. A different value means a new touch has begun,
    /// so the comment-button raycast runs once per touch instead of every frame.
    /// </summary>
    private Vector2 mStartPos = Vector2.zero;

    // 회전시에 스크린 기준으로 터치 이벤트가 변경되기 때문에 아래의 내용을 적용하여 적절하게 터치 이벤트 처리
    private Vector3 mRotationPivot = Vector3.zero;

    /// <summary>
    /// Reward amount waiting to be paid, stored offset by CDefine.nStaticValue. Setting 30 stores
    /// nStaticValue + 30 and reading gives 30 back. The field's initial value therefore reads as 0.
    /// </summary>
    public int PostRewardTicket
    {
        get { return CurrentPostRewardTicket - CDefine.nStaticValue; }
        set { CurrentPostRewardTicket = CDefine.nStaticValue + value; }
    }
    private int CurrentPostRewardTicket = CDefine.nStaticValue;

    /// <summary>
    /// Hides the banner before the base teardown. It then puts the player back to Idle with
    /// sub-state 0, so its animator is not left in a lobby motion.
    /// </summary>
    void OnDestroy()
    {
        if (CSingletonMono<AdMobManager>.Instance != null)
        {
            CSingletonMono<AdMobManager>.Instance.HideBanner1();
        }

        baseOnDestroy();

        if (mPlayer.Count != 0)
        {
            mPlayer[0].SetAnimState((int)CAnimatorController.e_State.Idle, false);
            mPlayer[0].SetAnimSubState(0.0f);
        }
    }

    void Awake()
    {
        // The UI name, main game state and client init are set before InitUI and Init3DUI build
        // the screen.
        uiName = CDefine.SCENENAME_MAIN;
        CSingleton<CState>.Instance.GameState = CState.GAME_STATE.GAME_STATE_MAIN;
        CSingleton<CClient>.Instance.Init();

        InitUI();
        Init3DUI();
        // The lobby shows the comments, the tutorial steps, the notices and the system messages.
        CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_EVENT_CONTROL).pParent = this;
        CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_TUTORIAL_CONTROL).pParent = this;
        CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_NOTICE_CONTROL).pParent = this;
        CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL).pParent = this;

        // Android network-state answers tagged Main arrive at onCheckNetworkStateMain. The
        // achievement and leaderboard buttons issue those requests.
        AndroidManager.Instance.netWorkMainAction = new Action<string>(onCheckNetworkStateMain);

        // The Android ad plugin's reward, result, offerwall-closed and coupon callbacks go to the
        // m-prefixed handlers below. Each Awake assigns these delegates again, so the latest lobby
        // instance receives them.
        IgaworksUnityPluginAOS.OnGetRewardInfo = new IgaworksUnityPluginAOS.onGetRewardInfo(mOnGetRewardInfo);
        IgaworksUnityPluginAOS.OnDidGiveRewardItemRequestResult = new IgaworksUnityPluginAOS.onDidGiveRewardItemRequestResult(mOnDidGiveRewardItemRequestResult);
        IgaworksUnityPluginAOS.OnClosedOfferwallPage = new IgaworksUnityPluginAOS.onClosedOfferwallPage(mOnClosedOfferwallPage);
        IgaworksUnityPluginAOS.OnSendCouponSucceed = new IgaworksUnityPluginAOS.onSendCouponSucceed(mOnSendCouponSucceed);
    }

    void OnApplicationPause(bool pause)
    {
        base.OnApplicationPause(pause);
    }

    /// <summary>
    /// Builds the lobby's buttons and popups, places the statues and records in cuq or cur whether
    /// Update must build the character or reuse it.
    /// </summary>
    void Start()
    {
        // The event-gold button is shown, and its click wired, only while bbn is false.
        // EH_btn_ReceiveEventGold sets bbn, so the button stays hidden on later visits.
        ActiveUI("Btt_event_gold_set", !CSingleton<CClient>.Instance.eUser.eUserInfo.bbn, true);
        if (!CSingleton<CClient>.Instance.eUser.eUserInfo.bbn)
        {
            EditButtonLinkScript("Btt_event_gold", this, UIButtonMessage.Trigger.OnClick);
            EditButtonLinkFunction("Btt_event_gold", "EH_btn_ReceiveEventGold", UIButtonMessage.Trigger.OnClick);
        }

        CNoticeControl notice_control = (CNoticeControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_NOTICE_CONTROL);
        notice_control.init();

        CVisualControl visual_control = (CVisualControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL);
        visual_control.ResetLobbyMotion();

        // Entering the lobby puts the game back on the normal map type.
        CSingleton<CClient>.Instance.m_Game.SetMapType(stMapInfo.e_Type.normal, false);

        // SetMainEnter fills the character labels, checks tutorial events and sets mMainEnter,
        // which Update's loading block waits for.
        SetMainEnter();

        // The character object is named user ID + "c" + character number. If no such object
        // exists, cuq tells Update to build it. If it exists, cur tells Update to reuse it.
        GameObject char_instance = GameObject.Find(CSingleton<CClient>.Instance.eUser.sID + "c" + CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo);
        CSingleton<CGlobalUI>.Instance.cuq = char_instance == null;
        CSingleton<CGlobalUI>.Instance.cur = !CSingleton<CGlobalUI>.Instance.cuq;

        CMapControl start_mapcontrol = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        start_mapcontrol.GetLastZoneRound(ref mLastWorldNo, ref mLastStageNo, ref mLastZoneIdx);

        // When CheckOpenStage reports true, an OK popup announces the change, and its button runs
        // RemovePopupUI.
        bool check_openstage = start_mapcontrol.CheckOpenStage();
        if (check_openstage == true)
        {
            CLanguageControl lang_control = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(lang_control.GetText((int)E_LANG.ID_UITEXT_EH_BTT_SELECTSTAGE_35012),  //"보스 스테이지를 추가하였습니다." ,
                null, "RemovePopupUI", this);
        }

        // 최초 기존 버전에서 Open 넘어온 경우에 CD6 난이도 잠김 상태를 체크하여 해체 및 업데이트
        if (CSingleton<CGlobalUI>.Instance.m_EMapLevel == CGlobalUI.E_DIFFICULT.hard)
        {
            // On hard difficulty, if MapClearInfo lacks key 20110, a popup is shown and
            // SaveOpenStage(20110) is called right after it.
            if (start_mapcontrol.MapClearInfo.ContainsKey(20110) == false)
            {
                CLanguageControl lang_control = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
                CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(lang_control.GetText((int)E_LANG.ID_UITEXT_EH_BTT_SELECTSTAGE_35013),  //"강습을 추가하였습니다." ,
                    null, "RemovePopupUI", this);

                start_mapcontrol.SaveOpenStage(20110);
            }
        }

        // googleplay menu
        EditButtonLinkScript("Btt_show_googleplay_menu", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_show_googleplay_menu", "EH_btn_ShowGoogleMenu", UIButtonMessage.Trigger.OnClick);
        // The Google Play background is always shown here and the Game Center one hidden, whatever
        // the login type.
        ActiveUI("googleplay_set", true, true);
        ActiveUI("bg_googleplay", true, true);
        ActiveUI("bg_gamecenter", false, true);

        // Achievements are refreshed and the Google new-mark shown only for the Google login type.
        // The mission new-mark below is set for every login type.
        if (CSingleton<CFileControl>.Instance.eLoginType == CFileControl.e_LoginType.goole)
        {
            CAchieveControl achieve_control = (CAchieveControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ACHIEVE_CONTROL);
            achieve_control.RefreshAchieve();

            ActiveUI("new_mark_google", CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmGoogle, true);
        }
        ActiveUI("new_mark_mission", CSingleton<CClient>.Instance.eUser.eUserInfo.mainHero.bOnAlarmMissionMark, true);

        ShowAttentionPanel();

        // Looked up after ShowAttentionPanel and before the statue loop, which needs it.
        // MakeUserCharacter and MakeNpcCharacer, run later from Update, parent to it as well.
        mFullScreenGameObject = GameObject.Find("Mapset");

        // 상점 캐릭터의 동상을 위치 지정
        CCharacterControl charcontrol = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
        // A statue is built only for a character whose data marks it as a statue and whose statue
        // level is above 0. The prefab comes from the character's Index. Material slot j gets the
        // texture at StatueTextures[j] followed by the level, so level 2 loads StatueTextures[0] +
        // "2" for slot 0.
        for (int i = 0; i < charcontrol.GetCharacterCount(); ++i)
        {
            var data = charcontrol.GetCharacterInfo(i);
            var isPurchase = data.bStatue;
            if (false == isPurchase)
                continue;

            ushort level = CSingleton<CClient>.Instance.eUser.eUserInfo.GetStatue(i);
            if (level > 0)
            {
                if (null != mFullScreenGameObject)
                {
                    GameObject model = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/Object/obj_statue_" + data.Index, typeof(GameObject)));
                    // Material slots beyond StatueTextures.Count keep the prefab's own texture.
                    if (model.GetComponent<Renderer>() != null && model.GetComponent<Renderer>().materials != null && model.GetComponent<Renderer>().materials.Length > 0)
                    {
                        for (int j = 0; j < model.GetComponent<Renderer>().materials.Length; j++)
                        {
                            if (data.StatueTextures.Count > j)
                            {
                                model.GetComponent<Renderer>().materials[j].mainTexture = Resources.Load(data.StatueTextures[j] + level) as Texture;
                            }
                        }
                    }
                    model.transform.parent = mFullScreenGameObject.transform;
                }
            }
        }
    }

    /// <summary>
    /// Each frame: handles the load-complete rebuild, the client and input updates and Escape.
    /// Then, once the player is ready, it runs drag rotation, member walking, one-time posing, the
    /// lobby motion, comments, the panel auto-close, the gold pickup and the Guideline slide.
    /// </summary>
    void Update()
    {
        // Runs on every frame after loading finishes and the lobby is entered. The inner blocks
        // act only while cuq or cur is raised.
        if (CSingleton<CClient>.Instance.IsLoadDefaultSettingComplete() == true && CSingleton<CClient>.Instance.IsControlLoadComplete() == true &&
            CSingleton<CClient>.Instance.IsFileLoadComplete() == true && mMainEnter == true)
        {
            if (CSingleton<CGlobalUI>.Instance.cuq == true)
            {
                // cuq is cleared first so the rebuild happens once. The old character object is
                // hidden and destroyed, then the player and NPC members are made again and the
                // status panel redrawn.
                CSingleton<CGlobalUI>.Instance.cuq = false;

                // 이전 캐릭터의 제거 처리
                mPlayer.Clear();

                GameObject select_char = GameObject.Find(CSingleton<CClient>.Instance.eUser.sID + "c" + CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo);
                if (select_char != null)
                {
                    RendererEnableUI("", false, select_char);
                    Destroy(select_char);
                }

                MakeUserCharacter(true);
                MakeNpcCharacer();

                DisplayState();
            }

            // While cur is set, the first pass finds the player's root by name if it is missing.
            // Once the root is known, all of its children are reactivated and cur is cleared.
            // Whatever happens inside, mPlayer is cleared and the character made again on each
            // frame cur is still set, including the frame that clears it.
            if (CSingleton<CGlobalUI>.Instance.cur == true)
            {
                if (0 < mPlayer.Count)
                {
                    if (null == mPlayer[0].Visual.m_fxRoot)
                    {
                        GameObject char_instance = GameObject.Find(CSingleton<CClient>.Instance.eUser.sID + "c" + CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo);
                        if (char_instance != null)
                        {
                            mPlayer[0].Visual.m_fxRoot = char_instance;
                            mPlayer[0].Visual.m_fxTransform = char_instance.transform;
                        }
                    }
                    else
                    {
                        Component[] renderers = mPlayer[0].Visual.m_fxRoot.GetComponentsInChildren(typeof(Component), true);
                        foreach (Component c in renderers)
                            c.gameObject.SetActive(true);

                        CSingleton<CGlobalUI>.Instance.cur = false;
                    }
                }

                // 이전 캐릭터의 제거 처리
                mPlayer.Clear();

                MakeUserCharacter(false);
            }

            // Set on every frame of this block. The per-frame lobby logic below stays off until
            // then.
            mStartWaitWork = true;
        }

        // Client and input updates run every frame, whether or not loading has finished.
        CSingleton<CClient>.Instance.Update();
        // The screen's touches (a tap on a lobby member) are read through CInput each frame.
        CSingleton<CInput>.Instance.Update();

        UpdateUI();


        // Escape is handled in priority order. A notice popup closes first. Otherwise each child
        // UI may take the key. A gacha opening popup swallows it. If ExistProcessEscape is false,
        // the quit-to-title confirmation opens.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // UI 노티스 아래인 경우에 ispopup 에서 체크하지 못하는 경우가 발생
            if (IsExistPopUIName("popup_notice(Clone)") == true)
            {
                EH_btn_Notice_close();
                return;
            }

            bool outer_ui_escape_result = false;
            // Stops at the first child whose Escape returns true. Children are asked in the
            // dictionary's enumeration order.
            IEnumerator<CChildUI> list_enumator = childUIs.Values.GetEnumerator();
            while (list_enumator.MoveNext())
            {
                CChildUI child_ui = list_enumator.Current;

                outer_ui_escape_result = child_ui.Escape();

                if (outer_ui_escape_result)
                    break;
            }

            // out UI 의 대응인 경우에 다음 단계 처리로 넘길 수 없도록 처리한다
            if (outer_ui_escape_result == true)
                return;

            // While any gacha opening popup is up, Escape does nothing more.
            if (IsExistPopUIName("popup_cash_gacha_open(Clone)") == true)
                return;

            if (IsExistPopUIName("popup_gacha_open(Clone)") == true)
                return;

            if (IsExistPopUIName("popup_gacha_open_multi(Clone)") == true)
                return;

            // esc 를 처리하는 팝업이 있는지 판단 ( popup UI 가 활성화 되어 있는 경우에는 동작 되지 않는 동작 )
            if (ExistProcessEscape() == false)
            {
                EH_btn_GoBackMain();
            }
        }


        // Each guard returns from Update for this frame. That also skips the gold pickup and the
        // Guideline slide below until the player's animator has been created.
        if (mStartWaitWork == true)
        {
            if (mPlayer == null)
            {
                return;
            }

            if (mPlayer.Count == 0)
            {
                return;
            }

            if (mPlayer[0] == null)
            {
                return;
            }

            if (mPlayer[0].mCreateCompleteAnimator == false)
            {
                return;
            }

            if (mPlayer[0].AnimatorController == null)
            {
                return;
            }

            // With no popup open, horizontal drag spins the lobby. With a popup open, drag counts
            // only for a touch that began on a comment button, and it feeds mCameraMoveX instead.
            if (CSingleton<CInput>.Instance.IsCanScreen() && !RestPopupUI())
            {
                mMainPanelRotationRate += Input.GetAxis("Mouse X") * mRotationSpeed.x;
            }
            else if (CSingleton<CInput>.Instance.IsCanScreen() && RestPopupUI())
            {
                Vector2 now_pos = CSingleton<CInput>.Instance.GetStartPosition();
                // A changed start position means a new touch, so the raycast runs once per touch.
                if (mStartPos != now_pos)
                {
                    RaycastHit hitInfo;
                    // Cast from the NGUI camera. A miss leaves hitInfo.transform null, which
                    // clears mRotationMaker.
                    Physics.Raycast(UICamera.mainCameraOfNGUI.ScreenPointToRay(new Vector3(now_pos.x, now_pos.y)), out hitInfo);

                    mRotationMaker = (hitInfo.transform != null && hitInfo.transform.name.Contains("Btt_comment"));
                }

                if (mRotationMaker)
                {
                    mCameraMoveX += Input.GetAxis("Mouse X") * mRotationSpeed.x;
                }

                mStartPos = now_pos;
            }

            // Damping per frame, not per second. A drag value of 6 becomes 5, then about 4.17 and
            // 3.47, so the spin coasts to a stop. Higher frame rates therefore stop it sooner in
            // time.
            mMainPanelRotationRate = mMainPanelRotationRate / 1.2f;
            mCameraMoveX = mCameraMoveX / 1.2f;

            // The spin is applied only while zoomed out and once a pivot exists. The pivot stays
            // Vector3.zero until MakeUserCharacter has placed the lobby character.
            if (mCurCameraState == CMainUI.eStateCamera.zoomout &&
                mRotationPivot != Vector3.zero)
            {
                m3DUI.transform.RotateAround(mRotationPivot, Vector3.up, mMainPanelRotationRate);

            }

            // Outside mission select, a player still on the lobby layer is moved back to the stage
            // unit layer (MakeUserCharacter uses the lobby layer for mission select). It is then
            // snapped to the navmesh height.
            if (!GetChildUI(CChildUI.EChildID.selectMission))
            {
                if (mPlayer[0].Visual.m_fxRoot.layer == (int)CDefine.E_UNIT_LAYER.UNIT_LOBBY)
                {
                    SetLayer(mPlayer[0].Visual.m_fxRoot.name, (int)CDefine.E_STAGE_LAYER.UNIT, true, mPlayer[0].Visual.m_fxRoot);
                }
                NavMeshSamplePosition(mPlayer[0]);

            }

            // Every member is snapped to the navmesh height and checked for arrival on each frame.
            for (int i = 0; i < mMemberList.Count; ++i)
            {
                NavMeshSamplePosition(mMemberList[i]);
                ArrivalDestination(mMemberList[i]);
            }

            // One-time setup after each character build. The arrow socket is hidden and the player
            // is set to Select and then Idle with root motion off. Mission select opens if cuo was
            // raised, and the banner shows unless bFlagAdmob is set.
            if (mMemberMotion == false)
            {
                mMemberMotion = true;

                // 위치표기
                RendererEnableUI("ArrowSocket", false, GameObject.Find("ArrowSocket"));
                mPlayer[0].SetAnimState((int)CAnimatorController.e_State.Select, false);
                mPlayer[0].SetAnimState((int)CAnimatorController.e_State.Idle, false);
                mPlayer[0].AnimatorController.GetAnimator().applyRootMotion = false;

                if (CSingleton<CGlobalUI>.Instance.cuo == true)
                {
                    CSingleton<CGlobalUI>.Instance.cuo = false;
                    EH_btn_GoSelectMission();
                }

                if (CSingleton<CClient>.Instance.eUser.eUserInfo.bFlagAdmob == false)
                {
                    CSingletonMono<AdMobManager>.Instance.ShowBanner1();
                }
            }

            // The lobby motion runs before the comments, so a motion-driven arrow change lands in
            // the same frame.
            UpdateLobbyMotion();
            UpdateComment();

            // When the 15-second wait from DisplayState or the slide-in runs out, the panel closes
            // itself once. EH_btn_ViewStatus toggles, so from view this starts the hide slide.
            if (mMemberRotationMoveWork == false && mWaitTime < Time.time)
            {
                mMemberRotationMoveWork = true;
                EH_btn_ViewStatus();
            }

            // Stat changes on the hero redraw the panel. DisplayState clears isUpdated only when
            // it actually drew the stats.
            if (CSingleton<CClient>.Instance.eUser.eUserInfo.mainHero.isUpdated == true)
            {
                DisplayState();
            }
        }

        // Deferred placement for the case MakeUserCharacter recorded in mChampSelectUI.
        if (mChampSelectUI == true && GetChildUI(CChildUI.EChildID.selectMission))
        {
            mChampSelectUI = false;
            SetSelectMapPosition();
        }

        // The gold pickup check runs every frame, but only after the player guards above have
        // passed.
        UpdateReceivedGoldTime();

        // 메인 화면의 하단 ui 제어 기능 구현
        switch (mGuideLineState)
        {
            case eStateView.hide_work:
                {
                    // Slides the panel's y scale down by a step that grows by 100 * deltaTime each
                    // frame. At 60 fps the steps are 1.67, 3.33, 5 and so on, so going from 310
                    // takes about 16 frames. Below 106 it snaps to 105, resets the step, rests in
                    // hide and marks the auto-close done.
                    Vector3 position = mGuidelineObj.transform.localScale;

                    mMainPanelRotationAcceleration += 100.0f * Time.deltaTime;

                    position.y -= mMainPanelRotationAcceleration;
                    if (position.y < 106.0f)
                    {
                        position.y = 105.0f;
                        mGuidelineObj.transform.localScale = position;

                        mMainPanelRotationAcceleration = 0f;
                        mGuideLineState = CMainUI.eStateView.hide;
                        mMemberRotationMoveWork = true;
                    }
                    else
                    {
                        mGuidelineObj.transform.localScale = position;
                    }
                }
                break;
            case eStateView.view_work:
                {
                    // Same accelerating slide upward. Above 309 it snaps to 310 and rests in view.
                    // It then starts the 15-second display timer, re-arms the auto-close and shows
                    // the text group.
                    Vector3 position = mGuidelineObj.transform.localScale;

                    mMainPanelRotationAcceleration += 100.0f * Time.deltaTime;

                    position.y += mMainPanelRotationAcceleration;
                    if (position.y > 309.0f)
                    {
                        position.y = 310.0f;
                        mGuidelineObj.transform.localScale = position;

                        mMainPanelRotationAcceleration = 0f;
                        mGuideLineState = CMainUI.eStateView.view;
                        mWaitTime = Time.time + 15.0f;

                        mMemberRotationMoveWork = false;
                        ActiveUI("txt_group", true);
                    }
                    else
                    {
                        mGuidelineObj.transform.localScale = position;
                    }
                }
                break;
        }
    }

    // 미션 선택 화면에서 캐릭터를 마지막 선택 미션 버튼에 배치
    void SetSelectMapPosition()
    {
        // Does nothing until the player's root exists. For the mission-select build, Update
        // retries through mChampSelectUI.
        if (mPlayer[0].Visual.m_fxRoot != null)
        {
            // convert mapzone = list zone
            ushort world = (ushort)((short)CSingleton<CGlobalUI>.Instance.m_EMapLevel + 1);

            ushort difficult_no = 0;
            if (CSingleton<CGlobalUI>.Instance.m_EMapLevel == CGlobalUI.E_DIFFICULT.hard)
                difficult_no = 1;

            string id = "Btt_mission";

            int LastSelectMap = CSingleton<CClient>.Instance.eUser.eUserInfo.GetLastSelectMap(world);
            if (CSingleton<CGlobalUI>.Instance.m_nCurrentPlayerGameMapID > 0)
                difficult_no = 1;

            if (LastSelectMap == 0)
            {
                id = "Btt_mission" + difficult_no + world;
            }
            else
            {
                // With a last selection, an uncleared map points at stage 1 of its world
                // ("Btt_mission" + 1 + world). A cleared map points at its own stage, so stage 3
                // of world 2 gives Btt_mission32.
                CMapControl mapcontrol = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
                stMapInfo maxStageInfo = mapcontrol.GetMapInfo(LastSelectMap);
                if (mapcontrol.MapClearInfo.ContainsKey(maxStageInfo.nIndex) == false)
                {
                    id = "Btt_mission" + 1 + maxStageInfo.nWorldIndex;
                }
                else
                {
                    id = "Btt_mission" + maxStageInfo.nStageIndex + maxStageInfo.nWorldIndex;
                }
            }

            // 월드에 따른 화살표 포시션 표시
            mPlayer[0].Visual.m_fxTransform.parent = GetUI(id).transform;
            // The character is parented to the chosen mission button and placed at local (0, 0,
            // -100). vCacheValue is a shared scratch vector overwritten here.
            CDefine.vCacheValue.x = 0;
            CDefine.vCacheValue.y = 0;
            CDefine.vCacheValue.z = -100;

            mPlayer[0].Visual.m_fxTransform.localPosition = CDefine.vCacheValue;
        }
    }

    // lobby ui 의 캐릭터 생성 함수
    void MakeUserCharacter(bool lobby_work = false)
    {
        // Re-arms Update's one-time posing block for the character about to be made.
        mMemberMotion = false;

        // select mission 에서 메인 캐릭터 처리
        if (GetChildUI(CChildUI.EChildID.selectMission))
        {
            // Mission-select build: the unit is made at scale 0.3 and put on the lobby layer, then
            // placed on a mission button. If its root is not there yet, placement is deferred
            // through mChampSelectUI.
            mPlayer.Add(CGlobalUI.MakeUserUnit(this, CSingleton<CClient>.Instance.eUser, Vector3.zero, 0.3f, lobby_work));

            if (null != mPlayer[0].Visual.m_fxRoot)
            {
                SetLayer(mPlayer[0].Visual.m_fxRoot.name, (int)CDefine.E_UNIT_LAYER.UNIT_LOBBY, true, mPlayer[0].Visual.m_fxRoot);
                SetSelectMapPosition();
            }
            else
            {
                mChampSelectUI = true;
            }
        }
        else
        {
            // 로비에서 메인 캐릭터 처리
            if (mFullScreenGameObject != null)
            {
                // Lobby build, done only when Mapset was found; otherwise mPlayer stays empty and
                // Update's guards hold everything back. Scale and position are set again after
                // parenting so they apply relative to Mapset. The resulting world position becomes
                // the lobby rotation pivot.
                mPlayer.Add(CGlobalUI.MakeUserUnit(this, CSingleton<CClient>.Instance.eUser, new Vector3(0, -0.15f, 0), 1.5f, lobby_work));

                SetLayer(mPlayer[0].Visual.m_fxRoot.name, (int)CDefine.E_STAGE_LAYER.UNIT, true, mPlayer[0].Visual.m_fxRoot);

                // 캐릭터를 fullscreen 에 달라 붙게 처리
                mPlayer[0].Visual.m_fxTransform.parent = mFullScreenGameObject.transform;

                mPlayer[0].Visual.m_fxTransform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                mPlayer[0].Visual.m_fxTransform.localPosition = new Vector3(0, -0.15f, 0);

                mRotationPivot = mPlayer[0].Visual.m_fxTransform.position;
            }
        }
    }

    /// <summary>
    /// Builds up to three NPC members once CheckStageClear(100) passes and none exist yet. Each
    /// member is parented to Mapset and started walking through ResetMovePoint.
    /// </summary>
    public void MakeNpcCharacer()
    {
        CMapControl start_control = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        bool check_stage_clear = start_control.CheckStageClear(100);
        if (false == check_stage_clear)
            return;

        // Existing members are kept, so later calls from Update's rebuild do not duplicate them.
        if (0 < mMemberList.Count)
        {
            return;
        }

        // Spawn points for members 0, 1 and 2. ResetMovePoint overwrites each one with a random
        // walk target right after.
        mMemberMoveRandom.Add(new Vector3(5, 0, 0));
        mMemberMoveRandom.Add(new Vector3(-5, 0, 0));
        mMemberMoveRandom.Add(new Vector3(0, 0, 5));

        CCardControl card_control = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
        // The integer Range excludes its max, so cards start at 2, 3 or 4 and wrap from 4 back to
        // 2. A start of 3 takes cards 3, 4 and 2.
        int index = UnityEngine.Random.Range(2, 5);
        for (int i = 0; i < 3; ++i)
        {
            var card_info = card_control.GetCardInfo(index);
            // A card with Card_index 0 ends the loop early, leaving fewer than three members.
            if (card_info.Card_index == 0)
                return;

            CUnit unit = CGlobalUI.MakeNpcUnit(this, card_info, mMemberMoveRandom[i], card_info.model_size, true, false);
            if (unit != null)
            {
                // The demong_mem prefix lets the tap raycast in UpdateReceivedGoldTime recognise
                // members and match them by object name.
                unit.Visual.m_fxRoot.name = "demong_mem" + unit.UnitIndex;
                mDUMP = unit.Visual.m_fxTransform.FindChild("dumpItem").gameObject;
                if (mDUMP != null)
                {
                    mDUMP.SetActive(false);
                }
            }

            mMemberList.Add(unit);

            // 캐릭터를 fullscreen 에 달라 붙게 처리
            if (mFullScreenGameObject != null)
            {
                unit.Visual.m_fxTransform.parent = mFullScreenGameObject.transform;
            }

            // With zero delay the first random destination is picked right away.
            StartCoroutine(ResetMovePoint(unit, 0));

            ++index;
            if (4 < index)
                index = 2;
        }
    }

    /// <summary>
    /// Waits block_time seconds and resets the member's path fields. It then picks a random point
    /// for the member's list slot: slot 0 at x 2..6, slot 1 at x -7..-2, slot 2 at z 3..6. Finally
    /// it turns the member, sets the destination and starts walking.
    /// </summary>
    IEnumerator ResetMovePoint(CUnit ally, float block_time)
    {
        yield return new WaitForSeconds(block_time);

        ally.MonsterUnit.bwr = 0;
        ally.MonsterUnit.bwo = 0;
        ally.MonsterUnit.ࠓ = CMonsterInfo.e_DoPathActionSkill.idle;
        ally.MonsterUnit.m_bPathContinue = false;

        var memindex = GetMemListIndex(ally);
        // A slot outside 0-2 keeps its previous target. GetMemListIndex returns 0 for a unit not
        // in the list, so such a unit would act on slot 0.
        switch (memindex)
        {
            case 0:
                {
                    mMemberMoveRandom[memindex] = new Vector3(UnityEngine.Random.Range(2f, 6f), 0f, UnityEngine.Random.Range(-2f, 5f));
                }
                break;
            case 1:
                {
                    mMemberMoveRandom[memindex] = new Vector3(UnityEngine.Random.Range(-2f, -7f), 0f, UnityEngine.Random.Range(-1f, 8f));
                }
                break;
            case 2:
                {
                    mMemberMoveRandom[memindex] = new Vector3(UnityEngine.Random.Range(-4f, 5f), 0f, UnityEngine.Random.Range(3f, 6f));
                }
                break;
        }

        ally.SetTargetRotation(ally.Visual.m_fxTransform.position, mMemberMoveRandom[memindex]);
        ally.SetDestination(mMemberMoveRandom[memindex]);
        ally.Walk(true);
    }

    /// <summary>
    /// While a target is set, the member keeps turning toward it. Within 1 unit of 2D distance it
    /// clears the target, goes Idle and schedules a new point after a random 2 to 5 seconds.
    /// </summary>
    void ArrivalDestination(CUnit ally)
    {
        int index = GetMemListIndex(ally);

        if (mMemberMoveRandom[index] != Vector3.zero)
        {
            ally.SetTargetRotation(ally.Visual.m_fxTransform.position, mMemberMoveRandom[index]);

            if (1.0f > CDefine.GetDistance2D(ally.Visual.m_fxTransform.position, mMemberMoveRandom[index]))
            {
                // Zeroing the target first stops later frames from starting a second
                // ResetMovePoint for the same arrival.
                mMemberMoveRandom[index] = Vector3.zero;

                ally.SetAnimState((int)CAnimatorController.e_State.Idle, true);

                float rand = UnityEngine.Random.Range(2f, 5f);
                StartCoroutine(ResetMovePoint(ally, rand));
            }
        }
    }

    /// <summary>
    /// Linear search by UnitIndex. It returns 0 both for the first member and when nothing matches.
    /// </summary>
    int GetMemListIndex(CUnit unit)
    {
        int putindex = 0;
        for (int i = 0; i < mMemberList.Count; ++i)
        {
            if (mMemberList[i].UnitIndex == unit.UnitIndex)
            {
                putindex = i;
                break;
            }
        }

        return putindex;
    }

    /// <summary>
    /// Finds a member by UnitIndex, or returns null when none matches.
    /// </summary>
    CUnit GetMemListIndex(int ally_key)
    {
        for (int i = 0; i < mMemberList.Count; ++i)
        {
            if (mMemberList[i].UnitIndex == ally_key)
            {
                return mMemberList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Toggles the status panel. From hide it starts sliding in; from view it hides the text group
    /// and starts sliding out. Calls made during a slide change nothing.
    /// </summary>
    void EH_btn_ViewStatus()
    {
        if (mGuidelineObj == null)
            mGuidelineObj = GetUI("Guideline").gameObject;

        switch (mGuideLineState)
        {
            case eStateView.hide:
                mGuideLineState = CMainUI.eStateView.view_work;

                break;
            case eStateView.view:
                ActiveUI("txt_group", false);
                mGuideLineState = CMainUI.eStateView.hide_work;
                break;
        }
    }

    /// <summary>
    /// Fills the name, rank, level and experience labels from the main hero. The bar shows progress
    /// inside the current level.
    /// </summary>
    public void SetCharacterUI()
    {
        EditUILabelText("txt_player_name", CSingleton<CClient>.Instance.eUser.eUserInfo.sName);

        EditUILabelText("txt_hunter_rank_num", CSingleton<CClient>.Instance.eUser.eUserInfo.mainHero.rank.ToString());
        CUnitControl unit_control = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);

        EditUILabelText("Lv_count", unit_control.ExpToLevel(CSingleton<CClient>.Instance.eUser.eUserInfo.mainHero.exp).ToString());
        var exp_value = unit_control.LevelToGainExp(CSingleton<CClient>.Instance.eUser.eUserInfo.mainHero.exp);
        var exp_max = unit_control.LevelNeedExp(unit_control.ExpToLevel(CSingleton<CClient>.Instance.eUser.eUserInfo.mainHero.exp));
        // Progress is the exp gained in this level against what the level needs. If CalPercent
        // yields 0.456, the label gets FloorPoint(45.6, 1.0f) plus "%" and the slider gets 0.456.
        var exp_percent = CDefine.CalPercent(exp_max, exp_value);

        EditUILabelText("exp_count", CDefine.FloorPoint((exp_percent * 100), 1.0f) + "%");
        EditUISliderValue("exp_Prog", exp_percent);
    }

    /// <summary>
    /// Restarts the 15-second panel timer and fills the stat labels when the hero's MaxHP is above
    /// 0. It then sets hide before toggling, so the panel always starts sliding in, even if it was
    /// showing.
    /// </summary>
    void DisplayState()
    {
        mWaitTime = Time.time + 15.0f;

        CUser user = CSingleton<CClient>.Instance.eUser;
        if (user.eUserInfo.GetMainPlayer().MaxHP > 0)
        {
            ActiveUI("txt_group", true, true);
            // Aim and move range are shown times 100 and rounded, so 0.85 shows as 85.
            float playAim = user.eUserInfo.GetMainPlayer().AIM_ORIGIN * 100;
            float playMove = user.eUserInfo.GetMainPlayer().m_flMoveRange * 100;

            // Worlds 2 and 3 get their own stage caption. For any other world the label keeps its
            // current text.
            if (mLastWorldNo == 2)
            {
                EditUILabelText("txt_playStage", (int)E_LANG.ID_UITEXT_EH_BTT_MAINMENU01_35368);
            }
            else if (mLastWorldNo == 3)
            {
                EditUILabelText("txt_playStage", (int)E_LANG.ID_UITEXT_EH_BTT_TAP_REWARD_35563);
            }

            CMapControl map_control = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
            EditUILabelText("playStage02", map_control.GetInfinityRound().ToString());

            // Shown as stage-zone, so stage 3, zone 7 reads 3-7.
            EditUILabelText("playStage", mLastStageNo + "-" + mLastZoneIdx);
            EditUILabelText("playHP", InsertComma(Mathf.RoundToInt(user.eUserInfo.GetMainPlayer().MaxHP).ToString()));
            EditUILabelText("playAtt", InsertComma(Mathf.RoundToInt(user.eUserInfo.GetMainPlayer().AttackPoint).ToString()));
            EditUILabelText("playDef", InsertComma(Mathf.RoundToInt(user.eUserInfo.GetMainPlayer().fDefence).ToString()));
            EditUILabelText("playAim", Mathf.RoundToInt(playAim).ToString());
            EditUILabelText("playMove", Mathf.RoundToInt(playMove).ToString());
            // Crit chance is rounded to 2 places by ToHalfAdjust. Recovery and cooldown below are
            // floored, while HP, attack and defence are rounded, each with thousands separators.
            EditUILabelText("playCri", CDefine.ToHalfAdjust(user.eUserInfo.GetMainPlayer().m_flCriChance, 2) + "%");
            EditUILabelText("playRecover", InsertComma(Mathf.FloorToInt(user.eUserInfo.GetMainPlayer().m_fRecoverHP).ToString()));
            EditUILabelText("playCool", InsertComma(Mathf.FloorToInt(user.eUserInfo.GetMainPlayer().m_flConstCool).ToString()));

            // Cleared only after drawing, so a MaxHP of 0 leaves the flag set and Update calls
            // DisplayState again next frame.
            user.eUserInfo.mainHero.isUpdated = false;
        }

        mGuideLineState = CMainUI.eStateView.hide;
        EH_btn_ViewStatus();
    }

    /// <summary>
    /// Opens a confirmation whose OK runs ThisEH_btn_GoTitle and whose other button removes the
    /// popup.
    /// </summary>
    void EH_btn_GoBackMain()
    {
        CLanguageControl lang_control = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(lang_control.GetText((int)E_LANG.ID_UITEXT_EH_BTT_POPUP_SET_OK_NO_OK_35016),
            null, "ThisEH_btn_GoTitle", "RemovePopupUI", this, this, this);
    }

    void ThisEH_btn_GoTitle()
    {
        StartCoroutine(LoadScene(CDefine.SCENENAME_TITLE, 0.0f));
    }

    // 코멘트 처리
    void UpdateComment()
    {
        // Any open popup clears the current comment and ends the check for this frame.
        if (this.PopupUICount() != 0)
        {
            CEventControl event_control = (CEventControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_EVENT_CONTROL);
            event_control.ClearMessageComment(true);
            return;
        }

        // Three stages. While the first CGlobalUI flag is false, the weekly-login comment starts.
        // Otherwise, while cui is false, the login comment starts. After that, idle comments are
        // checked. Each start stores Time.time in the CGlobalUI timestamp that the 30-second
        // rotation test reads.
        if (CSingleton<CGlobalUI>.Instance.ࡾ == false)
        {
            CSingleton<CGlobalUI>.Instance.ࣆ = Time.time;
            CSingleton<CGlobalUI>.Instance.ࡾ = true;
            CSingleton<CGlobalUI>.Instance.cui = true;

            CEventControl event_control = (CEventControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_EVENT_CONTROL);
            event_control.SetSelectComment(event_control.CommentTypeToIndex(stCommentInfo.e_Type.loginWeek), 0);
        }
        else if (CSingleton<CGlobalUI>.Instance.cui == false)
        {
            CSingleton<CGlobalUI>.Instance.ࣆ = Time.time;
            CSingleton<CGlobalUI>.Instance.ࡾ = true;
            CSingleton<CGlobalUI>.Instance.cui = true;

            CEventControl event_control = (CEventControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_EVENT_CONTROL);
            event_control.SetSelectComment(event_control.CommentTypeToIndex(stCommentInfo.e_Type.login), 0);
        }
        else
        {
            UpdateCommentSleep();

            CEventControl event_control = (CEventControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_EVENT_CONTROL);
            // A rotation comment starts only when none is in progress and 30 seconds have passed
            // since the stored time. A comment started at 100 allows the next one at 130 or later.
            if (false == event_control.IsProgresComment() && CSingleton<CGlobalUI>.Instance.ࣆ + 30.0f <= Time.time)
            {
                CSingleton<CGlobalUI>.Instance.ࣆ = Time.time;

                event_control.SetSelectComment(event_control.CommentTypeToIndex(stCommentInfo.e_Type.rotation), 0);
            }
        }
    }
    /// <summary>
    /// Chooses an idle comment by time since the last touch: 180 to 300 seconds gives min3, 300 to
    /// 600 gives min5, and past 600 gives min10. Each starts only if the comment in progress is not
    /// already that type, so it starts once per window. With a last touch at 1000, time 1250 falls
    /// in the min3 window.
    /// </summary>
    void UpdateCommentSleep()
    {
        CEventControl event_control = (CEventControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_EVENT_CONTROL);
        float touch_time = CSingleton<CInput>.Instance.GetLastTouchTime();

        if (touch_time + 180.0f <= Time.time && Time.time < touch_time + 300.0f)
        {
            if (event_control.GetCommentInfo(event_control.s_ProgrssCommentStrIndex2).type != stCommentInfo.e_Type.min3)
            {
                CSingleton<CGlobalUI>.Instance.ࣆ = Time.time;

                event_control.SetSelectComment(event_control.CommentTypeToIndex(stCommentInfo.e_Type.min3), 0);
            }
        }

        if (touch_time + 300.0f <= Time.time && Time.time < touch_time + 600.0f)
        {
            if (event_control.GetCommentInfo(event_control.s_ProgrssCommentStrIndex2).type != stCommentInfo.e_Type.min5)
            {
                CSingleton<CGlobalUI>.Instance.ࣆ = Time.time;

                event_control.SetSelectComment(event_control.CommentTypeToIndex(stCommentInfo.e_Type.min5), 0);
            }
        }

        if (touch_time + 600.0f < Time.time)
        {
            if (event_control.GetCommentInfo(event_control.s_ProgrssCommentStrIndex2).type != stCommentInfo.e_Type.min10)
            {
                CSingleton<CGlobalUI>.Instance.ࣆ = Time.time;

                event_control.SetSelectComment(event_control.CommentTypeToIndex(stCommentInfo.e_Type.min10), 0);
            }
        }
    }

    /// <summary>
    /// Asks CVisualControl for the next lobby motion; -1 means none this frame. It also follows
    /// state changes to reset the sub-state on entering Select and to show or hide the 꼬마아이
    /// character's arrow around its Win motion.
    /// </summary>
    void UpdateLobbyMotion()
    {
        if (mPlayer.Count == 0)
        {
            return;
        }

        CVisualControl visual_control = (CVisualControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL);

        int animState = -1;
        float animSubState = 0.0f;

        visual_control.UpdateLobbyMotion(ref animState, ref animSubState);
        if (animState != -1)
        {
            mPlayer[0].SetAnimState(animState, false);
            mPlayer[0].SetAnimSubState(animSubState);

            // The arrow shows only when that character plays Win with sub-state exactly 1.0.
            if (mPlayer[0].User.eUserInfo.nCharacterNo == (int)CGlobalUI.E_CHARACTER.꼬마아이 &&
                animState == (int)CAnimatorController.e_State.Win && animSubState == 1.0f)
            {
                RendererEnableUI("arrow", true, GameObject.Find("arrow"));
            }
        }

        CAnimatorController.e_State CurrentState = CAnimatorController.e_State.Select;
        CurrentState = mPlayer[0].GetAnimState();
        // On a state change, entering Select resets the sub-state to 0, and leaving Win hides that
        // character's arrow.
        if (mPrevAniState != CurrentState)
        {
            if (CurrentState == CAnimatorController.e_State.Select)
            {
                mPlayer[0].SetAnimSubState(0.0f);
            }

            if (mPlayer[0].User.eUserInfo.nCharacterNo == (int)CGlobalUI.E_CHARACTER.꼬마아이 &&
                mPrevAniState == CAnimatorController.e_State.Win)
            {
                RendererEnableUI("arrow", false, GameObject.Find("arrow"));
            }
        }

        mPrevAniState = CurrentState;
    }

    void SetMainEnter()
    {
        // Called from Start. mMainEnter is set last, after the labels and tutorial check, and
        // Update's loading block waits for it.
        SetCharacterUI();

        CheckTutorialEvent();

        mMainEnter = true;          // main enter 초기화 진행
    }

    /// <summary>
    /// A tap with no popup is cast through the lobby camera. Hitting an object whose name contains
    /// "shop" toggles the zoom from a resting state into its matching work state. A work state is
    /// left as it is.
    /// </summary>
    void EventTouchScreen()
    {
        if (CSingleton<CInput>.Instance.GetTouchClick(CInput.e_Touch.screen) && !RestPopupUI())
        {
            Vector3 pos = (Vector3)CSingleton<CInput>.Instance.GetTouchMovePosition(CInput.e_Touch.screen);

            RaycastHit hitInfo;
            Physics.Raycast(m3DUI.GetComponent<Camera>().ScreenPointToRay(pos), out hitInfo);

            if (null != hitInfo.transform && hitInfo.transform.name.Contains("shop"))
            {
                switch (mCurCameraState)
                {
                    case CMainUI.eStateCamera.zoomin:
                        mCurCameraState = CMainUI.eStateCamera.zoomoutwork;
                        break;
                    case CMainUI.eStateCamera.zoomout:
                        mCurCameraState = CMainUI.eStateCamera.zoominwork;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Moves a named UI object's world position by distVector3. An unknown name changes nothing.
    /// </summary>
    void ObjectPostionSet(string target, Vector3 distVector3)
    {
        if (GetUI(target))
        {
            if (null == GetUI(target).gameObject)
                return;

            Vector3 pos = GetUI(target).gameObject.transform.position;
            pos.x += distVector3.x;
            pos.y += distVector3.y;
            pos.z += distVector3.z;

            GetUI(target).gameObject.transform.position = pos;
        }
    }

    // A child screen already open is kept: a second one would replace it in childUIs.
    void EH_btn_GoSelectMission()
    {
        if (GetChildUI(CChildUI.EChildID.selectMission) == null)
            AddChildUI(CChildUI.EChildID.selectMission);
    }

    // The three shop tabs share demong_shop_set; the new child's AddPopupUI destroys the previous tab.
    void EH_btn_GoShopGacha()
    {
        if (GetChildUI(CChildUI.EChildID.shopGacha) == null)
            AddChildUI(CChildUI.EChildID.shopGacha);
    }

    /// <summary>
    /// Same open-once guard as the other shop tabs.
    /// </summary>
    void EH_btn_GoShopGold()
    {
        if (GetChildUI(CChildUI.EChildID.shopGold) == null)
            AddChildUI(CChildUI.EChildID.shopGold);
    }

    void EH_btn_GoShopRing()
    {
        if (GetChildUI(CChildUI.EChildID.shopRing) == null)
            AddChildUI(CChildUI.EChildID.shopRing);
    }

    /// <summary>
    /// A second press while the option screen is open is ignored.
    /// </summary>
    void EH_btn_GoOption()
    {
        if (GetChildUI(CChildUI.EChildID.option) == null)
            AddChildUI(CChildUI.EChildID.option);
    }

    void EH_btn_GoMissionMark()
    {
        if (GetChildUI(CChildUI.EChildID.missionMark) == null)
            AddChildUI(CChildUI.EChildID.missionMark);
    }

    /// <summary>
    /// Starts play on map 10110. A map info with index 0 aborts. Otherwise it sets the skin ID,
    /// resets experience, sets the map code and type and the current game map ID, clears the point
    /// popups, registers this screen with CGlobalUI and loads the loading scene.
    /// </summary>
    void EH_btn_GoPlayReady()
    {
        CMapControl start_mapcontrol = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);

        stMapInfo maxStageInfo = start_mapcontrol.GetMapInfo(10110);
        if (maxStageInfo.nIndex == 0)
        {
            return;
        }

        // Boss Stage Quest Info 에 대한 초기화 진행
        CDefine.g_nCurrentMapSkinID = maxStageInfo.m_usVideoAdID;

        CSingleton<CClient>.Instance.eUser.eUserInfo.ResetExperience();

        CSingleton<CClient>.Instance.m_Game.NowMapCode = 10110;
        CSingleton<CClient>.Instance.m_Game.SetMapType(maxStageInfo.eMapType, false);

        // A map ID above 0 is what later makes SetSelectMapPosition pick difficult_no 1.
        CSingleton<CGlobalUI>.Instance.m_nCurrentPlayerGameMapID = maxStageInfo.nIndex;
        CSingleton<CGlobalUI>.Instance.m_setPointInfoPopup.Clear();

        CSingleton<CGlobalUI>.Instance.SetMainUI(this);

        StartCoroutine(LoadScene(CDefine.SCENENAME_LOADING, 0.0f));
    }

    /// <summary>
    /// Finds the nearest navmesh point within 100 units over all areas (mask -1). When the unit's
    /// height differs by more than 0.1, both its move data and its transform take that height; x
    /// and z are untouched. A unit at y 0.5 over navmesh at 0.2 is moved to 0.2.
    /// </summary>
    void NavMeshSamplePosition(CUnit unit)
    {
        if (unit == null)
            return;

        if (NavMesh.SamplePosition(unit.Visual.m_fxTransform.position, out CDefine.navhitValue, 100f, -1))
        {
            CDefine.vCacheValue = CDefine.navhitValue.position;

            if (Mathf.Abs(unit.Visual.m_fxTransform.position.y - CDefine.vCacheValue.y) > 0.1f)
            {
                // 실제 미니멥 이동과 캐릭터 위치 이동을 조정하기 위한 처리
                unit.move.curPos.y = CDefine.vCacheValue.y;
                var target_pos = unit.Visual.m_fxTransform.position;
                target_pos.y = CDefine.vCacheValue.y;

                unit.Visual.m_fxTransform.position = target_pos;
            }
        }
    }

    /// <summary>
    /// The login gate runs first, and a false result ends the press. The Google new-mark is cleared
    /// and saved, the menu popup is made once, its buttons are linked and the per-item new-marks
    /// are shown.
    /// </summary>
    public void EH_btn_ShowGoogleMenu()
    {
        if (!EH_btn_Login_GooglePlay(CUI.e_GoogleLogin.showGoogleMenu)) return;

        if (CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmGoogle == true)
        {
            CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmGoogle = false;
            CSingleton<CFileControl>.Instance.SaveFile(false, true);
        }

        ActiveUI("new_mark_google", false, true);

        // The popup is created only when absent. Button links and marks are reapplied on every
        // press.
        if (GetUI("demong_googleplay_set(Clone)") == null)
        {
            GameObject clonepref = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/demong_ui/demong_googleplay_set"));
            AddDynamicUI(clonepref.transform, "Anchor");
            AddPopupUI(clonepref.name);
        }


        EditButtonLinkScript("Btt_googleplay_close", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_googleplay_close", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);

        EditButtonLinkScript("Btt_google_ShowAchievementsUI", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_google_ShowAchievementsUI", "EH_btn_ShowAchievementsUI", UIButtonMessage.Trigger.OnClick);

        EditButtonLinkScript("Btt_google_ShowLeaderboardUI", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_google_ShowLeaderboardUI", "EH_btn_ShowLeaderboardUI", UIButtonMessage.Trigger.OnClick);

        ActiveUI("new_mark_Achievements", CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmAchieve, true);
        ActiveUI("new_mark_Leaderboard", CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmLeaderBoard, true);

    }

    /// <summary>
    /// Shows a wait popup, remembers achieve and asks Android for the network state.
    /// onCheckNetworkStateMain closes the wait popup and opens the achievement screen.
    /// </summary>
    public void EH_btn_ShowAchievementsUI()
    {
        if (!EH_btn_Login_GooglePlay(CUI.e_GoogleLogin.showAchievement)) return;

        CLanguageControl lang_control = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(lang_control.GetText((int)E_LANG.ID_UITEXT_EH_BTT_SELECTSTAGE_35014), this);

        mGoogleMenu = e_GoogleMenu.achieve;
        AndroidManager.Instance.requestCheckNetworkState("Main");
    }

    /// <summary>
    /// Same flow as the achievement button, with leaderboard remembered.
    /// </summary>
    public void EH_btn_ShowLeaderboardUI()
    {
        if (!EH_btn_Login_GooglePlay(CUI.e_GoogleLogin.showLeaderboard)) return;

        CLanguageControl lang_control = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);      
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(lang_control.GetText((int)E_LANG.ID_UITEXT_EH_BTT_SELECTSTAGE_35014), this);
    
        mGoogleMenu = e_GoogleMenu.leaderboard;
        AndroidManager.Instance.requestCheckNetworkState("Main");
    }

    /// <summary>
    /// Opens the offerwall through both the Android and iOS plugins. On Android, closing it reaches
    /// mOnClosedOfferwallPage.
    /// </summary>
    void EH_btn_ShowADPopMenu()
    {        
        IgaworksUnityPluginAOS.Adpopcorn.openOfferwall();

        // for iOS
        CSingletonMono<IgaworksADPluginIOS>.Instance.AdPopcornOpenOfferWallWithViewController(true, null);
    }

    void CheckTutorialEvent()
    {
        CTutorialControl tutorialControl = (CTutorialControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_TUTORIAL_CONTROL);
        tutorialControl.CheckTutorialEvent();
    }

    /// <summary>
    /// Moves the tutorial on to its next event.
    /// </summary>
    void tutorial_touch()
    {
        CTutorialControl tutorialControl = (CTutorialControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_TUTORIAL_CONTROL);
        tutorialControl.NextTutorialEvent();
    }

    void UpdateReceivedGoldTime()
    {
        // A negative remaining time means the timed gold is ready. The item is shown once, and
        // while it is active this check does nothing further.
        // Once the time has run out the reward waits (bbd) until a member's item is tapped.
        if (0 > CSingleton<CClient>.Instance.eUser.eUserInfo.GetRemineReceivedGoldTime())
            CSingleton<CClient>.Instance.eUser.eUserInfo.bbd = true;
        // Shows the item and plays the find sound when all of these hold: the time is up, bbd is
        // set, the item exists and it is currently hidden.
        if (0 > CSingleton<CClient>.Instance.eUser.eUserInfo.GetRemineReceivedGoldTime() && CSingleton<CClient>.Instance.eUser.eUserInfo.bbd == true &&
            mDUMP != null && mDUMP.activeInHierarchy == false)
        {
            mDUMP.SetActive(true);


            CSoundControl sound_cntl = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
            sound_cntl.Play("fx_ui_finditem");
        }

        // A tap with no popup is raycast through the lobby camera. Only hits whose name contains
        // demong_mem are handled.
        if (CSingleton<CInput>.Instance.GetTouchClick(CInput.e_Touch.screen) && !RestPopupUI())
        {
            Vector3 pos = (Vector3)CSingleton<CInput>.Instance.GetTouchMovePosition(CInput.e_Touch.screen);

            RaycastHit hitInfo;
            Physics.Raycast(m3DUI.GetComponent<Camera>().ScreenPointToRay(pos), out hitInfo);

            if (null != hitInfo.transform && hitInfo.transform.name.Contains("demong_mem"))
            {
                // Tapping the member that carries the visible item claims the gold, which is
                // checked by the item's parent name matching the hit name. Tapping any other
                // member only plays its Win reaction.
                if (mDUMP != null && mDUMP.activeInHierarchy == true &&
                    mDUMP.transform.parent.name == hitInfo.transform.name)
                {
                    IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("clickmem");
                    IgaworksUnityPluginAOS.Adbrix.retention("clickmem");

                    CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixFirstTimeExperience("clickmem");
                    CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixRetention("clickmem");

                    // Restarts the gold timer from now and clears the waiting flag before paying.
                    CSingleton<CClient>.Instance.eUser.eUserInfo.eReceivedGoldTime = System.DateTime.Now;
                    CSingleton<CClient>.Instance.eUser.eUserInfo.bbd = false;

                    // Gold is rank * 50 * 0.01 * 100, plus 100 on a coin flip, since Next(0, 2)
                    // returns 0 or 1. Rank 12 gives about 600, or about 700 with the bonus; the
                    // cast to int then drops any fraction.
                    float totalMoney = CSingleton<CClient>.Instance.eUser.eUserInfo.mainHero.rank * 50 * 0.01f;
                    if (CDefine.rndValue.Next(0, 2) == 0)
                    {
                        totalMoney = totalMoney * 100 + 100;
                    }
                    else
                    {
                        totalMoney = totalMoney * 100;
                    }

                    int converdedMoney = (int)(totalMoney);

                    CSingleton<CClient>.Instance.eUser.eUserInfo.nGold += converdedMoney;
                    CSingleton<CGlobalUI>.Instance.SetMainUI(this);


                    /// addSysMessage
                    CLanguageControl lang_control = (CLanguageControl)
                        CSingleton<CClient>.Instance.Control(
                            CControl.EControlID.CI_LANG_CONTROL);

                    CSystemMessageControl system_message_control =
                        (CSystemMessageControl)
                        CSingleton<CClient>.Instance.Control(
                            CControl.EControlID.
                                CI_SYSTEM_MESSAGE_CONTROL);

                    // The 5-second message joins the pickup text, " [#y", the amount with
                    // thousands separators, the currency text and "#w]".
                    system_message_control.Add(
                        E_SYS_MESSAGE.getItem, 5.0f,
                        lang_control.GetText(
                            (int)E_LANG.ID_UITEXT_EH_BTT_POPUP_SET_OK_NO_OK_35571) + " [#y" +
                        InsertComma(converdedMoney.ToString()) +

                        lang_control.GetText(
                            (int)E_LANG.ID_UITEXT_EH_BTT_SHOW_BUFFLIST_35355) +
                        "#w]"
                        );
                    /// addSysMessage

                    CSingleton<CFileControl>.Instance.SaveFile(false, false);

                    // 보상수령 알림 재 설정
                    COptionControl option_control = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
                    option_control.SetAlarm();

                    mDUMP.SetActive(false);



                    CSoundControl coin_sound_cntl = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
                    coin_sound_cntl.Play("fx_Get_item");

                    // The coin effect sits at the item's x and z but at the player's height. It is
                    // destroyed 0.1 seconds before its animation clip ends.
                    Vector3 pos2 = mDUMP.transform.position;
                    pos2.y = mPlayer[0].GetAnimatorUser().transform.position.y;

                    GameObject coin_unity_obj =
                        (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/FX/obj_Coin_02"),
                            pos2,
                            Quaternion.identity);

                    Animation coin_unity_anim = (Animation)coin_unity_obj.GetComponent(typeof(Animation));
                    Destroy(coin_unity_obj, coin_unity_anim.clip.length - 0.1f);

                    // Every member plays Win. Its MemIdle coroutine, named by its list slot, is
                    // restarted with "UnitIndex|3". Starting by name is what lets
                    // StopCoroutine(name) cancel an earlier run first.
                    for (int i = 0; i < mMemberList.Count; ++i)
                    {
                        mMemberList[i].SetAnimState((int)CAnimatorController.e_State.Win, false);

                        StopCoroutine("MemIdle" + GetMemListIndex(mMemberList[i]));
                        StartCoroutine("MemIdle" + GetMemListIndex(mMemberList[i]),
                                       mMemberList[i].UnitIndex + "|" + 3);
                    }
                }
                else
                {
                    // Otherwise, the first hit member not already in Win plays Win with sub-state
                    // 0 or 1 (integer Range). Its MemIdle coroutine restarts with a 1-second wait.
                    for (int i = 0; i < mMemberList.Count; ++i)
                    {
                        CUnit unit = mMemberList[i];
                        if (unit.GetAnimState() != CAnimatorController.e_State.Win
                            && unit.Visual.m_fxRoot.name == hitInfo.transform.name)
                        {
                            unit.SetAnimState((int)CAnimatorController.e_State.Win, false);
                            mMemberList[i].SetAnimSubState(UnityEngine.Random.Range(0, 2));

                            StopCoroutine("MemIdle" + GetMemListIndex(unit));
                            StartCoroutine("MemIdle" + GetMemListIndex(unit),
                                           unit.UnitIndex + "|" + 1);
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Parses "UnitIndex|seconds", waits, then sets the member's target to its own position. Next
    /// frame ArrivalDestination sees distance 0, sends it Idle and schedules a new walk in 2 to 5
    /// seconds. "7|3" waits 3 seconds and acts on the member with UnitIndex 7.
    /// </summary>
    IEnumerator MemIdle0(string unitIndex)
    {
        string[] splt = unitIndex.Split('|');
        yield return new WaitForSeconds(float.Parse(splt[1]));

        CUnit clickunit = GetMemListIndex(int.Parse(splt[0]));
        int searchedunitindex = GetMemListIndex(clickunit);
        mMemberMoveRandom[searchedunitindex] = clickunit.Visual.m_fxTransform.position;
    }

    /// <summary>
    /// Same as MemIdle0. Each list slot has its own coroutine name, so stopping one member's timer
    /// leaves the others running.
    /// </summary>
    IEnumerator MemIdle1(string unitIndex)
    {
        string[] splt = unitIndex.Split('|');
        yield return new WaitForSeconds(float.Parse(splt[1]));

        CUnit clickunit = GetMemListIndex(int.Parse(splt[0]));
        int searchedunitindex = GetMemListIndex(clickunit);
        mMemberMoveRandom[searchedunitindex] = clickunit.Visual.m_fxTransform.position;
    }

    /// <summary>
    /// Same as MemIdle0, used for list slot 2.
    /// </summary>
    IEnumerator MemIdle2(string unitIndex)
    {
        string[] splt = unitIndex.Split('|');
        yield return new WaitForSeconds(float.Parse(splt[1]));

        CUnit clickunit = GetMemListIndex(int.Parse(splt[0]));
        int searchedunitindex = GetMemListIndex(clickunit);
        mMemberMoveRandom[searchedunitindex] = clickunit.Visual.m_fxTransform.position;
    }

    #region igaworks unity external package for adbrix and popup rewardkey
    /// <summary>
    /// Android reward callback. It records a new, unreceived reward with its amount and sends
    /// analytics events on both plugins. It then reports the item as given, and the outcome returns
    /// through mOnDidGiveRewardItemRequestResult.
    /// </summary>
    void mOnGetRewardInfo(string reward_Name, string reward_Currency, string reward_Amount, string campaign_Key, string reward_Key)
    {
        // 중복된 리워드 키는 무시
        for (int i = 0; i < CSingleton<CClient>.Instance.eUser.eUserInfo.m_lAdInfo.Count; ++i)
        {
            if (CSingleton<CClient>.Instance.eUser.eUserInfo.m_lAdInfo[i].strRTID == reward_Key)
                return;
        }

        cAdpopcornInfo info = new cAdpopcornInfo();
        info.bIsSuccess = true;
        info.strMessage = "";
        info.strItemKey = "";
        info.strItemName = "";
        // A non-numeric amount throws here, after the duplicate check and before anything is
        // stored.
        info.iRewardQuantity = Int32.Parse(reward_Amount);
        info.strCampaignTitle = reward_Currency;
        info.strCampaignKey = reward_Name;
        info.strCV = campaign_Key;
        info.strRTID = reward_Key;
        info.bReceived = false;
        CSingleton<CClient>.Instance.eUser.eUserInfo.m_lAdInfo.Add(info);

        IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("onGetRewardInfo");
        IgaworksUnityPluginAOS.Adbrix.retention("onGetRewardInfo");

        CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixFirstTimeExperience("onGetRewardInfo");
        CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixRetention("onGetRewardInfo");


        IgaworksUnityPluginAOS.Common.didGiveRewardItem(campaign_Key, reward_Key);
        CSingletonMono<IgaworksADPluginIOS>.Instance.DidGiveRewardItemWithRewardKey(reward_Key);
    }


    /// <summary>
    /// Ignores an empty key, a failed result or an empty list. Otherwise it marks the last
    /// unreceived reward in the list as received, adds its amount to PostRewardTicket and restarts
    /// the delayed payout. reward_Key only has to be non-empty; the chosen entry is not matched
    /// against it.
    /// </summary>
    void mOnDidGiveRewardItemRequestResult(bool isSuccess, string reward_Key)
    {
        if (string.IsNullOrEmpty(reward_Key))
            return;

        if (!isSuccess)
            return;

        if (CSingleton<CClient>.Instance.eUser.eUserInfo.m_lAdInfo.Count == 0)
            return;

        bool m_bStart = false;
        cAdpopcornInfo info = null;
        for (int i = CSingleton<CClient>.Instance.eUser.eUserInfo.m_lAdInfo.Count - 1; i >= 0; --i)
        {
            info = CSingleton<CClient>.Instance.eUser.eUserInfo.m_lAdInfo[i];
            if (info.bReceived == false)
            {
                m_bStart = true;
                break;
            }
        }

        if (m_bStart == false)
            return;

        info.bReceived = true;
        PostRewardTicket += info.iRewardQuantity;

        // Stopping and restarting by name merges results that arrive within 0.5 seconds. Rewards
        // of 100 and 50 arriving together are paid once, as 150.
        StopCoroutine("onDidGiveRewardItemResultPopUp");
        StartCoroutine("onDidGiveRewardItemResultPopUp", "0.5");

        IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("onDidGiveRewardItemResult");
        IgaworksUnityPluginAOS.Adbrix.retention("onDidGiveRewardItemResult");

        CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixFirstTimeExperience("onDidGiveRewardItemResult");
        CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixRetention("onDidGiveRewardItemResult");
    }

    /// <summary>
    /// Takes the delay as a string, because StartCoroutine by name passes a single object argument.
    /// After the wait it shows the reward popup, adds PostRewardTicket to gold, plays the sound,
    /// registers this screen, saves and resets the ticket.
    /// </summary>
    IEnumerator onDidGiveRewardItemResultPopUp(object waittime)
    {
        float delay = float.Parse((string)waittime);
        yield return new WaitForSeconds(delay);

        CLanguageControl lang_control = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);

        string defaultkey_demongAdpop = "adpop";
        // The amount label is written only when the popup is newly made. If the popup is already
        // open, its text stays as it was but the gold is still paid.
        if (null == GetUI(SbString("popup_Adpop(Clone)", defaultkey_demongAdpop)))
        {
            GameObject clonepref = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_Adpop"));
            AddDynamicUI(clonepref.transform, "Anchor", defaultkey_demongAdpop);

            EditButtonLinkScript(SbString("Btt_popup_Adpop", defaultkey_demongAdpop), this, UIButtonMessage.Trigger.OnClick);
            EditButtonLinkFunction(SbString("Btt_popup_Adpop", defaultkey_demongAdpop), "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
            EditUILabelText(SbString("Gold_num", defaultkey_demongAdpop), SbString(InsertComma(PostRewardTicket.ToString()), " ", lang_control.GetText((int)E_LANG.ID_UITEXT_EH_BTT_SHOW_BUFFLIST_35355)));

            AddPopupUI(clonepref.name); // RemovePopupUI 에 필요 ( Back Key 에 의한 팝업 해제를 위함 ) 
        }

        CSingleton<CClient>.Instance.eUser.eUserInfo.nGold += PostRewardTicket;

        CSoundControl sound_cntl = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
        sound_cntl.Play("fx_Get_item");

        CSingleton<CGlobalUI>.Instance.SetMainUI(this);
        CSingleton<CFileControl>.Instance.SaveFile(false, false);

        // Reset after paying, so amounts added during the wait are part of this payout.
        PostRewardTicket = 0;
    }

    /// <summary>
    /// Closing the offerwall asks the Android plugin for pending reward items.
    /// </summary>
    void mOnClosedOfferwallPage()
    {
        IgaworksUnityPluginAOS.Common.getClientPendingRewardItems();
    }

    /// <summary>
    /// Shows the wait popup under lang_control.pParent. After 1 second, CouponSuccessProcess closes
    /// it and requests pending rewards.
    /// </summary>
    void mOnSendCouponSucceed(string reward_Amount)
    {
        CLanguageControl lang_control = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(lang_control.GetText((int)E_LANG.ID_UITEXT_EH_BTT_SELECTSTAGE_35014), lang_control.pParent);

        StartCoroutine(CouponSuccessProcess(1f));
    }

    // The coupon reward comes back as a pending reward item, as after the offerwall closes.
    IEnumerator CouponSuccessProcess(float delay)
    {
        yield return new WaitForSeconds(delay);

        EH_btn_popup_empty();
        IgaworksUnityPluginAOS.Common.getClientPendingRewardItems();
    }

    /// <summary>
    /// String form of the reward callback, with nine "|"-separated fields: success, message, item
    /// key, item name, quantity, campaign title, campaign key, cv and reward key. Any other field
    /// count, or a reward key already stored, is ignored. Unlike mOnGetRewardInfo, it does not
    /// report the item as given.
    /// </summary>
    void onGetRewardInfo(string reward_info)
    {
        if (string.IsNullOrEmpty(reward_info))
            return;

        string[] splt = reward_info.Split('|');
        if (splt == null)
            return;

        if (splt.Length != 9)
            return;

        for (int i = 0; i < CSingleton<CClient>.Instance.eUser.eUserInfo.m_lAdInfo.Count; ++i)
        {
            if (CSingleton<CClient>.Instance.eUser.eUserInfo.m_lAdInfo[i].strRTID == splt[8])
                return;
        }

        cAdpopcornInfo info = new cAdpopcornInfo();
        // bool.Parse and Int32.Parse throw on malformed fields before the entry is added.
        info.bIsSuccess = bool.Parse(splt[0]);
        info.strMessage = splt[1];
        info.strItemKey = splt[2];
        info.strItemName = splt[3];
        info.iRewardQuantity = Int32.Parse(splt[4]);
        info.strCampaignTitle = splt[5];
        info.strCampaignKey = splt[6];
        info.strCV = splt[7];
        info.strRTID = splt[8];
        info.bReceived = false;
        CSingleton<CClient>.Instance.eUser.eUserInfo.m_lAdInfo.Add(info);

        IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("onGetRewardInfo");
        IgaworksUnityPluginAOS.Adbrix.retention("onGetRewardInfo");

        CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixFirstTimeExperience("onGetRewardInfo");
        CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixRetention("onGetRewardInfo");
    }

    /// <summary>
    /// String form of the result callback, with four "|"-separated fields: field 0 is the success
    /// flag and field 3 the reward key. Unlike the delegate version, it marks the first unreceived
    /// entry whose key matches. "True|a|b|K1" marks the entry with reward key K1.
    /// </summary>
    void onDidGiveRewardItemResult(string result)
    {
        if (string.IsNullOrEmpty(result))
            return;

        string[] splt = result.Split('|');
        if (splt == null)
            return;

        if (splt.Length != 4)
            return;

        if (!bool.Parse(splt[0]))
            return;

        if (CSingleton<CClient>.Instance.eUser.eUserInfo.m_lAdInfo.Count == 0)
            return;

        bool m_bStart = false;
        cAdpopcornInfo info = null;
        for (int i = 0; i < CSingleton<CClient>.Instance.eUser.eUserInfo.m_lAdInfo.Count; ++i)
        {
            info = CSingleton<CClient>.Instance.eUser.eUserInfo.m_lAdInfo[i];
            if (info.strRTID == splt[3] && info.bReceived == false)
            {
                m_bStart = true;
                break;
            }
        }

        if (m_bStart == false)
            return;

        info.bReceived = true;
        PostRewardTicket += info.iRewardQuantity;

        StopCoroutine("onDidGiveRewardItemResultPopUp");
        StartCoroutine("onDidGiveRewardItemResultPopUp", "0.5");

        IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("onDidGiveRewardItemResult");
        IgaworksUnityPluginAOS.Adbrix.retention("onDidGiveRewardItemResult");

        CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixFirstTimeExperience("onDidGiveRewardItemResult");
        CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixRetention("onDidGiveRewardItemResult");
    }
    #endregion

    #region igaworks unity external package callbacks

    /// <summary>
    /// These offerwall and promotion open/close handlers accept the event and do nothing.
    /// </summary>
    public void HandleOfferWallWillOpen()
    {

    }

    public void HandleOfferWallOpened()
    {

    }

    public void HandleOfferWallWillClose()
    {

    }

    public void HandleOfferWallClosed()
    {

    }

    public void HandlePromotionEventWillOpen()
    {

    }

    public void HandlePromotionEventOpened()
    {

    }

    public void HandlePromotionEventWillClose()
    {

    }

    public void HandlePromotionEventClosed()
    {

    }

    /// <summary>
    /// Splits on commas and maps fields by position: 5 as name, 4 as currency, 7 as amount, 2 as
    /// campaign key, 6 as reward key. Fewer than eight fields throws IndexOutOfRangeException.
    /// </summary>
    public void HandleOnRewardRequestResult(string parameter)
    {
        string[] result = parameter.Split(',');

        mOnGetRewardInfo(result[5], result[4], result[7], result[2], result[6]);
    }

    /// <summary>
    /// Field 0 equal to "1" means success, and field 3 is the reward key. At least four fields are
    /// needed.
    /// </summary>
    public void HandleOnRewardCompleteResult(string parameter)
    {
        string[] result = parameter.Split(',');
        mOnDidGiveRewardItemRequestResult(result[0] == "1" ? true : false, result[3]);
    }

    public void HandleDABannerViewDidFailToReceiveAdWithError(string param_error)
    {
    }

    public void HandleDABannerViewDidLoadAd()
    {
    }

    public void HandleDABannerViewWillLeaveApplication()
    {
    }


    public void HandleDAInterstitialAdDidFailToReceiveAdWithError(string param_error)
    {
    }

    /// <summary>
    /// The interstitial is presented as soon as it has loaded.
    /// </summary>
    public void HandleDAInterstitialAdDidLoad()
    {
        CSingletonMono<IgaworksADPluginIOS>.Instance.DAInterstitialAdPresentFromViewController();
    }

    public void HandleDAInterstitialAdWillLeaveApplication()
    {
    }

    public void HandleDAPopupAdDidFailToReceiveAdWithError(string param_error)
    {
    }

    /// <summary>
    /// The popup ad is presented as soon as it has loaded.
    /// </summary>
    public void HandleDAPopupAdDidLoad()
    {
        CSingletonMono<IgaworksADPluginIOS>.Instance.DAPopupAdPresentFromViewController();

    }

    public void HandleDAPopupAdWillLeaveApplication()
    {
    }

    public void HandleDANativeAdDidFailWithError(string param_error)
    {
    }

    public void HandleDANativeAdDidFinishLoading(string param_error)
    {
    }

    public void HandleDAInterstitialAdWillOpen()
    {
    }

    public void HandleDAInterstitialAdDidOpen()
    {
    }

    public void HandleDAInterstitialAdWillClose()
    {
    }

    public void HandleDAInterstitialAdDidClose()
    {
    }

    public void HandleDAPopupAdWillOpen()
    {
    }

    public void HandleDAPopupAdDidOpen()
    {
    }

    public void HandleDAPopupAdWillClose()
    {
    }

    public void HandleDAPopupAdDidClose()
    {
    }

    public void HandleIgaworksCouponValidationDidComplete(string result)
    {
        // "성공 유무, 메시지, ..." 를 "," 로 구분하여 연결된 문자열
        string[] splt = result.Split(',');
        // A field 0 of "1" passes the whole string on as a success. Any other value shows field 1
        // as the message in an OK popup.
        if (splt == null || splt.Length < 2)
            return;

        if (splt[0] == "1")
        {
            mOnSendCouponSucceed(result);
        }
        else
        {
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(splt[1],
                null, "RemovePopupUI", this);
        }
    }
    #endregion


    // Notice popups built by CNoticeControl link their buttons to this screen.
    public void EH_btn_Notice()
    {
        // Closes the single notice and opens the notice list.
        RemovePopupUI("popup_notice");
        CNoticeControl notice_control = (CNoticeControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_NOTICE_CONTROL);
        notice_control.ActiveNoticeList();
    }

    public void EH_btn_Detail(object sender)
    {
        // The clicked button's OnClick data holds the notice index, and buttons without data are
        // ignored. The list is removed before the chosen notice opens.
        if (GetUIData(((GameObject)sender).name, UIButtonMessage.Trigger.OnClick) == null)
            return;

        int index = (int)GetUIData(((GameObject)sender).name, UIButtonMessage.Trigger.OnClick);
        RemovePopupUI("popup_notice_list");
        CNoticeControl notice_control = (CNoticeControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_NOTICE_CONTROL);
        notice_control.ShowNoticePopup(index);
    }

    public void EH_btn_Event_close()
    {
        RemovePopupUI("popup_notice_list");
    }

    void onCheckNetworkStateMain(string networkState)
    {
        // Closes the wait popup first. An empty answer or one containing TYPE_NONE shows the
        // no-network popup. Otherwise the screen chosen by mGoogleMenu opens if the local user is
        // authenticated, and its new-mark is cleared and saved. A failure to cast or show is only
        // logged, and an unauthenticated user gets nothing.
        EH_btn_popup_empty();

        if (string.IsNullOrEmpty(networkState) || networkState.Contains("TYPE_NONE"))
        {
            CLanguageControl lang_control = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(lang_control.GetText((int)E_LANG.ID_UITEXT_EH_BTT_POPUP_SET_OK_NO_OK_35018),
                null, "RemovePopupUI", this);
        }
        else
        {
            switch (mGoogleMenu)
            {
                case e_GoogleMenu.achieve:
                    {
                        /* Authenticate */
                        if (Social.localUser.authenticated)
                        {
                            /* Show all achievements. */
                            try { ((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowAchievementsUI(); }
                            catch (Exception e) { Debug.Log("Exception ShowAchievementsUI : " + e.Message); }

                            if (CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmAchieve == true)
                            {
                                CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmAchieve = false;
                                CSingleton<CFileControl>.Instance.SaveFile(false, true);
                            }

                            ActiveUI("new_mark_Achievements", CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmAchieve, true);
                        }
                    }
                    break;
                case e_GoogleMenu.leaderboard:
                    {
                        /* Authenticate */
                        if (Social.localUser.authenticated)
                        {
                            /* Show leaderboards. Passing no args shows all the user's leaderboards. */
                            try { ((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI(); }
                            catch (Exception e) { Debug.Log("Exception ShowLeaderboardUI : " + e.Message); }

                            if (CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmLeaderBoard == true)
                            {
                                CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmLeaderBoard = false;
                                CSingleton<CFileControl>.Instance.SaveFile(false, true);
                            }

                            ActiveUI("new_mark_Leaderboard", CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmLeaderBoard, true);
                        }
                    }
                    break;
            }
        }
    }

    void EH_btn_ShareAndroid()
    {
        CLanguageControl lang_control = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        // Sends an Android share request built from localised share and post texts.
        AndroidManager.Instance.requestShare(
            "subject",
            "title",
            lang_control.GetText((int)E_LANG.ID_UITEXT_EH_BTT_SHARE_35361) + "\n\nhttps://play.google.com/store/apps/details?id=YOUR_APP_ID",
            lang_control.GetText((int)E_LANG.ID_UITEXT_EH_BTT_POSTMESSAGE_35360));
    }

    public void EH_btn_Cloud(object slot_load_state)
    {
        // Login gate first. With a slot argument and no pending conflict resolution, the cloud
        // preview for saving starts instead of the menu.
        if (!EH_btn_Login_GooglePlay(CUI.e_GoogleLogin.showCloudMenu)) return;

        // 클라우드 세이브에 대한 동작을 서버 상태와 무관하게 처리 할 수 있도록 수정
        if (slot_load_state != null && CSingleton<CFileControl>.Instance.bConflictResolve == false)
        {
            CSingleton<CFileControl>.Instance.StartPreShowCloudData(CFileControl.e_PreShowDataUI.save);
            return;
        }

        // The cloud popup is made once, but its buttons and the auto-save checkbox are relinked
        // and resynced on each open.
        if (GetUI("demong_cloud_set(Clone)") == null)
        {
            GameObject clonepref = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/demong_ui/demong_cloud_set"));
            AddDynamicUI(clonepref.transform, "Anchor");
            AddPopupUI(clonepref.name);
        }

        EditButtonLinkScript("Btt_cloud_close", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_cloud_close", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);

        EditButtonLinkScript("Btt_cloud_save", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_cloud_save", "EH_btn_cloud_save_ui", UIButtonMessage.Trigger.OnClick);

        EditButtonLinkScript("Btt_cloud_load", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_cloud_load", "EH_btn_cloud_load_ui", UIButtonMessage.Trigger.OnClick);


        EditButtonLinkScript("auto_Checkbox01", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("auto_Checkbox01", "EH_btn_cloud_auto_save", UIButtonMessage.Trigger.OnClick);

        SetUICheckbox("auto_Checkbox01", CSingleton<CGlobalUI>.Instance.bCloudAutoSave);

        CLanguageControl lang_control = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);


        List<CFileControl.cCloudData> cloudData = CSingleton<CFileControl>.Instance.GetCloudData();
        // Only the first cloud entry's save time is shown, which is the slot 0 that the save and
        // load buttons use. With no entries a loading text appears.
        if (0 < cloudData.Count)
        {
            EditUILabelText("txt_date01", cloudData[0].dtSaveTime.ToString());
        }
        else
        {
            EditUILabelText("txt_date01", lang_control.GetText((int)E_LANG.ID_UITEXT_EH_BTT_CLOUDLOADING_35621));
        }
    }

    public void EH_btn_cloud_save_ui()
    {
        if (!EH_btn_Login_GooglePlay(CUI.e_GoogleLogin.showCloudSave)) return;

        mSelectCloudSaveLoadSlot = 0;

        CLanguageControl lang_control = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        List<CFileControl.cCloudData> cloudData =
            CSingleton<CFileControl>.Instance.GetCloudData();
        // Slot 0 already holding data asks with the overwrite text, while an empty slot uses the
        // other text. Both confirm into EH_btn_cloud_save_ok.
        if (mSelectCloudSaveLoadSlot < cloudData.Count)
        {
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(lang_control.GetText((int)E_LANG.ID_UITEXT_EH_BTT_CLOUDSAVEPOPUP01_35623),
                null, "EH_btn_cloud_save_ok", "RemovePopupUI", this, this, this);
        }
        else
        {
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(lang_control.GetText((int)E_LANG.ID_UITEXT_EH_BTT_CLOUDSAVEPOPUP02_35622),
                null, "EH_btn_cloud_save_ok", "RemovePopupUI", this, this, this);
        }
    }

    public void EH_btn_cloud_load_ui()
    {
        if (!EH_btn_Login_GooglePlay(CUI.e_GoogleLogin.showCloudLoad)) return;

        mSelectCloudSaveLoadSlot = 0;

        CLanguageControl lang_control = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(lang_control.GetText((int)E_LANG.ID_UITEXT_EH_BTT_CLOUDLOADPOPUP01_35624),
            null, "EH_btn_cloud_load_ok", "RemovePopupUI", this, this, this);
    }

    public void EH_btn_cloud_auto_save()
    {
        // Reads the checkbox after the click and stores the result in the account file.
        CSingleton<CGlobalUI>.Instance.bCloudAutoSave = GetUICheckbox("auto_Checkbox01");
        CSingleton<CFileControl>.Instance.SaveAccount();
    }


    void EH_btn_cloud_save_ok()
    {
        // Closes the confirmation through the base OK handler, then selects the slot and saves
        // with the first argument true.
        EH_btn_popup_set_ok_no_OK();

        CSingleton<CFileControl>.Instance.SetCloudSelectSlot(mSelectCloudSaveLoadSlot);
        CSingleton<CFileControl>.Instance.SaveFile(true);
    }

    void EH_btn_cloud_load_ok()
    {
        // Closes the confirmation, selects the slot and loads with the first argument true.
        EH_btn_popup_set_ok_no_OK();

        CSingleton<CFileControl>.Instance.SetCloudSelectSlot(mSelectCloudSaveLoadSlot);
        CSingleton<CFileControl>.Instance.LoadFile(true);
    }

    public void ShowAttentionPanel()
    {
        // Skipped when bShowAttentionPanel is set, when cul has already been set by the OK button,
        // or before the explain_start tutorial is done.
        if (CSingleton<CGlobalUI>.Instance.bShowAttentionPanel == true)
            return;

        if (CSingleton<CGlobalUI>.Instance.cul == true)
            return;

        // 튜토리얼 후에 표시 기준으로 수정
        CTutorialControl control = (CTutorialControl)
            CSingleton<CClient>.Instance.Control(CControl.EControlID.
                CI_TUTORIAL_CONTROL);

        if (control.CheckDoneTutorial(eTutorialEvent.explain_start) == false)
            return;

        if (GetUI("popup_attention_Panel(Clone)") == null)
        {
            GameObject clonepref = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_attention_Panel"));
            AddDynamicUI(clonepref.transform, "Anchor");
        }

        EditButtonLinkScript("Btt_attention_ok", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_attention_ok", "EH_btn_Attention_OK", UIButtonMessage.Trigger.OnClick);
    }

    private void EH_btn_Attention_OK()
    {
        // Setting cul stops ShowAttentionPanel from opening the panel again. The checkbox state is
        // stored in bShowAttentionPanel and saved before the panel is removed.
        CSingleton<CGlobalUI>.Instance.cul = true;

        CSingleton<CGlobalUI>.Instance.bShowAttentionPanel = GetUICheckbox("attention_Checkbox"); //팝업 다시보기 토글
        CSingleton<CFileControl>.Instance.SaveAccount();
        RemoveDynamicUI("popup_attention_Panel(Clone)");
    }
    // ============= event gold ===============

    // 이벤트 보상에 대한 임시 처리
    public int _EventGold
    {
        // Same offset storage as PostRewardTicket: the value is kept as nStaticValue + value and
        // read back minus nStaticValue.
        get { return _PreEventGold - CDefine.nStaticValue; }
        set { _PreEventGold = CDefine.nStaticValue + value; }
    }
    private int _PreEventGold = CDefine.nStaticValue;
    void EH_btn_ReceiveEventGold()
    {
        // One-time 200000 gold grant, run only while the popup is not open. It shows the amount,
        // hides the button and sets bbn so Start hides it on later visits. It then adds the gold,
        // plays the sound, registers this screen with CGlobalUI and saves.
        if (GetUI("popup_event_gold(Clone)") == null)
        {
            GameObject clonepref = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_event_gold"));
            AddDynamicUI(clonepref.transform, "Anchor");

            EditButtonLinkScript("Btt_popup_event_gold", this, UIButtonMessage.Trigger.OnClick);
            EditButtonLinkFunction("Btt_popup_event_gold", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);

            _EventGold = 200000;

            CLanguageControl lang_control = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
            EditUILabelText("event_Gold_num", InsertComma(_EventGold.ToString()) + " " + lang_control.GetText((int)E_LANG.ID_UITEXT_EH_BTT_SHOW_BUFFLIST_35355));

            AddPopupUI(clonepref.name); // RemovePopupUI 에 필요 ( Back Key 에 의한 팝업 해제를 위함ᅟ ) 

            ActiveUI("Btt_event_gold_set", false, true);
            CSingleton<CClient>.Instance.eUser.eUserInfo.bbn = true;

            CSingleton<CClient>.Instance.eUser.eUserInfo.nGold += _EventGold;

            CSoundControl sound_cntl = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
            sound_cntl.Play("fx_Get_item");

            CSingleton<CGlobalUI>.Instance.SetMainUI(this);
            CSingleton<CFileControl>.Instance.SaveFile(false, false);
        }
    }
}
