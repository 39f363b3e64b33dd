/*
 * Runs the in-game play screen. Awake sets the play state, starts the client and adds a loading
 * panel already filled to 100%, and Start builds the base HUD and a joystick layout for the
 * current joypad type. Each frame, Update ticks the client, refreshes the UI, counts down the
 * continue popup, handles Escape and polls the held attack and skill buttons. Buttons are bound to
 * handlers by method name through EditButtonLinkScript and EditButtonLinkFunction, so each string
 * must match a method of this class. The give-up and stop popups freeze play with Time.timeScale 0
 * until a close path sets it back to 1, and the continue popup runs a named coroutine that gives
 * up when its time runs out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Widgets are found by name through CUI helpers. Prefab instances carry Unity's "(Clone)" suffix,
/// and popups are also addressed with the popup name given to AddDynamicUI appended, as
/// OpenGiveUp's existence check shows.
/// </summary>
public class CGamePlayUI : CUI
{
	///////////////////////////////////////////////////////
	// constructor/destructor/init(start)/update
	///////////////////////////////////////////////////////

	private int _nFireID = 0;
	/// <summary>
	/// Latch for the deerHunter_Press joypad. It is set when a press is acted on and cleared on
	/// release, so a held button attacks or readies only once per press, even though
	/// UpdateAttackButton re-sends the press every frame.
	/// </summary>
	private bool _bPressedAttackButton = false;

    /// <summary>
    /// Backing field for bIsPause. Only the level-up check in this class writes it, clearing it to
    /// false.
    /// </summary>
    private bool _bIsPause;

    /// <summary>
    /// Comment shown by UpdateComment. Start sets it to the in-game comment, and a fired skill with
    /// a comment code replaces it.
    /// </summary>
    private int _nCommentIndex;
    /// <summary>
    /// Time.time at which the continue countdown ends. A value of 0 means there is no countdown,
    /// and UpdateContinueTimeUI returns at once when it sees 0.
    /// </summary>
    private float _fContinueTime;
    /// <summary>
    /// Earliest Time.time at which the pending comment may show. Start sets it 3.8 seconds ahead.
    /// </summary>
    private float _fCommentTime;
    /// <summary>
    /// True once the pending comment has been shown. A skill comment sets it back to false so the
    /// new comment shows too.
    /// </summary>
    private bool _bCommentShown;
    /// <summary>
    /// World position of the auto-fire target. It stays Vector3.zero while there is no target and
    /// is read through GetAutoTarget.
    /// </summary>
    private Vector3 vecAutoTarget = Vector3.zero;

    /// <summary>
    /// Plain wrapper over _bIsPause. Setting it changes neither Time.timeScale nor any popup.
    /// </summary>
    public bool bIsPause
    {
        get { return _bIsPause; }
        set { _bIsPause = value; }
    }

    /// <summary>
    /// Hides any banner left up by a popup, then runs CUI's own teardown through baseOnDestroy.
    /// </summary>
    void OnDestroy()
    {
        // The ad singleton may no longer exist while the scene unloads, so it is checked before
        // use.
        if (CSingletonMono<AdMobManager>.Instance != null)
        {
            CSingletonMono<AdMobManager>.Instance.HideBanner1();
        }

        baseOnDestroy();
    }

    /// <summary>
    /// Unity runs Awake before Start, so the state and the client are set up here before Start asks
    /// the client for its notice and event controls.
    /// </summary>
    void Awake()
    {
        uiName = CDefine.SCENENAME_GAMEPLAY;
        CSingleton<CState>.Instance.GameState = CState.GAME_STATE.GAME_STATE_PLAY;
        CSingleton<CClient>.Instance.Init();

        // InitUI and Init3DUI run before any dynamic UI is added, because the loading panel below
        // is attached to an "Anchor" that these calls are expected to prepare.
        InitUI();
        Init3DUI();

        // The loading panel is added already complete, with its bar at 1 and its label at 100. Its
        // background and tip come from CGlobalUI's loading texture path and text.
        GameObject loadingObj = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/Loading_Panel"));
        AddDynamicUI(loadingObj.transform, "Anchor", string.Empty);
        ((UISlider)GetUI("Loading_set_Progress_Bar")).sliderValue = 1f;
        EditUILabelText("Loading_set_txt_loading", "Loading...100");

        Texture2D loadingTexture = ResourceSwitcher.Load(CSingleton<CGlobalUI>.Instance.m_szLoadingBG, typeof(Texture2D)) as Texture2D;
        EditUITexture("Loading_set_bg", loadingTexture);
        EditUILabelText("Loading_set_txt_hint", "[Tip] " + CSingleton<CGlobalUI>.Instance.m_szLoadingText);

        // Assigning with "=" replaces any earlier delegate, so only this screen hears telephone
        // state changes from then on.
        AndroidManager.Instance.onTelephoneStateChanged = new System.Action<string>(onTelephoneState);
    }

    /// <summary>
    /// Opens the stop popup when the reported state contains "ring". Any other state is ignored,
    /// and EH_btn_Stop's own state and boss checks still decide whether the popup opens.
    /// </summary>
    public void onTelephoneState(string szState)
    {
        if (szState.Contains("ring"))
        {
            EH_btn_Stop();
        }
    }

    /// <summary>
    /// After CUI's handler, this tries to open the stop popup on both pause and resume. OpenStop
    /// returns early while a give-up or stop popup exists, so the second call adds no second popup.
    /// </summary>
    void OnApplicationPause(bool bPause)
    {
        base.OnApplicationPause(bPause);

        if (bPause)
        {
            EH_btn_Stop();
        }
        else
        {
            EH_btn_Stop();
        }
    }

    /// <summary>
    /// Builds the HUD in a fixed order: base set, then the joystick set for the joypad type, then
    /// stage-based hiding. The base and stick sets, the aim widget and the search button are then
    /// deactivated, so they stay hidden until something activates them again.
    /// </summary>
    void Start()
    {
        var noticeControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_NOTICE_CONTROL) as CNoticeControl;
        // The notice control is fetched and cast without a null check, so the client must already
        // provide it when this runs.
        noticeControl.init();

        SetUIBaseSet();
        SetJoystick();
        // SetJoystick also ends by calling this, so the stage-based hiding is applied a second
        // time here.
        SetJoystickAtStage();

        ActiveUI("play_base_set(Clone)", false, false);
        ActiveUI("aim_set", false, true);
        ActiveUI("Btt_search", false, true);
        ActiveUI("play_stick_set(Clone)", false, false);

        var eventControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_EVENT_CONTROL) as CEventControl;
        // Queues the in-game comment. If the scene starts at Time.time 10, UpdateComment shows it
        // on the first frame after 13.8, unless a boss appearance is in progress.
        _nCommentIndex = eventControl.CommentTypeToIndex(stCommentInfo.e_Type.ingame);
        _fCommentTime = Time.time + 3.8f;
    }

    void Update()
    {
        // The client updates first so that the UI refresh and button polling below see this
        // frame's game state.
        CSingleton<CClient>.Instance.Update();
        UpdateUI();
        UpdateContinueTimeUI();

        // Escape is only handled once CGamePlay reports that it is initialised.
        if (CSingletonMono<CGamePlay>.Instance.IsInit())
        {
            GamePlayEscProcess();
        }

        // Button polling and the comment check run on every frame, including frames where Escape
        // was skipped.
        UpdateAttackButton();
        UpdateComment();
    }

    //////////////////////////////////////////////////
    // 적의 자동 조준 정보를 리턴한다.
    //////////////////////////////////////////////////
    public Vector3 GetAutoTarget()
    {
        // Returns Vector3.zero both before any target is found and after ResetAutoFire.
        return vecAutoTarget;
    }

    //////////////////////////////////////////////////
    // 오토 파이어 (AutoBattle인 경우)을 갱신한다.
    //////////////////////////////////////////////////
    public void UpdateAutoFire()
    {
        // Keeps the auto-fire target current. It does nothing when auto-fire is off, outside the
        // playing state, without a hero, or for a hero that is neither a shooter nor a mage.
        if(CSingleton<CInput>.Instance.AutoFire == CInput.e_AutoFire.none)
        {
            return;
        }
        if(CSingleton<CState>.Instance.debug_current_state != CState.E_EVENT_STATES.ESTATE_PLAYING)
        {
            return;
        }
        if(CSingleton<CState>.Instance.debug_current_state == CState.E_EVENT_STATES.ESTATE_BOSS_APPEAR)
        {
            return;
        }

        // The unit manager is cast and used without a null check, so this assumes CGamePlay and
        // its managers exist.
        var unitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        var unitUser = unitManager.GetUserUnit() as CUnit;
        if(unitUser == null)
        {
            return;
        }

        // Only SHOOT and mage heroes get a tracked target; HIT heroes return here with the
        // previous target left in place.
        if(unitUser.characterInfo.AttackType != stCardInfo.e_AttackType.SHOOT &&
            unitUser.characterInfo.AttackType != stCardInfo.e_AttackType.mage)
        {
            return;
        }


        // First tries the previously stored index. After a reset that index is 0, and the
        // AttackAble result then decides whether a fresh search runs.
        var unit = unitManager.GetUnit(_nFireID) as CUnit;
        if(!unitManager.AttackAble(unitUser, unit, true, true))
        {
            // The nearest-enemy search runs only when the old target no longer passes AttackAble.
            // A null result, a unit without UnitInfo, or a dead unit each clear the target and
            // stop.
            unit = unitManager.AutoFireSearchToNearestEnemy(unitUser, false, true, null);
            if(unit == null)
            {
                ResetAutoFire();
                return;
            }

            if(unit.UnitInfo == null)
            {
                ResetAutoFire();
                return;
            }

            if(unit.die)
            {
                ResetAutoFire();
                return;
            }
        }

        // Stores both the position and the index, so the next call can re-validate this same unit
        // before it searches again.
        vecAutoTarget = unit.move.curPos;
        _nFireID = unit.UnitIndex;
    }

    //////////////////////////////////////////////////
    // 오토 파이어 으로 할당된 정보를 초기화한다.
    //////////////////////////////////////////////////
    public void ResetAutoFire()
    {
        // Zero in both fields means no target; UpdateAutoFire and GetAutoTarget treat it that way.
        vecAutoTarget = Vector3.zero;
        _nFireID = 0;
    }

    //////////////////////////////////////////////////
    // 레벨 업 체크 (레벨업시)
    //////////////////////////////////////////////////
    private void UpdateCheckLevelUp()
    {
        // Acts only when CheckLevelUp reports a level up. It unpauses, saves the current HP, plays
        // the resurrection effect on the hero, refreshes the HP label and adds the looping
        // level-up UI.
        if(CSingleton<CClient>.Instance.eUser.eUserInfo.CheckLevelUp())
        {
            bIsPause = false;
            CPlayerInfo player = CSingleton<CClient>.Instance.eUser.eUserInfo.GetMainPlayer();
            // The hero's current HP becomes the last saved HP at the moment of level up.
            player.nLastSaveHp = player.fHp;
            // The checker is only pushed forward once it has passed. At Time.time 50 with a
            // checker of 49 it becomes 52, but a checker of 51 is left alone, so a second level up
            // inside the window does not extend it.
            if(player.nLevelUpChecker < Time.time)
            {
                player.nLevelUpChecker = Time.time + 2f;
            }

            CUnitManager unitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
            CUnit unitUser = unitManager.GetUserUnit();

            GameObject effectMage = Instantiate(ResourceSwitcher.Load("Prefabs/FX/Resurrection")) as GameObject;
            // Parented to the hero's fx transform at local zero, so the effect follows the hero.
            effectMage.transform.parent = unitUser.Visual.m_fxTransform;
            effectMage.transform.localPosition = Vector3.zero;
            // The effect is handed to DelayRemoveEffect with a 2 second delay.
            StartCoroutine(DelayRemoveEffect(2f, effectMage));

            CUIManager uiManager = Manager(CManager.EManagerID.MI_UI_MANAGER) as CUIManager;
            uiManager.UpdateHPBarLabel(unitUser, 0f);
            // Adds the level-up UI through the UI manager with a looping tween and no delay.
            uiManager.Add2DInGameUI("Prefabs/UI/play_levelup",
                UITweener.Style.Loop, 0.0f, false);
        }
    }

    //////////////////////////////////////////////////
    // Esc 버튼 입력시 처리
    //////////////////////////////////////////////////
    private void GamePlayEscProcess()
    {
        // Escape is acted on only in the playing state. It closes the first open popup in the
        // order notice, give-up, stop; with none of these open, ExistProcessEscape is consulted.
        if(CSingleton<CState>.Instance.debug_current_state != CState.E_EVENT_STATES.ESTATE_PLAYING)
        {
            return;
        }

        if(CSingleton<CState>.Instance.debug_current_state == CState.E_EVENT_STATES.ESTATE_RESULT)
        {
            return;
        }

        // Esc 버튼을 입력했다면...
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // The notice popup is checked first, so it closes before a give-up or stop popup under
            // it.
            if(IsExistPopUIName("popup_notice(Clone)"))
            {
                EH_btn_Notice_close();
            }
            else if (IsExistPopUIName("popup_giveup_Panel(Clone)"))
            {
                EH_btn_Close_GiveUpPanel();
            }
            else if (IsExistPopUIName("popup_stop_Panel(Clone)"))
            {
                EH_btn_Close_StopPanel();
            } 
            else if(!ExistProcessEscape())
            {
            }
        }
    }

    //////////////////////////////////////////////////
    // 옵션 창 닫기 처리
    //////////////////////////////////////////////////
    void EH_btn_Close_GiveUpPanel()
    {
        // Reverses OpenGiveUp: time runs again, the popup is removed and the banner is hidden. It
        // is reached from the cancel button and from Escape.
        Time.timeScale = 1f;
        RemovePopupUI("popup_giveup_Panel");

        if (CSingletonMono<AdMobManager>.Instance != null)
        {
            CSingletonMono<AdMobManager>.Instance.HideBanner1();
        }
	}

    //////////////////////////////////////////////////
    // 포즈 버튼 처리
    //////////////////////////////////////////////////
    void EH_btn_Pause()
    {
        // Status Check
        if (CSingleton<CState>.Instance.debug_current_state != CState.E_EVENT_STATES.ESTATE_PLAYING)
        {
            return;
        }

        if (CSingleton<CState>.Instance.debug_current_state == CState.E_EVENT_STATES.ESTATE_RESULT)
        {
            return;
        }

        // Bound to Btt_option. It opens the give-up popup only while playing, and never during a
        // world boss or a boss battle, so those fights cannot be interrupted from this button.
        if (CSingleton<CClient>.Instance.m_Game.bGameWorldBoss == false &&
            CSingleton<CClient>.Instance.m_Game.bIsBossBattle == false)
        {
            OpenGiveUp();
        }
    }    

    /// <summary>
    /// Refuses while either the give-up or the stop popup exists, so at most one of the two is open
    /// at a time. The lookups use the clone name with the popup name appended, exactly as the
    /// AddDynamicUI and AddPopupUI calls below produce them.
    /// </summary>
    void OpenGiveUp()
    {
        if (GetUI("popup_giveup_Panel(Clone)OpenGiveUp") != null || GetUI("popup_stop_Panel(Clone)stop") != null)
        {
            return;
        }

        GameObject popup = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_giveup_Panel"));
        // The popup's buttons are addressed by their own name plus this popup name, so
        // "Btt_giveup_ok" + "OpenGiveUp" is the OK button of this instance.
        string popupName = "OpenGiveUp";
        AddDynamicUI(popup.transform, "Anchor", popupName);
        AddPopupUI("popup_giveup_Panel(Clone)" + popupName, CChildUI.EChildID.none);

        // OK Button
        EditButtonLinkScript("Btt_giveup_ok" + popupName, this, UIButtonMessage.Trigger.OnClick);
        // The handler is bound by its method name, so renaming EH_btn_GiveUp_OK means changing
        // this string too.
        EditButtonLinkFunction("Btt_giveup_ok" + popupName, "EH_btn_GiveUp_OK", UIButtonMessage.Trigger.OnClick);

        // Cancel Button
        EditButtonLinkScript("Btt_giveup_cancel" + popupName, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_giveup_cancel" + popupName, "EH_btn_Close_GiveUpPanel", UIButtonMessage.Trigger.OnClick);

        // The banner shows only while the player's bFlagAdmob is false.
        if (!CSingleton<CClient>.Instance.eUser.eUserInfo.bFlagAdmob)
        {
            CSingletonMono<AdMobManager>.Instance.ShowBanner1();
        }

        // Freezes gameplay while the popup is open. The cancel path and EH_btn_GiveUp_OK both set
        // the time scale back to 1.
        Time.timeScale = 0f;
    }

    /// <summary>
    /// Confirms giving up: experience is reset, and the time scale is restored before leaving,
    /// because Time.timeScale is global and would otherwise carry the freeze into the next scene.
    /// </summary>
    void EH_btn_GiveUp_OK()
    {
        CSingleton<CClient>.Instance.eUser.eUserInfo.ResetExperience();
        Time.timeScale = 1f;
        EH_btn_GoMain();
    }

    //////////////////////////////////////////////////
    // 채팅 버튼 처리 (Stop으로 이름 바뀜)
    //////////////////////////////////////////////////
    void EH_btn_Stop()
    {
        // Same guards as EH_btn_Pause, but this opens the stop popup. It is reached from Btt_chat,
        // from an incoming call and from app pause or resume.
        if (CSingleton<CState>.Instance.debug_current_state != CState.E_EVENT_STATES.ESTATE_PLAYING)
        {
            return;
        }

        if (CSingleton<CState>.Instance.debug_current_state == CState.E_EVENT_STATES.ESTATE_RESULT)
        {
            return;
        }

        if (CSingleton<CClient>.Instance.m_Game.bGameWorldBoss == false &&
            CSingleton<CClient>.Instance.m_Game.bIsBossBattle == false)
        {
            OpenStop();
        }
    }

    /// <summary>
    /// Mirrors OpenGiveUp with the popup name "stop": OK and close both close the panel, the
    /// community button calls EH_btn_Notice_Open, and time stays frozen until
    /// EH_btn_Close_StopPanel runs.
    /// </summary>
    void OpenStop()
    {
        if (GetUI("popup_giveup_Panel(Clone)OpenGiveUp") != null || GetUI("popup_stop_Panel(Clone)stop") != null)
        {
            return;
        }

        GameObject popup = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_stop_Panel"));
        string popupName = "stop";
        AddDynamicUI(popup.transform, "Anchor", popupName);
        AddPopupUI("popup_stop_Panel(Clone)" + popupName, CChildUI.EChildID.none);

        // OK Button
        EditButtonLinkScript("Btt_stop_ok" + popupName, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_stop_ok" + popupName, "EH_btn_Close_StopPanel", UIButtonMessage.Trigger.OnClick);

        // Close Button
        EditButtonLinkScript("Btt_stop_close" + popupName, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_stop_close" + popupName, "EH_btn_Close_StopPanel", UIButtonMessage.Trigger.OnClick);

        // Community Button
        EditButtonLinkScript("Btt_stop_Community" + popupName, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_stop_Community" + popupName, "EH_btn_Notice_Open", UIButtonMessage.Trigger.OnClick);

        if (!CSingleton<CClient>.Instance.eUser.eUserInfo.bFlagAdmob)
        {
            CSingletonMono<AdMobManager>.Instance.ShowBanner1();
        }

        Time.timeScale = 0f;
    }

    /// <summary>
    /// Single closing path for the stop popup, used by its OK and close buttons and by Escape. It
    /// restores the time scale and hides the banner.
    /// </summary>
    void EH_btn_Close_StopPanel()
    {
        Time.timeScale = 1f;
        RemovePopupUI("popup_stop_Panel");

        if (CSingletonMono<AdMobManager>.Instance != null)
        {
            CSingletonMono<AdMobManager>.Instance.HideBanner1();
        }
    }

    //////////////////////////////////////////////////
    // 공격 버튼 눌림 상태 처리
    //////////////////////////////////////////////////
    void UpdateAttackButton()
    {
        // Polled every frame. It needs both the unit manager and the hero, and polls nothing while
        // either is missing.
        var unitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        if(unitManager == null)
        {
            return;
        }
        if(unitManager.GetUserUnit() == null)
        {
            return;
        }

        // 공격 버튼을 안 누른 경우 (attack0 이벤트 발생 중지)...
        if(!GetUIButtonPressed("Joystick_attack0") &&
            CSingleton<CInput>.Instance.AutoFire != CInput.e_AutoFire.autoFire)
        {
            // With the attack button up and full auto-fire off, the hero's combo flags are
            // cleared, which ends any running combo.
            unitManager.GetUserUnit().PlayerUnit.attack_2 = false;
            unitManager.GetUserUnit().PlayerUnit.attack_3 = false;
            unitManager.GetUserUnit().PlayerUnit.attack_4 = false;
            unitManager.GetUserUnit().PlayerUnit.attack5 = false;
        }

        // Shoot Weapon
        if (unitManager.GetUserUnit().characterInfo.AttackType == stCardInfo.e_AttackType.SHOOT)
        {
            // Shooters and mages call AttackShoot or AttackMagic every frame; those methods decide
            // whether a shot actually fires.
            unitManager.GetUserUnit().AttackShoot();
        }
        else if (unitManager.GetUserUnit().characterInfo.AttackType == stCardInfo.e_AttackType.mage)
        {
            unitManager.GetUserUnit().AttackMagic();
        }

        // 각 조이패드타입별 AttackButton의 처리
        if(GetUIButtonPressed("Joystick_attack0"))
        {
            // A held attack button re-sends the press every frame, so the press handler must
            // tolerate repeats. Under deerHunter_Press, _bPressedAttackButton limits it to one
            // action per press.
            EH_btn_OnPress_Attack0();
        }

        // For these five joypad types, held skill buttons re-send their press every frame. Passing
        // null makes OnPressSkill colour the gauge cyan rather than red.
        if(CSingleton<CInput>.Instance.JoypadType == CInput.e_JoypadType.deerHunter ||
            CSingleton<CInput>.Instance.JoypadType == CInput.e_JoypadType.deerHunter_Press ||
            CSingleton<CInput>.Instance.JoypadType == CInput.e_JoypadType.movingShot ||
            CSingleton<CInput>.Instance.JoypadType == CInput.e_JoypadType.warmingUp ||
            CSingleton<CInput>.Instance.JoypadType == CInput.e_JoypadType.normal)
        {
            if(GetUIButtonPressed("btt_skill_set0"))
            {
                EH_btn_OnPressSkill0(null);
            }
            if(GetUIButtonPressed("btt_skill_set1"))
            {
                EH_btn_OnPressSkill1(null);
            }
            if(GetUIButtonPressed("btt_skill_set2"))
            {
                EH_btn_OnPressSkill2(null);
            }
        }

        // Normal joypad only. A HIT hero keeps calling Attack while any combo flag is set, and
        // other heroes re-enter AttackReady while attack_2 is set.
        if(CSingleton<CInput>.Instance.JoypadType == CInput.e_JoypadType.normal &&
            unitManager.GetUserUnit() != null)
        {
            if(unitManager.GetUserUnit().characterInfo.AttackType == stCardInfo.e_AttackType.HIT)
            {
                if(unitManager.GetUserUnit().PlayerUnit.attack_2 ||
                    unitManager.GetUserUnit().PlayerUnit.attack_3 ||
                    unitManager.GetUserUnit().PlayerUnit.attack_4 ||
                    unitManager.GetUserUnit().PlayerUnit.attack5)
                {
                    unitManager.GetUserUnit().Attack();
                }
            }
            else if(unitManager.GetUserUnit().PlayerUnit.attack_2)
            {
                unitManager.GetUserUnit().AttackReady(false);
            }    
        }
    }

    //////////////////////////////////////////////////
    // ui 기본 세팅
    //////////////////////////////////////////////////
    void SetUIBaseSet()
    {
        // Adds the base HUD and binds its three buttons: chat opens the stop popup, option goes
        // through EH_btn_Pause to the give-up popup, and search calls EH_btn_Search.
        GameObject uiObj = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/play_base_set"));
        uiObj.SetActive(true);
        AddDynamicUI(uiObj.transform, "Anchor", string.Empty);

        EditButtonLinkScript("Btt_chat", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_chat", "EH_btn_Stop", UIButtonMessage.Trigger.OnClick);
        
        EditButtonLinkScript("Btt_option", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_option", "EH_btn_Pause", UIButtonMessage.Trigger.OnClick);

        EditButtonLinkScript("Btt_search", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_search", "EH_btn_Search", UIButtonMessage.Trigger.OnClick);
    }

    //////////////////////////////////////////////////
    // ui 조이스틱 세팅
    //////////////////////////////////////////////////
    void SetJoystick()
    {
        //---------------
        // Switch Character Joypad Animation
        //---------------
        var unitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        // Rebuilds the control layout for the current joypad type, then sets up auto-fire, skill
        // buttons, potion and aim bar from the hero's character data. The animator is told the
        // joypad type only when a hero exists.
        if (unitManager.GetUserUnit() != null)
        {
            unitManager.GetUserUnit().GetAnimatorUser().SetJoypadType(CSingleton<CInput>.Instance.JoypadType);
        }

        //---------------
        // HP/MP Set HUD
        //---------------
        ActiveUI("hp_bar", true, true);
        // The aim and hit widgets are put back at their original positions before the stick set is
        // chosen.
        RevertOriginalPosition("aim_set", true);
        RevertOriginalPosition("Hit_wind_001_set", true);

        // deerHunter and deerHunter_Press use play_stick_set2, with left and right move buttons
        // and skill-release bindings. Every other type uses play_stick_set, with a roll button and
        // a configurable joystick.
        switch(CSingleton<CInput>.Instance.JoypadType)
        {
            case CInput.e_JoypadType.deerHunter:
            case CInput.e_JoypadType.deerHunter_Press:
                {
                    // Both stick prefabs are removed first, so calling SetJoystick again swaps
                    // layouts without leaving duplicates.
                    RemoveDynamicUI("play_stick_set(Clone)");
                    RemoveDynamicUI("play_stick_set2(Clone)");

                    GameObject joypadObj = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/play_stick_set2"));
                    joypadObj.SetActive(true);
                    AddDynamicUI(joypadObj.transform, "Anchor", string.Empty);

                    EditButtonLinkScript("Joystick_attack0", this, UIButtonMessage.Trigger.OnPress);
                    EditButtonLinkFunction("Joystick_attack0", "EH_btn_OnPress_Attack0", UIButtonMessage.Trigger.OnPress);

                    EditButtonLinkScript("Joystick_attack0", this, UIButtonMessage.Trigger.OnRelease);
                    EditButtonLinkFunction("Joystick_attack0", "EH_btn_OnRelease_Attack0", UIButtonMessage.Trigger.OnRelease);

                    EditButtonLinkScript("btt_skill_set0", this, UIButtonMessage.Trigger.OnPress);
                    EditButtonLinkFunction("btt_skill_set0", "EH_btn_OnPressSkill0", UIButtonMessage.Trigger.OnPress);
                    EditButtonLinkScript("btt_skill_set1", this, UIButtonMessage.Trigger.OnPress);
                    EditButtonLinkFunction("btt_skill_set1", "EH_btn_OnPressSkill1", UIButtonMessage.Trigger.OnPress);
                    EditButtonLinkScript("btt_skill_set2", this, UIButtonMessage.Trigger.OnPress);
                    EditButtonLinkFunction("btt_skill_set2", "EH_btn_OnPressSkill2", UIButtonMessage.Trigger.OnPress);

                    // In this layout, releasing a skill button runs the attack release handler, so
                    // the readied shot fires on release.
                    EditButtonLinkScript("btt_skill_set0", this, UIButtonMessage.Trigger.OnRelease);
                    EditButtonLinkFunction("btt_skill_set0", "EH_btn_OnRelease_Attack0", UIButtonMessage.Trigger.OnRelease);
                    EditButtonLinkScript("btt_skill_set1", this, UIButtonMessage.Trigger.OnRelease);
                    EditButtonLinkFunction("btt_skill_set1", "EH_btn_OnRelease_Attack0", UIButtonMessage.Trigger.OnRelease);
                    EditButtonLinkScript("btt_skill_set2", this, UIButtonMessage.Trigger.OnRelease);
                    EditButtonLinkFunction("btt_skill_set2", "EH_btn_OnRelease_Attack0", UIButtonMessage.Trigger.OnRelease);

                    // Pressing either move button rolls the hero to that side.
                    EditButtonLinkScript("Joystick_move", this, UIButtonMessage.Trigger.OnPress);
                    EditButtonLinkFunction("Joystick_move", "EH_btn_OnPressMoveLeft", UIButtonMessage.Trigger.OnPress);
                    EditButtonLinkScript("Joystick_move2", this, UIButtonMessage.Trigger.OnPress);
                    EditButtonLinkFunction("Joystick_move2", "EH_btn_OnPressMoveRight", UIButtonMessage.Trigger.OnPress);

                    // Both auto-fire toggles are bound in each layout; which of them stays visible
                    // is decided after the switch.
                    EditButtonLinkScript("btt_auto_fire0_set", this, UIButtonMessage.Trigger.OnClick);
                    EditButtonLinkFunction("btt_auto_fire0_set", "EH_btn_ClickAutoFire0", UIButtonMessage.Trigger.OnClick);
                    EditButtonLinkScript("btt_auto_fire1_set", this, UIButtonMessage.Trigger.OnClick);
                    EditButtonLinkFunction("btt_auto_fire1_set", "EH_btn_ClickAutoFire1", UIButtonMessage.Trigger.OnClick);

                    EditButtonLinkScript("btt_potion", this, UIButtonMessage.Trigger.OnPress);
                    EditButtonLinkFunction("btt_potion", "EH_btn_OnPressPotion", UIButtonMessage.Trigger.OnPress);
                }
                break;
            default:
                {
                    RemoveDynamicUI("play_stick_set(Clone)");
                    RemoveDynamicUI("play_stick_set2(Clone)");

                    GameObject joypadObj = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/play_stick_set"));
                    joypadObj.SetActive(true);
                    AddDynamicUI(joypadObj.transform, "Anchor", string.Empty);

                    EditButtonLinkScript("Joystick_attack0", this, UIButtonMessage.Trigger.OnPress);
                    EditButtonLinkFunction("Joystick_attack0", "EH_btn_OnPress_Attack0", UIButtonMessage.Trigger.OnPress);

                    EditButtonLinkScript("Joystick_attack0", this, UIButtonMessage.Trigger.OnRelease);
                    EditButtonLinkFunction("Joystick_attack0", "EH_btn_OnRelease_Attack0", UIButtonMessage.Trigger.OnRelease);

                    // btt_attack1_set calls EH_btn_OnPressAttack1, which rolls the hero.
                    EditButtonLinkScript("btt_attack1_set", this, UIButtonMessage.Trigger.OnPress);
                    EditButtonLinkFunction("btt_attack1_set", "EH_btn_OnPressAttack1", UIButtonMessage.Trigger.OnPress);

                    EditButtonLinkScript("btt_skill_set0", this, UIButtonMessage.Trigger.OnPress);
                    EditButtonLinkFunction("btt_skill_set0", "EH_btn_OnPressSkill0", UIButtonMessage.Trigger.OnPress);
                    EditButtonLinkScript("btt_skill_set1", this, UIButtonMessage.Trigger.OnPress);
                    EditButtonLinkFunction("btt_skill_set1", "EH_btn_OnPressSkill1", UIButtonMessage.Trigger.OnPress);
                    EditButtonLinkScript("btt_skill_set2", this, UIButtonMessage.Trigger.OnPress);
                    EditButtonLinkFunction("btt_skill_set2", "EH_btn_OnPressSkill2", UIButtonMessage.Trigger.OnPress);

                    EditButtonLinkScript("btt_auto_fire0_set", this, UIButtonMessage.Trigger.OnClick);
                    EditButtonLinkFunction("btt_auto_fire0_set", "EH_btn_ClickAutoFire0", UIButtonMessage.Trigger.OnClick);
                    EditButtonLinkScript("btt_auto_fire1_set", this, UIButtonMessage.Trigger.OnClick);
                    EditButtonLinkFunction("btt_auto_fire1_set", "EH_btn_ClickAutoFire1", UIButtonMessage.Trigger.OnClick);

                    EditButtonLinkScript("btt_potion", this, UIButtonMessage.Trigger.OnPress);
                    EditButtonLinkFunction("btt_potion", "EH_btn_OnPressPotion", UIButtonMessage.Trigger.OnPress);

                    UIJoystick joypad = GetUIJoystick("Joystick_move") as UIJoystick;
                    if(joypad != null)
                    {
                        // The free control option makes the joystick hide when unused. The fixed
                        // option keeps it visible, dims its ring to 0.2 alpha and sets its fade
                        // and timeout values.
                        var optionControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL) as COptionControl;

                        // Change Static Joystick/Floating Joystick
                        joypad.AutoHide = (optionControl.Control == COptionControl.E_CONTROL.CONTROL_FREE);

                        if(optionControl.Control == COptionControl.E_CONTROL.CONTROL_FIX)
                        {
                            SetAlpha("joystickRing", 0.2f, false);
                            joypad.fFadeOutTime = 0.2f;
                            joypad.fhTimeOut = 1f;
                        }
                        else
                        {
                            joypad.fhTimeOut = 0f;
                        }
                    }
                }
                break;
        }

        CUIManager uiManager = Manager(CManager.EManagerID.MI_UI_MANAGER) as CUIManager;
        uiManager.UpdateComboUI(true);

        // Hides the controls the current stage does not allow, after the layout above has been
        // built.
        SetJoystickAtStage();

        // All skill buttons start hidden; the loop below shows only those whose skill has a
        // non-zero index.
        ActiveUI("btt_skill_set0", false, true);
        ActiveUI("btt_skill_set1", false, true);
        ActiveUI("btt_skill_set2", false, true);

        //---------------
        // Auto Fire
        //---------------
        CSingleton<CClient>.Instance.m_Game.bIsAutoFire = false;
        // Auto-fire becomes available when this map's clear record is at or past B in the
        // e_MapResult order, or when the main player has bAuto or bAutoPair, which also switch
        // input to full auto-fire.
        var mapControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT) as CMapControl;

        if (mapControl.MapClearInfo.ContainsKey(CSingleton<CClient>.Instance.m_Game.NowMapCode) == true)
        {
            CUserInfo.e_MapResult mapResult = mapControl.MapClearInfo[CSingleton<CClient>.Instance.m_Game.NowMapCode].result;
            if (mapResult >= CUserInfo.e_MapResult.B)
            {
                CSingleton<CClient>.Instance.m_Game.bIsAutoFire = true;
            }
        }

        if (CSingleton<CClient>.Instance.eUser.eUserInfo.GetMainPlayer().bAuto == true ||
            CSingleton<CClient>.Instance.eUser.eUserInfo.GetMainPlayer().bAutoPair == true)
        {
            CSingleton<CClient>.Instance.m_Game.bIsAutoFire = true;
            CSingleton<CInput>.Instance.AutoFire = CInput.e_AutoFire.autoFire;
        }

        // Without auto-fire available, button 0 is hidden at this point.
        if (CSingleton<CClient>.Instance.m_Game.bIsAutoFire == false)
        {
            ActiveUI("btt_auto_fire0_set", false, true);
        }

        // default AutoFire Setting
        if (CSingleton<CClient>.Instance.eUser.eUserInfo.GetMainPlayer().bAuto == false &&
            CSingleton<CClient>.Instance.eUser.eUserInfo.GetMainPlayer().bAutoPair == false)
        {
            // With neither auto flag set, button 1 is shown and the mode defaults to autoTarget.
            ActiveUI("btt_auto_fire1_set", true, true);
            CSingleton<CInput>.Instance.AutoFire = CInput.e_AutoFire.autoTarget;
        }

        // Ver1.1.0 Always On AutoFaraget
        CSingleton<CInput>.Instance.AutoFire = CInput.e_AutoFire.autoTarget;
        // The lines just above override the earlier choices. The mode always ends as autoTarget,
        // button 0 is shown and button 1 hidden, whatever the map result or auto flags were;
        // bIsAutoFire keeps its computed value.
        ActiveUI("btt_auto_fire0_set", true, true);
        ActiveUI("btt_auto_fire1_set", false, true);

        // Auto Fire Color ON 
        SetAutoFireButtonColor();

        //---------------
        // HP Potion
        //---------------
        var skillControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL) as CSkillControl;
        // Skill icons and colour sprites come from the skill_set atlas, which is loaded as a
        // GameObject holding a UIAtlas.
        GameObject uiAtlasObject = (GameObject)ResourceSwitcher.Load("Atlas/skill_set", typeof(GameObject));
        UIAtlas uiAtlas = (UIAtlas)uiAtlasObject.GetComponent(typeof(UIAtlas));

        var optionCharacter = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL) as CCharacterControl;
        stCharacterInfo characterInfo = optionCharacter.GetCharacterInfo(CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo);
        CCharacter optionMageCharacter = CSingleton<CClient>.Instance.eUser.eUserInfo.mainHero;
        // i doubles as the widget suffix. The first active skill drives btt_skill_set0,
        // skill_bar_fill0 and rune_color_01, the second drives the 1 and 02 names, and so on.
        for (byte i = 0; i < characterInfo.SkillActives.Count; ++i)
        {
            stSkillInfo skillInfo = skillControl.GetSkillInfo(characterInfo.SkillActives[i]);
            // A skill index of 0 marks an empty slot, whose button stays hidden.
            if (skillInfo.skill_index != 0)
            {
                byte skillLevel = optionMageCharacter.GetSkillLevel(skillInfo.skill_index);
                ActiveUI("btt_skill_set" + i, true, true);
                ActiveUI("select_toggle_set" + i, false, true);
                EditUISpriteFillAmount("skill_bar_fill" + i, 0.0f);
                EditUISpriteAtlas("ui_btt_skill_icon" + i, uiAtlas);
                // The icon is shown only when the skill has an icon file name.
                ActiveUI("ui_btt_skill_icon" + i, !string.IsNullOrEmpty(skillInfo.strIconFile), false);
                EditUISprite("ui_btt_skill_icon" + i, skillInfo.strIconFile);
                EditUISpriteAtlas("ui_btt_skill_color" + i, uiAtlas);
                EditUISprite("ui_btt_skill_color" + i, "rune_color_0" + (i + 1));

                // A charged skill shows one back pip per charge, up to four, with every point pip
                // hidden: byMaxCharge 2 shows back1 and back2 and hides back3 and back4. A skill
                // without charges hides its whole charge set.
                if (skillInfo.byMaxCharge > 0)
                {
                    for (byte j = 0; j < 4; ++j)
                    {
                        ActiveUI("ui_btt_skill" + i + "_point" + (j + 1), false, true);
                        ActiveUI("ui_btt_skill" + i + "_back" + (j + 1), j < skillInfo.byMaxCharge, true);
                    }
                }
                else
                {
                    ActiveUI("skill_set_charge" + i, false, true);
                }
            }
        }

        // The potion button shows only while the hero has heals left, and it starts disabled.
        if (optionMageCharacter.nHealCount > 0)
        {
            ActiveUI("btt_potion", true, true);
            SetUIButtonEnabled("btt_potion", false, true);
        }
        else
        {
            ActiveUI("btt_potion", false, true);
        }


        //---------------
        // AimBar
        //---------------
        if (characterInfo.nAimBarMaterialID > 0 && characterInfo.fAimTime > 0)
        {
            // The aim bar shows only when the character has both a positive material ID and a
            // positive aim time; its fill starts empty.
            ActiveUI("attack0_bar", true, true);
            ActiveUI("attack0_toggle_set", false, true);
            EditUISpriteFillAmount("attack0_bar_fill", 0.0f);
        }

        // Skill gauges are refreshed only when a hero exists.
        if (unitManager.GetUserUnit() != null)
        {
            uiManager.UpdateSkillGageUI(unitManager.GetUserUnit());
        }

        // The aim bar set is hidden once the setup is done.
        ActiveUI("aim_bar_set", false, true);
    }

    //--------------------------------------------------------------------------
    // 게임 종료 처리
    //--------------------------------------------------------------------------
    public IEnumerator GoResult(float iDelay)
    {
        // WaitForSeconds follows Time.timeScale, so this wait does not finish while the game is
        // frozen at 0. EH_btn_Giveup starts it with a delay of 1.
        yield return new WaitForSeconds(iDelay);
        EH_btn_GoResult();

        var soundControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL) as CSoundControl;
        // The last background music is stopped after the move to the result.
        soundControl.StopLastBGM();
    }

    //--------------------------------------------------------------------------
    // GamePlay에 속하는 매니저 구함
    //--------------------------------------------------------------------------
    public CManager Manager(CManager.EManagerID eID)
    {
        // Returns null when CGamePlay's singleton does not exist. UpdateAttackButton checks for
        // that; most handlers here cast and use the result directly.
        if(CSingletonMono<CGamePlay>.Instance == null)
        {
            return null;
        }

        return CSingletonMono<CGamePlay>.Instance.Manager(eID);
    }

    //////////////////////////////////////////////////
    // 버튼 정의
    //////////////////////////////////////////////////

    // 공격 버튼 처리
    public void EH_btn_OnPress_Attack0()
    {
        // Status Check & EntryPoint Assert
        if(CSingleton<CState>.Instance.debug_current_state != CState.E_EVENT_STATES.ESTATE_PLAYING)
        {
            return;
        }

        if(CSingleton<CState>.Instance.debug_current_state == CState.E_EVENT_STATES.ESTATE_RESULT)
        {
            return;
        }

        // 조이스틱별 분기
        var unitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        // The press action depends on the attack type. HIT heroes attack: under deerHunter_Press
        // once per press, under other joypads only when DashStart returns false. SHOOT heroes
        // enter AttackReady, once per press under deerHunter_Press. Mages always enter
        // AttackReady.
        if (unitManager.GetUserUnit().characterInfo.AttackType == stCardInfo.e_AttackType.HIT)
        {
            if (CSingleton<CInput>.Instance.JoypadType == CInput.e_JoypadType.deerHunter_Press)
            {
                if (_bPressedAttackButton == false)
                {
                    unitManager.GetUserUnit().Attack();
                    _bPressedAttackButton = true;
                }
            } else if(!unitManager.GetUserUnit().DashStart())
            {
                unitManager.GetUserUnit().Attack();
            }   
        }
        else if(unitManager.GetUserUnit().characterInfo.AttackType == stCardInfo.e_AttackType.SHOOT)
        {
            if (CSingleton<CInput>.Instance.JoypadType == CInput.e_JoypadType.deerHunter_Press)
            {
                if (_bPressedAttackButton == false)
                {
                    unitManager.GetUserUnit().AttackReady(false);
                    _bPressedAttackButton = true;
                }
            }
            else
            {
                unitManager.GetUserUnit().AttackReady(false);
            }    
        }
        else if(unitManager.GetUserUnit().characterInfo.AttackType == stCardInfo.e_AttackType.mage)
        {
            unitManager.GetUserUnit().AttackReady(false);
        }
    }

    // 공격 버튼을 뗀 경우 처리
    public void EH_btn_OnRelease_Attack0()
    {
        // Status Check & EntryPoint Assert
        if(CSingleton<CState>.Instance.debug_current_state != CState.E_EVENT_STATES.ESTATE_PLAYING)
        {
            return;
        }

        if(CSingleton<CState>.Instance.debug_current_state == CState.E_EVENT_STATES.ESTATE_RESULT)
        {
            return;
        }


        // Release depends on the joypad. Normal joypads end the combo by clearing the attack
        // flags. Other joypads re-arm the deerHunter_Press latch and fire AttackShoot.
        var unitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        if(CSingleton<CInput>.Instance.JoypadType == CInput.e_JoypadType.normal && unitManager.GetUserUnit() != null)
        {
            unitManager.GetUserUnit().PlayerUnit.attack_2 = false;
            unitManager.GetUserUnit().PlayerUnit.attack_3 = false;
            unitManager.GetUserUnit().PlayerUnit.attack_4 = false;
            unitManager.GetUserUnit().PlayerUnit.attack5 = false;
        }
        else
        {
            if (CSingleton<CInput>.Instance.JoypadType == CInput.e_JoypadType.deerHunter_Press)
            {
                _bPressedAttackButton = false;
            }

            // With the fast joypad, a shooter released before the aim reaches 100% does not fire;
            // the animation is set to state 0 instead.
            if (CSingleton<CInput>.Instance.JoypadType == CInput.e_JoypadType.fast && unitManager.GetUserUnit().characterInfo.AttackType == stCardInfo.e_AttackType.SHOOT &&
                unitManager.GetUserUnit().GetAnimatorUser().GetAimPercent() < 1.0f)
            {
                unitManager.GetUserUnit().GetAnimatorUser().SetAnimState(0, false);
                return;
            }

            unitManager.GetUserUnit().AttackShoot();
        }
    }

    /// <summary>
    /// Calls Roll without SetRollMoveX, unlike the left and right move handlers.
    /// </summary>
    public void EH_btn_OnPressAttack1()
    {
        if (CSingleton<CState>.Instance.debug_current_state != CState.E_EVENT_STATES.ESTATE_PLAYING)
        {
            return;
        }

        if (CSingleton<CState>.Instance.debug_current_state == CState.E_EVENT_STATES.ESTATE_RESULT)
        {
            return;
        }

        var unitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        unitManager.GetUserUnit().Roll();
    }

    /// <summary>
    /// Uses a potion through the item manager and then hides the button, so the potion cannot be
    /// pressed again until something shows the button again.
    /// </summary>
    public void EH_btn_OnPressPotion()
    {
        // Status Check & EntryPoint Assert
        if (CSingleton<CState>.Instance.debug_current_state != CState.E_EVENT_STATES.ESTATE_PLAYING)
        {
            return;
        }

        if (CSingleton<CState>.Instance.debug_current_state == CState.E_EVENT_STATES.ESTATE_RESULT)
        {
            return;
        }

        var itemManager = Manager(CManager.EManagerID.MI_ITEM_MANAGER) as CItemManager;
        itemManager.UsePotion(1);
        ActiveUI("btt_potion", false, true);
    }

    // skill버튼 처리
    public void EH_btn_OnPressSkill0(object obj)
    {
        // These thin wrappers exist so buttons 0 to 2 can be bound by name. obj is null when the
        // call comes from the per-frame poll.
        OnPressSkill(obj, 0);
    }

    public void EH_btn_OnPressSkill1(object obj)
    {
        OnPressSkill(obj, 1);
    }

    public void EH_btn_OnPressSkill2(object obj)
    {
        OnPressSkill(obj, 2);
    }

    /// <summary>
    /// Fires skill nIndex. For the listed joypads the hero must first accept AttackReady with that
    /// skill's state. The AI manager then creates the skill, and on success the skill's comment is
    /// queued and its gauge recoloured.
    /// </summary>
    private void OnPressSkill(object obj, byte nIndex)
    {
        // Status Check
        if (CSingleton<CState>.Instance.debug_current_state != CState.E_EVENT_STATES.ESTATE_PLAYING)
        {
            return;
        }

        if (CSingleton<CState>.Instance.debug_current_state == CState.E_EVENT_STATES.ESTATE_RESULT)
        {
            return;
        }

        var unitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        CUnit user = unitManager.GetUserUnit();
        // result stays true for joypad types outside the list, so those skip the readiness check
        // and go straight to creating the skill.
        bool result = true;
        if (CSingleton<CInput>.Instance.JoypadType == CInput.e_JoypadType.deerHunter ||
            CSingleton<CInput>.Instance.JoypadType == CInput.e_JoypadType.deerHunter_Press ||
            CSingleton<CInput>.Instance.JoypadType == CInput.e_JoypadType.movingShot ||
            CSingleton<CInput>.Instance.JoypadType == CInput.e_JoypadType.warmingUp ||
            CSingleton<CInput>.Instance.JoypadType == CInput.e_JoypadType.normal)
        {
            // Skill1 + nIndex picks the skill's state; nIndex 2 gives Skill1 + 2. This relies on
            // the skill states being consecutive in e_State.
            result = user.AttackReady(true, (CAnimatorController.e_State)((int)CAnimatorController.e_State.Skill1 + nIndex));
        }

        if (result)
        {
            // Shoot / Magic Skill Create
            CAIManager AIManager = Manager(CManager.EManagerID.MI_AI_MANAGER) as CAIManager;
            if (AIManager.CreatePlayerSkill(user, nIndex, false))
            {
                // Guards the SkillActives lookup, so the readiness and comment steps run only for
                // a slot the hero actually has.
                if (nIndex < user.characterInfo.SkillActives.Count)
                {
                    var skillControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL) as CSkillControl;
                    stSkillInfo skillInfo = skillControl.GetSkillInfo(user.characterInfo.SkillActives[nIndex]);

                    // 애니메이션 스킬 처리
                    if (skillInfo.bAnimationSkill == false)
                    {
                        // A skill without its own animation is readied again, now with the flag
                        // false.
                        user.AttackReady(false, (CAnimatorController.e_State)((int)CAnimatorController.e_State.Skill1 + nIndex));
                        // Only a shooter's release shoots (UpdateAttackButton); any other hero shoots the skill at once.
                        if (user.characterInfo.AttackType != stCardInfo.e_AttackType.SHOOT)
                            user.AttackShoot();
                    }

                    // 스킬 코멘트 처리
                    bool bIsPass = false;
                    // A skill whose action time is still positive skips its comment.
                    if (user.PlayerUnit.GetHavePlayerSkill(nIndex) != null)
                    {
                        if (user.PlayerUnit.GetHavePlayerSkill(nIndex).m_fActionTime > 0.0f)
                        {
                            bIsPass = true;
                        }
                    }

                    if (bIsPass == false)
                    {
                        if (skillInfo.n_commentCode > 0)
                        {
                            // Setting _bCommentShown to false lets UpdateComment show this code
                            // once _fCommentTime has passed and no boss is appearing.
                            _nCommentIndex = skillInfo.n_commentCode;
                            _bCommentShown = false;
                        }
                    }                 
                }

                // Red marks a press that passed an object, and cyan marks the null passed by the
                // per-frame poll.
                Color colGageBar = Color.red;
                if (obj == null)
                {
                    colGageBar = Color.cyan;
                }

                SetColor("round_ring" + nIndex + "_0", colGageBar, false);
                SetColor("round_ring" + nIndex + "_1", colGageBar, false);
                SetColor("skill_bar_fill" + nIndex, colGageBar, false);
            }
        }
    }

    // 캐릭터 좌우회전
    public void EH_btn_OnPressMoveLeft()
    {
        // Status Check
        if (CSingleton<CState>.Instance.debug_current_state != CState.E_EVENT_STATES.ESTATE_PLAYING)
        {
            return;
        }

        if (CSingleton<CState>.Instance.debug_current_state == CState.E_EVENT_STATES.ESTATE_RESULT)
        {
            return;
        }

        // SetRollMoveX(-1) is applied only when Roll returns true, so a press that starts no roll
        // changes nothing.
        var unitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        if (unitManager.GetUserUnit().Roll())
        {
            unitManager.GetUserUnit().GetAnimatorUser().SetRollMoveX(-1);
        }
    }

    /// <summary>
    /// Same as the left handler with direction +1.
    /// </summary>
    public void EH_btn_OnPressMoveRight()
    {
        // Status Check
        if (CSingleton<CState>.Instance.debug_current_state != CState.E_EVENT_STATES.ESTATE_PLAYING)
        {
            return;
        }

        if (CSingleton<CState>.Instance.debug_current_state == CState.E_EVENT_STATES.ESTATE_RESULT)
        {
            return;
        }

        var unitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        if (unitManager.GetUserUnit().Roll())
        {
            unitManager.GetUserUnit().GetAnimatorUser().SetRollMoveX(1);
        }
    }

    /// <summary>
    /// Toggles between autoFire and autoTarget: none and autoTarget both go to autoFire, and
    /// autoFire goes back to autoTarget.
    /// </summary>
    public void EH_btn_ClickAutoFire0()
    {
        if (CSingleton<CInput>.Instance.AutoFire != CInput.e_AutoFire.autoFire)
        {
            CSingleton<CInput>.Instance.AutoFire = CInput.e_AutoFire.autoFire;
        }
        else
        {
            CSingleton<CInput>.Instance.AutoFire = CInput.e_AutoFire.autoTarget;
        }

        SetAutoFireButtonColor();
    }

    /// <summary>
    /// Toggles between autoTarget and none: autoFire and none both go to autoTarget, and autoTarget
    /// goes to none.
    /// </summary>
    public void EH_btn_ClickAutoFire1()
    {
        if (CSingleton<CInput>.Instance.AutoFire != CInput.e_AutoFire.autoTarget)
        {
            CSingleton<CInput>.Instance.AutoFire = CInput.e_AutoFire.autoTarget;
        }
        else
        {
            CSingleton<CInput>.Instance.AutoFire = CInput.e_AutoFire.none;
        }

        SetAutoFireButtonColor();
    }

    /// <summary>
    /// Only the none case recolours button 1. autoFire tints button 0 green, or cyan when the
    /// player has bAutoPair, and autoTarget resets button 0 to white.
    /// </summary>
    void SetAutoFireButtonColor()
    {
        switch (CSingleton<CInput>.Instance.AutoFire)
        {
            case CInput.e_AutoFire.none:
                {
                    SetColor("ui_btt_auto_fire_bg0", Color.white, false);
                    SetColor("ui_auto_fire_label0", Color.white, false);
                    ActiveUI("select_toggle_auto_fire0_set", false, true);

                    SetColor("ui_btt_auto_fire_bg1", Color.white, false);
                    SetColor("ui_auto_fire_label1", Color.white, false);
                    ActiveUI("select_toggle_auto_fire1_set", false, true);
                }

                break;

            case CInput.e_AutoFire.autoFire:
                {
                    Color colBack = Color.green;
                    if (CSingleton<CClient>.Instance.eUser.eUserInfo.GetMainPlayer().bAutoPair)
                    {
                        colBack = Color.cyan;
                    }

                    SetColor("ui_btt_auto_fire_bg0", colBack, false);
                    SetColor("ui_auto_fire_label0", colBack, false);
                    ActiveUI("select_toggle_auto_fire0_set", true, true);
                }

                break;

            case CInput.e_AutoFire.autoTarget:
                SetColor("ui_btt_auto_fire_bg0", Color.white, false);
                SetColor("ui_auto_fire_label0", Color.white, false);
                ActiveUI("select_toggle_auto_fire0_set", false, true);
                break;
        }
    }

    /// <summary>
    /// Shows the continue popup with its price and starts an 11 second countdown that gives up when
    /// it expires. It returns while the popup is active, so a second call cannot start a second
    /// countdown.
    /// </summary>
    public void PopupContinue()
    {
        if (GetActiveUI("popup_set_reload(Clone)") == true)
        {
            return;
        }

        GameObject uiObj = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_reload"));
        AddDynamicUI(uiObj.transform, "Anchor", string.Empty);
        EditButtonLinkScript("Btt_popup_set_ok_no_no", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_popup_set_ok_no_no", "EH_btn_Giveup", UIButtonMessage.Trigger.OnClick);
        EditButtonLinkScript("Btt_popup_set_ok_no_ok", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_popup_set_ok_no_ok", "EH_btn_Continue", UIButtonMessage.Trigger.OnClick);

        // The price is shown with thousands commas through InsertComma.
        EditUILabelText("txt_odin_pay_num", InsertComma(CSingleton<CClient>.Instance.eUser.eUserInfo.nContinuePrice.ToString()));

        // Started by name so StopCoroutine("Second_10_Giveup") can stop it. A coroutine started
        // from a string takes a single object argument, which is why the delay arrives boxed.
        StartCoroutine("Second_10_Giveup", 11f);
    }

    /// <summary>
    /// Checks for the reload popup, not the ok popup. EH_btn_Continue removes the reload popup
    /// before calling this, so its check passes.
    /// </summary>
    public void PopupDontContinue()
    {
        if (GetActiveUI("popup_set_reload(Clone)") == true)
        {
            return;
        }

        GameObject uiObj = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_ok"));
        AddDynamicUI(uiObj.transform, "Anchor", string.Empty);
        EditButtonLinkScript("Btt_popup_set_ok", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_popup_set_ok", "EH_btn_Giveup", UIButtonMessage.Trigger.OnClick);

        // A continue count of 0 gets the message that a revive was already used; any other count
        // gets the message about too few gems.
        if (CSingleton<CClient>.Instance.m_Game.nContinueCount == 0)
        {
            EditUILabelText("txt_popup_set_ok_contents", "이미 한 번 부활 했기 때문에 추가로 부활할 수 없습니다.");
        }
        else
        {
            EditUILabelText("txt_popup_set_ok_contents", "보석이 부족해서 부활 할 수 없습니다.");
        }
    }

    /// <summary>
    /// Records the end time for the on-screen countdown, then waits in scaled seconds and gives up.
    /// </summary>
    private IEnumerator Second_10_Giveup(object oDelay)
    {
        _fContinueTime = Time.time + (float)oDelay;
        yield return new WaitForSeconds((float)oDelay);
        EH_btn_Giveup();
    }

    /// <summary>
    /// Shows whole seconds left. fRemain 7.6 shows 7 in yellow, and anything under 6 turns red.
    /// Past the end, -0.3 truncates to 0 and still shows 0, while -1.2 gives -1 and returns.
    /// </summary>
    private void UpdateContinueTimeUI()
    {
        if (_fContinueTime == 0f)
        {
            return;
        }

        float fRemain = _fContinueTime - Time.time;
        string szText = string.Empty;
        // % 60 keeps only the seconds within a minute; an 11 second countdown never reaches 60.
        int nSecond = (int)fRemain % 60;
        if (nSecond < 0)
        {
            return;
        }

        szText = szText + nSecond + "초 남았습니다...";
        // The label is changed and pulsed only when the whole-second text changes, so it updates
        // about once a second rather than every frame.
        if (GetUILabelText("txt_time_second") != szText)
        {
            EditUILabelText("txt_time_second", szText);
            AddImpactUI("txt_time_second", 0f, 0.2f, true, false);

            Color colText = Color.yellow;
            if (nSecond < 6)
            {
                colText = Color.red;
            }

            SetUISpriteColor("txt_time_second", colText);
        }
    }

    /// <summary>
    /// The continue popup's OK: the price in paid gold brings the hero back at full HP, as many
    /// times as the stage's continue count allows; short of gold, the can't-continue popup follows.
    /// </summary>
    void EH_btn_Continue()
    {
        // The countdown is stopped before anything else, so it cannot give up while the revive is
        // under way.
        StopCoroutine("Second_10_Giveup");
        _fContinueTime = 0f;
        RemoveDynamicUI("popup_set_reload(Clone)");

        CUserInfo user = CSingleton<CClient>.Instance.eUser.eUserInfo;
        // When the paid gold is short, the can't-continue popup shows instead, and its OK gives
        // up.
        if (user.nPaidGold < user.nContinuePrice)
        {
            PopupDontContinue();
            return;
        }
        user.nPaidGold -= user.nContinuePrice;
        // The continue count drops by one per revive; PopupDontContinue reads 0 as already
        // revived.
        --CSingleton<CClient>.Instance.m_Game.nContinueCount;

        CUnit hero = (Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager).GetUserUnit();
        // Reverses death: the die flag is cleared, HP is set to max, collisions are re-enabled,
        // the die motion is cancelled and the hero idles.
        hero.die = false;
        hero.UnitInfo.fHp = hero.UnitInfo.fMaxHP;
        hero.EnableAllCollision(true);
        if (hero.AnimatorController != null)
            hero.AnimatorController.SetDoDieMotion(false);
        hero.SetAnimState((int)CAnimatorController.e_State.Idle, true);
        // The stage's clock runs again; a later death stops it anew.
        ((CGameMain)Manager(CManager.EManagerID.MI_GAME_MAIN)).ResetStopTime();
        // The fail flag is cleared and the state returns to playing last, once the hero is whole
        // again, because every handler here guards on ESTATE_PLAYING.
        CSingleton<CClient>.Instance.m_Game.m_bIsFailStage = false;
        CSingleton<CState>.Instance.ChangeEventState(CState.E_EVENT_STATES.ESTATE_PLAYING);
    }

    /// <summary>
    /// Reached from the reload popup's no button, the can't-continue OK and the countdown's end. It
    /// stops the countdown and removes both popups.
    /// </summary>
    void EH_btn_Giveup()
    {
        StopCoroutine("Second_10_Giveup");
        _fContinueTime = 0f;
        RemoveDynamicUI("popup_set_reload(Clone)");
        RemoveDynamicUI("popup_set_ok(Clone)");

        var unitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        // In a boss battle, a hero still alive plays animation state 33 and the fail sound.
        if (CSingleton<CClient>.Instance.m_Game.bIsBossBattle)
        {
            if (!unitManager.GetUserUnit().die)
            {
                var soundControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL) as CSoundControl;
                unitManager.GetUserUnit().SetAnimState(33, false);
                soundControl.Play("fx_ui_fail");
            }
        }

        CUIManager uiManager = Manager(CManager.EManagerID.MI_UI_MANAGER) as CUIManager;
        // Shows the game over text through the UI manager.
        uiManager.AddText2DUI("Prefabs/UI/UISprite_txt_set2D", null, CUIManager.cGameText.e_Type.none, "game_over");

        // The grey fade-out runs in every case except a world boss fight that is not a boss
        // battle.
        if (CSingleton<CClient>.Instance.m_Game.bGameWorldBoss == false ||
            CSingleton<CClient>.Instance.m_Game.bIsBossBattle)
        {
            Object grayTexture = ResourceSwitcher.Load("Atlas/grayDot", typeof(Texture2D));
            CSingletonMono<CGamePlay>.Instance.m_Tex_Back = (Texture2D)grayTexture;
            CSingletonMono<CGamePlay>.Instance.BackTextureColor(Color.gray, CGamePlay.e_BackColorMode.fadeOut);
        }

        // Moves to the result after a scaled delay of one second.
        StartCoroutine(GoResult(1f));
    }

    private void SetJoystickAtStage()
    {
        var mapManager = Manager(CManager.EManagerID.MI_MAP_MANAGER) as CMapManager;
        // Hides controls for the listed map IDs; any other map keeps every control. The x0003 maps
        // also hide attack0 and both auto-fire buttons.
        switch (CSingleton<CGlobalUI>.Instance.m_nCurrentPlayerGameMapID)
        {
            case 10001:
            case 20001:
            case 30001:
                ActiveUI("btt_move_set", false, true);
                ActiveUI("btt_move2_set", false, true);
                ActiveUI("btt_skill_set0", false, true);
                ActiveUI("btt_skill_set1", false, true);
                ActiveUI("btt_skill_set2", false, true);
                ActiveUI("btt_attack1_set", false, true);
                ActiveUI("btt_attack2_set", false, true);
                break;

            case 10002:
            case 30002:
                ActiveUI("btt_skill_set0", false, true);
                ActiveUI("btt_skill_set1", false, true);
                ActiveUI("btt_skill_set2", false, true);
                ActiveUI("btt_attack1_set", false, true);
                ActiveUI("btt_attack2_set", false, true);
                break;

            case 20002:
                ActiveUI("btt_skill_set0", false, true);
                ActiveUI("btt_skill_set1", false, true);
                ActiveUI("btt_skill_set2", false, true);
                ActiveUI("btt_attack2_set", false, true);
                break;

            case 10003:
            case 20003:
            case 30003:
                ActiveUI("btt_skill_set0", false, true);
                ActiveUI("btt_skill_set1", false, true);
                ActiveUI("btt_skill_set2", false, true);
                ActiveUI("btt_attack0_set", false, true);
                ActiveUI("btt_attack2_set", false, true);
                ActiveUI("btt_auto_fire0_set", false, true);
                ActiveUI("btt_auto_fire1_set", false, true);
                break;
        }
    }

    private void UpdateComment()
    {
        if (_bCommentShown)
        {
            return;
        }

        // The comment shows at most once per setting, and only after _fCommentTime and outside a
        // boss appearance; until then each frame checks again.
        if (_fCommentTime < Time.time &&
            CSingleton<CState>.Instance.debug_current_state != CState.E_EVENT_STATES.ESTATE_BOSS_APPEAR)
        {
            _bCommentShown = true;
            var eventControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_EVENT_CONTROL) as CEventControl;
            eventControl.SetSelectComment(_nCommentIndex, 0, false);
        }
    }

    void tutorial_touch()
    {
        var tutorialControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_TUTORIAL_CONTROL) as CTutorialControl;
        // Each call advances the tutorial by one event.
        tutorialControl.NextTutorialEvent();
    }
}
