/*
 * Stores an inventory entry's count, capacity and boost data, applies a storage bonus to capacity,
 * and mirrors a clean count in PlayerPrefs under the item's Id. Clearing inventory keepers resets
 * that stored value, so the next CleanCount read loads it again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class InventoryItem : KeeperItem
{
    [SerializeField] public float Count;
    [SerializeField] public float MaxCount = -1;
    [SerializeField] private float cleanCount = -1;
    [SerializeField] public DateTime BoostStartDate, BoostAvailableDate;
    [SerializeField] public bool Active = true;


    private Resource _resource;
    private bool     _triedToGetResource;
    public List<DateTime> ExpirationDates = new List<DateTime>();

    public InventoryItem()
    {
        // Each instance subscribes once here; clones made by MemberwiseClone skip constructors and
        // so are not subscribed.
        CharpSingleton<InventoryBridge>.Instance.clearInventoryKeepersEvent += () =>
        {
            PlayerPrefs.SetFloat(Id, -1);
            cleanCount = -1;
        };
    }

    public float GetMaxCount()
    {
        float storageMaxCountButBeforeBonus = MaxCount;

        // The resource lookup runs at most once per instance, and a null result is not retried.
        if(_resource == null && !_triedToGetResource)
        {
            _resource = CharpSingleton<ResourcesKeeper>.Instance.GetById(Id);
            _triedToGetResource = true;
        }

        if (_resource != null && _resource.AddStorageBonus)
        {
            // Capacity is scaled by the "!storage_bonus" count; for example, MaxCount 100 with a
            // bonus of 1.5 gives 150.
            var storageBonus = CharpSingleton<InventoryBridge>.Instance.GetCountOf("!storage_bonus");
            storageMaxCountButBeforeBonus *= storageBonus;
        }

        return storageMaxCountButBeforeBonus;
    }

    public float GetClearMaxCount()
    {
        return MaxCount;
    }

    private float savedCleanCountValue;
    public float CleanCount
    {
        get
        {
            // A negative value means not yet loaded. A saved value above zero wins; otherwise
            // MaxCount is used and written back, except while PlayerData is serializing.
            if (cleanCount < 0)
            {
                if ( ! (bool)CharpSingleton<PlayerData>.Instance.IsSerialize )
                {
                    savedCleanCountValue = PlayerPrefs.GetFloat(Id, -1);
                }

                if (savedCleanCountValue > 0)
                    cleanCount = savedCleanCountValue;
                else
                {
                    cleanCount = MaxCount;
                    if ( ! (bool)CharpSingleton<PlayerData>.Instance.IsSerialize )
                    {
                        PlayerPrefs.SetFloat(Id, cleanCount);
                    }
                }
            }
            return cleanCount;
        }
        set
        {
            cleanCount = value;
            PlayerPrefs.SetFloat(Id, cleanCount);
        }
    }

    public override object Clone()
    {
        // Shallow copy: the resource is cloned separately, but ExpirationDates stays the same list
        // in both objects.
        InventoryItem clonedObj = (InventoryItem)this.MemberwiseClone();
        if (_resource != null)
           clonedObj._resource = (Resource) _resource.Clone();
        return clonedObj;
    }
}
