/*
 * Legacy tab: shows the legacy amount every frame and offers prestige, which can only be pressed
 * when the "!docks" count is positive at enable time. The prompt either resets progress through
 * ExploreNewContinent.Explore or, through the diamond option, adds legacy without restarting.
 */
using UnityEngine;
using UnityEngine.UI;

public class LegacyWindow : ModificationWindowBehaviour 
{
	public TabInfoLabel LegacyAmount;

	public Button PrestigeButton;

	private PromptOrBuyPopup _popup;

	private readonly string _legacyMedIconPath = "Icons/Resource Icons med/icon_legacy_med";

	protected override MainBackgroundController.Type _backgroundType
	{
		get { return MainBackgroundController.Type.Legacy; }
	}

	public override void OnEnable()
	{
		base.OnEnable();
		var docksCount = CharpSingleton<InventoryBridge>.Instance.GetCountOf("!docks");
		// This is checked only on enable, so the button does not change while the window stays
		// open.
		if(docksCount > 0)
		{
			PrestigeButton.interactable = true;
		}
		else
		{
			PrestigeButton.interactable = false;
		}
	}

	private void Update()
	{
		// The all-# format prints no leading zeros, so a legacy count of 0 shows as an empty
		// number.
		LegacyAmount.Set(ResLoader.Load<Sprite>(_legacyMedIconPath), string.Format("Legacy {0}",
			((int) CharpSingleton<InventoryBridge>.Instance.GetCountOf("legacy")).ToString("###########")));
	}

	public void OnPrestigePressed()
	{
		UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();

		_popup =
			UnitySingleton<PopupsController>.Instance.Show(PopupsController.Type.PromptOrBuyPopup, null) as PromptOrBuyPopup;
		_popup.SetText("\n\n Want to reset progress and get legacy? \n\n");
		_popup.SetTitle("LEGACY");
		_popup.Clicked += PopupOnClicked;
		_popup.BuyForDiamonds += OnBuyForDiamonds;
	}

	private void PopupOnClicked(bool result)
	{
		if (result)
		{
			var newContinent = new ExploreNewContinent();
			newContinent.Explore();
		}
		// Both handlers unsubscribe from both popup events, whichever path the player takes.
		_popup.Clicked -= PopupOnClicked;
		_popup.BuyForDiamonds -= OnBuyForDiamonds;
	}

	protected override string GetTextId()
	{
		return "legacy_info";
	}

	private void OnBuyForDiamonds()
	{
		var newContinent = new ExploreNewContinent();
		newContinent.AddLegacyWithoutRestart();
		_popup.Clicked -= PopupOnClicked;
		_popup.BuyForDiamonds -= OnBuyForDiamonds;
	}
}
