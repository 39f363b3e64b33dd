using System;
using System.Reflection;
using UnityEngine;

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
