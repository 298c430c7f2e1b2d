/*
 * Exposes one shared options object whose public void methods, grouped by Category attribute, each
 * raise a matching static event, so the code that does the real work subscribes to that event and
 * this class never references it. Calling a method that has no subscriber does nothing. The nested
 * attributes only carry metadata for properties or methods; nothing here reads them.
 */
using System;
using System.ComponentModel;
using UnityEngine;

/// <summary>
/// Handlers receive the options object that changed and the name of the changed property.
/// </summary>
public delegate void SROptionsPropertyChanged(object options, string propertyName);

public class SROptions
{
    /// <summary>
    /// Bounds for a numeric property, stored as given with no check that min is below max.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : System.Attribute
    {
        public readonly double Max;
        public readonly double Min;

        public NumberRangeAttribute(double min, double max)
        {
            Min = min;
            Max = max;
        }
    }

    /// <summary>
    /// Step size for changing a numeric property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IncrementAttribute : System.Attribute
    {
        public readonly double Increment;

        public IncrementAttribute(double increment)
        {
            Increment = increment;
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class SortAttribute : System.Attribute
    {
        public readonly int SortPriority;

        public SortAttribute(int priority)
        {
            SortPriority = priority;
        }
    }
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class DisplayNameAttribute : System.Attribute
    {
        public readonly string Name;

        public DisplayNameAttribute(string name)
        {
            Name = name;
        }
    }

    /// <summary>
    /// Built once at type initialization, so Current always returns this same instance.
    /// </summary>
    static readonly SROptions _current = new SROptions();

    /// <summary>
    /// Static, so all instances share one subscriber list; a handler added twice runs twice per
    /// call.
    /// </summary>
    public static event Action ToogleFreePurchasesEvent;
    public static event Action AddCraftItemsEvent;
    public static event Action AddDiamondsEvent;
    public static event Action AddMaxResourcesEvent;
    public static event Action UnlockTabsEvent;
    public static event Action GetMemoryUserProgressEvent;
    public static event Action GetArchiveUserProgressEvent;

    [Category("Cheats")]
    public void ToogleFreePurchases()
    {
        // Skips the call when nobody has subscribed, because invoking a null delegate would throw.
        if (ToogleFreePurchasesEvent != null)
        {
            ToogleFreePurchasesEvent();
        }
    }

    [Category("Cheats")]
    public void AddCraftItems()
    {
        if (AddCraftItemsEvent != null)
        {
            AddCraftItemsEvent();
        }
    }

    [Category("Cheats")]
    public void AddDiamonds()
    {
        if (AddDiamondsEvent != null)
        {
            AddDiamondsEvent();
        }
    }

    [Category("Cheats")]
    public void AddMaxResources()
    {
        if (AddMaxResourcesEvent != null)
        {
            AddMaxResourcesEvent();
        }
    }

    [Category("Cheats")]
    public void UnlockTabs()
    {
        if (UnlockTabsEvent != null)
        {
            UnlockTabsEvent();
        }
    }

    [Category("Utilites")]
    public void GetMemoryUserProgress()
    {
        if (GetMemoryUserProgressEvent != null)
        {
            GetMemoryUserProgressEvent();
        }
    }

    [Category("Utilites")]
    public void GetArchiveUserProgress()
    {
        if (GetArchiveUserProgressEvent != null)
        {
            GetArchiveUserProgressEvent();
        }
    }

    /// <summary>
    /// Instance event, unlike the static ones above, so handlers attach to Current.
    /// </summary>
    public event SROptionsPropertyChanged PropertyChanged;
    public static SROptions Current { get { return _current; } }

    /// <summary>
    /// Raises PropertyChanged with this object and the given name; the name is passed on unchecked.
    /// </summary>
    public void OnPropertyChanged(string propertyName)
    {
        if(PropertyChanged != null)
        {
            PropertyChanged(this, propertyName);
        }
    }
}
