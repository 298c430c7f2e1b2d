/*
 * Shows one Modification in a hint panel and lets the player buy it, boost it or switch it on and
 * off. FillData is the entry point: it stores the modification, marks it selected, writes the name
 * and description, splits its effects into an accumulation list (non-negative amounts) and a
 * spending list, builds the buy-rule list, and updates the activation toggle, the affordability
 * colors and the boost panel. While the panel is enabled, every inventory addition refills it with
 * the stored modification. OnBuy applies the effect, runs the success steps, may switch to another
 * activatable modification with the same Id, and refills. Subclasses change behaviour through the
 * virtual FillData, OnBuy, GetOnceEffects, RulePostProcess and UpdateSeparatorsLength.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Окно: подсказка для улучшения
/// </summary>
public class HintPanelController : MonoBehaviour
{
    

    /// <summary>
    /// Called at the end of every OnBuy with whether TryDoEffect succeeded. It is protected, so
    /// only subclasses can subscribe, and it is skipped while null.
    /// </summary>
    protected Action<bool> ShowBuyResult;
    /// <summary>
    /// Receives the shown modification's Id after a successful buy, through GetUnlocks. OnEnable
    /// adds the navigation panel's handler and OnDisable removes it.
    /// </summary>
    public Action<string> OpensNewItems;

    #region UIElements
    public Text ModificatorNameLabel;
    public Text ModificatorDescriptionLabel;
    public ModificationEffectsList accumEffectLabelsList;
    public ModificationEffectsList spendEffectLabelsList;

   

    public ModificationBuyRulesList BuyRulesList;
    public BoostPanel BoostPanel;
    public Toggle ActivationToggle;
    /// <summary>
    /// When true, the activation toggle stays visible even with an empty spending list, as long as
    /// the "!"-prefixed companion item has a count above zero.
    /// </summary>
    public bool ActivationToggleShouldBeActive;
    public GameObject EffectLabelPrefab;
    public GameObject BuyRulePrefab;

    public GridCellsStretcher[] gridCellsStretchers;
    public List<Image> Separators;
    public RectTransform Note;
    public Text NoteText;
    #endregion

    /// <summary>
    /// Reports the boost panel's own active flag, and false when no panel is assigned.
    /// </summary>
    public bool BoostActive
    {
        get
        {
            if (BoostPanel != null)
            {
                return this.BoostPanel.gameObject.activeSelf;
            }
            return false;
        }
    }

    /// <summary>
    /// OnBuy calls BuySuccess on this without a null check, so it must be assigned before any buy
    /// can succeed.
    /// </summary>
    public IQueryObjectSetter BuyItemSetter 
    {
        get; 
        set;
    }

    #region Systemic

    /// <summary>
    /// Set only for the duration of the SetActive call in ActivateClicked, so a call that arrives
    /// while that call is still running is ignored.
    /// </summary>
    private bool _isActivationProcessing;

    /// <summary>
    /// The modification on display. FillData sets it and OnBuy may replace it. OnBuy, OnBoost and
    /// ActivateClicked dereference it directly, so FillData must run before any of them; UpdateView
    /// checks it for null.
    /// </summary>
    protected Modification _showedModification;
    /// <summary>
    /// True when ShowDescriptionRuleId is "alwaysShow". It suppresses the description, bypasses the
    /// rule check on repeating effects, forces production availability and the activation toggle
    /// on, and is passed on to the effect lists.
    /// </summary>
    private bool _isAlwaysShow;

    [SerializeField]
    private ProductionAndConsumptionItem prodAndConsumptItem;

    [SerializeField]
    protected Animator buyButtonAnim;

    [SerializeField]
    protected Image _buyRulesPanelBack;
    [SerializeField]
    protected Image _buyBtnBack;
    [SerializeField]
    protected Text _buyBtnText;
    [SerializeField]
    protected Sprite _canAffordBuyBtnSprite;
    [SerializeField]
    protected Sprite _cannotAffordBuyBtnSprite;
    [SerializeField]
    protected Color _cannotAffordBtnLabelColor = Color.grey;
    [SerializeField]
    protected Color _canAffordPanelBackColor = Color.grey;
    [SerializeField]
    protected Color _cannotAffordPanelBackColor = Color.grey;

    /// <summary>
    /// Cached in Awake and read by StretchByWidth.
    /// </summary>
    private RectTransform rectTransComponent;
    private RectTransform rootRectTransComponent;

    /// <summary>
    /// Unity runs Awake before OnEnable on the same object, so these references exist by the time
    /// OnEnable calls StretchByWidth.
    /// </summary>
    private void Awake()
    {
        rectTransComponent = GetComponent<RectTransform>();
        rootRectTransComponent = rectTransComponent.root.GetComponent<RectTransform>();
    }

    
    /// <summary>
    /// Overrides must call base so that these subscriptions stay paired with the removals in
    /// OnDisable. Otherwise UpdateView would stay registered on the inventory after the panel is
    /// hidden.
    /// </summary>
    public virtual void OnEnable()
    {
        StretchByWidth();
        CharpSingleton<InventoryBridge>.Instance.OnAddItem.AddListener(UpdateView);

        OpensNewItems += Analytics.MonoSingleton<NavigationPanel>.Instance.OnOpensNewItems;
        
    }

    public virtual void OnDisable()
    {
        CharpSingleton<InventoryBridge>.Instance.OnAddItem.RemoveListener(UpdateView);

        OpensNewItems -= Analytics.MonoSingleton<NavigationPanel>.Instance.OnOpensNewItems;
        
    }

    /// <summary>
    /// Gives every stretcher in the array the same viewport width.
    /// </summary>
    public void InitGridCellsStretchersWidth(float width)
    {
        for (int i=0; i<gridCellsStretchers.Length; i++)
        {
            gridCellsStretchers[i].viewportWidth = width;
        }
    }

    /// <summary>
    /// Does nothing when no handler is attached.
    /// </summary>
    protected void GetUnlocks()
    {
        if (OpensNewItems != null)
        {
            Debug.Log("GetUnlocks: " + _showedModification.Id);
            OpensNewItems(_showedModification.Id);
        }
    }

    public virtual void OnBuy()
    {
        // Only "Legacy" modifications pass true to TryDoEffect; every other type passes false.
        bool forward = _showedModification.ModificationType.Equals("Legacy");

        bool showBuyResult = _showedModification.TryDoEffect(forward);

        // The success steps also require buyButtonAnim to be assigned. Without it, a successful
        // buy skips unlocks, purchase logging, the animation, quests, sound and saving, but the
        // refill and ShowBuyResult below still run.
        if (showBuyResult && buyButtonAnim!= null)
        {
            GetUnlocks();
            AddPurchaseEvent();
            buyButtonAnim.SetTrigger ("Buy");
            BuyItemSetter.BuySuccess ();
            CharpSingleton<InventoryBridge>.Instance.CheckCompletedQuests();
            UnitySingleton<AppAudioSource>.Instance.PlayModifiicationSound(_showedModification.ModificationType);
            Debug.Log("Hint.BuySuccess.ProgressSave.");
            // Saving comes last, after the effect, the purchase event and the quest check have all
            // changed player state.
            CharpSingleton<PlayerData>.Instance.SelfSave();
        }
        
        // Once the shown modification can no longer be activated, a Tech type first opens a
        // NewTechPopup for it. The panel then switches to the first modification with the same Id
        // that can still be activated, and keeps the current one if there is none.
        if (!_showedModification.CanActivate())
        {
            if (_showedModification.ModificationType.Equals("Tech"))
            {
                NewTechPopup newTechPopup = UnitySingleton<PopupsController>.Instance.Show(PopupsController.Type.NewTechPopup) as NewTechPopup;
                newTechPopup.SetupPopup(_showedModification);
            }
            Modification modificationForView = CharpSingleton<ModificationsKeeper>.Instance
                .GetAllById(_showedModification.Id)
                .FirstOrDefault(p => p.CanActivate());

            if (modificationForView != null)
            {
                _showedModification = modificationForView;
            }
        }
        // The panel refills even after a failed buy, so costs and affordability colors always
        // reflect current resources.
        FillData(_showedModification);

        if (ShowBuyResult != null)
        {
             ShowBuyResult(showBuyResult);
        }

        // The Id is checked after the possible switch above. Invoke finds the method by its name
        // string after one second, so renaming SendeBuyFontaneMessage breaks this call.
        if (_showedModification.Id == "fountain")
        {
            Invoke("SendeBuyFontaneMessage", 1f); 
        }
    }

    private void SendeBuyFontaneMessage()
    {
        CharpSingleton<InventoryBridge>.Instance.IsFountainBuy = true;
    }

    /// <summary>
    /// Opens the boost popup for the shown modification and then refills the panel at once, so the
    /// boost panel reflects the state at that moment.
    /// </summary>
    public virtual void OnBoost()
    {
        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();

        BoostEnablePopup boostWindow = UnitySingleton<PopupsController>.Instance.Show (
            PopupsController.Type.BoostEnablePopup) as BoostEnablePopup;
        boostWindow.Setup(_showedModification);
        
        FillData(_showedModification);
    }

    /// <summary>
    /// Passes the toggle value to the inventory for the shown modification's Id.
    /// </summary>
    public void ActivateClicked(bool active)
    {
        if (_isActivationProcessing)
        {
            return;
        }

        _isActivationProcessing = true;

        CharpSingleton<InventoryBridge>.Instance.SetActive(_showedModification.Id, active);

        _isActivationProcessing = false;
    }

    #endregion

    #region UI Methods

    /// <summary>
    /// _isAlwaysShow must be set before UpdateText and UpdateEffects, because both read it.
    /// UpdateText returns true only when a description is shown and effects are not forced, and
    /// that result decides whether accumulation effects get listed.
    /// </summary>
    public virtual void FillData(Modification modification)
    {
        _showedModification = modification ;
        this._isAlwaysShow = this._showedModification.ShowDescriptionRuleId.Equals("alwaysShow");

        SelectedModificationHolder.Select (_showedModification);
        bool showText = UpdateText(_showedModification);

        UpdateEffects (_showedModification, showText);
        UpdateAvailability(_showedModification);
        UpdateBoostPanel(_showedModification);
    }

    /// <summary>
    /// Logs a purchase only for Building, Facilities and Tech types, with amount 1 and the local
    /// time as text.
    /// </summary>
    private void AddPurchaseEvent()
    {
        if (_showedModification.ModificationType == "Building" || _showedModification.ModificationType == "Facilities" || _showedModification.ModificationType == "Tech")
        {
            PurchaseEventKeeper purchase = new PurchaseEventKeeper();
            purchase.PurchaseName = _showedModification.Id;
            purchase.PurchaseType = _showedModification.ModificationType;
            purchase.TimeStamp = DateTime.Now.ToString();
            purchase.Ammount = 1.0f;
            CharpSingleton<PlayerData>.Instance.AddInGamePurchaseEvent(purchase);
        }
    }

    /// <summary>
    /// Reads one timestamp so that the availability check and the active check agree. The panel
    /// shows while a boost is available or still running.
    /// </summary>
    private void UpdateBoostPanel(Modification modification)
    {
        if (this.BoostPanel != null)
        {
            DateTime currTime = DateTime.Now;
            bool isBoostActive = modification.IsBoostActive(currTime);
            
            this.BoostPanel.SetActive(modification.IsBoostAvailable(currTime) || isBoostActive);
            this.BoostPanel.SetBoostActive(isBoostActive, modification);
        }
    }

    protected void UpdateEffects(Modification modification, bool showText)
    {
        // The effects applied once when the modification is bought, with "NotShow" entries already
        // removed.
        List<Effect> onceEffects = GetOnceEffects(modification);

        // Repeating effects come from a companion modification whose Id is this Id prefixed with
        // "!", so Id "X" looks up "!X". When there is no companion, repeatingEffects stays null
        // and the note is hidden.
        Modification repeadingModification = CharpSingleton<ModificationsKeeper>.Instance.GetById(
            "!" + modification.Id);

        List<Effect> repeatingEffects = null;
        if (repeadingModification != null)
        {
            repeatingEffects = CharpSingleton<EffectsKeeper>.Instance.GetAllById(repeadingModification.ActivationEffectId);
        }
        
        // A null result from RulePostProcess stops the update here, leaving the effect lists,
        // toggle, buy rules and note exactly as the previous fill left them.
        List<Rule> buyRules = Rule.CreateRuleListFromRules(onceEffects);
        buyRules = RulePostProcess(buyRules);
        
        if (buyRules == null)
        {
            return;
        }

        accumEffectLabelsList.ElementPrefab = EffectLabelPrefab;
        spendEffectLabelsList.ElementPrefab = EffectLabelPrefab;

        UIQueryResult accumRes = new UIQueryResult();
        UIQueryResult spendRes = new UIQueryResult();


        // Once effects go in first and repeating effects are appended after them, into the same
        // two results.
        GetResChange(buyRules, onceEffects, accumRes, spendRes);
        AddRepeatEffects(repeatingEffects, accumRes, spendRes);

        // When the description is shown, the accumulation list is not filled here; it is cleared
        // further down, and itemsCount stays 0, so accumulation availability then depends only on
        // _isAlwaysShow.
        int itemsCount = 0;
        if (!showText)
        {
            itemsCount = accumEffectLabelsList.ProcessQueryResultSendItemsCount(accumRes, this._isAlwaysShow);
        }

        // The spending list is always refreshed, whether or not the description is shown.
        spendEffectLabelsList.ProcessQueryResult(spendRes, this._isAlwaysShow);
        if (prodAndConsumptItem != null)
        {
            prodAndConsumptItem.SetAvailability((itemsCount > 0 || this._isAlwaysShow), (spendRes.Items.Count > 0 || this._isAlwaysShow));
        }

        // The toggle reads spendRes, so it has to run after spendRes is filled. It also sets the
        // active state of all three lists.
        UpdateActivationToggle(modification, spendRes);
        UpdateBuyRules(buyRules);
        if (showText)
        {
            // An empty result clears the accumulation labels while the description takes their
            // place.
            accumEffectLabelsList.ProcessQueryResult(new UIQueryResult());
        }
        UpdateNote(repeatingEffects);
    }

    /// <summary>
    /// Shows the first repeating-effect note whose localized text is not empty. An effect whose
    /// localization is empty leaves noteText empty, so the loop moves on to the next one. The note
    /// is hidden when nothing is found or when there are no repeating effects.
    /// </summary>
    private void UpdateNote(List<Effect> repeatEffects)
    {
        if (Note != null)
        {
            if (repeatEffects != null)
            {
                // Moving the note to last sibling places it after all other children in layout
                // order.
                Note.SetAsLastSibling();
                string noteText = string.Empty;
                foreach (Effect eff in repeatEffects)
                {
                    if (!string.IsNullOrEmpty(eff.Note))
                    {
                        noteText += CharpSingleton<LocalizationKeeper>.Instance.Localize(eff.Note);
                        if (!string.IsNullOrEmpty(noteText))
                        {
                            break;
                        }
                    }
                }

                NoteText.text = noteText;
                Note.gameObject.SetActive(!string.IsNullOrEmpty(noteText));
            }
            else
            {
                Note.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Identity by default. An override that returns null makes UpdateEffects stop before touching
    /// any list.
    /// </summary>
    protected virtual List<Rule> RulePostProcess(List<Rule> rules)
    {
        return rules;
    }

    /// <summary>
    /// ToList makes a new list, so RemoveAll does not change the list held by EffectsKeeper.
    /// Effects whose ShowNote equals "NotShow" are dropped, and effects with a null ShowNote are
    /// kept.
    /// </summary>
    protected virtual List<Effect> GetOnceEffects(Modification modification)
    {
        List<Effect> result = CharpSingleton<EffectsKeeper>.Instance.GetAllById(modification.ActivationEffectId).ToList();

        result.RemoveAll(x=> x.ShowNote!=null && x.ShowNote.CompareTo("NotShow") == 0);

        return result;
    }

    /// <summary>
    /// The name is always written. The description shows only when the label exists,
    /// DescriptionLocId is set, _isAlwaysShow is false, either no rule id is given or all its rules
    /// pass, and the localized text is not empty. The label's parent is toggled along with it.
    /// </summary>
    private bool UpdateText(Modification modification)
    {
        ModificatorNameLabel.text = CharpSingleton<LocalizationKeeper>.Instance.Localize(modification.NameLocId);
        UpdateSeparatorsLength(ModificatorNameLabel);
        bool showDescr = false;
        if (ModificatorDescriptionLabel != null)
        {
            if (!string.IsNullOrEmpty(modification.DescriptionLocId) && !_isAlwaysShow)
            {
                string showDescRuleId = modification.ShowDescriptionRuleId;
                if (string.IsNullOrEmpty(showDescRuleId) || CharpSingleton<RulesKeeper>.Instance.CheckAllRules(showDescRuleId))
                {
                    ModificatorDescriptionLabel.text = CharpSingleton<LocalizationKeeper>.Instance.LocalizeDesrLogic(modification.DescriptionLocId);
                    showDescr = !string.IsNullOrEmpty(ModificatorDescriptionLabel.text);
                }
            }

            ModificatorDescriptionLabel.gameObject.SetActive(showDescr);
            ModificatorDescriptionLabel.transform.parent.gameObject.SetActive(showDescr);
        }

        // Example: with a visible description and ForceShowEffects "TRUE", this returns false, so
        // effects are listed next to the description.
        bool showText = showDescr && (modification.ForceShowEffects == "FALSE" ||
                                      string.IsNullOrEmpty(modification.ForceShowEffects));
        
        return showText;
    }

    /// <summary>
    /// Empty hook, called right after the name label is set, so overrides can size separators to
    /// the name.
    /// </summary>
    protected virtual void UpdateSeparatorsLength(Text textlabel)
    {
    }

    /// <summary>
    /// Each once effect whose rules pass is cloned and sorted by the sign of its amount. It is
    /// skipped when its target already appears as a buy rule, unless it targets MaxCount.
    /// </summary>
    private void GetResChange(List<Rule> buyRules,
                              List<Effect> onceEffects, 
                             UIQueryResult accumRes, 
                             UIQueryResult spendRes)
    {
        foreach (Effect eff in onceEffects)
        {
            if (!CharpSingleton<RulesKeeper>.Instance.CheckAllRules(eff.RuleId))
            {
                continue;
            }
            // Working on a clone keeps the bonus scaling below from changing the effect held by
            // EffectsKeeper.
            Effect cloneEffect = CloneEffect(eff);
     
            bool ruleAlreadyContainsResource = false;

            if (buyRules != null)
            {
                foreach (Rule rule in buyRules)
                {
                    // This stops a resource that is already shown as a cost from also appearing as
                    // an effect.
                    if (rule.ResourceId == eff.TargetId && !eff.TargetAttribute.Equals("MaxCount"))
                    {
                        ruleAlreadyContainsResource = true;
                        break;
                    }
                }
            }
           
            if (!ruleAlreadyContainsResource)
            {
                if (IsAccumulationResource(cloneEffect))
                {
                    // Health and attack are scaled for display. Example: health 10 with a bonus of
                    // 1.5 is listed as 15.
                    if (cloneEffect.TargetId == "health")
                    {
                        cloneEffect.TargetAmount *= BattleSystem.GetHealthBonusStatic();
                    }
                    if (cloneEffect.TargetId == "attack")
                    {
                        cloneEffect.TargetAmount *= BattleSystem.GetPowerBonus();
                    }
                    accumRes.Items.Add(cloneEffect);
                }
                else
                {
                    spendRes.Items.Add(cloneEffect);
                }
            }
        }
    }

    /// <summary>
    /// Repeating effects are added as they are, without cloning or bonus scaling.
    /// </summary>
    private void AddRepeatEffects(List<Effect> repeatEffects,
        UIQueryResult accumRes,
        UIQueryResult spendRes)
    {
        if (repeatEffects != null)
        {
            foreach (Effect eff in repeatEffects)
            {
                // With _isAlwaysShow set, an effect is listed even when its rules fail.
                if (!CharpSingleton<RulesKeeper>.Instance.CheckAllRules(eff.RuleId) 
                    && !this._isAlwaysShow)
                {
                    continue;
                }
                if (IsAccumulationResource(eff))
                {
                    accumRes.Items.Add(eff);
                }
                else
                {
                    spendRes.Items.Add(eff);
                }
            }
        }
    }

    /// <summary>
    /// Rules with zero amount are left out. The list is still processed when buyRules is null,
    /// which clears it with an empty result.
    /// </summary>
    private void UpdateBuyRules(List<Rule> buyRules)
    {
        BuyRulesList.ElementPrefab = BuyRulePrefab;
        UIQueryResult ingredientsQueryRes = new UIQueryResult();
        if (buyRules != null)
        {
            foreach (Rule rule in buyRules)
            {
                if (rule.Amount != 0f)
                {
                    ingredientsQueryRes.Add(rule);

                }
            }
        }
        BuyRulesList.ProcessQueryResult(ingredientsQueryRes);
    }

    private void UpdateActivationToggle(Modification modification, UIQueryResult spendRes)
    {
        
        if (ActivationToggle != null)
        {
            // && binds tighter than ||. The toggle hides when the "!" companion count is 0 or
            // less, or when the spending list is empty while neither
            // ActivationToggleShouldBeActive nor _isAlwaysShow is set.
            if (CharpSingleton<InventoryBridge>.Instance.GetCountOf("!" + this._showedModification.Id) <= 0f || spendRes.Items.Count == 0 && !ActivationToggleShouldBeActive && !this._isAlwaysShow)
            {
                ActivationToggle.gameObject.SetActive(false);
                return;
            }

            ActivationToggle.gameObject.SetActive(true);

            bool isActive = CharpSingleton<InventoryBridge>.Instance.IsActive("!" + modification.Id);
            // isOn is assigned only when it differs, so an unchanged state is not written again.
            if (isActive != ActivationToggle.isOn)
            {
                ActivationToggle.isOn = isActive;
            }
            this.BuyRulesList.SetListActive(isActive);
            this.accumEffectLabelsList.SetListActive(isActive);
            this.spendEffectLabelsList.SetListActive(isActive);
        }
    }

    /// <summary>
    /// CanUse checks the current effect results, and the result picks one of two color sets. In the
    /// cannot-afford set, the grey label color is also used for the separators and the production
    /// item.
    /// </summary>
    protected void UpdateAvailability(Modification modification)
    {
        if (!modification.CanUse (modification.GetEffectResults ()))
        {
            ChangeColors(
                _cannotAffordPanelBackColor, _cannotAffordBtnLabelColor,
                _cannotAffordBuyBtnSprite, _cannotAffordBtnLabelColor, _cannotAffordBtnLabelColor);
        }
        else
        {
            ChangeColors(
                _canAffordPanelBackColor, Color.white, _canAffordBuyBtnSprite,
                new Color(0.941176470588235f, 0.850980392156863f, 0.541176470588235f), _canAffordPanelBackColor);
        }
    }

    /// <summary>
    /// _buyRulesPanelBack is written unconditionally, so it must be assigned. The button sprite and
    /// text change only when _buyBtnBack is present.
    /// </summary>
    private void ChangeColors(Color buyRulesColor, Color buyBtnColor, Sprite buyBtnSprite, Color separatorColor, Color productionColor)
    {
        _buyRulesPanelBack.color = buyRulesColor;
        if (_buyBtnBack != null)
        {
            _buyBtnBack.sprite = buyBtnSprite;
            _buyBtnText.color = buyBtnColor;
        }
        foreach (Image im in Separators)
        {
            im.color = separatorColor;
        }
        if (prodAndConsumptItem != null)
        {
            prodAndConsumptItem.SetColor(productionColor);
        }
    }

    /// <summary>
    /// Copies only the listed fields; RuleId and Note, which this class reads elsewhere, are not
    /// copied. The "~" prefix keeps the clone's Id different from its source.
    /// </summary>
    private static Effect CloneEffect(Effect eff)
    {
        return new Effect
        {
            DebugDescription = eff.DebugDescription,
            TargetId = eff.TargetId,
            TargetAttribute = eff.TargetAttribute,
            TargetAmount = eff.TargetAmount,
            ResultType = eff.ResultType,
            DescriptionLocId = eff.DescriptionLocId,
            Id = "~" + eff.Id,
            ShowNote = eff.ShowNote
        };
    }

    /// <summary>
    /// A zero amount counts as accumulation.
    /// </summary>
    private bool IsAccumulationResource(Effect eff)
    {
        return eff.TargetAmount >= 0;
    }

    /// <summary>
    /// Sets the width to the root's width, keeping the current anchors, then moves the world x
    /// position to 0.
    /// </summary>
    private void StretchByWidth()
    {
        rectTransComponent.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rootRectTransComponent.rect.width);
        Vector3 pos = rectTransComponent.position;
        pos.x = 0f;
        rectTransComponent.position = pos;
    }
    #endregion
    /// <summary>
    /// The added item itself is ignored; any addition refills the panel with the stored
    /// modification.
    /// </summary>
    protected virtual void UpdateView(KeeperItem item)
    {
        if (this._showedModification != null)
        {
            this.FillData(this._showedModification);
        }
    }
}
