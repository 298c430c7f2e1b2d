/*
 * Market cell for lots paid in diamonds: it draws the lot like the coin cell but always prices it
 * as a spent "diamond" effect, and a successful purchase also counts the buy per resource in
 * PlayerData.
 */
using UnityEngine;
using DG.Tweening;

public class MarketCellByDiamondSetter : MarketCellSetter
{
    public override void UpdateData (object item)
	{
        _currentObject = item;
        var kit = item as MarketSellLot;
        if (kit == null)
            return;
        _lot = kit;

		IconImage.sprite = CharpSingleton<GameResourcesKeeper>.Instance.GetSpriteById ("big_" + _lot.Resource.IconId, true);
		if (NameLabel) {
			NameLabel.text = CharpSingleton<LocalizationKeeper>.Instance.Localize (_lot.Resource.NameLocId).ToUpper();
		}
        // The cast truncates, so a count of 2.7 shows as 2, unlike the coin cell's rounding.
        int firstPart = (int)_lot.Count;
        CountLabel.text = CharpSingleton<LocalizationKeeper>.Instance.Localize(ModificatorCountLocId, firstPart);

		var eff = Effect.CreateSpentResource ("diamond");
        ChangeColorAndMaterial(eff);
	}

    public void OnBuyPress()
    {
        if (CurrResourcesAreMax(_lot.Resource.Id))
        {
            return;
        }

        var eff = Effect.CreateSpentResource("diamond");
        // The purchase goes ahead only if TryUseEffect returns true; otherwise nothing is added or
        // recorded.
        bool cached = CharpSingleton<EffectsKeeper>.Instance.TryUseEffect(eff);
        if (cached)
        {
            if (_lot.Count > 0)
            {
                EffectHelper.CreateResourceBoughtEffect(IconImage.transform, _lot.Resource.IconId, (int)Mathf.Min(20, _lot.Count));
            }

            CharpSingleton<InventoryBridge>.Instance.AddToInventory(_lot.Resource.Id, _lot.Count);

            AddHCData(_lot.Resource.Id);
        }
    }

    /// <summary>
    /// Bumps a dedicated PlayerData counter for copper, gold, iron, coal or tin; any other id only
    /// gets the purchase event.
    /// </summary>
    private void AddHCData(string resource)
    {
        switch (resource)
        {
            case "copper":
                CharpSingleton<PlayerData>.Instance.HCCopper++;
                break;
            case "gold":
                CharpSingleton<PlayerData>.Instance.HCGold++;
                break;
            case "iron":
                CharpSingleton<PlayerData>.Instance.HCIron++;
                break;
            case "coal":
                CharpSingleton<PlayerData>.Instance.HCCoal++;
                break;
            case "tin":
                CharpSingleton<PlayerData>.Instance.HCTin++;
                break;
            default:
                break;
        }
        // Runs for every resource id with a count of 1, e.g. "gold" records "HCgold".
        CharpSingleton<PlayerData>.Instance.AddHCPurchaseEvent("HC" + resource, 1);
    }
}
