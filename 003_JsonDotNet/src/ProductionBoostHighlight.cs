/*
 * Returns the first ShopBoostsTabItem in the current window whose Modification Id equals Data. No
 * match gives null, unlike the empty array from ProductionBuyButtonHighlight.
 */
using UnityEngine;

public class ProductionBoostHighlight : HighlightBase
{
	public ProductionBoostHighlight(string data) : base(data)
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
					shopBoostsTabItem.GetComponent<RectTransform>()
				};
			}
		}
		return null;
	}
}
