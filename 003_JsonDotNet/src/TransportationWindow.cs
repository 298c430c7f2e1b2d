/*
 * Transportation window for trains and ships. On enable, the battle activation rule decides
 * whether the expansion lock shows, and trains appear only when their maximum is above zero. The
 * window subscribes to inventory additions, which refresh the header counts. It also subscribes to
 * Trader's ship-trade events, which drive the result text and icon; OnDisable removes all of these
 * subscriptions. StartExpansion checks the lock, ships and crew before simulating an expansion.
 * StartShipTrade opens a single speed-up popup while a trade runs, and otherwise opens the trade
 * mission popup if ships exist.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TransportationWindow : ModificationWindowBehaviour
{
    public GameObject ExpansionLock;
    public GameObject TrainsRootHeader;
    public GameObject TrainsRoot;
    public TabInfoLabel TrainsHeaderLabel;
    public TabInfoLabel ShipsHeaderLabel;
    public Text TradeResultText;
    [SerializeField]
    private Text TradeProcessText;
    public Image TradeResultIcon;
    [SerializeField] private NewIconWithParticles tradeMissionEffect;
    [SerializeField] private NewIconWithParticles battleExpeditionEffect;

    private readonly string _shipsMedIconPath = "Icons/Resource Icons med/icon_ships_med";
    private readonly string _trainMedIconPath = "Icons/Resource Icons med/icon_trains_med";

    SpeedUpTradePopup _tradeSpeedUpPopup;

    public override void OnEnable()
    {
        base.OnEnable();

        // The lock is shown exactly when this rule's Try returns false.
        bool isExpansionOpenRuleActive = RulesKeeper.Instance.GetById("battle_activationRule").Try();
        ExpansionLock.SetActive(!isExpansionOpenRuleActive);
        CheckBattleExpeditionReadiness(isExpansionOpenRuleActive);

        bool trainsEnable = InventoryBridge.Instance.GetMaxCountOf("trains") > 0;
        TrainsRoot.SetActive(trainsEnable);
        TrainsRootHeader.SetActive(trainsEnable);

        // The listener exists only while the window is enabled, so headers refresh only when
        // visible.
        InventoryBridge.Instance.OnAddItem.AddListener(UpdateHeaders);

        Trader.Instance.TradeShipStarted += InstanceOnTradeShipStarted;
        Trader.Instance.TradeShipUpdate += InstanceOnTradeShipUpdate;
        Trader.Instance.TradeShipEnded += InstanceOnTradeShipEnded;
    }
    
    void OnDisable()
    {
        InventoryBridge.Instance.OnAddItem.RemoveListener(UpdateHeaders);
        if (Trader.Instance != null) {
            Trader.Instance.TradeShipStarted -= InstanceOnTradeShipStarted;
            Trader.Instance.TradeShipUpdate -= InstanceOnTradeShipUpdate;
            Trader.Instance.TradeShipEnded -= InstanceOnTradeShipEnded;
        }
    }

    private void Start()
    {
        // Start runs once, after the first OnEnable. It sets the initial headers and clears the
        // trade result display.
        UpdateHeaders();
        DisableResultTexts();
    }

    private void InstanceOnTradeShipStarted(string id)
    {
        Resource res = ResourcesKeeper.Instance.GetById(id);

        TradeResultText.text = string.Empty;
        TradeProcessText.text = string.Empty;
        TradeResultIcon.sprite = GameResourcesKeeper.Instance.GetSpriteById("big_" + res.IconId);
    }

    private void InstanceOnTradeShipUpdate(float timeLeft, float amount)
    {
        float seconds = timeLeft;
        // Example: 125.3 seconds left gives min 2 and seconds 5.3, shown as "Time: 2:5.3" because
        // seconds are not zero-padded.
        float min = Mathf.Floor(timeLeft/60);
        seconds -= min*60;

        TradeResultIcon.enabled = false;
        TradeResultText.text = string.Format("Time: {0}:{1}", min, seconds.ToString("F1"));
        TradeProcessText.text = "Recieving";
    }

    private void InstanceOnTradeShipEnded(string resourceId, float amount)
    {
        TradeResultIcon.enabled = true;
        TradeResultText.text = string.Format("{0}", amount);
        TradeProcessText.text = "Recieved";
    }

    /// <summary>
    /// This overload matches the OnAddItem listener signature and ignores the added item.
    /// </summary>
    void UpdateHeaders(KeeperItem arg0)
    {
        UpdateHeaders();
    }

    public void StartExpansion()
    {
        // When locked, the method returns silently, without a sound or popup.
        if (ExpansionLock.activeSelf)
        {
            return;
        }

        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
        // The flag is set and the effect turned off before any check, so the highlight clears even
        // if the expansion is refused.
        PlayerData.Instance.SeaExpansionNewItem = true;
        battleExpeditionEffect.Diactivate();
        float shipsCount = InventoryKeeper.Instance.GetCountOfByTag("ship");
        if (shipsCount < 1)
        {
            InfoPopup popup = UnitySingleton<PopupsController>.Instance.Show(PopupsController.Type.InfoPopup) as InfoPopup;
            popup.SetText("You have no ships");
            return;
        }

        float requiredCrewAmount = 0;
        // Required crew is the sum of ship count times crew per ship. Two ships of crew 10 plus
        // one of crew 25 need 45 "!sailor".
        foreach (ShipItem shipItem in ShipKeeper.Instance)
        {
            requiredCrewAmount += shipItem.GetShipCount() * shipItem.Crew;
        }

        float loadedSailorsCount = InventoryBridge.Instance.GetCountOf("!sailor");
        if (loadedSailorsCount < requiredCrewAmount)
        {
            InfoPopup popup = UnitySingleton<PopupsController>.Instance.Show(PopupsController.Type.InfoPopup) as InfoPopup;
            popup.SetText("Not enough crew");
            return;
        }

        Expansion expansion = new Expansion();
        Expedition.Result result = expansion.Simulate();
        // Only a battle result leads to UI from here. Other results end without feedback.
        if (result.Battle)
        {
            BattleShower exploration = new ExpansionBattleShower(new ExpansionBattleSystem());
            exploration.ShowBattleSelection();
        }
    }

    public void StartShipTrade()
    {
        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
        PlayerData.Instance.TradeMissionNewItem = true;
        tradeMissionEffect.Diactivate();
        if (Trader.Instance.ShipTrading)
        {
            // The cached popup reference stops a second speed-up popup from opening. OnPopupClosed
            // clears it.
            if (_tradeSpeedUpPopup == null)
            {
                _tradeSpeedUpPopup = UnitySingleton<PopupsController>.Instance.Show(PopupsController.Type.SpeedUpTradePopup) as SpeedUpTradePopup;
                _tradeSpeedUpPopup.Setup("Speed up on diamonds");
                _tradeSpeedUpPopup.SpeedByDiamond += OnSpeedByDiamond;
                _tradeSpeedUpPopup.Closed += OnPopupClosed;
            }
        }
        else
        {
            DisableResultTexts();
            // The count is truncated to an int, so a fractional count below 1 still reports "No
            // ships".
            int shipCount = (int)InventoryBridge.Instance.GetCountOfByTag("ship");
            if (shipCount < 1) {
                InfoPopup popup = UnitySingleton<PopupsController>.Instance.Show(PopupsController.Type.InfoPopup) as InfoPopup;
                popup.SetText("No ships");
                return;
            }
            UnitySingleton<PopupsController>.Instance.Show(PopupsController.Type.TradeMissionPopup);
        }
    }

    public void StartTrainTrade()
    {
        // Trains always trade "wood".
        UnitySingleton<Trader>.Instance.TradeTrain("wood");
    }

    void DisableResultTexts()
    {
        TradeResultText.text = string.Empty;
        TradeProcessText.text = string.Empty;
        TradeResultIcon.enabled = false;
    }

    void CheckBattleExpeditionReadiness(bool isExpansionOpenRuleActive) {
        if (battleExpeditionEffect == null) {
            return;
        }
        // The effect glows only when expansion is open and SeaExpansionNewItem is still false.
        // StartExpansion sets that flag.
        if (isExpansionOpenRuleActive && !PlayerData.Instance.SeaExpansionNewItem) {
            battleExpeditionEffect.ActivateWithParticles();
        } else {
            battleExpeditionEffect.Diactivate();
        }
    }

    void UpdateHeaders()
    {
        float trainCount = InventoryBridge.Instance.GetCountOf("trains");
        float maxTrainCount = InventoryBridge.Instance.GetMaxCountOf("trains");
        float maxShipCount = InventoryBridge.Instance.GetMaxCountOf("ship");
        float ownedShips = InventoryBridge.Instance.GetCountOfByTag("ship");

        // Counts are truncated to ints for display, for example "Trains 1/3".
        TrainsHeaderLabel.Set(ResLoader.Load<Sprite>(_trainMedIconPath), string.Format("Trains {0}/{1}", (int)trainCount, (int)maxTrainCount));
        ShipsHeaderLabel.Set(ResLoader.Load<Sprite>(_shipsMedIconPath), string.Format("Ships {0}/{1}", (int)ownedShips, (int)maxShipCount));
    }

    protected override string GetTextId() {
        return "transportation_info";
    }

    private void OnSpeedByDiamond()
    {
        Trader.Instance.FinishTrading();
    }

    private void OnPopupClosed()
    {
        // Unsubscribing and clearing the reference lets the next click during a trade open a fresh
        // popup.
        _tradeSpeedUpPopup.SpeedByDiamond -= OnSpeedByDiamond;
        _tradeSpeedUpPopup.Closed -= OnPopupClosed;
        _tradeSpeedUpPopup = null;
    }
}
