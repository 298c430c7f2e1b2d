/*
 * Shop entry for one modification: shows a "new" badge and a price or diamond cost on its buy
 * button, and carries out the purchase. SetModification must run before any click, since every
 * other method reads Modification. OnBuyBtnClick leads to MakeRealPurchase, which either applies a
 * diamond-paid boost at once or hands store purchases to Purchaser along with this item; that
 * route and ApplyPurchase both end in ApplyProduct. The "new" flag is kept in PlayerPrefs under
 * the modification id, so it survives restarts.
 */
using UnityEngine;
using System.Collections.Generic;
using Analytics;
using System;

public class ShopBoostsTabItem : ModificationWindowTabItem {

    #region Fields

    /// <summary>
    /// DebugDescription values that choose the purchase route: store purchase, Tapjoy offer wall, a
    /// one-time offer that removes the item once bought, and the monthly pack with a day counter.
    /// </summary>
    private const string iapPurchaseDescr = "IAP";
    private const string freePurchaseDescr = "FREE";
    private const string offerPurchaseDescr = "OFFER";
    private const string iapMonthPurchaseDescr = "IAP_TIME";
    private const string diamondIApPurchase = "BoostTab_diamonds";
    /// <summary>
    /// ModificationType of boosts paid with diamonds rather than through the store.
    /// </summary>
    private const string boostPurchase = "BoostTab_boost";

    [SerializeField]
	private UnityEngine.UI.Image buyButtonImage;
	[SerializeField]
	private UnityEngine.UI.Text buyButtonText;
    [SerializeField]
    private NewIconWithParticles newItemEffect;
    [SerializeField]
    private Sprite enableBuyImage;
    [SerializeField]
    private Sprite disableBuyImage;

    private const string imagesPath = "Icons/Resource Icons med/";
    private const string dollarImageName = "dollar";
    private const string diamondImageName = "icon_diamond_med";
    private const string freeDes = "free_des";
    private const string buyDes = "buy_des";
    /// <summary>
    /// Tint for the buy button while a monthly pack is already running.
    /// </summary>
    private readonly Color disableColor = new Color(0.89019608f, 0.89803922f, 0.90588236f, 1.0f);
    private RectTransform buyButtonTextTransform;
    private UnityEngine.UI.Button buyButton;
    public GameObject BuyButton;

    #endregion

    #region Public methods

    private void Awake() {
        buyButtonTextTransform = buyButtonText.gameObject.GetComponent<RectTransform>();
        buyButton = BuyButton.GetComponent<UnityEngine.UI.Button>();
    }

    /// <summary>
    /// Clears a pending "new" flag (1 to 0) once the item is hidden, so the badge shows during only
    /// one visit to the shop; ids never flagged stay untouched.
    /// </summary>
    private void OnDisable() {
        if(Modification != null &&
           PlayerPrefs.HasKey(Modification.Id)) {
            if(PlayerPrefs.GetInt(Modification.Id) == 1) {
                PlayerPrefs.SetInt(Modification.Id, 0);
            }
        }
    }

    public override void SetModification(Modification modification) {
        base.SetModification(modification);

        SetupNewItem();
        SetupBuyButton();
    }

    #endregion

    #region Private methods

    /// <summary>
    /// On first sight of an id (no PlayerPrefs key), ShowAsNew must be exactly "TRUE" to store 1
    /// and show particles; later calls only replay the stored flag, so changing ShowAsNew has no
    /// effect once the key exists.
    /// </summary>
    private void SetupNewItem() {
        if(Modification != null &&
              !PlayerPrefs.HasKey(Modification.Id)) {
            if(Modification.ShowAsNew.Equals("TRUE")) {
                PlayerPrefs.SetInt(Modification.Id, 1);
                newItemEffect.ActivateWithParticles();
            } else {
                PlayerPrefs.SetInt(Modification.Id, 0);
                newItemEffect.Diactivate();
            }
        }else {
            if(Modification != null) {
                if(PlayerPrefs.GetInt(Modification.Id) == 1) {
                    newItemEffect.ActivateWithParticles();
                }else {
                    newItemEffect.Diactivate();
                }
            }
        }
    }

    /// <summary>
    /// Restores the enabled look first, because the monthly view greys the button and this method
    /// can run again. Store items show the price, e.g. 4.99 gives "$ 4.99", or the localized free
    /// text at 0 or below; the currency icon is hidden and the text's left anchor set to 0 so it
    /// fills the button. Other items show the diamond icon and the absolute diamond amount, e.g.
    /// -50 gives "50"; the loop does not stop, so the last diamond effect wins.
    /// </summary>
    private void SetupBuyButton() {
        buyButton.image.color = Color.white;
        buyButton.image.sprite = enableBuyImage;
        IAPItem iap = CharpSingleton<IapKeeper>.Instance.GetById(Modification.Id);
        if(iap != null) {
            float price = iap.Price;
            if(price > 0) {
                buyButtonText.text = string.Concat(
                "$ ",
                    iap.Price);
            }else {
                buyButtonText.text = CharpSingleton<LocalizationKeeper>.Instance.Localize(freeDes);
            }
            buyButtonImage.enabled = false;
            Vector2 minAnchor = buyButtonTextTransform.anchorMin;
            minAnchor.x = 0;
            buyButtonTextTransform.anchorMin = minAnchor;
            // An active monthly pack replaces the price with its day counter; only the first
            // time-extended purchase is shown.
            if(Modification.DebugDescription.Equals(iapMonthPurchaseDescr)) {
                if(CharpSingleton<PlayerData>.Instance.TimeExtendedPurchases.Count > 0) {
                    ChangeMounthClaimButtonView(CharpSingleton<PlayerData>.Instance.TimeExtendedPurchases[0]);
                }
            }
        }else {
            buyButtonImage.sprite = ResLoader.Load<Sprite>(imagesPath + diamondImageName);
            List<Effect> effects = CharpSingleton<EffectsKeeper>.Instance.GetAllById(Modification.ActivationEffectId);
            for(int i = 0; i < effects.Count; i++) {
                if(effects[i].TargetId.Equals("diamond")) {
                    float f = Mathf.Abs(effects[i].TargetAmount);
                    buyButtonText.text = f.ToString();
                }
            }
        }
    }

    private void OnFailedPurchase(string error) {
        Debug.LogWarning("ShopBoostsTabItem OnFailedPurchase  Error is   " + error);
    }

    /// <summary>
    /// Looks up IAP entries by store id and ignores the purchase when the first match belongs to
    /// another modification; with no match at all the product is still applied here.
    /// </summary>
    public void ApplyPurchase(string purchaseID, PurchaseProduct product = null) {
        List<IAPItem> ips = CharpSingleton<IapKeeper>.Instance.FindAll((x) => x.StoreId.Equals(purchaseID));
        if(ips.Count > 0 && !ips[0].Id.Equals(Modification.Id)) {
            return;
        }
        ApplyProduct(product);
    }

    /// <summary>
    /// True only for diamond-paid boosts whose diamond effect the balance covers; a cost is a
    /// negative amount, so 30 diamonds against -50 gives -20 and is refused, while exactly enough
    /// gives 0 and passes.
    /// </summary>
    private bool CheckBoostPurchaseByDimondsCount() {
        if(Modification.ModificationType.Equals(boostPurchase)) {
            List<Effect> effs = CharpSingleton<EffectsKeeper>.Instance.GetAllById(Modification.ActivationEffectId);
            Effect eff = null;
            foreach(var ef in effs) {
                if(ef.TargetId.Equals("diamond")) {
                    eff = ef;
                    break;
                }
            }
            if(eff != null && CharpSingleton<InventoryBridge>.Instance.GetCountOf("diamond") + eff.TargetAmount >= 0) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The tutorial check runs even when the purchase is then skipped. A running monthly pack
    /// blocks a second purchase, since the button then shows its counter.
    /// </summary>
    public void OnBuyBtnClick() {
        CheckAgeAdvanceTutorial();

        if(Modification.DebugDescription.Equals(iapMonthPurchaseDescr) &&
            CharpSingleton<PlayerData>.Instance.TimeExtendedPurchases.Count > 0) {
            return;
        } else {
            MakeRealPurchase();
        }
    }

    /// <summary>
    /// Flies a diamond icon from the buy button to the top bar's diamond counter only when the
    /// modification grants diamonds (positive amount); spending shows nothing.
    /// </summary>
    private void ShowEffect() {
        List<Effect> effects = CharpSingleton<EffectsKeeper>.Instance.GetAllById(Modification.ActivationEffectId);
        bool isDiamondEffect = false;
        foreach(Effect effect in effects) {
            if(effect.TargetId == "diamond" && effect.TargetAmount > 0) {
                isDiamondEffect = true;
                break;
            }
        }

        if(isDiamondEffect) {
            Resource diamond = CharpSingleton<ResourcesKeeper>.Instance.GetById("diamond");
            EffectHelper.CreateBoughtEffect(
                BuyButton.transform,
                TopBar.Instance.DiamondsCountLabel.transform,
                diamond.IconId);
        }
    }

    /// <summary>
    /// A null product means the purchase did not come from the store, e.g. a diamond-paid boost, so
    /// nothing is reported. For store and monthly items the first effect targeting diamonds or
    /// "FREE" is reported with the product, then the server event is sent.
    /// </summary>
    private void CheckIApPurchase(PurchaseProduct product) {

        if(product == null) {
            return;
        }

        if(Modification.DebugDescription.Equals(iapPurchaseDescr) ||
           Modification.DebugDescription.Equals(iapMonthPurchaseDescr)) {
            List<Effect> effects = CharpSingleton<EffectsKeeper>.Instance.GetAllById(Modification.ActivationEffectId);
            Effect eff = null;
            foreach(Effect ef in effects) {

                if(ef.TargetId.Equals("diamond") || ef.TargetId.Equals(freePurchaseDescr)) {
                    eff = ef;
                    break;
                }
            }
            GameDataCollectionService.AddIApPurchase(eff, product);

            ServerApi.SendIApPurchaseEvent();
        }
    }

    /// <summary>
    /// Records diamond spending for boosts: with a cost of -50, subtracting the negative amount
    /// raises HCPB by 50 and the event logs 50.
    /// </summary>
    private void CheckBoostPurchase() {
        if(Modification.ModificationType.Equals(boostPurchase)) {
            List<Effect> effects = CharpSingleton<EffectsKeeper>.Instance.GetAllById(Modification.ActivationEffectId);
            Effect eff = null;
            foreach(Effect ef in effects) {
                if(ef.TargetId.Equals("diamond")) {
                    eff = ef;
                    break;
                }
            }
            CharpSingleton<PlayerData>.Instance.HCPB -= (int)eff.TargetAmount;
            CharpSingleton<PlayerData>.Instance.AddHCPurchaseEvent("HCPB", -eff.TargetAmount);
            AppAudioSource.Instance.PlayBoostSound();
        }
    }

    /// <summary>
    /// Boosts skip the store and are applied at once. Everything else needs an IAP entry for the
    /// id: store, offer and monthly items are bought through Purchaser with this item passed along,
    /// "FREE" items open the Tapjoy offer wall, and any other description does nothing.
    /// </summary>
    private void MakeRealPurchase() {
        if(Modification.ModificationType.Equals(boostPurchase)) {
            ApplyProduct(null);
        } else {
            IAPItem iap = CharpSingleton<IapKeeper>.Instance.GetById(Modification.Id);
            if(iap != null) {
                string desc = Modification.DebugDescription;
                if(desc.Equals(iapPurchaseDescr) ||
                    desc.Equals(offerPurchaseDescr) ||
                    desc.Equals(iapMonthPurchaseDescr)) {
                    Purchaser.Instance.BuyProduct(Modification.Id, this);
                }
                else if(Modification.DebugDescription.Equals(freePurchaseDescr)) {
                    AppAudioSource.Instance.PlayDefaultSound();
                    TapjoyService.Instance.ShowOfferWallPlacement();
                }
            }
        }
    }

    /// <summary>
    /// Spending and the fly animation are recorded only after TryDoEffect succeeds. Reporting and
    /// the top bar refresh follow on every path past the affordability check. An offer is added to
    /// BoughtOffers before this item is destroyed, which keeps ShopItemsPanel from creating it
    /// again.
    /// </summary>
    private void ApplyProduct(PurchaseProduct product) {
        // Only the id "boost_instant" is checked for enough diamonds; returning here also skips
        // reporting.
        if(Modification.Id.Equals("boost_instant") && !CheckBoostPurchaseByDimondsCount()) {
            return;
        }
        if(Modification.Id.Equals("pack_monthly")) {
            TimeExtendedIApPurchaseData newTimeData = CreateNewTimeExtendedData();
            CharpSingleton<PlayerData>.Instance.TimeExtendedPurchases.Add(newTimeData);
            CreateClaimPopup(newTimeData);
            ChangeMounthClaimButtonView(newTimeData);
        } else {
            if(Modification.TryDoEffect()) {
                CheckBoostPurchase();
                ShowEffect();
            }
        }
        CheckIApPurchase(product);
        TopBar.Instance.UpdateView();
        if(Modification.DebugDescription.Equals(offerPurchaseDescr)) {
            CharpSingleton<PlayerData>.Instance.BoughtOffers.Add(Modification.Id);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// A monthly pack runs 30 days from now and grants 5 diamonds per day.
    /// </summary>
    private TimeExtendedIApPurchaseData CreateNewTimeExtendedData() {
        return new TimeExtendedIApPurchaseData() {
            DaysOfWork = 30,
            StartDate = DateTime.Now,
            LastAddDate = DateTime.Now,
            ResourceId = "diamond",
            DailyBonusAmmount = 5,
            NeedToRemove = false
        };
    }

    private void CreateClaimPopup(TimeExtendedIApPurchaseData purchaseData) {
        ClaimMonthPruchasePopup popup = PopupsController.Instance.Show(PopupsController.Type.ClaimMonthPruchasePopup) as ClaimMonthPruchasePopup;
        popup.Setup(purchaseData);
    }

    /// <summary>
    /// Counts calendar days, ignoring time of day: bought today shows "1/30", bought 29 days ago
    /// shows "30/30".
    /// </summary>
    private void ChangeMounthClaimButtonView(TimeExtendedIApPurchaseData purchaseData) {
        int dayOfWork = (int)(DateTime.Now.Date - purchaseData.StartDate.Date).TotalDays + 1;
        buyButtonText.text = string.Format("{0}/{1}", dayOfWork.ToString(), purchaseData.DaysOfWork);
        buyButton.image.color = disableColor;
        buyButton.image.sprite = disableBuyImage;
    }

    /// <summary>
    /// Switches to the buildings tab when exactly 3 of "agriculture_age" are held; the float
    /// comparison is exact.
    /// </summary>
    private void CheckAgeAdvanceTutorial() {
        if(InventoryBridge.Instance.GetCountOf("agriculture_age").Equals(3f)) {
            NavigationPanel.Instance.MoveToBuildingsTab();
        }
    }

    #endregion

}
