/*
 * Fills a popup with the player's current counts and the current age's name and icon each time it
 * is enabled. Counts come from the inventory bridge by item id or by tag, the name from
 * localization by the age's loc id, and the picture from the resource keeper by the age's icon id.
 */
using UnityEngine;
using UnityEngine.UI;

public class AgePopup : BasePopup
{
    [SerializeField]
    Text _techLevel;
    [SerializeField]
    Text _territory;
    [SerializeField]
    Text _battlesWon;
    [SerializeField]
    Text _buildings;
    [SerializeField]
    Text _library;
    [SerializeField]
    Text _knowledge;
    [SerializeField]
    Text _ageName;
    [SerializeField]
    Text _resets;
    [SerializeField]
    Image _ageImage;
    
    public void OnEnable()
    {
        FillStats();
    }
    /// <summary>
    /// Every value is read fresh on each call, so the popup shows the state at the moment it opens;
    /// ids that begin with "!" are looked up the same way as plain ones.
    /// </summary>
    void FillStats()
    {
        _techLevel.text = "1";
        _territory.text = CharpSingleton<InventoryBridge>.Instance.GetCountOf("territory").ToString();
        _battlesWon.text = CharpSingleton<InventoryBridge>.Instance.GetCountOf("!battles_won").ToString();
        _buildings.text = CharpSingleton<InventoryBridge>.Instance.GetCountOfByTag("building").ToString();
        _library.text = CharpSingleton<InventoryBridge>.Instance.GetCountOf("!library").ToString();
        _knowledge.text = CharpSingleton<InventoryBridge>.Instance.GetCountOf("knowledge").ToString();
        _resets.text = CharpSingleton<InventoryBridge>.Instance.GetCountOf("!restart").ToString();

        _ageName.text = CharpSingleton<LocalizationKeeper>.Instance.Localize(CharpSingleton<Age>.Instance.CurrentAge.NameLocId);
        _ageImage.sprite = CharpSingleton<GameResourcesKeeper>.Instance.GetSpriteById(CharpSingleton<Age>.Instance.CurrentAge.IconId);
    }

    public void OnFbBtnClick()
    {
        
    }
}
