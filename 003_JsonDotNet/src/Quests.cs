/*
 * Serializable quest definition: number, priority, linked modification, activation rule and effect
 * ids, icon, localization ids, and a show-as-new flag stored as a string.
 */
using System;
using UnityEngine;

[Serializable]
public sealed class Quests : KeeperItem
{
	[SerializeField]
	public string QuestNumber;
	[SerializeField]
	public string DebugDescription;
	[SerializeField]
	public float Priority;
	[SerializeField]
	public string ModificationId;
	[SerializeField]
	public string ActivationRuleId;
	[SerializeField]
	public string ActivationEffectId;
	[SerializeField]
	public string IconId;
	[SerializeField]
	public string NameLocId;
	[SerializeField]
	public string DescriptionLocId;
	[SerializeField]
	public string ShowAsNew;
}
