/*
 * Popup that uploads the player's progress when OK is pressed and shows the last remote save date
 * each time it is enabled. If the upload fails, it opens a server-error popup with a fixed
 * message. It closes itself after either outcome.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressUploadPopup : BasePopup
{
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private Button backButton;
    [SerializeField]
    private Button okButton;
    [SerializeField]
    private Text saveDataInfo;

    private void Awake()
    {
        closeButton.onClick.AddListener(() => Close());
        backButton.onClick.AddListener(() => Close());
        
        okButton.onClick.AddListener(()=>
        {
            // Close runs inside the callback, so the popup stays open until the server call
            // reports back.
            ServerApi.SendProgressToServer(success =>
            {
                if (success)
                {
                    
                }
                else
                {
                    ServerConnectResultPopup popup = UnitySingleton<PopupsController>.Instance.Show(PopupsController.Type.ServerConnectResultPopup) as ServerConnectResultPopup;
                    popup.ShowMessage(
    "CANNOT COMMUNICATE\nWITH SERVER.\n\nPLEASE ENSURE THAT YOU\nARE CONNECTED TO\nTHE INTERNET.");
                        
                    
                }

                Close();
            });
        });
    }
    
    private void OnEnable()
    {
        saveDataInfo.text = "LAST SAVE: "+PlayerProgressService.RemoteProgressSaveDate;
    }
}
