/*
 * Base for market cells: holds the current lot and UI references, greys out lots the player can't
 * pay for, and redraws the cell whenever the inventory reports an added item while the cell is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class MarketCellSetter : UIQuerryBaseObjectSetter
{
    protected MarketSellLot _lot;

    public static readonly string ModificatorCountLocId = "ModificatorCount";
    public Material CanAfford;
    public Material CannotAfford;
    public Image IconImage;
    public Text NameLabel;
    public Text CountLabel;

    private void OnEnable()
    {
        // Subscribed here and removed in OnDisable so inactive or destroyed cells stop receiving
        // inventory callbacks.
        CharpSingleton<InventoryBridge>.Instance.OnAddItem.AddListener(OnInventoryUpdated);
    }

    private void OnDisable()
    {
        CharpSingleton<InventoryBridge>.Instance.OnAddItem.RemoveListener(OnInventoryUpdated);
    }

    private void OnInventoryUpdated(KeeperItem o)
    {
        // Null until UpdateData has run once, so inventory events that arrive earlier are ignored.
        if (_currentObject != null)
        {
            UpdateData(_currentObject);
        }
    }

    protected void ChangeColorAndMaterial(Effect effect)
    {
        // The buy handlers make the same call without the false argument when paying.
        if (CharpSingleton<EffectsKeeper>.Instance.TryUseEffect(effect, false))
        {
            IconImage.material = CanAfford;
            NameLabel.color = Color.white;
            CountLabel.color = Color.white;
        }
        else
        {
            IconImage.material = CannotAfford;
            NameLabel.color = Color.gray;
            CountLabel.color = Color.gray;
        }
    }

    protected bool CurrResourcesAreMax(string resId)
    {
        float maxRes = CharpSingleton<InventoryKeeper>.Instance.GetMaxCountOf(resId);
        float currRes = CharpSingleton<InventoryKeeper>.Instance.GetCountOf(resId);

        // Full when the current count reaches the cap, e.g. 100 of 100 blocks a purchase.
        if (currRes >= maxRes)
        {
            return true;
        }

        return false;
    }
}
