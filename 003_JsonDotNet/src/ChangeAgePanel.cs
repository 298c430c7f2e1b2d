/*
 * Sets localized labels on a share/okay panel and, when share is clicked, captures the whole
 * screen into a texture and passes it to FacebookService.Instance.FBPostOnWall.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ChangeAgePanel : MonoBehaviour
{
    [SerializeField]
    private Text shareText;
    [SerializeField]
    private Text okeyText;
    [SerializeField]
    private Button shareButton;
    [SerializeField]
    private Button okeyButton;

    void OnEnable()
    {
        shareText.text = LocalizationKeeper.Instance.Localize("share_loc");
        okeyText.text = LocalizationKeeper.Instance.Localize("OkayLarge_loc");
    }

    public void InteractButtons(bool isInteract)
    {
        okeyButton.interactable = isInteract;
        shareButton.interactable = isInteract;
    }

    public void ShareButtonClicked()
    {
        Debug.Log("ShareButtonClicked ShareButtonClicked");
        AppAudioSource.Instance.PlayDefaultSound();
        StartCoroutine(TestScreenShot());
    }
    /// <summary>
    /// Waiting for WaitForEndOfFrame lets the frame finish rendering before ReadPixels copies the
    /// full screen from the origin. Apply must run before the texture is posted.
    /// </summary>
    IEnumerator TestScreenShot()
    {
        yield return new WaitForEndOfFrame();
        Texture2D tex = new Texture2D(Screen.width, Screen.height);
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height),0,0);
        tex.Apply();
        FacebookService.Instance.FBPostOnWall(tex);
    }
}
