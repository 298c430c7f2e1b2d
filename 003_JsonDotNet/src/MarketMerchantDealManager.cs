/*
 * Drives the merchant deal panel. It refreshes on each MerchantManager update and once per second,
 * showing the countdown to the next merchant and the current deal's cost and icon. It also shows
 * whether the player's coins cover that cost. Refresh spends one diamond to respawn the merchant,
 * and making a deal clears the panel and locks the buy button before MerchantManager performs the
 * deal. A NewIconWithParticles highlight stays on until PlayerData records that the merchant's new
 * item was seen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MarketMerchantDealManager : MonoBehaviour
{
    public Text NewMerchantInfoLabel;
    public Text DealLabel;
    public Text CoinLabel;
    public Text ResName;
    public Image ResIcon;
    public Image CoinIcon;
    public Button BuyButton;

    public Image BuyPanelBack;
    public Color canDealColor;
    public Color cannotDealColor;
    public Color dealMadeColor;

    [SerializeField]
    private Sprite canDealState;
    [SerializeField]
    private Sprite cannotDealState;

    [SerializeField]
    private NewIconWithParticles firstShowMerchantEffect;

    private Image buyButtonImage;
    

    private void Awake()
    {
        UnitySingleton<MerchantManager>.Instance.OnUpdate.AddListener(UpdateLabels);
        // Repeating every second keeps the countdown ticking between MerchantManager update
        // events; InvokeRepeating finds the method by its string name, so renaming UpdateLabels
        // breaks the timer.
        InvokeRepeating("UpdateLabels", 0, 1);

        // Cached once here so that UpdateBuyPanel can swap the sprite.
        buyButtonImage = BuyButton.GetComponent<Image>();
    }

    private void OnEnable()
    {
        if(firstShowMerchantEffect == null)
        {
            return;
        }

        if (!CharpSingleton<PlayerData>.Instance.MerchantNewItemSaw)
        {
            firstShowMerchantEffect.Activate();
        }
        else
        {
            firstShowMerchantEffect.Diactivate();
        }
    }

    private void OnDisable()
    {
        if(CharpSingleton<PlayerData>.Instance.MerchantNewItemSaw) // Если продажу посмотрели
        {
            firstShowMerchantEffect.Diactivate();
        }
    }

    private void UpdateLabels()
    {
        // Timestamps are in milliseconds, hence the division by 1000: a difference of 125000 ms
        // becomes 125 s and shows as 02:05, with leftover milliseconds dropped by integer
        // division.
        long timestampDiff = UnitySingleton<MerchantManager>.Instance.NextMerchantTime - Timer.GetTimestamp();
        timestampDiff /= 1000;
        TimeSpan t = TimeSpan.FromSeconds(timestampDiff);
        NewMerchantInfoLabel.text = string.Format("New merchant arrives in {0:mm\\:ss}", t);

        if(UnitySingleton<MerchantManager>.Instance.CurrentDeal != null)
        {
            MerchantDeal deal = UnitySingleton<MerchantManager>.Instance.CurrentDeal;

            float res = CharpSingleton<InventoryBridge>.Instance.GetCountOf("coin");
            // Shows the cost over the coins held, capped at the cost: a cost of 50 reads 50/30
            // with 30 coins and 50/50 with 80 coins.
            CoinLabel.text = deal.Cost + "/" + Mathf.Min(deal.Cost, res);

            DealLabel.text = deal.Localize();

            Resource resource = CharpSingleton<ResourcesKeeper>.Instance.GetById(deal.ResourceId);
            ResIcon.sprite = CharpSingleton<GameResourcesKeeper>.Instance.GetSpriteById(resource.IconId, true, false, null);
            ResName.text = string.Empty;
            resource = CharpSingleton<ResourcesKeeper>.Instance.GetById("coin");
            CoinIcon.sprite = CharpSingleton<GameResourcesKeeper>.Instance.GetSpriteById(resource.IconId, true, false, null);

            // Buying needs at least the full cost in coins; UpdateBuyPanel switches the button,
            // its sprite and the panel colour together.
            bool canBuy = res < deal.Cost ? false : true;

            if(canBuy)
            {
                UpdateBuyPanel(true, canDealState, canDealColor);
            }
            else
            {
                UpdateBuyPanel(false, cannotDealState, cannotDealColor);
            }
        }
    }

    /// <summary>
    /// При нажатии кнопки Refresh.
    /// </summary>
    public void RefreshPressed()
    {
        // Refresh costs one diamond; TryUseEffect spends it only if the player has it, and
        // otherwise a popup reports the shortfall.
        Effect costEffect = Effect.CreateSpentResource("diamond", 1);

        if (CharpSingleton<EffectsKeeper>.Instance.TryUseEffect(costEffect))
        {
            OnRefresh();
        }
        else
        {
            InfoPopup info = UnitySingleton<PopupsController>.Instance.Show(PopupsController.Type.InfoPopup) as InfoPopup;
            info.SetText("Not enough diamonds");
        }
    }

    public void MakeDeal()
    {
        // Clearing first leaves the panel blank and the button locked with the deal-made colour
        // until a later UpdateLabels redraws it.
        StopNextDeal();

        UnitySingleton<MerchantManager>.Instance.MakeDeal(BuyButton.transform);
        firstShowMerchantEffect.Diactivate();
    }

    private void OnRefresh()
    {
        UnitySingleton<MerchantManager>.Instance.RespawnMerchant();
        firstShowMerchantEffect.Diactivate();
    }

    private void UpdateBuyPanel(bool interactable, Sprite stateSprite, Color stateColor)
    {
        BuyButton.interactable = interactable;
        buyButtonImage.sprite = stateSprite;
        BuyPanelBack.color = stateColor;
    }

    private void StopNextDeal()
    {
        DealLabel.text = string.Empty;
        CoinLabel.text = string.Empty;
        ResIcon.sprite = null;
        UpdateBuyPanel(false, cannotDealState, dealMadeColor);
    }
}
