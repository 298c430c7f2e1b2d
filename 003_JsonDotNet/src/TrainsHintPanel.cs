/*
 * Allows a buy only while the inventory holds fewer than 4 trains. It sums the counts, truncated
 * to int, of items whose modification type is "TrainGetted", skipping items with no modification.
 * When the buy is blocked, nothing else runs: no refill and no ShowBuyResult.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrainsHintPanel : HintPanelController
{
    public override void OnBuy()
    {
        int trainsCount = 0;
        foreach (InventoryItem item in CharpSingleton<InventoryBridge>.Instance)
        {
            Modification mod = CharpSingleton<ModificationsKeeper> 
                .Instance.GetById(item.Id);
            if(mod == null)
            {
                continue;
            }
            if (mod.ModificationType == "TrainGetted")
            {
                // Each count is truncated on its own, so 2.9 adds 2.
                trainsCount += (int)item.Count;
            }
        }
        if (trainsCount < 4)
        {
            base.OnBuy();
        }
    }
}
