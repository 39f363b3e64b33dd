// Stands in for UnityEngine.SocialPlatforms.ISocialPlatform: what UnityEngine.Social forwards to (GooglePlayGames.PlayGamesPlatform implements it).
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }

		void ReportProgress(string achievementID, double progress, Action<bool> callback);

		void ReportScore(long score, string board, Action<bool> callback);
	}
}
