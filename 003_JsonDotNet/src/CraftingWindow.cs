/*
 * Info window for crafting that shows the inventory count of "!crafting_bonus". The count is
 * written once in Start and again every time InventoryBridge reports a bought item.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CraftingWindow : ModificationWindowBehaviour
{
    public Text CraftedItemsCount;

    public void Start()
    {
        UpdateView();
        // The purchased item is ignored, because every purchase triggers a full recount.
        InventoryBridge.Instance.OnBoughtItem.AddListener((KeeperItem item) => { UpdateView(); });
    }

    private void UpdateView()
    {
        var CraftedItems = InventoryBridge.Instance.GetCountOf("!crafting_bonus");
        // "F" is fixed-point with the current culture's default decimal digits, so a count of 3
        // shows as something like "3.00".
        CraftedItemsCount.text = CraftedItems.ToString("F");
    }

    protected override string GetTextId()
    {
        return "crafting_info";
    }
}
