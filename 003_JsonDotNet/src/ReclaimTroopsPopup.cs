/*
 * Panel that offers to reclaim troops for diamonds. ShowReclaimPanel must run first: it loads the
 * effect, sets the text and price, and chooses the buy sprite by whether the player can pay.
 * OnReclaimClicked then charges that price.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ReclaimTroopsPopup : MonoBehaviour
{
    [SerializeField]
    Text reclaimText;
    [SerializeField]
    Text diamondsText;
    [SerializeField]
    Image buyImage;
    [SerializeField]
    private Sprite canBuySprite;
    [SerializeField]
    private Sprite cannotBuySprite;

    private Effect _reclaimEffect;
    private int _numberOfDiamonds;

    public Action ReclaimAction { get; set; }

    public void OnReclaimClicked()
    {
        float val = CharpSingleton<InventoryBridge>.Instance.GetCountOf("diamond");
        if (val >= _numberOfDiamonds)
        {
            CharpSingleton<InventoryBridge>.Instance.AddToInventory("diamond", -_numberOfDiamonds);
            if (ReclaimAction != null)
            {
                // The ransom total and the purchase event record the same price that was just
                // deducted.
                CharpSingleton<PlayerData>.Instance.HCRansom += _numberOfDiamonds;
                CharpSingleton<PlayerData>.Instance.AddHCPurchaseEvent("HCRansom", _numberOfDiamonds);

                ReclaimAction();
            }
        }
    }

    public void ShowReclaimPanel(string effect)
    {
        gameObject.SetActive(true);
        _reclaimEffect = CharpSingleton<EffectsKeeper>.Instance.GetById(effect);
        reclaimText.text = CharpSingleton<LocalizationKeeper>.Instance.Localize(_reclaimEffect.DescriptionLocId);
        // The price is the effect's amount made positive and truncated, so -15.7 becomes 15.
        _numberOfDiamonds = (int)Mathf.Abs(_reclaimEffect.TargetAmount);
        float val = CharpSingleton<InventoryBridge>.Instance.GetCountOf("diamond");
        if (val >= _numberOfDiamonds)
        {
            buyImage.sprite = canBuySprite;
        }
        else
        {
            buyImage.sprite = cannotBuySprite;
        }

        diamondsText.text = _numberOfDiamonds.ToString();
    }
}
