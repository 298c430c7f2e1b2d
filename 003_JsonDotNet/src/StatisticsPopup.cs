/*
 * Shows a scrolling list of player statistics and lets the player share a screenshot. Start
 * creates one label object per statistic name and maps each name to a getter. FillStats then walks
 * the label map: it localizes each title through statGetKeys, calls the matching getter for the
 * value, and alternates a side flag per row. OnEnable re-localizes the buttons and the age title
 * image and refills the values, so numbers are current each time the popup reopens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StatisticsPopup : MonoBehaviour{

    /// <summary>
    /// Returns one statistic as display text; every getter takes no arguments and reads global
    /// state.
    /// </summary>
    private delegate string GetValueDelegate();

    private const string ageTitlePath = "Icons/Ages/Age Titles/";

    [SerializeField]
    Text okayButton;
    [SerializeField]
    Text shareButton;

    [SerializeField]
    Image ageNameImage;

    [SerializeField]
    StatisticPanelLabel panelLabel;

    [SerializeField]
    RectTransform scrollParent;

    


    /// <summary>
    /// Filled once by CreateStats; until then it is empty, so FillStats has no rows to update.
    /// </summary>
    Dictionary<string, StatisticPanelLabel> statTypesAndObjects = new Dictionary<string, StatisticPanelLabel>();

    /// <summary>
    /// Maps each statistic name to its localization key. Every name in staticsNames needs an entry
    /// here and one in statGetValues, or FillStats throws KeyNotFoundException.
    /// </summary>
    Dictionary<string, string> statGetKeys = new Dictionary<string, string>()
    {
        {"Resets", "Resets_loc"},
        {"Battles Won", "BattlesWon_loc"},
        {"Total Buildings", "TotalBuildings_loc"},
        {"Total Knowledge", "TotalKnowledge_loc"},
        {"Highest library", "HighestLibrary_loc"},
        {"Total Territory", "TotalTerritory_loc"},
        {"Technology level", "TechnologyLevel_loc"}
    };



    readonly List<string> staticsNames = new List<string>()
    {
        "Resets",
        "Battles Won",
        "Total Buildings",
        "Total Knowledge",
        "Highest library",
        "Total Territory",
        "Technology level"
    };

    Dictionary<string, GetValueDelegate> statGetValues;


    /// <summary>
    /// On the first enable this runs before Start, so FillStats finds no rows; Start then creates
    /// the rows and fills them.
    /// </summary>
    void OnEnable()
    {
        
        LocalizeButtons();
        FillStats();
        
    }

    void Start()
    {
        CreateStats();
        FillStats();
    }
    public void ShareButtonClicked()
    {
        Debug.Log("ShareButtonClicked ShareButtonClicked");
        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
        StartCoroutine(TestScreenShot());
    }
    /// <summary>
    /// Waits for the end of the frame so the fully rendered screen can be read, then copies the
    /// whole screen into a new texture and posts it through the Facebook service.
    /// </summary>
    IEnumerator TestScreenShot()
    {
        yield return new WaitForEndOfFrame();
        Texture2D tex = new Texture2D(Screen.width, Screen.height);
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        tex.Apply();

        UnitySingleton<FacebookService>.Instance.FBPostOnWall(tex);
    }

    void LocalizeButtons()
    {
        okayButton.text = CharpSingleton<LocalizationKeeper>.Instance.Localize("OkayLarge_loc");
        shareButton.text = CharpSingleton<LocalizationKeeper>.Instance.Localize("share_loc");
        string id = CharpSingleton<Age>.Instance.CurrentAge.Id;
        // The title sprite is loaded from the age titles folder by the current age's id.
        ageNameImage.sprite = ResLoader.Load<Sprite>(ageTitlePath+id);
        
    }

    void CreateStats()
    {
        // CreateStats must run only once, because Dictionary.Add throws on a repeated name.
        foreach (string i in staticsNames)
        {
            statTypesAndObjects.Add(i, CreateStatsData());
        }

        statGetValues = new Dictionary<string, GetValueDelegate>()
        {
            {"Resets", GetResetsValue},
            {"Battles Won", GetBattleWon},
            {"Total Buildings", GetTotalBuildings},
            {"Total Knowledge", GetTotalKnowledge},
            {"Highest library", GetHighestLibrary},
            {"Total Territory", GetTotalTerritory},
            {"Technology level", TechnologyLevel}

        };
    }

    void FillStats()
    {
        // Player data is saved before any value is read.
        CharpSingleton<PlayerData>.Instance.SelfSave();

        // The side flag flips after each row, so rows alternate true, false, true in the map's
        // enumeration order.
        bool side = true;
        foreach (KeyValuePair<string,StatisticPanelLabel> statsTypeData in statTypesAndObjects)
        {
            string type = statsTypeData.Key;
            string label = CharpSingleton<LocalizationKeeper>.Instance.Localize(statGetKeys[type]);
            string value = statGetValues[type]();


            statsTypeData.Value.SetupLabel(label, value, side);

            side = !side;
        }
    }

    StatisticPanelLabel CreateStatsData()
        {
        // Clones the template label under the scroll parent and resets its scale to 1.
        GameObject go = Instantiate(panelLabel.gameObject, scrollParent) as GameObject;
        RectTransform rectTrans = go.GetComponent<RectTransform>();
        rectTrans.localScale = Vector3.one;
        return go.GetComponent<StatisticPanelLabel>();
        }


    string GetResetsValue()
    {
        return CharpSingleton<InventoryBridge>.Instance.GetCountOf("!restart").ToString();
    }

    string GetBattleWon()
    {
        return CharpSingleton<InventoryBridge>.Instance.GetCountOf("expansion").ToString();
    }

    string GetTotalBuildings()
    {
        // Sums the counts across all bought building types; an empty map gives "0".
        Dictionary<string, int> buildingsDict = GameDataCollectionService.GetBoughtBuildings();
        int totalAmount = 0;
        foreach (KeyValuePair<string ,int> buildingPair in buildingsDict)
        {
            totalAmount += buildingPair.Value;
        }
        return totalAmount.ToString();
    }

    string GetTotalKnowledge()
    {
        return CharpSingleton<PlayerData>.Instance.TotalKnowledgeSpent.ToString();
    }

    string GetHighestLibrary()
    {
        return CharpSingleton<InventoryBridge>.Instance.GetCountOf("!library").ToString();
    }

    string GetTotalTerritory()
    {
        return CharpSingleton<InventoryBridge>.Instance.GetCountOf("territory").ToString();
    }

    string TechnologyLevel()
    {
        return CharpSingleton<PlayerData>.Instance.NumberOfTechnologiesPurchased.ToString();
    }
    
}
