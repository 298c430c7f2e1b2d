/*
 * Market tab: on each enable it sets upper-case localized buy labels, including the diamond
 * resource's name. It shows the merchant section only when the Dealing technology is open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MarketWindow : ModificationWindowBehaviour
{
	public Text BuyForCoinLabel, BuyForDiamondLabel, BuyForDiamondLabel2;
	public GameObject MerchantRoot;

	public override void OnEnable()
	{
		base.OnEnable();

		BuyForCoinLabel.text = CharpSingleton<LocalizationKeeper>.Instance.Localize("MarketBuyForCoins").ToUpper();
		BuyForDiamondLabel.text = CharpSingleton<LocalizationKeeper>.Instance.Localize("MarketBuyForDiamonds").ToUpper();

		var resource = CharpSingleton<ResourcesKeeper>.Instance.GetById("diamond");
		var diamondsLocId = resource.NameLocId;
		BuyForDiamondLabel2.text = CharpSingleton<LocalizationKeeper>.Instance.Localize(diamondsLocId).ToUpper();

		var merchantIsOpen = Technologies.IsOpen("Dealing");
		MerchantRoot.SetActive(merchantIsOpen);
	}

	public void OnScrollValueChanged(Vector2 vector)
	{
		// A normalized y of 0 means the ScrollRect is at the bottom; reaching it while the
		// merchant is visible marks its new items as seen, once.
		if (vector.y <= 0f && MerchantRoot.activeSelf && !CharpSingleton<PlayerData>.Instance.MerchantNewItemSaw)
		{
			CharpSingleton<PlayerData>.Instance.MerchantNewItemSaw = true;
		}
	}

	protected override string GetTextId()
	{
		return "market_info";
	}
}
