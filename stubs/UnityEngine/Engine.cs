// Not a Unity type: the stand-in's frame loop, object lifetimes, messages and coroutines,
// driven by the Player and the tests (one thread, a fixed step of game time per frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	// The engine messages one component type declares (private methods too, any return type).
	internal sealed class CMessages
	{
		public MethodInfo Awake, OnEnable, OnDisable, Start, Update, FixedUpdate, LateUpdate, OnGUI, OnDestroy;

		public bool IsUpdated
		{
			get { return Start != null || Update != null || FixedUpdate != null || LateUpdate != null || OnGUI != null; }
		}
	}

	public static class Engine
	{
		public const float FRAME_STEP = 1f / 30f;

		private static List<GameObject> s_listObjects = new List<GameObject>();
		private static List<Coroutine> s_listCoroutines = new List<Coroutine>();
		private static List<Object> s_listDestroy = new List<Object>();
		private static List<KeyValuePair<Object, double>> s_listDelayedDestroy = new List<KeyValuePair<Object, double>>();
		private static Dictionary<Type, CMessages> s_dicMessages = new Dictionary<Type, CMessages>();
		private static readonly List<Type> s_aCopiedCollections = new List<Type> { typeof(List<>), typeof(Dictionary<,>), typeof(HashSet<>) };
		private static Dictionary<string, Type> s_dicTypes = new Dictionary<string, Type>();
		private static Dictionary<string, MethodInfo[]> s_dicSendMessage = new Dictionary<string, MethodInfo[]>();
		private static string s_strPendingScene;
		private static AsyncOperation s_PendingLoad;
		private static bool s_bEndOfFrame;

		// Builds the named scene's objects; set by the Player.
		public static Action<string> SceneLoader;

		public static string SceneName { get; private set; } = string.Empty;

		// Set by Application.Quit: no frame runs after it and the Player's loop ends.
		public static bool HasQuit { get; private set; }
		// Every exception logged so far (a test fails on one logged during its job).
		public static readonly List<Exception> LoggedExceptions = new List<Exception>();

		// Every live object of the scene, in the order they were made.
		public static IReadOnlyList<GameObject> Objects()
		{
			return s_listObjects;
		}

		// The folder the game's assembly (and its StreamingAssets and Resources) is in.
		internal static string GameFolder
		{
			get
			{
				foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					if (asm.GetName().Name == "Game" && !string.IsNullOrEmpty(asm.Location))
						return Path.GetDirectoryName(asm.Location);
				}
				return AppContext.BaseDirectory;
			}
		}

		// Text as Unity gives it: UTF-8 without a byte order mark.
		internal static string DecodeText(byte[] aBytes)
		{
			string str = System.Text.Encoding.UTF8.GetString(aBytes);
			return str.Length > 0 && str[0] == '\uFEFF' ? str.Substring(1) : str;
		}

		// A blank asset of the asked type, for what is not on disk (art, sound, models).
		internal static Object Blank(string strName, Type type)
		{
			if (type == typeof(TextAsset))
				return new TextAsset(strName, null);
			if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
				return new GameObject(strName, true).AddComponent(type);
			if (typeof(Object).IsAssignableFrom(type) && type != typeof(Object) && !type.IsAbstract && type != typeof(GameObject)
				&& type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				Object o = (Object)Activator.CreateInstance(type, true);
				o.name = strName;
				return o;
			}
			return new GameObject(strName, true);
		}

		// A component type by its name, in every loaded assembly (views and the Player name them).
		public static Type FindComponentType(string strName)
		{
			Type t;
			if (s_dicTypes.TryGetValue(strName, out t))
				return t;
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] aTypes;
				try
				{
					aTypes = asm.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					aTypes = e.Types;
				}
				foreach (Type type in aTypes)
				{
					if (type != null && (type.Name == strName || type.FullName == strName) && typeof(Component).IsAssignableFrom(type))
						t = type;
				}
				if (t != null)
					break;
			}
			if (t != null)
				s_dicTypes[strName] = t;
			return t;
		}

		// ---- frames ----

		public static void Frame()
		{
			if (HasQuit)
				return;
			Time.s_iFrameCount++;
			// Each frame advances game time by this fixed step times timeScale, unlike Unity,
			// where deltaTime follows the real time the last frame took.
			Time.s_fDeltaTime = FRAME_STEP * Time.timeScale;
			Time.s_dTime += Time.s_fDeltaTime;

			List<Component> list = new List<Component>();
			foreach (GameObject go in s_listObjects.ToArray())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_listComponents)
				{
					if (c.m_Messages != null && c.m_Messages.IsUpdated && c is Behaviour)
						list.Add(c);
				}
			}

			foreach (Component c in list)
			{
				if (IsRunning(c) && !c.m_bStarted)
				{
					c.m_bStarted = true;
					Send(c, c.m_Messages.Start);
				}
			}
			// FixedUpdate runs exactly once per frame, just before Update, unlike Unity, which
			// runs it on its own fixed timestep, so zero or several times in one frame.
			Broadcast(list, m => m.FixedUpdate);
			Broadcast(list, m => m.Update);
			// Trigger contacts are found after Update here, whereas Unity reports OnTriggerEnter
			// from its physics step, before Update.
			Contacts.Step();
			RunCoroutines(false);
			Broadcast(list, m => m.LateUpdate);
			Broadcast(list, m => m.OnGUI);
			s_bEndOfFrame = true;
			RunCoroutines(true);
			s_bEndOfFrame = false;

			for (int i = 0; i < s_listDelayedDestroy.Count; ++i)
			{
				if (s_listDelayedDestroy[i].Value <= Time.s_dTime + 0.0001)
				{
					s_listDestroy.Add(s_listDelayedDestroy[i].Key);
					s_listDelayedDestroy.RemoveAt(i--);
				}
			}
			while (s_listDestroy.Count > 0)
			{
				Object o = s_listDestroy[0];
				s_listDestroy.RemoveAt(0);
				DestroyNow(o);
			}
			s_listCoroutines.RemoveAll(co => co.m_bDone);
			if (s_strPendingScene != null)
				LoadPendingScene();
			Input.EndFrame();
		}

		// Runs frames until that much game time has passed (at most ten times as many frames, when slowed or paused).
		public static void Run(float fSeconds)
		{
			double dEnd = Time.s_dTime + fSeconds - 0.0001;
			int iMax = (int)Math.Ceiling(fSeconds / FRAME_STEP) * 10;
			for (int i = 0; Time.s_dTime < dEnd && i < iMax && !HasQuit; ++i)
				Frame();
		}

		// Loads a scene now (the Player's `scene` command), then runs one frame for the scripts' Start.
		public static void LoadScene(string strName)
		{
			s_strPendingScene = strName;
			LoadPendingScene();
			Frame();
		}

		// Destroys every object and resets time and input, for a fresh start (tests).
		// A view file (the format of Resources' views) as a template; the Player builds scene objects from it.
		public static GameObject BuildView(string strFile)
		{
			return Resources.BuildView(strFile, System.IO.Path.GetFileNameWithoutExtension(strFile));
		}

		public static void Reset()
		{
			foreach (GameObject go in s_listObjects.ToArray())
			{
				if (go.transform.parent == null)
					DestroyNow(go);
			}
			s_listObjects.Clear();
			s_listCoroutines.Clear();
			s_listDestroy.Clear();
			s_listDelayedDestroy.Clear();
			s_strPendingScene = null;
			s_PendingLoad = null;
			Random.Reset();
			SceneName = string.Empty;
			HasQuit = false;
			Time.s_dTime = 0.0;
			Time.s_fDeltaTime = 0f;
			Time.s_iFrameCount = 0;
			Time.timeScale = 1f;
			Input.Clear();
		}

		internal static void Quit()
		{
			if (!HasQuit)
				Debug.Log("Application.Quit: the game ends");
			HasQuit = true;
		}

		private static bool IsRunning(Component c)
		{
			return !c.m_bDestroyed && c.m_GameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
		}

		private static void Broadcast(List<Component> list, Func<CMessages, MethodInfo> message)
		{
			foreach (Component c in list)
			{
				MethodInfo mi = message(c.m_Messages);
				if (mi != null && c.m_bStarted && IsRunning(c))
					Invoke(c, mi, null);
			}
		}

		// Input for the next frame (the Player's `key` and `stick` commands).
		public static void KeyDown(KeyCode key)
		{
			Input.s_setDown.Add(key);
		}

		public static void SetAxis(string strAxis, float fValue)
		{
			Input.s_dicAxis[strAxis] = fValue;
		}

		// ---- scenes ----

		internal static AsyncOperation RequestScene(string strName)
		{
			s_strPendingScene = strName;
			s_PendingLoad = new AsyncOperation();
			return s_PendingLoad;
		}

		private static void LoadPendingScene()
		{
			string strName = s_strPendingScene;
			AsyncOperation op = s_PendingLoad;
			s_strPendingScene = null;
			s_PendingLoad = null;
			foreach (GameObject go in s_listObjects.ToArray())
			{
				if (go.transform.parent == null && !go.m_bDontDestroyOnLoad && !go.m_bDestroyed)
					DestroyNow(go);
			}
			SceneName = strName;
			if (SceneLoader != null)
				SceneLoader(strName);
			else
				Debug.Log("No scene loader: scene " + strName + " is empty");
			if (op != null)
			{
				op.progress = 1f;
				op.isDone = true;
			}
		}

		// ---- object lifetimes ----

		internal static void Register(GameObject go)
		{
			s_listObjects.Add(go);
		}

		internal static CMessages MessagesOf(Type type)
		{
			CMessages m;
			if (!s_dicMessages.TryGetValue(type, out m))
			{
				m = new CMessages();
				m.Awake = FindMessage(type, "Awake", 0);
				m.OnEnable = FindMessage(type, "OnEnable", 0);
				m.OnDisable = FindMessage(type, "OnDisable", 0);
				m.Start = FindMessage(type, "Start", 0);
				m.Update = FindMessage(type, "Update", 0);
				m.FixedUpdate = FindMessage(type, "FixedUpdate", 0);
				m.LateUpdate = FindMessage(type, "LateUpdate", 0);
				m.OnGUI = FindMessage(type, "OnGUI", 0);
				m.OnDestroy = FindMessage(type, "OnDestroy", 0);
				s_dicMessages[type] = m;
			}
			return m;
		}

		private static MethodInfo FindMessage(Type type, string strName, int iParams)
		{
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name == strName && mi.GetParameters().Length == iParams && !mi.ContainsGenericParameters)
						return mi;
				}
			}
			return null;
		}

		internal static void ComponentAdded(Component c)
		{
			c.m_Messages = MessagesOf(c.GetType());
			if (c.m_GameObject.activeInHierarchy)
				Wake(c);
		}

		private static void Wake(Component c)
		{
			if (!c.m_bAwake)
			{
				c.m_bAwake = true;
				Send(c, c.m_Messages.Awake);
			}
			if (c is Behaviour b && b.enabled && !c.m_bEnableSent && !c.m_bDestroyed)
			{
				c.m_bEnableSent = true;
				Send(c, c.m_Messages.OnEnable);
			}
		}

		private static void Sleep(Component c)
		{
			if (c.m_bEnableSent)
			{
				c.m_bEnableSent = false;
				Send(c, c.m_Messages.OnDisable);
			}
		}

		// Called after an object's active flag or parent changed: wakes or stops what changed with it.
		internal static void ActiveChanged(GameObject go, bool bWasActive)
		{
			if (go.m_bAsset || go.activeInHierarchy == bWasActive)
				return;
			Walk(go, go.activeInHierarchy);
		}

		private static void Walk(GameObject go, bool bActive)
		{
			if (bActive && !go.m_bActiveSelf)
				return;
			foreach (Component c in go.m_listComponents.ToArray())
			{
				if (bActive)
					Wake(c);
				else
					Sleep(c);
			}
			if (!bActive)
				StopCoroutines(go);
			foreach (Transform child in go.transform.m_listChildren.ToArray())
				Walk(child.gameObject, bActive);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.m_GameObject == null || !b.m_GameObject.activeInHierarchy)
				return;
			if (b.enabled)
				Wake(b);
			else
				Sleep(b);
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj == null)
				return;
			if (t > 0f)
				s_listDelayedDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_dTime + t));
			else if (!s_listDestroy.Contains(obj))
				s_listDestroy.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
				return;
			if (obj is GameObject go)
			{
				go.transform.parent?.m_listChildren.Remove(go.transform);
				DestroyTree(go);
			}
			else if (obj is Component c)
			{
				// Destroying a Transform is silently ignored here, while Unity refuses it and logs
				// an error.
				if (c is Transform)
					return;
				DestroyComponent(c);
				c.m_GameObject.m_listComponents.Remove(c);
			}
			else
				obj.m_bDestroyed = true;
		}

		private static void DestroyTree(GameObject go)
		{
			bool bActive = go.activeInHierarchy;
			foreach (Component c in go.m_listComponents.ToArray())
			{
				if (bActive)
					Sleep(c);
				DestroyComponent(c);
			}
			go.m_bDestroyed = true;
			s_listObjects.Remove(go);
			StopCoroutines(go);
			foreach (Transform child in go.transform.m_listChildren.ToArray())
				DestroyTree(child.gameObject);
		}

		private static void DestroyComponent(Component c)
		{
			if (c.m_bDestroyed)
				return;
			Sleep(c);
			c.m_bDestroyed = true;
			if (c.m_bAwake)
				Send(c, c.m_Messages?.OnDestroy);
			if (c is MonoBehaviour mb)
				StopCoroutines(mb, null);
		}

		// Instantiate: copies a hierarchy (components member-wise, references inside it pointed at the copies).
		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> dicMap = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject goClone = CloneTree(original, null, dicMap);
			goClone.name = original.name + "(Clone)";
			goClone.transform.localPosition = original.transform.position;
			goClone.transform.localRotation = original.transform.rotation;
			foreach (Object o in dicMap.Values)
			{
				if (!(o is Component c) || c is Transform)
					continue;
				for (Type t = c.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
				{
					// Every instance field is copied, private and non-serialized ones too, whereas
					// Unity's Instantiate copies only serialized fields and leaves the others at
					// their initial values.
					foreach (FieldInfo fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object value = fi.GetValue(c);
						if (value is Object oRef && dicMap.TryGetValue(oRef, out Object oNew))
							fi.SetValue(c, oNew);
						else if (value is Array arr)
							fi.SetValue(c, arr.Clone());
						else if (value != null && value.GetType().IsGenericType && s_aCopiedCollections.Contains(value.GetType().GetGenericTypeDefinition()))
							fi.SetValue(c, Activator.CreateInstance(value.GetType(), value));	// own list, not the original's
					}
				}
			}
			if (goClone.activeInHierarchy)
				Walk(goClone, true);
			return goClone;
		}

		private static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> dicMap)
		{
			GameObject go = new GameObject(original.name);
			dicMap[original] = go;
			dicMap[original.transform] = go.transform;
			go.m_bActiveSelf = original.m_bActiveSelf;
			go.tag = original.tag;
			go.layer = original.layer;
			if (parent != null)
			{
				go.transform.m_Parent = parent;
				parent.m_listChildren.Add(go.transform);
			}
			go.transform.localPosition = original.transform.localPosition;
			go.transform.localRotation = original.transform.localRotation;
			go.transform.localScale = original.transform.localScale;
			foreach (Component c in original.m_listComponents)
			{
				if (c is Transform || c.m_bDestroyed)
					continue;
				Component copy = (Component)c.CloneMembers();
				copy.m_GameObject = go;
				copy.m_bAwake = false;
				copy.m_bStarted = false;
				copy.m_bEnableSent = false;
				copy.m_Messages = MessagesOf(copy.GetType());
				go.m_listComponents.Add(copy);
				dicMap[c] = copy;
			}
			foreach (Transform child in original.transform.m_listChildren)
				CloneTree(child.gameObject, go.transform, dicMap);
			return go;
		}

		// ---- messages ----

		private static void Send(Component c, MethodInfo mi)
		{
			if (mi != null)
				Invoke(c, mi, null);
		}

		// Calls a script method; an exception is logged and the frame goes on, as in Unity.
		// A method that returns IEnumerator runs as a coroutine.
		private static void Invoke(Component c, MethodInfo mi, object[] args)
		{
			try
			{
				object result = mi.Invoke(c, args);
				// Any message that returns IEnumerator starts a coroutine here, Update included,
				// while Unity runs only some messages, such as Start, as coroutines.
				if (result is IEnumerator routine && c is MonoBehaviour mb)
					StartCoroutine(mb, routine, null);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException ?? e);
			}
		}

		internal static void LogException(Exception e)
		{
			LoggedExceptions.Add(e);
			Console.WriteLine("Exception: " + e);
		}

		internal static void SendMessage(GameObject go, string strMethod, object value, bool bHasValue, SendMessageOptions options)
		{
			bool bReceived = false;
			foreach (Component c in go.m_listComponents.ToArray())
			{
				if (c.m_bDestroyed)
					continue;
				MethodInfo[] arr;
				string strKey = c.GetType().AssemblyQualifiedName + ":" + strMethod;
				if (!s_dicSendMessage.TryGetValue(strKey, out arr))
				{
					arr = new MethodInfo[] { FindMessage(c.GetType(), strMethod, 0), FindMessage(c.GetType(), strMethod, 1) };
					s_dicSendMessage[strKey] = arr;
				}
				MethodInfo mi1 = arr[1];
				if (mi1 != null && (bHasValue || arr[0] == null))
				{
					Type tParam = mi1.GetParameters()[0].ParameterType;
					object arg = value;
					if (arg == null && tParam.IsValueType)
						arg = Activator.CreateInstance(tParam);
					if (arg == null || tParam.IsInstanceOfType(arg))
					{
						Invoke(c, mi1, new object[] { arg });
						bReceived = true;
						continue;
					}
				}
				if (arr[0] != null)
				{
					Invoke(c, arr[0], null);
					bReceived = true;
				}
			}
			if (!bReceived && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + strMethod + " has no receiver! (" + go.name + ")");
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string strName)
		{
			if (routine == null)
				return null;
			if (!mb.gameObject.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(mb, routine, strName);
			s_listCoroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, string strMethod, object value)
		{
			MethodInfo mi = FindMessage(mb.GetType(), strMethod, 1);
			object[] args = new object[] { value };
			if (mi == null)
			{
				mi = FindMessage(mb.GetType(), strMethod, 0);
				args = null;
			}
			if (mi == null || !typeof(IEnumerator).IsAssignableFrom(mi.ReturnType))
			{
				Debug.LogError("Coroutine '" + strMethod + "' couldn't be started on " + mb.name);
				return null;
			}
			IEnumerator routine;
			try
			{
				routine = (IEnumerator)mi.Invoke(mb, args);
			}
			catch (Exception e)
			{
				LogException(e.InnerException ?? e);
				return null;
			}
			return StartCoroutine(mb, routine, strMethod);
		}

		internal static void StopCoroutines(MonoBehaviour mb, string strName)
		{
			foreach (Coroutine co in s_listCoroutines)
			{
				if (co.m_Owner == mb && (strName == null || co.m_strName == strName))
					co.m_bDone = true;
			}
		}

		private static void StopCoroutines(GameObject go)
		{
			foreach (Coroutine co in s_listCoroutines)
			{
				if (co.m_Owner.m_GameObject == go)
					co.m_bDone = true;
			}
		}

		private static void RunCoroutines(bool bEndOfFrame)
		{
			foreach (Coroutine co in s_listCoroutines.ToArray())
			{
				if (co.m_bDone)
					continue;
				if (co.m_Owner.m_bDestroyed || !co.m_Owner.m_GameObject.activeInHierarchy)
				{
					co.m_bDone = true;
					continue;
				}
				if (IsReady(co, bEndOfFrame))
					Advance(co);
			}
		}

		private static bool IsReady(Coroutine co, bool bEndOfFrame)
		{
			object wait = co.m_Wait;
			if (wait is WaitForEndOfFrame)
				return bEndOfFrame && (Time.frameCount > co.m_iFrame || !co.m_bYieldedAtEnd);
			if (bEndOfFrame || Time.frameCount <= co.m_iFrame)
				return false;
			if (wait is WaitForSeconds w)
				return Time.s_dTime >= co.m_dUntil - 0.0001;
			if (wait is WWW www)
				return www.isDone;
			if (wait is AsyncOperation op)
				return op.isDone;
			if (wait is Coroutine other)
				return other.m_bDone;
			return true;
		}

		private static void Advance(Coroutine co)
		{
			while (true)
			{
				IEnumerator top = co.m_stack.Peek();
				bool bMore;
				try
				{
					bMore = top.MoveNext();
				}
				catch (Exception e)
				{
					LogException(e);
					co.m_bDone = true;
					return;
				}
				if (co.m_bDone)
					return;
				if (!bMore)
				{
					co.m_stack.Pop();
					if (co.m_stack.Count == 0)
					{
						co.m_bDone = true;
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					co.m_stack.Push(nested);
					continue;
				}
				co.m_Wait = y;
				co.m_iFrame = Time.frameCount;
				co.m_bYieldedAtEnd = s_bEndOfFrame;
				if (y is WaitForSeconds w)
					co.m_dUntil = Time.s_dTime + w.m_fSeconds;
				return;
			}
		}
	}
}
