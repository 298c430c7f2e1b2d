/*
 * Shows a tech-tree branch. It draws a progress bar between the investment thresholds found among
 * rules on the "!"-prefixed item, and after a successful buy it grants a reward specific to the
 * branch. OnBuy takes a snapshot of knowledge before calling base OnBuy. The base method then
 * calls ShowBuyResult, which this class subscribes to in OnEnable, and OnShowBuyResult picks the
 * reward from techTreeType, which FillData sets.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

public class TreeTechHintPanelController : HintPanelController
{
    public Image ProgressBar;
    public Text Description;
    public Text ToNextLevelText;
    private Modification _modification;
    
    /// <summary>
    /// Holds "!" plus the shown Id. It is cleared on every enable.
    /// </summary>
    private string techTreeType = string.Empty;
    /// <summary>
    /// Knowledge held just before base OnBuy runs the effect; every reward formula uses this value.
    /// </summary>
    private float currentKnowledge = 0f;

    public override void OnEnable()
    {
        this.techTreeType = string.Empty;
        base.OnEnable();
        // Subscribed after base.OnEnable and removed in OnDisable, so repeated enabling does not
        // add a second handler.
        ShowBuyResult += OnShowBuyResult;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        ShowBuyResult -= OnShowBuyResult;
    }

    public override void FillData(Modification modification)
    {
        base.FillData(modification);
        _modification = modification;
        SetTreeTechType();

        string id = "!" + modification.Id;
        float currentInvestement = CharpSingleton<InventoryBridge>.
            Instance.GetCountOf(id);
        float nextInvestement = this.GetNeededInvestement(id, currentInvestement);
        float previousInvestement = GetPreviousInvestement(id, currentInvestement);
        // Progress is measured from the highest threshold below the current investment to the
        // lowest one above it. Example: thresholds 100 and 250 with an investment of 160 give
        // (160-100)/(250-100) = 0.4.
        float progress = (currentInvestement - previousInvestement) / (nextInvestement - previousInvestement);

        ProgressBar.fillAmount = progress;
        Description.text = CharpSingleton<LocalizationKeeper>.Instance.
            Localize(_modification.DescriptionLocId);
        // An English suffix follows the localized number.
        ToNextLevelText.text = CharpSingleton<LocalizationKeeper>.Instance.LocalizeNumber(
            nextInvestement - currentInvestement) + " knowledge to next tech";
    }

    public override void OnBuy()
    {
        this.currentKnowledge = CharpSingleton<InventoryKeeper>.Instance.GetCountOf("knowledge");
        base.OnBuy();
    }

    public void OnShowBuyResult(bool result)
    {
        if (result)
        {
            AddTechReward();
        }
    }

    /// <summary>
    /// Returns the smallest rule GetAmount strictly above the current investment, or float.MaxValue
    /// when no rule qualifies.
    /// </summary>
    private float GetNeededInvestement(string id, float currentInvestement)
    {
        float min = float.MaxValue;
        foreach (Rule rule in CharpSingleton<RulesKeeper>.Instance)
        {
            if (rule.ResourceId == id)
            {
                float amount = rule.GetAmount();
                if (amount > currentInvestement)
                {
                    if (amount < min)
                    {
                        min = amount;
                    }
                }
            }
        }
        return min;
    }

    /// <summary>
    /// Returns the largest rule Amount strictly below the current investment, or 0 when no rule
    /// qualifies.
    /// </summary>
    private float GetPreviousInvestement(string id, float currentInvestement)
    {
        float max = 0f;
        foreach (Rule rule in CharpSingleton<RulesKeeper>.Instance)
        {
            if (rule.ResourceId == id && rule.Amount < currentInvestement && rule.Amount > max)
            {
                max = rule.Amount;
            }
        }

        return max;
    }

    /// <summary>
    /// Any non-negative rule amount makes this return null, which stops the base UpdateEffects
    /// before it updates any list. Only rule lists that are all negative, including empty ones, go
    /// through.
    /// </summary>
    protected override List<Rule> RulePostProcess(List<Rule> rules)
    {
        foreach (Rule rule in rules)
        {
            if (rule.Amount >= 0f)
            {
                return null;
            }
        }
        return base.RulePostProcess(rules);
    }

    protected override void UpdateSeparatorsLength(Text textlabel)
    {
        // no need to resize width
    }

    /// <summary>
    /// The stored type is kept when it already contains the Id as a substring; otherwise it becomes
    /// "!" plus the Id. Example: "!Military" stays for Id "Military".
    /// </summary>
    private void SetTreeTechType()
    {
        if (string.IsNullOrEmpty(this.techTreeType) || !this.techTreeType.Contains(this._modification.Id))
        {
            this.techTreeType = "!" + this._modification.Id;
        }
    }

    /// <summary>
    /// Only the three branch ids grant a reward; any other type grants nothing.
    /// </summary>
    private void AddTechReward()
    {
        switch (this.techTreeType)
        {
            case "!Military":
                this.MilitaryReward();
                break;
            case "!Economy":
                this.EconomyReward();
                break;
            case "!Science":
                this.ScienceReward();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Both attack and "!hp" receive 2k / (level + k/2 + 100000), where k is knowledge before the
    /// buy and the level is read after the buy. Example: k 1000 and level 10 give 2000/100510 ≈
    /// 0.0199. A level above the unlock step adds one mastery unlock and adds a tenth of the step
    /// to the step itself.
    /// </summary>
    private void MilitaryReward()
    {
        float techLevel = CharpSingleton<InventoryKeeper>.Instance.GetCountOf("!Military");
                float attackReward = (this.currentKnowledge * 2f) / (techLevel + (this.currentKnowledge / 2) + 100000f);
                float healtReward = (this.currentKnowledge * 2f) / (techLevel + (this.currentKnowledge / 2) + 100000f);
                CharpSingleton<InventoryBridge>.Instance.AddToInventory("attack", attackReward);
                CharpSingleton<InventoryBridge>.Instance.AddToInventory("!hp", healtReward);
                float nextMilitaryUnlockStep = CharpSingleton<InventoryKeeper>.Instance.GetCountOf("!MilitaryNextUnlockStep");
                if (techLevel > nextMilitaryUnlockStep)
                {
                    CharpSingleton<InventoryBridge>.Instance.AddToInventory("!MilitaryMasteryTechUnlocked", 1f);
                    CharpSingleton<InventoryBridge>.Instance.AddToInventory("!MilitaryNextUnlockStep", nextMilitaryUnlockStep * 0.1f);
                }
    }

    /// <summary>
    /// "!global" receives 200k / (k + 2·level + 200000). Example: k 1000 and level 0 give
    /// 200000/201000 ≈ 0.995. The unlock step works as in the military reward.
    /// </summary>
    private void EconomyReward()
    {
        float techLevel = CharpSingleton<InventoryKeeper>.Instance.GetCountOf("!Economy");
                float globalRewardValue = 200f * currentKnowledge / (currentKnowledge + (2f * techLevel) + 200000f);
                CharpSingleton<InventoryBridge>.Instance.AddToInventory("!global", globalRewardValue);
                float nextEconomicsUnlockStep = CharpSingleton<InventoryKeeper>.Instance.GetCountOf("!EconomicsNextUnlockStep");
                if (techLevel > nextEconomicsUnlockStep)
                {
                    CharpSingleton<InventoryBridge>.Instance.AddToInventory("!EconomicsMasteryTechUnlocked", 1f);
                    CharpSingleton<InventoryBridge>.Instance.AddToInventory("!EconomicsNextUnlockStep", nextEconomicsUnlockStep * 0.1f);
                }
    }

    /// <summary>
    /// "!crafting_bonus" receives 300k / (2·level + k + 200000) / 100. Example: k 1000 and level 0
    /// give about 0.0149. The unlock step works as in the military reward.
    /// </summary>
    private void ScienceReward()
    {
        float techLevel = CharpSingleton<InventoryKeeper>.Instance.GetCountOf("!Science");
                float craftingBonusReward = 300f * currentKnowledge / (techLevel * 2f + currentKnowledge + 200000f) / 100f;
                CharpSingleton<InventoryBridge>.Instance.AddToInventory("!crafting_bonus", craftingBonusReward);
                float nextScienceUnlockStep = CharpSingleton<InventoryKeeper>.Instance.GetCountOf("!ScienceNextUnlockStep");
                if (techLevel > nextScienceUnlockStep)
                {
                    CharpSingleton<InventoryBridge>.Instance.AddToInventory("!ScienceMasteryTechUnlocked", 1f);
                    CharpSingleton<InventoryBridge>.Instance.AddToInventory("!ScienceNextUnlockStep", nextScienceUnlockStep * 0.1f);
                }
    }
}
