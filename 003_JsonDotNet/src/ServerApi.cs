/*
 * Runs the game's server exchanges as Unity coroutines hosted on the App singleton: most public
 * methods build a request object, yield on its Execute, then hand the outcome to an optional
 * callback. Upload saves locally, serializes PlayerData and, on success, downloads the remote
 * progress again to refresh its save date before raising SendProgressToServerEvent. Download sets
 * LoadingProfile while it runs, caches the remote JSON in PlayerProgressService and can apply it
 * to PlayerData, falling back to the older inventory-only format. Static fields such as
 * UseFacebookID and tempSendingProgress are shared by all calls.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.Serialization;

public static class ServerApi
{

	public const string ServerPath = "http://game-server.example/";

	/// <summary>
	/// Chooses which identity Authorized checks; false by default, so the Social.localUser path is
	/// used unless something sets it.
	/// </summary>
	public static bool UseFacebookID = false;

	/// <summary>
	/// Holds the JSON of the last upload, written after the request finishes whether or not it
	/// reported an error.
	/// </summary>
	public static string tempSendingProgress = string.Empty;

	public static bool LoadingProfile { get; private set; }

	/// <summary>
	/// True only when the selected source has a non-empty id: the Facebook user id when
	/// UseFacebookID is set and the service exists, otherwise Social.localUser.id; every other case
	/// reaches false.
	/// </summary>
	public static bool Authorized {
		get {
			if (UseFacebookID) {
				if (UnitySingleton<FacebookService>.Instance != null) {
					return !string.IsNullOrEmpty (UnitySingleton<FacebookService>.Instance.UserID);
				}
			} else {
				// The login choice is read only for the log line and does not affect the result.
				string loginType = PlayerPrefs.GetString ("is_login_choise");
				Debug.Log ("Authorized: logintype=" + loginType);

				if (Social.localUser != null) {
					Debug.Log ("Authorized: Social.localUser.id=" + Social.localUser.id);
					bool isValid = !string.IsNullOrEmpty (Social.localUser.id);
					return isValid;	
				}
				
			}

			return false;
		}
	}

	public static bool Syncronized { get; set; }

	private static bool progressDownloadPossibility = true;

	public static bool ProgressDownloadPossibility {
		get { return progressDownloadPossibility; }
		set { progressDownloadPossibility = value; }
	}

	public static string DeviceId {
		// Unity's per-device identifier, read again on each access.
		get { return SystemInfo.deviceUniqueIdentifier; }
	}

	public static void SendProgressToServer (Action<bool> callback)
	{
		// Delegate combination runs the caller's callback first, then the follow-up; a null
		// callback leaves just the follow-up. On success it downloads remote progress without
		// applying it and raises the event only if that download also succeeds.
		Action<bool> callbackHandler = callback + ((success) => {
			if (success) {
				GetRemoteProgressDate ((rez) => {
					if (rez) {
						SendProgressToServerEvent.Invoke (rez);
					}
				});
				
			}
		});

		Debug.Log ("SendProgressToServer");
		// The coroutine runs on the App singleton, so it stops if that object is destroyed before
		// the request completes.
		UnitySingleton<App>.Instance.StartCoroutine (SendProgressToServerCoroutine (callbackHandler));
	}

	public static void GetProgressFromServer (bool needApplyResources, Action<bool> callback = null)
	{
		Debug.Log ("GetProgressFromServer");
		UnitySingleton<App>.Instance.StartCoroutine (GetFromServerCoroutine (needApplyResources, callback));
	}

	public static void GetGiftFromServer (Action<bool> callback = null)
	{
		UnitySingleton<App>.Instance.StartCoroutine (GetGiftFromServerCoroutine (callback));
	}

	public static void LoginToSocial (Action<LoginLogoutData> callback = null)
	{
		Debug.Log ("LoginToSocial");
		UnitySingleton<App>.Instance.StartCoroutine (LoginToSocialCoroutine (callback));
	}

	public static void LogoutFromFacebook (Action<LoginLogoutData> callback = null)
	{
		Debug.Log ("LogoutFromFacebook");
		UnitySingleton<App>.Instance.StartCoroutine (LogoutFromFacebookCoroutine (callback));
	}

	public static void ChoosedProgress (Action<LoginLogoutData> callback, int variance)
	{
		Debug.Log ("ChoosedProgress");
		UnitySingleton<App>.Instance.StartCoroutine (ChoosedProfileCoroutine (callback, variance));
	}

	public static void SendAnaliticsEvents ()
	{
		Debug.Log ("SendAnaliticsEvents");
		UnitySingleton<App>.Instance.StartCoroutine (AnaliticsEventsCoroutine ());
	}

	public static void SendQuestCompleteEvent (string questId)
	{
		Debug.Log ("SendQuestCompleteEvent");
		UnitySingleton<App>.Instance.StartCoroutine (QuestsEventsCoroutine (questId, "QuestComplete"));
	}
	
	public static void SendQuestCollectionEvent (string questId)
	{
		Debug.Log ("SendQuestCollectionEvent");
		UnitySingleton<App>.Instance.StartCoroutine (QuestsEventsCoroutine (questId, "QuestCollection"));
	}

	public static void SendStartEndSessionEvent ()
	{
		Debug.Log ("SendStartEndSessionEvent");
		UnitySingleton<App>.Instance.StartCoroutine (StartEndSessionEventCoroutine ());
	}

	public static void SendInstallEvent ()
	{
		Debug.Log ("SendInstallEvent");
		UnitySingleton<App>.Instance.StartCoroutine (SendInstallEventCoroutine ());
	}

	public static void SendIApPurchaseEvent ()
	{
		Debug.Log ("SendIApPurchaseEvent");
		UnitySingleton<App>.Instance.StartCoroutine (SendIApPurchaseCoroutine ());
	}

	public static void SendProgressBugToServer (Action<bool> callback, bool isException, string data = "")
	{
		UnitySingleton<App>.Instance.StartCoroutine (SendProgressBugToServerCoroutine (callback, isException, data));
	}

	public static void GetRemoteProgressDate (Action<bool> callback = null)
	{
		// Here the date update is combined first, so RemoteProgressSaveDate is already refreshed
		// from the downloaded JSON when the caller's callback runs.
		Action<bool> callbackHandler = new Action<bool> ((success) => {
			if (success) {
				PlayerProgressService.RemoteProgressSaveDate = CharpSingleton<PlayerData>.Instance.GetDateFieldFromJson (PlayerProgressService.PlayerRemoteProgressJson);
			}
		}) + callback;

		// With needApplyProgress false only the cached remote JSON and date change; local
		// PlayerData is not overwritten.
		UnitySingleton<App>.Instance.StartCoroutine (GetFromServerCoroutine (false, callbackHandler));
	}

	public static void GetTapjoyRewardEvent (Action<bool> callback)
	{
		Debug.Log ("GetTapjoyRewardEvent");
		UnitySingleton<App>.Instance.StartCoroutine (GetTapjoyRewardCoroutine (callback));
	}

	public static void SendInnerApplicationLog (Action<bool> callback)
	{
		Debug.Log ("SendInnerApplicationLog");
		// Application logs reuse the bug upload with isException true and empty data.
		SendProgressBugToServer (callback, true);
	}

	// Call this to save actual progress to server, only for cleaning progress on server.
	public static SaveProgressRequest CleanProgressOnServer ()
	{
		Debug.Log ("SaveProgressRequest");
		// The request is only built; the caller must run its Execute coroutine to send the empty
		// progress.
		SaveProgressRequest progressSaveRequest = new SaveProgressRequest (string.Empty);
		return progressSaveRequest;
	}

	// !!! Should call if progress of user saving on Remote Server
	public static SaveProgressRequest EndSessionSaveProgress ()
	{
		Debug.Log ("EndSessionSaveProgress");

		// String with player Inventory state. Need for compatible with old version
		string playerInventoryState = CharpSingleton<InventoryKeeper>.Instance.SaveDataToJson ();
		// The payload is the inventory JSON alone, not the full PlayerData export used by the
		// normal upload; the caller must execute it.
		SaveProgressRequest progressSaveRequest = new SaveProgressRequest (playerInventoryState);

		return progressSaveRequest;
	}

	private static IEnumerator SendProgressToServerCoroutine (Action<bool> callback)
	{
		// Saves locally first, then serializes PlayerData for the upload.
		UnitySingleton<App>.Instance.SaveProgress ();

		string progress = CharpSingleton<PlayerData>.Instance.SaveAllProgressAsJson (true);

		SaveProgressRequest progressSave = new SaveProgressRequest (progress);

		yield return UnitySingleton<App>.Instance.StartCoroutine (progressSave.Execute ());

		tempSendingProgress = progress;
		Debug.Log ("SendProgressToServerCoroutine: RemoteProgressSaveDate=" + PlayerProgressService.RemoteProgressSaveDate);

		if (callback != null) {
			callback (!progressSave.HasError);			
		}
	}

	private static IEnumerator SendProgressBugToServerCoroutine (Action<bool> callback, bool isException, string data = "")
	{

		// Bug reports carry the same full progress export as a normal upload, plus the exception
		// flag and optional data text.
		string progress = CharpSingleton<PlayerData>.Instance.SaveAllProgressAsJson (true);

		SaveBugRequest progressSave = new SaveBugRequest (progress, isException, data);

		yield return UnitySingleton<App>.Instance.StartCoroutine (progressSave.Execute ());

		if (callback != null) {
			callback (!progressSave.HasError);			
		}
	}

	public static IEnumerator GetFromServerCoroutine (bool needApplyProgress, Action<bool> callback = null)
	{
		// LoadingProfile stays true until after the callback returns, so the callback still sees
		// loading in progress.
		LoadingProfile = true;

		GetProgressRequest getProgressRequest = new GetProgressRequest ();

		yield return UnitySingleton<App>.Instance.StartCoroutine (getProgressRequest.Execute ());

		Debug.Log ("GetFromServerCoroutine: HasError=" + getProgressRequest.HasError);
		if (!getProgressRequest.HasError) {
			// Set was loaded with Server flag
			UnitySingleton<App>.Instance.FirstSync = "TRUE";

			Debug.Log ("Set FirstSync with server: FirstSync=" + UnitySingleton<App>.Instance.FirstSync);
			
			ProgressData progressData = getProgressRequest.Progress;

			// A payload also turns off the intro and caches the raw JSON for later date reads,
			// even when nothing is applied.
			if (progressData != null) {
				CharpSingleton<PlayerData>.Instance.StartIntro = false;
				PlayerProgressService.PlayerRemoteProgressJson = progressData.Progress;
			}

			// The JSON is first loaded as a full PlayerData export; if that returns false it is
			// retried as the older inventory-only format.
			if (needApplyProgress) {
				// Load progress for PlayerData
				bool progressResult = CharpSingleton<PlayerData>.Instance.LoadAllProgressFromJson (progressData.Progress);

				bool inventoryResult = false;
				// Load progress for Inventory as compatible with old version

				if (progressResult) {
					PlayerProgressService.RemoteProgressSaveDate = CharpSingleton<PlayerData>.Instance.LastDateRemoteSave;
					Debug.Log ("GetFromServerCoroutine: RemoteProgressSaveDate=" + PlayerProgressService.RemoteProgressSaveDate);
				} else {
					Debug.LogWarning ("GetFromServerCoroutine. Old Progress Format!");

					inventoryResult = CharpSingleton<InventoryKeeper>.Instance.LoadFromJson (progressData.Progress);

					if (!inventoryResult) {
						Debug.LogError ("Old Progress as Inventory not loaded!");
					}
				}

				// Only a successful full-format load is saved locally; the inventory fallback does
				// not save here.
				if (progressResult) {
					UnitySingleton<App>.Instance.SaveProgress ();
				}
			}

						
			// This reports only that the download succeeded; a payload that failed to load still
			// yields true.
			if (callback != null) {
				callback (true);
			}
		} else {
			if (callback != null) {
				callback (false);				
			}
		}
		
		LoadingProfile = false;
	}
	
	public static IEnumerator GetGiftFromServerCoroutine (Action<bool> callback)
	{
		GetGiftRequest getGiftRequest = new GetGiftRequest ();
		
		yield return UnitySingleton<App>.Instance.StartCoroutine (getGiftRequest.Execute ());
		
		if (!getGiftRequest.HasError) {
			System.Collections.Generic.List<GiftData> gifts = getGiftRequest.Gifts;
			int giftDiamondsCount = 0;
			
			// Diamonds from all gifts are summed and granted once, e.g. gifts of 5 and 10 add 15
			// and show one popup; a total of 0 adds and shows nothing.
			foreach (GiftData gift in gifts) {
				giftDiamondsCount += gift.Diamonds;
			}
			
			if (giftDiamondsCount > 0) {
				CharpSingleton<InventoryBridge>.Instance.AddToInventory ("diamond", giftDiamondsCount, null);
				CharpSingleton<PlayerData>.Instance.SelfSave ();
				GiftsAddRezultPopup popupPanel = UnitySingleton<PopupsController>.Instance.Show (PopupsController.Type.GiftsAddRezultPopup, null) as GiftsAddRezultPopup;
				
				popupPanel.ShowMessage ("CONGRATULATIONS!\nYou received a gift\n\n" + giftDiamondsCount + " Dimonds.");
			}
		}
		
		if (callback != null) {
			// True means the request succeeded, even when no diamonds were granted.
			callback (!getGiftRequest.HasError);
		}
	}
	
	public static IEnumerator LoginToSocialCoroutine (Action<LoginLogoutData> callback)
	{
		LoginRequest request = new LoginRequest ();
		
		yield return UnitySingleton<App>.Instance.StartCoroutine (request.Execute ());
		
		if (callback != null) {
			callback (request.LoginData);
		}
	}
	
	private static IEnumerator ChoosedProfileCoroutine (Action<LoginLogoutData> callback, int variance)
	{
		// Differs from the plain login only by passing the chosen variance to the request.
		LoginRequest request = new LoginRequest (variance);
		
		yield return UnitySingleton<App>.Instance.StartCoroutine (request.Execute ());
		
		if (callback != null) {
			callback (request.LoginData);
		}
	}
	
	private static IEnumerator LogoutFromFacebookCoroutine (Action<LoginLogoutData> callback)
	{
		LogoutRequest request = new LogoutRequest ();
		
		yield return UnitySingleton<App>.Instance.StartCoroutine (request.Execute ());
		
		if (callback != null) {
			callback (request.LogoutData);
		}
	}
	
	private static IEnumerator AnaliticsEventsCoroutine ()
	{
		AnaliticsEventsRequest request = new AnaliticsEventsRequest ();
		// The handler is attached before Execute so it is in place when the request reports
		// success.
		request.AnaliticsRequestSucess += CharpSingleton<PlayerData>.Instance.OnAnaliticsRequestSucess;
		
		yield return UnitySingleton<App>.Instance.StartCoroutine (request.Execute ());
	}

	private static IEnumerator StartEndSessionEventCoroutine ()
	{
		SessionStartEndRequest request = new SessionStartEndRequest ();

		yield return UnitySingleton<App>.Instance.StartCoroutine (request.Execute ());
	}

	private static IEnumerator QuestsEventsCoroutine (string questId, string questEventType)
	{
		QuestsEventsRequest request = new QuestsEventsRequest (questId, questEventType);
		
		yield return UnitySingleton<App>.Instance.StartCoroutine (request.Execute ());
	}
	
	private static IEnumerator SendIApPurchaseCoroutine ()
	{
		IAPPurchaseRequest request = new IAPPurchaseRequest ();
		yield return UnitySingleton<App>.Instance.StartCoroutine (request.Execute ());
	}
	
	private static IEnumerator GetTapjoyRewardCoroutine (Action<bool> callback)
	{
		GetTapjoyRewardRequest request = new GetTapjoyRewardRequest ();
		yield return UnitySingleton<App>.Instance.StartCoroutine (request.Execute ());
		if (callback != null) {
			// The callback gets the request's RewardValue, not its error state.
			callback (request.RewardValue);
		}
	}

	private static IEnumerator SendInnerAppLogCoroutine (Action<bool> callback)
	{
		InnerAppLogRequest request = new InnerAppLogRequest ();
		
		yield return UnitySingleton<App>.Instance.StartCoroutine (request.Execute ());

		if (callback != null) {
			callback (request.Result);
		}
	}
	
	private static IEnumerator SendInstallEventCoroutine ()
	{
		InstallReinstallRequest request = new InstallReinstallRequest ();
		yield return UnitySingleton<App>.Instance.StartCoroutine (request.Execute ());
	}

	/// <summary>
	/// Raised with true by the upload follow-up once both the upload and the date refresh have
	/// succeeded.
	/// </summary>
	public static event Action<bool> SendProgressToServerEvent;
}
