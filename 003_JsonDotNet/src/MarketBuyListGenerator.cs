/*
 * Rebuilds the market wall's lot list each time the object is enabled. CreateResourceList collects
 * ids from the "markethard" or "marketsoft" trade ratios whose rule passes. LoadGoodsList then
 * turns each id into a MarketSellLot and hands the whole batch to the required UIQueryListCreator.
 * Each lot count is a trade ratio scaled by the inventory count of "!market_bonus".
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Составляет список проданных ресурсов за мягкую/или твердую валюту на стене магазина
/// </summary>
[RequireComponent(typeof(UIQueryListCreator))]
public class MarketBuyListGenerator : MonoBehaviour
{
    public bool OnlyResources;

    /// <summary>
    /// Отображать покупку за твердую валюту
    /// </summary>
    public bool Hardcurrency;

    /// <summary>
    /// CreateResourceList replaces this list on every load, so ids never pile up across enables.
    /// </summary>
    private List<string> _resourcesIds;

    private void OnEnable()
    {
        LoadGoodsList();
    }

    /// <summary>
    /// Загружает список товаров.
    /// </summary>
    private void LoadGoodsList()
    {
        CreateResourceList();

        UIQueryListCreator queryListCreator = GetComponent<UIQueryListCreator>();
        UIQueryResult result = new UIQueryResult();

        float bonusCount = 0;
        float marketBonus = CharpSingleton<InventoryBridge>.Instance.GetCountOf("!market_bonus");
        Debug.Log("<color=green>MARKET PERCENT COUNT IS - " + marketBonus + "</color>");

        // Every lot count is multiplied by this bonus, so a bonus of 2 with a ratio of 3 gives 6,
        // and a bonus of 0 gives zero-count lots.
        bonusCount = marketBonus;
        for (int i = 0; i < _resourcesIds.Count; i++)
        {
            string id = _resourcesIds[i];

            MarketSellLot item = new MarketSellLot
            {
                Resource = CharpSingleton<ResourcesKeeper>.Instance.GetById(id)
            };

            if(Hardcurrency)
            {
                Effect effect = CharpSingleton<EffectsKeeper>.Instance.GetById("market_hard_currency");
                EffectResult obj = new EffectResult(effect);
                item.Count = bonusCount * CharpSingleton<TradeKeeper>.Instance.GetTradeRatio(id, "diamond");
                item.Currency = "diamond";
            }
            else
            {
                // The ratio's SellId feeds the count lookup; Currency is set separately below.
                TradeRatio tradeRatio = CharpSingleton<TradeKeeper>.Instance.GetAllById("marketsoft").Find(p => p.BuyId == id);
                item.Count = bonusCount * CharpSingleton<TradeKeeper>.Instance.GetTradeRatio(id, tradeRatio.SellId);
                item.Currency = "coin";
            }

            result.Add(item);
        }

        queryListCreator.ProcessQueryResult(result);
    }

    /// <summary>
    /// Формирует список ресурсов для вывода.
    /// </summary>
    private void CreateResourceList()
    {
        // Hardcurrency chooses which trade list supplies the ids; only entries whose CheckRule
        // passes are kept, in list order.
        _resourcesIds = new List<string>();

        //Для премиального рынка
        if(Hardcurrency)
        {
            _resourcesIds.AddRange(CharpSingleton<TradeKeeper>.Instance.GetAllById("markethard")
                .Where(p => p.CheckRule())
                .Select(p => p.BuyId));
        }
        else //Стандартная торговля на рынке
        {
            _resourcesIds.AddRange(CharpSingleton<TradeKeeper>.Instance.GetAllById("marketsoft")
                .Where(p => p.CheckRule())
                .Select(p => p.BuyId));
        }
    }
}
