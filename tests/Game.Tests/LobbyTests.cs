using System;
using System.IO;
using System.Xml;
using UnityEngine;
using Xunit;
using static PlayerSteps;

// The lobby (Main scene, CMainUI) and the child screens it opens, played through the Player's commands as a user
// types them; results are read from the objects, the stand-ins and the save files.
public class LobbyTests
{
	private string m_strDataPath;

	// The user's way in: the title loads the tables and the save, its login button enters the lobby. A restart
	// comes back to the same folder with a fresh client, which reads the save there.
	private void EnterLobby(bool bRestart = false)
	{
		if (!bRestart)
			m_strDataPath = NewFolder("LobbyTests");
		PlayerSteps.EnterLobby(m_strDataPath);
	}

	[Fact]
	public void LobbyGivesTheEventGoldOnceShowsTheStatusAndGoesBackToTitle()
	{
		// A new user's lobby shows the attention panel; its "don't show again" box is ticked.
		EnterLobby();
		Assert.True(Find("popup_attention_Panel(Clone)").activeInHierarchy);
		Play("click attention_Checkbox");
		Play("click Btt_attention_ok");
		Assert.Null(Find("popup_attention_Panel(Clone)"));
		int nGold = User.nGold;

		Play("click Btt_event_gold");
		Assert.Equal(nGold + 200000, User.nGold);
		Assert.Equal("200,000 " + Text((int)E_LANG.ID_UITEXT_EH_BTT_SHOW_BUFFLIST_35355), Label("event_Gold_num"));
		Assert.Equal((nGold + 200000).ToString(), Save(m_strDataPath).SelectSingleNode("//mainValue/@iGold").Value);
		Play("click Btt_popup_event_gold");
		Assert.False(Find("Btt_event_gold").activeInHierarchy);

		// The status panel shows the hero's figures; its button slides it shut and open again.
		Assert.Equal(string.Format("{0:#,0}", Mathf.RoundToInt(User.GetMainPlayer().MaxHP)), Label("playHP"));
		Assert.True(Find("txt_group").activeInHierarchy);
		Play("click Btt_status");
		Assert.False(Find("txt_group").activeInHierarchy);
		Play("wait 1");
		Play("click Btt_status");
		Play("wait 1");
		Assert.True(Find("txt_group").activeInHierarchy);

		Play("key Escape");
		Assert.Equal(Text((int)E_LANG.ID_UITEXT_EH_BTT_POPUP_SET_OK_NO_OK_35016), Label("txt_popup_set_ok_no_contents"));
		Play("click Btt_popup_set_ok_no_ok");
		Play("wait 0.5");
		Assert.Equal("Title", Engine.SceneName);

		// After a restart the gold is not paid again and the panel stays shut.
		EnterLobby(true);
		Assert.Equal(nGold + 200000, User.nGold);
		Assert.False(Find("Btt_event_gold").activeInHierarchy);
		Assert.Null(Find("popup_attention_Panel(Clone)"));
	}

	[Fact]
	public void SelectMissionRefusesALockedDifficultyAndStartsAnOpenStage()
	{
		EnterLobby();

		Play("click Btt_go_mission");
		Assert.True(Find("seleted_tab_normal").activeInHierarchy);
		Play("click Btt_hard");
		Assert.True(Find("seleted_tab_normal").activeInHierarchy);
		Assert.False(Find("seleted_tab_hard").activeInHierarchy);
		Assert.False(Find("Btt_mission11").GetComponent<UIButton>().isEnabled);

		Play("click Btt_mission01");
		Assert.Equal(10110, User.GetLastSelectMap(1));
		Assert.Equal(10110, CSingleton<CGlobalUI>.Instance.m_nCurrentPlayerGameMapID);
		Assert.Equal(CDefine.SCENENAME_GAMEPLAY, Engine.SceneName);
	}

	[Fact]
	public void OptionsSaveTheMusicSwitchInTheAccountAndReadItBack()
	{
		EnterLobby();
		COptionControl cOption = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);

		Play("click Btt_option");
		Play("click BGM_Checkbox02");
		Assert.Equal(COptionControl.E_SOUND.SOUND_OFF, cOption.Sound);
		Assert.Equal(((byte)COptionControl.E_SOUND.SOUND_OFF).ToString(), Save(m_strDataPath, "account.lkt").SelectSingleNode("//save/@bgm").Value);

		// A new run on the same folder makes the controls anew and reads the account back at the patch screen.
		PlayerSteps.Restart(m_strDataPath);
		COptionControl cRead = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
		Assert.Equal(COptionControl.E_SOUND.SOUND_OFF, cRead.Sound);
	}

	// The guest logout's OK restarts the game from its first scene: the start screen runs from its logos to the terms
	// (this user came in without them), then on to the title.
	[Fact]
	public void OptionsGuestLogoutRestartsTheGameFromItsFirstScene()
	{
		EnterLobby();
		Play("click Btt_option");
		Play("click Btt_guest_logout");
		Play("click Btt_popup_set_ok_no_ok");
		Play("click Btt_popup_set_ok");
		Play("wait 5");
		Assert.Equal(CDefine.SCENENAME_PATCH, Engine.SceneName);
		Assert.True(Find("term_Panel").activeInHierarchy);
		Play("click terms_Checkbox");
		Play("click users_Checkbox");
		Play("click Btt_account_ok");
		Play("wait 3");
		Assert.Equal(CDefine.SCENENAME_TITLE, Engine.SceneName);
	}

	[Fact]
	public void GachaUpgradesAnItemForGoldOrAsksForGold()
	{
		// A new player lacks the upgrade's gold: asked for gold.
		EnterLobby();
		byte byLevel = User.GetUpgradeLevel(101);
		Play("click Btt_shop");
		Assert.Equal("Lv." + (byLevel + 1), Label("gacha_Lv101"));
		Play("click Btt_shop_gacha101");
		Assert.Equal(Text(10006060), Label("txt_popup_set_ok_contents"));
		Assert.Equal(byLevel, User.GetUpgradeLevel(101));
		Play("click Btt_popup_set_ok");

		// With the event's gold it upgrades.
		Play("click Btt_event_gold");
		Play("click Btt_popup_event_gold");
		int nGold = User.nGold;
		Play("click Btt_shop");
		Play("click Btt_shop_gacha101");
		// The upgrade's effect plays out and leaves no exception in the log.
		TextWriter stdout = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			Play("click Btt_shop_buy_item_upgrade");
			Play("wait 2");
		}
		finally
		{
			Console.SetOut(stdout);
		}
		Assert.DoesNotContain("Exception", log.ToString());
		Assert.Null(Find("Equipment_up_set(Clone)"));
		Assert.Equal(byLevel + 1, User.GetUpgradeLevel(101));
		Assert.True(User.nGold < nGold);
		Assert.Equal("Lv." + (byLevel + 2), Label("gacha_Lv101"));
		Assert.Equal((byLevel + 1).ToString(), Save(m_strDataPath).SelectSingleNode("//shopItem[@iIndex='101']/@btLevel").Value);
	}

	[Fact]
	public void ShopsListGoldPacksAndSellTheRenameTicketForGold()
	{
		EnterLobby();
		CMainUI cMain = (CMainUI)CSceneTable.m_Screen;
		Play("click Btt_event_gold");
		Play("click Btt_popup_event_gold");
		int nGold = User.nGold;

		Play("click Btt_shop");
		Play("click Btt_shop_main_gold");
		Assert.NotNull(cMain.GetChildUI(CChildUI.EChildID.shopGold));
		Assert.Equal("+500\n보너스 추가", Label("bonus302"));
		Assert.Equal("￦5,500", Label("cash302"));

		// The ring tab takes the shared shop frame over; the rename ticket is paid in gold and asks for the new name.
		Play("click Btt_shop_main_ring");
		Assert.Null(cMain.GetChildUI(CChildUI.EChildID.shopGold));
		Assert.NotNull(Find("shop_ring_element(Clone)501"));
		Play("click Btt_buy_cash601");
		Play("click Btt_buy_item_Q_ok_upgrade");
		Assert.Equal(nGold - 50000, User.nGold);
		Assert.Equal((nGold - 50000).ToString(), Save(m_strDataPath).SelectSingleNode("//mainValue/@iGold").Value);
		Assert.True(Find("popup_nickname_Panel(Clone)").activeInHierarchy);
	}

	[Fact]
	public void MissionMarkShowsTheRelicsOfEachDifficulty()
	{
		EnterLobby();

		Play("click Btt_mission_mark");
		Assert.True(Find("popup_hunter_mark_Panel(Clone)").activeInHierarchy);
		Assert.True(Find("seleted_tab_normal").activeSelf);
		Assert.False(Find("new_mark_mission").activeSelf);

		// Each relic's name from its item row, cleared or not.
		Assert.Equal(Text(20000501), Label("item_name_1"));
		Assert.Equal(Text(20000501), Label("item_name_2"));

		Play("click Btt_relic_hard");
		Assert.False(Find("seleted_tab_normal").activeSelf);
		Assert.True(Find("seleted_tab_hard").activeSelf);
	}

	[Fact]
	public void NoticeShareAndChatOpenFromTheLobby()
	{
		EnterLobby();

		Play("click Btt_notice");
		Assert.True(WebMediator.m_bShown);
		Assert.Equal("https://game.nanoo.so/DemongHunter", WebMediator.m_strUrl);
		Play("click Btt_notice_close");
		Assert.False(WebMediator.m_bShown);

		Play("click Btt_share");
		AndroidJavaObject.stCall call = AndroidJavaObject.m_listCall[AndroidJavaObject.m_listCall.Count - 1];
		Assert.Equal("requestShare", call.m_strMethod);
		Assert.StartsWith(Text((int)E_LANG.ID_UITEXT_EH_BTT_SHARE_35361), (string)call.m_arrArg[2]);

		// The chat button opens the chat input and shuts it again.
		Play("click Btt_chat");
		Assert.True(Find("ChatInput").activeInHierarchy);
		Play("click Btt_chat");
		Assert.False(Find("ChatInput").activeInHierarchy);
	}

	// Select mission on a fresh save: no stage has its clear mark and an area button takes its area; once the first
	// stage is won by play, its mark shows and no other.
	[Fact]
	public void SelectMissionMarksOnlyClearedStagesAndTakesAnArea()
	{
		EnterLobby();
		ClearTutorial();
		Play("click Btt_go_mission");
		foreach (string strMark in new[] { "txt_clear01", "txt_clear11", "txt_clear21", "txt_clear31" })
			Assert.False(Find(strMark).activeInHierarchy, strMark);
		Play("click Btt_stage2");
		Assert.Equal(2, CSingleton<CGlobalUI>.Instance.m_eNowArea);
		Play("click Btt_map_select_close");
		WinFromSelectMission("Btt_mission01");
		HomeFromResult();
		Play("click Btt_go_mission");
		Assert.True(Find("txt_clear01").activeInHierarchy);
		Assert.False(Find("txt_clear11").activeInHierarchy);
	}

	[Fact]
	public void AMemberCarriesTheTimedGoldAndATapOnItGivesItAndRestartsTheTime()
	{
		// A new hunter clears stage 100 by play (the lobby's members come with it); the timed gold taken four hours
		// ago (it comes every three): written by the game, then read by a fresh client.
		EnterLobby();
		ClearFirstStages();
		User.eReceivedGoldTime = DateTime.Now.AddHours(-4);
		CSingleton<CFileControl>.Instance.SaveFile(false, false);
		EnterLobby(true);
		Play("wait 1");

		// Three members walk the lobby (cards 2 to 4); the last one made carries the item.
		GameObject goItem = Find("dumpItem");
		Assert.True(goItem.activeInHierarchy);
		string strMember = goItem.transform.parent.name;
		Assert.StartsWith("demong_mem", strMember);
		int nMembers = 0;
		foreach (GameObject go in Engine.Objects())
			nMembers += go.name.StartsWith("demong_mem") && go.activeInHierarchy ? 1 : 0;
		Assert.Equal(3, nMembers);
		int nGold = User.nGold;
		int nCalls = AndroidJavaObject.m_listCall.Count;

		Play("click " + strMember);
		// The tap's release is the last touch, from which the lobby's idle comments count.
		Assert.InRange(Time.time - CSingleton<CInput>.Instance.GetLastTouchTime(), 0f, 1f);
		int nGiven = User.nGold - nGold;
		Assert.True(nGiven == User.mainHero.rank * 50 || nGiven == User.mainHero.rank * 50 + 100, "gold given " + nGiven);
		Assert.False(goItem.activeInHierarchy);
		Assert.True(User.GetRemineReceivedGoldTime() > 3 * 3600 * 1000 - 60 * 1000);
		XmlDocument save = Save(m_strDataPath);
		Assert.Equal(User.nGold.ToString(), save.SelectSingleNode("//mainValue/@iGold").Value);
		DateTime dtSaved = DateTime.ParseExact(save.SelectSingleNode("//mainValue/@dtReceivedGoldTime").Value, "yyMMddHHmmss", null);
		Assert.True(Math.Abs((DateTime.Now - dtSaved).TotalMinutes) < 1);
		// The reminder for the next reward is asked of the phone: in three hours.
		AndroidJavaObject.stCall call = AndroidJavaObject.m_listCall.FindLast(c => c.m_strMethod == "requestAlarm");
		Assert.True(AndroidJavaObject.m_listCall.LastIndexOf(call) >= nCalls);
		Assert.Equal(60 * 180, call.m_arrArg[3]);

		// The item waits for the next three hours: another tap gives nothing.
		Play("click " + strMember);
		Assert.Equal(nGold + nGiven, User.nGold);
	}
}
