/*
 * Runs a travelling merchant that offers one randomly generated deal and replaces it on a timer.
 * MerchantManager picks a resource from a fixed table of base values. It sizes the quantity from
 * that base and prices it using the gold item's max count. A new deal is scheduled every 180 to
 * 299 seconds. TimerRestartCallback regenerates the deal, reschedules and raises OnUpdate.
 * MakeDeal spends coins and adds the resource. MerchantDeal is the offer itself, and MarketSellLot
 * is a plain data holder.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class MarketSellLot
{
    public Resource Resource;

    public string Currency;

    public float Count;
}
public class MerchantDeal
{
    public string ResourceId;

    public int Count;

    public int Cost;

    public string Localize()
    {
        string format = "I'll trade you {0} {1}";
        Resource byId = CharpSingleton<ResourcesKeeper>.Instance.GetById(ResourceId);
        string arg = CharpSingleton<LocalizationKeeper>.Instance.Localize(byId.NameLocId, new object[0]);

        // Cost is passed to string.Format but the format has no placeholder for it.
        return string.Format(format, Count, arg, Cost);
    }
}

public class MerchantManager : UnitySingleton<MerchantManager>
{
    public UnityEvent OnUpdate;

    private long _nextMerchantTime;

    private MerchantDeal _deal;

    private int _maxTimerTime;

    private int _miTimerTime;

    /// <summary>
    /// Base value per tradeable resource id. A bigger value gives a larger quantity and a lower
    /// price per unit.
    /// </summary>
    private readonly Dictionary<string, float> _merchantDeals;

    public MerchantManager()
    {
        OnUpdate = new UnityEvent();
        _maxTimerTime = 300;
        _miTimerTime = 180;
        Dictionary<string, float> dictionary = new Dictionary<string, float>();
        dictionary.Add("spear", 1f);
        dictionary.Add("sword", 2f);
        dictionary.Add("block", 0.5f);
        dictionary.Add("structure", 3f);
        dictionary.Add("bronze", 5f);
        dictionary.Add("supplies", 2f);
        dictionary.Add("frame", 500f);
        dictionary.Add("token", 1f);
        dictionary.Add("glass", 50f);
        dictionary.Add("plank", 10f);
        dictionary.Add("brick", 20f);
        _merchantDeals = dictionary;
    }

    public MerchantDeal CurrentDeal
    {
        get
        {
            return _deal;
        }
    }

    public void RespawnMerchant()
    {
        TimerRestartCallback(null);
    }

    public long NextMerchantTime
    {
        get
        {
            return _nextMerchantTime;
        }
    }

    private void Start()
    {
        GenerateDeal();
        // Unity's integer Random.Range excludes the max, so the first delay is 180 to 299.
        RestartTimer(Random.Range(_miTimerTime, _maxTimerTime));
    }

    private void GenerateDeal()
    {
        List<string> list = _merchantDeals.Keys.ToList();
        // Every key has the same chance of being picked.
        string text = list[Random.Range(0, list.Count)];
        InventoryItem byId = CharpSingleton<InventoryBridge>.Instance.GetById("gold");
        float num = 100f;
        if (byId != null)
        {
            num = byId.GetMaxCount();
        }
        MerchantDeal merchantDeal = new MerchantDeal();
        merchantDeal.ResourceId = text;
        // Count is the base times a value from 0.5 up to 1.5, truncated and at least 1. Example
        // for "sword" (base 2) with a roll of 0.5: (int)(1 + 1) = 2. For "block" (base 0.5) the
        // result is always 1.
        merchantDeal.Count = Mathf.Max(1, (int)(_merchantDeals[text] * Random.value + _merchantDeals[text] / 2f));
        // Cost uses a separate roll: roll * goldMax * 10 / base * Count, truncated and at least 0.
        // Example: roll 0.5, goldMax 100, "sword" with Count 2 gives 0.5*100*10/2*2 = 500.
        merchantDeal.Cost = Mathf.Max(0, (int)(Random.value * num * 10f / _merchantDeals[text] * (float)merchantDeal.Count));
        _deal = merchantDeal;
    }

    private void RestartTimer(int deltaTime)
    {
        UnitySingleton<Timer>.Instance.InvokeByTimer((float)deltaTime, string.Empty, TimerRestartCallback);
        // deltaTime is multiplied by 1000 to match the timestamp scale, so NextMerchantTime can be
        // compared with Timer.GetTimestamp().
        _nextMerchantTime = Timer.GetTimestamp() + deltaTime * 1000;
    }

    /// <summary>
    /// Shared by the timer and by RespawnMerchant, which passes null. Each call schedules a new
    /// timer, and listeners are notified after the new deal exists.
    /// </summary>
    private void TimerRestartCallback(TimerEventArgs args)
    {
        GenerateDeal();
        RestartTimer(Random.Range(_miTimerTime, _maxTimerTime));
        OnUpdate.Invoke();
    }

    public void MakeDeal(Transform pointOfEffect)
    {
        // The coin spend is attempted first. The resource is added and the deal is cleared only if
        // TryUseEffect succeeds.
        Effect effect = Effect.CreateSpentResource("coin", (float)_deal.Cost);
        if (CharpSingleton<EffectsKeeper>.Instance.TryUseEffect(effect, true))
        {
            Resource resourceByID = CharpSingleton<ResourcesKeeper>.Instance.GetById(_deal.ResourceId);
            // The visual effect shows at most 20 icons, whatever the deal count.
            EffectHelper.CreateResourceBoughtEffect(pointOfEffect, resourceByID.IconId, (int)Mathf.Min(20f, _deal.Count));
            CharpSingleton<InventoryBridge>.Instance.AddToInventory(_deal.ResourceId, (float)_deal.Count, null);
            _deal = null;
        }
    }
}
