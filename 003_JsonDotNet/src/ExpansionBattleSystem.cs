/*
 * Runs fleet battles: it fights with units tagged "Ship" and scales enemy strength by the
 * inventory's "expansion" count. It fills the base hooks with expansion-specific log messages. A
 * loss salvages planks and structure, fires LoseAction with a reclaim effect id and marks the
 * battle as lost, so OnClose can later remove ships and sailors. A win applies the expansion
 * rewards based on the final power and health stored in BattleData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ExpansionBattleSystem : BattleSystem
{
	private readonly string expansionReclaimEffect = "saveFleet_effect";

	public override float GetTroopsPower()
	{
		// Enemy power grows by 30% per counted expansion from a base of 30, so a count of 2 gives
		// 30 * 1.69 = 50.7.
		float num = Mathf.Pow(1.3f, CharpSingleton<InventoryBridge>.Instance.GetCountOf("expansion")) * 30f;
		return num;
	}

	/// <summary>
	/// Loads the player units and asks BattleKeeper for enemy units matching that power. Both lists
	/// are stored on the instance, so PreStartBattleSetup will not regenerate the enemies.
	/// </summary>
	public override List<MilitaryUnitData> PresetEnemyUnits()
	{
		_playerUnits = GetPlayerUnits();
		float troopsPower = GetTroopsPower();
		_battleInfo = CharpSingleton<BattleKeeper>.Instance.GetUnitsForPower(troopsPower, GetMilitaryTagType());
		_enemyUnits = GetEnemyUnits();
		return _enemyUnits;
	}

	/// <summary>
	/// Runs the reward lookup without applying it (last argument false) using BattleData's stored
	/// power and health. Returns the first "territory" amount, or 0 when none comes back.
	/// </summary>
	public override float GetCapturedTerritory()
	{
		List<RewardItem> allByTag = CharpSingleton<RewardsKeeper>.Instance.GetAllByTag("ExpansionBattleSystemReward");
		List<RewardsKeeper.RewardResult> list = CharpSingleton<RewardsKeeper>.Instance.TryApplyRewards(BattleData.playerDamage, BattleData.playeHealth, allByTag, false);
		IEnumerable<RewardsKeeper.RewardResult> enumerable = list.Where((RewardsKeeper.RewardResult x) => x.ItemId.Equals("territory"));
		using (IEnumerator<RewardsKeeper.RewardResult> enumerator = enumerable.GetEnumerator())
		{
			bool flag = enumerator.MoveNext();
			if (flag)
			{
				RewardsKeeper.RewardResult rewardResult = enumerator.Current;
				return rewardResult.Amount;
			}
		}
		return 0f;
	}

	protected override string GetMilitaryTagType()
	{
		return "Ship";
	}

	/// <summary>
	/// Logs and grants salvage first, then notifies the LoseAction listener, then sets _isLoose.
	/// Troops are removed not here but in OnClose, which skips removal if Reclaim was called.
	/// </summary>
	protected override void Lose(BattleSystem.SimulationResult result)
	{
		this.ShowSalvage(result);
		bool flag = this.LoseAction != null;
		if (flag)
		{
			this.LoseAction(this.expansionReclaimEffect);
		}
		result.Log("\n", new object[0]);
		result.Log("combat_lost_expansion", new object[0]);
		this._isLoose = true;
		base.ShowLosses(result);
	}

	/// <summary>
	/// base.Win must run first so that BattleData holds the final figures TryApplyRewards reads.
	/// The rewards are actually applied here, and every result except "expansion" is listed with
	/// its localized name.
	/// </summary>
	protected override void Win(BattleSystem.SimulationResult result, float playerPower, float playerHp)
	{
		base.Win(result, playerPower, playerHp);
		result.LogWithIndent("combat_won_expansion", new object[0]);
		List<RewardItem> allByTag = CharpSingleton<RewardsKeeper>.Instance.GetAllByTag("ExpansionBattleSystemReward");
		List<RewardsKeeper.RewardResult> list = CharpSingleton<RewardsKeeper>.Instance.TryApplyRewards(this.BattleData.playerDamage, this.BattleData.playeHealth, allByTag, true);
		foreach (RewardsKeeper.RewardResult rewardResult in list)
		{
			bool flag = !rewardResult.ItemId.Equals("expansion");
			if (flag)
			{
				result.LogText += string.Format("\n{0}:{1}", CharpSingleton<LocalizationKeeper>.Instance.Localize(rewardResult.ItemId, new object[0]), rewardResult.Amount);
			}
		}
		result.Log(string.Empty, new object[0]);
		UnitySingleton<AppAudioSource>.Instance.PlayBattleWin();
	}

	/// <summary>
	/// Uses the same draw as the base version, but the removed units are credited to "ship" instead
	/// of "population".
	/// </summary>
	protected override void TryKill(BattleSystem.MilitaryUnitData data)
	{
		int num = Mathf.RoundToInt(UnityEngine.Random.value * (float)(data.Count - 1)) + 1;
		data.Count -= num;
		CharpSingleton<InventoryBridge>.Instance.Remove(data.Unit.ResourceId, (float)num);
		CharpSingleton<InventoryBridge>.Instance.AddToInventory("ship", (float)num, null);
	}

	/// <summary>
	/// All three message keys are the same, so the thresholds in LogDamageResult do not change the
	/// text.
	/// </summary>
	protected override void LogEnemyDamage(BattleSystem.SimulationResult result, float enemyDamage, float enemyPower)
	{
		base.LogEnemyDamage(result, enemyDamage, enemyPower);
		BattleSystem.LogDamageResult(result, this.BattleData.enemyDamage, this.BattleData.enemyHealth, "enemy_damage_expansion", "enemy_damage_expansion", "enemy_damage_expansion");
	}

	protected override void LogPlayerDamage(BattleSystem.SimulationResult result, float playerDamage, float playerPower)
	{
		base.LogPlayerDamage(result, playerDamage, playerPower);
		BattleSystem.LogDamageResult(result, this.BattleData.playerDamage, this.BattleData.playeHealth, "player_damage_expansion", "player_damage_expansion", "player_damage_expansion");
	}

	protected override void BattleDraw(BattleSystem.SimulationResult result)
	{
		result.Log("battle_draw_expansion", new object[0]);
	}

	protected override void RoundResult(BattleSystem.SimulationResult result, float playerHealth, float enemyHealth)
	{
		base.RoundResult(result, playerHealth, enemyHealth);
		result.Log("round_result_expansion", new object[]
		{
			this.BattleData.playeHealth,
			this.BattleData.enemyHealth
		});
	}

	protected override void BattleBegun(BattleSystem.SimulationResult result)
	{
		result.LogWithIndent("battle_begun_expansion", new object[0]);
	}

	protected override void RoundBegun(BattleSystem.SimulationResult result, int i)
	{
		result.LogWithIndent("round_text", new object[]
		{
			i + 1
		});
	}

	/// <summary>
	/// Replaces the "!hp" bonus. The multiplier is 1 unless the Careening technology is open; then
	/// the bonus count is added, so a count of 0.2 gives 1.2.
	/// </summary>
	protected override float GetHealthBonus()
	{
		float num = 1f;
		bool flag = Technologies.IsOpen("Careening");
		if (flag)
		{
			num += CharpSingleton<InventoryBridge>.Instance.GetCountOf("carying_expedition_health_bonus");
		}
		return num;
	}

	/// <summary>
	/// Removes sailors before the ship entries lose units.
	/// </summary>
	protected override void KillAllTroops()
	{
		this.KillSailors();
		base.KillAllTroops();
	}

	/// <summary>
	/// The crew total is ship count times crew, summed over every ship item. For example, 3 ships
	/// with crew 10 and 2 with crew 5 remove 40 "!sailor" and add 40 "population".
	/// </summary>
	private void KillSailors()
	{
		float num = 0f;
		foreach (ShipItem shipItem in CharpSingleton<ShipKeeper>.Instance)
		{
			num += (float)shipItem.GetShipCount() * (float)shipItem.Crew;
		}
		CharpSingleton<InventoryBridge>.Instance.Remove("!sailor", num);
		CharpSingleton<InventoryBridge>.Instance.AddToInventory("population", num, null);
	}

	/// <summary>
	/// Rounds both salvage amounts to two decimals before logging and granting, so the log matches
	/// what is added.
	/// </summary>
	private void ShowSalvage(BattleSystem.SimulationResult result)
	{
		float num = 0f;
		float num2 = 0f;
		List<RewardItem> allByTag = CharpSingleton<RewardsKeeper>.Instance.GetAllByTag("ExpansionBattleLostPlankReward");
		List<RewardItem> allByTag2 = CharpSingleton<RewardsKeeper>.Instance.GetAllByTag("ExpansionBattleLostStructReward");
		num = CharpSingleton<RewardsKeeper>.Instance.Salvage(allByTag, this._playerUnits);
		num2 = CharpSingleton<RewardsKeeper>.Instance.Salvage(allByTag2, this._playerUnits);
		num = (float)Math.Round((double)num, 2);
		num2 = (float)Math.Round((double)num2, 2);
		result.Log("planks_expansion", new object[]
		{
			num
		});
		result.Log("structs_expansion", new object[]
		{
			num2
		});
		CharpSingleton<InventoryBridge>.Instance.AddToInventory("plank", num, null);
		CharpSingleton<InventoryBridge>.Instance.AddToInventory("structure", num2, null);
	}
}
