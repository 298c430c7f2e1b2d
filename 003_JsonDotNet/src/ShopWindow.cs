/*
 * Shop window that passes each tab selection on to its items panel. On enable, it jumps to the
 * first tab while the age-advancement tutorial step is active.
 */
using System;
using UnityEngine;
using Analytics;
using UnityEngine.UI;

public class ShopWindow : TabbedWindowBase {
    private const string tutorialStep = "age_advancement_tutorial_2";

    [SerializeField]
    ShopItemsPanel _shopItemsPanel;

    public override void OnEnable() {
        base.OnEnable();
        if (Tutorial.Instance.ActiveStep != null && Tutorial.Instance.ActiveStep.Id.Equals(tutorialStep)) {
            SelectTab(0);
        }
    }

    protected override void OnTabSelected(int id) {
        base.OnTabSelected(id);
        _shopItemsPanel.SelectTab(id);
    }

    protected override string GetTextId() {
        return "shop_info";
    }
}
