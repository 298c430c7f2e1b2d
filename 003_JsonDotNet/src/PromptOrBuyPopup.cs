/*
 * Adds a diamond purchase to the yes/no prompt. SetBuyViewData fills in the description and price.
 * The buy button spends diamonds and raises BuyForDiamonds when the player has enough.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PromptOrBuyPopup : PromptPopup
{
    private float diamondPrice;

    [SerializeField]
    Text _desc;
    [SerializeField]
    Text _price;

    public event Action BuyForDiamonds;

    public void SetBuyViewData(string desc, int price){
        _desc.text = desc;
        diamondPrice = price;
        _price.text = price.ToString();
    }

    public void OnBuyBtnClick(){
        diamondPrice = 20;
        float val = CharpSingleton<InventoryBridge>.Instance.GetCountOf("diamond");
        if (val >= diamondPrice)
        {
            CharpSingleton<InventoryBridge>.Instance.AddToInventory("diamond", -diamondPrice);
            BuyForDiamonds();
        }
        // The popup closes whether or not the purchase went through.
        Close(); 
    }
}
