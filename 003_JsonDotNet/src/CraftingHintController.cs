/*
 * Crafts the shown modification when buy is pressed. It crafts once, plus once more per
 * "!workbench" item while that item is active, and stops at the first failed attempt. Any success
 * triggers the buy animation, sound, unlocks and a progress save. The positive Add amounts from
 * all successful crafts are then totalled into one resource-gained effect on the buy button.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CraftingHintController : HintPanelController {
    public GameObject BuyButton;

    public override void OnBuy() {
        // For example, an active workbench with a count of 2 gives 3 attempts; the float count is
        // truncated by the cast.
        int maxITems = 1;
        if (InventoryBridge.Instance.IsActive("!workbench")) {
            maxITems += (int) InventoryBridge.Instance.GetCountOf("!workbench");
        }

        List<EffectResults> results = new List<EffectResults>();
        int successBuyCount = 0;
        for (int i = 0; i < maxITems; i++) {
            EffectResults effectResults = _showedModification.GetEffectResults();
            // A null result skips this attempt but does not end the loop.
            if (effectResults == null) {
                continue;
            }
            bool success = _showedModification.TryDoEffect(effectResults, new EffectResults(), false);
            if (success) {
                successBuyCount++;
            }
            else {
                // The failed result is not added to results, so only successful crafts feed the
                // effect below.
                break;
            }
            results.Add(effectResults);
        }

        if (successBuyCount > 0) {
            buyButtonAnim.SetTrigger("Buy");
            BuyItemSetter.BuySuccess();
            AppAudioSource.Instance.PlayModifiicationSound(_showedModification.ModificationType);
            GetUnlocks();
            Debug.Log("Crafting.BuySuccess.ProgressSave.");
            PlayerData.Instance.SelfSave();
        }

        // The total is summed over every positive Add. The icon comes from the first target
        // resource the keeper resolves. Two crafts adding 1.5 each give 3, but 2.5 would show as 2
        // after the int cast.
        float countAdd = 0f;
        string targetIconId = string.Empty;

        for (int j = 0; j < results.Count; j++) {
            EffectResults res = results[j];
            for (int k = 0; k < res.Results.Count; k++) {
                EffectResult eRes = res.Results[k];
                if (eRes.Add > 0) {
                    countAdd += eRes.Add;
                    if (string.IsNullOrEmpty(targetIconId)) {
                        Resource res2 = ResourcesKeeper.Instance.GetById(eRes.TargetId);
                        if (res2 != null) {
                            targetIconId = res2.IconId;
                        }
                    }
                }
            }
        }

        if (countAdd > 0) {
            EffectHelper.CreateResourceBoughtEffect(BuyButton.transform, targetIconId, (int) countAdd);
        }

        // The panel refresh and the ItemCrafted event run even when nothing was crafted.
        FillData(_showedModification);
        EventController.Instance.PostEvent("ItemCrafted");
    }
}
