/*
 * Wires each inspector-assigned button to a static Cheats action once, in Awake, so every click
 * runs that action directly; nothing is stored here.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheatsUI : MonoBehaviour
{
    public Button addMaxResourcesButton;
    public Button addCraftItemsButton;
    public Button addToogleFreePurchasesButton;
    public Button addUnlockTabsButton;
    public Button addAddSomeShipsButton;
    public Button addAddDiamondsButton;
    public Button addVisualLogger;
    public Button addTabs;

    /// <summary>
    /// Every button field must be assigned in the inspector before Awake runs, since each
    /// AddListener call dereferences its button.
    /// </summary>
    void Awake()
    {
        addMaxResourcesButton.onClick.AddListener(Cheats.AddMaxResources);
        addCraftItemsButton.onClick.AddListener(Cheats.AddCraftItems);
        addToogleFreePurchasesButton.onClick.AddListener(Cheats.ToogleFreePurchases);
        addUnlockTabsButton.onClick.AddListener(Cheats.UnlockTabs);
        addAddSomeShipsButton.onClick.AddListener(Cheats.AddSomeShips);
        addAddDiamondsButton.onClick.AddListener(Cheats.AddDiamonds);
        addVisualLogger.onClick.AddListener(Cheats.VisualLogger);
        addTabs.onClick.AddListener(Cheats.UnlockTabs);
    }
}
