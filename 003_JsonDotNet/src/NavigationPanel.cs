/*
 * Manages a row of navigation tabs. Each tab button opens one window through
 * ModificationPanelBehaviour and becomes the single selected button, and any open BasePopup is
 * closed along the way. The panel listens for "TabsUpdated" and "GameReset" events, which refresh
 * tab activation or jump back to buildings. It also listens for drags on the scroll content and
 * passes them to hidden tabs. Button views report tabs that are unlocked but hidden and quests
 * that can be claimed, and these reports drive two arrow indicators. OnOpensNewItems flags the
 * tabs that gained items after a modification is bought.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NavigationPanel : Analytics.MonoSingleton<NavigationPanel>, IEventSubscriber
{
    /// <summary>
    /// This suffix is stripped from modification types such as "CraftingModificator" so that they
    /// match the tab object named "Crafting".
    /// </summary>
    private const string modificatorString = "Modificator";
    [SerializeField]
    List<TabButton> _tabs;
    [SerializeField]
    private GameObject newUnlockedArrow;
    [SerializeField]
    private GameObject claimQuestArrow;
    [SerializeField]
    private NavigationPanelContent content;
    [SerializeField]
    private NavigationButtonView questButton;
    [SerializeField]
    private NavigationButtonView militaryButton;
    /// <summary>
    /// Keys are the modification types that OnOpensNewItems treats as belonging to a tab. The
    /// lookup there only tests whether a type is present.
    /// </summary>
    private readonly Dictionary<string,string> TabCorrespondingNames = new Dictionary<string, string>()
    {
        {"Building","!Buildings_tab"},
        {"Tech","!Technologies_tab"},
        {"Facilities", "!Facilities_tab"},
        {"Jobs","!Jobs_tab"},
        {"Crafting","!Crafting_tab"},
        {"CraftingModificator","!Crafting_tab"},
        {"Casino","!Casino_tab"},
        {"Dock","!Dock_tab"},
        {"Military","!Military_tab"},
        {"Leader","Leader"},
        {"Legacy","!Legacy_tab"},
        {"Market","!Market_tab"},
        {"Quests","!Quests_tab"},
    };

    /// <summary>
    /// Button views of _tabs, collected in Awake. They are checked to see which tabs are still
    /// unlocked and hidden.
    /// </summary>
    private List<NavigationButtonView> _tabViews;
    /// <summary>
    /// The currently selected button. It is null until the first SwitchWindow call.
    /// </summary>
    private NavigationButtonView _activeBtnView;

    #region Monobehav

    /// <summary>
    /// Hides every tab object and subscribes to each view's unlock, visibility and quest events.
    /// Start then runs each tab's CheckActivationRule.
    /// </summary>
    private void Awake()
    {
        _tabViews = new List<NavigationButtonView>();
        foreach (var tib in _tabs)
        {
            tib.gameObject.SetActive(false);
            var btnView = tib.GetComponent<NavigationButtonView>();
            btnView.UnlockInvisibleTab += OnUnlockInvisibleTab;
            btnView.BecameVisibleTab += OnBecameVisibleTab;
            btnView.UnlockInvisibleQuestTab += OnUnlockClaimedQuest;
            _tabViews.Add(btnView);
        }
    }

    /// <summary>
    /// OnDisable undoes these subscriptions. A disabled panel therefore gets no events or drag
    /// callbacks, and a re-enabled one does not register twice.
    /// </summary>
    private void OnEnable ()
    {
        EventController.Instance.Subscribe("TabsUpdated", this);
        EventController.Instance.Subscribe("GameReset", this);
        content.Dragging += OnScrollRectDrag;
    }

    private void OnDisable ()
    {
        EventController.Instance.Unsubscribe("TabsUpdated", this);
        EventController.Instance.Unsubscribe("GameReset", this);
        content.Dragging -= OnScrollRectDrag;
    }

    void Start()
    {
        UpdateActiveTabs();
    }

    #endregion

    /// <summary>
    /// Opens each window type in turn through ShowWindow, ending with QuestsWindow. No button is
    /// selected here.
    /// </summary>
    public void Init()
    {
        UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<FacilitiesWindow>();
        UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<JobsWindow>();
        UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<TechnologiesWindow>();
        UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<CraftingWindow>();
        UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<MilitaryWindow>();
        UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<CasinoWindow>();
        UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<MarketWindow>();
        UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<MarketWindow>();
        UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<LeadersWindow>();
        UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<TransportationWindow>();
        UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<LegacyWindow>();
        UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<ShopWindow>();
        UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<BuildingsWindow>();
        UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<QuestsWindow>();
    }

    public void MoveToQuestWindow()
    {
        UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<QuestsWindow>();
        SwitchWindow(questButton);
    }
    /// <summary>
    /// Collects the modifications unlocked by modificationId, looked up both with and without
    /// AddExclamationMark, and flags the quest button if quests were claimed. Tabs are flagged only
    /// on the first purchase (a count of exactly 1), or for the library while fewer than 9 are
    /// owned.
    /// </summary>
    public void OnOpensNewItems(string modificationId)
    {
        var newItems = ModificationsSeekerService.GetTechUnlockedModifications(modificationId.AddExclamationMark());
        var otherNewItems = ModificationsSeekerService.GetTechUnlockedModifications(modificationId);
        var claimedQuests = ModificationsSeekerService.GetClaimedQuests(modificationId.AddExclamationMark());

        if (claimedQuests)
        {
            questButton.AddedNewItemToTab(true);
        }

        newItems.AddRange(otherNewItems);

        newItems.Distinct();
        var countOfbuys = InventoryBridge.Instance.GetCountOf(modificationId.AddExclamationMark());
        // Example: the first purchase of any item gives a count of 1 and passes. A fourth library
        // gives 4 and passes through CheckLibrariesEffect. A fourth of any other item fails, so no
        // tab is flagged.
        if (countOfbuys == 1f || CheckLibrariesEffect(modificationId, countOfbuys))
        {
            for (int i = 0; i < newItems.Count; i++)
            {
                string probablyTabType = newItems[i].ModificationType;
                string currentTabName = SelectedButton().name;
                string tabName = string.Empty;
                // Skips types that have no tab entry, and types equal to the selected button's
                // object name, so the tab already open is not flagged.
                if (TabCorrespondingNames.TryGetValue(probablyTabType, out tabName) && probablyTabType != currentTabName)
                {
                    // Example: "CraftingModificator" becomes "Crafting", so the Crafting tab gets
                    // the new-item flag.
                    if (probablyTabType.Contains(modificatorString))
                    {
                        probablyTabType = probablyTabType.Replace(modificatorString, string.Empty);
                    }
                    var navTab = _tabs.Find(x => x.name.Equals(probablyTabType));
                    if (navTab != null)
                    {
                        navTab.GetComponent<NavigationButtonView>().AddedNewItemToTab(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles only the two events subscribed in OnEnable. Any other name is ignored.
    /// </summary>
    public void OnEvent(string eventName)
    {
        switch (eventName)
        {
            case "TabsUpdated":
                UpdateActiveTabs();
                break;
            case "GameReset":
                MoveToBuildingsTab();
                break;
        }
    }

    public void UpdateActiveTabs()
    {
        foreach (var tib in _tabs)
        {
            tib.CheckActivationRule();
        }
    }

    public void MoveToMilitaryWindow()
    {
		UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<MilitaryWindow> ();
        SwitchWindow(militaryButton);
        // After the military button is selected, the content shifts one grid cell left when the
        // "!Facilities_tab" item count is above 0.
        if (InventoryBridge.Instance.GetCountOf("!Facilities_tab") > 0f)
        {
            content.scrollOneCellLeft();
        }
    }

    /// <summary>
    /// Finds the tab whose object is named "Building" (if several match, the last one wins) and
    /// selects it through OnClickBuildingsButton. If none exists, the window is still shown but no
    /// button changes.
    /// </summary>
    public void MoveToBuildingsTab()
    {
        UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<BuildingsWindow>();
        NavigationButtonView buildingButtonView = null;
        for (int i = 0; i < _tabs.Count; i++)
        {
            if (_tabs[i].gameObject.name.Equals("Building"))
            {
                buildingButtonView = _tabs[i].GetComponent<NavigationButtonView>();
            }
        }
        if (buildingButtonView != null)
        {
            OnClickBuildingsButton(buildingButtonView);
        }
    }

    public void OnClickBuildingsButton(NavigationButtonView btn)
    {
        UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<BuildingsWindow>();
        // Adds "tutorial_start" once, the first time buildings are opened while its count is 0.
        if (InventoryBridge.Instance.GetCountOf("tutorial_start").Equals(0f))
        {
            InventoryBridge.Instance.AddToInventory("tutorial_start", 1f);
        }
        SwitchWindow(btn);
    }

    /// <summary>
    /// Opens the quests window when the "!Legacy_tab" item exists and is active. It also opens it,
    /// as a separate check, when at least one "!lumbermill" is owned. With neither, nothing
    /// changes.
    /// </summary>
    public void OnClickQuestsButton(NavigationButtonView btn)
    {
        InventoryItem invItem = InventoryBridge.Instance.GetById("!Legacy_tab");

        if (invItem != null && invItem.Active)
        {
			UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<QuestsWindow>();
            SwitchWindow(btn);
        }

        if (InventoryBridge.Instance.GetCountOf("!lumbermill") < 1f)
        {
            return;
        }

		UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<QuestsWindow>();

        SwitchWindow(btn);
    }

    public void OnClickFacilitiesButton(NavigationButtonView btn)
    {
		UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<FacilitiesWindow>();
        SwitchWindow(btn);
    }

    public void OnClickJobsButton(NavigationButtonView btn)
    {
		UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<JobsWindow>();
        SwitchWindow(btn);
    }

    public void OnClickTechnologiesButton(NavigationButtonView btn)
    {
		UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<TechnologiesWindow>();
        SwitchWindow(btn);
    }

    public void OnClickCraftingButton(NavigationButtonView btn)
    {
		UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<CraftingWindow>();
        SwitchWindow(btn);
    }

    public void OnClickMilitaryButton(NavigationButtonView btn)
    {
		UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<MilitaryWindow>();
        SwitchWindow(btn);
    }

    public void OnClickCasinoButton(NavigationButtonView btn)
    {
		UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<CasinoWindow>();
        SwitchWindow(btn);
    }

    public void OnClickMarketButton(NavigationButtonView btn)
    {
		UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<MarketWindow>();
        SwitchWindow(btn);
    }
    public void OnClickLeadersButton(NavigationButtonView btn)
    {
		UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<LeadersWindow>();
        SwitchWindow(btn);
    }

    public void OnClickTransportationButton(NavigationButtonView btn)
    {
		UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<TransportationWindow>();
        SwitchWindow(btn);
    }

    public void OnClickLegacyButton(NavigationButtonView btn)
    {
		UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<LegacyWindow>();
        SwitchWindow(btn);
    }

    public void OnClickShopButton(NavigationButtonView btn)
    {
		UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<ShopWindow>();
        SwitchWindow(btn);
    }

    /// <summary>
    /// Matches on TabId, not on the object name used elsewhere. If no tab matches, it logs an error
    /// and returns null.
    /// </summary>
    public TabButton GetTab(string id)
    {
        var tab = _tabs.Find(p => p.TabId == id);
        if (tab == null)
        {
            Debug.LogError("Not found tab " + id);
        }
        return tab;
    }

    public NavigationButtonView SelectedButton()
    {
        return _activeBtnView;
    }
    /// <summary>
    /// Order matters here. The old button is unselected and every BasePopup in the scene is closed
    /// before the new button becomes active and is selected. newBtnView must not be null.
    /// </summary>
    private void SwitchWindow(NavigationButtonView newBtnView)
    {
        if (_activeBtnView)
        {
            _activeBtnView.Unselect();
        }
        var popups = FindObjectsOfType<BasePopup>();
        foreach (var p in popups)
        {
            p.Close();
        }
        _activeBtnView = newBtnView;
        _activeBtnView.Select();
    }

    private void OnUnlockInvisibleTab()
    {
        newUnlockedArrow.SetActive(true);
    }

    /// <summary>
    /// The quest arrow follows the value reported by the view that raised the event.
    /// </summary>
    private void OnUnlockClaimedQuest(Boolean isActive)
    {
        claimQuestArrow.SetActive(isActive);
    }

    /// <summary>
    /// Hides the new-unlock arrow only when no tab view is still unlocked and hidden. Otherwise the
    /// arrow stays on.
    /// </summary>
    private void OnBecameVisibleTab()
    {
        bool stillCanHideArrow = false;
        foreach (var btnView in _tabViews)
        {
            if (btnView.IsUnlockedAndHidden)
            {
                stillCanHideArrow = true;
                break;
            }
        }
        if (!stillCanHideArrow)
        {
            newUnlockedArrow.SetActive(false);
        }
    }

    /// <summary>
    /// Runs on every drag or scroll change, but does work only while an arrow is showing. It passes
    /// the drag to each view that has a hidden unlocked tab or quest.
    /// </summary>
    private void OnScrollRectDrag()
    {
        if (newUnlockedArrow.activeSelf || claimQuestArrow.activeSelf)
        {
            foreach (var btnView in _tabViews)
            {
                if (btnView.IsUnlockedAndHidden || btnView.IsUnlockedAndHiddenQuest)
                {
                    btnView.OnContentDrag();
                }
            }
        }
    }

    /// <summary>
    /// True only for the library id while fewer than 9 are owned, e.g. a count of 8 passes and 9
    /// does not.
    /// </summary>
    private bool CheckLibrariesEffect(string modificationId, float countOfBuy)
    {
        return modificationId.AddExclamationMark().Equals("!library") && countOfBuy < 9f;
    }
}
