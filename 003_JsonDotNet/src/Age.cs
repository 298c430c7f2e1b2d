/*
 * Tracks the current age as the last age-type modification whose activation rule passes or is
 * absent. It re-evaluates that age after AgeUnlock and GameReset events. Init subscribes to both
 * events, loads the age list and sets the starting age without raising anything. Event-driven
 * checks raise AgeChanged when the chosen age differs from the stored one. SetupAgeFromServerData
 * repeats the same selection but only stores the result.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Age : CharpSingleton<Age> , IEventSubscriber {
    private List<Modification> _ageModifications;
    private Modification _currentAge;
    public bool DefferedTechAgeUnlock { get; set; }
    public Action<Modification> AgeChanged;

	/// <summary>
	/// Inits by check model current age.
	/// </summary>
	public void Init()
	{
		CharpSingleton<EventController>.Instance.Subscribe("AgeUnlock", this);
        CharpSingleton<EventController>.Instance.Subscribe("GameReset", this);
        _ageModifications = CharpSingleton<ModificationsKeeper>.Instance.GetByModificationType("Age");
        CheckCurrentAge(false);
        DefferedTechAgeUnlock = false;
    }

    private void CheckCurrentAge(bool isShowAgePlane) {
        // Later qualifying ages overwrite earlier ones, so the result is the last match in list
        // order.
        Modification ageToUnlock = null;

        foreach (var age in _ageModifications)
        {
            Rule rule = age.GetActivationRule();
            if (rule == null)
            {
                ageToUnlock = age;
            }
            else if (rule.Try())
            {
                ageToUnlock = age;
            }
        }

        if (ageToUnlock != null) {
            // A count of 2 or more for the age Id marks it as already unlocked. On the first
            // check, while no age is stored yet, such an age is just adopted and no AgeChanged is
            // raised.
            bool isAlreadyUnlocked = CharpSingleton<InventoryBridge>.Instance.GetCountOf(ageToUnlock.Id) >= 2f;
            if (_currentAge == null && isAlreadyUnlocked) {
                _currentAge = ageToUnlock;
                return;
            }

            if (_currentAge != ageToUnlock) {
                _currentAge = ageToUnlock;

                // Only OnEvent passes true here. Init passes false, so the startup age never fires
                // AgeChanged.
                if (isShowAgePlane) {
                    AgeChanged(_currentAge);
                }
            }
        }
        _currentAge = ageToUnlock;
    }

	public void OnEvent(string eventName)
	{
		if (eventName == "AgeUnlock")
            this.CheckCurrentAge(true);
        if (eventName == "GameReset")
            this.CheckCurrentAge(true);
    }

    public void SetupAgeFromServerData()
    {
        // Uses the same last-match selection as CheckCurrentAge. It stores the result directly,
        // even null when nothing matches, and never invokes AgeChanged.
        Modification ageToUnlock = null;

        foreach (var age in _ageModifications)
        {
            Rule rule = age.GetActivationRule();
            if (rule == null)
            {
                ageToUnlock = age;
            }
            else if (rule.Try())
            {
                ageToUnlock = age;
            }
        }

        _currentAge = ageToUnlock;
    }

    public Modification CurrentAge
    {
        get { return _currentAge; }
    }
}
