/*
 * Serializable resource definition with display data, starting count and max count, sort order,
 * enable rule and tracking fields. Clone returns a shallow MemberwiseClone copy, so
 * reference-typed fields are shared with the source.
 */
using System;
using UnityEngine;

[Serializable]
public sealed class Resource : KeeperItem
{
	[SerializeField]
	public string DebugDescription;
	
	[SerializeField]
	public string Tag;
	
	[SerializeField]
	public string IconId;

	[SerializeField] 
	public string NameLocId;

	[SerializeField] 
	public string DescriptionLocId;
	
	[SerializeField]
	public bool IsRaw;
	
	[SerializeField]
	public float CountAtStart;
	
	[SerializeField]
	public float MaxCountAtStart;
	
	[SerializeField]
	public float SortOrder;
	
	[SerializeField]
	public string IsEnableRuleId;
	
	[SerializeField]
	public bool AddStorageBonus;
	
	[SerializeField]
	public string TrackingID;
	
	[SerializeField]
	public string TrackingDescription;

	public override object Clone()
	{
		return MemberwiseClone();
	}
}
