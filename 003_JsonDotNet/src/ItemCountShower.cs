/*
 * Keeps a Text label showing a localized line about one inventory item. When the item is absent,
 * the LocZeroObjId string is shown; otherwise LocTextId is localized with the item itself. The
 * label refreshes on add or delete events whose item Id matches ItemId.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemCountShower : MonoBehaviour
{
    public Text Target;
    public string ItemId = string.Empty;
    public string LocTextId = string.Empty;
    public string LocZeroObjId = string.Empty;

	private void Start ()
	{
        // With no Target assigned, the Text on this same object is used.
        if (!Target)
        {
            Target = GetComponent<Text>();
        }
        InventoryBridge.Instance.OnAddItem.AddListener(KeeperUpdated);
        InventoryBridge.Instance.OnDeleteItem.AddListener(KeeperUpdated);
        UpdateText();
    }

    private void OnDestroy()
    {
        // Unsubscribing keeps the inventory from calling back into a destroyed object.
        InventoryBridge.Instance.OnAddItem.RemoveListener(KeeperUpdated);
        InventoryBridge.Instance.OnDeleteItem.RemoveListener(KeeperUpdated);
    }
	
    private void KeeperUpdated(KeeperItem item)
    {
        if (item.Id == ItemId)
        {
            UpdateText();
        }
    }

    private void UpdateText()
    {
        // GetById is called once for the check and again to build the text.
        if (InventoryBridge.Instance.GetById(ItemId) == null)
        {
            Target.text = LocalizationKeeper.Instance.Localize(LocZeroObjId);
        }
        else
        {
            Target.text = LocalizationKeeper.Instance.Localize(LocTextId, InventoryBridge.Instance.GetById(ItemId));
        }
    }
}
