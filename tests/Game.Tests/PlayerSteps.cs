using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

// The engine is one static world: tests take turns in it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
// Every test fails when an exception reaches the engine's log during it.
[assembly: CNoLoggedException]

internal sealed class CNoLoggedException : BeforeAfterTestAttribute
{
	public override void Before(MethodInfo methodUnderTest)
	{
		Engine.LoggedExceptions.Clear();
	}

	public override void After(MethodInfo methodUnderTest)
	{
		Assert.True(Engine.LoggedExceptions.Count == 0, "the engine logged: " + string.Join("\n", Engine.LoggedExceptions));
	}
}

// The steps the tests share: a new run of the game on a save folder, the title's way into the lobby and the
// lobby's way into a stage, and what a user reads on the screen.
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

	// Runs a test on its own thread from a restart on a fresh save folder, so a load that never ends fails it
	// instead of stopping the run; what the game printed goes to the test's output, and the next test finds no
	// user of this one.
	internal static void RunOnThread(ITestOutputHelper output, string strTest, Action<string> test)
	{
		StringWriter log = new StringWriter();
		TextWriter stdout = Console.Out;
		string strFolder = NewFolder(strTest);
		Task run = Task.Run(() =>
		{
			Console.SetOut(log);
			Restart(strFolder);
			test(strFolder);
		});
		try
		{
			Assert.True(run.Wait(TimeSpan.FromMinutes(2)), strTest + " did not finish in two minutes");
		}
		finally
		{
			if (run.IsCompleted)
				NewClient();
			Console.SetOut(stdout);
			output.WriteLine(log.ToString());
			if (Directory.Exists(strFolder))
				Directory.Delete(strFolder, true);
		}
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

	// A new run from the save folder (fresh client singletons), the title, its play button: the lobby.
	internal static void EnterLobby(string strFolder)
	{
		Restart(strFolder);
		ToLobby();
		Assert.Equal(CDefine.SCENENAME_MAIN, Engine.SceneName);
	}

	// From the title, the lobby's mission button and its first open mission (10110), played with that hero (a hero
	// other than the first chosen with the character screen's next and select buttons); the stage's tutorial pages
	// are read as they come.
	internal static void ToStage(int nHero = 0)
	{
		ToLobby();
		if (nHero != User.nCharacterNo)
		{
			CPlayer.Command("scene Character");
			CPlayer.Command("wait 3");
			for (int i = 0; i < nHero; ++i)
			{
				CPlayer.Command("click Btt_next");
				CPlayer.Command("wait 1");
			}
			CPlayer.Command("click Btt_select");
			CPlayer.Command("wait 2");
		}
		CPlayer.Command("click Btt_go_mission");
		CPlayer.Command("click Btt_mission01");
		WaitStage();
	}

	// A stage started: its scene loads, its tutorial page (if any) is read, and it plays.
	internal static void WaitStage()
	{
		for (int i = 0; i < 20 && Engine.SceneName != CDefine.SCENENAME_GAMEPLAY; ++i)
			CPlayer.Command("wait 0.1");
		Assert.Equal(CDefine.SCENENAME_GAMEPLAY, Engine.SceneName);
		for (int i = 0; i < 10; ++i)
		{
			CPlayer.Command("wait 0.5");
			ClearTutorial();
		}
		Assert.Equal(CState.E_EVENT_STATES.ESTATE_PLAYING, CSingleton<CState>.Instance.debug_current_state);
	}

	// The user's taps on the open tutorial page's button until the page closes: a page takes a tap only once
	// more than a second, counted in whole seconds, has passed on the wall clock (CClock).
	internal static void ClearTutorial()
	{
		for (int i = 0; i < 100 && IsActive("Btt_tutorial_ok"); ++i)
		{
			Thread.Sleep(50);
			CPlayer.Command("click Btt_tutorial_ok");
		}
		Assert.False(IsActive("Btt_tutorial_ok"));
	}

	internal static CUnitManager UnitManager
	{
		get { return (CUnitManager)CSingletonMono<CGamePlay>.Instance.Manager(CManager.EManagerID.MI_UNIT_MANAGER); }
	}

	// The attack button until the unit dies: the hero dashes to it and swings (each press a little game time).
	internal static void AttackUntilDead(CUnit unit)
	{
		for (int i = 0; i < 300 && !unit.die; ++i)
		{
			CPlayer.Command("send EH_btn_OnPress_Attack0");
			CPlayer.Command("wait 0.2");
		}
		Assert.True(unit.die, "the attacks did not kill it");
	}

	// Attacks kill the monsters in turn (tutorial pages read as they come) until the unit picked comes, which
	// is returned, or the stage ends.
	internal static CUnit AttackMonstersUntil(Predicate<CUnit> found)
	{
		CUnit hero = UnitManager.GetUserUnit();
		for (int t = 0; t < 60 && Engine.SceneName == CDefine.SCENENAME_GAMEPLAY; ++t)
		{
			foreach (CUnit unit in UnitManager.UnitList.ToArray())
			{
				if (found(unit))
					return unit;
				if (unit != hero && !unit.die && Engine.SceneName == CDefine.SCENENAME_GAMEPLAY)
					AttackUntilDead(unit);
			}
			ClearTutorial();
			CPlayer.Command("wait 0.5");
		}
		return null;
	}

	// Stage 10110 to its win by attacks: round one's goblins, then round two's wolf, until the result scene loads.
	// Gives the hero's HP as last seen in the stage.
	internal static float WinStage()
	{
		CUnit hero = UnitManager.GetUserUnit();
		float fHp = hero.UnitInfo.fHp;
		CMapManager mapMgr = (CMapManager)CSingletonMono<CGamePlay>.Instance.Manager(CManager.EManagerID.MI_MAP_MANAGER);
		AttackMonstersUntil(unit =>
		{
			Assert.False(unit.cardInfo.Card_index == 1002 && mapMgr.GetRound() == 1, "the wolf came before round two");
			fHp = unit == hero ? hero.UnitInfo.fHp : fHp;
			return false;
		});
		Assert.Equal(CDefine.SCENENAME_RESULT, Engine.SceneName);
		return fHp;
	}

	// The move stick pushed toward a point, along x and then along z (a drag moves one axis at a time), let go
	// after each push, until the hero is within that distance of it.
	internal static void WalkTo(CUnit hero, Func<Vector3> target, float fNear)
	{
		for (int i = 0; i < 60 && Vector3.Distance(hero.move.curPos, new Vector3(target().x, 0f, target().z)) > fNear; ++i)
		{
			Vector3 vDir = target() - hero.move.curPos;
			CPlayer.Command(Math.Abs(vDir.x) > fNear / 2f ? "stick " + Math.Sign(vDir.x) + " 0" : "stick 0 " + Math.Sign(vDir.z));
			CPlayer.Command("wait 0.1");
			CPlayer.Command("stick 0 0");
			CPlayer.Command("wait 0.2");
		}
	}

	// A stage from the lobby's select mission, won by play: the stage's button, then the attack button with the move
	// stick toward the nearest monster (as the user sees them), the tutorial's pages read as they come, until the result.
	internal static void WinFromSelectMission(string strButton)
	{
		ClearTutorial();
		CPlayer.Command("click Btt_go_mission");
		CPlayer.Command("click " + strButton);
		for (int i = 0; i < 30 && (Engine.SceneName == CDefine.SCENENAME_MAIN || Engine.SceneName == CDefine.SCENENAME_LOADING); ++i)
			CPlayer.Command("wait 0.1");
		for (int i = 0; i < 600 && Engine.SceneName != CDefine.SCENENAME_RESULT; ++i)
		{
			ClearTutorial();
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

	// Typed commands, each followed by a little game time for what it starts.
	internal static void Play(params string[] aCommands)
	{
		foreach (string strCommand in aCommands)
		{
			CPlayer.Command(strCommand);
			Engine.Run(0.2f);
		}
	}

	// Typed commands, one right after the other.
	internal static void Commands(params string[] aCommands)
	{
		foreach (string strCommand in aCommands)
			CPlayer.Command(strCommand);
	}

	// What the Player's `show` prints: the scene, the open popups, every visible label and its text.
	internal static string Show()
	{
		TextWriter old = Console.Out;
		StringWriter writer = new StringWriter();
		Console.SetOut(writer);
		try
		{
			CPlayer.Command("show");
		}
		finally
		{
			Console.SetOut(old);
		}
		return writer.ToString();
	}

	// A save file as the game wrote it in that folder (decrypted with the game's own key).
	internal static XmlDocument Save(string strFolder, string strFile = "link0.lkt")
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(Encoding.Default.GetString(CEncryptor.DecryptFileToByte(Path.Combine(strFolder, strFile), "SAVE_ENCRYPTION_KEY" + strFile)));
		return doc;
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

	// The text of the newest label of that name.
	internal static string Label(string strName)
	{
		return Find(strName).GetComponent<UILabel>().text;
	}

	// A new save folder for one test, under the temp folder.
	internal static string NewFolder(string strTest)
	{
		return Path.Combine(Path.GetTempPath(), strTest + "_" + Guid.NewGuid().ToString("N"));
	}

	internal static CUserInfo User
	{
		get { return CSingleton<CClient>.Instance.eUser.eUserInfo; }
	}

	internal static bool IsActive(string strName)
	{
		foreach (GameObject go in Engine.Objects())
		{
			if (go.name == strName && go.activeInHierarchy)
				return true;
		}
		return false;
	}

	internal static string Text(int nCode)
	{
		return ((CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL)).GetText(nCode);
	}
}
