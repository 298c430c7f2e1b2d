/*
 * Popup that charges one diamond to speed up a trade. If the player has no diamond, pressing yes
 * does nothing and the popup stays open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SpeedUpTradePopup : BasePopup{

    [SerializeField]
    Text popupText;
    public Action SpeedByDiamond;

    public Action SpeedByDiamond1;

    public void Setup(string text ){
        popupText.text = text;
    }

    public void OnYesClicked(){
        float val = CharpSingleton<InventoryBridge>.Instance.GetCountOf("diamond");
        if (val >= 1)
        {
            CharpSingleton<InventoryBridge>.Instance.AddToInventory("diamond", -1);
            SpeedByDiamond();
            Close();
        }
    }
}
