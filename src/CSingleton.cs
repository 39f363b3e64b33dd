/// <summary>
/// Global instance holder: T is created on first use and shared from then on.
/// </summary>
public class CSingleton<T> where T : class, new()
{
	private static T m_Instance;

	public static T Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new T();
			}
			return m_Instance;
		}
	}
}
