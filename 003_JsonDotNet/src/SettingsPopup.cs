/*
 * Settings popup that, while enabled, shows the device id, the Facebook login state and picture,
 * the cloud-progress sign-in status, and audio and push toggles bound to PlayerData. OnEnable
 * subscribes to Facebook picture, GooglePlusService sign-in and ServerApi upload events and adds
 * button and toggle listeners, and OnDisable removes that same set. The upload and download
 * buttons open their own popups and stay off for unauthorized players. Download is also turned off
 * in network play mode when ServerApi disallows it. Other buttons play a click sound and open
 * popups, leaderboards or external pages.
 */
using Analytics;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class SettingsPopup : BasePopup
{
    public Text DeviceId;
    public Image ProfilePicture;

    [SerializeField]
    private Image loginLogoutButton;

    [SerializeField]
    private Text loginLogoutButtonText;

    [SerializeField]
    private Color emptyColor;
    [SerializeField]
    private Color logoutColor;
    [SerializeField]
    private TradePopup languagePopup;

    [SerializeField]
    private Sprite defaultProfileSprite;

    [SerializeField]
    private Button downloadProgressBtn;
    [SerializeField]
    private Button uploadProgressBtn;

    [SerializeField]
    private Text userSignInStatus; // for logining users
    [SerializeField]
    private string userSignInStatusText;
    [SerializeField]
    private string userSignOutStatusText;

    [SerializeField] private Toggle _audioToggle;
    [SerializeField] private Toggle _pushNotificationToggle;

    private void OnEnable()
    {
        DeviceId.text = "id: " + ServerApi.DeviceId;
        SetLoginButtonColor();
        SetProfilePicture();

        // This check only turns buttons off; OnSuccessGoogleSignIn turns them back on.
        CheckServerCommunicateButtons();

        // Each subscription here is mirrored in OnDisable, so adding one here without removing it
        // there would leave a handler attached to a closed popup.
        UnitySingleton<FacebookService>.Instance.UserPictureRecieved += OnUserPictureRecieved;
        UnitySingleton<GooglePlusService>.Instance.signInEvent += OnSuccessGoogleSignIn;
        downloadProgressBtn.onClick.AddListener(OnProgressDownloadClickHandler);
        uploadProgressBtn.onClick.AddListener(OnProgressUploadClickHandler);
        ServerApi.SendProgressToServerEvent += SendProgressToServerHandler;

        CheckUserSignInStatus();

        // The toggle values are assigned before the listeners are added, so restoring saved state
        // neither fires OnAudioToggle or OnPushNotificationsToggle nor plays a sound.
        _audioToggle.isOn = CharpSingleton<PlayerData>.Instance.AudioActive;
        _pushNotificationToggle.isOn = CharpSingleton<PlayerData>.Instance.PushActive;

        _audioToggle.onValueChanged.AddListener(OnAudioToggle);
        _pushNotificationToggle.onValueChanged.AddListener(OnPushNotificationsToggle);
    }

    private void CheckUserSignInStatus()
    {
        Debug.Log("CheckUserSignInStatus. Authorized="+ServerApi.Authorized + ", RemoteProgressSaveDate="+ PlayerProgressService.RemoteProgressSaveDate);
        if (ServerApi.Authorized)
        {          
            // When authorized, the status shows the signed-in prefix plus the remote save date;
            // otherwise it shows the signed-out prefix followed by a blank placeholder.
            userSignInStatus.text = userSignInStatusText +  PlayerProgressService.RemoteProgressSaveDate;
        }
        else
        {
            userSignInStatus.text = userSignOutStatusText + " _ _ _ _ _ _ _ _";
        }
    }

    private void SendProgressToServerHandler(bool success)
    {
        if(success)
        {
            // After a successful upload, the progress just sent becomes the known remote copy; its
            // date is read from that JSON, stored in PlayerData and shown in the status line.
            PlayerProgressService.PlayerRemoteProgressJson = ServerApi.tempSendingProgress;
            PlayerProgressService.RemoteProgressSaveDate = CharpSingleton<PlayerData>.Instance.GetDateFieldFromJson(PlayerProgressService.PlayerRemoteProgressJson);
            CharpSingleton<PlayerData>.Instance.LastDateRemoteSave = PlayerProgressService.RemoteProgressSaveDate;

            Debug.Log("SendProgressToServerHandler: RemoteProgressSaveDate=" + PlayerProgressService.RemoteProgressSaveDate);
            CheckUserSignInStatus();
        }
    }

    private void OnDisable()
    {
        UnitySingleton<FacebookService>.Instance.UserPictureRecieved -= OnUserPictureRecieved;
        UnitySingleton<GooglePlusService>.Instance.signInEvent -= OnSuccessGoogleSignIn;
        ServerApi.SendProgressToServerEvent -= SendProgressToServerHandler;

        downloadProgressBtn.onClick.RemoveListener(OnProgressDownloadClickHandler);
        uploadProgressBtn.onClick.RemoveListener(OnProgressUploadClickHandler);

        _audioToggle.onValueChanged.RemoveListener(OnAudioToggle);
        _pushNotificationToggle.onValueChanged.RemoveListener(OnPushNotificationsToggle);
    }

    public void OnCloseClick()
    {
        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
        // The popup is destroyed rather than hidden, and OnDisable still runs first and removes
        // the subscriptions.
        Destroy(gameObject);
    }

    private void ActDeactServerCommunicateButtons(bool isActivate)
    {
        downloadProgressBtn.interactable = isActivate;
        uploadProgressBtn.interactable = isActivate;
    }

    private void OnSuccessGoogleSignIn()
    {
        ActDeactServerCommunicateButtons(true);

        //если с окна настроек произошел вход в Гугл аккаунт, то не запускаем автоматическое скачивание,
        //так как будет предложено скачать данные, хотя они только что были загружены
        int isLoginFromSettings = PlayerPrefs.GetInt("LOGIN_FROM_SETTINGS");
        if(isLoginFromSettings != 1)            
        {
            // The status updates only on success; on failure the previous text stays.
            ServerApi.GetRemoteProgressDate((bool success) =>
            {
                if (success)
                {
                    userSignInStatus.text = userSignInStatusText + PlayerProgressService.RemoteProgressSaveDate;
                }
            });
        }
    }

    private void CheckServerCommunicateButtons()
    {
        if(ServerApi.Authorized)
        {
            // Authorized players keep upload available; download is turned off only when ServerApi
            // reports it is not possible and the app is in network play mode.
            if(ServerApi.ProgressDownloadPossibility == false && UnitySingleton<App>.Instance.IsNetworkPlayMode)
            {
                downloadProgressBtn.interactable = false;
            }
        }
        else
        {
            downloadProgressBtn.interactable = false;
            uploadProgressBtn.interactable = false;
        }
    }

    private void OnProgressUploadClickHandler()
    {
        UnitySingleton<PopupsController>.Instance.Show(PopupsController.Type.ProgressUploadPopup);
        userSignInStatus.text = userSignInStatusText + PlayerProgressService.RemoteProgressSaveDate;
    }

    private void OnProgressDownloadClickHandler()
    {
        UnitySingleton<PopupsController>.Instance.Show(PopupsController.Type.ProgressDownloadPopup);
    }

    public void OnAudioToggle(bool value)
    {
        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
        UnitySingleton<AppAudioSource>.Instance.MuteAudio(value);
        CharpSingleton<PlayerData>.Instance.AudioActive = value;
    }

    public void OnPushNotificationsToggle(bool value)
    {
        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
        CharpSingleton<PlayerData>.Instance.PushActive = value;
    }

    public void OnLoginClick()
    {
        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
        // Logging out also informs the progress service and refreshes the button at once; logging
        // in goes through FBLoginCallback, and this popup refreshes the button when
        // UserPictureRecieved fires.
        if (UnitySingleton<FacebookService>.Instance.FBIsLoggenIn())
        {
            UnitySingleton<FacebookService>.Instance.Logout();
            PlayerProgressService.SendFBLogoutRequest();

            SetLoginButtonColor();
        }
        else
        {
            UnitySingleton<FacebookService>.Instance.CallFBLogin(UnitySingleton<FacebookService>.Instance.FBLoginCallback);
        }

        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
    }

    public void OnGameCenterClick()
    {
        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
        // Sign-in is tried only when not yet authorized; success arrives through signInEvent,
        // which OnSuccessGoogleSignIn handles.
        if (!ServerApi.Authorized)
        {
            UnitySingleton<GooglePlusService>.Instance.SignIn();
        }
    }

    public void OnSupportClick()
    {
        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
        Application.OpenURL("https://www.google.com/");       
    }

    public void OnForumsClick()
    {
        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
        Application.OpenURL("https://www.google.com/");
        Debug.LogError("SettingsWindow.OnForumsClick does not implemented");
    }

    public void OnLanguageClick()
    {
        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
        UnitySingleton<PopupsController>.Instance.Show(PopupsController.Type.SelectLanguagePopup);
    }

    public void OnEnterCodeClick()
    {
        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
        Debug.LogError("SettingsWindow.OnEnterCodeClick does not implemented");
    }

    public void OnCopyIDClick()
    {
        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
        Debug.LogError("SettingsWindow.OnCopyIDClick does not implemented");
    }

    public void OnLeaderboardClick()
    {
        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
        Social.ShowLeaderboardUI();
    }

    public void OnStatsClick()
    {
        // The quest window is opened first so that FindObjectOfType, which skips inactive objects,
        // can find an active QuestsWindow.
        NavigationPanel.Instance.MoveToQuestWindow();
        FindObjectOfType<QuestsWindow>().OnStatsButtonClicked();

        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
    }

    private void OnUserPictureRecieved()
    {
        SetProfilePicture();
        SetLoginButtonColor();
    }

    private void SetLoginButtonColor()
    {
        if (UnitySingleton<FacebookService>.Instance.FBIsLoggenIn())
        {
            loginLogoutButton.color = logoutColor;
            loginLogoutButtonText.text = "Logout";
        }
        else
        {
            loginLogoutButton.color = emptyColor;
            loginLogoutButtonText.text = "Login";
        }
    }

    private void SetProfilePicture()
    {
        if (ProfilePicture != null)
        {
            // The default sprite is used when no picture has been received or the user is logged
            // out, so a picture from an earlier session is not shown after logout.
            if (UnitySingleton<FacebookService>.Instance.UserPicture == null || 
                UnitySingleton<FacebookService>.Instance.FBIsLoggenIn() == false)
            {
                ProfilePicture.sprite = defaultProfileSprite;
            }
            else
            {
                ProfilePicture.sprite = UnitySingleton<FacebookService>.Instance.UserPicture;
            }
        }
        
    }
}
