/*
 * Runs the main quest view. Awake indexes the building, prestige and animated images under their
 * roots by object name, and chooses a layout for near-16:9 screens. UpdateWindow runs on enable
 * and on App's CheckQuestWindow event. It turns images on or off from rules keyed by image name
 * and from inventory counts, scales the view for the current age, and restarts random animations.
 * An App age change hides the quest UI and buttons, plays ChangeAgeAnimation and shows the age
 * panel. That panel's buttons become interactive when the animation ends. Handlers are added in
 * OnEnable and removed in OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Analytics;
using System;

public class QuestsWindow : ModificationWindowBehaviour {
    /// <summary>
    /// These values are compared with rule description fields to decide whether an image is enabled
    /// or disabled.
    /// </summary>
    const string onRule = "ON";
    const string offRule = "OFF";
    /// <summary>
    /// These suffixes are appended to an age frame's resource id to select an entry in the layout
    /// tables below.
    /// </summary>
    const string usualAspect = "_usual";
    const string usualNoShiftAspect = "_usualNotShifted";
    [SerializeField]
    Transform imagesRoot;
    [SerializeField]
    Transform prestigeImagesRoot;
    [SerializeField]
    RectTransform viewRoot;
    [SerializeField]
    GameObject navigationRoot;
    [SerializeField]
    GameObject topBarRoot;
    [SerializeField]
    Button statisticsButton;
    [SerializeField]
    Button showHideButton;
    [SerializeField]
    ChangeAgePanel changeAgePanel;
    [SerializeField]
    GameObject questsWindow;
    [SerializeField]
    GameObject statisticsWindow;
    [SerializeField]
    ChangeAgeAnimation changeAgeAnimation;
    [SerializeField]
    RectTransform townTransform;
    [SerializeField]
    RectTransform claimAgeButton;
    [SerializeField]
    Intro_OldMan intro_OldMan;

    /// <summary>
    /// Toggled by the show/hide button, and set back to true on every enable.
    /// </summary>
    bool isShowing;
    /// <summary>
    /// Set only in Awake by ChooseNeededAspect. It chooses the suffixed layout entries in
    /// UpdateViewSize.
    /// </summary>
    bool useUsusalAspect;

    /// <summary>
    /// Keys are child GameObject names. The same names are used as rule ids in
    /// RulesKeeper.GetAllById.
    /// </summary>
    Dictionary<string, Image> buildingsImagesToShow = new Dictionary<string, Image>();
    Dictionary<string, Image> prestigeImagesToShow = new Dictionary<string, Image>();
    Dictionary<string, AnimationRandomiser> imagesWithAnimator = new Dictionary<string, AnimationRandomiser>();
    /// <summary>
    /// Layout tables are keyed by the current age rule's ResourceId, optionally suffixed.
    /// UpdateViewSize reads all four tables with the same key, so a key missing from any table
    /// throws KeyNotFoundException.
    /// </summary>
    Dictionary<string, Vector3> ScaleDict = new Dictionary<string, Vector3>{
        { "Frame_Age1", new Vector3(0.55f,0.55f,1) },
        { "Frame_Age2", new Vector3(0.45f,0.45f,1) },
        { "Frame_Age3", new Vector3(0.4f,0.4f,1) },
        { "Frame_Age4plus", new Vector3(0.32f,0.32f,1) },

        { "Frame_Age1"+usualAspect, new Vector3(0.5f,0.5f,1) },
        { "Frame_Age2"+usualAspect, new Vector3(0.405f,0.405f,1) },
        { "Frame_Age3"+usualAspect, new Vector3(0.36f,0.36f,1) },
        { "Frame_Age4plus"+usualAspect, new Vector3(0.31f,0.31f,1) },

        { "Frame_Age1"+usualNoShiftAspect, new Vector3(0.5f,0.5f,1) },
        { "Frame_Age2"+usualNoShiftAspect, new Vector3(0.405f,0.405f,1) },
        { "Frame_Age3"+usualNoShiftAspect, new Vector3(0.36f,0.36f,1) },
        { "Frame_Age4plus"+usualNoShiftAspect, new Vector3(0.31f,0.31f,1) },

    };


    Dictionary<string, float> AnchorXDict = new Dictionary<string, float>{
        { "Frame_Age1", 0.6f },
        { "Frame_Age2", 0.3f },
        { "Frame_Age3", 0.15f },
        { "Frame_Age4plus", -0.1f },

        { "Frame_Age1"+usualAspect, 0.6f },
        { "Frame_Age2"+usualAspect, 0.3f },
        { "Frame_Age3"+usualAspect, 0.15f },
        { "Frame_Age4plus"+usualAspect, 0f },

        { "Frame_Age1"+usualNoShiftAspect, 0f },
        { "Frame_Age2"+usualNoShiftAspect, 0f },
        { "Frame_Age3"+usualNoShiftAspect, 0f },
        { "Frame_Age4plus"+usualNoShiftAspect, 0f },
    };

    Dictionary<string, float> AnchorYMinDict = new Dictionary<string, float>{
        { "Frame_Age1", 0f },
        { "Frame_Age2", 0f },
        { "Frame_Age3", 0f },
        { "Frame_Age4plus", 0.05f },

        { "Frame_Age1"+usualAspect, 0f },
        { "Frame_Age2"+usualAspect, 0f },
        { "Frame_Age3"+usualAspect, 0f },
        { "Frame_Age4plus"+usualAspect, 0f },

        { "Frame_Age1"+usualNoShiftAspect, 0f },
        { "Frame_Age2"+usualNoShiftAspect, 0f },
        { "Frame_Age3"+usualNoShiftAspect, 0f },
        { "Frame_Age4plus"+usualNoShiftAspect, 0f },
    };

    Dictionary<string, float> AnchorYMaxDict = new Dictionary<string, float>{
        { "Frame_Age1", 1f },
        { "Frame_Age2", 1f },
        { "Frame_Age3", 1f },
        { "Frame_Age4plus", 1f },

        { "Frame_Age1"+usualAspect, 0.84f },
        { "Frame_Age2"+usualAspect, 0.88f },
        { "Frame_Age3"+usualAspect, 0.85f },
        { "Frame_Age4plus"+usualAspect, 1f },

        { "Frame_Age1"+usualNoShiftAspect, 0.84f },
        { "Frame_Age2"+usualNoShiftAspect, 0.88f },
        { "Frame_Age3"+usualNoShiftAspect, 0.85f },
        { "Frame_Age4plus"+usualNoShiftAspect, 1f },
    };

    void Awake() {
        FillImagesToShow(imagesRoot, buildingsImagesToShow);
        FillImagesToShow(prestigeImagesRoot, prestigeImagesToShow);
        // imagesRoot is scanned a second time, here collecting AnimationRandomiser components
        // instead of Images.
        FillImagesToShow(imagesRoot, imagesWithAnimator);
        ChooseNeededAspect();
    }

    public override void OnEnable() {
        base.OnEnable();
        // The window is refreshed before the event handlers below are subscribed.
        UpdateWindow();
        isShowing = true;
        App.Instance.AgeChangedAction += OnAgeChange;
        App.Instance.CheckQuestWindow += UpdateWindow;
        App.Instance.CleanQuestSetters += CleanQuestSetters;

        changeAgeAnimation.AgeAnimationEndsAction += OnAgeAnimationEnds;
        changeAgeAnimation.OnEnableSetup();

        SetupTownTransform();
        intro_OldMan.OldManStartTalking += OnOldmanStartTalking;
        intro_OldMan.OldManStartWalking += OnOldManStartWalking;

        // The quest window is forced on only once the "!lumbermill" count is above zero. Otherwise
        // it keeps its current active state.
        if (InventoryBridge.Instance.GetCountOf("!lumbermill") > 0) {
            questsWindow.SetActive(true); 
        }
    }

    void OnDisable() {
        CheckIntro_OldMan();
        changeAgePanel.gameObject.SetActive(false);
        // App.Instance is null-checked before unsubscribing. The other publishers are used without
        // a check.
        if (App.Instance != null) {
            App.Instance.AgeChangedAction -= OnAgeChange;
            App.Instance.CheckQuestWindow -= UpdateWindow;
            App.Instance.CleanQuestSetters -= CleanQuestSetters;
        }

        changeAgeAnimation.AgeAnimationEndsAction -= OnAgeAnimationEnds;
        intro_OldMan.OldManStartTalking -= OnOldmanStartTalking;
        intro_OldMan.OldManStartWalking -= OnOldManStartWalking;
    }

    public void OnShowHideButtonClicked() {
        // The statistics window is always closed here, and the statistics button follows the new
        // visibility.
        isShowing = !isShowing;
        questsWindow.SetActive(isShowing);
        navigationRoot.SetActive(isShowing);
        statisticsWindow.SetActive(false);
        topBarRoot.SetActive(isShowing);
        ButtonSetup(statisticsButton, isShowing);
        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
    }

    public void OnStatsButtonClicked() {
        // Hides the rest of the UI and disables both buttons. OnStatsOkayButtonClicked reverses
        // exactly these steps.
        statisticsWindow.SetActive(true);
        questsWindow.SetActive(false);
        navigationRoot.SetActive(false);
        topBarRoot.SetActive(false);
        ButtonSetup(statisticsButton, false);
        ButtonSetup(showHideButton, false);
        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
    }

    public void OnStatsOkayButtonClicked() {
        statisticsWindow.SetActive(false);
        questsWindow.SetActive(true);
        navigationRoot.SetActive(true);
        topBarRoot.SetActive(true);
        ButtonSetup(statisticsButton, true);
        ButtonSetup(showHideButton, true);
    }

    public void OnAgeOkayButtonClicked() {
        EnableAgePanel(false);
        ButtonSetup(statisticsButton, true);
        ButtonSetup(showHideButton, true);
        questsWindow.SetActive(true);
        // Close returns the animation to its hidden, animator-disabled state, ready for the next
        // age change.
        changeAgeAnimation.Close();
        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
        CheckAgeAdvanceTutorialEnable();
    }
    protected override string GetTextId() {
        return "quests_info";
    }

    void CheckAgeAdvanceTutorialEnable() {
        // The exact-zero count gates the reward. Math.Min(20, (int)Mathf.Ceil(5)) evaluates to 5,
        // which is passed as the effect amount.
        if (InventoryBridge.Instance.GetCountOf("agriculture_age").Equals(0f)) {
            EffectHelper.CreateResourceBoughtEffect(claimAgeButton, "diamond_ico", Math.Min(20, (int)Mathf.Ceil(5)));
            InventoryBridge.Instance.AddToInventory("agriculture_age");
            InventoryBridge.Instance.AddToInventory("diamond");
        }
    }

    void CheckStoreTabEnabling() {
        // Adds the store-tab marker only while its count is zero, then lets the navigation panel
        // refresh which tabs are active.
        if (InventoryBridge.Instance.GetCountOf("!Store_tab").Equals(0f)) {
            InventoryBridge.Instance.AddToInventory("!Store_tab");
            MonoSingleton<NavigationPanel>.Instance.UpdateActiveTabs();
        }
    }

    void UpdateWindow() {
        CheckIntro_OldMan();
        UpdateViewSize();
        UpdateItems(prestigeImagesToShow);

        // The flag is consumed here, so buildings reset only on the first refresh after a
        // prestige. Other refreshes evaluate the inventory rules instead.
        if (PlayerData.Instance.PrestigeGained.Equals(true)) {
            PlayerData.Instance.PrestigeGained = false;
            QuestWindowToBeginning();
        } else {
            UpdateItems(buildingsImagesToShow);
        }

        foreach (KeyValuePair<string, AnimationRandomiser> item in imagesWithAnimator) {
            item.Value.TryToStartAnim();
        }
    }

    public void CleanQuestSetters() {
        // Every QuestSetter found among active children is told to destroy itself.
        QuestSetter[] setter = GetComponentsInChildren<QuestSetter>();
        if (setter != null) {
            for (int i = 0; i < setter.Length; i++) {
                setter[i].SelfDestroy();
            }
        }
    }

    void UpdateViewSize() {
        var age = Age.Instance.CurrentAge;
        string id = string.Empty;
        // With no current age the view keeps its previous scale and anchors. anchorMax.x is never
        // changed.
        if (age != null) {
            id = Age.Instance.CurrentAge.Id;
            Rule rule = RulesKeeper.Instance.GetById(id);
            Vector2 anchorMin = viewRoot.anchorMin;
            Vector2 anchorMax = viewRoot.anchorMax;

            if (useUsusalAspect) {
                // Example: ResourceId "Frame_Age2" on a near-16:9 screen gives scale 0.405 and
                // anchors x 0.3, yMin 0, yMax 0.88. Otherwise it gives scale 0.45 with yMax 1.
                viewRoot.localScale = ScaleDict[rule.ResourceId + usualAspect];
                anchorMin.x = AnchorXDict[rule.ResourceId + usualAspect];
                anchorMin.y = AnchorYMinDict[rule.ResourceId + usualAspect];
                anchorMax.y = AnchorYMaxDict[rule.ResourceId + usualAspect];
            } else {
                viewRoot.localScale = ScaleDict[rule.ResourceId];
                anchorMin.x = AnchorXDict[rule.ResourceId];
                anchorMin.y = AnchorYMinDict[rule.ResourceId];
                anchorMax.y = AnchorYMaxDict[rule.ResourceId];
            }

            viewRoot.anchorMin = anchorMin;
            viewRoot.anchorMax = anchorMax;
        }

    }

    void FillImagesToShow<T>(Transform root, Dictionary<string, T> objectsToShow) where T : MonoBehaviour {
        // Without includeInactive, only components on active objects are found. Dictionary.Add
        // throws if two collected objects share a name.
        T[] tempImages = root.GetComponentsInChildren<T>();
        for (int i = 0; i < tempImages.Length; i++) {
            objectsToShow.Add(tempImages[i].name, tempImages[i]);
        }
    }

    void UpdateItems(Dictionary<string, Image> imagesToShow) {
        foreach (KeyValuePair<string, Image> item in imagesToShow) {
            string itemKey = item.Key;
            List<Rule> rules = RulesKeeper.Instance.GetAllById(itemKey);

            // Rules apply in list order, so a later met rule overrides an earlier one. A rule
            // whose count is below Amount, or whose text is neither ON nor OFF, leaves the image
            // unchanged.
            for (int i = 0; i < rules.Count; i++) {
                if (rules[i] != null) {
                    float inventoryCount = InventoryBridge.Instance.GetCountOf(rules[i].ResourceId);
                    if (inventoryCount >= rules[i].Amount) {
                        if (rules[i].DescriptionLocId.Equals(onRule)) {
                            item.Value.enabled = true;
                        } else if (rules[i].DescriptionLocId.Equals(offRule)) {
                            item.Value.enabled = false;
                        }
                    }
                }
            }
        }
    }

    void QuestWindowToBeginning() {
        foreach (KeyValuePair<string, Image> item in buildingsImagesToShow) {
            string itemKey = item.Key;
            List<Rule> rules = RulesKeeper.Instance.GetAllById(itemKey);

            for (int i = 0; i < rules.Count; i++) {
                if (rules[i] != null) {
                    // No inventory check here: DebugDescription alone sets each building image's
                    // starting state after a prestige.
                    if (rules[i].DebugDescription.Equals(onRule)) {
                        item.Value.enabled = true;
                    } else if (rules[i].DebugDescription.Equals(offRule)) {
                        item.Value.enabled = false;
                    }
                }
            }
        }
    }

    void CheckIntro_OldMan() {
        List<Rule> rules = RulesKeeper.Instance.GetAllById("Intro_OldMan");
        for (int i = 0; i < rules.Count; i++) {
            if (rules[i] != null) {
                float inventoryCount = InventoryBridge.Instance.GetCountOf(rules[i].ResourceId);
                // The old man is only ever hidden here, once a met rule says OFF. Nothing in this
                // method shows him again.
                if (inventoryCount >= rules[i].Amount) {
                    if (rules[i].DescriptionLocId.Equals(offRule)) {
                        intro_OldMan.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    void OnAgeChange() {
        CheckStoreTabEnabling();
        UnitySingleton<AppAudioSource>.Instance.PlayPrestigeSound();
        EnableAgePanel(true);
        ButtonSetup(statisticsButton, false);
        ButtonSetup(showHideButton, false);
        // Panel buttons stay locked until ChangeAgeAnimation raises AgeAnimationEndsAction, which
        // OnAgeAnimationEnds handles.
        changeAgePanel.InteractButtons(false);
        changeAgeAnimation.StartPlaying();
        questsWindow.SetActive(false);
    }

    void OnAgeAnimationEnds() {
        changeAgePanel.InteractButtons(true);
    }

    void ButtonSetup(Button butt, bool action) {
        // Disabling both the component and its image makes the button invisible and unclickable.
        butt.enabled = action;
        butt.image.enabled = action;
    }

    void EnableAgePanel(bool isEnable) {
        changeAgePanel.gameObject.SetActive(isEnable);
        // The top bar and navigation are shown exactly when the age panel is hidden.
        topBarRoot.SetActive(!isEnable);
        navigationRoot.SetActive(!isEnable);
    }

    void SetupTownTransform() {
        // Stretches the town to fill its parent, with zero offsets.
        townTransform.anchorMax = Vector2.one;
        townTransform.anchorMin = Vector2.zero;
        townTransform.offsetMax = Vector2.zero;
        townTransform.offsetMin = Vector2.zero;
    }

    void ChooseNeededAspect() {
        float aspectTolerance = 0.05f;
        // Height over width: 1920x1080 gives 1.778, within 0.05 of 16:9. 2340x1080 gives 2.167 and
        // keeps the default layout.
        float currentAspect = (float)Screen.height / Screen.width;
        float differToDefaultAspect = Mathf.Abs(currentAspect - 16f / 9f);
        if (differToDefaultAspect < aspectTolerance) {
            useUsusalAspect = true;
        }
    }

    /// <summary>
    /// The old man talking shows the quest window. His walking, below, hides it.
    /// </summary>
    void OnOldmanStartTalking() {
        questsWindow.SetActive(true);
    }
    void OnOldManStartWalking() {
        questsWindow.SetActive(false);
    }
}
