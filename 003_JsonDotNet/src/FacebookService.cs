/*
 * Wraps the Facebook SDK for initialization, login, profile picture, wall posting, invites and
 * app-event logging. Init must finish, setting Inited, before CallFBLogin does anything. A
 * successful login through FBLoginCallback stores the token and user id, requests the profile
 * picture, and notifies tracking and the server; the picture lands in UserPicture and fires
 * UserPictureRecieved. The tracking-interface methods log one named app event each, or a purchase.
 */
using Facebook.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;

internal class FacebookService : UnitySingleton<FacebookService>, ITrackingService {

  /// <summary>
  /// Raised by CallbackSprite after UserPicture is set; null means no listener.
  /// </summary>
  public Action UserPictureRecieved { get; set; }

  public bool Inited { get; private set; }

  public AccessToken FBToken {
    get;
    private set;
  }

  public Sprite UserPicture { get; private set; }

  public string UserID {
    get;
    private set;
  }

  public void Init() {
    FB.Init(OnInitComplete, OnHideUnity);
  }

  private void OnHideUnity(bool isunityshown) {
  }

  private void OnInitComplete() {
    // Set from FB.Init's completion callback, not at the Init call, so it stays false until the
    // SDK reports back.
    Inited = true;

  }

  public bool FBIsLoggenIn() {
    return FB.IsLoggedIn;
  }

  public void CallFBLogin(FacebookDelegate<ILoginResult> callback) {
    // Before init completes the login request is dropped and the callback is never invoked.
    if (Inited) {
      FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, callback);
    }
  }

  public void InviteFriend(FacebookDelegate<IAppInviteResult> callback) {
    FacebookDelegate<IAppInviteResult> _callback = callback;
    FB.Mobile.AppInvite(new Uri("https://fb.me/APP_LINK_ID"), null, _callback);
  }

  public void Logout() {
    FB.LogOut();
  }

  public void FBPostOnWall(Texture2D texture) {
    // Publish permission is requested first; the photo is posted only if it is granted without
    // cancel or error, otherwise only a log line results.
    FB.LogInWithPublishPermissions(new List<string> { "publish_actions" }, (result) => {
      if (result.Cancelled || !string.IsNullOrEmpty(result.Error)) {
        Debug.Log("Error to get post permissions: " + result.Error);
      } else {
        var toSend = CharpSingleton<LocalizationKeeper>.Instance.Localize("FacebookShare_loc");
        var wwwForm = new WWWForm();
        // The image goes as PNG binary data, with the localized text as the message field, to the
        // me/photos endpoint.
        wwwForm.AddBinaryData("image", texture.EncodeToPNG(), "wallTexture.png");
        wwwForm.AddField("message", toSend);

        FB.API("me/photos", HttpMethod.POST, WallPostFeedback, wwwForm);
      }
    });
  }

  private void WallPostFeedback(IGraphResult result) {
    Debug.Log("RESULT IS   " + result);
  }

  public void GetProfilePicture(Action<Texture2D> callback) {
    FB.API("/me/picture?type=large", HttpMethod.GET, delegate (IGraphResult result) {
      if (string.IsNullOrEmpty(result.Error) && !result.Cancelled) {
        Texture2D texture = new Texture2D(result.Texture.width, result.Texture.height, result.Texture.format, false);
        texture = result.Texture;
        var rect = new Rect(0f, 0f, texture.width, texture.height);
        // Covers the whole texture with a centered pivot; the sprite is delivered through
        // CallbackSprite.
        Sprite sprite = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f));

        CallbackSprite(sprite);
      }
    });
  }

  public void FacebookConnect() {
    FB.LogAppEvent("fb_mobile_complete_registration");
  }

  public void FacebookFriendInvite() {
    FB.LogAppEvent("FriendsInvite");
  }

  public void SendTutorialEvent() {
    FB.LogAppEvent("fb_mobile_tutorial_completion");
  }

  public void Played15m() {
    FB.LogAppEvent("fb_mobile_level_achieved");
  }

  public void Played3Days() {
    FB.LogAppEvent("fb_mobile_three_days");
  }

  public void Purchase(string amount, string currency) {
    float result;
    // Amounts that do not parse as a float under the current culture are not logged.
    if (float.TryParse(amount, out result)) {
      FB.LogPurchase(result, currency);
    }
  }

  public void FacebookShareEvent() {
    FB.LogAppEvent("fb_mobile_share");
  }


  public void FBLoginCallback(ILoginResult result) {
    if (result.Cancelled) {
      Debug.Log("FB Login Cancelled");
    } else if (!string.IsNullOrEmpty(result.Error)) {
      Debug.Log("FB Login error   " + result.Error);
    } else if (UnitySingleton<FacebookService>.Instance.FBIsLoggenIn()) {
      FBToken = result.AccessToken;
      UserID = FBToken.UserId;
      UnitySingleton<FacebookService>.Instance.GetProfilePicture(texture => {
      });

      CharpSingleton<Tracking>.Instance.FacebookConnect();
      PlayerProgressService.SendSocialLoginRequest();
    }



  }

  public void FBShareCallback(IShareResult shareResult) {
    if (string.IsNullOrEmpty(shareResult.Error) && !shareResult.Cancelled) {
      Debug.Log("FB Share sucess");
      CharpSingleton<Tracking>.Instance.FacebookShareEvent();
    }
  }

  private void CallbackSprite(Sprite spr) {
    UserPicture = spr;
    if (UserPictureRecieved != null) {
      UserPictureRecieved();
    }
  }
}
