// Stand-in for the MAT (MobileAppTracking) SDK (MATSDK, install and event tracking): every call is logged.
using UnityEngine;

namespace MATSDK
{
	public class MATEvent
	{
		public string name;
		public string currencyCode;
		public double? revenue;
	}

	public class MATPreloadData
	{
		public string publisherId;
		public string advertiserSubAd;
		public string publisherSub3;

		public MATPreloadData(string publisherId)
		{
			this.publisherId = publisherId;
		}
	}

	/// <summary>
	/// Each call only writes a log line and reaches no tracking service, unlike the MAT SDK, which
	/// sends sessions and events for measurement.
	/// </summary>
	public static class MATBinding
	{
		private static void Log(string what) { Debug.Log("MAT: " + what); }

		public static void Init(string advertiserId, string conversionKey) { Log("init " + advertiserId); }
		public static void SetPackageName(string packageName) { Log("package " + packageName); }
		public static void SetFacebookEventLogging(bool enable, bool limit) { Log("facebook event logging " + enable); }
		public static void CheckForDeferredDeeplink() { Log("deferred deeplink checked"); }
		public static void AutomateIapEventMeasurement(bool automate) { Log("automate IAP measurement " + automate); }
		public static void SetAge(int age) { Log("age " + age); }
		public static void SetAllowDuplicates(bool allowDuplicates) { Log("allow duplicates " + allowDuplicates); }
		public static void SetAppAdTracking(bool adTrackingEnabled) { Log("ad tracking " + adTrackingEnabled); }
		public static void SetDebugMode(bool debug) { Log("debug " + debug); }
		public static void SetExistingUser(bool isExistingUser) { Log("existing user " + isExistingUser); }
		public static void SetUserId(string userId) { Log("user " + userId); }
		public static void SetAndroidId(string androidId) { Log("android id " + androidId); }
		public static void SetDeviceId(string deviceId) { Log("device id " + deviceId); }
		public static void SetGoogleAdvertisingId(string adId, bool isLATEnabled) { Log("advertising id " + adId); }
		public static void SetMacAddress(string macAddress) { Log("mac address " + macAddress); }
		public static void SetCurrencyCode(string currencyCode) { Log("currency " + currencyCode); }
		public static void SetTRUSTeId(string tpid) { Log("TRUSTe id " + tpid); }
		public static void SetPreloadedApp(MATPreloadData preloadData) { Log("preloaded app " + preloadData.publisherId); }
		public static void MeasureSession() { Log("session"); }
		public static void MeasureEvent(string eventName) { Log("event " + eventName); }
		public static void MeasureEvent(MATEvent tuneEvent) { Log("event " + tuneEvent.name + " " + tuneEvent.revenue + " " + tuneEvent.currencyCode); }
	}
}
