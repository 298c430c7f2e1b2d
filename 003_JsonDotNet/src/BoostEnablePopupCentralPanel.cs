/*
 * Central panel of the boost popup with two states: ShowWait shows the progress image and text,
 * and ShowVideoFailure hides them and shows the failure button and text instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoostEnablePopupCentralPanel : MonoBehaviour
{
	[SerializeField]
	private Button wrongBoostButton;
	[SerializeField]
	private Image waitProgress;
	[SerializeField]
	private Text waitProgressText;
	[SerializeField]
	private Text wrongBoostText;

	public void SetActive(bool isActive)
	{
		gameObject.SetActive (isActive);
	}

	public void ShowVideoFailure()
	{
		wrongBoostButton.gameObject.SetActive (true);
		wrongBoostText.enabled = true;
		waitProgress.enabled = false;
		waitProgressText.enabled = false;
	}

	public void ShowWait()
	{
		wrongBoostButton.gameObject.SetActive (false);
		wrongBoostText.enabled = false;
		waitProgress.enabled = true;
		waitProgressText.enabled = true;
	}

}
