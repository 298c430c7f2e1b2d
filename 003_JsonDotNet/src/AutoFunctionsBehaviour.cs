/*
 * Runs the resource economy on each timer tick. Init subscribes to Timer's Tick and FirstLaunch
 * events, so Timer.Init must have run first. On every tick, CalcEffectResults scales each owned
 * modification's effect results by the owned count and passes them through CanAdd, which may
 * shrink or reject them. The accepted results are merged into _lastStepResults. updateInventory
 * then applies those per-second rates times the tick delta, and updateActivation deactivates
 * modifications whose consumed resources have run out. _lastStepResults also feeds
 * CountTimeToFullRawResources.
 */
using System.Collections.Generic;
using UnityEngine;

class AutoFunctionsBehaviour : UnitySingleton<AutoFunctionsBehaviour>
{
    /// <summary>
    /// Maps each resource id to the effects that add a positive amount to it. Entries are filled on
    /// first request and never refreshed, so later changes in the effects keeper are not seen.
    /// </summary>
    private Dictionary<string, List<Effect>> cashedEffects = new Dictionary<string, List<Effect>>();
    /// <summary>
    /// Maps each modification id to its scaled results from the latest CalcEffectResults;
    /// updateActivation reads it to find what each modification consumes. Ids must be unique within
    /// the collected list, because Add throws on a repeat.
    /// </summary>
    private Dictionary<string, EffectResults> _effectResultsForLastStep = new Dictionary<string, EffectResults>();
    /// <summary>
    /// Reused buffer returned by GetAllRelatedModifications. Each call clears it, so a caller must
    /// finish with the list before calling again.
    /// </summary>
    private List<Modification> _relatedModification = new List<Modification>();
    private EffectResults _lastStepResults = new EffectResults();
    public EffectResults getLastStepResults()
    {
        return this._lastStepResults;
    }


	public void Init()
    {
        Timer.Instance.SubscribeForEvent(TimerEventType.Tick, RawResourcesAddingTimer);
        Timer.Instance.SubscribeForEvent(TimerEventType.FirstLaunch, AddFirstResources);
    }

    /// <summary>
    /// For each raw resource with a positive cap, sums last step's per-second gain toward it and
    /// divides the remaining room by that sum. The result is the largest of these times, truncated
    /// to whole seconds. Example: room 100 with a gain of 4 gives 25, and room 30 with a gain of 10
    /// gives 3, so the method returns 25. Resources with zero or negative net gain are ignored.
    /// </summary>
    public long CountTimeToFullRawResources()
    {
        //ищем самый долгий ресурс, за который нужно ждать
        float maxTime = 0;
        EffectResults effectsResults = this._lastStepResults;
        if (effectsResults == null)
        {
            return (long)maxTime;
        }

        List<Resource> rawResources = this.GetAvailableRawResources();
        for (int i = 0; i < rawResources.Count; i++)
        {
            Resource res = rawResources[i];
            float currentCount = InventoryKeeper.Instance.GetCountOf(res.Id);
            float maxCount = InventoryKeeper.Instance.GetMaxCountOf(res.Id);
            float reminder = maxCount - currentCount;
            float addCount = 0;
            for (int j = 0; j < effectsResults.Results.Count; j++)
            {
                Resource targetRes = ResourcesKeeper.Instance.GetById(effectsResults.Results[j].TargetId);
                if (targetRes == res)
                {
                    addCount += effectsResults.Results[j].CalculateAddResult();
                }
            }

            if (addCount > 0)
            {
                float newTime = reminder / addCount;
                maxTime = maxTime > newTime ? maxTime : newTime;
            }
        }

        //нашли это значение.
        return (long)maxTime;
    }

    /// <summary>
    /// Raw means DebugDescription is exactly "Raw". Only resources with an inventory max count
    /// above zero are kept.
    /// </summary>
    private List<Resource> GetAvailableRawResources()
    {
        List<Resource> rawRes = new List<Resource>();
        List<Resource> allRaw = ResourcesKeeper.Instance.FindAllFor((Resource x) => x.DebugDescription.Equals("Raw"));
        for (int i = 0; i < allRaw.Count; i++)
        {
            float res = InventoryKeeper.Instance.GetMaxCountOf(allRaw[i].Id);
            if (res > 0)
            {
                rawRes.Add(allRaw[i]);
            }
        }

        return rawRes;
    }

    /// <summary>
    /// FirstLaunch handler that grants every resource with a nonzero starting count that amount
    /// through the inventory bridge.
    /// </summary>
    private void AddFirstResources(TimerEventArgs args)
    {
		Debug.Log ("AddFirstResources");
        foreach (Resource res in ResourcesKeeper.Instance)            
        {
            if (res.CountAtStart != 0)
            {
                InventoryBridge.Instance.AddToInventory(res.Id, res.CountAtStart);
            }
        }
    }

    /// <summary>
    /// Checks each negative (consuming) entry of one modification's results. It totals what the
    /// owned producers of that resource can make and divides that by the consumption rate to get a
    /// factor capped at 1. DoNeedToChangeResults then either rejects the modification or scales its
    /// positive outputs by that factor. Example: consumption of -4 with producers worth 2 gives a
    /// factor of 0.5.
    /// </summary>
    private bool CanAdd(EffectResults currentResults, float deltaTime)
    {
        for (int i = 0; i < currentResults.Results.Count; i++)
        {
            EffectResult currentEffect = currentResults.Results[i];
            float realResultEffectDelta = 1;
            float calculatedAddResource = (float)currentEffect.CalculateAddResult();
            float realResource = calculatedAddResource * deltaTime;
            if (realResource < 0)
            {
                //обрабатываем только результаты чего либо кроме потребеления(в текущий момент нам нужны положительные и нейтральные результаты)
                string resourceId = currentEffect.TargetId;
                List<Effect> positiveEffectsResults = this.GetAllPositiveEffects(resourceId);
                List<Modification> modifications = this.GetAllRelatedModifications(positiveEffectsResults);
                float resultWhichCanBeProduced = this.CountPositiveResultEffect(modifications);
                float thisStepAddEffect = Mathf.Abs(resultWhichCanBeProduced / calculatedAddResource);
                realResultEffectDelta = this.CheckSmallestDelta(realResultEffectDelta, thisStepAddEffect);
                bool isAbleToCountinue = this.DoNeedToChangeResults(resourceId, realResource, currentResults, realResultEffectDelta);
                if (!isAbleToCountinue)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// The main purpose of this method is calculation of all resource modifications
    /// </summary>
    /// <param name="deltaTime"></param>
    private void CalcEffectResults(float deltaTime)
    {
        // The per-modification map is rebuilt from scratch on every tick, and each modification's
        // results are scaled by its owned count before CanAdd sees them.
        List<KeyValuePair<InventoryItem, Modification>> collected = InventoryBridge.Instance.GetCollectedModificators();
        EffectResults effectsResults = new EffectResults();
        EffectResults consumptionResult = new EffectResults();
        this._effectResultsForLastStep.Clear();
        for (int i = 0; i < collected.Count; i++)
        {
            Modification currentMod = collected[i].Value;
            EffectResults results = currentMod.GetEffectResults();
            if (results == null)
            {
                continue;
            }
            float count = collected[i].Key.Count;

            results.Multyply(count, false, count, false);
            this._effectResultsForLastStep.Add(currentMod.Id, results);
            // Rejected modifications stay in _effectResultsForLastStep, so updateActivation can
            // still switch them off even though they added nothing this tick.
            if (CanAdd(results, deltaTime))
            {
                effectsResults.CombineNonConsumptionEffects(results);
                consumptionResult.CombineConsumptionEffects(results);
            }
        }

        // The !global inventory count is applied to the non-consumption results before consumption
        // is merged in, so the consumption entries are not among the results it is applied to.
        float globalCount = InventoryBridge.Instance.GetCountOf("!global");
        effectsResults.integrateGlobal(globalCount);
        effectsResults.IntegrateConsumption(consumptionResult);
        // Replaced only once the results are complete, so readers such as
        // CountTimeToFullRawResources never see a partial set.
        this._lastStepResults = effectsResults;
        /*do not insert code beyond this*/
    }

    //события идут через класс таймера
    private void RawResourcesAddingTimer(TimerEventArgs args)
    {
        // Order matters: results are recalculated before the inventory changes, and activation is
        // checked afterward against post-tick stock. BeginUpdate and EndUpdate bracket the
        // inventory writes.
        float deltaTime = args.DeltaTime;

        this.CalcEffectResults(deltaTime);
        InventoryBridge.Instance.BeginUpdate();
        this.updateInventory(deltaTime);
        this.updateActivation();
        InventoryBridge.Instance.EndUpdate();
    }   

    /// <summary>
    /// Adds rate times delta for each known resource, but !global is never written, only read as a
    /// multiplier. A resource left negative is brought back to zero by adding its deficit. Example:
    /// stock 2 with a change of -5 gives -3, and then +3 restores it to 0.
    /// </summary>
    private void updateInventory(float deltaTime)
    {
        EffectResults currentResults = this._lastStepResults;
        for (int i = 0; i < currentResults.Count; i++)
        {
            Resource res = ResourcesKeeper.Instance.GetById(currentResults[i].TargetId);
            if (res == null)
            {
                continue;
            }

            EffectResult result = currentResults[i];
            float realResource = result.CalculateAddResult() * deltaTime;

            if (res.Id != "!global")
            {
                InventoryBridge.Instance.AddToInventory(res.Id, realResource);
            }

            float currentResourceCount = InventoryBridge.Instance.GetCountOf(res.Id);
            if (currentResourceCount < 0)
            {
                InventoryBridge.Instance.AddToInventory(res.Id, currentResourceCount * -1);
            }
        }
    }

    /// <summary>
    /// отключает зависимые от ресурсов модификаторы, когда те заканчиваются.
    /// </summary>
    private void updateActivation()
    {
        // Skips modifications of type JobsGetted and MilitaryGetted, as well as any with no
        // results stored this tick. A single consumption entry whose resource is at or below zero
        // switches the whole modification off. Nothing here switches one back on.
        List<KeyValuePair<InventoryItem, Modification>> collected = InventoryBridge.Instance.GetCollectedModificators();
        for (int i = 0; i < collected.Count; i++)
        {
            Modification currentMod = collected[i].Value;
            bool skipCheck = currentMod.ModificationType == "JobsGetted" || currentMod.ModificationType == "MilitaryGetted";
            if (skipCheck)
            {
                continue; //Работы обрабатываются иначе.
            }
            //находим эффекты последней проверки и смотрим на шарики в инвентаре
            EffectResults currentEffectResults;
            if (!this._effectResultsForLastStep.TryGetValue(currentMod.Id, out currentEffectResults))
            {
                continue;
            }

            bool needToBeTurnedOff = false;
            for (int j = 0; j < currentEffectResults.Count; j++)
            {
                EffectResult effectResult = currentEffectResults[j];
                if (effectResult.isConsumption)
                {
                    float countInInventory = InventoryBridge.Instance.GetCountOf(effectResult.TargetId);
                    if (countInInventory <= 0)
                    {
                        needToBeTurnedOff = true;
                        break;
                    }
                }
            }
            if (needToBeTurnedOff)
            {
                InventoryBridge.Instance.SetActive(currentMod.Id, false);
            }
        }
    }

    private List<Effect> GetAllPositiveEffects(string resourceId)
    {
        if (!this.cashedEffects.ContainsKey(resourceId))
        {
            List<Effect> positiveEffects =
                CharpSingleton<EffectsKeeper>.Instance.FindAllFor((Effect effect)
                    => effect.TargetId.Equals(resourceId) && effect.TargetAmount > 0);
            this.cashedEffects.Add(resourceId, positiveEffects);
        }

        // Returns the cached list itself, so callers must not modify it.
        return this.cashedEffects[resourceId];
    }

    /// <summary>
    /// Gathers the owned modifications tied to each positive effect and skips null lookups. A
    /// modification linked to two effects appears twice in the result.
    /// </summary>
    private List<Modification> GetAllRelatedModifications(List<Effect> positiveEffectsResults)
    {
        this._relatedModification.Clear();
        for (int i = 0; i < positiveEffectsResults.Count; i++)
        {
            List<Modification> someMods =
                CharpSingleton<InventoryBridge>.Instance.GetCollectedModificatorsForEffect(positiveEffectsResults[i].Id);
            if (someMods != null)
            {
                this._relatedModification.AddRange(someMods);
            }
        }

        return this._relatedModification;
    }

    /// <summary>
    /// Sums owned count times the target amount of each modification's activation effect. Example:
    /// 3 owned with amount 2 plus 1 owned with amount 5 gives 11.
    /// </summary>
    private float CountPositiveResultEffect(List<Modification> modifications)
    {
        float result = 0;
        for (int i = 0; i < modifications.Count; i++)
        {
            Modification currentMod = modifications[i];
            float count = CharpSingleton<InventoryKeeper>.Instance.GetCountOf(currentMod.Id);
            float effectResult = CharpSingleton<EffectsKeeper>.Instance.GetById(currentMod.ActivationEffectId).TargetAmount;
            result += effectResult * count;
        }

        return result;
    }

    /// <summary>
    /// Returns the smaller of the two values. Because CanAdd passes 1 as the current value, the
    /// factor it gets back never exceeds 1.
    /// </summary>
    private float CheckSmallestDelta(float currentEffect, float smallestEffect)
    {
        if (smallestEffect > currentEffect)
        {
            return currentEffect;
        }

        return smallestEffect;
    }

    /// <summary>
    /// Acts only when stock is below this tick's consumption. A result set with a single entry (the
    /// consumption alone) is rejected outright. Otherwise every positive Add is multiplied by the
    /// factor and the modification is still accepted. Example: stock 1, need 2 and factor 0.5 turn
    /// an output of 6 into 3.
    /// </summary>
    private bool DoNeedToChangeResults(string resourceId, float calculatedAddResource, EffectResults currentResults, float realResultEffectDelta)
    {
        float currentCountInInventory = CharpSingleton<InventoryBridge>.Instance.GetCountOf(resourceId);
        if (currentCountInInventory < Mathf.Abs(calculatedAddResource))
        {
            if (currentResults.Count == 1)
            {
                return false;
            }

            for (int j = 0; j < currentResults.Count; j++)
            {
                if (currentResults.Results[j].Add > 0)
                {
                    currentResults.Results[j].Add *= realResultEffectDelta;
                }
            }

            return true;
        }

        return true;
    }
}
