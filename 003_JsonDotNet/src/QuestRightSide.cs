/*
 * Shared detail panel shown beside the opened quest row, with the description, a reward section
 * and the claim button. QuestSetter binds itself with SetQuestSetter and places the panel with
 * SetPosition. It then calls SetupTexts before SetupQuestComplete or SetupQuestInProgress, so the
 * reward label exists when colours are applied. Reward details found while building the text are
 * exposed through the IsResourceReward, RewardResourceAmount and RewardResourceImage properties,
 * which drive the claim effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestRightSide : MonoBehaviour
{
    /// <summary>
    /// Static hook raised after a bound quest handles a claim press. It is not raised while no
    /// quest is bound.
    /// </summary>
    public static Action OnClaimButtonPressed;

    const int textLineHeight = 20;

    [SerializeField]
    Text claimButtonText;

    [SerializeField]
    Text descriptionText;

    [SerializeField]
    GameObject rewardPanel;

    [SerializeField]
    Text rewardText;

    [SerializeField]
    LayoutElement rewardTextElement;

    [SerializeField]
    Image claimButtonImage;

    [SerializeField]
    Image centerPartBack;

    [SerializeField]
    Sprite completeButtonBack;

    [SerializeField]
    Sprite processButtonBack;

    [SerializeField]
    FoundResourceLabel foundQuestReward;

    /// <summary>
    /// These three are reset and refilled by CheckRewardResources each time the reward text is
    /// built.
    /// </summary>
    public bool IsResourceReward { get; private set; }
    public int RewardResourceAmount { get; private set; }
    public string RewardResourceImage { get; private set; }

    QuestSetter currentQuestSetter;

    RectTransform transformComponent;

    FoundResourceLabel currentLabel;

    void Awake()
    {
        transformComponent = GetComponent<RectTransform>();
    }

    void OnEnable()
    {
        if (currentQuestSetter != null)
        {

        }
    }

    public Transform GetClaimTransform()
    {
        return claimButtonImage.GetComponent<Transform>();
    }

    public void SetPosition(float leftSidePos)
    {
        // Places the panel at the row's distance from the top minus one text line. A row at local
        // y -140 gives a y of 120.
        float centredPos = Math.Abs(leftSidePos) - textLineHeight;

        Vector2 pos = transformComponent.anchoredPosition;
        pos.y = centredPos;

        transformComponent.anchoredPosition = pos;
    }

    public void SetQuestSetter(QuestSetter setter)
    {
        currentQuestSetter = setter;
    }

    public void ClaimButtonPressed()
    {
        // Presses are ignored while no quest is bound, which is the case whenever ShowRightPart
        // has closed the panel.
        if (currentQuestSetter != null)
        {
            currentQuestSetter.ClaimButtonPressed();

            if (OnClaimButtonPressed != null)
            {
                OnClaimButtonPressed();
            }
        }
    }

    public void SetupTexts(string descrText, string modifId)
    {
        descriptionText.text = LocalizationKeeper.Instance.Localize(descrText);

        rewardText.text = GetRewardText(modifId, rewardText);
    }

    public void SetupQuestComplete()
    {
        claimButtonText.text = LocalizationKeeper.Instance.Localize("Claim_title_loc");
        claimButtonText.color = Color.white;

        claimButtonImage.sprite = completeButtonBack;
        // 231/255 gives a light grey of about 0.906 on each channel.
        centerPartBack.color = new Color(231.0f/255.0f, 231.0f / 255.0f, 231.0f / 255.0f);

        ApplyLabelsColors("#584439");
    }

    public void SetupQuestInProgress(float currValue, float neededValue)
    {
        claimButtonText.text = string.Format("<color=#7991a1>{0}/</color><color=#7991a1>{1}</color>", currValue.ToString(), neededValue.ToString());
        claimButtonImage.sprite = processButtonBack;
        centerPartBack.color = Color.white;

        ApplyLabelsColors("#7991a1");
    }

    string GetRewardText(string modifId, Text textPanel)
    {
        bool foundResourcesReward = false;
        string fullRewardText = string.Empty;

        // Reward effects are stored under the quest id with "_get" appended.
        List<Effect> effects = EffectsKeeper.Instance.GetAllById(modifId + "_get");

        CheckRewardResources(effects, modifId, ref foundResourcesReward);

        // With no resource reward, any earlier reward label is destroyed. The text instead counts
        // the rules whose ResourceId is the quest id with an exclamation mark. Three such rules
        // give the next-reward title, a colon, a newline, then "3" and the localized quests word.
        if (foundResourcesReward.Equals(false))
        {
            CheckCurrentLabel();

            SetupFullRewardText("NextReward_title_loc", 1, textPanel, out fullRewardText);

            rewardTextElement.preferredHeight = 40;

            List<Rule> rules = RulesKeeper.Instance.FindAllFor
                (
                    delegate(Rule x)
                    {
                        return x.ResourceId.Equals(modifId.AddExclamationMark());
                    }
                );

            fullRewardText += string.Format("{0} {1}", rules.Count, LocalizationKeeper.Instance.Localize("Quests_title_loc"));
        }
        else
        {
            SetupFullRewardText("Reward_title_loc", 0, textPanel, out fullRewardText);
        }


        return fullRewardText;
    }

    void CheckRewardResources(List<Effect> effects, string modifId, ref bool foundResourcesReward)
    {
        IsResourceReward = false;
        RewardResourceImage = string.Empty;
        RewardResourceAmount = 0;

        for (int i = 0; i < effects.Count; i++)
        {
            // An effect counts as a resource reward when its ResultType is not "Equal" and it does
            // not target the quest's own marked id.
            if (!effects[i].ResultType.Equals("Equal") && !effects[i].TargetId.Equals(modifId.AddExclamationMark()))
            {
                IsResourceReward = true;
                foundResourcesReward = true;
                // With several matching effects, each overwrites the same label and properties, so
                // the last one is what is shown.
                AddQuestReward(effects[i]);
            }
        }
    }

    void CheckCurrentLabel()
    {
        if (currentLabel != null)
        {
            GameObject.Destroy(currentLabel.gameObject);
        }
    }

    void SetupFullRewardText(string locString, int lineSpacing, Text textPanel, out string fullRewardText)
    {
        string rewardTile = LocalizationKeeper.Instance.Localize(locString);

        // Starts the text with the localized title, a colon and a newline, and callers append to
        // it. Line spacing is 1 for the rules-count case and 0 for the resource-label case.
        fullRewardText = rewardTile + ":" + "\n";

        textPanel.lineSpacing = lineSpacing;
    }

    void ApplyLabelsColors(string hexColor)
    {
        ApplyRewardColor(hexColor, rewardText);

        // When a reward label exists, its amount and name texts are recoloured too.
        if (!(currentLabel == null))
        {
            ApplyRewardColor(hexColor, currentLabel.ammount);
            ApplyRewardColor(hexColor, currentLabel.resources);
        }
    }

    void AddQuestReward(Effect effect)
    {
        // A label is instantiated under rewardPanel only the first time; afterwards the existing
        // one is reused.
        if (currentLabel == null)
        {
            GameObject labelObject = GameObject.Instantiate(foundQuestReward.gameObject);
            labelObject.transform.SetParent(rewardPanel.transform);
            labelObject.transform.localScale = Vector3.one;

            SetQuestRewardLabel(labelObject.GetComponent<FoundResourceLabel>(), effect);
        }
        else
        {
            SetQuestRewardLabel(currentLabel, effect);
        }
    }

    void SetQuestRewardLabel(FoundResourceLabel label, Effect effect)
    {
        string ammount = effect.TargetAmount.ToString();
        // The resource id is the effect target without its exclamation mark. That same id is shown
        // as the label's name text.
        string resource = effect.TargetId.RemoveExclamationMark();

        Resource r = ResourcesKeeper.Instance.GetById(resource);

        label.ammount.text = ammount;
        label.resources.text = resource;
        label.icon.sprite = GameResourcesKeeper.Instance.GetSpriteById(r.IconId, true, false, null);

        RewardResourceImage = r.IconId;
        // The float amount is truncated to an int, so 2.9 becomes 2.
        RewardResourceAmount = (int)effect.TargetAmount;

        currentLabel = label;
    }

    void ApplyRewardColor(string hextype, Text textElement)
    {
        Color color = new Color();

        ColorUtility.TryParseHtmlString(hextype, out color);
        textElement.color = color;
    }
}
