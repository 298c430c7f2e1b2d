/*
 * Keeps the player's owned items and, after each change, rebuilds two caches: one pairing every
 * active item with the modification of the same Id, and one indexing those modifications by the
 * effects they trigger. Methods that add, remove, toggle or clear items call CalculateBuffers,
 * which also processes expiration dates; while UpdateStarted is set, Add(string, ...) leaves
 * events and rebuilding to EndUpdate. Capacity is derived from CleanCount, scaled by the owned
 * depot count for every resource except population. ValidateMaxCounts recomputes the expected
 * CleanCount of raw resources from their start capacity plus MaxCount effects of owned "!" items,
 * and corrects and logs any mismatch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InventoryKeeper : Keeper<InventoryKeeper, InventoryItem>
{
    /// <summary>
    /// Does nothing unless called with load set to true; after the base load, the loaded progress
    /// text is handed to PlayerProgressService.
    /// </summary>
    protected override void SelfLoad(bool load=false)
    {
        if (!load)
            return;

        Debug.Log ("InventoryKeeper.SelfLoad.");

        base.SelfLoad (true);
        PlayerProgressService.PlayerLocalProgressJson = keeprsLoadedProgress;
    }

    protected override bool EnableSelfLoading {
        get{ return false; }
    }

    protected override bool EnableStaticLoading {
        get{ return false; }
    }

    /// <summary>
    /// Refilled by CalculateBuffers with one pair per active item that has a modification of the
    /// same Id. GetCollectedModificators returns this same list instance, so callers see it cleared
    /// and refilled on the next rebuild.
    /// </summary>
    private readonly List<KeyValuePair<InventoryItem, Modification>> _collectedModificatorsBuffer = 
        new List<KeyValuePair<InventoryItem, Modification>>();

    /// <summary>
    /// Maps an effect Id to the modifications whose ActivationEffectId yields that effect; a
    /// modification is listed under each of its effects.
    /// </summary>
    private readonly Dictionary<string, List<Modification>> _modificationsForEffect = new Dictionary<string, List<Modification>>();

    public List<KeyValuePair<InventoryItem, Modification>> GetCollectedModificators ()
    {
        return _collectedModificatorsBuffer;
    }

    /// <summary>
    /// Returns null rather than an empty list when no active modification triggers the effect.
    /// </summary>
    public List<Modification> GetCollectedModificatorsForEffect(string effectId)
    {
        List<Modification> result;
        if (_modificationsForEffect.TryGetValue(effectId, out result))
        {
            return result;
        }

        return null;
    }

    public override bool Validate (InventoryItem obj)
    {
        return true;
    }

    /// <summary>
    /// Rebuilding after the base clear empties both caches so they keep no pairs for removed items.
    /// </summary>
    public sealed override void Clear ()
    {
        Debug.Log ("InventoryKeeper.Clear.");
        base.Clear ();
        CalculateBuffers ();
    }

    public KeeperItemEvent OnBoughtItem=new KeeperItemEvent();

    /// <summary>
    /// Unknown Ids are ignored; a toggle forces a full rebuild because only active items enter the
    /// caches.
    /// </summary>
    public void SetActive(string itemId, bool active)
    {
        var item = GetById (itemId);
        if(item!=null)
        {
            item.Active = active;
            CalculateBuffers ();
        }
    }

    /// <summary>
    /// Raises the stored base capacity, rederives MaxCount from it and raises OnAddItem.
    /// </summary>
    public void AddMaxCount(string itemId, float add, bool isBonusCall = false)
    {
        var item = GetById (itemId);

        if (item != null)
        {
            item.CleanCount += add;

            recalculateMaxCount (item);
            OnAddItem.Invoke (item);
        }
    }

    public void recalculateMaxCount(string itemId)
    {
        var item = GetById (itemId);
        if (item != null) {
            recalculateMaxCount(item);
            OnAddItem.Invoke (item);
        }
    }

    /// <summary>
    /// Only the "!depot" item found among items whose resource has the "legacy" tag scales
    /// capacity, adding half a percent per depot. Example: CleanCount 100 with 4 depots gives 100 *
    /// (0.005 * 4 + 1) = 102. Population keeps its CleanCount unscaled.
    /// </summary>
    private void recalculateMaxCount(InventoryItem res)
    {
        float newMaxCount = res.CleanCount;
        if (!res.Id.Equals ("population")) {
            var depotList = GetAllByTag ("legacy");
            if (depotList != null) {
                var depot = depotList.Find (x => x.Id == "!depot");
                if (depot != null) {
                    float count = depot.Count;
                    float basePersent = 0.5f * 0.01f;
                    newMaxCount = newMaxCount * (basePersent * count + 1);
                }
            }
        }
        res.MaxCount = newMaxCount;
    }

    public float GetCountOf(string id)
    {
        var item = GetById (id);
        if (item == null)
            return 0;
        return item.Count;
    }

    /// <summary>
    /// Items whose Id has no resource definition are skipped, so they never count toward any tag.
    /// </summary>
    public float GetCountOfByTag(string tag)
    {
        float count = 0;
        foreach (var i in this) {
            var res = ResourcesKeeper.Instance.GetById (i.Id);
            if (res != null && res.Tag == tag) {
                count += i.Count;
            }
        }
        return count; 
    }

    public List<InventoryItem> GetAllByTag(string tag)
    {
        var res = new List<InventoryItem> ();
        foreach (var i in this) {
            var r = ResourcesKeeper.Instance.GetById (i.Id);
            if (r != null && r.Tag == tag) {
                res.Add (i);
            }
        }
        return res; 
    }

    public float GetMaxCountOf(string id)
    {
        var item = GetById (id);
        if (item == null) {

            return 0;
        }

        return item.GetMaxCount ();
    }

    /// <summary>
    /// Returns the unscaled base capacity, unlike GetMaxCountOf, which goes through the item's
    /// GetMaxCount.
    /// </summary>
    public float GetClearMaxCountOf(string id)
    {
        var item = GetById (id);
        if (item == null) {

            return 0;
        }

        return item.CleanCount;
    }

    public override void EndUpdate ()
    {
        base.EndUpdate ();
        CalculateBuffers ();
    }

    /// <summary>
    /// Does nothing for Ids unknown to ResourcesKeeper. An existing item gains the count and any
    /// expiration dates; a new item is created and stored through Add(InventoryItem), which
    /// rebuilds the caches itself.
    /// </summary>
    public void Add (string itemId,float count = 0,List<DateTime> expirationDates = null)
    {
        var existItem = GetById (itemId);
        var res = ResourcesKeeper.Instance.GetById (itemId);

        if (res == null)
            return;
        
        if (existItem != null)
        {
            existItem.Count += count;

            if (expirationDates != null)
            {
                existItem.ExpirationDates.AddRange(expirationDates);
            }


            // A negative maximum means no cap. Example: 8 held plus 5 added with a maximum of 10
            // is clamped to 10.
            if (existItem.GetMaxCount() >= 0) {
                if (existItem.Count > existItem.GetMaxCount ()) {
                    existItem.Count = existItem.GetMaxCount ();
                }
            }
            if(!UpdateStarted)
                OnAddItem.Invoke (existItem);
            
        }
        else
        {
            // The start capacity limits the first amount: count 15 with MaxCountAtStart 10 stores
            // 10, while -1 stores 15 unchanged.
            var maxCountPar = res.MaxCountAtStart;
            existItem = new InventoryItem
                {
                    Id = itemId,
                    Count = maxCountPar < 0 ? count : Mathf.Min(count, maxCountPar),
                    MaxCount = maxCountPar,

                };
            Add (existItem);
        }

        // Only non-raw resources count as purchases and raise OnBoughtItem.
        bool isBuyProduct = !res.IsRaw;
        if (isBuyProduct && !UpdateStarted) {
            OnBoughtItem.Invoke(existItem);
        }

        // Inside an update the rebuild is deferred; EndUpdate performs it once.
        if(!UpdateStarted)
            CalculateBuffers ();
    }

    /// <summary>
    /// Each add and remove override rebuilds the caches after the base call so they never lag
    /// behind the stored items.
    /// </summary>
    public override bool Add (InventoryItem item)
    {
        var res = base.Add (item);
        CalculateBuffers ();
        return res;
    }

    public override int Add (IEnumerable<InventoryItem> items)
    {
        var res= base.Add (items);
        CalculateBuffers ();
        return res;
    }

    public override bool Remove (InventoryItem i)
    {
        var res= base.Remove (i);
        CalculateBuffers ();
        return res;
    }

    /// <summary>
    /// Unknown Ids report active, so an item that is not owned is never treated as switched off.
    /// </summary>
    public bool IsActive(string id)
    {
        var item = GetById (id);
        if (item == null)
            return true;
        return item.Active;
    }

    /// <summary>
    /// Caches are built once at initialization; the facility names are stored without the "!"
    /// prefix that CheckFacilities adds before lookup.
    /// </summary>
    protected override void OnInit ()
    {
        base.OnInit ();

        CalculateBuffers ();

		_facilities.Add("cementkiln");
		_facilities.Add("university");
		_facilities.Add("concretemixer");
		_facilities.Add("toolfactory");
		_facilities.Add("barracks");
    }


    /// <summary>
    /// Both caches are emptied first, so a rebuild reflects only the current items. Expiry
    /// processing then runs over the freshly collected pairs, which means only active items that
    /// have a modification lose expired units.
    /// </summary>
    private void CalculateBuffers()
    {
        _collectedModificatorsBuffer.Clear();
        _modificationsForEffect.Clear();

        var modificationsKeeper = ModificationsKeeper.Instance;

        foreach (var item in this)
        {
            if (item.Active)
            {
                var modification = modificationsKeeper.GetById(item.Id);
                if (modification != null)
                {
                    _collectedModificatorsBuffer.Add(new KeyValuePair<InventoryItem, Modification>(item, modification));
                    updateModificationsForResource(modification);
                }
            }
        }

        CalculatGlobalBonus ();
    }

    private void updateModificationsForResource(Modification m)
    {
        // The effect list can be null and is checked; each new per-effect list starts with room
        // for 20 entries.
        List<Effect> mEffects = EffectsKeeper.Instance.GetAllByIdUnsafe(m.ActivationEffectId);
        if (mEffects != null)
        {
            for (int i = 0; i < mEffects.Count; ++i)
            {
                string effectId = mEffects[i].Id;

                List<Modification> modificationsForEffect;
                if (!_modificationsForEffect.TryGetValue(effectId, out modificationsForEffect))
                {
                    modificationsForEffect = new List<Modification>(20);
                    _modificationsForEffect.Add(effectId, modificationsForEffect);
                }

                modificationsForEffect.Add(m);
            }
        }
    }

    /// <summary>
    /// For water and mineral while a fountain is bought and pastures exist, or for gold while
    /// market and metallurgy are owned: when stock is at or below zero, every modification whose
    /// activation effect drains that resource (negative TargetAmount) is switched off through
    /// InventoryBridge.
    /// </summary>
    public void CheckZeroElement()
    {
        List<Resource> rawResources = ResourcesKeeper.Instance.FindAll(x => x.IsRaw == true);
        float pasturesCount = InventoryBridge.Instance.GetCountOf ("!pasture");
        InventoryItem market = InventoryBridge.Instance.GetById ("!market");
        InventoryItem metallurgy = InventoryBridge.Instance.GetById ("!Metallurgy");
        InventoryItem gold = InventoryBridge.Instance.GetById ("gold");
       
        foreach (var resItem in rawResources)
        {
            if (resItem.Id == "water" || resItem.Id == "mineral") {
                if(InventoryBridge.Instance.IsFountainBuy && pasturesCount > 0)
                {
                    
                        float amount = GetCountOf(resItem.Id);
                        if (amount <= 0.0f)
                        {
                            var effects = EffectsKeeper.Instance.FindAll(x => x.TargetId == resItem.Id && x.TargetAmount<0);
                            foreach (var eff in effects)
                            {
                                var mods = ModificationsKeeper.Instance.FindAll(x => x.ActivationEffectId == eff.Id);
                                foreach (var m in mods)
                                {
                                    InventoryBridge.Instance.SetActive(m.Id, false);
                                }
                            }
                        }
                    
                    // Water and mineral stop here once the fountain branch applies, skipping the
                    // gold check below.
                    continue;
                }
            }
            if (resItem.Id == "gold" && market != null && market.Count > 0 && metallurgy!=null && metallurgy.Count>0 && resItem.Id == "gold") {
                float amount = GetCountOf(resItem.Id);
                if (amount <= 0.0f)
                {
                    var effects = EffectsKeeper.Instance.FindAll(x => x.TargetId == resItem.Id && x.TargetAmount<0);
                    foreach (var eff in effects)
                    {
                        var mods = ModificationsKeeper.Instance.FindAll(x => x.ActivationEffectId == eff.Id);
                        foreach (var m in mods)
                        {
                            InventoryBridge.Instance.SetActive(m.Id, false);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each past date removes one unit, then all past dates are dropped so they are not counted
    /// again. Example: dates of yesterday and tomorrow lower Count by 1 and leave one date.
    /// Comparison uses local time.
    /// </summary>
    private void CalculatGlobalBonus ()
    {
        var currentTime = DateTime.Now;
        foreach (var item in _collectedModificatorsBuffer) 
        {
            for(int i=0; i<item.Key.ExpirationDates.Count; i++)
            {
                if (currentTime > item.Key.ExpirationDates[i])
                {
                    item.Key.Count--;
                }
            }

            item.Key.ExpirationDates.RemoveAll(p => currentTime > p);
        }
    }

    private readonly List<string> _facilities=new List<string> ();
    /// <summary>
    /// Runs only when a powerplant is owned; with energy at or below zero, each listed facility the
    /// player owns is switched off.
    /// </summary>
    private void CheckFacilities()
    {
        var item = InventoryBridge.Instance.GetById ("!powerplant");
        if (item == null)
            return;
        var count = GetCountOf ("energy");
        if (count <= 0)
        {
            for (int i = 0; i < _facilities.Count; i++)
            {
                var unit = InventoryBridge.Instance.GetById (_facilities[i].AddExclamationMark ());
                if (unit != null && unit.Count > 0)
                {
                    InventoryBridge.Instance.SetActive (unit.Id, false);
                }
            }
        }
    }



    #region private

    /// <summary>
    /// Batch removal also rebuilds the caches after the base removal.
    /// </summary>
    private int Remove(IEnumerable<InventoryItem> items)
    {
        var res= base.Remove (items);
        CalculateBuffers ();
        return res;
    }

    #endregion private

    #region Validating

    /// <summary>
    /// Pairs a MaxCount effect with the number of owned items that apply it, used as a multiplier
    /// in validateItem.
    /// </summary>
    private class EffectApplication
    {
        public Effect effect;
        public float count;

    }

    /// <summary>
    /// Raw items and their resources are gathered into two lists that share indexes, so
    /// rawResources[i] always describes rawItems[i]. Effects come only from owned "!" items other
    /// than the depot, weighted by how many are held. Without a depot nothing is corrected and only
    /// a warning is logged.
    /// </summary>
    public void ValidateMaxCounts()
    {
        List<InventoryItem> rawItems = new List<InventoryItem>();
        List<Resource> rawResources = new List<Resource>();

        List<EffectApplication> maxCountEffects = new List<EffectApplication>();

        bool bHasDepot = false;

        var rksInstance = ResourcesKeeper.Instance;
        var mksInstance = ModificationsKeeper.Instance;
        var eksInstance = EffectsKeeper.Instance;

        foreach (var item in this)
        {
            var res = rksInstance.GetById(item.Id);

            if (res != null)
            {
                if (res.IsRaw)
                {
                    rawItems.Add(item);
                    rawResources.Add(res);
                }
            }

            if (item.Id.StartsWith("!") && item.Id != "!depot" && item.Count > 0)
            {
                // The item Id without its "!" prefix is the Id of its modification.
                var modName = item.Id.RemoveExclamationMark();
                var m = mksInstance.GetById(modName);

                if (m != null && !string.IsNullOrEmpty(m.ActivationEffectId))
                {
                    List<Effect> ef = eksInstance.GetAllById(m.ActivationEffectId);
                    for (int i = 0; i < ef.Count; ++i)
                    {
                        Effect effect = ef[i];
                        if (effect.TargetAttribute == "MaxCount")
                        {
                            if (effect.ResultType == "Inc" || effect.ResultType == "Add")
                            {
                                maxCountEffects.Add(new EffectApplication() {effect=effect, count=item.Count});
                            }
                        }
                    }
                }
            }

            if (item.Id == "!depot" && item.Count > 0)
            {
                bHasDepot = true;
            }
        }

        if (bHasDepot)
        {
            for (int i = 0; i < rawItems.Count; ++i)
            {
                validateItem(rawItems[i], rawResources[i], maxCountEffects);  
            }
        }
        else
        {
            Debug.LogWarning("NO DEPOT");
        }

    }

    /// <summary>
    /// Starts from MaxCountAtStart and sorts effects by ResultType so "Add" bonuses precede "Inc"
    /// percentages. Each percentage uses the running total, so percentages compound. Example: start
    /// 100, an Add of 10 held twice gives 120, then an Inc of 5 held once adds 6 for 126.
    /// </summary>
    private void validateItem(InventoryItem item, Resource res, List<EffectApplication> maxCountEffects)
    {
        float correctCleanCount = res.MaxCountAtStart;

        List<EffectApplication> appliedEffects = maxCountEffects.FindAll(x => x.effect.TargetId == res.Id);
        int count = appliedEffects.Count;
        if (count > 0)
        {
            appliedEffects.Sort((x, y) => x.effect.ResultType.CompareTo(y.effect.ResultType));
            for (int i = 0; i < appliedEffects.Count; ++i)
            {
                var effect = appliedEffects[i].effect;
                var modCount = appliedEffects[i].count;
                float bonus = 0;
                switch (effect.ResultType)
                {
                    case "Add":

                        bonus = effect.TargetAmount * modCount;
                        break;
                    case "Inc":
                        float percent = effect.TargetAmount * 0.01f * modCount;
                        bonus = correctCleanCount * percent; 
                        break;
                }

                correctCleanCount += bonus;
            }
        }

        // A tolerance of 0.001 avoids corrections caused by float rounding alone.
        bool bAreDifferent = Mathf.Abs(correctCleanCount - item.CleanCount) > 0.001f;
        if (bAreDifferent)
        {
            var sb = new System.Text.StringBuilder();
            sb.AppendFormat("ITEM_WITH_RAW_RES: {0}", item).AppendLine();
            sb.AppendFormat("  RAW_RES: {0}", res).AppendLine();

            for (int i = 0; i < appliedEffects.Count; ++i)
            {
                sb.AppendFormat("    EFFECT: {0}, applyCount={1}", appliedEffects[i].effect, appliedEffects[i].count).AppendLine();
            }

            sb.AppendFormat("      CleanCount correction: item={0}, newCleanCount={1}", item, correctCleanCount).AppendLine();
            Debug.LogWarning(sb.ToString());
            // The corrected base is stored and MaxCount rederived so depot scaling is applied on
            // top of it.
            item.CleanCount = correctCleanCount;

            recalculateMaxCount(item);
        }

    }


    #endregion
}
