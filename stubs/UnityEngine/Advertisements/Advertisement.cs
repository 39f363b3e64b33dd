// Stands in for UnityEngine.Advertisements.Advertisement (Unity Ads): ready once initialized; Show reports a finished video.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		private static bool m_bInitialized;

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
			if (options != null && options.resultCallback != null)
			{
				options.resultCallback(m_bInitialized ? ShowResult.Finished : ShowResult.Failed);
			}
		}
	}
}
