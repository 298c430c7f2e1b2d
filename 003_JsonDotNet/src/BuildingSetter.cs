/*
 * Drives one modification cell in a UI list. UpdateData takes a Modification and fills the icon,
 * name and count label from the resource, localization and inventory singletons. It then derives
 * one of six State values and passes it to two nested view classes, which switch materials,
 * colours, back images and tweens. GetState combines the inventory count and active flag for the
 * modification's id with whether the modification can be used with the cached effect results.
 * SetupCurrentModification caches those results for the first item, and BuySuccess refreshes them.
 * Selection is stored in IsSelected and only becomes visible at the next SetState call.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BuildingSetter : UIQuerryBaseObjectSetter
{
    #region Properties

    public OpenHintCellButton CellButton;
    public bool UseResourceAsCount;
    /// <summary>
    /// When true, the count lookup in UpdateData uses the modification id with a leading "!";
    /// UseResourceAsCount is checked after it and overrides the result.
    /// </summary>
    public bool UseHiddenResourceCount = true;
    /// <summary>
    /// When true, GetState returns PurchasedAndCanAfford without consulting inventory or CanUse.
    /// </summary>
    public bool AlwaysActive = false;
    /// <summary>
    /// Read by both view SetState calls; assigning it alone changes nothing on screen.
    /// </summary>
    public bool IsSelected;

    [SerializeField]
    protected IconAndNameView _iconAndNameView;
    [SerializeField]
    protected CountLabelView _countLabelView;

    /// <summary>
    /// Localization key formatted with a number: the inventory count of an active item, or 0 when
    /// no inventory entry exists.
    /// </summary>
    public static readonly string ModificatorCountLocId = "ModificatorCount";

    private State _currentState;
    /// <summary>
    /// Localization key shown on the count label when the inventory entry exists but is not active.
    /// </summary>
    private readonly string offLoc = "Off_loc";

    #endregion

    #region UnityMethods

    /// <summary>
    /// Resets selection before any UpdateData or SetState call reads it.
    /// </summary>
    private void Awake()
    {
        IsSelected = false;
        _currentState = State.NotPurchasedAndCannotAfford;
    }

    /// <summary>
    /// The selected background is hidden on both enable and disable, so a reused cell shows no old
    /// highlight until SetState runs again.
    /// </summary>
    protected virtual void OnEnable()
    {
        _iconAndNameView.selectedBack.enabled = false;
    }

    private void OnDisable()
    {
        _iconAndNameView.selectedBack.enabled = false;
    }

    #endregion

    #region OverridedMethods

    /// <summary>
    /// A new item starts with the count label hidden; SetupCurrentModification or SetSelected show
    /// it again.
    /// </summary>
    protected sealed override void NewItemShow()
    {
        ShowHideCountLabel(false);
    }

    #endregion

    #region InheritanceMethods

    /// <summary>
    /// Runs only while no modification is cached, so the first Modification wins and later calls
    /// leave the cached modification, effects and results untouched. The activation effects are
    /// wrapped in EffectResults for the CanUse check in GetState. If inventory already holds a
    /// positive count for the id built by AddExclamationMark, the first-time marker is cleared and
    /// the count label shown.
    /// </summary>
    protected void SetupCurrentModification(object item)
    {
        if (_currModification == null)
        {
            _currModification = item as Modification;
            _currOnceEffects = CharpSingleton<EffectsKeeper>.Instance.GetAllById(_currModification.ActivationEffectId);
            _currEffectResults = new EffectResults(_currOnceEffects);

            float count = CharpSingleton<InventoryBridge>.Instance.GetCountOf(StringExtentions.AddExclamationMark(_currModification.Id));
            if (count > 0)
            {
                FirstTimeShow(false);
                ShowHideCountLabel(true);
            }
        }
    }

    /// <summary>
    /// The item is stored as the current object even when it is not a Modification, but nothing
    /// else changes then. SetupCurrentModification must run first because every later step reads
    /// _currModification or _currEffectResults.
    /// </summary>
    public override void UpdateData(object item)
    {
        _currentObject = item;

        if (item is Modification)
        {
            SetupCurrentModification(item);

            SetIconAndNameViewSprite(_currModification);
            SetIconAndNameViewName(_currModification);

            // The lookup id depends on the two count flags; see SetIconAndNameViewCount.
            string itemId = SetIconAndNameViewCount(_currModification);

            InventoryItem test = CharpSingleton<InventoryBridge>.Instance.GetById(itemId);

            // The label has three outcomes: an active entry shows its localized count, an inactive
            // entry shows the localized off text, and no entry shows the count text with 0.
            if (test != null)
            {
                if (CharpSingleton<InventoryBridge>.Instance.IsActive(itemId))
                {
                    if (_countLabelView.label != null)
                        _countLabelView.label.text =
                            CharpSingleton<LocalizationKeeper>.Instance.Localize(ModificatorCountLocId,
                                CharpSingleton<LocalizationKeeper>.Instance.LocalizeNumber(test.Count));
                }
                else
                {
                    _countLabelView.label.text = CharpSingleton<LocalizationKeeper>.Instance.Localize(offLoc);
                }
            }
            else
            {
                if (_countLabelView.label != null)
                    _countLabelView.label.text = CharpSingleton<LocalizationKeeper>.Instance.Localize(ModificatorCountLocId, 0);
            }

            // The state is recomputed on every update, so inventory changes made elsewhere appear
            // the next time UpdateData runs.
            SetState(GetState());
            CheckCellButton(_currModification);
        }
    }

    /// <summary>
    /// The effects are fetched again after a purchase so that the next GetState runs its CanUse
    /// check on fresh results; the state itself is not recomputed here.
    /// </summary>
    public override void BuySuccess()
    {
        _currOnceEffects = CharpSingleton<EffectsKeeper>.Instance.GetAllById(_currModification.ActivationEffectId);
        _currEffectResults = new EffectResults(_currOnceEffects);

        _iconAndNameView.PlayBuyAnimation();
    }

    /// <summary>
    /// Applies the same state and selection flag to the count label first, then to the icon and
    /// name view.
    /// </summary>
    public virtual void SetState(State state)
    {
        _countLabelView.SetState(state, IsSelected);
        _iconAndNameView.SetState(state, IsSelected);
    }

    /// <summary>
    /// Clears the first-time marker, shows the count label and stores the flag; the selection look
    /// appears only once SetState runs, for example through UpdateData.
    /// </summary>
    public void SetSelected(bool isSelected)
    {
        FirstTimeShow(false);
        ShowHideCountLabel(true);
        IsSelected = isSelected;
    }

    #endregion

    /// <summary>
    /// Trace: with a count of 2, the entry inactive and CanUse true, the result is OffAndCanAfford.
    /// With a count of 0 and CanUse false, it is NotPurchasedAndCannotAfford.
    /// </summary>
    public State GetState()
    {
        if (AlwaysActive)
        {
            return State.PurchasedAndCanAfford;
        }

        // This default is overwritten by the helper in every branch below.
        State _state = State.NotPurchasedAndCannotAfford;

        bool _isModificationCanUse = _currModification.CanUse(_currEffectResults);

        // This inventory id comes from CheckModificationType, not from the count-label id chosen
        // in UpdateData, so the two can differ.
        string _modificationId = CheckModificationType(_currModification);

        if (_isModificationCanUse)
        {
            SetState(_modificationId, State.PurchasedAndCanAfford, State.OffAndCanAfford, State.NotPurchasedAndCanAfford,
                ref _state);
        }
        else
        {
            SetState(_modificationId, State.PurchasedAndCannotAfford, State.OffAndCannotAfford,
                State.NotPurchasedAndCannotAfford,
                ref _state);
        }

        return _state;
    }

    /// <summary>
    /// Picks one of three candidate states from the inventory: a positive count with the entry
    /// active gives firstType, a positive count inactive gives secondType, and a zero or lower
    /// count gives thirdType.
    /// </summary>
    private void SetState(string modificationID, State firstType, State secondType, State thirdType, ref State state)
    {
        if (CharpSingleton<InventoryBridge>.Instance.GetCountOf(modificationID) > 0)
        {
            if (CharpSingleton<InventoryBridge>.Instance.IsActive(modificationID))
            {
                state = firstType;
            }
            else
            {
                state = secondType;
            }
        }
        else
        {
            state = thirdType;
        }
    }

    /// <summary>
    /// Does nothing when no button is assigned; both boost checks receive the same local
    /// DateTime.Now, so they judge the same instant.
    /// </summary>
    private void CheckCellButton(Modification modific)
    {
        if (CellButton != null)
        {
            DateTime now = DateTime.Now;

            CellButton.SetAdVideoAnimState(modific.IsBoostActive(now));
            CellButton.SetBigBoostAnimState(modific.IsBoostAvailable(now));
        }
    }

    /// <summary>
    /// The sprite is loaded only while the icon has none, so the first loaded sprite stays for
    /// later items; the modification type is passed along as debug text.
    /// </summary>
    private void SetIconAndNameViewSprite(Modification modific)
    {
        if (_iconAndNameView.icon != null && _iconAndNameView.icon.sprite == null)
        {
            var garSingleton = CharpSingleton<GameResourcesKeeper>.Instance;
            string curDebugString = modific.ModificationType;
            var sprite = garSingleton.GetSpriteById(modific.IconId, true, false, curDebugString);
            _iconAndNameView.icon.sprite = sprite;
        }
    }

    /// <summary>
    /// The name is localized only while the text is empty; the `name &amp;&amp;` test relies on
    /// Unity's object-to-bool conversion, which is false for an unassigned or destroyed Text.
    /// </summary>
    private void SetIconAndNameViewName(Modification modific)
    {
        if (_iconAndNameView.name && string.IsNullOrEmpty(_iconAndNameView.name.text))
        {
            _iconAndNameView.name.text =
                CharpSingleton<LocalizationKeeper>.Instance.Localize(modific.NameLocId);
        }
    }

    /// <summary>
    /// Example for Id "Mill": with default flags the result is "!Mill"; with UseResourceAsCount the
    /// result is "Mill", because Replace strips every "!" from the raw Id, including the prefix
    /// added just above.
    /// </summary>
    private string SetIconAndNameViewCount(Modification modific)
    {
        string id = modific.Id;

        if (UseHiddenResourceCount)
            id = "!" + modific.Id;
        if (UseResourceAsCount)
        {
            id = modific.Id.Replace("!", string.Empty);
        }

        return id;
    }

    /// <summary>
    /// The Id is passed through RemoveExclamationMark, then prefixed with "!" unless
    /// UseResourceAsCount is set; UseHiddenResourceCount plays no part here.
    /// </summary>
    private string CheckModificationType(Modification modific)
    {
        string tempID = modific.Id;
        tempID = tempID.RemoveExclamationMark();
        if (!UseResourceAsCount) return "!" + tempID;
        else return tempID;
    }

    private void ShowHideCountLabel(bool isShow)
    {
        if (_countLabelView.label != null)
        {
            _countLabelView.label.enabled = isShow;
        }
    }

    /// <summary>
    /// Serialized so that the images, animators, materials and colours are assigned in the
    /// inspector; it turns a State into icon material, name colour and background visibility.
    /// </summary>
    [Serializable]
    protected sealed class IconAndNameView
    {
        #region Properties

        public Image background;
        public Image selectedBack;
        public Image icon;

        public PlaySwirlAlphaAnim swirl;
        public Animator swirlBuyAnim;
        public Animator iconBuyAnim;

        public Text name;

        /// <summary>
        /// One material and one colour per visual case; NotPurchasedAndCanAfford and
        /// OffAndCanAfford share a pair.
        /// </summary>
        public Material notPurchaseAndCannotAfford;
        public Material offAndCannotAfford;
        public Material notPurchasedOrOffAndCanAfford;
        public Material purchasedAndCanNotAfford;
        public Material purchasedAndCanAfford;

        public Color notPurchaseAndCannotAffordColor;
        public Color offAndCannotAffordColor;
        public Color notPurchasedOrOffAndCanAffordColor;
        public Color purchasedAndCanNotAffordColor;
        public Color purchasedAndCanAffordColor;
        /// <summary>
        /// Defaults to true; when false, SetState leaves selectedBack as it is.
        /// </summary>
        [HideInInspector] public bool ShouldSwitchSelectedBackState = true;

        #endregion
        #region InheritanceMethods

        /// <summary>
        /// Runs only when both animators are assigned, then starts the swirl and fires the "Buy"
        /// trigger on both.
        /// </summary>
        public void PlayBuyAnimation()
        {
            if (swirlBuyAnim != null && iconBuyAnim != null)
            {
                swirl.StartAnimating();
                swirlBuyAnim.SetTrigger("Buy");
                iconBuyAnim.SetTrigger("Buy");
            }
        }

        /// <summary>
        /// Without a background nothing is changed at all, not even the selection image.
        /// </summary>
        public void SetState(State state, bool isSelected)
        {
            if (background == null) return;

            if (ShouldSwitchSelectedBackState)
            {
                selectedBack.enabled = isSelected;
            }

            if (swirl != null)
            {
                swirl.ShowSwirl(isSelected, IsShowSwirl(state));
            }

            ChooseState(state);
        }

        #endregion

        #region UsuallyMethods

        /// <summary>
        /// The name is enabled in every case; the background is on only in
        /// NotPurchasedAndCanAfford, OffAndCanAfford and PurchasedAndCanAfford. An unknown value
        /// logs an error and leaves the visuals unchanged.
        /// </summary>
        private void ChooseState(State state)
        {
            switch (state)
            {
                case State.NotPurchasedAndCannotAfford:
                    SettingState(false, notPurchaseAndCannotAfford, true, notPurchaseAndCannotAffordColor);
                    break;
                case State.OffAndCannotAfford:
                    SettingState(false, offAndCannotAfford, true, offAndCannotAffordColor);
                    break;
                case State.NotPurchasedAndCanAfford:
                case State.OffAndCanAfford:
                    SettingState(true, notPurchasedOrOffAndCanAfford, true, notPurchasedOrOffAndCanAffordColor);
                    break;
                case State.PurchasedAndCannotAfford:
                    SettingState(false, purchasedAndCanNotAfford, true, purchasedAndCanNotAffordColor);
                    break;
                case State.PurchasedAndCanAfford:
                    SettingState(true, purchasedAndCanAfford, true, purchasedAndCanAffordColor);
                    break;
                default:
                    Debug.LogErrorFormat("State {0} does not exist", state);
                    break;
            }
        }

        /// <summary>Устанавливает параметры</summary>
        /// <param name="isBackEnable">Включается ли подложка-новинка</param>
        /// <param name="iconMaterial">Материал иконки</param>
        /// <param name="isNameEnable">Включается ли подпись</param>
        /// <param name="nameColor">Цвет подписи</param>
        private void SettingState(bool isBackEnable, Material iconMaterial, bool isNameEnable, Color nameColor)
        {
            background.enabled = isBackEnable;
            icon.material = iconMaterial;
            name.enabled = isNameEnable;
            name.color = nameColor;
        }

        /// <summary>
        /// The swirl is shown only for the three can-afford states.
        /// </summary>
        private bool IsShowSwirl(State state)
        {
            if (state == State.NotPurchasedAndCannotAfford || state == State.OffAndCannotAfford ||
                state == State.PurchasedAndCannotAfford)
            {
                return false;
            }
            else return true;
        }

        #endregion
    }

    [Serializable]
    protected class CountLabelView
    {
        #region Properties

        public Image backImage;
        public Text label;
        public Color canAfford;
        public Color canNotAfford;
        public Color offColor;

        /// <summary>
        /// When true, SetState hides the label and back image and skips the colour switch, the
        /// selection colour and the tweens.
        /// </summary>
        public bool needAdditionalSetup;
        [SerializeField]
        protected Vector2 _openedLabelPosition;
        [SerializeField]
        protected Vector2 _closedLabelPosition;

        /// <summary>
        /// Enables the label position tweens between the opened and closed positions on selection
        /// changes.
        /// </summary>
        [SerializeField]
        protected bool _needChangeCountLabel = false;

        #endregion

        /// <summary>
        /// Needs both backImage and label assigned; otherwise the call returns without changes.
        /// </summary>
        public void SetState(State state, bool isSelected)
        {
            if (backImage == null || label == null)
            {
                return;
            }

            if (needAdditionalSetup)
            {
                label.enabled = false;
                backImage.enabled = false;
                return;
            }

            // The back image is enabled only for NotPurchasedAndCanAfford and
            // PurchasedAndCanAfford; both off states use offColor.
            switch (state)
            {
                case State.NotPurchasedAndCannotAfford:
                    backImage.enabled = false;
                    label.color = canNotAfford;
                    break;
                case State.OffAndCannotAfford:
                    backImage.enabled = false;
                    label.color = offColor;
                    break;
                case State.NotPurchasedAndCanAfford:
                    backImage.enabled = true;
                    label.color = canAfford;
                    break;
                case State.OffAndCanAfford:
                    backImage.enabled = false;
                    label.color = offColor;
                    break;
                case State.PurchasedAndCannotAfford:
                    backImage.enabled = false;
                    label.color = canNotAfford;
                    break;
                case State.PurchasedAndCanAfford:
                    backImage.enabled = true;
                    label.color = canAfford;
                    break;
                default:
                    Debug.LogErrorFormat("State {0} does not exist", state);
                    break;
            }

            // Selection overrides the colour set by the switch with canAfford.
            if (isSelected)
            {
                label.color = canAfford;

                if (_needChangeCountLabel)
                {
                    // The back image's GameObject is deactivated at once on selection and
                    // reactivated only when the closing tween completes; the switch above toggles
                    // only Image.enabled, so both must be on for the back to show.
                    backImage.gameObject.SetActive(false);

                    // Moves the label to the opened position over 0.05 seconds; deselection moves
                    // it back over 0.02 seconds.
                    DOTween.To(() => label.rectTransform.anchoredPosition,
                    newPos => { label.rectTransform.anchoredPosition = newPos; },
                        _openedLabelPosition, 0.05f);
                }
            }
            else
            {
                if (_needChangeCountLabel)
                {
                    DOTween.To(() => label.rectTransform.anchoredPosition,
                    newPos => { label.rectTransform.anchoredPosition = newPos; },
                        _closedLabelPosition, 0.02f)
                        .OnComplete(() =>
                        {
                            backImage.gameObject.SetActive(true);
                        });
                }
            }
        }
    }

    public enum State
    {
        NotPurchasedAndCannotAfford,
        OffAndCannotAfford,
        NotPurchasedAndCanAfford,
        OffAndCanAfford,
        PurchasedAndCannotAfford,
        PurchasedAndCanAfford
    }
}
