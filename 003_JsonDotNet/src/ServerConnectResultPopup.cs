/*
 * Message popup whose text is set by ShowMessage; the close and OK buttons both just close it,
 * wired once in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerConnectResultPopup : BasePopup
{
    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Button okButton;

    [SerializeField]
    private Text infoText;


    private void Awake()
    {
        closeButton.onClick.AddListener(() => Close());
        okButton.onClick.AddListener(() => Close());
    }

    public void ShowMessage(string messageText)
    {
        infoText.text = messageText;
    }
}
