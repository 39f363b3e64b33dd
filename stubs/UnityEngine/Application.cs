// Stands in for UnityEngine.Application: the data folders, the platform (Android, the code's live branch), level loading and quitting.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		private static string s_strPersistentDataPath;

		// Set by the Player (or a test); Unity makes sure the folder exists.
		public static string persistentDataPath
		{
			get
			{
				if (s_strPersistentDataPath == null)
					s_strPersistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "save");
				Directory.CreateDirectory(s_strPersistentDataPath);
				return s_strPersistentDataPath;
			}
			set { s_strPersistentDataPath = value; }
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(Engine.GameFolder, "StreamingAssets"); }
		}

		public static string dataPath
		{
			get { return Engine.GameFolder; }
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			return Engine.RequestScene(levelName);
		}

		// The player ends: the Player's command loop stops, and no frame runs after this one.
		public static void Quit()
		{
			Engine.Quit();
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		public static void CaptureScreenshot(string filename)
		{
			Debug.Log("CaptureScreenshot: " + filename);
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
	}
}
