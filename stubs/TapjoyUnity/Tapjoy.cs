// Stand-in for the Tapjoy SDK (TapjoyUnity, an ad service). Connecting succeeds at the end of the
// frame in which the game subscribes its connect handler; a placement's content request succeeds
// and its content gets ready on the next frame; showing content raises show and dismiss, and a
// video placement reports its video started and completed (watched); an offer wall shown earns its
// user 5 diamonds, which Tapjoy reports to the game's server stand-in. Every call is logged.
using System;
using UnityEngine;

#pragma warning disable 67 // events the stand-in never raises: the ad service never fails here

namespace TapjoyUnity
{
	public class TJActionRequest
	{
		public void Completed() { Debug.Log("Tapjoy: action request completed"); }
	}

	public class TJPlacement
	{
		public delegate void OnRequestSuccessHandler(TJPlacement placement);
		public delegate void OnRequestFailureHandler(TJPlacement placement, string error);
		public delegate void OnContentReadyHandler(TJPlacement placement);
		public delegate void OnContentShowHandler(TJPlacement placement);
		public delegate void OnContentDismissHandler(TJPlacement placement);
		public delegate void OnPurchaseRequestHandler(TJPlacement placement, TJActionRequest request, string productId);
		public delegate void OnRewardRequestHandler(TJPlacement placement, TJActionRequest request, string itemId, int quantity);

		public static event OnRequestSuccessHandler OnRequestSuccess;
		public static event OnRequestFailureHandler OnRequestFailure;
		public static event OnContentReadyHandler OnContentReady;
		public static event OnContentShowHandler OnContentShow;
		public static event OnContentDismissHandler OnContentDismiss;
		public static event OnPurchaseRequestHandler OnPurchaseRequest;
		public static event OnRewardRequestHandler OnRewardRequest;

		private readonly string _name;
		private bool _available;

		private TJPlacement(string name)
		{
			_name = name;
		}

		public static TJPlacement CreatePlacement(string placementName)
		{
			Debug.Log("Tapjoy: placement " + placementName + " created");
			return new TJPlacement(placementName);
		}

		public string GetName() { return _name; }
		public bool IsContentAvailable() { return _available; }

		public void RequestContent()
		{
			Debug.Log("Tapjoy: content requested for " + _name);
			// The request always succeeds after PlayerLoop.After with no delay, and
			// OnRequestFailure is never raised; the real SDK asks the Tapjoy service and can
			// report a failure.
			PlayerLoop.After(0f, () =>
			{
				_available = true;
				if (OnRequestSuccess != null) OnRequestSuccess(this);
				if (OnContentReady != null) OnContentReady(this);
			});
		}

		public void ShowContent()
		{
			Debug.Log("Tapjoy: content shown for " + _name);
			_available = false;
			if (_name == "Offerwall" && GameServer.Current != null) GameServer.Current.AddTapjoyReward(Tapjoy.userId, 5);
			if (OnContentShow != null) OnContentShow(this);
			if (_name == "Video") Tapjoy.WatchVideo();
			if (OnContentDismiss != null) OnContentDismiss(this);
		}
	}

	public static class Tapjoy
	{
		public delegate void OnConnectSuccessHandler();
		public delegate void OnConnectFailureHandler();
		public delegate void OnAwardCurrencyResponseHandler(string currencyName, int balance);
		public delegate void OnAwardCurrencyResponseFailureHandler(string errorMessage);
		public delegate void OnSpendCurrencyResponseHandler(string currencyName, int balance);
		public delegate void OnSpendCurrencyResponseFailureHandler(string errorMessage);
		public delegate void OnGetCurrencyBalanceResponseHandler(string currencyName, int balance);
		public delegate void OnGetCurrencyBalanceResponseFailureHandler(string errorMessage);
		public delegate void OnEarnedCurrencyHandler(string currencyName, int amount);
		public delegate void OnVideoStartHandler();
		public delegate void OnVideoErrorHandler(string errorMessage);
		public delegate void OnVideoCompleteHandler();

		private static OnConnectSuccessHandler _onConnectSuccess;

		public static event OnConnectSuccessHandler OnConnectSuccess
		{
			add
			{
				_onConnectSuccess += value;
				// Each subscription schedules its own connect callback, which calls every handler
				// subscribed by then, so an early handler can run more than once; the real SDK
				// raises this event when its connection succeeds, not on subscription.
				PlayerLoop.After(0f, () =>
				{
					Debug.Log("Tapjoy: connected");
					if (_onConnectSuccess != null) _onConnectSuccess();
				});
			}
			remove { _onConnectSuccess -= value; }
		}

		public static event OnConnectFailureHandler OnConnectFailure;
		public static event OnAwardCurrencyResponseHandler OnAwardCurrencyResponse;
		public static event OnAwardCurrencyResponseFailureHandler OnAwardCurrencyResponseFailure;
		public static event OnSpendCurrencyResponseHandler OnSpendCurrencyResponse;
		public static event OnSpendCurrencyResponseFailureHandler OnSpendCurrencyResponseFailure;
		public static event OnGetCurrencyBalanceResponseHandler OnGetCurrencyBalanceResponse;
		public static event OnGetCurrencyBalanceResponseFailureHandler OnGetCurrencyBalanceResponseFailure;
		public static event OnEarnedCurrencyHandler OnEarnedCurrency;
		public static event OnVideoStartHandler OnVideoStart;
		public static event OnVideoErrorHandler OnVideoError;
		public static event OnVideoCompleteHandler OnVideoComplete;

		internal static void WatchVideo()
		{
			Debug.Log("Tapjoy: video watched");
			if (OnVideoStart != null) OnVideoStart();
			if (OnVideoComplete != null) OnVideoComplete();
		}

		public static void SetDebugEnabled(bool enable) { Debug.Log("Tapjoy: debug " + enable); }
		public static void SetGcmSender(string senderId) { Debug.Log("Tapjoy: GCM sender " + senderId); }
		internal static string userId;

		public static void SetUserID(string userId)
		{
			Tapjoy.userId = userId;
			Debug.Log("Tapjoy: user " + userId);
		}
		public static void SetUserLevel(int userLevel) { Debug.Log("Tapjoy: user level " + userLevel); }
		public static void SetUserCohortVariable(int variableIndex, string value) { Debug.Log("Tapjoy: cohort " + variableIndex + " = " + value); }
		public static void ShowDefaultEarnedCurrencyAlert() { Debug.Log("Tapjoy: earned currency alert"); }

		public static void TrackPurchase(string productId, string currencyCode, double productPrice, string campaignId)
		{
			Debug.Log("Tapjoy: purchase " + productId + " " + productPrice + " " + currencyCode);
		}
	}

	public class TapjoyRuntimeCallbacks : MonoBehaviour
	{
		public virtual string GetFyberUserId() { return ""; }
	}
}
