// Stand-in for Google Play Games (GooglePlayGames, a sign-in service): the configuration builder and
// Activate; signing in itself goes through the Social stand-in (UnityEngine.Social).
using UnityEngine;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation { }

	public class TurnBasedMatch { }
}

namespace GooglePlayGames.BasicApi
{
	public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);
	public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);

	public struct PlayGamesClientConfiguration
	{
		public class Builder
		{
			public Builder WithInvitationDelegate(InvitationReceivedDelegate invitationDelegate) { return this; }
			public Builder WithMatchDelegate(MatchDelegate matchDelegate) { return this; }
			public Builder RequireGooglePlus() { return this; }
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static bool DebugLogEnabled { get; set; }

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			Debug.Log("Play Games: configured");
		}

		public static PlayGamesPlatform Activate()
		{
			Debug.Log("Play Games: active (signing in through Social)");
			// Social.Active is left as it was, unlike Google Play Games, whose Activate makes the
			// platform Social.Active.
			return new PlayGamesPlatform();
		}
	}
}
