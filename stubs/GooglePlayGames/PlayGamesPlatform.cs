// Stand-in for GooglePlayGames.PlayGamesPlatform of the old Play Games plugin: sign-in is a local guest user;
// achievements and best scores are kept in memory; the cloud slots are files in <persistentDataPath>/cloud/,
// so a new client finds them.
using System;
using System.Collections.Generic;
using System.IO;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesLocalUser : ILocalUser
	{
		public bool m_bAuthenticated;

		public bool authenticated
		{
			get { return m_bAuthenticated; }
		}

		public void Authenticate(Action<bool> callback)
		{
			// Sign-in always succeeds at once, without any account or network, and the callback
			// always gets true, unlike the plugin, where signing in through Google Play can fail.
			m_bAuthenticated = true;
			if (callback != null)
			{
				callback(true);
			}
		}
	}

	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform ms_Instance;

		PlayGamesLocalUser m_LocalUser = new PlayGamesLocalUser();
		public Dictionary<string, double> m_dicAchievement = new Dictionary<string, double>();
		public Dictionary<string, long> m_dicScore = new Dictionary<string, long>();

		public static PlayGamesPlatform Activate()
		{
			if (ms_Instance == null)
			{
				ms_Instance = new PlayGamesPlatform();
			}
			Social.Active = ms_Instance;
			return ms_Instance;
		}

		public ILocalUser localUser
		{
			get { return m_LocalUser; }
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool bDone = m_LocalUser.authenticated;
			if (bDone)
			{
				m_dicAchievement[achievementID] = progress;
			}
			if (callback != null)
			{
				callback(bDone);
			}
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			bool bDone = m_LocalUser.authenticated;
			if (bDone && (!m_dicScore.ContainsKey(board) || m_dicScore[board] < score))
			{
				m_dicScore[board] = score;
			}
			if (callback != null)
			{
				callback(bDone);
			}
		}

		public void ShowAchievementsUI()
		{
			// Only logs the number of achievements held, where the plugin opens its achievements
			// screen.
			Debug.Log("PlayGames: achievements " + m_dicAchievement.Count);
		}

		public void ShowLeaderboardUI()
		{
			// Only logs the number of boards with a score, where the plugin opens its leaderboard
			// screen.
			Debug.Log("PlayGames: leaderboards " + m_dicScore.Count);
		}

		public void SignOut()
		{
			m_LocalUser.m_bAuthenticated = false;
		}

		static string SlotPath(int iSlot)
		{
			return Path.Combine(Application.persistentDataPath, "cloud", "slot" + iSlot);
		}

		// An empty slot loads as success with no data.
		public void LoadState(int iSlot, OnStateLoadedListener listener)
		{
			if (!m_LocalUser.authenticated)
			{
				listener.OnStateLoaded(false, iSlot, null);
				return;
			}
			string strPath = SlotPath(iSlot);
			listener.OnStateLoaded(true, iSlot, File.Exists(strPath) ? File.ReadAllBytes(strPath) : null);
		}

		public void UpdateState(int iSlot, byte[] arrData, OnStateLoadedListener listener)
		{
			if (!m_LocalUser.authenticated)
			{
				listener.OnStateSaved(false, iSlot);
				return;
			}
			string strPath = SlotPath(iSlot);
			Directory.CreateDirectory(Path.GetDirectoryName(strPath));
			// A later save overwrites the file, and OnStateConflict is never called, unlike the
			// plugin, which asks the listener to settle a clash with the server's copy.
			File.WriteAllBytes(strPath, arrData);
			listener.OnStateSaved(true, iSlot);
		}
	}
}
