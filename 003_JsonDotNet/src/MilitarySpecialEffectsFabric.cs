/*
 * Builds military effect objects from a compact text spec such as
 * "reload(1.5;2;ammo),berserk(0.3)". Create splits the spec on commas. GetEffectParams cuts each
 * piece into a name and semicolon-separated parameters, and the name is matched case-insensitively
 * to an effect type. CreateEffect then constructs that effect from its parameters. Parameters
 * cannot contain commas, because the first split would break them apart.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class MilitarySpecialEffectsFabric
{
    public static List<MilitarySpecialEffect> Create(string effects)
    {
        // Null or empty input returns null rather than an empty list.
        if (string.IsNullOrEmpty(effects))
        {
            return null;
        }
        var result = new List<MilitarySpecialEffect>();
        var splits = effects.Split(',');
        foreach (var effectString in splits)
        {
            string name;
            var parameters = GetEffectParams(effectString, out name);
            // Enum.Parse throws for a name that matches no effect type, which aborts the whole
            // list.
            var type = (MilitarySpecialEffect.MilitaryEffectType)System.Enum.Parse(typeof(MilitarySpecialEffect.MilitaryEffectType), name,true);
            var effect = CreateEffect(type, parameters);
            result.Add(effect);
        }
        return result;
    }

    static string[] GetEffectParams(string s, out string effectName)
    {
        var start = s.IndexOf("(");
        var end = s.IndexOf(")");

        // A piece missing either parenthesis makes IndexOf return -1 and Substring throw. Split
        // always yields at least one element, so "()" gives a single empty parameter that passes a
        // one-parameter check.
        var parameters = s.Substring(start+1, end-start-1);
        var splitted = parameters.Split(';');

        effectName = s.Substring(0, start);
        return splitted;
    }

    static MilitarySpecialEffect CreateEffect(MilitarySpecialEffect.MilitaryEffectType effectName, string[] specificParams)
    {
        // A type with no case below leaves this null, and Create adds that null to its list.
        MilitarySpecialEffect effect = null;

        switch (effectName)
        {
            case MilitarySpecialEffect.MilitaryEffectType.reload:
                CheckParamCount(specificParams, 3);
                // The ammo cost is parsed as a float and truncated, so "2.7" becomes 2. The third
                // parameter is kept as raw text.
                effect = new ReloadEffect(GetFloat(specificParams[0]), (int)GetFloat(specificParams[1]), specificParams[2]);
                break;
            case MilitarySpecialEffect.MilitaryEffectType.berserk:
                CheckParamCount(specificParams, 1);
                effect = new BerserkEffect(GetFloat(specificParams[0]));
                break;
            case MilitarySpecialEffect.MilitaryEffectType.firedamage:
                CheckParamCount(specificParams, 1);
                effect = new FireDamageMilitaryEffect(GetFloat(specificParams[0]));
                break;
            case MilitarySpecialEffect.MilitaryEffectType.healer:
                CheckParamCount(specificParams, 1);
                effect = new HealerEffect(GetFloat(specificParams[0]));
                break;
            case MilitarySpecialEffect.MilitaryEffectType.disobey:
                CheckParamCount(specificParams, 1);
                effect = new DisobeyMilitaryEffect(GetFloat(specificParams[0]));
                break;
            
            case MilitarySpecialEffect.MilitaryEffectType.block:
                CheckParamCount(specificParams, 1);
                effect = new BlockEffect(GetFloat(specificParams[0]));
                break;
        }

        return effect;
    }

    static void CheckParamCount(string[] specificParams, int required)
    {
        // This only logs; the indexing that follows still throws when parameters are missing.
        if (specificParams.Length < required)
        {
            Debug.LogErrorFormat("Params count is not right for effect Count: {0}, Expected: {1}", specificParams.Length, required);
        }
    }

    static float GetFloat(string param)
    {
        float value;
        // TryParse yields 0 on failure, so bad or empty text becomes 0. It reads using the current
        // culture's decimal separator.
        float.TryParse(param, out value);
        return value;
    }
}
