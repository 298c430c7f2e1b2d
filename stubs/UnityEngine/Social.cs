// Stand-in for Unity's Social API (UnityEngine.SocialPlatforms): the sign-in service. Sign-in succeeds
// for the account that the start's setting names and fails without one; achievements and scores are logged.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string id { get; }
		string userName { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		private sealed class LocalUser : ILocalUser
		{
			public string id { get; private set; } = "";
			public string userName { get { return id; } }
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = !string.IsNullOrEmpty(accountId);
				if (authenticated) id = accountId;
				Debug.Log("Social: sign-in " + (authenticated ? "as " + id : "failed (no account)"));
				callback(authenticated);
			}
		}

		/// <summary>The device's account (set by the start); none means signing in fails.</summary>
		public static string accountId { get; set; }
		public static ILocalUser localUser { get; } = new LocalUser();

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Debug.Log("Social: progress " + progress + " of " + achievementID);
			callback(localUser.authenticated);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("Social: score " + score + " on " + board);
			callback(localUser.authenticated);
		}

		public static void ShowLeaderboardUI()
		{
			Debug.Log("Social: leaderboard shown");
		}
	}
}
