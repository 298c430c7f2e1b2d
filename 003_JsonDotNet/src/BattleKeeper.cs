/*
 * Chooses enemy units for a given power from the BattleInfo rows. It keeps rows whose power range
 * contains the power and whose unit has the requested tag. It then evaluates each kept row's count
 * and reward formulas with KeeperMathParser. Rows are evaluated in order, and a formula can name
 * units already placed in the result, so earlier rows feed later ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class BattleKeeper : Keeper<BattleKeeper, BattleInfo>
{
    public string DebugDescription;

    public CollectedBattleInfo GetUnitsForPower(float power, string tag)
    {
        var rightBattleInfoAllTags = new List<BattleInfo>();

        // For any tag other than "Ship", power is scaled by a random factor in [0,1] and
        // truncated. For example, 250 with a roll of 0.43 becomes 107.
        if (!tag.Equals("Ship"))
        {
            var rnd = UnityEngine.Random.Range(0.0f, 1.0f);
            power = power * rnd;
            power = (int) power;
        }

        foreach (var battleInfo in this)
        {
            if (power >= battleInfo.MinPower && power <= battleInfo.MaxPower)
            {
                var unit = MilitaryKeeper.Instance.GetById(battleInfo.UnitId);
                if (unit != null)
                {
                    if (unit.Tag == tag)
                    {
                        rightBattleInfoAllTags.Add(battleInfo);
                    }
                }
            }
        }

        var collectedBattleInfo = new CollectedBattleInfo();
        foreach (var battleInfo in rightBattleInfoAllTags)
        {
            var unit = MilitaryKeeper.Instance.GetById(battleInfo.UnitId);
            // The count is truncated to int. A later row with the same unit overwrites the earlier
            // count, while rewards keep adding up.
            collectedBattleInfo.Units[unit] = (int) CalculateFormula(collectedBattleInfo, battleInfo.UnitCount, power);
            collectedBattleInfo.Reward += CalculateFormula(collectedBattleInfo, battleInfo.Reward, power);
        }

        return collectedBattleInfo;
    }

    private float CalculateFormula(CollectedBattleInfo battleInfo, string formula, float power)
    {            
        var k = new KeeperMathParser();
        // The "power" and "random" placeholders are replaced as text. The random value is rounded
        // to four decimals first.
        formula = formula.Replace("power", power.ToString());

        var random = UnityEngine.Random.value;
        random = (float)Math.Round(random, 4);
        formula = formula.Replace("random", random.ToString());

        // Any remaining variable name that matches a unit already in the result is replaced by
        // that unit's count. Names that match nothing are left for the parser.
        var names = KeeperMathParser.GetVariablesNames(formula);
        foreach (var name in names)
        {
            var unit = MilitaryKeeper.Instance.GetById(name);
            if (unit != null)
            {
                if (battleInfo.Units.ContainsKey(unit))
                {
                    var count = battleInfo.Units[unit];
                    formula = formula.Replace(name, count.ToString());
                }
            }
        }
        var res = (float) k.Parse(formula, true);

        return res;
    }
}
