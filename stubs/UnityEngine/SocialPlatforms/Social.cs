// Stands in for UnityEngine.Social: forwards to the Active platform (the local one until Play Games activates itself).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		private static ISocialPlatform m_Active;

		public static ISocialPlatform Active
		{
			get
			{
				if (m_Active == null)
				{
					m_Active = new Local();
				}
				return m_Active;
			}
			set { m_Active = value; }
		}

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Active.ReportProgress(achievementID, progress, callback);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Active.ReportScore(score, board, callback);
		}
	}
}
