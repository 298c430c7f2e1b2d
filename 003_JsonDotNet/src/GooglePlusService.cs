/*
 * Sets up Google Play Games as Unity's social platform and uses it for sign-in, leaderboard scores
 * and achievements. Init must run first: it maps achievement names to Play Games ids by reflecting
 * over GPGIds, then activates the platform. IsSignIn, set only by a successful SignIn, gates
 * achievement reports and decides whether a leaderboard call reports a score or just bumps a
 * stored counter.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class GooglePlusService : UnitySingleton<GooglePlusService> {
  public event Action signInEvent;

  private const string leaderBoardID = "LEADERBOARD_ID";

  private readonly double fullProgress = 100.0;
  /// <summary>
  /// Keys are GPGIds field names, values the matching Play Games ids; filled by Init, and a second
  /// Init throws on duplicate keys.
  /// </summary>
  private Dictionary<string, string> achivements = new Dictionary<string, string>();

  public bool IsSignIn = false;

  public void Init() {
    GenerateAchivementsDictionary();
    Activate();
  }

  public void SignIn() {
    Debug.Log("GoogleLogin: SignIn.");
    Social.localUser.Authenticate((bool success) => {
      Debug.Log("GoogleLogin: SignIn: success=" + success);
      try {
        if (success) {
          PlayerPrefs.SetString("is_login_choise", "googleLogin");
          IsSignIn = true;
          PlayerProgressService.SendSocialLoginRequest();
          PlayerPrefs.SetInt("LOGIN_FROM_SETTINGS", 1);
          // Any exception here, including from signInEvent handlers, is caught and logged; flags
          // and prefs set before it stay set.
          signInEvent();
        }
      } catch (Exception e) {
        Debug.LogError(e.Message);
      }
    });
  }

  public void SignOut() {
  }

  public void AddToLeaderBoard(int numberOfTechs) {
    if (IsSignIn) {
      SendToLeaderboard(numberOfTechs);
    } else {
      // While signed out the counter is incremented by one; numberOfTechs itself is not stored.
      CharpSingleton<PlayerData>.Instance.TechsToLeaderboard++;
    }
  }

  public void UnlockAchivement(string achivementId) {
    if (IsSignIn) {
      string gppId = string.Empty;
      if (achivements.TryGetValue(achivementId, out gppId)) {
        // Reports 100 percent progress, completing the achievement; ids missing from the map are
        // skipped silently.
        Social.ReportProgress(gppId, fullProgress, (bool success) => {
          if (success) {
            // On success the achievement id is added to inventory at most once.
            if (CharpSingleton<InventoryBridge>.Instance.GetCountOf(achivementId) < 1) {
              CharpSingleton<InventoryBridge>.Instance.AddToInventory(achivementId, 1.0f);
            }
          }
        });
      }
    }
  }

  public void SendToLeaderboard(int numberOfTechs) {
    Social.ReportScore(numberOfTechs, leaderBoardID, (bool success) => {
      Debug.Log("Success is   " + success);
    });
  }

  private void GenerateAchivementsDictionary() {
    Type myType = typeof(GPGIds);
    // GetFields returns public fields; GetValue(null) reads static ones, and each value must be a
    // string for the cast.
    FieldInfo[] myFieldInfo = myType.GetFields();

    for (int i = 0; i < myFieldInfo.Length; i++) {
      achivements.Add(myFieldInfo[i].Name, (string)myFieldInfo[i].GetValue(null));
    }
  }

  private void Activate() {
    PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
          // register a callback to handle when the user accepts an invitation.
          .WithInvitationDelegate(InvintationCallback)
          // register a callback for turn based match notifications
          .WithMatchDelegate(MatchCallback)
          // require access to a player's Google+ social graph (usually not needed)
          .RequireGooglePlus()
      .Build();
    // The configuration must be installed before Activate, which makes Play Games the active
    // Social platform.
    PlayGamesPlatform.InitializeInstance(config);

    PlayGamesPlatform.DebugLogEnabled = true;
    PlayGamesPlatform.Activate();
  }

  //handle callbacks

  // Handle invitation callback
  private void InvintationCallback(Invitation invitation, bool shouldAutoAccept) {
    Debug.Log("InvintationCallback invitation   " + invitation + "  shouldAutoAccept   " + shouldAutoAccept);
  }

  // Handle match callback
  private void MatchCallback(TurnBasedMatch match, bool shouldAutoLaunch) {
    Debug.Log("MatchCallback invitation   " + match + "  shouldAutoLaunch   " + shouldAutoLaunch);
  }
}
