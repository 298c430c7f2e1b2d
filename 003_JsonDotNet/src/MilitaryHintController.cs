/*
 * Adds a military unit's stats as display-only effects to the list of once effects, on top of the
 * job plus and minus controls. These effects then go through the base GetResChange like any other
 * effect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MilitaryHintController : JobsHintController
{
    protected override List<Effect> GetOnceEffects(Modification modification)
    {
        List<Effect> result = base.GetOnceEffects(modification);

        // The unit is looked up by the modification's Id and used without a null check.
        MilitaryUnit unit = CharpSingleton<MilitaryKeeper>.Instance.GetById(modification.Id);

        if (unit.Attack != 0)
        {
            // Attack is the unit's base value times (1 + the inventory "attack" count). Example:
            // attack 10 with a count of 0.2 gives 12, and GetResChange multiplies that again by
            // the power bonus when it lists it.
            result.Add(new Effect()
            {
                Id = "attack",
                DescriptionLocId = "attack_text",
                TargetAmount = unit.Attack + (unit.Attack * CharpSingleton<InventoryBridge>.Instance.GetCountOf("attack")),
                TargetId = "attack",
                TargetAttribute = "Count",
                ResultType = "Add"
            });
        }

        // Armor uses the raw stat, with no scaling here or in GetResChange.
        if (unit.Armor != 0)
        {
            result.Add(new Effect()
            {
                Id = "armor",
                DescriptionLocId = "armor_text",
                TargetAmount = unit.Armor,
                TargetId = "armor",
                TargetAttribute = "Count",
                ResultType = "Add"
            });
        }

        // Health is scaled by the inventory "health" count the same way as attack, and
        // GetResChange later applies the health bonus on top.
        if (unit.Health != 0)
        {
            result.Add(new Effect()
            {
                Id = "health",
                DescriptionLocId = "health_text",
                TargetAmount = unit.Health + (unit.Health*CharpSingleton<InventoryBridge>.Instance.GetCountOf("health")),
                TargetId = "health",
                TargetAttribute = "Count",
                ResultType = "Add"
            });
        }

        // Only the first HealerEffect among the parsed special effects contributes, and its Param
        // becomes the healing amount.
        if (!string.IsNullOrEmpty(unit.SpecialEffects))
        {
            List<MilitarySpecialEffect> effects = MilitarySpecialEffectsFabric.Create(unit.SpecialEffects);
            var healEffect = effects.Find(p => p is HealerEffect);

            if (healEffect != null)
            {
                HealerEffect healer = healEffect as HealerEffect;
                result.Add(new Effect()
                {
                    Id = "healing",
                    DescriptionLocId = "healing_text",
                    TargetAmount = healer.Param,
                    TargetId = "healing",
                    TargetAttribute = "Count",
                    ResultType = "Add"
                });
            }
        }

        

        return result;
    }

    #region UI Methods
    public override void FillData(Modification modification)
    {
        base.FillData(modification);
    }
    #endregion
}
