/*
 * Exercises battle code directly, without going through screens. Special effects are built from
 * their written form and merged across a stack of units. An expedition battle runs to completion
 * on a fixed inventory. BattleKeeper's choice of enemies for a power is checked against fixed
 * numbers.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>Battle special effects and the enemies picked for a power.</summary>
public class BattleTests : InventoryTest
{
	[Theory]
	[InlineData("berserk(3)", MilitarySpecialEffect.MilitaryEffectType.berserk)]
	[InlineData("firedamage(3)", MilitarySpecialEffect.MilitaryEffectType.firedamage)]
	[InlineData("healer(3)", MilitarySpecialEffect.MilitaryEffectType.healer)]
	[InlineData("block(3)", MilitarySpecialEffect.MilitaryEffectType.block)]
	[InlineData("disobey(3)", MilitarySpecialEffect.MilitaryEffectType.disobey)]
	public void AStackOfUnitsSumsItsEffectForTheRound(string written, MilitarySpecialEffect.MilitaryEffectType type)
	{
		// Each written form gives exactly one effect. Four units each report a result for round 1,
		// and the merged value must be 12, which is 4 units times the 3 in the written form.
		var effect = MilitarySpecialEffectsFabric.Create(written).Single();
		effect.OnStepStart(1);
		var perUnit = Enumerable.Range(0, 4).Select(i => effect.GetEffectResult()).ToList();

		var merged = effect.ProcessResults(perUnit);

		Assert.Equal(type, merged.EffectType);
		Assert.Equal(12, merged.Value);
		Assert.False(string.IsNullOrEmpty(merged.Text));
	}

	[Fact]
	public void AnExpeditionBattleAppliesTheTroopsEffectsEveryRound()
	{
		// With 10 soldiers and 5 population, the troops' heal must come to 20.
		Shipped.Inventory("!soldier", 10, "population", 5);
		// An audio source is created only when none exists yet, and one frame is run before the
		// battle is built.
		if (AppAudioSource.Instance == null) new UnityEngine.GameObject("Audio").AddComponent<AppAudioSource>();
		UnityEngine.PlayerLoop.RunFrame();
		var battle = new ExpeditionBattleSystem();

		Assert.Equal(20, battle.GetTroopsHeal());
		battle.PresetEnemyUnits();
		// CalculateBattleResults returns an enumerator; draining it with MoveNext runs every round
		// at once, with no frames in between.
		var rounds = battle.CalculateBattleResults();
		while (rounds.MoveNext()) { }

		Assert.Contains("Block", battle.Result.LogText);
		Assert.Contains("Healer", battle.Result.LogText);
		Assert.NotEmpty(battle._enemyUnits);
	}

	[Fact]
	public void EnemiesAndRewardFollowThePower()
	{
		// For a power of 300, the Ship tag must give 4 pirates and a reward of 30, compared to 3
		// decimal places. An unknown tag must give no units and a reward of 0.
		var ships = BattleKeeper.Instance.GetUnitsForPower(300, "Ship");
		var none = BattleKeeper.Instance.GetUnitsForPower(300, "NoSuchTag");

		Assert.Equal(4, ships.Units[MilitaryKeeper.Instance.GetById("pirate")]);
		Assert.Equal(30, ships.Reward, 3);
		Assert.Empty(none.Units);
		Assert.Equal(0, none.Reward);
	}
}
