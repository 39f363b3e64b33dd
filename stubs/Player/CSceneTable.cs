// The Player's scene table: for each scene, the blank root objects the scripts look up by name and the scene's
// scripts (found by type name in the Game assembly), with the fields the Unity scene would have set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class CSceneTable
{
	private static readonly Dictionary<string, string[]> s_dicScripts = new Dictionary<string, string[]>
	{
		// The start scene also holds the push bridge, which stays across scenes (GCMManager keeps itself alive).
		{ "Patch", new[] { "GCMManager", "CPatchUI" } },
		{ "Title", new[] { "CTitleUI" } },
		{ "Main", new[] { "CMainUI" } },
		{ "Loading", new[] { "CLoadingUI" } },
		{ "result", new[] { "CResultUI" } },
		{ "Ending", new[] { "CEndingUI" } },
		{ "Character", new[] { "CCharacterUI" } },
	};
	private static readonly string[] s_aStageScripts = { "CGamePlay", "CGamePlayUI" };

	// Roots found by GameObject.Find in every scene, and in the lobby or a stage only.
	private static readonly string[] s_aRoots = { "AudioSource" };
	private static readonly string[] s_aMainRoots = { "Mapset", "arrow", "ArrowSocket" };
	private static readonly string[] s_aStageRoots = { "BackGround", "Terrain", "ModelPlayer", "ModelMissile", "CameraTarget" };

	// The message each button of Scenes/<scene>.prefab sends to the screen script (set in the Unity scene; the code
	// links the others itself).
	private static readonly Dictionary<string, string> s_dicMessages = new Dictionary<string, string>
	{
		{ "Btt_account_ok", "EH_btn_AccountOK" }, { "Btt_account_cancel", "EH_btn_AccountCancel" },
		{ "Btt_guest_login", "EH_btn_Login_Guest" }, { "Btt_play", "EH_btn_Login" }, { "Btt_normal", "EH_btn_Login" },
		{ "Btt_hard", "EH_btn_Login" }, { "Btt_hell", "EH_btn_Login" }, { "Btt_Update", "EH_btn_GoUpdate" },
		{ "Btt_skip", "EH_btn_skip" },
		{ "Btt_go_mission", "EH_btn_GoSelectMission" }, { "Btt_shop", "EH_btn_GoShopGacha" }, { "Btt_option", "EH_btn_GoOption" },
		{ "Btt_mission_mark", "EH_btn_GoMissionMark" }, { "Btt_status", "EH_btn_ViewStatus" }, { "Btt_notice", "EH_btn_Notice_Open" },
		{ "Btt_share", "EH_btn_ShareAndroid" },
		{ "Btt_prev", "EH_btn_Prev" }, { "Btt_next", "EH_btn_Next" }, { "Btt_select", "EH_btn_Select" }, { "Btt_buy", "EH_btn_buyPrice" },
		{ "Btt_gold", "EH_btn_buyGold" }, { "Btt_skin1", "EH_btn_Skin1" }, { "Btt_skin2", "EH_btn_Skin2" }, { "Btt_back", "EH_btn_GoMain" },
	};

	// The script the `send` command talks to: the scene's last script (its screen).
	public static MonoBehaviour m_Screen;

	public static void Load(string strScene)
	{
		bool bStage = !s_dicScripts.ContainsKey(strScene);
		Dictionary<string, GameObject> dicRoots = new Dictionary<string, GameObject>();
		GameObject goUIRoot = Root(dicRoots, "UI Root", "UIRoot");
		GameObject goAnchor = new GameObject("Anchor");
		goAnchor.transform.parent = goUIRoot.transform;
		// The widgets the Unity scene places and the scripts look up by name: Scenes/<scene>.prefab, a view file.
		string strView = Path.Combine(AppContext.BaseDirectory, "Scenes", strScene + ".prefab");
		if (File.Exists(strView))
			((GameObject)Object.Instantiate(Engine.BuildView(strView))).transform.parent = goAnchor.transform;
		Root(dicRoots, "UI Camera", "Camera");
		Root(dicRoots, "Camera", "Camera").tag = "MainCamera";
		foreach (string strRoot in s_aRoots)
			Root(dicRoots, strRoot);
		foreach (string strRoot in bStage ? s_aStageRoots : strScene == "Main" ? s_aMainRoots : new string[0])
			Root(dicRoots, strRoot, strRoot == "Terrain" ? "Terrain" : null);
		if (strScene == "Main")
			Root(dicRoots, "3DUI", "Camera");

		// Scripts go on inactive objects, get their scene fields, then wake up together (Awake, as a scene load does).
		List<GameObject> listScripts = new List<GameObject>();
		m_Screen = null;
		foreach (string strType in bStage ? s_aStageScripts : s_dicScripts[strScene])
		{
			Type type = Assembly.Load("Game").GetType(strType);
			if (type == null)
			{
				Debug.Log("Player: no script " + strType + " in the build; scene " + strScene + " has its blank roots only");
				continue;
			}
			GameObject go = new GameObject(strType);
			go.SetActive(false);
			m_Screen = (MonoBehaviour)go.AddComponent(type);
			SetField(m_Screen, "uiRoot", goUIRoot);
			SetField(m_Screen, "m3DUI", dicRoots.GetValueOrDefault("3DUI"));
			SetField(m_Screen, "m_Tex_Back", new Texture2D(4, 4));
			listScripts.Add(go);
		}
		foreach (UIButtonMessage message in goAnchor.GetComponentsInChildren<UIButtonMessage>(true))
		{
			if (m_Screen != null && s_dicMessages.TryGetValue(message.name, out string strFunction))
			{
				message.target = m_Screen.gameObject;
				message.functionName = strFunction;
			}
		}
		foreach (GameObject go in listScripts)
			go.SetActive(true);
	}

	private static GameObject Root(Dictionary<string, GameObject> dicRoots, string strName, string strComponent = null)
	{
		GameObject go = new GameObject(strName);
		Type type = strComponent == null ? null : Engine.FindComponentType(strComponent);
		if (type != null)
			go.AddComponent(type);
		dicRoots[strName] = go;
		return go;
	}

	private static void SetField(object target, string strField, object value)
	{
		FieldInfo fi = target.GetType().GetField(strField, BindingFlags.Instance | BindingFlags.Public);
		if (fi != null && value != null && fi.FieldType.IsInstanceOfType(value))
			fi.SetValue(target, value);
	}
}
