/*
 * Shows a popup listing relic rewards for either normal or hard maps. Start first clears and saves
 * the hero's mission-mark alarm and makes sure the popup panel exists. It then wires the close and
 * tab buttons and opens the tab chosen in CGlobalUI. Each tab handler stores the relic type,
 * resets every slot to a locked state, and then fills slots in order from the relic table. Each
 * map's clear result, or for map 10117 the hero's summed skill levels, decides which slots get a
 * badge, an option text and stars.
 */
using UnityEngine;

public class CChildMissionMarkUI : CChildUI
{
	/// <summary>
	/// Tab selector, 1 for normal and 2 for hard; DisplayRelic compares it with each map's
	/// nWorldIndex, and ResetRelic uses it to decide the slot count.
	/// </summary>
	private ushort eRelicType = 1;
	void OnDestroy()
	{
	}
	void Awake()
	{
	}
	void Start()
	{
		if (CSingleton<CClient>.Instance.eUser.eUserInfo.mainHero.bOnAlarmMissionMark)
		{
			CSingleton<CClient>.Instance.eUser.eUserInfo.mainHero.bOnAlarmMissionMark = false;
			CSingleton<CFileControl>.Instance.SaveFile(false, false);
		}
		m_Parent.ActiveUI("new_mark_mission", CSingleton<CClient>.Instance.eUser.eUserInfo.mainHero.bOnAlarmMissionMark, true);
		// Unity appends "(Clone)" to instantiated objects, so this check stops a second copy of
		// the panel being created when one is already attached.
		if (m_Parent.GetUI("popup_hunter_mark_Panel(Clone)") == null)
		{
			GameObject _new_popup_mark = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_hunter_mark_Panel"));
			m_Parent.AddDynamicUI(_new_popup_mark.transform, "Anchor", "");
			m_Parent.AddPopupUI(_new_popup_mark.name, EChildID.missionMark);
		}

		m_Parent.EditButtonLinkScript("Btt_close", m_Parent, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction("Btt_close", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);

		// Button messages are bound by method name, so renaming DisplayNormal or DisplayHard
		// breaks these tabs.
		m_Parent.EditButtonLinkScript("Btt_relic_normal", this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction("Btt_relic_normal", "DisplayNormal", UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkScript("Btt_relic_hard", this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction("Btt_relic_hard", "DisplayHard", UIButtonMessage.Trigger.OnClick);

		// A choiceItem of 0 opens the normal tab, and any other value opens the hard tab.
		if (CSingleton<CGlobalUI>.Instance.choiceItem == 0)
			DisplayNormal();
		else
			DisplayHard();
	}

	// Update is called once per frame
	void Update()
	{
	}
	private void DisplayNormal()
	{
		// This must be set before ResetRelic, which reads it to decide whether slot 8 is shown.
		eRelicType = 1;
		m_Parent.ActiveUI("seleted_tab_normal", true, true);
		m_Parent.ActiveUI("seleted_tab_hard", false, true);
		ResetRelic();
		DisplayRelic();
	}
	private void DisplayHard()
	{
		eRelicType = 2;
		m_Parent.ActiveUI("seleted_tab_normal", false, true);
		m_Parent.ActiveUI("seleted_tab_hard", true, true);
		ResetRelic();
		DisplayRelic();
	}
	private void ResetRelic()
	{
		byte Max_Relic_Garage = 7;
		// For example, on the normal tab with character 0 there are 8 slots, while the hard tab or
		// character 4 gives 7 slots and hides relic8.
		bool isHaveExtraSlot = !(eRelicType == 2 || CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo == 4);
		m_Parent.ActiveUI("relic" + 8, isHaveExtraSlot, true);
		if (isHaveExtraSlot)
			Max_Relic_Garage = 8;
		// Each slot goes back to locked with no badge, option or stars, so DisplayRelic only needs
		// to switch on what was earned; the names come out as relic01 to relic08.
		for (byte i = 1; i <= Max_Relic_Garage; i++)
		{
			m_Parent.ActiveUI("Rank_lock_" + i, true, true);
			m_Parent.ActiveUI("slot_back" + i, true, true);
			m_Parent.ActiveUI("item_option_" + i, false, true);
			m_Parent.ActiveUI("Rank_badge_" + i, false, true);
			for (int j = 1; j <= 3; j++)
			{
				m_Parent.ActiveUI("relic0" + i + "_star0" + j, false, true);
				m_Parent.ActiveUI("relic0" + i + "_starback0" + j, false, true);
			}
		}
	}
	private void DisplayRelic()
	{
		CItemControl itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ITEM_CONTROL);
		CMapControl mapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
		CLanguageControl ccLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		CCharacter MyCharInfo = CSingleton<CClient>.Instance.eUser.eUserInfo.mainHero;
		string Primary_Title = string.Empty;
		// This is the prefix text used only for slot 8; any character number not listed here
		// leaves it empty.
		switch (CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo)
		{
			case 0:
				Primary_Title = ccLangControl.GetText(10000023);
				break;
			case 1:
				Primary_Title = ccLangControl.GetText(10000024);
				break;
			case 2:
				Primary_Title = ccLangControl.GetText(10000025);
				break;
			case 3:
				Primary_Title = ccLangControl.GetText(10000172);
				break;
			case 5:
				Primary_Title = ccLangControl.GetText(10000291);
				break;
		}
		int i = 1;
		// i is the slot number, following the key order of the table; maps skipped by the two
		// filters below do not use up a slot.
		foreach (int MapIndex in itemControl.getRelicTable.Keys)
		{
			stMapInfo m_stmapinfo = mapControl.GetMapInfo(MapIndex);
			if (m_stmapinfo.nRewardIndex==0)
				continue;
			else if (m_stmapinfo.nWorldIndex != eRelicType)
				continue;
			bool isRelicComplete=false;
			byte isRelicRating=0;
			if (i == 8)
			{
				// Entry 4 of the map's relic table supplies the name whatever rating was earned;
				// slot 8 adds the character prefix.
				m_Parent.EditUILabelText("item_name_" + i, Primary_Title + ccLangControl.GetText(itemControl.getRelicTable[MapIndex][4].NameCode));
			}
			else
			{
				m_Parent.EditUILabelText("item_name_" + i, itemControl.getRelicTable[MapIndex][4].NameCode);
			}
			// Map 10117 is rated by the hero's total skill levels: a total of 1, 2 or 3 gives
			// rating 4, 5 or 6. For example, levels 1, 1 and 0 give rating 5. Any other total
			// keeps the slot locked.
			if (MapIndex == 10117)
			{
				if (MyCharInfo.SkillLevel==null)
					MyCharInfo.SetDefaultSkillLevel();
				byte SkillCount = 0;
				foreach (int KeyIndex in MyCharInfo.SkillLevel.Keys)
				{
					SkillCount += MyCharInfo.SkillLevel[KeyIndex];
				}
				switch (SkillCount)
				{
					case 3:
						isRelicComplete = true;
						isRelicRating = 6;
						break;
					case 2:
						isRelicComplete = true;
						isRelicRating = 5;
						break;
					case 1:
						isRelicComplete = true;
						isRelicRating = 4;
						break;
				}
				if (!isRelicComplete)
				{
					i++;
					continue;
				}
			}
			// For map 10117 the skill-based rating stands unless MapClearInfo also holds that map,
			// in which case the clear data replaces it.
			if (mapControl.MapClearInfo.ContainsKey(MapIndex) || MapIndex == 10117)
			{
				if (mapControl.MapClearInfo.ContainsKey(MapIndex))
				{
					isRelicComplete = mapControl.MapClearInfo[MapIndex].IsClear;
					isRelicRating = (byte)mapControl.MapClearInfo[MapIndex].result;
				}
				// A rating below 4 leaves the slot in its reset, locked state.
				if (isRelicRating < 4)
				{
					i++;
					continue;
				}
				m_Parent.ActiveUI("Rank_badge_" + i, isRelicComplete, true);
				m_Parent.ActiveUI("Rank_lock_" + i, !isRelicComplete, true);
				// The option text and stars appear only when the table has an entry for the exact
				// earned rating.
				if (isRelicComplete && itemControl.getRelicTable[MapIndex].ContainsKey(isRelicRating))
				{
					m_Parent.ActiveUI("relic0" + i + "_starback01", true, true);
					m_Parent.ActiveUI("relic0" + i + "_starback02", true, true);
					m_Parent.ActiveUI("relic0" + i + "_starback03", true, true);
					m_Parent.ActiveUI("relic0" + i + "_star01", true, true);
					m_Parent.ActiveUI("item_option_" + i, true, true);
					if (i == 8)
					{
						m_Parent.EditUILabelText("item_option_" + i, Primary_Title + ccLangControl.GetText(itemControl.getRelicTable[MapIndex][isRelicRating].OptionCode));
						// Slot 8 uses a sprite for each character, named relic_cha_ followed by
						// the character number, in place of the table's icon.
						m_Parent.EditUISprite("Rank_badge_" + i, "relic_cha_" + CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo);
					}
					else
					{
						m_Parent.EditUILabelText("item_option_" + i, ccLangControl.GetText(itemControl.getRelicTable[MapIndex][isRelicRating].OptionCode));
						m_Parent.EditUISprite("Rank_badge_" + i, itemControl.getRelicTable[MapIndex][isRelicRating].IconFile);
					}
					// star01 is always lit here; SS adds stars 2 and 3, S adds star 2 only, and
					// any other rating leaves both hidden.
					switch ((CUserInfo.e_MapResult)isRelicRating)
					{
						case CUserInfo.e_MapResult.SS:
							m_Parent.ActiveUI("relic0" + i + "_star02", true, true);
							m_Parent.ActiveUI("relic0" + i + "_star03", true, true);
							break;
						case CUserInfo.e_MapResult.S:
							m_Parent.ActiveUI("relic0" + i + "_star02", true, true);
							m_Parent.ActiveUI("relic0" + i + "_star03", false, true);
							break;
						case CUserInfo.e_MapResult.A:
							m_Parent.ActiveUI("relic0" + i + "_star02", false, true);
							m_Parent.ActiveUI("relic0" + i + "_star03", false, true);
							break;
					}
				}
			}
			i++;
		}
	}
}
