/*
 * Serializable reward entry linking a resource to an amount formula, a chance, a rule id and a
 * localization id, grouped by tag. IsMax is stored as a string.
 */
using System;
using UnityEngine;

[Serializable]
public sealed class RewardItem : KeeperItem
{
    [SerializeField]
    public string DebugDescription;
    [SerializeField]
    public string Tag;
    [SerializeField]
    public string ResourceId;
    [SerializeField]
    public string IsMax;
    [SerializeField]
    public string AmountFormula;
    [SerializeField]
    public float Chance;
    [SerializeField]
    public string RuleId;
    [SerializeField] 
    public string LocalizationId;
}
