/*
 * Replaces the base fill for leader modifications. It shows the name, a quote looked up by
 * prefixing "quote_" to the description id, and a description panel that is hidden when its
 * localization is empty. The boost panel and _isAlwaysShow are not updated here, so _isAlwaysShow
 * keeps whatever value it had before.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderHintPanelController :HintPanelController
{
    public Text QuoteDescriptionLabel;
    public GameObject DescriptionPanel;

    #region UI Methods
    public override void FillData(Modification modification)
    {
        _showedModification = modification;
        SelectedModificationHolder.Select (_showedModification);
        // UpdateQoute always returns false, so the accumulation list is always filled.
        bool showText = UpdateQoute();
        UpdateEffects(_showedModification, showText);
        UpdateAvailability (_showedModification);
    }

    private bool UpdateQoute()
    {
        bool showText = false;
        ModificatorNameLabel.text = CharpSingleton<LocalizationKeeper>.Instance.Localize(_showedModification.NameLocId);

        string qoute = CharpSingleton<LocalizationKeeper>.Instance.Localize("quote_" + _showedModification.DescriptionLocId);
        QuoteDescriptionLabel.text = qoute;
        string descr = CharpSingleton<LocalizationKeeper>.Instance.Localize(_showedModification.DescriptionLocId);
        if (string.IsNullOrEmpty(descr))
        {
            DescriptionPanel.SetActive(false);
        }
        else
        {
            DescriptionPanel.SetActive(true);
            ModificatorDescriptionLabel.text = descr;
        }

        return showText;
    }
    #endregion
}
