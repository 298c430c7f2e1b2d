/*
 * Picker popup listing resources for train trade. Add fills the list, and the first name added
 * becomes the default selection. OkClick reports the selection to subscribers. It then stops the
 * train trade for the "STOP TRADING" entry or starts trading the chosen name, and closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ResourceToGetPopup : BasePopup
{
    public GameObject ItemPrefab;
    public Transform ContentRoot;
    public Picker.PickerScrollRect Picker;

    public event Action<string> ResourceSelected;

    public void OnResourceSelected(){
        // The selection is read from the Text on the picker's selected item, so each item's label
        // must equal its resource name.
        SelectedItem = Picker.GetSelectedItem().GetComponent<Text>().text;
    }

    public void Add(string name)
    {
        GameObject item = (GameObject)Instantiate(ItemPrefab);
        Text text = item.GetComponent<Text>();
        text.text = name;
        item.transform.SetParent(ContentRoot);

        Image image = item.GetComponentInChildren<Image>();
        Resource res = CharpSingleton<ResourcesKeeper>.Instance.GetById(name);
        // When no resource matches the name, the item's icon is hidden.
        if (res != null)
        {
            image.sprite = CharpSingleton<GameResourcesKeeper>.Instance.GetSpriteById(res.IconId);
            image.enabled = true;
        }
        else
        {
            image.enabled = false;
        }
        if (string.IsNullOrEmpty(SelectedItem))
        {
            SelectedItem = name;
        }

    }

    public void OkClick(){
        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
        if (ResourceSelected != null)
        {
            ResourceSelected(SelectedItem);
        }
        

        switch(SelectedItem)
        {
            case "STOP TRADING":
           
                UnitySingleton<Trader>.Instance.StopTrainTrade();
                break;
            default:
                UnitySingleton<Trader>.Instance.TradeTrain(SelectedItem);
                break;
               

        }
        Close();
    }
    public string SelectedItem { get; private set; }
}
