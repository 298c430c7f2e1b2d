/*
 * Serializable effect definition naming a target, an attribute, a result type and amounts.
 * CreateSpentResource builds an "Add" effect in code with a negated amount, which stands for
 * spending a resource.
 */
using System;

using UnityEngine;

[Serializable]
public sealed class Effect : KeeperItem
{
    [SerializeField]
    public string DebugDescription;
    [SerializeField]
    public string TargetId;
    [SerializeField]
    public string TargetAttribute;
    [SerializeField]
    public string ResultType;
    [SerializeField]
    public float TargetAmount;
    [SerializeField]
    public float TargetAmount2;
    [SerializeField]
    public float Duration;
    [SerializeField]
    public string TargetEvent;
    [SerializeField]
    public string RuleId;
    [SerializeField]
    public string DescriptionLocId;
    [SerializeField]
    public string Note;
    [SerializeField]
    public string ShowNote;

    public string RpnFormula { get; set; }

    /// <summary>
    /// The amount is negated, so spending 5 coins gives TargetAmount -5. The default amount is 1.
    /// </summary>
    public static Effect CreateSpentResource(string resourceId, float amount = 1)
    {
        var res = new Effect() 
        {
            ResultType = "Add",
            TargetAmount = -amount,
            TargetId = resourceId,
        };
        return res;
    }
}
