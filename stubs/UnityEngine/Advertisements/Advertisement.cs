// Stands in for UnityEngine.Advertisements.Advertisement (Unity Ads): ready once initialized; Show plays a blank video
// of VIDEO_SECONDS of real time (the game waits for it, as the player pauses for an ad) and reports it finished.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		private static bool m_bInitialized;
		private const int VIDEO_SECONDS = 8;

		public static void Initialize(string appId, bool testMode)
		{
			m_bInitialized = true;
		}

		public static bool isReady(string zoneId)
		{
			return m_bInitialized;
		}

		public static void Show(string zoneId, ShowOptions options)
		{
			if (m_bInitialized)
				System.Threading.Thread.Sleep(VIDEO_SECONDS * 1000);
			if (options != null && options.resultCallback != null)
			{
				options.resultCallback(m_bInitialized ? ShowResult.Finished : ShowResult.Failed);
			}
		}
	}
}
