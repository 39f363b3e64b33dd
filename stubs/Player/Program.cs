// The Player: plays the game headless. Loads Patch, then reads commands from standard input, one a line:
// scene NAME | wait SECONDS | send METHOD [SENDER] | click NAME | type NAME TEXT | key KEY | stick X Y | show | quit
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class CPlayer
{
	public static void Main()
	{
		Start(Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "save"));
		string strLine;
		while ((strLine = Console.ReadLine()) != null && Command(strLine))
		{
		}
	}

	// Starts the game as the player does: the save folder, then the Patch scene. Tests start it the same way.
	public static void Start(string strDataPath)
	{
		Engine.Reset();
		Application.persistentDataPath = strDataPath;
		Directory.CreateDirectory(strDataPath);
		Engine.SceneLoader = CSceneTable.Load;
		Engine.LoadScene("Patch");
		Engine.Run(1f);
	}

	// One typed command; false on quit (typed, or the game's Application.Quit).
	public static bool Command(string strLine)
	{
		string[] aWords = strLine.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (aWords.Length == 0)
			return true;
		Console.WriteLine("> " + strLine.Trim());
		if (aWords[0] == "quit" || Engine.HasQuit)
			return false;
		try
		{
			Command(aWords);
		}
		catch (Exception e)
		{
			Console.WriteLine("Player: " + e.Message);
		}
		return !Engine.HasQuit;
	}

	private static void Command(string[] aWords)
	{
		string strArg = aWords.Length > 1 ? aWords[1] : null;
		switch (aWords[0])
		{
			case "scene":
				LoadScene(strArg);
				return;
			case "wait":
				Engine.Run(float.Parse(strArg, CultureInfo.InvariantCulture));
				return;
			case "send":
				Send(strArg, aWords.Length > 2 ? aWords[2] : null);
				break;
			case "click":
				Click(Find(strArg));
				break;
			case "type":
				TypeText(Find(strArg), aWords.Length > 2 ? aWords[2] : string.Empty);
				break;
			case "key":
				Engine.KeyDown(int.TryParse(strArg, out int iKey) ? (KeyCode)iKey : Enum.Parse<KeyCode>(strArg, true));
				break;
			case "stick":
				Stick(aWords);
				break;
			case "show":
				Show();
				return;
			default:
				Console.WriteLine("Player: unknown command " + aWords[0]);
				return;
		}
		Engine.Frame();
	}

	// A scene typed while a screen is up loads as the screen's own LoadScene does (the client goes on); with none, at once.
	private static void LoadScene(string strScene)
	{
		if (!(CSceneTable.m_Screen is CUI ui))
		{
			Engine.LoadScene(strScene);
			return;
		}
		ui.StartCoroutine(ui.LoadScene(strScene, 0f));
		for (int i = 0; i < 3 && Engine.SceneName != strScene; ++i)
			Engine.Frame();
		if (Engine.SceneName != strScene)
			Console.WriteLine("Player: the screen " + Engine.SceneName + " did not load " + strScene);
	}

	// The newest active object of that name (a popup opened last is on top).
	private static GameObject Find(string strName)
	{
		for (int i = Engine.Objects().Count - 1; i >= 0; --i)
		{
			GameObject go = Engine.Objects()[i];
			if (go.name == strName && go.activeInHierarchy)
				return go;
		}
		throw new Exception("no active object " + strName);
	}

	// A button's message to the screen script, as UIButtonMessage sends it (the sender's GameObject as argument).
	private static void Send(string strMethod, string strSender)
	{
		if (CSceneTable.m_Screen == null)
			throw new Exception("no screen script in scene " + Engine.SceneName);
		GameObject goSender = null;
		if (strSender != null)
		{
			goSender = GameObject.Find(strSender);
			if (goSender == null)
			{
				goSender = new GameObject(strSender);
				Object.Destroy(goSender);
			}
		}
		CSceneTable.m_Screen.gameObject.SendMessage(strMethod, goSender, SendMessageOptions.RequireReceiver);
	}

	// What NGUI's UICamera sends to a touched object. An object in the world (no UIButtonMessage, a collider to hit) is
	// tapped on the screen where the main camera sees it.
	private static void Click(GameObject go)
	{
		if (go.GetComponent<UIButtonMessage>() == null && go.GetComponentInChildren<Collider>() != null && Camera.main != null)
		{
			Vector3 vScreen = Camera.main.WorldToScreenPoint(go.transform.position);
			Input.Tap(new Vector2(vScreen.x, vScreen.y));
			Engine.Frame();
			return;
		}
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	private static void TypeText(GameObject go, string strText)
	{
		Component c = Part(go, "UIInput") ?? Part(go, "UILabel");
		if (c == null)
			throw new Exception(go.name + " has no UIInput or UILabel");
		Member(c, "text", strText);
	}

	private static void Stick(string[] aWords)
	{
		string[] aXY = aWords.Length > 2 ? (aWords[1] + " " + aWords[2]).Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0];
		if (aXY.Length < 2)
			throw new Exception("stick X Y");
		Vector2 v = new Vector2(float.Parse(aXY[0], CultureInfo.InvariantCulture), float.Parse(aXY[1], CultureInfo.InvariantCulture));
		foreach (GameObject go in Engine.Objects())
		{
			Component c = go.activeInHierarchy ? Part(go, "UIJoystick") : null;
			if (c != null)
			{
				Member(c, "position", v);
				// One finger on the stick while it is pushed, none when it is let go.
				Member(c, "tabCount", v == Vector2.zero ? 0 : 1);
			}
		}
	}

	private static void Show()
	{
		Console.WriteLine("scene: " + Engine.SceneName);
		foreach (GameObject go in Engine.Objects())
		{
			if (go.activeInHierarchy && go.name.StartsWith("popup"))
				Console.WriteLine("popup: " + go.name);
		}
		foreach (GameObject go in Engine.Objects())
		{
			Component c = go.activeInHierarchy ? Part(go, "UILabel") : null;
			if (c != null)
				Console.WriteLine("label: " + go.name + " = " + Member(c, "text", null));
		}
	}

	private static Component Part(GameObject go, string strType)
	{
		System.Type type = Engine.FindComponentType(strType);
		return type == null ? null : go.GetComponent(type);
	}

	// Reads a field or property, or sets it when a value is given.
	private static object Member(Component c, string strName, object value)
	{
		const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		PropertyInfo pi = c.GetType().GetProperty(strName, FLAGS);
		FieldInfo fi = pi == null ? c.GetType().GetField(strName, FLAGS) : null;
		if (value != null)
		{
			pi?.SetValue(c, value);
			fi?.SetValue(c, value);
		}
		return pi != null ? pi.GetValue(c) : fi?.GetValue(c);
	}
}
