// A stand-in for the Google Play Games plug-in: sign-in and leaderboards kept on this machine; no server is reached.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		public static bool DebugLogEnabled;
		public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();

		/// <summary>What sign-in answers; only a test's own call sets it to false.</summary>
		public bool SignInSucceeds = true;
		public readonly Dictionary<string, List<long>> Scores = new Dictionary<string, List<long>>();

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return this; } }

		public void Authenticate(Action<bool> callback) { callback(SignInSucceeds); }

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!Scores.ContainsKey(board)) Scores[board] = new List<long>();
			Scores[board].Add(score);
			callback(true);
		}

		public void ShowLeaderboardUI(string board)
		{
			Debug.Log("Leaderboard " + board + ": " + (Scores.ContainsKey(board) ? string.Join(", ", Scores[board]) : "no scores"));
		}
	}
}
