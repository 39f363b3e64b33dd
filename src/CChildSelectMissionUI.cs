/*
 * Builds and runs the mission-select screen. InitScroll creates the map-select prefabs once and
 * fills one stage panel per difficulty. It loads numbered stage prefabs until one is missing, and
 * wires each unlocked mission button to EH_btn_GoPlayReady with its map key as button data.
 * Difficulty tabs call EH_btn_MapSelectZone, which stores the difficulty, moves the player
 * character object under a mission button, reveals a newly unlocked hidden stage and highlights
 * the tab. Choosing a mission writes the map into game and user state, then loads the loading
 * scene; the character object found in Start is detached again in OnDestroy.
 */
using UnityEngine;

public class CChildSelectMissionUI : CChildUI
{
    /// <summary>
    /// True while a hidden stage may still need revealing. It is set from CheckOpenStage when the
    /// panels are built and cleared by CheckHiddenStage after a reveal.
    /// </summary>
    bool m_bCheckHiddenStage;
    /// <summary>
    /// Counts the stage prefabs found by the loading loop in InitScroll.
    /// </summary>
    int m_nBtnMissionIndex;
    /// <summary>
    /// Map key of the last mission button pressed, copied into the game's current map code.
    /// </summary>
    int m_nBtnSelectMap;
    /// <summary>
    /// World index picked in InitScroll from a cleared map; stays 1 when no cleared map qualifies.
    /// </summary>
    ushort m_usNowZone = 1;
    /// <summary>
    /// Player character object, found by name in Start and parented under mission buttons by
    /// ProcMapSelectZone.
    /// </summary>
    GameObject go;
    public CChildSelectMissionUI()
    {
        m_bCheckHiddenStage = false;
        m_nBtnMissionIndex = 0;
        m_nBtnSelectMap = 0;
    }
    /// <summary>
    /// Returns early when the game or user info is already gone. Otherwise it unparents the
    /// character. If the cached reference is null, it falls back to the first CAnimatorUser under
    /// the parent's character object, inactive ones included. Finally it re-enables the top
    /// buttons.
    /// </summary>
    void OnDestroy()
    {
        if (CSingleton<CClient>.Instance.m_Game == null)
            return;

        if (CSingleton<CClient>.Instance.eUser.eUserInfo == null)
        {
            return;
        }

        if (null != go)
        {
            go.transform.parent = null;
        }
        else
        {
            if (null != m_Parent && null != m_Parent.m_objCharacter)
            {
                CAnimatorUser[] clips = m_Parent.m_objCharacter.transform.GetComponentsInChildren<CAnimatorUser>(true);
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
        CSingleton<CGlobalUI>.Instance.SetUsableTopButton(true);
    }
    // Use this for initialization
    void Awake()
    {

    }
    void Start()
    {
        InitClearMapList();
        CSingleton<CGlobalUI>.Instance.SetUsableTopButton(true);

        // Runs after InitScroll, so go is still null during the first panel build; only
        // ProcMapSelectZone, reached from a tab press, needs it. The name is built from the user
        // ID, "c" and the character number.
        go = GameObject.Find(m_Parent.SbString(CSingleton<CClient>.Instance.eUser.sID, "c", CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo));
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

    /// <summary>
    /// The button data is the map key stored by InitScroll. A button with no data, or a key whose
    /// map info has index 0, is ignored.
    /// </summary>
    void EH_btn_GoPlayReady(object obj)
    {
        if (m_Parent.GetUIData(((GameObject)obj).name) == null)
        {
            return;
        }

        int nSelectMap = (int)m_Parent.GetUIData(((GameObject)obj).name);
        m_nBtnSelectMap = nSelectMap;

        CMapControl Control = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);

        stMapInfo MapInfo = Control.GetMapInfo(nSelectMap);
        if (0 == MapInfo.nIndex)
        {
            return;
        }

        // All game and user state is written here, before the loading-scene coroutine starts at
        // the end.
        CSingleton<CClient>.Instance.m_Game.fCheckStageTime = Time.time;
        CDefine.g_nCurrentMapSkinID = MapInfo.m_usVideoAdID;
        CSingleton<CClient>.Instance.eUser.eUserInfo.ResetExperience();

        CSingleton<CClient>.Instance.eUser.eUserInfo.SetLastSelectMap(MapInfo);

        CSingleton<CClient>.Instance.m_Game.NowMapCode = m_nBtnSelectMap;
        CSingleton<CClient>.Instance.m_Game.SetMapType(MapInfo.eMapType, false);

        CSingleton<CGlobalUI>.Instance.m_nCurrentPlayerGameMapID = MapInfo.nIndex;
        CSingleton<CGlobalUI>.Instance.m_setPointInfoPopup.Clear();
        CSingleton<CGlobalUI>.Instance.SetMainUI(m_Parent);
        // Event names join "try_game_" with the map index, so map index 5 gives "try_game_5" on
        // both platform plugins.
        IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("try_game_" + CSingleton<CGlobalUI>.Instance.m_nCurrentPlayerGameMapID);
        IgaworksUnityPluginAOS.Adbrix.retention("try_game_" + CSingleton<CGlobalUI>.Instance.m_nCurrentPlayerGameMapID);
        CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixFirstTimeExperience("try_game_" + CSingleton<CGlobalUI>.Instance.m_nCurrentPlayerGameMapID);
        CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixRetention("try_game_" + CSingleton<CGlobalUI>.Instance.m_nCurrentPlayerGameMapID);
        // The coroutine runs on this component, so it stops if this object is destroyed first.
        StartCoroutine(m_Parent.LoadScene(CDefine.SCENENAME_LOADING, 0f));

    }

    void InitScroll(float fPosition)
    {

        CMapControl Control = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);

        //최초 한번만 세팅
        foreach (int key in Control.MapInfo.Keys)
        {
            // Only runs while no area is stored yet. m_usNowZone takes the world index of a
            // cleared map with result D or better, and is then stored as the current area.
            if (0 == CSingleton<CGlobalUI>.Instance.m_eNowArea)
            {
                if (Control.MapClearInfo.ContainsKey(key))
                {
                    CUserInfo.e_MapResult tempResult = Control.MapClearInfo[key].result;
                    if (CUserInfo.e_MapResult.D <= tempResult)
                    {
                        m_usNowZone = Control.MapInfo[key].nWorldIndex;
                    }
                }

                CSingleton<CGlobalUI>.Instance.m_eNowArea = m_usNowZone;
            }
        }

        // The panel build runs only when the select set is absent. A later call from an area
        // button just rewires the buttons below and refreshes the tabs.
        if (null == m_Parent.GetUI("demong_map_select_set(Clone)"))
        {
            GameObject UI = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/demong_ui/demong_map_select_set"));

            GameObject tempObject = null;
            m_Parent.AddDynamicUI(UI.transform, "Anchor", "");
            m_Parent.AddPopupUI(UI.name, EChildID.selectMission);

            if (null == m_Parent.GetUI("demong_map_select_tab_set(Clone)"))
            {
                UI = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/demong_ui/demong_map_select_tab_set"));
                m_Parent.AddDynamicUI(UI.transform, "demong_map_select_set(Clone)", "");
            }

            m_bCheckHiddenStage = Control.CheckOpenStage();

            int nZone = 0;

            // Loads demong_stage1_set, demong_stage2_set and so on until a load returns null. Zone
            // n receives the maps whose difficulty value is n - 1.
            while (null != UI)
            {
                nZone++;

                UI = (GameObject)ResourceSwitcher.Load(m_Parent.SbString("Prefabs/demong_ui/demong_stage", nZone, "_set"));
                if (null == UI)
                {
                    break;
                }

                if (null == m_Parent.GetUI(m_Parent.SbString("demong_stage", nZone, "_set", nZone)))
                {
                    tempObject = (GameObject)Instantiate(UI);
                    m_Parent.AddDynamicUI(tempObject.transform, "map_select_list_Panel", nZone.ToString());
                    m_Parent.SetLocalPosition(m_Parent.SbString("demong_stage", nZone, "_set", nZone), Vector3.zero);

                    foreach (int key in Control.MapInfo.Keys)
                    {
                        stMapInfo ltemp = Control.MapInfo[key];

                        // Entries with index 0 are not real maps and get no button.
                        if (0 == ltemp.nIndex)
                        {
                            continue;
                        }

                        if ((int)ltemp.m_Difficulty != (nZone - 1))
                        {
                            continue;
                        }

                        ushort index = ltemp.nWorldIndex;

                        // A map with a prerequisite is touched only once that prerequisite is
                        // cleared. Its button is then active only if the map itself is cleared;
                        // otherwise CheckHiddenStage reveals it.
                        if (ltemp.nNeedIndex > 0)
                        {
                            if (Control.MapClearInfo.ContainsKey(ltemp.nNeedIndex))
                            {
                                m_Parent.ActiveUI(m_Parent.SbString("Btt_mission", ltemp.nStageIndex, index), Control.MapClearInfo.ContainsKey(ltemp.nIndex), true);
                            }
                        }

                        bool bCheckStageClear = false;

                        // nTemp is the highest stage index that needs no predecessor: 0 in world
                        // 1, 1 elsewhere. For example, stage 3 of world 2 is enabled only if the
                        // map key stored on the stage 2 button of world 2 is cleared. If that
                        // button has no data yet, stage 3 stays disabled.
                        int nTemp;

                        if (ltemp.nWorldIndex == 1)
                        {
                            nTemp = 0;
                        }
                        else
                        {
                            nTemp = 1;
                        }

                        if (ltemp.nStageIndex > nTemp)
                        {
                            object obj = m_Parent.GetUIData(m_Parent.SbString("Btt_mission", (ltemp.nStageIndex - 1), index));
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

                        m_Parent.ActiveUI(m_Parent.SbString("txt_clear", ltemp.nStageIndex, index), Control.CheckStageClear(ltemp.nIndex), true);

                        string strBtnName = (m_Parent.SbString("Btt_mission", ltemp.nStageIndex, index));
                        m_Parent.SetUIButtonEnabled(strBtnName, bCheckStageClear, true);

                        // Only enabled buttons get the handler and map key, which
                        // EH_btn_GoPlayReady needs in order to act.
                        if (bCheckStageClear)
                        {
                            m_Parent.EditButtonLinkScript(strBtnName, this);
                            m_Parent.EditButtonLinkFunction(strBtnName, "EH_btn_GoPlayReady");
                            m_Parent.SetUIData(strBtnName, key);
                        }
                    }

                    // In zone 3, a fixed button is wired with map key 99, which goes through
                    // GetMapInfo like any other key.
                    if (nZone == 3)
                    {
                        m_Parent.EditButtonLinkScript("Btt_mission03", this);
                        m_Parent.EditButtonLinkFunction("Btt_mission03", "EH_btn_GoPlayReady");
                        m_Parent.SetUIData("Btt_mission03", 99);
                    }


                    // Only the panel whose zone equals the stored difficulty plus one stays
                    // active.
                    m_Parent.ActiveUI(m_Parent.SbString("demong_stage", nZone, "_set(Clone)", nZone), (nZone == ((int)CSingleton<CGlobalUI>.Instance.m_EMapLevel + 1)));

                }
                m_nBtnMissionIndex++;
            }
        }

        // The close button calls RemovePopupUI on the parent, not on this component.
        m_Parent.EditButtonLinkScript("Btt_map_select_close", m_Parent);
        m_Parent.EditButtonLinkFunction("Btt_map_select_close", "RemovePopupUI");

        m_Parent.EditButtonLinkScript("Btt_normal", this);
        m_Parent.EditButtonLinkFunction("Btt_normal", "EH_btn_MapSelectZone");
        // Tab data 1, 2 and 3 must be boxed as ushort, because EH_btn_MapSelectZone unboxes it as
        // ushort.
        m_Parent.SetUIData("Btt_normal", (ushort)1);

        m_Parent.EditButtonLinkScript("Btt_hard", this);
        m_Parent.EditButtonLinkFunction("Btt_hard", "EH_btn_MapSelectZone");
        m_Parent.SetUIData("Btt_hard", (ushort)2);
        // The hard and hell tabs are enabled only after specific maps are cleared.
        m_Parent.SetUIButtonEnabled("Btt_hard", Control.CheckStageClear(10117), true);

        m_Parent.EditButtonLinkScript("Btt_hell", this);
        m_Parent.EditButtonLinkFunction("Btt_hell", "EH_btn_MapSelectZone");
        m_Parent.SetUIData("Btt_hell", (ushort)3);
        m_Parent.SetUIButtonEnabled("Btt_hell", Control.CheckStageClear(20117), true);

        // The area buttons, one for each area of the map table.
        foreach (ushort usArea in Control.MapList)
        {
            m_Parent.EditButtonLinkScript(m_Parent.SbString("Btt_stage", usArea), this);
            m_Parent.EditButtonLinkFunction(m_Parent.SbString("Btt_stage", usArea), "EH_btn_SetMapArea");
        }

        // Converts the stored difficulty (0 to 2) into the tab number (1 to 3) used by the tab
        // data.
        ushort usTemp = (ushort)((int)CSingleton<CGlobalUI>.Instance.m_EMapLevel + 1);

        CheckHiddenStage(usTemp);

        SetSelectedButton(usTemp);


    }

    void EH_btn_SetMapArea(object obj) // 맵 영역(1단계,2단계,3단계...)을 결정한다
    {
        // The area is the name suffix after "Btt_stage", so Btt_stage2 gives 2. A non-numeric
        // suffix makes ushort.Parse throw. InitScroll reruns only when the area actually changes.
        string ssArea = ((GameObject)obj).name.Substring("Btt_stage".Length, ((GameObject)obj).name.Length - "Btt_stage".Length);
        if (CSingleton<CGlobalUI>.Instance.m_eNowArea != ushort.Parse(ssArea))
        {
            CSingleton<CGlobalUI>.Instance.m_eNowArea = ushort.Parse(ssArea);
            InitScroll(0f);
        }
    }

    void EH_btn_MapSelectZone(object go)
    {
        if (m_Parent.GetUIData(((GameObject)go).name) != null)
        {
            // Tab number 1 to 3. The steps run in order: set the difficulty and move the
            // character, reveal any hidden stage, then highlight the tab.
            ushort i = (ushort)m_Parent.GetUIData(((GameObject)go).name);

            ProcMapSelectZone(i);

            CheckHiddenStage(i);

            SetSelectedButton(i);
        }
    }

    /// <summary>
    /// For world i, it reveals each map whose prerequisite is cleared but which is not cleared
    /// itself. It activates the button and effect, fades the background, mark and text from 0.5 to
    /// 1, records the stage and saves the file. The flag is checked once before the loop, so every
    /// match in this pass is revealed, but later calls do nothing.
    /// </summary>
    void CheckHiddenStage(ushort i)
    {
        CMapControl Control = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        if (m_bCheckHiddenStage)
        {
            foreach (int key in Control.MapInfo.Keys)
            {
                if (Control.MapInfo[key].nNeedIndex > 0 && Control.MapInfo[key].nWorldIndex == i
                                        && !Control.MapClearInfo.ContainsKey(key) && Control.MapClearInfo.ContainsKey(Control.MapInfo[key].nNeedIndex))
                {
                    m_Parent.ActiveUI(m_Parent.SbString("Btt_mission", Control.MapInfo[key].nStageIndex, i), true);
                    m_Parent.ActiveUI(m_Parent.SbString("eff_mission", Control.MapInfo[key].nStageIndex, i), true, true);

                    m_Parent.AddFadeUI(m_Parent.SbString("mission_bg", Control.MapInfo[key].nStageIndex, i), 0.5f, 1f, true);
                    m_Parent.AddFadeUI(m_Parent.SbString("mission_mark", Control.MapInfo[key].nStageIndex, i), 0.5f, 1f, true);
                    m_Parent.AddFadeUI(m_Parent.SbString("txt_mission", Control.MapInfo[key].nStageIndex, i), 0.5f, 1f, true);

                    Control.SaveOpenStage(Control.MapInfo[key].nIndex); // 저장
                    CSingleton<CFileControl>.Instance.SaveFile(false, false);       //파일 입출력 
                    m_bCheckHiddenStage = false;
                }
            }
        }
    }

    //난이도 선택 탭
    void ProcMapSelectZone(ushort i)
    {
        // Tab 1 to 3 becomes difficulty 0 to 2.
        CSingleton<CGlobalUI>.Instance.m_EMapLevel = (CGlobalUI.E_DIFFICULT)i - 1;

        int nIndex;
        CUserInfo kUser = CSingleton<CClient>.Instance.eUser.eUserInfo;
        nIndex = kUser.GetLastSelectMap(i);

        string strObj = "Btt_mission";

        // The default stage is 0, but 1 on hard or once any map has been played this session.
        ushort usTemp = 0;

        if (CSingleton<CGlobalUI>.Instance.m_EMapLevel == CGlobalUI.E_DIFFICULT.hard)
        {
            usTemp = 1;
        }

        if (CSingleton<CGlobalUI>.Instance.m_nCurrentPlayerGameMapID > 0)
        {
            usTemp = 1;
        }


        // With no saved last map, the character goes to stage usTemp of this tab's world. An
        // uncleared last map puts it on stage 1 of that map's world, and a cleared one on that
        // map's own button.
        if (0 == nIndex)
        {
            strObj = m_Parent.SbString("Btt_mission", usTemp, i);
        }
        else
        {
            CMapControl Control = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);

            stMapInfo kMapInfo = Control.GetMapInfo(nIndex);

            if (Control.MapClearInfo.ContainsKey(kMapInfo.nIndex) == false)
            {
                strObj = m_Parent.SbString("Btt_mission", 1, kMapInfo.nWorldIndex);
            }
            else
            {
                strObj = m_Parent.SbString("Btt_mission", kMapInfo.nStageIndex, kMapInfo.nWorldIndex);
            }
        }

        // Needs go from Start and an existing target button; the character sits at local offset z
        // = -100 under that button.
        go.transform.parent = m_Parent.GetUI(strObj).transform;
        CDefine.vCacheValue.x = 0.0f;
        CDefine.vCacheValue.y = 0.0f;
        CDefine.vCacheValue.z = -100.0f;
        go.transform.localPosition = CDefine.vCacheValue;
        // Activates only the panel for tab i among tabs 1 to 3.
        for (ushort j = 1; j < 4; j++)
        {
            m_Parent.ActiveUI(m_Parent.SbString("demong_stage", j, "_set(Clone)", j), (j == i));
        }
    }

    /// <summary>
    /// Values outside 1 to 3 leave every highlight unchanged.
    /// </summary>
    void SetSelectedButton(ushort usEvent)
    {
        switch (usEvent)
        {
            case 1:
                m_Parent.ActiveUI("seleted_tab_normal", true, true);
                m_Parent.ActiveUI("seleted_tab_hard", false, true);
                m_Parent.ActiveUI("seleted_tab_hell", false, true);
                break;
            case 2:
                m_Parent.ActiveUI("seleted_tab_normal", false, true);
                m_Parent.ActiveUI("seleted_tab_hard", true, true);
                m_Parent.ActiveUI("seleted_tab_hell", false, true);
                break;
            case 3:
                m_Parent.ActiveUI("seleted_tab_normal", false, true);
                m_Parent.ActiveUI("seleted_tab_hard", false, true);
                m_Parent.ActiveUI("seleted_tab_hell", true, true);
                break;
            default:
                break;
        }
    }
}
