// Stands in for UnityEngine.Screen: a fixed 800 x 480 screen that SetResolution may resize.
namespace UnityEngine
{
	public static class Screen
	{
		private static int m_iWidth = 800;
		private static int m_iHeight = 480;

		public static int width { get { return m_iWidth; } }
		public static int height { get { return m_iHeight; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			m_iWidth = width;
			m_iHeight = height;
		}
	}
}
