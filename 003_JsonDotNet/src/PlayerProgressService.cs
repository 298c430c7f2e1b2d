/*
 * Keeps the player's cached progress JSON and drives the server calls that log in, log out, choose
 * or wipe progress. Requests go through ServerApi with callbacks defined here. The login callback
 * reads the reply's status code and opens a popup asking which progress or device to keep, and
 * ChoosedProgressRequest sends the chosen variant back. Progress JSON returned by the server is
 * loaded into PlayerData through ChangeProgress.
 */
using UnityEngine;

public static class PlayerProgressService
{
    private static string alreadyLoginMessage = "You already logined on server from current device";
    private static string chooseProgressMessage = "Please, said me which progress use?";
    private static string chooseDeviceMessage = "If you continue play from this device, you`ll lose other device progress";
    private static string youWasLogoutMessage = "You wasn`t logined. Now you in logout state";

    /// <summary>
    /// Server status codes are compared against LoginLogoutData.Status. 200 is a normal reply, 1003
    /// leads to the device merge popup and 1005 leads to the progress choice popup.
    /// </summary>
    private static int usualStatus = 200;
    private static int loginFromOtherDevice = 1003;
    private static int alreadyLoginStatus = 1004;
    private static int chooseProgressStatus = 1005;
    private static int socialIDNotFoundStatus = 1001;
    private static int youWasLogoutStatus = 1006;
    
    private static string chooseProgressTitle = "Choose progress";
    private static string alreadyLoginTitle = "You are already login";

#region progress

    /// <summary>
    /// remote user progress
    /// </summary>
    private static string playerRemoteProgressJson = string.Empty;
    /// <summary>
    /// local user progress
    /// </summary>
    private static string playerLocalProgressJson = string.Empty;

    public static void ClearAllProgress()
    {
        ClearLocalProgress();
        ClearServerProgressRequest();
    }

    public static string RemoteProgressSaveDate { get; set; }

    public static void ClearLocalProgress()
    {
        // DeleteAll removes every PlayerPrefs key, not only progress, and Save writes the deletion
        // out at once.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    public static void ClearServerProgressRequest()
    {
        var request = ServerApi.CleanProgressOnServer();
        // The request's enumerator is advanced one step here instead of being run as a coroutine,
        // so only the work before its first yield happens in this call.
        request.Execute().MoveNext();
    }

    public static void EndSessionProgressRequest()
    {
        if (ServerApi.UseFacebookID)
        {
            EndSessionWithFacebook();
        }
        else
        {
            EndSessionWithGooglePlus();
        }
    }

    private static void EndSessionWithFacebook()
    {
    }

    private static void EndSessionWithGooglePlus()
    {
        // Without Google sign-in the progress is saved locally through PlayerData.SelfSave; a
        // signed-in player is signed out instead.
        if (!UnitySingleton<GooglePlusService>.Instance.IsSignIn)
        {
            CharpSingleton<PlayerData>.Instance.SelfSave();
        }
        else
        {
            UnitySingleton<GooglePlusService>.Instance.SignOut();
        }
    }

    private static void EndSessionRequest()
    {
        // The server save goes out only in network play mode and after ServerApi reports sync.
        if (UnitySingleton<App>.Instance.IsNetworkPlayMode && ServerApi.Syncronized)
        {
            var request = ServerApi.EndSessionSaveProgress();
            request.Execute().MoveNext();
        }
    }
#endregion progress

    #region facebook server connect methods
    public static void SendSocialLoginRequest()
    {
        if (ServerApi.UseFacebookID)
        {
            ServerApi.LoginToSocial(SendSocialLoginCallback);
        }
        else
        {
            ServerApi.LoginToSocial(SendSocialLoginCallback);
        }
    }

    public static void SendFBLogoutRequest()
    {
        ServerApi.LogoutFromFacebook(SendFBLogoutCallback);
    }

    private static void SendSocialLoginCallback(LoginLogoutData data)
    {
        // Null replies are dropped. Only status 1005 and 1003 open a popup; other codes change
        // nothing.
        if (data == null) return;

        if (data.Status.Equals(chooseProgressStatus))
        {
            ShowPlayerProgressPopup();
        }
        else if (data.Status.Equals(loginFromOtherDevice))
        {
            ShowMergeProgressPopup();
        }
    }

    public static void ChoosedProgressRequest(int variance)
    {
        // variance goes to the server unchanged; ChoosedProgressCallback then loads any progress
        // the reply carries.
        ServerApi.ChoosedProgress(ChoosedProgressCallback, variance);
    }

    public static void ShowPlayerProgressPopup()
    {
        PlayerProgressPopup popup = UnitySingleton<PopupsController>.Instance.Show(PopupsController.Type.PlayerProgressPopup, null) as PlayerProgressPopup;
        popup.SetTitle(chooseProgressTitle);
        popup.SetText("\n" + chooseProgressMessage + "\n");
    }

    public static void ShowMergeProgressPopup()
    {
        MergeProgressPopup popup = UnitySingleton<PopupsController>.Instance.Show(PopupsController.Type.MergeProgressPopup, null) as MergeProgressPopup;
        popup.SetTitle(chooseProgressTitle);
        popup.SetText("\n" + chooseDeviceMessage + "\n");
    }

    public static void ShowAlreadyLoginPopup()
    {
        // Reuses the progress choice popup with a different title, and calls AlreadyLoginStatus on
        // it instead of setting body text.
        PlayerProgressPopup popup = UnitySingleton<PopupsController>.Instance.Show(PopupsController.Type.PlayerProgressPopup, null) as PlayerProgressPopup;
        popup.SetTitle(alreadyLoginTitle);
        popup.AlreadyLoginStatus();
    }
    

    private static void ChoosedProgressCallback(LoginLogoutData data)
    {
        // Replies without progress text are ignored, so an empty answer never wipes the current
        // progress.
        if (data == null || string.IsNullOrEmpty(data.Progress.Progress)) return;

        ChangeProgress(data.Progress.Progress);
    }

    private static void SendFBLogoutCallback(LoginLogoutData data)
    {
        // Progress is reloaded only when the logout reply has non-empty progress and status 200.
        if (data == null || string.IsNullOrEmpty(data.Progress.Progress)) return;

        if (data.Status.Equals(usualStatus))
        {
            ChangeProgress(data.Progress.Progress);
        }
    }
#endregion facebook server connect methods

#region offline

    /// <summary>
    /// Unlike ClearLocalProgress, this also empties the inventory held by InventoryBridge.
    /// </summary>
    private static void ClearCurrentProgress()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        CharpSingleton<InventoryBridge>.Instance.Clear();
    }

    private static void ChangeProgress(string progress)
    {
        // Null or empty JSON is skipped, leaving PlayerData as it was.
        if (!string.IsNullOrEmpty(progress))
        {
            CharpSingleton<PlayerData>.Instance.LoadAllProgressFromJson(progress);
        }
    }
#endregion offline

    public static string PlayerRemoteProgressJson
    {
        get
        {
            return playerRemoteProgressJson;
        }
        set
        {
            playerRemoteProgressJson = value;
        }
    }

    public static string PlayerLocalProgressJson
    {
        get
        {
            return playerLocalProgressJson;
        }
        set
        {
            playerLocalProgressJson = value;
        }
    }
}
