/*
 * Language chooser popup. On start it localizes its captions and fills a picker with localization
 * entries described as "Languages", keeping only those in English. On Okay, the selected item's
 * text is matched back to a localization entry, and that entry's language code is stored in
 * PlayerData before the popup closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectLanguagePopup : BasePopup
{
    [SerializeField]
    private Text titlePanel;

    [SerializeField]
    private Text okayButtonText;

    [SerializeField]
    private Text backButtonText;

    [SerializeField]
    private Picker.PickerScrollRect languagesRect;

    [SerializeField]
    private Transform languagesRectContent;

    [SerializeField]
    private Text languagePrefab;

    private readonly string titleLoc = "language_info_title";
    private readonly string backLoc = "Back_loc";
    private readonly string langDescr = "Languages";

    void Start()
    {
        titlePanel.text = CharpSingleton<LocalizationKeeper>.Instance.Localize(titleLoc);
        okayButtonText.text = CharpSingleton<LocalizationKeeper>.Instance.Localize("Okay_loc");
        backButtonText.text = CharpSingleton<LocalizationKeeper>.Instance.Localize(backLoc);

        UpdateLanguagesList();
    }

    public void OnOkayButtonClicked()
    {
        // With nothing selected, the language stays as it was and the popup still closes.
        var selectedLangObject = languagesRect.GetSelectedItem();
        if(selectedLangObject != null)
        {
            var selectedLang = selectedLangObject.GetComponent<Text>().text;

            // Matches by displayed text across all localization entries and takes the language of
            // the first entry found.
            var langs = CharpSingleton<LocalizationKeeper>.Instance.FindAllFor(loc => loc.Text.Equals(selectedLang));
            var langCode = langs[0].Language;

            CharpSingleton<PlayerData>.Instance.CurrentLanguage = langCode;
        }

        Close();
    }

    private void UpdateLanguagesList()
    {
        var langs = CharpSingleton<LocalizationKeeper>.Instance.FindAllFor(loc => loc.DebugDescription.Equals(langDescr));
        // Removes items from earlier runs before the list is rebuilt.
        ClearTransform(languagesRectContent);
        
        foreach(var lang in langs)
        {
            // Only "en" entries are added, so the picker lists the English-language names from the
            // "Languages" set.
            if (lang.Language.Equals("en")) //English by default
            {
                CreateItem(languagesRectContent, lang.Text);
            }
        }
        
        languagesRect.UpdateLayout();
    }

    private void ClearTransform(Transform transform)
    {
        foreach(Transform item in transform)
        {
            Destroy(item.gameObject);
        }
    }

    private GameObject CreateItem(Transform parent, string text)
    {
        var langObj = Instantiate(languagePrefab.gameObject);
        langObj.transform.SetParent(parent);
        langObj.GetComponent<Text>().text = text;

        return langObj;
    }
}
