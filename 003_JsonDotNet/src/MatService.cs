/*
 * Configures the MAT tracking SDK once in Awake and reports sessions and named in-game events
 * through it. Awake calls MATBinding.Init before the other settings and ends with MeasureSession;
 * OnApplicationPause measures another session on each resume. The tracking-interface methods send
 * one named event each, and Purchase sends revenue with a currency.
 */
using MATSDK;
using UnityEngine;

public class MatService : UnitySingleton<MatService>, ITrackingService {
  private string MAT_ADVERTISER_ID;
  private string MAT_CONVERSION_KEY;
  private string MAT_PACKAGE_NAME;

  private void Awake() {
    MAT_ADVERTISER_ID = "MAT_ADVERTISER_ID";
    MAT_CONVERSION_KEY = "MAT_CONVERSION_KEY";
    MAT_PACKAGE_NAME = "com.example.kc.en.androidgp";

    // Init comes before every other MATBinding setting.
    MATBinding.Init(MAT_ADVERTISER_ID, MAT_CONVERSION_KEY);
    MATBinding.SetPackageName(MAT_PACKAGE_NAME);

    MATSDK.MATBinding.SetFacebookEventLogging(true, false);
    MATSDK.MATBinding.CheckForDeferredDeeplink();
    MATSDK.MATBinding.AutomateIapEventMeasurement(true);
    MATSDK.MATBinding.SetAge(34);
    MATSDK.MATBinding.SetAllowDuplicates(false);
    MATSDK.MATBinding.SetAppAdTracking(true);
    MATSDK.MATBinding.SetDebugMode(false);
    MATSDK.MATBinding.SetExistingUser(false);

    MATBinding.SetUserId(ServerApi.DeviceId);
    MATBinding.SetAndroidId("111111111111");
    MATBinding.SetDeviceId(SystemInfo.deviceUniqueIdentifier);
    MATBinding.SetGoogleAdvertisingId("12345678-1234-1234-1234-123456789012", true);
    MATBinding.SetMacAddress("AA:BB:CC:DD:EE:FF");
    MATBinding.SetCurrencyCode("CAD");

    MATBinding.SetTRUSTeId("1234567890");

    MATSDK.MATPreloadData preloadData = new MATSDK.MATPreloadData("1122334455");
    preloadData.advertiserSubAd = "some_adv_sub_ad_id";
    preloadData.publisherSub3 = "some_pub_sub3";
    MATBinding.SetPreloadedApp(preloadData);

    // Records the first session once configuration is complete.
    MATSDK.MATBinding.MeasureSession();
  }

  public void SendTutorialEvent() {
    MATBinding.MeasureEvent("Tutorial Complete");
  }

  public void FacebookConnect() {
    MATBinding.MeasureEvent("Facebook connect");
  }

  public void FacebookFriendInvite() {
    MATBinding.MeasureEvent("FB Friend Invite");
  }

  public void Played15m() {
    MATBinding.MeasureEvent("15 Minutes");
  }

  public void Played3Days() {
    MATBinding.MeasureEvent("2-3 Days");
  }

  public void Purchase(string amount, string currency) {
    // amount must parse as a double under the current culture; otherwise double.Parse throws and
    // no event is sent.
    MATBinding.MeasureEvent(new MATSDK.MATEvent() {
      name = "Purchase",
      currencyCode = currency,
      revenue = double.Parse(amount)
    });
  }

  public void FacebookShareEvent() {
    MATBinding.MeasureEvent("FacebookShareEvent");
  }

  private void OnApplicationPause(bool pauseStatus) {
    // Unity passes false when the app resumes, so only resumes count as new sessions.
    if (!pauseStatus) {
      //Measure app open (session) when app resumes
      MATSDK.MATBinding.MeasureSession();
    }
  }
}
