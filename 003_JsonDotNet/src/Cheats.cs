/*
 * Static class made up of parameterless public methods, one private helper with two string
 * arguments and a FreePurchases flag. Every method body shown is empty, so calling any of them
 * changes no state.
 */
using UnityEngine;

public static class Cheats
{
    public static void UpdateCheats()
    {

    }

    public static void AddSomeShips()
    {
        
    }

    public static void AddMaxResources()
    {
        
    }

    public static void AddCraftItems()
    {
    }

    public static void VisualLogger()
    {

    }
    public static void ClearClipboard()
    {
    }
    public static void GetMemoryUserProgress()
    {
    }
    public static void GetMemoryUserInventory()
    {
    }
    public static void GetArchiveUserProgress()
    {
    }
    public static void GetArchiveUserInventory()
    {
    }

    static private void ChangeClipboard(string tag, string progress)
    {
    }

    public static void AddNeedLoad()
    {
    }
    public static void RemoveNeedLoad()
    {
    }
    static void NeedLoad(bool add)
    {
    }

    /// <summary>
    /// The setter is private and nothing in the class assigns it, so reads return false.
    /// </summary>
    public static bool FreePurchases { get; private set; }

    public static void ToogleFreePurchases()
    {
    }

    public static void UnlockTabs()
    {
    }

    public static void AddDiamonds()
    {
    }
}
