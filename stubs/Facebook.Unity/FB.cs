// Stand-in for the Facebook SDK (Facebook.Unity, a sign-in and sharing service). Init calls back;
// login succeeds with an access token for the account that the start's setting names
// (FB.AccountUserId) and fails without one; graph calls answer with empty results (a blank picture);
// invites call back; app events and purchases are logged.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, POST, DELETE }

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IGraphResult : IResult
	{
		Texture2D Texture { get; }
	}

	public interface IShareResult : IResult { }

	public interface IAppInviteResult : IResult { }

	public class AccessToken
	{
		public string TokenString { get; internal set; }
		public DateTime ExpirationTime { get; internal set; }
		public string UserId { get; internal set; }
	}

	internal sealed class Result : ILoginResult, IGraphResult, IShareResult, IAppInviteResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public AccessToken AccessToken { get; set; }
		public Texture2D Texture { get; set; }
	}

	public static class FB
	{
		/// <summary>The Facebook account on this device (set by the start); none means login fails.</summary>
		public static string AccountUserId { get; set; }
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }

		/// <summary>
		/// onHideUnity and authResponse are ignored in this stub, unlike the Facebook SDK, which
		/// calls onHideUnity when its own interface covers the game.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			Debug.Log("Facebook: initialized");
			if (onInitComplete != null) onInitComplete();
		}

		private static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			var result = new Result();
			if (string.IsNullOrEmpty(AccountUserId)) result.Error = "No Facebook account on this device";
			else result.AccessToken = new AccessToken { UserId = AccountUserId, TokenString = "token-" + AccountUserId, ExpirationTime = DateTime.Now.AddDays(60) };
			IsLoggedIn = result.Error == null;
			Debug.Log("Facebook: login " + (IsLoggedIn ? "as " + AccountUserId : "failed") + " (" + string.Join(", ", permissions ?? new string[0]) + ")");
			// The callback runs inside the login call with no dialog, unlike the Facebook SDK,
			// which shows its login dialog and answers later.
			if (callback != null) callback(result);
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LogIn(permissions, callback);
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LogIn(permissions, callback);
		}

		public static void LogOut()
		{
			IsLoggedIn = false;
			Debug.Log("Facebook: logged out");
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
		{
			// The WWWForm is dropped here, unlike the Facebook SDK, which sends its fields with
			// the Graph request.
			API(query, method, callback, (IDictionary<string, string>)null);
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			Debug.Log("Facebook: " + method + " " + query);
			var result = IsLoggedIn ? new Result { Texture = new Texture2D(0, 0) } : new Result { Error = "Not logged in" };
			if (callback != null) callback(result);
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			Debug.Log("Facebook: app event " + logEvent);
		}

		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
		{
			Debug.Log("Facebook: purchase " + logPurchase + " " + currency);
		}

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
			{
				Debug.Log("Facebook: invite " + appLinkUrl);
				if (callback != null) callback(IsLoggedIn ? new Result() : new Result { Error = "Not logged in" });
			}
		}
	}
}
