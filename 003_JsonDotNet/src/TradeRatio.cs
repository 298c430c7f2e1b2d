using System;
using UnityEngine;

/// <summary>
/// How much of BuyId one unit of SellId brings, in a trade group (the row Id: "ship", "train",
/// "marketsoft", "markethard"), offered while RuleId passes.
/// </summary>
[Serializable]
public class TradeRatio : KeeperItem
{
	[SerializeField]
	public string DebugDescription;
	[SerializeField]
	public string SellId;
	[SerializeField]
	public string BuyId;
	[SerializeField]
	public float Ratio;
	[SerializeField]
	public string RuleId;

	public bool CheckRule()
	{
		return CharpSingleton<RulesKeeper>.Instance.CheckAllRules(RuleId);
	}
}
