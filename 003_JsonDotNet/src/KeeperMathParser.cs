/*
 * Evaluates effect and rule formulas by converting each to RPN once, caching that on the Effect or
 * Rule, and then parsing it. Named constants are resolved to inventory counts through GetConstant.
 * Helpers extract variable names and substitute inventory values into formula text.
 */
using System.Collections.Generic;
using MathParserTK;

public class KeeperMathParser : MathParser
{
    public float GetResultForEffect(Effect effect)
    {
        // For effects, the formula is the ResultType with "-INC" removed; a nonempty cached
        // RpnFormula is reused as is.
        if (string.IsNullOrEmpty(effect.RpnFormula))
        {
            string realResult = effect.ResultType.Replace("-INC", string.Empty);

            effect.RpnFormula = GetRpn(realResult);
        }
        float flResult = (float)ParseRpn(effect.RpnFormula, true);
        return flResult;
    }

    public float GetResultForRule(Rule rule)
    {
        if (string.IsNullOrEmpty(rule.RpnFormula))
            rule.RpnFormula = GetRpn(rule.RuleFormula);

        float flResult = (float)ParseRpn(rule.RpnFormula, true);
        return flResult;
    }

    protected override double GetConstant(string constantName)
    {
        // Any named constant in a formula reads the inventory count with that name, such as
        // "!storage_bonus".
        float value = CharpSingleton<InventoryBridge>.Instance.GetCountOf(constantName);
        return value;
    }

    private string ReplaceResourceToNumber(string formula)
    {
        List<string> itemResources = GetVariablesNames(formula);

        formula = ReplaceParamsToResourceValue(formula, itemResources);

        return formula;
    }

    /// <summary>
    /// Collects runs of letters, '!' and '_'; digits and operators end a run, so
    /// "!storage_bonus*2+wood" gives ["!storage_bonus", "wood"] and "a1b" gives ["a", "b"].
    /// </summary>
    public static List<string> GetVariablesNames(string formula)
    {
        List<string> itemResources = new List<string>();

        string tempStr = string.Empty;
        for(int i = 0; i < formula.Length; i++)
        {

            var c = formula[i];
            if(char.IsLetter(c) || c == '!' || c == '_')
            {
                tempStr += formula[i];
            }
            else
            {
                if(!string.IsNullOrEmpty(tempStr))
                {
                    itemResources.Add(tempStr);
                    tempStr = string.Empty;
                }
            }
        }

        if(!string.IsNullOrEmpty(tempStr))
            itemResources.Add(tempStr);

        return itemResources;
    }

    private string ReplaceParamsToResourceValue(string formula, List<string> itemResources)
    {
        foreach(string itemResource in itemResources)
        {
            // Known inventory items become their Count text, while names that are neither items
            // nor supported functions or operators become "0", so unknown resources evaluate as
            // zero.
            var getInventoryItem = CharpSingleton<InventoryBridge>.Instance.GetById(itemResource);
            if(getInventoryItem != null)
            { 
                formula = formula.Replace(itemResource, getInventoryItem.Count.ToString());
            }
            else if(!supportedFunctions.ContainsKey(itemResource) && !supportedOperators.ContainsKey(itemResource))
            {
                formula = formula.Replace(itemResource, "0");
            }
        }

        return formula;
    }
}
