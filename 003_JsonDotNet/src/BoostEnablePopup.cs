/*
 * Offers a production boost for a modification, paid either by watching a video ad or by spending
 * one diamond. Setup shows the start view. YesClicked switches to the wait panel and requests a
 * video, and the video callback then either activates the boost and closes or shows a failure.
 * While enabled, the popup clears the video service's IsBoostNeeded flag, and it sets the flag
 * back when disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoostEnablePopup : InfoPopup
{
	[SerializeField]
	private Button yesButton;
	[SerializeField]
	private Button noButton;
	[SerializeField]
	private Button diamondButton;
	[SerializeField]
	private Text skipAdText;
	[SerializeField]
	private RectTransform startView;
	[SerializeField]
	private BoostEnablePopupCentralPanel centralPanel;
	[SerializeField]
	private Image diamondIcon;
	[SerializeField]
	private Text diamondText;

	private Modification _showedModification;

	/// <summary>
	/// The video callback is subscribed only while enabled, so a result that arrives after the
	/// popup is disabled is not handled here.
	/// </summary>
	void OnEnable()
	{
		UnitySingleton<TapjoyService>.Instance.IsBoostNeeded=false;

		UnitySingleton<TapjoyService>.Instance.ShowVideoEvent += OnVideoShown;
	}

	void OnDisable()
	{
		UnitySingleton<TapjoyService>.Instance.IsBoostNeeded = true;
		UnitySingleton<TapjoyService>.Instance.ShowVideoEvent -= OnVideoShown;
	}

	public void Setup(Modification modif)
	{
		_showedModification = modif;
		startView.gameObject.SetActive (true);
		centralPanel.SetActive (false);
		SetTitle (LocalizationKeeper.Instance.Localize ("BOOST"));
		SetText (LocalizationKeeper.Instance.Localize ("Watch a short video ad to double building production for 2 " +
		"minutes?"));
		skipAdText.text = "Boost with a diamond instead ?";

		diamondIcon.sprite = GameResourcesKeeper.Instance.GetSpriteById("diamond".AddIcoPath(), true);
		diamondText.text = "1";
	}

	public void YesClicked()
	{
		UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound ();
		startView.gameObject.SetActive (false);
		centralPanel.SetActive (true);
		centralPanel.ShowWait ();
		UnitySingleton<TapjoyService>.Instance.ShowVideoPlacement ();
	}

	public void NoClicked()
	{
		UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound ();
		Close ();
	}

	public void DiamondClicked()
	{
		const int DIAMONDS_COUNT = 1;
		var effect = Effect.CreateSpentResource ("diamond", DIAMONDS_COUNT);

		// The boost is applied only if the diamond can be spent; otherwise the popup stays open.
		if (EffectsKeeper.Instance.TryUseEffect (effect, true)) {
			ActivateBoostAndClose ();
		}
	}

	private void ActivateBoostAndClose()
	{
		_showedModification.TryDoEffect (false);
		_showedModification.ActivateBoost ();
		UnitySingleton<TapjoyService>.Instance.IsBoostAvailable=false;
		Close();
	}

	void OnVideoShown(bool isAvailable)
	{
		if (isAvailable)
			ActivateBoostAndClose ();
		else
			centralPanel.ShowVideoFailure ();
	}
}
