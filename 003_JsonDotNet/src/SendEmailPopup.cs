/*
 * Email popup. Setup fills in the title, recipient and body text and stores a callback. The yes
 * button passes only the player's note from the input field to that callback, then closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SendEmailPopup : BasePopup
{    
    Action<string> ReturnBodyAction;

    [SerializeField]
    Text sendButtonText;
    [SerializeField]
    Text titleField;
    [SerializeField]
    Text toAdressField;
    [SerializeField]
    Text baseBodyField;

    [SerializeField]
    InputField customerNote;

    public void Setup(string title, string message, string to, Action<string> actionMethod)
    {

        sendButtonText.text = CharpSingleton<LocalizationKeeper>.Instance.Localize("send_info_title");
        titleField.text = title;
        toAdressField.text = to;
        baseBodyField.text = message;
        ReturnBodyAction = actionMethod;
        

    }

    /// <summary>
    /// Setup must be called first, because the stored callback is invoked directly.
    /// </summary>
    public void OnYesClicked()
    {
        ReturnBodyAction(customerNote.text);
        Close();
    }

}
