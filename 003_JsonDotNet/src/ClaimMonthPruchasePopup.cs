/*
 * Daily claim popup for a time-limited purchase. Setup stores the purchase and fills in the title,
 * day counter, prize amount, name and icon from the resource's modification. OnClaimClicked adds
 * the daily bonus to the inventory, plays an effect that flies to the diamond counter, and closes.
 * Setup must run before a claim, because the claim reads the stored purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ClaimMonthPruchasePopup : InfoPopup
{
	[SerializeField]
	private Text title;
	[SerializeField]
	private Text mainText;
	[SerializeField]
	private ModificationEffectSetter resourcePrize;
	[SerializeField]
	private RectTransform claimButtomTransform;
	[SerializeField]
	private Text claimButtomText;
	private TimeExtendedIApPurchaseData purchaseData;

	public void Setup(TimeExtendedIApPurchaseData purchase)
	{
		purchaseData = purchase;
		// The day number counts calendar dates from 1: a purchase started yesterday, at any hour,
		// gives 2 today.
		var dayPast = (DateTime.Now.Date - purchaseData.StartDate.Date).Days + 1;
		title.text = LocalizationKeeper.Instance.Localize ("purchase_title_loc");
		mainText.text = LocalizationKeeper.Instance.Localize ("purchase_title_des",dayPast,purchaseData.DaysOfWork);
		claimButtomText.text = LocalizationKeeper.Instance.Localize ("Claim_title_loc");
		resourcePrize.CountLabel.text = purchaseData.DailyBonusAmmount.ToString ();
		var iconstring = ModificationsKeeper.Instance.GetById (purchaseData.ResourceId).IconId;
		var nameString = ModificationsKeeper.Instance.GetById (purchaseData.ResourceId).NameLocId;
		resourcePrize.NameLabel.text = LocalizationKeeper.Instance.Localize (nameString);
		resourcePrize.ResourceIcon.sprite = GameResourcesKeeper.Instance.GetSpriteById (iconstring, true);
	}

	public void OnClaimClicked()
	{
		InventoryBridge.Instance.AddToInventory (purchaseData.ResourceId, purchaseData.DailyBonusAmmount);
		EffectHelper.CreateBoughtEffect (claimButtomTransform, UnitySingleton<TopBar>.Instance.DiamondsCountLabel.transform,
			ModificationsKeeper.Instance.GetById (purchaseData.ResourceId).IconId, purchaseData.DailyBonusAmmount);
		Close ();
	}

}
