/*
 * Checks the economy's rules and arithmetic directly against the keepers. The constructor empties
 * the inventory and InventoryTest restores it afterwards. Rules are tried after Shipped.Inventory
 * sets the counts they read. One tick of production is composed by hand from modification effects,
 * rewards are previewed and then applied, and trade ratios are looked up in both directions.
 */
using System.Linq;
using Xunit;

/// <summary>Rules, production arithmetic, rewards and trade ratios.</summary>
public class EconomyTests : InventoryTest
{
	public EconomyTests()
	{
		Shipped.Inventory();
	}

	[Fact]
	public void RulesCompareTheCountWithTheirAmountOrFormula()
	{
		// Gambling_activationRule passes until !Gambling is owned. agriculture_age_activationRule
		// fails with two woodcutters and passes with three.
		var notYet = RulesKeeper.Instance.GetById("Gambling_activationRule");
		var atLeast = RulesKeeper.Instance.GetById("agriculture_age_activationRule");
		// This rule is built in code, so More compares wood with the value of iron*2.
		var formula = new Rule { ResourceId = "wood", RuleType = "More", RuleFormula = "iron*2" };

		Shipped.Inventory("!woodcutter", 2, "wood", 5, "iron", 3);
		Assert.True(notYet.Try());
		Assert.False(atLeast.Try());
		// 5 wood is not more than 3 * 2 = 6, so the rule fails.
		Assert.False(formula.Try());

		Shipped.Inventory("!Gambling", 1, "!woodcutter", 3, "wood", 6, "iron", 3);
		Assert.False(notYet.Try());
		Assert.True(atLeast.Try());
		Assert.Equal(6, formula.GetAmount());
		// With wood at 6 and GetAmount at 6, Try passes, so More accepts an equal count.
		Assert.True(formula.Try());
	}

	[Fact]
	public void AllRulesOfAnIdMustPassAndNoIdSetsNoCondition()
	{
		// An empty or null id has no rules and counts as passing.
		Assert.True(RulesKeeper.Instance.CheckAllRules(""));
		Assert.True(RulesKeeper.Instance.CheckAllRules(null));
		// This rule fails on the empty inventory and passes once !Buildings_tab and !relic are
		// owned. relic_level still fails with one relic.
		Assert.True(RulesKeeper.Instance.CheckAllRules("!Buildings_tab_activationRule") == false);
		Shipped.Inventory("!Buildings_tab", 1, "!relic", 1);
		Assert.True(RulesKeeper.Instance.CheckAllRules("!Buildings_tab_activationRule"));
		Assert.False(RulesKeeper.Instance.CheckAllRules("relic_level"));
	}

	/// <summary>Composes one tick's rates the way AutoFunctionsBehaviour does.</summary>
	[Fact]
	public void OwnedProducersAddUpConsumptionIsSubtractedAndOnlyProductionGetsTheBonus()
	{
		var production = new EffectResults();
		var consumption = new EffectResults();
		foreach (var owned in new[] { new { Id = "!woodcutter", Count = 4f }, new { Id = "!lumbermill", Count = 1f } })
		{
			var results = ModificationsKeeper.Instance.GetById(owned.Id).GetEffectResults();
			// Each owned modification's effects are scaled by its count before they are split into
			// production and consumption.
			results.Multyply(owned.Count, false, owned.Count, false);
			production.CombineNonConsumptionEffects(results);
			consumption.CombineConsumptionEffects(results);
		}
		// The expected wood, 2 * 1.5 - 1 = 2, shows the 50 bonus as a 1.5 factor on the four
		// woodcutters' 2 wood. The lumbermill's 1 consumed wood is subtracted afterwards, so the
		// bonus never applies to consumption. Plank becomes 0.5 * 1.5.
		production.integrateGlobal(50);
		production.IntegrateConsumption(consumption);

		Assert.Equal(2 * 1.5f - 1, production.findEffect("wood", "Count").CalculateAddResult(), 4);
		Assert.Equal(0.5f * 1.5f, production.findEffect("plank", "Count").CalculateAddResult(), 4);
		Assert.True(consumption[0].isConsumption);
	}

	[Fact]
	public void RewardsArePreviewedWithoutApplyingAndAddedWhenApplied()
	{
		var rewards = RewardsKeeper.Instance.GetAllByTag("ExpeditionReward");
		Shipped.Inventory("wood", 1);

		// With false, the rewards are returned but not added, so wood stays at 1. The applied call
		// adds the same 5 wood, for 6.
		var preview = RewardsKeeper.Instance.TryApplyRewards(50, 0, rewards, false);
		Assert.Equal(1, InventoryBridge.Instance.GetCountOf("wood"));
		var applied = RewardsKeeper.Instance.TryApplyRewards(50, 0, rewards, true);

		Assert.Equal("wood", preview.Single().ItemId);
		Assert.Equal(5, preview.Single().Amount);
		Assert.Equal(5, applied.Single().Amount);
		Assert.Equal(6, InventoryBridge.Instance.GetCountOf("wood"));
		Assert.Empty(RewardsKeeper.Instance.GetAllByTag("NoSuchTag"));
	}

	[Fact]
	public void TradeRatiosAreFoundEitherWay()
	{
		// Iron to diamond is 20, and the reverse lookup gives its reciprocal, 1/20. A pair with no
		// entry, and glass for a train, both give 0.
		Assert.Equal(20, TradeKeeper.Instance.GetTradeRatio("iron", "diamond"));
		Assert.Equal(1f / 20, TradeKeeper.Instance.GetTradeRatio("diamond", "iron"));
		Assert.Equal(0, TradeKeeper.Instance.GetTradeRatio("glass", "diamond"));
		Assert.Equal(2, TradeKeeper.Instance.GetTrainTradeRatio("wood"));
		Assert.Equal(0, TradeKeeper.Instance.GetTrainTradeRatio("glass"));
	}
}
