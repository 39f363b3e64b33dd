using UnityEngine;

/// <summary>
/// Global instance of a MonoBehaviour: the one in the scene, or a new one on its own GameObject.
/// Screens and the stage (CUI, CChildUI, CGamePlay) are made only by their scene: without one in the
/// scene they read null, as their callers test.
/// </summary>
public class CSingletonMono<T> where T : MonoBehaviour
{
	private static T m_Instance;

	public static T Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = (T)Object.FindObjectOfType(typeof(T));
				if (m_Instance == null && IsMadeByScene() == false)
				{
					m_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return m_Instance;
		}
	}

	private static bool IsMadeByScene()
	{
		return typeof(CUI).IsAssignableFrom(typeof(T)) || typeof(CChildUI).IsAssignableFrom(typeof(T)) || typeof(CGamePlay).IsAssignableFrom(typeof(T));
	}
}
