/*
 * Serializable data row for one battle bracket: a power range, a unit id, and formula strings for
 * the unit count and the reward.
 */
using System;
using UnityEngine;

[Serializable]
public sealed class BattleInfo : KeeperItem
{
    [SerializeField]
    public float MinPower;
    [SerializeField]
    public float MaxPower;
    [SerializeField]
    public string DebugDescription;
    [SerializeField]
    public string UnitId;
    [SerializeField]
    public string UnitCount;
    [SerializeField]
    public string Reward;
}
