// Stands in for UnityEngine.Time: game time advances a fixed step per frame, times timeScale; no wall clock.
namespace UnityEngine
{
	public static class Time
	{
		internal static double s_dTime;
		internal static float s_fDeltaTime;
		internal static int s_iFrameCount;

		public static float timeScale = 1f;

		public static float time
		{
			get { return (float)s_dTime; }
		}

		public static float deltaTime
		{
			get { return s_fDeltaTime; }
		}

		// One physics step per frame.
		public static float fixedTime
		{
			get { return (float)s_dTime; }
		}

		internal static int frameCount
		{
			get { return s_iFrameCount; }
		}
	}
}
