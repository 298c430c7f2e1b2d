using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Rewards of battles and expeditions. A reward is given when its rule passes and its chance comes
/// up; its amount is AmountFormula with "power" and "health" set, and with unit or resource names
/// standing for their counts.
/// </summary>
public sealed class RewardsKeeper : Keeper<RewardsKeeper, RewardItem>
{
	public string DebugDescription;

	public class RewardResult
	{
		public string ItemId;
		public float Amount;
		public string IsMax;
	}

	public List<RewardItem> GetAllByTag(string tag)
	{
		return FindAll(item => item.Tag == tag);
	}

	private static bool Given(RewardItem reward)
	{
		return CharpSingleton<RulesKeeper>.Instance.CheckAllRules(reward.RuleId) && RandomTool.NextBool(reward.Chance);
	}

	/// <summary>
	/// The rewards that come up, added to the inventory (to the maximum when IsMax) only when apply
	/// is set.
	/// </summary>
	public List<RewardResult> TryApplyRewards(float power, float health, List<RewardItem> rewards, bool apply)
	{
		var results = new List<RewardResult>();
		foreach (var reward in rewards)
		{
			if (!Given(reward))
				continue;

			string formula = reward.AmountFormula
				.Replace("power", power.ToString(CultureInfo.InvariantCulture))
				.Replace("health", health.ToString(CultureInfo.InvariantCulture));
			var result = new RewardResult
			{
				ItemId = reward.ResourceId,
				Amount = (float)new KeeperMathParser().Parse(formula, true),
				IsMax = reward.IsMax
			};
			results.Add(result);

			if (!apply)
				continue;

			bool isMax;
			if (bool.TryParse(reward.IsMax, out isMax) && isMax)
				CharpSingleton<InventoryBridge>.Instance.AddMaxCount(result.ItemId, result.Amount);
			else
				CharpSingleton<InventoryBridge>.Instance.AddToInventory(result.ItemId, result.Amount);
		}
		return results;
	}

	/// <summary>
	/// What the lost units give back: the sum of the rewards that come up, each unit name in the
	/// formula standing for the count of that unit.
	/// </summary>
	public float Salvage(List<RewardItem> rewards, List<BattleSystem.MilitaryUnitData> playerUnits)
	{
		float total = 0;
		foreach (var reward in rewards)
		{
			if (!Given(reward))
				continue;

			string formula = reward.AmountFormula;
			foreach (var unit in playerUnits)
				formula = formula.Replace(unit.Unit.Id, unit.Count.ToString(CultureInfo.InvariantCulture));
			total += (float)new KeeperMathParser().Parse(formula, true);
		}
		return total;
	}
}
