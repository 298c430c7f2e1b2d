/*
 * Technology ids and an unlock check. A technology is open when the inventory holds a positive
 * count of its id prefixed with "!".
 */
using UnityEngine;

public static class Technologies
{
    #region technologies
    public const string Dealing = "Dealing";
    public const string Careening = "Careening";
    public const string Carrying = "Carrying";
    public const string CulturalTrade = "CulturalTrade";
    public const string Gambling = "Gambling";
	public const string Risk = "Risk";
    #endregion

    public static bool IsOpen(string id)
    {
        // IsOpen("Risk") looks up "!Risk", and a missing item counts as closed.
        id = "!" + id;

        var item = CharpSingleton<InventoryBridge>.Instance.GetById(id);
        if (item != null)
        {
            if (item.Count > 0)
            {
                return true;
            }
        }
        return false;
    }
}
