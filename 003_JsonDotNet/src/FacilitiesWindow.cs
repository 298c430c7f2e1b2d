/*
 * Energy panel for facility modifications. Start caches, for each modification of type
 * "FacilitiesGetted", its owned count and the energy amount from its activation effects. Every
 * frame, Update refreshes those counts, adds the active producers and the active consumers into
 * two totals, scales and rounds them, and writes the production, consumption, storage and capacity
 * labels plus a fill bar for stored energy against maximum energy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.UI;

public class FacilitiesWindow : ModificationWindowBehaviour
{
    /// <summary>
    /// Filled in Start; Update loops over it each frame to find ids, so Start must run before the
    /// first Update.
    /// </summary>
    private List<Modification> _facilities = new List<Modification>();
    /// <summary>
    /// One cache entry per facility with the same Id, looked up again by Id in Update.
    /// </summary>
    private List<FacilitiInfo> _facilitiInfoList = new List<FacilitiInfo>();

    public Text EnergyCountLabel;
    public Text EnergyInfoLabel;

    public Text productionTitle;
    public Text consuptionTitle;
    public Text capacityTitle;

    public Text productionValue;
    public Text consuptionValue;
    public Text capacityValue;

    public Text storageValue;
    public Image ProductionImage;

    void Start()
    {
        _facilities = ModificationsKeeper.Instance.FindAllFor(x => x.ModificationType.Equals("FacilitiesGetted"));

        foreach (var item in _facilities)
        {
            var facilitiInfo = new FacilitiInfo();
            facilitiInfo.Id = item.Id;
            facilitiInfo.Count = InventoryBridge.Instance.GetCountOf(facilitiInfo.Id);
            // Only effects that target "energy" count; if more than one does, the last one's
            // amount wins.
            var effects = EffectsKeeper.Instance.GetAllById(item.ActivationEffectId);
            foreach (var effect in effects)
            {
                if (effect.TargetId.Equals("energy"))
                {
                    facilitiInfo.EnergyEffect = effect.TargetAmount;
                }
            }
            // A positive energy amount marks a producer; zero or negative counts as a consumer.
            facilitiInfo.product = facilitiInfo.EnergyEffect > 0;
            _facilitiInfoList.Add(facilitiInfo);
        }
    }

    void Update()
    {
        var energyCount = InventoryBridge.Instance.GetCountOf("energy");
        EnergyCountLabel.text = LocalizationKeeper.Instance.Localize("EnergyHeader", energyCount);
        var productionCount = 0.0f;
        var consuptionCount = 0.0f;
        var capacity = InventoryBridge.Instance.GetMaxCountOf("energy");

        // Counts can change while the panel is open, so they are read again every frame and not
        // only in Start.
        foreach (var item in _facilities)
        {
            var count = InventoryBridge.Instance.GetCountOf(item.Id);
            var facilitiInfo = _facilitiInfoList.Find(x => x.Id.Equals(item.Id));
            facilitiInfo.Count = count;
        }

        foreach (var facilitiInfo in _facilitiInfoList)
        {
            // Facilities that are not active add to neither total.
            if (facilitiInfo.product && InventoryBridge.Instance.IsActive(facilitiInfo.Id))
            {
                productionCount += facilitiInfo.EnergyEffect * facilitiInfo.Count;
            }
            else if(InventoryBridge.Instance.IsActive(facilitiInfo.Id))
            {
                // Consumers add their own EnergyEffect, so their sign carries into the consumption
                // total unchanged.
                consuptionCount += facilitiInfo.EnergyEffect * facilitiInfo.Count;
            }
        }
        productionTitle.text = "PRODUCTION:".ToString();
        consuptionTitle.text = "CONSUMPTION:".ToString();
        capacityTitle.text = "STORAGE:".ToString();

        // Both totals are multiplied by the fixed factor 14.4 before rounding and display.
        var pC = productionCount * 14.4f;
        var cC = consuptionCount * 14.4f;

        pC = CheckRound(pC);
        cC = CheckRound(cC);

        // Production and consumption are formatted with the invariant culture and always show two
        // decimals; the capacity and storage lines below use the current culture.
        productionValue.text = string.Format(CultureInfo.InvariantCulture, "+{0:0.00} MWh", pC);
        consuptionValue.text = string.Format(CultureInfo.InvariantCulture, "{0:0.00} MWh", cC);
        capacityValue.text = string.Format("+{0} kWh", capacity);
        storageValue.text = string.Format("{0} kWh", energyCount.ToString("f"));
        
        // A zero capacity would make the division meaningless, so the bar is emptied instead.
        ProductionImage.fillAmount = !capacity.Equals(0) ? energyCount/capacity: 0;
    }

    /// <summary>
    /// Rounds positive values to the nearest whole number and leaves the rest as they are. For
    /// example, 2.7 gives round 3, and 3 - 2.7 = 0.3 &lt; 0.5, so it returns 3. For -2.7 it gets 3
    /// - (-2.7) = 5.7, so -2.7 is returned unchanged. A value like 0.3 rounds to 0 and is returned
    /// as 0.3. Because Mathf.Round rounds halves to even, 3.5 gives 4, and 4 - 3.5 = 0.5 is not
    /// below 0.5, so 3.5 is kept.
    /// </summary>
    private float CheckRound(float value)
    {
        float finalValue = 0;
        var roundValue = Mathf.Round(Mathf.Abs(value));

        if (roundValue.Equals(0))
        {
            return value;
        }
        
        finalValue = roundValue - value < 0.5f ? roundValue : value;

        return finalValue;
    }

    protected override string GetTextId()
    {
        return "facilities_info";
    }

    /// <summary>
    /// Per-facility cache: the owned count, the energy amount of one unit, and whether the facility
    /// produces energy.
    /// </summary>
    private class FacilitiInfo
    {
        public string Id;
        public float Count;
        public float EnergyEffect;
        public bool product;
    }
}
