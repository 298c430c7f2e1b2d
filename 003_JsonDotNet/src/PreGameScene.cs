/*
 * Handles the pre-game login choice: Google Play Games sign-in or guest play, followed by loading
 * Main or the intro. Start activates the Play Games platform, then replays any choice saved under
 * is_login_choise so returning players skip the buttons. The Google path authenticates, runs a
 * server login request, then picks the scene; the guest path picks it directly. A failed sign-in
 * clears the saved choice and shows a popup whose OK button re-enables the buttons.
 */
using System.Collections;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PreGameScene : MonoBehaviour
{
    [SerializeField]
    private Button noButton;

    [SerializeField]
    private Button yesButton;

    [SerializeField]
    private GameObject signPanel;

    [SerializeField]
    private GameObject serverResponsePopup;

    [SerializeField]
    private Button popupOkButton;

    private void Start()
    {
        // Activation must come first, because CheckGameSceneLoad may call SignIn immediately and
        // Social.localUser only reaches Play Games after Activate.
        Activate();
        CheckGameSceneLoad();
    }

    private void SignIn()
    {
        Social.localUser.Authenticate(
            (bool success) =>
            {
                // A success with an empty user id is treated as a failure.
                if (success && !string.IsNullOrEmpty(Social.localUser.id))
                {
                    PlayerPrefs.SetString("is_login_choise", "googleLogin");
                    StartCoroutine(LoginToSocialCoroutine(CheckCurrentProgress));
                }
                else
                {
                    // Clearing the choice stops the next launch from retrying sign-in
                    // automatically.
                    PlayerPrefs.SetString("is_login_choise", string.Empty);
                    serverResponsePopup.SetActive(true);
                }
            });
    }

    private void CheckGameSceneLoad()
    {
        var value = PlayerPrefs.GetString("is_login_choise");
        // An empty or unknown value does nothing, leaving the Yes and No buttons to the player.
        if (!string.IsNullOrEmpty(value))
        {
            if (value.Equals("googleLogin"))
            {
                YesClicked();
            }
            else if (value.Equals("guestLogin"))
            {
                NoClicked();
            }
        }
    }

    /// <summary>
    /// This function checks to see if this is the first time the game has been launched.
    /// </summary>
    /// <returns> bool firstLaunch - returns true for the first time launch.</returns>
    bool CheckFirstLaunch()
    {
        //Retrieving the value stored with the “First Launch” key.
        var currentLang = PlayerPrefs.GetString("First Launch");

        // PlayerPrefs.GetString returns an empty string for a missing key, so a fresh install
        // reads as a first launch. This class never writes the key.
        Debug.Log("CheckFirstLaunch: " + currentLang);
        //Checking for the “First Launch” and comparing it to TRUE while telling the game what to do from there.
        if (currentLang != null && currentLang.Equals("TRUE"))
        {
            return false; //Works as normal if not the first launch.
        }

        return true; //Game returns first launch to be true so that the game can set up for you.
    }

    public void OnResponseOk_Click()
    {
        serverResponsePopup.SetActive(false);
        EnableButtons();
    }

    public IEnumerator LoginToSocialCoroutine(System.Action callback)
    {
        var request = new LoginRequest();
        // Waits for the login request's own coroutine. The callback then runs whatever the
        // outcome, since nothing here checks the request's error state.
        yield return StartCoroutine(request.Execute());
        if (callback != null)
        {
            callback();
        }
    }

    void Activate()
    {
        var config =
            new PlayGamesClientConfiguration.Builder()
            .WithInvitationDelegate(InvintationCallback)
            .WithMatchDelegate(MatchCallback).RequireGooglePlus().Build();
        // InitializeInstance must precede Activate for the configured delegates to apply.
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
    }

    void InvintationCallback(Invitation invitation, bool shouldAutoAccept)
    {
        Debug.Log("InvintationCallback invitation   " + invitation + "  shouldAutoAccept   " +
            shouldAutoAccept);
    }

    void MatchCallback(TurnBasedMatch match, bool shouldAutoLaunch)
    {
        Debug.Log("MatchCallback invitation   " + match + "  shouldAutoLaunch   " + shouldAutoLaunch);
    }

    void CheckCurrentProgress()
    {
        // Both results load a scene: a stored First Launch value of TRUE means Main, and anything
        // else means the intro.
        bool isFirstLaunch = CheckFirstLaunch();
        if (isFirstLaunch == false)
        {
            SceneManager.LoadScene("Main");
        }
        else if (isFirstLaunch == true)
        {
            SceneManager.LoadScene("Intro_8_26");
        }
    }

    void GetProgressFromServer()
    {
        StartCoroutine(GetFromServerCoroutine(false, GetServerProgressCallBack));
    }

    IEnumerator GetFromServerCoroutine(bool needApplyProgress, System.Action<bool> callback = null)
    {
        var getProgressRequest = new GetProgressRequest();
        yield return StartCoroutine(getProgressRequest.Execute());

        // On a request error or an empty progress string nothing is stored, and earlier remote
        // values remain.
        if (getProgressRequest.HasError == false)
        {
            var progress = getProgressRequest.Progress;

            if (progress != null && string.IsNullOrEmpty(progress.Progress) == false)
            {
                PlayerProgressService.PlayerRemoteProgressJson = progress.Progress;
                // The save date is read from the progress JSON itself and copied into PlayerData.
                PlayerProgressService.RemoteProgressSaveDate = CharpSingleton<PlayerData>.Instance.GetDateFieldFromJson(PlayerProgressService.PlayerRemoteProgressJson);
                CharpSingleton<PlayerData>.Instance.LastDateRemoteSave = PlayerProgressService.RemoteProgressSaveDate;
                Debug.Log("GetFromServerCoroutine: RemoteProgressSaveDate=" + PlayerProgressService.RemoteProgressSaveDate);
            }
        }
    }
    private void GetServerProgressCallBack(bool loadedProfile)
    {
        // A loaded profile skips the intro.
        if (loadedProfile == true)
        {
            SceneManager.LoadScene("Main");
        }
        else
        {
            SceneManager.LoadScene("Intro_8_26");
        }
    }


    //Buttons
    public void YesClicked()
    {
        // Buttons are disabled before the asynchronous sign-in so a second press cannot start
        // another attempt. Only the popup's OK enables them again.
        DisableButtons();
        SignIn();
    }

    public void NoClicked()
    {
        // Storing guestLogin first makes CheckGameSceneLoad take this path automatically on later
        // launches.
        PlayerPrefs.SetString("is_login_choise", "guestLogin");
        DisableButtons();
        CheckCurrentProgress();
    }

    private void DisableButtons()
    {
        yesButton.interactable = false;
        noButton.interactable = false;
    }

    private void EnableButtons()
    {
        yesButton.interactable = true;
        noButton.interactable = true;
    }
}
