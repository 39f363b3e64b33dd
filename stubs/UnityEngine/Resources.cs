// Stands in for UnityEngine.Resources: loads from <game output>/Resources. A `<path>.prefab` file is a plain text view
// of a hierarchy (one object a line, indented two spaces a level, `name: Component member=value Component [inactive]`, a value
// set on the component before it); `<path>.txt`, `.xml`
// or `.bytes` is a TextAsset; anything else (art, sound) is a blank placeholder named after the path; a sound's
// (`Prefabs/zSound/<name>`) carries a blank AudioSource.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly string[] s_aTextExtensions = { ".txt", ".xml", ".bytes" };
		// A numbered series (`Shader1`, `demong_stage1_set`, ...) is probed until a number is missing: it ends at
		// the first number that does not ship, as in the player.
		private static readonly Regex s_rxNumbered = new Regex(@"^(.*\D)(\d+)(\D*)$");
		private static Dictionary<string, Object> s_dicLoaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string strKey = path + "|" + systemTypeInstance.FullName;
			Object o;
			if (s_dicLoaded.TryGetValue(strKey, out o) && o != null)
				return o;
			o = LoadFile(path, systemTypeInstance);
			s_dicLoaded[strKey] = o;
			return o;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { isDone = true, progress = 1f };
		}

		private static Object LoadFile(string path, Type type)
		{
			string strFile = Path.Combine(Engine.GameFolder, "Resources", path);
			string strName = Path.GetFileName(path);
			bool bObject = type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type);
			if (bObject && File.Exists(strFile + ".prefab"))
				return AsType(BuildView(strFile + ".prefab", strName), type);
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				foreach (string strExt in s_aTextExtensions)
				{
					if (File.Exists(strFile + strExt))
						return new TextAsset(strName, File.ReadAllBytes(strFile + strExt));
				}
			}
			Match m = s_rxNumbered.Match(strFile);
			if (m.Success && m.Groups[2].Value != "1" && File.Exists(m.Groups[1].Value + "1" + m.Groups[3].Value + ".prefab"))
				return null;
			// A missing sound is a blank sound: its placeholder carries the AudioSource the sound control plays.
			if (bObject && path.StartsWith("Prefabs/zSound/"))
				return AsType(((Component)Engine.Blank(strName, typeof(AudioSource))).gameObject, type);
			return Engine.Blank(strName, type);
		}

		private static Object AsType(GameObject go, Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type))
				return go;
			return go.GetComponent(type) ?? go.AddComponent(type);
		}

		// Builds the view's hierarchy as a template outside the scene; Instantiate makes the live copy.
		internal static GameObject BuildView(string strFile, string strName)
		{
			GameObject goRoot = null;
			List<Transform> listLevels = new List<Transform>();
			foreach (string strLine in File.ReadAllLines(strFile))
			{
				if (strLine.Trim().Length == 0)
					continue;
				int iLevel = (strLine.Length - strLine.TrimStart(' ').Length) / 2;
				string strText = strLine.Trim();
				int iColon = strText.IndexOf(':');
				string strObject = iColon < 0 ? strText : strText.Substring(0, iColon).Trim();
				GameObject go = new GameObject(strObject, true);
				if (iLevel > 0 && iLevel <= listLevels.Count)
				{
					go.transform.m_Parent = listLevels[iLevel - 1];
					listLevels[iLevel - 1].m_listChildren.Add(go.transform);
				}
				else if (goRoot == null)
					goRoot = go;
				else
					Debug.LogWarning(strFile + ": more than one root, `" + strText + "` skipped");
				listLevels.RemoveRange(Math.Min(iLevel, listLevels.Count), listLevels.Count - Math.Min(iLevel, listLevels.Count));
				listLevels.Add(go.transform);
				if (iColon < 0)
					continue;
				foreach (string strComponent in strText.Substring(iColon + 1).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
				{
					// `inactive` after the components: the object starts hidden, as the view saved it.
					if (strComponent == "inactive")
					{
						go.m_bActiveSelf = false;
						continue;
					}
					// `member=value` after a component: a value the view saved for that component's field or property.
					if (strComponent.Contains("=") && go.m_listComponents.Count > 1)
					{
						SetMember(go.m_listComponents[go.m_listComponents.Count - 1], strComponent.Substring(0, strComponent.IndexOf('=')), strComponent.Substring(strComponent.IndexOf('=') + 1));
						continue;
					}
					Type t = Engine.FindComponentType(strComponent);
					if (t == null)
						Debug.LogWarning(strFile + ": no component type " + strComponent);
					else if (t != typeof(Transform) && go.GetComponent(t) == null)
						go.AddComponent(t);
				}
			}
			return goRoot ?? new GameObject(strName, true);
		}

		// Sets a saved value: an enum by name, a Vector3 as x,y,z, a number or a bool.
		private static void SetMember(Component c, string strMember, string strValue)
		{
			FieldInfo fi = c.GetType().GetField(strMember, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			PropertyInfo pi = fi == null ? c.GetType().GetProperty(strMember) : null;
			Type type = fi != null ? fi.FieldType : pi?.PropertyType;
			if (type == null)
			{
				Debug.LogWarning(c.GetType().Name + " has no member " + strMember);
				return;
			}
			object value;
			if (type.IsEnum)
				value = Enum.Parse(type, strValue);
			else if (type == typeof(Vector3))
			{
				string[] a = strValue.Split(',');
				value = new Vector3(float.Parse(a[0], CultureInfo.InvariantCulture), float.Parse(a[1], CultureInfo.InvariantCulture), float.Parse(a[2], CultureInfo.InvariantCulture));
			}
			else
				value = Convert.ChangeType(strValue, type, CultureInfo.InvariantCulture);
			if (fi != null)
				fi.SetValue(c, value);
			else
				pi.SetValue(c, value);
		}
	}
}
