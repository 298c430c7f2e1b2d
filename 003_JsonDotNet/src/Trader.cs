/*
 * Unity singleton that runs ship trades and train trades against the inventory. TradeShip checks
 * crew, spends supplies and then the sold resource, and starts a countdown that Update advances
 * every frame. When the countdown ends, FinishTrading credits the bought resource, an optional
 * knowledge bonus and a "!completeTrade" counter. TradeTrain starts a one-minute timer chain: each
 * tick spends coal, then coins, per train, credits income, and re-arms while TradingTrain is true.
 * Fleet totals are sums over ShipKeeper of a per-ship value times that ship's count.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class Trader : UnitySingleton<Trader>
{
    /// <summary>
    /// Set on the first TradeTrain call so the timer chain is started only once.
    /// </summary>
    public bool _subscribedToTrainTimer;

    private string _tradingResource;

    public class Ratio
    {
        public Ratio(string sell, string buy)
        {
            Sell = sell;
            Buy = buy;
        }

        public string Sell;
        public string Buy;
    }

    public event Action<string> TradeShipStarted;

    public event Action<float, float> TradeShipUpdate;

    public event Action<string, float> TradeShipEnded;

    public bool TradingTrain { get; private set; }

    /// <summary>
    /// Seconds elapsed in the current ship trade, advanced by Update and reset by FinishTrading.
    /// </summary>
    private float _shipTradeElapsed;

    private bool _shipTrading;

    /// <summary>
    /// Trade duration in seconds, captured when TradeShip runs. Update finishes the trade once
    /// elapsed time passes it.
    /// </summary>
    private int _tradeTime;

    private string _sellId;

    private string _buyId;

    /// <summary>
    /// Amount of the bought resource credited at the finish: the ship trade ratio times the amount
    /// sold.
    /// </summary>
    private float _tradeResult;

    public void Start()
    {
        
    }

    /// <summary>
    /// Time left is recomputed from GetTradeTime each frame and clamped at zero. With 300 s and
    /// 120.5 s elapsed, listeners receive 179.5. The trade finishes on the first frame where
    /// elapsed exceeds _tradeTime.
    /// </summary>
    public void Update()
    {
        if (_shipTrading)
        {
            _shipTradeElapsed += Time.deltaTime;

            var currentTimeLeft = GetTradeTime() - _shipTradeElapsed;
            currentTimeLeft = Mathf.Clamp(currentTimeLeft, 0f, currentTimeLeft);

            if (TradeShipUpdate != null)
            {
                TradeShipUpdate.Invoke(currentTimeLeft, _tradeResult);
            }

            if (_shipTradeElapsed > _tradeTime)
            {
                FinishTrading();
            }
        }
    }

    /// <summary>
    /// The state is reset before crediting, so Update stops ticking even though FinishShipTrade
    /// reads the stored ids and result.
    /// </summary>
    public void FinishTrading()
    {
        _shipTradeElapsed = 0f;
        _tradeTime = 0;
        _shipTrading = false;
        FinishShipTrade(_sellId, _buyId);
    }

    /// <summary>
    /// Only the first call starts the timer chain. Later calls just change the traded resource and
    /// set TradingTrain.
    /// </summary>
    public void TradeTrain(string resourceId)
    {
        _tradingResource = resourceId;

        TradingTrain = true;

        StartTrainTrade();
    }

    /// <summary>
    /// Clearing TradingTrain makes the next minute tick skip trading and end the timer chain.
    /// </summary>
    public void StopTrainTrade()
    {
        TradingTrain = false;
    }

    public float GetShipMaxResources()
    {
        float supplies = 0f;
        foreach (var ship in ShipKeeper.Instance)
        {
            supplies += ship.Cargo*ship.GetShipCount();
        }

        return supplies;
    }

    /// <summary>
    /// The ratio is looked up as (resId, targetResId) and scaled by count. With a ratio of 0.5 and
    /// 40 units, this returns 20.
    /// </summary>
    public float GetAmountToGet(string resId, float count, string targetResId)
    {
        return TradeKeeper.Instance.GetTradeRatio(resId, targetResId) * count;
    }

    public float GetShipmentCost()
    {
        float supplies = 0f;
        foreach (var ship in ShipKeeper.Instance)
        {
            supplies += ship.SuppliesCost * ship.GetShipCount();
        }

        return supplies;
    }

    public float GetCrew()
    {
        float crew = 0f;
        foreach (var ship in ShipKeeper.Instance)
        {
            crew += ship.Crew * ship.GetShipCount();
        }

        return crew;
    }

    /// <summary>
    /// Steps run in this order: store ids and result, raise TradeShipStarted, check crew, spend
    /// supplies, then spend the sold resource. The started event therefore fires before the checks,
    /// even when the trade is refused, and again once trading begins.
    /// </summary>
    public bool TradeShip(string sellId, string buyId, float amount)
    {
        _sellId = sellId;
        _buyId = buyId;
        _tradeResult = GetTradeRatioForShip(sellId, buyId) * amount;
        
        var spentSupplies = Effect.CreateSpentResource("supplies", GetShipmentCost());
        _tradeTime = GetTradeTime();

        if (TradeShipStarted != null)
        {
            TradeShipStarted.Invoke(buyId);
        }

        // The "!sailor" count must be at least the fleet's total crew, which is each ship's Crew
        // times its count.
        if (InventoryBridge.Instance.GetCountOf("!sailor") < Trader.Instance.GetCrew())
        {
			var popup = PopupsController.Instance.Show(PopupsController.Type.InfoPopup) as InfoPopup;
			popup.SetText("Not enough crew");
            return false;
        }
				
        if (EffectsKeeper.Instance.TryUseEffect(spentSupplies))
        {
            var spentResource = Effect.CreateSpentResource(sellId, amount);

            if (EffectsKeeper.Instance.TryUseEffect(spentResource))
            {
                _shipTrading = true;

                if (TradeShipStarted != null)
                {
                    TradeShipStarted.Invoke(buyId);
                }
            }
            else
            {
				var popup = PopupsController.Instance.Show(PopupsController.Type.InfoPopup) as InfoPopup;
				popup.SetText("Not enough items to sell");
                return false;
            }
        }
        else
        {
			var popup = PopupsController.Instance.Show(PopupsController.Type.InfoPopup) as InfoPopup;
			popup.SetText("Not enough supplies");
            return false;
        }

        return true;
    }

    /// <summary>
    /// The knowledge bonus needs the CulturalTrade technology and a passing RandomTool.NextBool
    /// roll on "cultural_trade_chance". The bonus is the sum of each ship's KnowledgeBonus, parsed
    /// from a string, times its count, scaled by RandomTool.NextSingle(). Listeners are notified
    /// before the inventory is credited.
    /// </summary>
    private void FinishShipTrade(string sellId, string buyId)
    {
        if (Technologies.IsOpen("CulturalTrade"))
        {
            if (RandomTool.NextBool(InventoryBridge.Instance.GetCountOf("cultural_trade_chance")))
            {
                var chance = 0f;
                foreach (var ship in ShipKeeper.Instance)
                {
                    chance += float.Parse(ship.KnowledgeBonus) * ship.GetShipCount();
                }

                chance = RandomTool.NextSingle() * chance;

                InventoryBridge.Instance.AddToInventory("knowledge", chance);
            }
        }
        if (TradeShipEnded != null)
        {
            TradeShipEnded.Invoke(buyId, _tradeResult);
        }

		InventoryBridge.Instance.AddToInventory(buyId, _tradeResult);
		InventoryBridge.Instance.AddToInventory("!completeTrade", 1);
    }

    /// <summary>
    /// The base time is 300 seconds divided by 1 plus caravel count times coefficient, then
    /// rounded. Two caravels with a coefficient of 0.25 give 300 / 1.5 = 200. With Careening open
    /// and a reduction of 20, the result is 180.
    /// </summary>
    private int GetTradeTime()
    {
        var caravelBonus = InventoryBridge.Instance.GetCountOf("!caravel") * InventoryBridge.Instance.GetCountOf("caravel_travel_time_coef") + 1f;
        int num = Mathf.RoundToInt(300f / caravelBonus);
        
        if (Technologies.IsOpen("Careening"))
        {
            num -= (int)InventoryBridge.Instance.GetCountOf("careeing_travel_time_reduction");
        }

        return num;
    }

    /// <summary>
    /// Among the trade rows under the "ship" id, keeps those selling sellId and returns their BuyId
    /// values.
    /// </summary>
    public List<string> GetShipItemsToBuy(string sellId)
    {
        return CharpSingleton<TradeKeeper>.Instance.GetAllById("ship").Where(p => p.SellId == sellId).Select(p => p.BuyId).ToList();
    }

    /// <summary>
    /// Returns the BuyId of every "ship" trade row.
    /// </summary>
    public List<string> GetItemsToSell()
    {
        return CharpSingleton<TradeKeeper>.Instance.GetAllById("ship").Select(p => p.BuyId).ToList();
    }

    /// <summary>
    /// The arguments reach GetTradeRatio in (buy, sell) order, the reverse of GetAmountToGet.
    /// </summary>
    public float GetTradeRatioForShip(string sell, string buy)
    {
        return CharpSingleton<TradeKeeper>.Instance.GetTradeRatio(buy, sell);
    }

    /// <summary>
    /// Same sum as GetShipMaxResources, truncated to int.
    /// </summary>
    public int GetShipsMaxCargo()
    {
        float cargo = 0;
        foreach (var ship in ShipKeeper.Instance)
        {
            cargo += ship.Cargo * ship.GetShipCount();
        }

        return (int)cargo;
    }

    public void StopTrainTrading()
    {
        TradingTrain = false;
    }

    private void StartTrainTrade()
    {
        if (!_subscribedToTrainTimer)
        {
            _subscribedToTrainTimer = true;
            StartTradeTimer();
        }
    }

    /// <summary>
    /// Schedules InvokeTrade on the one-minute timer. InvokeTrade re-arms it after each run.
    /// </summary>
    private void StartTradeTimer()
    {
        Timer.Instance.InvokeByTimer(TimerInvokeType.OneMinute, args =>
        {
            InvokeTrade();
        });
    }

    /// <summary>
    /// Per-tick amounts are per-minute values divided by 60. With coal_per_train 120 and 3 trains,
    /// a tick spends 6 coal. Coins are checked only after coal succeeds, and income only after
    /// coins succeed. The timer is re-armed even when spending fails.
    /// </summary>
    private void InvokeTrade()
    {
        if (TradingTrain)
        {
            var trains = InventoryBridge.Instance.GetCountOf("trains");

            var spend = InventoryBridge.Instance.GetCountOf("coal_per_train")*trains/60;
            var spentResource = Effect.CreateSpentResource("coal", spend);

            if (EffectsKeeper.Instance.TryUseEffect(spentResource))
            {
                var spendCoins =InventoryBridge.Instance.GetCountOf("coin_per_train")*trains/60;
                var spentCoins = Effect.CreateSpentResource("coin", spendCoins);

                if (EffectsKeeper.Instance.TryUseEffect(spentCoins))
                {
                    var income =CharpSingleton<TradeKeeper>.Instance.GetTrainTradeRatio(_tradingResource)*trains/60;
                    InventoryBridge.Instance.AddToInventory(_tradingResource, income);
                }
            }

            StartTradeTimer();
        }
    }

    public bool ShipTrading
    {
        get { return _shipTrading; }
    }
}
