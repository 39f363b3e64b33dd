// Stands in for UnityEngine.AssetBundle and Caching. A bundle is a folder (its files are its assets) or one file
// (its mainAsset is a TextAsset of the file).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		private string m_strFolder;
		private byte[] m_aBytes;

		internal AssetBundle(string strFolder, string strName, byte[] aBytes)
		{
			m_strFolder = strFolder;
			name = strName;
			m_aBytes = aBytes;
		}

		public static AssetBundle CreateFromFile(string path)
		{
			if (Directory.Exists(path))
				return new AssetBundle(path, Path.GetFileName(path), null);
			if (File.Exists(path))
				return new AssetBundle(null, Path.GetFileNameWithoutExtension(path), File.ReadAllBytes(path));
			return null;
		}

		public Object mainAsset
		{
			get { return m_aBytes != null ? new TextAsset(name, m_aBytes) : null; }
		}

		public Object Load(string name, Type type)
		{
			if (m_strFolder != null && type.IsAssignableFrom(typeof(TextAsset)))
			{
				foreach (string strFile in Directory.GetFiles(m_strFolder, name + ".*"))
					return new TextAsset(name, File.ReadAllBytes(strFile));
			}
			return Engine.Blank(name, type);
		}

		public Object[] LoadAll()
		{
			return LoadAll(typeof(Object));
		}

		public Object[] LoadAll(Type type)
		{
			List<Object> list = new List<Object>();
			if (!type.IsAssignableFrom(typeof(TextAsset)))
				return list.ToArray();
			if (m_aBytes != null)
				list.Add(mainAsset);
			if (m_strFolder != null)
			{
				foreach (string strFile in Directory.GetFiles(m_strFolder))
					list.Add(new TextAsset(Path.GetFileNameWithoutExtension(strFile), File.ReadAllBytes(strFile)));
			}
			return list.ToArray();
		}

		/// <summary>
		/// The argument is ignored and no loaded asset is destroyed, unlike Unity, where true also
		/// destroys the objects loaded from the bundle.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			m_aBytes = null;
			m_strFolder = null;
		}
	}

	// Keeps which url and version LoadFromCacheOrDownload has fetched.
	public static class Caching
	{
		internal static HashSet<string> s_setCached = new HashSet<string>();

		/// <summary>
		/// Always true here, while Unity gives false until its cache is ready.
		/// </summary>
		public static bool ready
		{
			get { return true; }
		}

		public static bool IsVersionCached(string url, int version)
		{
			return s_setCached.Contains(url + "#" + version);
		}

		public static bool CleanCache()
		{
			s_setCached.Clear();
			return true;
		}
	}
}
