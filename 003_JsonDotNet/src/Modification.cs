/*
 * Serializable upgrade definition that also applies its own effects. It gathers Effect rows by id
 * into EffectResults, and CanUse checks enable rules and whether the inventory can afford them.
 * TryDoEffect then applies each result to the inventory through InventoryBridge and posts the
 * results' target events. Boost timing lives on the inventory item whose id is
 * Id.AddExclamationMark(), with the plain Id as a fallback in the checks. ActivateBoost stamps a
 * start date, and IsBoostActive and IsBoostAvailable compare the current time against fixed
 * windows. CanUse also fills CurrentQuestEffectValue and NeededQuestEffectValue, so read them
 * after a CanUse call.
 */
using System;

using UnityEngine;

[Serializable]
public sealed class Modification : KeeperItem
{
    /// <summary>
    /// IsBoostActive treats a boost as running while fewer than this many seconds have passed since
    /// BoostStartDate.
    /// </summary>
    public const int BoostDurationSeconds = 120; // 2 minutes
    /// <summary>
    /// IsBoostAvailable offers a boost only within this many seconds after BoostAvailableDate.
    /// </summary>
    public const int BoostAvailableSeconds = 25;
    public const float BoostSpeed = 2f;
    public const float NormalSpeed = 1f;

    [SerializeField]
    public string DebugDescription;
    [SerializeField]
    public string ModificationType; 
    [SerializeField]
    public string IsEnabledRuleId; 
    [SerializeField]
    public string ActivationRuleId;
    [SerializeField]
    public string ActivationEffectId;
    [SerializeField]
    public string OnEffectId;
    [SerializeField]
    public string OffEffectId;
    [SerializeField]
    public string DeactivationEffectId;
    [SerializeField]
    public float SortOrder;
    [SerializeField]
    public string IconId;
    [SerializeField]
    public string NameLocId;
    [SerializeField]
    public string DescriptionLocId;
    [SerializeField]
    public string ForceShowEffects;
    [SerializeField]
    public string ShowDescriptionRuleId;

    [SerializeField] 
    public string TechDescriptionLocId;
    [SerializeField]
    public string TechBonusLocId;
    [SerializeField]
    public string TechUnlockedType;
    
    [SerializeField] 
    public string ShowAsNew;

    /// <summary>
    /// Written only by CanUse when a result has a positive CurrentCount. Otherwise they keep the
    /// last checked values.
    /// </summary>
    public float CurrentQuestEffectValue { get; private set; }
    public float NeededQuestEffectValue { get; private set; }

    /// <summary>
    /// When the inventory item is missing, the current time is returned instead of a stored date.
    /// </summary>
    public DateTime BoostStartDate
    {
        get
        {
            var inventoryResource = InventoryBridge.Instance.GetById(Id.AddExclamationMark());

            if (inventoryResource != null)
            {
                return inventoryResource.BoostStartDate;
            }

            return DateTime.Now;
        }
    }

    public DateTime BoostAvailableDate
    {
        get
        {
            var inventoryResource = InventoryBridge.Instance.GetById(Id.AddExclamationMark());
            if (inventoryResource != null)
            {
                return inventoryResource.BoostAvailableDate;
            }

            return DateTime.Now;
        }
    }

    /// <summary>
    /// Stamps the current time as the boost start on the item under Id.AddExclamationMark(). A
    /// missing item is ignored apart from the log line.
    /// </summary>
    public void ActivateBoost()
    {
        var res = InventoryBridge.Instance.GetById(Id.AddExclamationMark());

        Debug.Log("ACTIVATE BOOSTS   res   " + res);

        if (res == null)
        {
            return;
        }

        res.BoostStartDate = DateTime.Now;
    }

    /// <summary>
    /// Stamps the current time as BoostAvailableDate on the inventory item under the plain Id. A
    /// missing item is ignored.
    /// </summary>
    public void SetBoostAvailable()
    {
        var res = InventoryBridge.Instance.GetById(Id);

        if (res == null)
        {
            return;
        }

        res.BoostAvailableDate = DateTime.Now;
    }

    /// <summary>
    /// Returns false unless the "!library" item exists with a nonzero count. It prefers the item
    /// under Id.AddExclamationMark() and falls back to the plain Id. A boost started 90 s ago gives
    /// 90 &lt; 120, so it is active; at 120 s it is not.
    /// </summary>
    public bool IsBoostActive(DateTime now)
    {
        var library = InventoryBridge.Instance.GetById("!library");
        if (library == null || library.Count.Equals(0))
        {
            return false;
        }

        var res = InventoryBridge.Instance.GetById(Id.AddExclamationMark());
        if (res == null)
        {
            res = InventoryBridge.Instance.GetById(Id);
            if (res == null)
            {
                return false;
            }
        }

        var seconds = (now - res.BoostStartDate).TotalSeconds;

        return seconds < BoostDurationSeconds;
    }

    /// <summary>
    /// Uses the same library gate and item lookup as IsBoostActive. It is true only within 25
    /// seconds of the availability stamp and while no boost is running. For example, 10 s after the
    /// stamp with no active boost gives true.
    /// </summary>
    public bool IsBoostAvailable(DateTime now)
    {
        var library = InventoryBridge.Instance.GetById("!library");
        if (library == null || library.Count.Equals(0))
        {
            return false;
        }

        var res = InventoryBridge.Instance.GetById(Id.AddExclamationMark());
        if (res == null)
        {
            res = InventoryBridge.Instance.GetById(Id);
            if (res == null)
            {
                return false;
            }
        }

        var seconds = (now - res.BoostAvailableDate).TotalSeconds;

        return seconds < BoostAvailableSeconds && !IsBoostActive(now);
    }

    /// <summary>
    /// Returns null when no effect rows exist under ActivationEffectId.
    /// </summary>
    public EffectResults GetEffectResults()
    {
        var itemsList = EffectsKeeper.Instance.GetAllByIdUnsafe(ActivationEffectId);
        if (itemsList == null)
        {
            return null;
        }
        return new EffectResults(itemsList);
    }

    public EffectResults GetOppositeEffectResults()
    {
        var itemsList = EffectsKeeper.Instance.GetAllById(DeactivationEffectId);
        return new EffectResults(itemsList);
    }

    /// <summary>
    /// Returns null for an empty rule id, without asking RulesKeeper.
    /// </summary>
    public Rule GetActivationRule()
    {
        if (string.IsNullOrEmpty(ActivationRuleId))
        {
            return null;
        }
        var rule = RulesKeeper.Instance.GetById(ActivationRuleId);
        return rule;
    }

    public Rule GetEnableRule()
    {
        if (string.IsNullOrEmpty(IsEnabledRuleId))
        {
            return null;
        }
        var rule = RulesKeeper.Instance.GetById(IsEnabledRuleId);
        return rule;
    }

    /// <summary>
    /// The rule is used directly, so this requires a non-empty ActivationRuleId. The same holds for
    /// TryEnabledWhen and IsEnabledRuleId.
    /// </summary>
    public bool TryActivatedWhen(TimerEventArgs args)
    {
        return GetActivationRule().TryRuleWhen(args);
    }

    public bool TryEnabledWhen(TimerEventArgs args)
    {
        return GetEnableRule().TryRuleWhen(args);
    }

    /// <summary>
    /// True only when every rule under ActivationRuleId passes and IsEnabledRuleId is not the
    /// "NotShow" marker.
    /// </summary>
    public bool CanActivate()
    {
        return CharpSingleton<RulesKeeper>.Instance.CheckAllRules(ActivationRuleId) && !IsEnabledRuleId.Equals("NotShow");
    }

    /// <summary>
    /// A null result set fails. Every rule under IsEnabledRuleId must pass. Every negative Add must
    /// be covered by the target's current count, and every positive CurrentCount must be reached by
    /// the inventory count. For example, an Add of -10 with 7 in stock fails.
    /// </summary>
    public bool CanUse(EffectResults effectResults)
    {
        if (effectResults == null)
        {
            return false;
        }

        for (var index = 0; index < RulesKeeper.Instance.GetAllById(IsEnabledRuleId).Count; index++)
        {
            var rule = RulesKeeper.Instance.GetAllById(IsEnabledRuleId)[index];
            if (!rule.Try())
            {
                return false;
            }
        }
        for (var index = 0; index < effectResults.Count; index++)
        {
            if (effectResults[index].Add < 0)
            {
                var res = InventoryBridge.Instance.GetById(effectResults[index].TargetId);
                if (res == null || (res.Count + effectResults[index].Add < 0))
                {
                    return false;
                }
            }

            // Quest requirement: with CurrentCount 5 and 3 in the inventory, the properties become
            // 3 and 5 and the check fails.
            if (effectResults[index].CurrentCount > 0)
            {
                CurrentQuestEffectValue = InventoryBridge.Instance.GetCountOf(effectResults[index].TargetId);
                NeededQuestEffectValue = effectResults[index].CurrentCount;
                if (CurrentQuestEffectValue < NeededQuestEffectValue)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Applies the activation effects with an empty set of additive parameters.
    /// </summary>
    public bool TryDoEffect(bool isBonusCall = false)
    {
        return TryDoEffect(GetEffectResults(), new EffectResults(), isBonusCall);
    }

    public bool TryDoOppositeEffect()
    {
        return TryDoEffect(GetOppositeEffectResults(), new EffectResults());
    }

    /// <summary>
    /// Applies the On or Off effect rows, scaling each Add by how many of this modification
    /// InventoryKeeper holds. With 3 owned and an Add of 2, the target gains 6. An empty effect id
    /// or no rows does nothing.
    /// </summary>
    public void TryDoActiveEffect(bool isActive)
    {
        var effectId = isActive ? OnEffectId : OffEffectId;

        if (!string.IsNullOrEmpty(effectId))
        {
            var itemsList = EffectsKeeper.Instance.GetAllByIdUnsafe(effectId);
            if (itemsList != null)
            {
                var effectResults = new EffectResults(itemsList);
                var cnt = InventoryKeeper.Instance.GetCountOf(Id);

                for (var index = 0; index < effectResults.Count; index++)
                {
                    var effectResult = effectResults[index];
                    InventoryBridge.Instance.AddToInventory(effectResult.TargetId, cnt*effectResult.Add);
                }
            }
        }
    }

    /// <summary>
    /// Merges additiveParams into mainResult, which changes mainResult itself. Unless
    /// Cheats.FreePurchases is set, it stops when CanUse fails. It returns true only when at least
    /// one result was applied.
    /// </summary>
    public bool TryDoEffect(EffectResults mainResult, EffectResults additiveParams, bool isBonusCall = false)
    {
        mainResult.CombineEffectResults(additiveParams);

        if (!Cheats.FreePurchases && !CanUse(mainResult))
            return false;

        // For a "Legacy" modification whose id contains "depot", MaxCount results trigger a
        // recalculation of the target's max count instead of adding a value.
        var converter = Id.Contains("depot") && ModificationType.Equals("Legacy");

        for (var index = 0; index < mainResult.Count; index++)
        {
            var result = mainResult[index];
            var item = InventoryBridge.Instance.GetById(result.TargetId);
            if (item == null)
            {
                InventoryBridge.Instance.AddToInventory(result.TargetId, 0);
            }

            if (converter && result.Attribute == "MaxCount")
            {
                recalculateMaxCount(result);
            }
            else
            {
				AddResult(result, isBonusCall);
			}
        }

        // Events are posted only after every result has been applied, so handlers see the updated
        // inventory.
        for (var index = 0; index < mainResult.Count; index++)
        {
            for (var targetEventsIndex = 0; targetEventsIndex < mainResult[index].TargetEvents.Count; targetEventsIndex++)
            {
                var eventId = mainResult[index].TargetEvents[targetEventsIndex];
                // For a Tech modification, "AgeUnlock" is not posted. It sets
                // Age.Instance.DefferedTechAgeUnlock instead.
                if (ModificationType.Equals("Tech") && eventId.Equals("AgeUnlock"))
                {
                    Age.Instance.DefferedTechAgeUnlock = true;
                }
                else
                {
                    CharpSingleton<EventController>.Instance.PostEvent(eventId);
                }
            }
        }

        return (mainResult.Count > 0);
    }

    private void recalculateMaxCount(EffectResult result)
    {
        InventoryBridge.Instance.RecalculateMaxCount(result.TargetId);
    }
    /// <summary>
    /// Computes the additive amount, then routes the result. For a bonus call on "legacy" the
    /// amount is floored, so 12.7 becomes 12. Under free purchases a negative amount becomes 0.
    /// Boost items go to UpdateBoostTimer. Otherwise "Count" adds with expiration dates, and
    /// "MaxCount" adds the additive amount when Add &gt; 0, or the multiplied amount when Mul &gt;
    /// 0. Any other attribute is ignored.
    /// </summary>
    private void AddResult(EffectResult result, bool isBonusCall = false)
    {
        var additiveResult = result.CalculateAddResult();

		if (isBonusCall && result.TargetId == "legacy")
		{
			additiveResult = (float) Math.Floor(additiveResult);
		}
		
        if (additiveResult < 0 && Cheats.FreePurchases)
        {
            additiveResult = 0;
        }

        var item = InventoryBridge.Instance.GetById(result.TargetId);
        if (item != null)
        {
            // Boost items are recognized by substring matches on their id, so they skip the
            // attribute handling below.
            if (item.Id.Contains("!boost_one") || item.Id.Contains("!boost_two") || item.Id.Contains("!boost_three"))
            {
                UpdateBoostTimer(item, result);
                return;
            }
        }

        if (result.Attribute == "Count")
        {
            InventoryBridge.Instance.AddToInventory(result.TargetId, additiveResult, result.ExpirationDates);
        }
        else if (result.Attribute == "MaxCount" && result.Add > 0)
        {
            InventoryBridge.Instance.AddMaxCount(result.TargetId, additiveResult, isBonusCall);
        }
        else if (result.Attribute == "MaxCount" && result.Mul > 0)
        {
            var mulResult = result.CalculateMulResult();
            InventoryBridge.Instance.AddMaxCount(result.TargetId, mulResult, isBonusCall);
        }
    }

    /// <summary>
    /// Sets the boost count to 1. The first time, it copies the result's expiration dates. After
    /// that, it extends the existing first expiry by the time left on the new one: an expiry 5 min
    /// away plus a new 2 min gives 7 min. That branch requires the result to carry at least one
    /// expiration date.
    /// </summary>
    private void UpdateBoostTimer(InventoryItem item, EffectResult result)
    {
        item.Count = 1;
        if (item.ExpirationDates.Count == 0)
        {
            item.ExpirationDates.AddRange(result.ExpirationDates);
        }
        else
        {
            var deltaTime = new TimeSpan(result.ExpirationDates[0].Ticks - DateTime.Now.Ticks);
            var sourceTime = item.ExpirationDates[0];
            item.ExpirationDates[0] = sourceTime.Add(deltaTime);
        }
    }
}
