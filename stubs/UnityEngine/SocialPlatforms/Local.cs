// Stands in for UnityEngine.SocialPlatforms.Local, the platform Social uses until another is made Active:
// a local guest user; reports are accepted and go nowhere.
using System;

namespace UnityEngine.SocialPlatforms
{
	public class Local : ISocialPlatform
	{
		private LocalUser m_LocalUser = new LocalUser();

		public ILocalUser localUser { get { return m_LocalUser; } }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (callback != null)
			{
				callback(m_LocalUser.authenticated);
			}
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (callback != null)
			{
				callback(m_LocalUser.authenticated);
			}
		}
	}
}
