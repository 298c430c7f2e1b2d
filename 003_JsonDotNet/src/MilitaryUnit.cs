/*
 * Serializable unit definition: a tag used to filter battle rows, a linked resource id, combat
 * stats and special-effects text.
 */
using System;
using UnityEngine;

[Serializable]
public sealed class MilitaryUnit : KeeperItem
{
    [SerializeField]
    public string DebugDescription;
    [SerializeField]
    public string Tag;
    [SerializeField]
    public string ResourceId;
    [SerializeField]
    public float Health;
    [SerializeField]
    public float Attack;
    [SerializeField]
    public float Armor;
    [SerializeField]
    public string SpecialEffects;
}
