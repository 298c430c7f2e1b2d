/*
 * Confirmation popup for downloading saved progress, which shows the last save date each time it
 * is enabled. Close and back only close it. OK requests progress from the server, and when the
 * request finishes it either reinitializes the app or opens a message popup for missing data or a
 * failed connection, then closes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ProgressDownloadPopup : BasePopup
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
		closeButton.onClick.AddListener (delegate
		{
			Close ();
		});

		backButton.onClick.AddListener (delegate
		{
			Close ();
		});

		okButton.onClick.AddListener (delegate
		{
			ServerApi.GetProgressFromServer  (true, delegate(bool success) {
				if (success) {
					// A successful request can still return no save data, which is detected
					// through the service's stored remote JSON.
					if (string.IsNullOrEmpty (PlayerProgressService.PlayerRemoteProgressJson)) {
						var popup = UnitySingleton<PopupsController>.Instance.Show (PopupsController.Type.ServerConnectResultPopup, null) as ServerConnectResultPopup;
						popup.ShowMessage("WE COULD NOT FIND\nANY CLOUD SAVE DATA\nASSOCIATED WITH THIS\nGOOGLE PLAY ACOOUNT.\n\nTO SAVE EXISTING DATA " +
							"\nPLEASE TAP THE UPLOAD\nPROGRESS BUTTON.");
					} else {
						UnitySingleton<App>.Instance.InitAfterDownloadProgress ();
					}
				} else {
					var popup = UnitySingleton<PopupsController>.Instance.Show (PopupsController.Type.ServerConnectResultPopup, null) as ServerConnectResultPopup;
					popup.ShowMessage("CANNOT COMMUNICATE\nWITH SERVER.\n\nPLEASE ENSURE THAT YOU\nARE CONNECTED TO\nTHE INTERNET.");
				}	
				Close ();
			});
		});
	}

	void OnEnable()
	{
		saveDataInfo.text = "LAST SAVE: " + PlayerProgressService.RemoteProgressSaveDate;
	}
}
