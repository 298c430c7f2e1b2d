/*
 * Popup for choosing which saved progress to keep; the choice goes to the progress service before
 * closing. AlreadyLoginStatus swaps both choice buttons for a plain close button.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerProgressPopup : InfoPopup
{
	[SerializeField]
	private Button localProgressButton;
	[SerializeField]
	private Button facebookProgressButton;
	[SerializeField]
	private Button closeButton;

	public void ChooseProgress(int variant)
	{
		PlayerProgressService.ChoosedProgressRequest (variant);
		Close ();
	}

	public void AlreadyLoginStatus()
	{
		localProgressButton.gameObject.SetActive (false);
		facebookProgressButton.gameObject.SetActive (false);
		closeButton.gameObject.SetActive (true);
	}

	protected override void RescaleTiltePanel ()
	{
	}
}
