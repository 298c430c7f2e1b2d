/*
 * Collects the achievement-type modifications, then checks them once at Init and again on each
 * AgeUnlock event. A check picks the last one whose activation rule passes or that has no rule,
 * and asks the Google Plus service to unlock it when the inventory count for its Id is zero. Init
 * must run before any check, because it subscribes to the events and loads the list that Check
 * walks.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchivementModifications : CharpSingleton<AchivementModifications>, IEventSubscriber
{
    public System.Action<string> AchivementUnlocked;
    List<Modification> _achiveModifications;

    /// <summary>
    /// init and get modifs with type achivement 
    /// </summary>
    public void Init()
    {
        CharpSingleton<EventController>.Instance.Subscribe("AgeUnlock", this);
        CharpSingleton<EventController>.Instance.Subscribe("GameReset", this);
        _achiveModifications = CharpSingleton<ModificationsKeeper>.Instance.GetByModificationType("Achivement");
        this.Check();
        
    }

    public void Check()
    {
        // Each qualifying entry overwrites this, so the last one in list order wins. For example,
        // with A (rule passes), B (no rule) and C (rule fails), B is chosen.
        Modification achivementToUnlock = null;

        foreach (Modification currentAchivement in _achiveModifications)
        {
            Rule activationRuleOfAchivement = currentAchivement.GetActivationRule();
            if (activationRuleOfAchivement == null)
            {
                achivementToUnlock = currentAchivement;
            }
            else if (activationRuleOfAchivement.Try())
            {
                achivementToUnlock = currentAchivement;
            }
        }

        if (achivementToUnlock != null)
        {
            // A nonzero inventory count for the Id is read as already unlocked, so the service is
            // not called again.
            bool alreadyUnlocked = CharpSingleton<InventoryBridge>.Instance.GetCountOf(achivementToUnlock.Id) != 0f;
            if (!alreadyUnlocked)
            {
                UnitySingleton<GooglePlusService>.Instance.UnlockAchivement(achivementToUnlock.Id);
            }
        }
    }

    public void OnEvent(string eventName)
    {
        if (eventName == "AgeUnlock")
            this.Check();
    }
}
