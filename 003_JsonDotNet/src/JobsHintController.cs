/*
 * Gives job-type modifications plus and minus buttons on top of the base hint panel. Plus applies
 * the effect and, on success, plays the animation, reports BuySuccess, plays the sound, announces
 * unlocks and saves, without the base OnBuy's refill or quest check. Minus applies the opposite
 * effect. After each click, on enable and on every refill, CheckItemsCount restyles the minus
 * button by the count of the "!"-prefixed companion item.
 */
using UnityEngine;
using UnityEngine.UI;

public class JobsHintController :HintPanelController
{
    public Button FireButton;
    public Image MinusButtonSprite;
    public Color DisabledButtonColor;
    public Color EnabledButtonColor;

    public void OnPlusBtnClick()
    {
        bool showBuyResult = _showedModification.TryDoEffect(false); ;

        if (showBuyResult)
        {
            buyButtonAnim.SetTrigger("Buy");
            BuyItemSetter.BuySuccess();
            UnitySingleton<AppAudioSource>.Instance.PlayModifiicationSound(_showedModification.ModificationType);
            CheckItemsCount();
            GetUnlocks();
            Debug.Log("Jobs.BuySuccess.ProgressSave.");
            CharpSingleton<PlayerData>.Instance.SelfSave();
        }
    }

    public void OnMinusBtnClick()
    {
        // The result is ignored; the button style is refreshed either way.
        _showedModification.TryDoOppositeEffect();
        CheckItemsCount();
    }

    #region UIElements
    public override void OnEnable()
    {
        base.OnEnable();
        // CheckItemsCount reads _showedModification.Id, so FillData must have run before the panel
        // is enabled.
        CheckItemsCount();
    }

    public override void FillData(Modification modification)
    {
        base.FillData(modification);
        CheckItemsCount();
    }
    #endregion

    /// <summary>
    /// A count above 0 gives the can-afford sprite with EnabledButtonColor. A missing item or a
    /// count of 0 or less gives the cannot-afford sprite tinted white.
    /// </summary>
    private void CheckItemsCount()
    {
        InventoryItem item = CharpSingleton<InventoryBridge>
            .Instance.GetById("!" + _showedModification.Id);
        if (item != null)
        {
            if (item.Count > 0) 
            {
                MinusButtonSprite.sprite = _canAffordBuyBtnSprite;
                MinusButtonSprite.color = EnabledButtonColor;
            }
            else
            {
                MinusButtonSprite.sprite = _cannotAffordBuyBtnSprite;
                MinusButtonSprite.color = Color.white;
            }
        }
        else
        {
            MinusButtonSprite.sprite = _cannotAffordBuyBtnSprite;
            MinusButtonSprite.color = Color.white;
        }
    }
}
