/*
 * Drives the expedition hint panel. FillData builds the spend rules from Expedition's resource
 * list and shows troop attack, HP and heal from ExpeditionBattleSystem. It also shows the first
 * missing prerequisite and colours the panel by whether the expedition can start. The view
 * refreshes on Start, on bought items, and on added items while the panel is enabled. OnBuy
 * refreshes and then starts the expedition: a simulated battle opens battle selection, and any
 * other result opens a popup listing found resources. The "new" marker is kept in
 * PlayerData.ExpeditionUnlockedNewItem and cleared when an expedition starts or when the panel
 * closes after being open over half a second.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ExpeditionHintPanelController : HintPanelController {
    /// <summary>
    /// Exposes the serialized start button for other code to read.
    /// </summary>
    public GameObject StartButton {
        get {
            return _startExpeditionButton;
        }
    }

    [SerializeField]
    private GameObject _startExpeditionButton;

    public GameObject HealingRoot;

    [SerializeField]
    private Text _requirementsText;

    [SerializeField]
    private Text _attack;

    [SerializeField]
    private Text _health;

    [SerializeField]
    private Text _heal;

    [SerializeField]
    private Image _attackIcon;

    [SerializeField]
    private Image _healthIcon;

    [SerializeField]
    private Image _healIcon;

    [SerializeField]
    private NewIconWithParticles newEffectIcon;

    private BattleShower _battleShower;

    /// <summary>
    /// Set in OnEnable so that OnDisable can measure how long the panel stayed open.
    /// </summary>
    private DateTime enableWindowTime;

    public void OnEnable()
    {
        enableWindowTime = DateTime.Now;
        InventoryBridge.Instance.OnAddItem.AddListener(UpdateView);
        // A false flag means the marker has not been cleared yet, so the icon is shown with
        // particles.
        if (!PlayerData.Instance.ExpeditionUnlockedNewItem)
        {
            newEffectIcon.ActivateWithParticles();
        }
        else
        {
            newEffectIcon.Diactivate();
        }
    }

    public void OnDisable()
    {
        // A close within 0.5 seconds of opening keeps the marker. The timing uses the wall clock
        // DateTime.Now.
        if (DateTime.Now - enableWindowTime > TimeSpan.FromSeconds(0.5f))
        {
            DeactivateNewItem();
        }
        // Pairs with the listener added in OnEnable, so updates only arrive while the panel is
        // enabled.
        InventoryBridge.Instance.OnAddItem.RemoveListener(UpdateView);
    }

    protected void UpdateView(KeeperItem item)
    {
        FillData();
    }

    public void Start()
    {
        FillData();
        // This listener is added once, on Start, and refreshes the panel for any bought item.
        InventoryBridge.Instance.OnBoughtItem.AddListener(delegate(KeeperItem item)
        {
            FillData();
        });
    }

    public override void OnBuy()
    {
        FillData();
        StartExpedition();
    }

    private void FillData()
    {
        ModificatorNameLabel.text = "Expedition";
        Expedition expedition = new Expedition();
        List<Expedition.Resource> resourcesToSpent = expedition.GetResourcesToSpent();
        accumEffectLabelsList.ElementPrefab = EffectLabelPrefab;
        spendEffectLabelsList.ElementPrefab = EffectLabelPrefab;
        UIQueryResult uIQueryResult = new UIQueryResult();
        if (resourcesToSpent != null)
        {
            foreach (Expedition.Resource current in resourcesToSpent)
            {
                Effect effect = Effect.CreateSpentResource(current.Id, current.Amount);
                // The description comes from the resource's name id; GetById's result is used
                // without a null check.
                effect.DescriptionLocId = ResourcesKeeper.Instance.GetById(current.Id).NameLocId;
                // Only effects with a negative TargetAmount become spend rules in the list.
                if (effect.TargetAmount < 0f)
                {
                    Rule item = Rule.CreateRuleFromEffectResult(new EffectResult(effect));
                    uIQueryResult.Items.Add(item);
                }
            }
        }
        ExpeditionBattleSystem expeditionBattleSystem = new ExpeditionBattleSystem();
        _attack.text = expeditionBattleSystem.GetTroopsPower().ToString("F");
        _health.text = expeditionBattleSystem.GetTroopsHP().ToString("F");
        _heal.text = expeditionBattleSystem.GetTroopsHeal().ToString("F");
        _attackIcon.sprite = GameResourcesKeeper.Instance.GetSpriteById("attack_ico");
        _healthIcon.sprite = GameResourcesKeeper.Instance.GetSpriteById("hp_ico");
        _healIcon.sprite = GameResourcesKeeper.Instance.GetSpriteById("healing_ico");
        // The healing row is hidden only when the total heal is exactly zero.
        if (expeditionBattleSystem.GetTroopsHeal() == 0f)
        {
            HealingRoot.SetActive(false);
        }
        else
        {
            HealingRoot.SetActive(true);
        }

        BuyRulesList.SetFakeFullness(expedition.IsTutorialActive());

        CheckRequirements();
        // A null spend list hides the start button, while the empty rule query is still processed
        // below.
        _startExpeditionButton.SetActive(resourcesToSpent != null);
        BuyRulesList.ElementPrefab = BuyRulePrefab;
        BuyRulesList.ProcessQueryResult(uIQueryResult);
        // This must run after CheckRequirements, because it reads whether the requirements text is
        // active.
        UpdateAvailability();
    }

    private void CheckRequirements()
    {
        // Prerequisites are checked in a fixed order, and only the first one with a count below 1
        // is shown.
        if (InventoryBridge.Instance.GetCountOf("!Basicweapons") < 1f)
        {
            _requirementsText.gameObject.SetActive(true);
            _requirementsText.text = LocalizationKeeper.Instance.Localize("buy_basic_weapons_text");
        }
        else if (InventoryBridge.Instance.GetCountOf("!Exploration") < 1f)
        {
            _requirementsText.gameObject.SetActive(true);
            _requirementsText.text = LocalizationKeeper.Instance.Localize("buy_exploration_text");
        }
        else if (InventoryBridge.Instance.GetCountOf("!banner") < 1f)
        {
            _requirementsText.gameObject.SetActive(true);
            _requirementsText.text = LocalizationKeeper.Instance.Localize("buy_banner_text");
        }
        else
        {
            _requirementsText.gameObject.SetActive(false);
        }
    }

    private void UpdateAvailability()
    {
        Expedition expedition = new Expedition();

        // The panel counts as affordable only when the expedition is possible and no requirement
        // message is showing.
        bool result = expedition.CheckPossibility() && !_requirementsText.IsActive();

        if (!result)
        {
            _buyRulesPanelBack.color = _cannotAffordPanelBackColor;
            if (_buyBtnBack!=null)
            {
                _buyBtnBack.sprite = _cannotAffordBuyBtnSprite;
                _buyBtnText.color = _cannotAffordBtnLabelColor;
            } 

            foreach (Image separator in Separators)
            {
                separator.color = _cannotAffordBtnLabelColor;
            }
        }
        else
        {
            _buyRulesPanelBack.color = _canAffordPanelBackColor;
            if (_buyBtnBack != null)
            {
                _buyBtnBack.sprite = _canAffordBuyBtnSprite;
                _buyBtnText.color = Color.white;
            }

            foreach (Image separator in Separators)
            {
                // The colour is RGB (240, 217, 138) scaled to the 0–1 range.
                separator.color = new Color(240f / 255f, 217f / 255f, 138f / 255f);
            }
        }
    }

    private void DeactivateNewItem()
    {
        PlayerData.Instance.ExpeditionUnlockedNewItem = true;
        newEffectIcon.Diactivate();
    }

    private void StartExpedition()
    {
        Expedition expedition = new Expedition();
        bool result = expedition.CheckPossibility();
        // When the expedition is not possible, nothing happens and the new marker stays.
        if (!result)
        {
            return;
        }

        DeactivateNewItem();

        // The simulation result decides the branch: a battle goes to battle selection, otherwise
        // found resources are listed.
        Expedition.Result expeditionResult = expedition.Simulate();
        if (expeditionResult.Battle)
        {
            _battleShower = new ExpeditionBattleShower(new ExpeditionBattleSystem());
            _battleShower.ShowBattleSelection();
        }
        else
        {
            ShowExpeditionResources(expeditionResult);
        }
    }

    private void ShowExpeditionResources(Expedition.Result result)
    {
        // The popup text is cleared first. Each amount is rounded to 2 decimals, so 3.14159 shows
        // as 3.14. The list always ends with an empty resource entry and scrolls to the bottom.
        BattleInfoPopup battleInfoPopup = PopupsController.Instance.Show(PopupsController.Type.BattleInfoPopup) as BattleInfoPopup;
        battleInfoPopup.SetText(string.Empty);

        if (!this.IsFoundReward(result))
        {
            battleInfoPopup.AddText("\nYour expedition returned empty-handed.\n");
        }
        else
        {
            battleInfoPopup.AddText("\nExpedition found:");
            
            foreach (RewardsKeeper.RewardResult rewardResult in result.FoundResources)
            {
                Resource resource = ResourcesKeeper.Instance.GetById(rewardResult.ItemId);
                float ammount = rewardResult.Amount;
                ammount = (float)Math.Round((double)ammount, 2);
                var resultData = new RewardResultData();
                resultData.Resource = resource;
                resultData.Ammount = ammount;
                battleInfoPopup.AddResource(resultData);
            }
        }
        battleInfoPopup.AddEmptyResource();
        battleInfoPopup.ScrollToBottom();
    }

    private bool IsFoundReward(Expedition.Result result)
    {
        // No resources, or a single "!expeditions" entry alone, counts as nothing found.
        int count = result.FoundResources.Count;

        if (count == 1 && result.FoundResources[0].ItemId == "!expeditions")
        {
            return false;
        }
        if (count == 0)
        {
            return false;
        }
        return true;
    }
}
