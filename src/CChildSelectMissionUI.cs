using UnityEngine;

public class CChildSelectMissionUI : CChildUI
{
    bool m_bCheckHiddenStage;
    int m_nBtnMissionIndex;
    int m_nBtnSelectMap;
    ushort m_usNowZone = 1;
    GameObject go;
    public CChildSelectMissionUI()
    {
        m_bCheckHiddenStage = false;
        m_nBtnMissionIndex = 0;
        m_nBtnSelectMap = 0;
    }
    void OnDestroy()
    {
        // There is nothing to restore once the procedure or the user data is gone.
        if (CSingleton<CClient>.GetInst().GetProcedure() == null)
            return;

        if (CSingleton<CClient>.GetInst().GetProcedure().GetUserData() == null)
        {
            return;
        }

        // The character is unparented before this UI is destroyed, otherwise it would be destroyed
        // along with the stage button it is attached to.
        if (null != go)
        {
            go.transform.parent = null;
        }
        else
        {
            // If Start never found the character, the first CAnimatorUser under the main UI
            // character is used instead.
            if (null != m_mainUI && null != m_mainUI.m_objCharacter)
            {
                CAnimatorUser[] clips = m_mainUI.m_objCharacter.transform.GetComponentsInChildren<CAnimatorUser>(true);
                if (null != clips)
                {
                    if (0 != clips.Length)
                    {
                        go = (GameObject)clips[0].gameObject;
                        go.transform.parent = null;
                    }
                }
            }
        }
        CSingleton<CGlobalUI>.GetInst().SetUsableTopButton(true);
    }
    // Use this for initialization
    void Awake()
    {

    }
    void Start()
    {
        InitClearMapList();
        CSingleton<CGlobalUI>.GetInst().SetUsableTopButton(true);

        go = GameObject.Find(m_mainUI.SbString(CSingleton<CClient>.GetInst().GetProcedure().m_szSelectedSkinName, "c", CSingleton<CClient>.GetInst().GetProcedure().GetUserData().m_nSelectCharacterType));
    }
    public override bool Escape()
    {
        return false;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void InitClearMapList()
    {
        InitScroll(0f);
    }

    void EH_btn_GoPlayReady(object obj)
    {
        if (m_mainUI.GetUIData(((GameObject)obj).name) == null)
        {
            return;
        }

        int nSelectMap = (int)m_mainUI.GetUIData(((GameObject)obj).name);
        m_nBtnSelectMap = nSelectMap;

        CMapControl Control = (CMapControl)CSingleton<CClient>.GetInst().Control(CControl.EControlID.CI_START_INIT);

        stMapInfo MapInfo = Control.GetMapInfo(nSelectMap);
        // A unique ID of 0 marks an empty map entry, and such a map cannot be started.
        if (0 == MapInfo.m_usUniqueID)
        {
            return;
        }

        // All game start state is set before the analytics calls, and the scene load is started
        // last.
        CSingleton<CClient>.GetInst().GetProcedure().m_fGameStartTime = Time.time;
        CDefine.g_nCurrentMapSkinID = MapInfo.m_usVideoAdID;
        CSingleton<CClient>.GetInst().GetProcedure().GetUserData().ResetExperience();

        CSingleton<CClient>.GetInst().GetProcedure().GetUserData().SetLastSelectMap(MapInfo);

        CSingleton<CClient>.GetInst().GetProcedure().m_nLastGameMap = m_nBtnSelectMap;
        CSingleton<CClient>.GetInst().GetProcedure().SetMapType(MapInfo.m_ushummer, false);

        CSingleton<CGlobalUI>.GetInst().m_nCurrentPlayerGameMapID = MapInfo.m_usUniqueID;
        CSingleton<CGlobalUI>.GetInst().m_setPointInfoPopup.Clear();
        CSingleton<CGlobalUI>.GetInst().SetMainUI(m_mainUI);
        // The same try_game event is sent through both the Android and the iOS plugin calls.
        IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("try_game_" + CSingleton<CGlobalUI>.GetInst().m_nCurrentPlayerGameMapID);
        IgaworksUnityPluginAOS.Adbrix.retention("try_game_" + CSingleton<CGlobalUI>.GetInst().m_nCurrentPlayerGameMapID);
        CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixFirstTimeExperience("try_game_" + CSingleton<CGlobalUI>.GetInst().m_nCurrentPlayerGameMapID);
        CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixRetention("try_game_" + CSingleton<CGlobalUI>.GetInst().m_nCurrentPlayerGameMapID);
        StartCoroutine(m_mainUI.LoadScene(CDefine.GMAE_SCENE_NUMBER, 0f));

    }

    void InitScroll(float fPosition)
    {

        CMapControl Control = (CMapControl)CSingleton<CClient>.GetInst().Control(CControl.EControlID.CI_START_INIT);

        //최초 한번만 세팅
        foreach (int key in Control.m_loadMapList.Keys)
        {
            // When no area is set yet (value 0), m_usNowZone ends up as the difficulty of
            // whichever cleared map is enumerated last. If nothing has been cleared, it stays at
            // 1.
            if (0 == CSingleton<CGlobalUI>.GetInst().m_eNowArea)
            {
                if (Control.myStageData.ContainsKey(key))
                {
                    CUserInfo.e_MapResult tempResult = Control.myStageData[key].m_eResult;
                    if (CUserInfo.e_MapResult.Clear <= tempResult)
                    {
                        m_usNowZone = Control.m_loadMapList[key].m_usDifficulty;
                    }
                }

                CSingleton<CGlobalUI>.GetInst().m_eNowArea = m_usNowZone;
            }
        }

        // The whole stage list is built only once. Later calls, for example from
        // EH_btn_SetMapArea, skip the build and only rewire the tabs and refresh the hidden stage
        // effect and the tab highlight.
        if (null == m_mainUI.GetUI("demong_map_select_set(Clone)"))
        {
            GameObject UI = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/demong_ui/demong_map_select_set"));

            GameObject tempObject = null;
            m_mainUI.AddDynamicUI(UI.transform, "Anchor", "");
            m_mainUI.AddPopupUI(UI.name, EChildID.selectMission);

            if (null == m_mainUI.GetUI("demong_map_select_tab_set(Clone)"))
            {
                UI = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/demong_ui/demong_map_select_tab_set"));
                m_mainUI.AddDynamicUI(UI.transform, "demong_map_select_set(Clone)", "");
            }

            // This is read once per build. CheckHiddenStage clears the flag after the first
            // reveal, so at most one newly opened hidden stage runs its effect per build.
            m_bCheckHiddenStage = Control.CheckOpenStage();

            int nZone = 0;

            // Stage set prefabs are loaded as demong_stage1_set, demong_stage2_set and so on until
            // a load returns null, so adding a set needs no code change here.
            while (null != UI)
            {
                nZone++;

                UI = (GameObject)ResourceSwitcher.Load(m_mainUI.SbString("Prefabs/demong_ui/demong_stage", nZone, "_set"));
                if (null == UI)
                {
                    break;
                }

                if (null == m_mainUI.GetUI(m_mainUI.SbString("demong_stage", nZone, "_set", nZone)))
                {
                    tempObject = (GameObject)Instantiate(UI);
                    m_mainUI.AddDynamicUI(tempObject.transform, "map_select_list_Panel", nZone.ToString());
                    m_mainUI.SetLocalPosition(m_mainUI.SbString("demong_stage", nZone, "_set", nZone), Vector3.zero);

                    foreach (int key in Control.m_loadMapList.Keys)
                    {
                        stMapInfo ltemp = Control.m_loadMapList[key];

                        if (0 == ltemp.m_usUniqueID)
                        {
                            continue;
                        }

                        // Only maps whose area matches the current stage set are wired here: the
                        // set loaded as demong_stage1_set takes area 0, the set for nZone 2 takes
                        // area 1, and so on.
                        if ((int)ltemp.m_eArea != (nZone - 1))
                        {
                            continue;
                        }

                        ushort index = ltemp.m_usDifficulty;

                        if (ltemp.m_usOpenUniqueID > 0)
                        {
                            if (Control.myStageData.ContainsKey(ltemp.m_usOpenUniqueID))
                            {
                                m_mainUI.ActiveUI(m_mainUI.SbString("Btt_mission", ltemp.m_usStage, index), Control.myStageData.ContainsKey(ltemp.m_usUniqueID), true);
                            }
                        }

                        bool bCheckStageClear = false;

                        int nTemp;

                        // Difficulty 1 numbers its stages from 0 and the other difficulties from
                        // 1. The first stage of a tab is always enabled, and each later stage
                        // needs the stage before it on the same tab to be cleared.
                        if (ltemp.m_usDifficulty == 1)
                        {
                            nTemp = 0;
                        }
                        else
                        {
                            nTemp = 1;
                        }

                        if (ltemp.m_usStage > nTemp)
                        {
                            // This reads the map key stored on the previous stage's button by an
                            // earlier pass of this loop. If that earlier entry has not been
                            // handled yet, obj is null and the stage stays locked, so the result
                            // depends on the enumeration order of m_loadMapList.
                            object obj = m_mainUI.GetUIData(m_mainUI.SbString("Btt_mission", (ltemp.m_usStage - 1), index));
                            if (null != obj)
                            {
                                int i = (int)obj;
                                bCheckStageClear = Control.CheckStageClear(i);
                            }
                        }
                        else
                        {
                            bCheckStageClear = true;
                        }

                        m_mainUI.ActiveUI(m_mainUI.SbString("txt_clear", ltemp.m_usStage, index), Control.CheckStageClear(ltemp.m_usUniqueID), true);

                        string strBtnName = (m_mainUI.SbString("Btt_mission", ltemp.m_usStage, index));
                        m_mainUI.SetUIButtonEnabled(strBtnName, bCheckStageClear, true);

                        if (bCheckStageClear)
                        {
                            m_mainUI.EditButtonLinkScript(strBtnName, this);
                            m_mainUI.EditButtonLinkFunction(strBtnName, "EH_btn_GoPlayReady");
                            // The map key is stored on the button so that EH_btn_GoPlayReady can
                            // look up the map when the button is pressed. Buttons for locked
                            // stages get no key, and a press on them returns early.
                            m_mainUI.SetUIData(strBtnName, key);
                        }
                    }

                    // The button on the third set is wired by its fixed name to map key 99,
                    // outside the map list loop above.
                    if (nZone == 3)
                    {
                        m_mainUI.EditButtonLinkScript("Btt_mission03", this);
                        m_mainUI.EditButtonLinkFunction("Btt_mission03", "EH_btn_GoPlayReady");
                        m_mainUI.SetUIData("Btt_mission03", 99);
                    }


                    // Only the set for the current difficulty is shown. m_EMapLevel starts at 0,
                    // so the set with nZone = m_EMapLevel + 1 is the visible one.
                    m_mainUI.ActiveUI(m_mainUI.SbString("demong_stage", nZone, "_set(Clone)", nZone), (nZone == ((int)CSingleton<CGlobalUI>.GetInst().m_EMapLevel + 1)));

                }
                m_nBtnMissionIndex++;
            }
        }

        m_mainUI.EditButtonLinkScript("Btt_map_select_close", m_mainUI);
        m_mainUI.EditButtonLinkFunction("Btt_map_select_close", "RemovePopupUI");

        m_mainUI.EditButtonLinkScript("Btt_normal", this);
        m_mainUI.EditButtonLinkFunction("Btt_normal", "EH_btn_MapSelectZone");
        m_mainUI.SetUIData("Btt_normal", (ushort)1);

        m_mainUI.EditButtonLinkScript("Btt_hard", this);
        m_mainUI.EditButtonLinkFunction("Btt_hard", "EH_btn_MapSelectZone");
        m_mainUI.SetUIData("Btt_hard", (ushort)2);
        // The hard and hell tabs each unlock only when their fixed gate stage has been cleared.
        m_mainUI.SetUIButtonEnabled("Btt_hard", Control.CheckStageClear(10117), true);

        m_mainUI.EditButtonLinkScript("Btt_hell", this);
        m_mainUI.EditButtonLinkFunction("Btt_hell", "EH_btn_MapSelectZone");
        m_mainUI.SetUIData("Btt_hell", (ushort)3);
        m_mainUI.SetUIButtonEnabled("Btt_hell", Control.CheckStageClear(20117), true);

        ushort usTemp = (ushort)((int)CSingleton<CGlobalUI>.GetInst().m_EMapLevel + 1);

        CheckHiddenStage(usTemp);

        SetSelectedButton(usTemp);


    }

    void EH_btn_SetMapArea(object obj) // 맵 영역(1단계,2단계,3단계...)을 결정한다
    {
        // The area number is the digits after the Btt_stage prefix. For example, Btt_stage2 gives
        // area 2.
        string ssArea = ((GameObject)obj).name.Substring("Btt_stage".Length, ((GameObject)obj).name.Length - "Btt_stage".Length);
        if (CSingleton<CGlobalUI>.GetInst().m_eNowArea != ushort.Parse(ssArea))
        {
            CSingleton<CGlobalUI>.GetInst().m_eNowArea = ushort.Parse(ssArea);
            InitScroll(0f);
        }
    }

    void EH_btn_MapSelectZone(object go)
    {
        if (m_mainUI.GetUIData(((GameObject)go).name) != null)
        {
            ushort i = (ushort)m_mainUI.GetUIData(((GameObject)go).name);

            ProcMapSelectZone(i);

            CheckHiddenStage(i);

            SetSelectedButton(i);
        }
    }

    void CheckHiddenStage(ushort i)
    {
        CMapControl Control = (CMapControl)CSingleton<CClient>.GetInst().Control(CControl.EControlID.CI_START_INIT);
        if (m_bCheckHiddenStage)
        {
            foreach (int key in Control.m_loadMapList.Keys)
            {
                // A hidden stage is newly opened when it has an unlock requirement
                // (m_usOpenUniqueID), that required stage has an entry in myStageData, and the
                // hidden stage itself has none yet.
                if (Control.m_loadMapList[key].m_usOpenUniqueID > 0 && Control.m_loadMapList[key].m_usDifficulty == i
                                        && !Control.myStageData.ContainsKey(key) && Control.myStageData.ContainsKey(Control.m_loadMapList[key].m_usOpenUniqueID))
                {
                    m_mainUI.ActiveUI(m_mainUI.SbString("eff_mission", Control.m_loadMapList[key].m_usStage, i), true, true);

                    m_mainUI.AddFadeUI(m_mainUI.SbString("mission_bg", Control.m_loadMapList[key].m_usStage, i), 0.5f, 1f, true);
                    m_mainUI.AddFadeUI(m_mainUI.SbString("mission_mark", Control.m_loadMapList[key].m_usStage, i), 0.5f, 1f, true);
                    m_mainUI.AddFadeUI(m_mainUI.SbString("txt_mission", Control.m_loadMapList[key].m_usStage, i), 0.5f, 1f, true);

                    // SaveOpenStage presumably records the stage in myStageData so the reveal does
                    // not repeat. The file is then saved right away so the reveal also survives a
                    // restart.
                    Control.SaveOpenStage(Control.m_loadMapList[key].m_usUniqueID); // 저장
                    CSingleton<CFileControl>.GetInst().SaveFile(false, false);       //파일 입출력 
                    m_bCheckHiddenStage = false;
                }
            }
        }
    }

    //난이도 선택 탭
    void ProcMapSelectZone(ushort i)
    {
        // Tab values run from 1 to 3 while E_DIFFICULT starts at 0. For example, pressing hard (2)
        // stores level 1.
        CSingleton<CGlobalUI>.GetInst().m_EMapLevel = (CGlobalUI.E_DIFFICULT)i - 1;

        int nIndex;
        CUser kUser = CSingleton<CClient>.GetInst().GetProcedure().GetUserData();
        nIndex = kUser.GetLastSelectMap(i);

        string strObj = "Btt_mission";

        ushort usTemp = 0;

        if (CSingleton<CGlobalUI>.GetInst().m_EMapLevel == CGlobalUI.E_DIFFICULT.hard)
        {
            usTemp = 1;
        }

        if (CSingleton<CGlobalUI>.GetInst().m_nCurrentPlayerGameMapID > 0)
        {
            usTemp = 1;
        }


        // With no remembered map for this tab, the marker goes to the first button. On hard, or
        // once any game map has been played, that first button is index 1 rather than 0.
        if (0 == nIndex)
        {
            strObj = m_mainUI.SbString("Btt_mission", usTemp, i);
        }
        else
        {
            CMapControl Control = (CMapControl)CSingleton<CClient>.GetInst().Control(CControl.EControlID.CI_START_INIT);

            stMapInfo kMapInfo = Control.GetMapInfo(nIndex);

            // If the remembered map has no entry in myStageData, the marker falls back to stage 1
            // of that map's difficulty.
            if (Control.myStageData.ContainsKey(kMapInfo.m_usUniqueID) == false)
            {
                strObj = m_mainUI.SbString("Btt_mission", 1, kMapInfo.m_usDifficulty);
            }
            else
            {
                strObj = m_mainUI.SbString("Btt_mission", kMapInfo.m_usStage, kMapInfo.m_usDifficulty);
            }
        }

        // go is the character object found in Start. It is parented to the chosen button so the
        // marker follows it, and z = -100 places it in front of the button.
        go.transform.parent = m_mainUI.GetUI(strObj).transform;
        CDefine.g_vPos.x = 0.0f;
        CDefine.g_vPos.y = 0.0f;
        CDefine.g_vPos.z = -100.0f;
        go.transform.localPosition = CDefine.g_vPos;
        // Only three stage sets are toggled here, so a fourth difficulty would also need this
        // bound raised.
        for (ushort j = 1; j < 4; j++)
        {
            m_mainUI.ActiveUI(m_mainUI.SbString("demong_stage", j, "_set(Clone)", j), (j == i));
        }
    }

    void SetSelectedButton(ushort usEvent)
    {
        switch (usEvent)
        {
            case 1:
                m_mainUI.ActiveUI("seleted_tab_normal", true, true);
                m_mainUI.ActiveUI("seleted_tab_hard", false, true);
                m_mainUI.ActiveUI("seleted_tab_hell", false, true);
                break;
            case 2:
                m_mainUI.ActiveUI("seleted_tab_normal", false, true);
                m_mainUI.ActiveUI("seleted_tab_hard", true, true);
                m_mainUI.ActiveUI("seleted_tab_hell", false, true);
                break;
            case 3:
                m_mainUI.ActiveUI("seleted_tab_normal", false, true);
                m_mainUI.ActiveUI("seleted_tab_hard", false, true);
                m_mainUI.ActiveUI("seleted_tab_hell", true, true);
                break;
            default:
                break;
        }
    }
}
