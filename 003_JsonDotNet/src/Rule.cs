using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A condition on the count of one resource: "Less" passes below the amount, "More" (and any other
/// type) at or above it. The amount is RuleFormula's result when the rule has one. Rules made from
/// effects carry the effect's amount, negative for a cost.
/// </summary>
[Serializable]
public class Rule : KeeperItem
{
	[SerializeField]
	public string DebugDescription;
	[SerializeField]
	public string ResourceId;
	[SerializeField]
	public string RuleType;
	[SerializeField]
	public float Amount;
	[SerializeField]
	public string RuleFormula;
	[SerializeField]
	public string DescriptionLocId;

	public string RpnFormula { get; set; }

	public float GetAmount()
	{
		if (string.IsNullOrEmpty(RuleFormula))
			return Amount;

		return new KeeperMathParser().GetResultForRule(this);
	}

	public bool Try()
	{
		float count = CharpSingleton<InventoryBridge>.Instance.GetCountOf(ResourceId);
		float amount = GetAmount();
		return RuleType == "Less" ? count < amount : count >= amount;
	}

	/// <summary>
	/// The timer's check of the rule: it holds when the rule holds at that tick.
	/// </summary>
	public bool TryRuleWhen(TimerEventArgs args)
	{
		return Try();
	}

	public static Rule CreateRuleFromEffect(Effect effect)
	{
		if (effect == null)
			return null;

		return new Rule
		{
			Id = effect.Id,
			ResourceId = effect.TargetId,
			RuleType = "More",
			Amount = effect.TargetAmount,
			DescriptionLocId = effect.DescriptionLocId
		};
	}

	public static Rule CreateRuleFromEffectResult(EffectResult effectResult)
	{
		return new Rule
		{
			ResourceId = effectResult.TargetId,
			RuleType = "More",
			Amount = effectResult.CalculateAddResult()
		};
	}

	/// <summary>
	/// One rule per effect, in the effects' order.
	/// </summary>
	public static List<Rule> CreateRuleListFromRules(List<Effect> effects)
	{
		return effects.ConvertAll(CreateRuleFromEffect);
	}
}
