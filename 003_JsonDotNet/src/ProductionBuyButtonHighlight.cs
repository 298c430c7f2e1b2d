/*
 * Same search as ProductionBoostHighlight, but returns the matching item's BuyButton transform.
 */
using UnityEngine;

public class ProductionBuyButtonHighlight : HighlightBase
{
	public ProductionBuyButtonHighlight(string data) : base(data)
	{
	}

	public override RectTransform[] Get()
	{
		ShopBoostsTabItem[] componentsInChildren = UnitySingleton<ModificationPanelBehaviour>.Instance.CurrentWindow.GetComponentsInChildren<ShopBoostsTabItem>();
		foreach (ShopBoostsTabItem shopBoostsTabItem in componentsInChildren)
		{
			if (shopBoostsTabItem.Modification.Id == Data)
			{
				return new RectTransform[1]
				{
					shopBoostsTabItem.BuyButton.GetComponent<RectTransform>()
				};
			}
		}
		// No match gives an empty array rather than null, so callers can loop over it without a
		// null check.
		return new RectTransform[0];
	}
}
