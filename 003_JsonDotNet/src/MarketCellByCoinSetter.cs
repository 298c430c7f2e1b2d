/*
 * Market cell that shows a lot priced in the lot's own currency and buys it: UpdateData fills
 * icon, name and count and tints the cell by affordability, and OnBuyPress pays, adds the resource
 * and redraws.
 */
using UnityEngine;
using DG.Tweening;

public class MarketCellByCoinSetter : MarketCellSetter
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
        // Rounds the count for display; Math.Round uses banker's rounding, so 2.5 shows as 2 and
        // 2.7 as 3.
        int firstPart = (int)System.Math.Round(_lot.Count, 0);
        CountLabel.text = CharpSingleton<LocalizationKeeper>.Instance.Localize(ModificatorCountLocId, firstPart);

        var eff = Effect.CreateSpentResource(_lot.Currency);
        ChangeColorAndMaterial(eff);
	}

    public void OnBuyPress()
    {
        if (CurrResourcesAreMax(_lot.Resource.Id))
        {
            return;
        }
        
		var eff = Effect.CreateSpentResource (_lot.Currency);
		bool cached = CharpSingleton<EffectsKeeper>.Instance.TryUseEffect (eff);
        if (cached)
        {
            if (_lot.Count > 0)
            {
                // The fly-to effect gets one item per unit, capped at 20, so a lot of 35 shows 20.
                EffectHelper.CreateResourceBoughtEffect(IconImage.transform, _lot.Resource.IconId, (int)Mathf.Min(20, _lot.Count));
            }

            CharpSingleton<InventoryBridge>.Instance.AddToInventory(_lot.Resource.Id, _lot.Count);
            UnitySingleton<AppAudioSource>.Instance.PlayCoinsSound();
        }

        UpdateData(_currentObject);
    }
}
