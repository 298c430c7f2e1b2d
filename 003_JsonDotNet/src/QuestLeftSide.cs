/*
 * Drives the left half of a quest row: its icon, the completed or in-progress counter, the
 * closed-state cloud and a first-time animation. QuestSetter calls these methods when a row gets
 * data or is tapped, and SetupQuestUpperPart decides which counter is visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestLeftSide : MonoBehaviour
{
    [SerializeField]
    Image iconImage;

    [SerializeField]
    Image completeQuestImage;

    [SerializeField]
    Text completeQuestText;

    [SerializeField]
    Image processQuestImage;

    [SerializeField]
    Text processQuestText;

    [SerializeField]
    GameObject upperCloud;

    [SerializeField]
    NewIconWithParticles firtsTimeAnimation;



    public void HideFirstTime()
    {
        firtsTimeAnimation.Diactivate();
    }


    public void ShowCloseUpperCloud(bool isShow)
    {
        upperCloud.SetActive(isShow);
    }

    /// <summary>
    /// Writes the "current/needed" text into the completed counter, so 5 and 5 read as "5/5".
    /// Whether it is visible is decided separately by SetupQuestUpperPart.
    /// </summary>
    public void SetupQuestComplete(float currValue, float neededValue)
    {
        string text = string.Format("<color=#FAFAFA>{0}/</color><color=#FAFAFA>{1}</color>", currValue.ToString(), neededValue.ToString());
        completeQuestText.text = text;
    }

    public void SetupQuestInProgress(float currValue, float neededValue)
    {
        string text = string.Format("<color=#9FBCD7FF>{0}</color>/<color=#2E2E2E>{1}</color>", currValue.ToString(), neededValue.ToString());
        processQuestText.text = text;
    }

    public void SetupQuestUpperPart(bool isReadyToUse)
    {
        // While firtsTimeAnimation is still active, both counters are hidden. Otherwise exactly
        // one is shown, the completed one when the quest is ready to use.
        if (firtsTimeAnimation.IsActivated)
        {
            SetupNotNewQuest(false, false);
        }
        else if (isReadyToUse)
        {
            SetupNotNewQuest(true, false);
        }
        else
        {
            SetupNotNewQuest(false, true);
        }
    }

    public void SetupQuestIcon(string iconId)
    {
        // The icon is looked up in the "QuestAtlas" sprite set.
        iconImage.sprite = GameResourcesKeeper.Instance.GetSpriteById(iconId, true, false, "QuestAtlas");
    }

    void SetupNotNewQuest(bool complete, bool process)
    {
        completeQuestImage.enabled = complete;
        completeQuestText.enabled = complete;
        processQuestImage.enabled = process;
        processQuestText.enabled = process;
    }
}
