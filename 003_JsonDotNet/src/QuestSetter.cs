/*
 * One quest row in the list. It fills QuestLeftSide from its Modification and, when tapped, opens
 * or closes the shared QuestRightSide panel and raises tap events. QuestListCreator creates it,
 * assigns RightSide, subscribes OnTapQuestCheck and feeds data through UpdateData. The panel's
 * claim button routes back into ClaimButtonPressed, which applies the quest effect and destroys
 * the row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class QuestSetter : UIQuerryBaseObjectSetter
{
    public static Action OnQuestSetterTapped;
    /// <summary>
    /// Per-row callback invoked with this row after every tap; the list uses it to close other
    /// rows.
    /// </summary>
    public Action<QuestSetter> OnTapQuestCheck;

    [UnityEngine.SerializeField]
    QuestLeftSide leftSide;
    
    [HideInInspector]
    public QuestRightSide RightSide { get; set; }

    RectTransform transformComponent;
    LayoutElement layoutElement;

    LayoutElement leftSidelayoutElement;

    Modification modific;
    bool isOpenWide = false;
    bool isReadyToUse = false;

    public Modification Mod
    {
        get
        {
            return modific;
        }
    }

    public bool IsOpened
    {
        get
        {
            return isOpenWide;
        }
    }


    void OnEnable()
    {
        isOpenWide = false;
        isReadyToUse = false;
        // Returns to the closed state: the cloud is shown and the height is copied from the left
        // side's layout element, which Awake cached before this runs.
        leftSide.ShowCloseUpperCloud(!isOpenWide);

        layoutElement.minHeight = leftSidelayoutElement.minHeight;
        layoutElement.preferredHeight = leftSidelayoutElement.preferredHeight;
    }

    void OnDisable()
    {
        isOpenWide = false;
        isReadyToUse = false;
        leftSide.ShowCloseUpperCloud(!isOpenWide);

        layoutElement.minHeight = leftSidelayoutElement.minHeight;
        layoutElement.preferredHeight = leftSidelayoutElement.preferredHeight;

        // Also hides and unbinds the shared panel, so a disabled row leaves no panel attached to
        // it.
        ShowRightPart(isOpenWide);
    }

    void Start()
    {
        isOpenWide = false;
        ShowRightPart(isOpenWide);
    }

    void Awake()
    {
        layoutElement = GetComponent<LayoutElement>();
        leftSidelayoutElement = leftSide.GetComponent<LayoutElement>();
        transformComponent = GetComponent<RectTransform>();
    }

    public override void UpdateData(object item)
    {
        _currentObject = item;

        if (item is Modification)
        {
            modific = item as Modification;
            _currModification = modific;

            // isReadyToUse is only ever set to true here, and it is reset to false on enable and
            // disable.
            if (modific.CanUse(modific.GetEffectResults()))
            {
                isReadyToUse = true;
            }

            SetupQuestLeftPartData();
        }
    }

    public void SwitchQuest()
    {
        // The cloud follows the state before toggling, so an opened row ends up closed with its
        // cloud visible.
        leftSide.ShowCloseUpperCloud(isOpenWide);
        isOpenWide = !isOpenWide;
    }

    public void OnQuestTapped()
    {
        OnCloseRightSides(this);

        isOpenWide = !isOpenWide;
        ShowRightPart(isOpenWide);
        leftSide.HideFirstTime();
        leftSide.ShowCloseUpperCloud(!isOpenWide);
        // Texts are set before the complete or in-progress state because SetupTexts creates the
        // reward label those methods recolour.
        RightSide.SetupTexts(modific.DescriptionLocId, modific.Id);
        SetupQuestRightParttData();

        ShowBuildingsTab();

        if (OnQuestSetterTapped != null)
        {
            OnQuestSetterTapped();
        }

        if (OnTapQuestCheck != null)
        {
            OnTapQuestCheck(this);
        }
    }

    void ShowAddingResource()
    {

        if (RightSide.IsResourceReward)
        {
            Transform claimButton = RightSide.GetClaimTransform();

            // The amount passed is capped at 20, so a reward of 150 passes 20.
            EffectHelper.CreateResourceBoughtEffect(claimButton, RightSide.RewardResourceImage, (int)Mathf.Min(20, RightSide.RewardResourceAmount));
        }
    }

    public void ClaimButtonPressed()
    {
        // Claims are ignored unless the quest was usable when its data arrived. ShowAddingResource
        // runs first because it reads reward values from the panel before the panel is hidden and
        // this row is destroyed.
        if(isReadyToUse)
        {
            ShowAddingResource();

            PlayerData.Instance.AddQuestCollectionEvent(modific.Id);

            AppAudioSource.Instance.PlayDefaultSound();
            modific.TryDoEffect(false);
            RightSide.gameObject.SetActive(false);
            GameObject.Destroy(gameObject);
        }
    }

    public override void BuySuccess()
    {
        Debug.Log("Quest.BuySuccess.ProgressSave.");
        PlayerData.Instance.SelfSave();
    }

    void ShowRightPart(bool isShow)
    {
        // Does nothing until the list has assigned the shared panel.
        if (RightSide == null)
            return;
        
        RightSide.gameObject.SetActive(isShow);
        
        if (isShow)
        {
            RightSide.SetQuestSetter(this);
            // Binding lets the panel's claim button reach this row, and the panel is aligned with
            // this row's local y.
            RightSide.SetPosition(transformComponent.localPosition.y);
        }
        else
        {
            RightSide.SetQuestSetter(null);
        }
    }

    void SetupQuestLeftPartData()
    {
        float currentValue = modific.CurrentQuestEffectValue;
        float neededValue = modific.NeededQuestEffectValue;

        // The row shows as complete when the Modification's CanUse accepts its current effect
        // results; otherwise the progress counter is shown.
        if (modific.CanUse(modific.GetEffectResults()))
        {
            leftSide.SetupQuestComplete(currentValue, neededValue);
        }
        else
        {
            leftSide.SetupQuestInProgress(currentValue, neededValue);
        }

        leftSide.SetupQuestIcon(modific.IconId);

        leftSide.SetupQuestUpperPart(isReadyToUse);


    }

    void SetupQuestRightParttData()
    {
        float currentValue = modific.CurrentQuestEffectValue;
        float neededValue = modific.NeededQuestEffectValue;

        if (modific.CanUse(modific.GetEffectResults()))
        {
            RightSide.SetupQuestComplete();
        }
        else
        {
            RightSide.SetupQuestInProgress(currentValue, neededValue);
        }
    }

    void OnCloseRightSides(QuestSetter setter)
    {
        if (!this.Equals(setter))
        {
            isOpenWide = false;
            ShowRightPart(isOpenWide);
            leftSide.ShowCloseUpperCloud(!isOpenWide);
        }
    }

    void ShowBuildingsTab()
    {
        // Acts only when the "tutorial_start" count is exactly 0. It adds one "!Buildings_tab",
        // refreshes the navigation tabs, then adds "quests_start" with amount 0.
        if (InventoryBridge.Instance.GetCountOf("tutorial_start").Equals(0))
        {
            InventoryBridge.Instance.AddToInventory("!Buildings_tab", 1, null);
            NavigationPanel.Instance.UpdateActiveTabs();
            InventoryBridge.Instance.AddToInventory("quests_start", 0, null);
        }
    }
}
