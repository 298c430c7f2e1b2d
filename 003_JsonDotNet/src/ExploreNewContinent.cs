/*
 * Resets the game for a prestige restart while carrying over the data that must survive it.
 * Explore reads the restart count, legacy effects, legacy items and quest items before NewWorld
 * clears the inventory. It then re-adds them, grants legacy bonuses, unlocks tabs, saves and
 * re-initializes the app. AddLegacyWithoutRestart grants the legacy resources without clearing
 * anything. TryDoEffect and AddResult apply effect results to the inventory and are also reachable
 * from other classes.
 */
using System.Collections.Generic;
using System.Linq;
using Analytics;
using UnityEngine;

public class ExploreNewContinent
{
    /// <summary>
    /// Snapshot of legacy-related state taken before the inventory is cleared.
    /// </summary>
    private struct LegacyEffects
    {
        public float legacy;

        public float restarts;

        public List<InventoryItem> legacyItems;

        public EffectResults effectResults;
    }

    public void Explore()
    {
        // Read first because the inventory clear in NewWorld would otherwise lose it.
        float countOf = CharpSingleton<InventoryBridge>.Instance.GetCountOf("!restart");
        Debug.Log("ExploreNewContinent: currentRestart=" + countOf);

        // Both snapshots must be taken before NewWorld, which clears the inventory they read from.
        LegacyEffects legacyEffects = GetLegacyEffects();
        List<InventoryItem> quests = GetQuests();
        NewWorld(quests);
        // Runs after NewWorld so the restored values are not wiped by the clear.
        AddLegacyResources(legacyEffects, countOf);

        CharpSingleton<Tutorial>.Instance.DisableTutorial = true;
        UpdateNewWorld();

        AppAudioSource.Instance.PlayPrestigeSound();
        CharpSingleton<PlayerData>.Instance.PrestigeGained = true;

        UpdateTabsAfterRestart();

        // Saves player data after the tabs are updated and before the late app initialization.
        CharpSingleton<PlayerData>.Instance.SelfSave();

        App.Instance.VeryLateInit();
    }

    public void AddLegacyWithoutRestart()
    {
        float countOf = CharpSingleton<InventoryBridge>.Instance.GetCountOf("!restart");

        LegacyEffects legacyEffects = GetLegacyEffects();
        legacyEffects.restarts = 0;
        AddLegacyResources(legacyEffects, countOf);

        AppAudioSource.Instance.PlayPrestigeSound();
        CharpSingleton<PlayerData>.Instance.PrestigeGained = true;
    }

    private LegacyEffects GetLegacyEffects()
    {
        List<Effect> allById = CharpSingleton<EffectsKeeper>.Instance.GetAllById("legacy_bonus_effect");
        return new LegacyEffects
        {
            effectResults = new EffectResults(allById),
            legacy = CharpSingleton<InventoryBridge>.Instance.GetCountOf("legacy"),
            legacyItems = CharpSingleton<InventoryBridge>.Instance.GetAllByTag("legacy")
        };
    }

    private List<InventoryItem> GetQuests()
    {
        // Keeps every inventory item whose id contains "!Quest" or "tutorial", so quest and
        // tutorial progress survives the reset.
        List<InventoryItem> list = CharpSingleton<InventoryKeeper>.Instance.FindAll((InventoryItem x) => x.Id.Contains("!Quest") || x.Id.Contains("tutorial"));

        return list;
    }

    private void AddQuests(List<InventoryItem> quests)
    {
        foreach (InventoryItem quest in quests)
        {
            CharpSingleton<InventoryKeeper>.Instance.Add(quest);
        }
    }
    /// <summary>
    /// Keeps the diamond item across the clear. Only resources with a non-zero CountAtStart get
    /// their start max count and start amount. AddToInventoryIfNotExist keeps quest items that were
    /// just re-added from being added again.
    /// </summary>
    private void NewWorld(List<InventoryItem> questItems)
    {
        InventoryItem byId = CharpSingleton<InventoryBridge>.Instance.GetById("diamond");

        CharpSingleton<InventoryBridge>.Instance.Clear();

        AddQuests(questItems);
        foreach (Resource resource in CharpSingleton<ResourcesKeeper>.Instance)
        {
            if (resource.CountAtStart != 0f)
            {
                CharpSingleton<InventoryBridge>.Instance.AddMaxCount(resource.Id, resource.MaxCountAtStart, false);
                CharpSingleton<InventoryBridge>.Instance.AddToInventoryIfNotExist(resource.Id, resource.CountAtStart, null);
            }
        }
        // Re-adds the saved diamond count with its expiration dates after the reset.
        CharpSingleton<InventoryBridge>.Instance.AddToInventory(byId.Id, byId.Count, byId.ExpirationDates);
    }

    private void UpdateNewWorld()
    {
        CharpSingleton<InventoryBridge>.Instance.AddToInventory("!Legacy_tab", 1f, null);
        CharpSingleton<EventController>.Instance.PostEvent("TabsUpdated");
        CharpSingleton<EventController>.Instance.PostEvent("GameReset");

        if (App.Instance != null)
        {
            App.Instance.SaveProgress();
        }
    }

    /// <summary>
    /// First adds every legacy_bonus_effect result, then restores the restart count, the legacy
    /// amount and each legacy-tagged item. Finally, for each legacy item with a positive count, in
    /// ascending count order, it applies activation effects once per unit of count.
    /// </summary>
    private static void AddLegacyResources(LegacyEffects effects, float currentRestart)
    {
        for (int i = 0; i < effects.effectResults.Count; i++)
        {
            EffectResult effectResult = effects.effectResults[i];
            CharpSingleton<InventoryBridge>.Instance.AddToInventory(effectResult.TargetId, effectResult.CalculateAddResult(), null);
        }
        CharpSingleton<InventoryBridge>.Instance.AddToInventory("!restart", (float)currentRestart, null);
        CharpSingleton<InventoryBridge>.Instance.AddToInventory("legacy", effects.legacy, null);

        CharpSingleton<PlayerData>.Instance.AddHCPurchaseEvent("legacy", effects.legacy);

        foreach (InventoryItem legacyItem in effects.legacyItems)
        {
            CharpSingleton<InventoryBridge>.Instance.AddToInventory(legacyItem.Id, (float)legacyItem.Count, null);
        }

        IOrderedEnumerable<InventoryItem> orderedEnumerable = from u in effects.legacyItems
                                                              where u.Count > 0
                                                              orderby u.Count
                                                              select u;
        using (IEnumerator<InventoryItem> enumerator2 = orderedEnumerable.GetEnumerator())
        {
            while (enumerator2.MoveNext())
            {
                InventoryItem legacyItem = enumerator2.Current;
                if (legacyItem.Count > 0)
                {
                    for (int i = 1; i <= legacyItem.Count; i++)
                    {
                        // For the first unit the rule of type "Less" is looked up, and for every
                        // later unit the rule of type "More". Only the first matching rule,
                        // modification and effect are used. Example: a count of 3 looks up Less,
                        // More, More.
                        List<Rule> listRules = CharpSingleton<RulesKeeper>.Instance.FindAll((Rule x) => x.ResourceId == legacyItem.Id && x.RuleType == ((i == 1) ? "Less" : "More"));
                        if (listRules.Count > 0)
                        {
                            List<Modification> listMods = CharpSingleton<ModificationsKeeper>.Instance.FindAll((Modification x) => x.ActivationRuleId == listRules[0].Id);
                            if (listMods.Count > 0)
                            {
                                List<Effect> list3 = CharpSingleton<EffectsKeeper>.Instance.FindAll((Effect x) => x.Id == listMods[0].ActivationEffectId);
                                if (list3.Count > 0)
                                {
                                    EffectResults mainResult = new EffectResults(list3);
                                    EffectResults additiveParams = new EffectResults();
                                    // isBonusCall is true and bonusAlias is the legacy item id, so
                                    // a Count effect targeting that same item does not add to it
                                    // again.
                                    TryDoEffect(mainResult, additiveParams, legacyItem.Id, true);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Merges the additive results into mainResult, makes sure each target exists in the inventory
    /// (added with 0 if missing), then applies each result. Returns true when there was at least
    /// one result to apply.
    /// </summary>
    public static bool TryDoEffect(EffectResults mainResult, EffectResults additiveParams, string bonusAlias, bool isBonusCall = false)
    {
        mainResult.CombineEffectResults(additiveParams);
        for (int i = 0; i < mainResult.Count; i++)
        {
            InventoryItem byId = CharpSingleton<InventoryBridge>.Instance.GetById(mainResult[i].TargetId);
            if (byId == null)
            {
                CharpSingleton<InventoryBridge>.Instance.AddToInventory(mainResult[i].TargetId, 0f, null);
            }
            AddResult(mainResult[i], bonusAlias, isBonusCall);
        }
        return mainResult.Count > 0;
    }

    private static void AddResult(EffectResult result, string bonusAlias, bool isBonusCall = false)
    {
        // A negative Add on "legacy" is ignored, so legacy can never be reduced here.
        if (result.TargetId.Equals("legacy") && result.Add < 0f)
        {
            return;
        }
        float num = result.CalculateAddResult();
        // Count effects add the calculated amount with its expiration dates, unless the target is
        // the bonusAlias item. MaxCount effects only trigger a recalculation of the target's max.
        // Any other attribute does nothing.
        if (result.Attribute == "Count")
        {
            if (result.TargetId != bonusAlias)
            {
                CharpSingleton<InventoryBridge>.Instance.AddToInventory(result.TargetId, num, result.ExpirationDates);
            }
        }
        else if (result.Attribute == "MaxCount")
        {
            CharpSingleton<InventoryBridge>.Instance.RecalculateMaxCount(result.TargetId);
        }
    }

    private void UpdateTabsAfterRestart()
    {
        CharpSingleton<InventoryBridge>.Instance.AddToInventory("!Buildings_tab", 1f, null);
        CharpSingleton<InventoryBridge>.Instance.AddToInventory("!Store_tab", 1f, null);

        NavigationPanel.Instance.UpdateActiveTabs();
    }
}
