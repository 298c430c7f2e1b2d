using System;
using UnityEngine;

/// <summary>
/// A kind of ship: what one carries, costs to send and needs as crew; the Id is the owned item.
/// </summary>
[Serializable]
public class ShipItem : KeeperItem
{
	[SerializeField]
	public string DebugDescription;
	[SerializeField]
	public float Cargo;
	[SerializeField]
	public float SuppliesCost;
	[SerializeField]
	public float Crew;
	[SerializeField]
	public string KnowledgeBonus = "0";

	/// <summary>
	/// The number of ships of this kind the player owns.
	/// </summary>
	public int GetShipCount()
	{
		return (int)CharpSingleton<InventoryBridge>.Instance.GetCountOf(Id);
	}
}
