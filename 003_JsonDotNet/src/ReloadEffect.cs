/*
 * Reload effect that spends inventory ammo at each step start and reports out of ammo, first round
 * or reload success. Once ammo cannot be paid, _reload drops to 0 and stays there, so every later
 * result is OutOfAmmo.
 */
using System.Linq;
using System.Collections.Generic;
using System;

public class ReloadEffect : MilitarySpecialEffect
{
    private float _reload;
    private readonly float _ammoCost;
    private readonly string _ammoType;
    private int _round;

    public ReloadEffect(float param, int ammoCost, string ammoType) : base(param)
    {
        _reload = param;
        _ammoCost = ammoCost;
        _ammoType = ammoType;
    }

    public override MilitaryEffectResult ProcessResults(List<MilitaryEffectResult> results)
    {
        var collection = from result in results where result.EffectType.Equals(MilitaryEffectType.reload) select result;
        var enumerable = collection as MilitaryEffectResult[] ?? collection.ToArray();
        foreach (var militaryEffectResult in enumerable)
        {
            var fail = militaryEffectResult as MilitaryEffectResultFail;
            if (fail != null)
            {
                // Any reload failure wins. Otherwise the first result of any type is returned, or
                // null for an empty list.
                return fail;
            }
        }

        return results.FirstOrDefault();
    }

    public override void OnStepStart(int round)
    {
        base.OnStepStart(round);
        _round = round;

        // Because of the && short-circuit, ammo is only spent while reload is still active.
        if (_reload > 0 && !UseAmmo())
        {
            _reload = 0;
        }
    }

    private bool UseAmmo()
    {
        // Adds a negative amount to the ammo item's Count; for example, a cost of 2 removes two.
        var effect = new Effect { ResultType = "Add", TargetAmount = -_ammoCost, TargetId = _ammoType, TargetAttribute = "Count" };
        var wasUsed = CharpSingleton<EffectsKeeper>.Instance.TryUseEffect(effect, true);
        return wasUsed;
    }

    public override MilitaryEffectResult GetEffectResult()
    {
        if (_reload == 0)
        {
            return new MilitaryEffectResultFail { Text = "OutOfAmmo", EffectType = MilitaryEffectType.reload };
        }
        // Round 0 is checked after ammo, so a first round without ammo still reports OutOfAmmo.
        if (_round == 0)
        {
            return new MilitaryEffectResultFirstRound { Text = "ReloadFirstRound", EffectType = MilitaryEffectType.reload };
        }
        return new MilitaryEffectResultSucces { Text = "Reload", EffectType = MilitaryEffectType.reload };
    }

    public class MilitaryEffectResultFirstRound: MilitaryEffectResult { }
}
