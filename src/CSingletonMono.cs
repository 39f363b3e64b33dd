using UnityEngine;

/// <summary>
/// Global instance of a MonoBehaviour: the one in the scene, or a new one on its own GameObject.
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
				if (m_Instance == null)
				{
					m_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return m_Instance;
		}
	}
}
