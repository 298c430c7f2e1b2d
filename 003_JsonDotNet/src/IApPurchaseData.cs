/*
 * Holds one revenue record, either a store purchase or an offer reward; Clone copies all six
 * properties into a new instance, and since strings are immutable the copy is independent.
 */
using System;

public class IApPurchaseData : ICloneable
{
	
	public float BundleCost { get; set; }
	
	public float AdRevenue { get; set; }
	
	public float OfferRevenue { get; set; }
	
	public string ResourceType { get; set; }
	
	public string BuyTime { get; set; }
	
	public string BundleID { get; set; }

	public object Clone ()
	{
		IApPurchaseData clone = new IApPurchaseData();

		clone.BundleCost = BundleCost;
		clone.AdRevenue = AdRevenue;
		clone.OfferRevenue = OfferRevenue;
		clone.ResourceType = ResourceType;
		clone.BuyTime = BuyTime;
		clone.BundleID = BundleID;

		return clone;
	}

}
