using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Xunit;

// The steps the tests share: a new run of the game on a save folder, and the title's way into the lobby.
internal static class PlayerSteps
{
	// A fresh client: the singletons made anew (CSingleton<T>'s static field cleared), as a restart of the game.
	internal static void NewClient()
	{
		foreach (Type type in typeof(CClient).Assembly.GetTypes())
		{
			if (type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters && type.GetConstructor(Type.EmptyTypes) != null)
				typeof(CSingleton<>).MakeGenericType(type).GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}
	}

	// A restart on this save folder: a fresh client, then the Player starts.
	internal static void Restart(string strFolder)
	{
		NewClient();
		CPlayer.Start(strFolder);
	}

	// The title screen, once the client's tables are loaded.
	internal static void ToTitle()
	{
		CPlayer.Command("scene Title");
		for (int i = 0; i < 20 && !CSingleton<CClient>.Instance.IsControlLoadComplete(); ++i)
			CPlayer.Command("wait 0.5");
		CPlayer.Command("wait 1");
	}

	// The title's play button: the lobby.
	internal static void ToLobby()
	{
		ToTitle();
		CPlayer.Command("send EH_btn_Login Btt_play");
		CPlayer.Command("wait 1");
	}

	// A stage from the lobby's select mission, won by play: the stage's button, then the attack button with the move
	// stick toward the nearest monster (as the user sees them), the tutorial's pages read as they come, until the result.
	internal static void WinFromSelectMission(string strButton)
	{
		ReadTutorialPage();
		CPlayer.Command("click Btt_go_mission");
		CPlayer.Command("click " + strButton);
		for (int i = 0; i < 30 && (Engine.SceneName == CDefine.SCENENAME_MAIN || Engine.SceneName == CDefine.SCENENAME_LOADING); ++i)
			CPlayer.Command("wait 0.1");
		for (int i = 0; i < 600 && Engine.SceneName != CDefine.SCENENAME_RESULT; ++i)
		{
			ReadTutorialPage();
			CUnitManager unitMgr = CSingletonMono<CGamePlay>.Instance == null ? null : (CUnitManager)CSingletonMono<CGamePlay>.Instance.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
			CUnit hero = unitMgr == null ? null : unitMgr.GetUserUnit();
			CUnit monster = hero == null ? null : unitMgr.SearchToNearestEnemy(hero, false, true);
			Vector3 vWay = monster == null ? Vector3.zero : monster.move.curPos - hero.move.curPos;
			vWay.y = 0f;
			vWay = vWay.magnitude > 1.5f ? vWay.normalized : Vector3.zero;
			CPlayer.Command("stick " + vWay.x.ToString(CultureInfo.InvariantCulture) + " " + vWay.z.ToString(CultureInfo.InvariantCulture));
			CPlayer.Command("send EH_btn_OnPress_Attack0");
			CPlayer.Command("wait 0.3");
		}
		CPlayer.Command("stick 0 0");
		Assert.Equal(CDefine.SCENENAME_RESULT, Engine.SceneName);
		Assert.True(CSingleton<CClient>.Instance.m_Game.m_bIsSuccessStage);
	}

	// The result's home button, back to the lobby.
	internal static void HomeFromResult()
	{
		// The home button works once the result's popups and its experience bar are done.
		for (int i = 0; i < 30 && Engine.SceneName == CDefine.SCENENAME_RESULT; ++i)
		{
			CPlayer.Command("wait 1");
			CPlayer.Command("click Btt_reward_back_home");
		}
		CPlayer.Command("wait 2");
		Assert.Equal(CDefine.SCENENAME_MAIN, Engine.SceneName);
	}

	// A new player's first three stages won by play from the lobby, back in the lobby: 10110, the boss stage 10111 and
	// 100 (the lobby's members come with it).
	internal static void ClearFirstStages()
	{
		foreach (string strButton in new[] { "Btt_mission01", "Btt_mission11", "Btt_mission21" })
		{
			WinFromSelectMission(strButton);
			HomeFromResult();
		}
	}

	// A tutorial page that is up (it pauses the game) read: its OK button.
	internal static void ReadTutorialPage()
	{
		if (GameObject.Find("Btt_tutorial_ok") != null)
			CPlayer.Command("click Btt_tutorial_ok");
	}

	// A typed command, then a little game time for what it starts.
	internal static void Play(string strCommand)
	{
		CPlayer.Command(strCommand);
		Engine.Run(0.2f);
	}

	// The newest object of that name, active or not.
	internal static GameObject Find(string strName)
	{
		for (int i = Engine.Objects().Count - 1; i >= 0; --i)
		{
			if (Engine.Objects()[i].name == strName)
				return Engine.Objects()[i];
		}
		return null;
	}

	internal static string Text(int nCode)
	{
		return ((CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL)).GetText(nCode);
	}
}
