/*
 * Sets a quest button's text to one of three localized labels based on the player's progress. It
 * listens to InventoryBridge's quest-button change event only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestButton : MonoBehaviour
{   
    //localization Ids
    const string questButtonVillage = "QuestButton_V";
    const string questButtonTown = "QuestButton_T";
    const string questButtonCity = "QuestButton_C";

    Text buttonText;

	// Use this for initialization
	void Awake () 
    {
        buttonText = GetComponent<Text>();
	}

    void OnEnable()
    {
        InventoryBridge.Instance.PossibleQuestButtonChange += ChangeButtonName;
        // Refreshes at once, so the label is right even if no change event fires after enabling.
        ChangeButtonName();
    }

    void OnDisable()
    {
        InventoryBridge.Instance.PossibleQuestButtonChange -= ChangeButtonName;
    }

    public void ChangeButtonName()
    {
        float townHouses = InventoryKeeper.Instance.GetCountOf("!library");
        float currentCity = InventoryKeeper.Instance.GetCountOf("!castle");

        // Castles take priority over libraries. One castle gives the city label whatever the
        // library count, no castle but one library gives the town label, and neither gives the
        // village label.
        if (currentCity > 0) 
        {
            buttonText.text = LocalizationKeeper.Instance.Localize(questButtonCity);
        }
        else if (townHouses > 0)
        {
            buttonText.text = LocalizationKeeper.Instance.Localize(questButtonTown);
        }
        else
        {
            buttonText.text = LocalizationKeeper.Instance.Localize(questButtonVillage);
        }        
    }
}
