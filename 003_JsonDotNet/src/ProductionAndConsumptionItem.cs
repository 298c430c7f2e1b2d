/*
 * Shows localized production and consumption labels, each enabled on its own, in a tint set by
 * SetColor; an optional HorizontalLayoutGroup on the same object is disabled when both labels are
 * hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProductionAndConsumptionItem : MonoBehaviour
{
    [SerializeField] private Text production;
    [SerializeField] private Text consumption;
    private HorizontalLayoutGroup layoutGroup;

    private readonly string productionLoc = "Production_loc";
    private readonly string consumptionLoc = "Consumption_loc";

    private void Awake()
    {
        layoutGroup = GetComponent<HorizontalLayoutGroup>();
    }

    public void SetColor(Color color)
    {
        production.color = color;
        consumption.color = color;
    }

    public void SetAvailability(bool isProduction, bool isConsumption)
    {
        // Texts are localized again on every call, so the labels follow the current language.
        production.text = CharpSingleton<LocalizationKeeper>.Instance.Localize(productionLoc);
        consumption.text = CharpSingleton<LocalizationKeeper>.Instance.Localize(consumptionLoc);

        production.enabled = isProduction;
        consumption.enabled = isConsumption;

        UpdateLayoutGroup(isProduction, isConsumption);
    }

    private void UpdateLayoutGroup(bool isProduction, bool isConsumption)
    {
        // The layout group may be absent, leaving only the labels toggled.
        if (layoutGroup == null)
        { return; }

        // With neither label shown, layout is turned off.
        if (!isProduction && !isConsumption)
        {
            layoutGroup.enabled = false;
        }
        else
        {
            layoutGroup.enabled = true;
        }
    }
}
