/*
 * Adds Count of the item ItemId to the inventory whenever Add is called.
 */
using UnityEngine;

public class AddItemButton : MonoBehaviour
{
    public string ItemId;
    public int Count;

    public void Add()
    {
        InventoryBridge.Instance.AddToInventory(ItemId, Count);
    }
}
