/*
 * Serializable in-app purchase row linking a store entry and tab to a modification, with a price,
 * a price type and a value.
 */
using System;
using UnityEngine;

[Serializable]
public sealed class IAPItem : KeeperItem
{
    [SerializeField]
	public string DebugDescription;
    [SerializeField]
	public string ModificationId;
    [SerializeField]
	public string StoreId;
    [SerializeField]
	public string StoreTab;
    [SerializeField]
	public float Price;
    [SerializeField]
	public float Value;
    [SerializeField]
	public string PriceType;
}
