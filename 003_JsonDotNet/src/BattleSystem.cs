/*
 * Simulates a battle between the player's units, read from inventory, and a set of enemy units,
 * and writes every step into a localized text log. CalculateBattleResults is a coroutine.
 * PreStartBattleSetup creates the SimulationResult, loads the units and sums their power, armor
 * and health into BattleCurrentData. In each round, SetRound draws randomized damage, adds the
 * player units' special effects, subtracts armor and lowers both health totals. After each round
 * the loop checks the player first, then the enemy, then the round cap, and calls the virtual
 * Lose, Win or BattleDraw hooks that subclasses fill in; BattleData keeps the rounded damage and
 * health figures those hooks and reward code read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class BattleSystem
{
	/// <summary>
	/// Calls SetupBattleSystemData here so that BattleData exists and is zeroed before any subclass
	/// reads it, even before a battle has run.
	/// </summary>
	public BattleSystem()
	{
		_rewardResources = new List<RewardResultData>();
		IsResultAdded = false;
		_isReclaim = false;
		SetupBattleSystemData();
	}

	/// <summary>
	/// Set by Reclaim; while it is true, OnClose keeps the troops even after a loss.
	/// </summary>
	protected bool _isReclaim;

	/// <summary>
	/// Set by subclasses in their Lose override; OnClose kills troops only while this is true.
	/// </summary>
	protected bool _isLoose;

	public Action<string> LoseAction { get; set; }

	public SimulationResult Result { get; private set; }

	public List<MilitaryUnitData> _playerUnits { get; protected set; }

	public List<MilitaryUnitData> _enemyUnits { get; protected set; }

	public CollectedBattleInfo _battleInfo { get; protected set; }

	public List<RewardResultData> _rewardResources { get; protected set; }

	public bool IsResultAdded { get; protected set; }

	public BattleSystemData BattleData { get; protected set; }

	public BattleSystemCurrentData BattleCurrentData { get; protected set; }

	public void Reclaim()
	{
		_isReclaim = true;
	}

	/// <summary>
	/// Applies the loss penalty at close time: KillAllTroops runs only if the battle was lost and
	/// Reclaim was not called beforehand.
	/// </summary>
	public void OnClose()
	{
		if (_isLoose && !_isReclaim)
		{
			KillAllTroops();
		}
	}

	public virtual float GetTroopsPower()
	{
		return 0f;
	}

	public virtual float GetTroopsHP()
	{
		return 0f;
	}

	public virtual float GetTroopsHeal()
	{
		return 0f;
	}

	public virtual List<MilitaryUnitData> PresetEnemyUnits()
	{
		return null;
	}

	/// <summary>
	/// Collects the units whose Tag equals GetMilitaryTagType and whose inventory count is
	/// non-zero. The float count is truncated to int, so 2.7 becomes 2. Special effects are built
	/// anew on each call, so every returned entry has its own effect instances.
	/// </summary>
	public List<MilitaryUnitData> GetPlayerUnits()
	{
		List<MilitaryUnitData> list = new List<MilitaryUnitData>();
		foreach (MilitaryUnit item in CharpSingleton<MilitaryKeeper>.Instance)
		{
			bool flag = item.Tag == GetMilitaryTagType();
			if (flag)
			{
				InventoryItem byId = CharpSingleton<InventoryBridge>.Instance.GetById(item.ResourceId);
				bool flag2 = byId != null && byId.Count != 0f;
				if (flag2)
				{
					List<MilitarySpecialEffect> specialEffects = MilitarySpecialEffectsFabric.Create(item.SpecialEffects);
					list.Add(new MilitaryUnitData
					{
						Count = (int)byId.Count,
						Unit = item,
						Effects = specialEffects
					});
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Runs at most 50 rounds, yielding after each round that does not end the battle and once more
	/// at the end. Each round is applied before the checks. A round that drops both sides to zero
	/// counts as a loss, because player health is tested first. If neither side falls by round
	/// index 49, the battle is a draw.
	/// </summary>
	public IEnumerator CalculateBattleResults()
	{
		PreStartBattleSetup();
		for (int i = 0; i < 50; i++)
		{
			SetRound(i);
			bool flag = BattleCurrentData.PlayerHealth <= 0f;
			if (flag)
			{
				Lose(Result);
				break;
			}
			bool flag2 = BattleCurrentData.EnemyHealth <= 0f;
			if (flag2)
			{
				Win(Result, BattleCurrentData.PlayerPower, BattleCurrentData.PlayerHealth);
				break;
			}
			bool flag3 = i >= 49;
			if (flag3)
			{
				BattleDraw(Result);
				break;
			}
			yield return new object();
		}
		yield return new object();
	}

	public virtual float GetCapturedTerritory()
	{
		return 0f;
	}

	protected virtual void BattleDraw(SimulationResult result)
	{
	}

	protected virtual void BattleBegun(SimulationResult result)
	{
	}

	protected virtual void RoundBegun(SimulationResult result, int i)
	{
	}

	protected virtual void Lose(SimulationResult result)
	{
	}

	protected virtual string GetMilitaryTagType()
	{
		return string.Empty;
	}

	/// <summary>
	/// Converts _battleInfo.Units into unit data, so _battleInfo must be set first. Enemy entries
	/// keep the default empty Effects list, so only player units contribute special effects.
	/// </summary>
	protected List<MilitaryUnitData> GetEnemyUnits()
	{
		List<MilitaryUnitData> list = new List<MilitaryUnitData>();
		foreach (KeyValuePair<MilitaryUnit, int> keyValuePair in _battleInfo.Units)
		{
			list.Add(new MilitaryUnitData
			{
				Unit = keyValuePair.Key,
				Count = keyValuePair.Value
			});
		}
		return list;
	}

	/// <summary>
	/// Enemy power is scaled by the static "!power" bonus and player health by the virtual
	/// GetHealthBonus; armor is summed without bonuses. Both unit lists must be filled before this
	/// runs.
	/// </summary>
	protected void CalculateBattleCurrentData()
	{
		BattleCurrentData = new BattleSystemCurrentData();
		BattleCurrentData.PlayerPower = CalculateUnitsPower(_playerUnits, false);
		BattleCurrentData.EnemyPower = CalculateUnitsPower(_enemyUnits, true) * BattleSystem.GetPowerBonus();
		BattleCurrentData.PlayerArmor = CalculateUnitsArmor(_playerUnits);
		BattleCurrentData.EnemyArmor = CalculateUnitsArmor(_enemyUnits);
		BattleCurrentData.PlayerHealth = CalculateUnitsHealth(_playerUnits) * GetHealthBonus();
		BattleCurrentData.EnemyHealth = CalculateUnitsHealth(_enemyUnits);
	}

	/// <summary>
	/// Stores rounded values in BattleData. RoundResult runs later in the same round and overwrites
	/// the health fields with the actual totals.
	/// </summary>
	protected virtual void LogEnemyDamage(SimulationResult result, float enemyDamage, float enemyPower)
	{
		BattleData.enemyDamage = (float)Math.Round((double)enemyDamage, 2);
		BattleData.enemyHealth = (float)Math.Round((double)enemyPower, 2);
	}

	protected virtual void LogPlayerDamage(SimulationResult result, float playerDamage, float playerPower)
	{
		BattleData.playerDamage = (float)Math.Round((double)playerDamage, 2);
		BattleData.playeHealth = (float)Math.Round((double)playerPower, 2);
	}

	protected virtual void RoundResult(SimulationResult result, float playerHealth, float enemyHealth)
	{
		BattleData.enemyHealth = (float)Math.Round((double)enemyHealth, 2);
		BattleData.playeHealth = (float)Math.Round((double)playerHealth, 2);
	}

	/// <summary>
	/// Returns 1 plus the "!hp" inventory count, so a count of 0.25 gives a 1.25 multiplier.
	/// </summary>
	protected virtual float GetHealthBonus()
	{
		return 1f + CharpSingleton<InventoryBridge>.Instance.GetCountOf("!hp");
	}

	public static float GetHealthBonusStatic()
	{
		return 1f + CharpSingleton<InventoryBridge>.Instance.GetCountOf("!hp");
	}

	/// <summary>
	/// Same form as the health bonus: a "!power" count of 0.5 gives 1.5, which
	/// CalculateBattleCurrentData applies to enemy power.
	/// </summary>
	public static float GetPowerBonus()
	{
		return 1f + CharpSingleton<InventoryBridge>.Instance.GetCountOf("!power");
	}

	protected virtual void KillAllTroops()
	{
		foreach (MilitaryUnitData data in _playerUnits)
		{
			TryKill(data);
		}
	}

	/// <summary>
	/// Only logs losses. ShowLoose draws its own random number, separate from any later TryKill
	/// draw, and changes no inventory.
	/// </summary>
	protected void ShowLosses(SimulationResult result)
	{
		foreach (MilitaryUnitData data in _playerUnits)
		{
			ShowLoose(result, data);
		}
	}

	/// <summary>
	/// Saves the final player power and health, rounded to two decimals, into BattleData, where
	/// reward code reads them.
	/// </summary>
	protected virtual void Win(SimulationResult result, float playerPower, float playerHp)
	{
		BattleData.playerDamage = (float)Math.Round((double)playerPower, 2);
		BattleData.playeHealth = (float)Math.Round((double)playerHp, 2);
	}

	/// <summary>
	/// Picks the message by comparing damage with power: above 110% uses high, above 90% uses low,
	/// anything else uses normal. With power 100, damage 115 logs high, 95 logs low and 80 logs
	/// normal.
	/// </summary>
	protected static void LogDamageResult(SimulationResult result, float damage, float power, string high, string low, string normal)
	{
		bool flag = damage > power * 1.1f;
		if (flag)
		{
			result.Log(high, new object[]
			{
				damage
			});
		}
		else
		{
			bool flag2 = damage > power * 0.9f;
			if (flag2)
			{
				result.Log(low, new object[]
				{
					damage
				});
			}
			else
			{
				result.Log(normal, new object[]
				{
					damage
				});
			}
		}
	}

	/// <summary>
	/// The random count is round(value * (Count - 1)) + 1, which lies between 1 and Count when
	/// Count is at least 1. With Count 5 and a value of 0.6 it is round(2.4) + 1 = 3.
	/// </summary>
	protected void ShowLoose(SimulationResult result, MilitaryUnitData data)
	{
		int num = Mathf.RoundToInt(UnityEngine.Random.value * (float)(data.Count - 1)) + 1;
		Resource byId = CharpSingleton<ResourcesKeeper>.Instance.GetById(data.Unit.ResourceId);
		string text = CharpSingleton<LocalizationKeeper>.Instance.Localize(byId.NameLocId, new object[0]);
		result.Log("losses_text", new object[]
		{
			num,
			text
		});
	}

	/// <summary>
	/// Uses the same random formula as ShowLoose, then lowers the entry's Count, removes that many
	/// of the unit resource from inventory and adds the same number to "population".
	/// </summary>
	protected virtual void TryKill(MilitaryUnitData data)
	{
		int num = Mathf.RoundToInt(UnityEngine.Random.value * (float)(data.Count - 1)) + 1;
		data.Count -= num;
		CharpSingleton<InventoryBridge>.Instance.Remove(data.Unit.ResourceId, (float)num);
		CharpSingleton<InventoryBridge>.Instance.AddToInventory("population", (float)num, null);
	}

	protected float CalculateUnitsPower(List<MilitaryUnitData> units, bool enemyUnit)
	{
		return ReturnUnitsParameter(units, "attack", enemyUnit);
	}

	protected float CalculateUnitsArmor(List<MilitaryUnitData> units)
	{
		return ReturnUnitsParameter(units, "armor", false);
	}

	protected float CalculateUnitsHealth(List<MilitaryUnitData> units)
	{
		return ReturnUnitsParameter(units, "health", false);
	}

	/// <summary>
	/// Sums each healer effect's value times the unit count, so a healer value of 2 on 5 units adds
	/// 10.
	/// </summary>
	protected float CalculateUnitsHealing(List<MilitaryUnitData> units)
	{
		float num = 0f;
		foreach (MilitaryUnitData data in units)
		{
			List<MilitarySpecialEffect> list = MilitarySpecialEffectsFabric.Create(data.Unit.SpecialEffects);
			bool flag = list != null;
			if (flag)
			{
				for (int i = 0; i < list.Count; i++)
				{
					MilitarySpecialEffect.MilitaryEffectResult effectResult = list[i].GetEffectResult();
					bool flag2 = effectResult.EffectType.Equals(MilitarySpecialEffect.MilitaryEffectType.healer);
					if (flag2)
					{
						num += effectResult.Value * (float)data.Count;
					}
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Plays one round. Both sides' damage is randomized from their fixed power, effects may raise
	/// player damage and add heal and block, and AddCalulationData applies it all to the health
	/// totals. Power never changes between rounds; only health does.
	/// </summary>
	private void SetRound(int roundIndex)
	{
		RoundBegun(Result, roundIndex);
		float damage = CalculateDamage(BattleCurrentData.PlayerPower);
		float damage2 = CalculateDamage(BattleCurrentData.EnemyPower);
		List<MilitarySpecialEffect.MilitaryEffectResult> list = CalculateEffects(roundIndex, Result);
		float heal = 0f;
		float block = 0f;
		CalculateEffectResults(list, ref damage, ref heal, ref block);
		AddCalulationData(damage2, damage, heal, block);
	}

	/// <summary>
	/// Adds effect values by type into the ref totals and logs each effect's text, passing the
	/// value as an argument only when it is non-zero. A null result ends the loop, so any results
	/// after it are ignored.
	/// </summary>
	private void CalculateEffectResults(List<MilitarySpecialEffect.MilitaryEffectResult> finalResults, ref float playerDamage, ref float heal, ref float block)
	{
		foreach (MilitarySpecialEffect.MilitaryEffectResult result in finalResults)
		{
			bool flag = result == null;
			if (flag)
			{
				break;
			}
			CalculateUnitsHealing(_playerUnits);
			bool flag2 = result.EffectType.Equals(MilitarySpecialEffect.MilitaryEffectType.berserk);
			if (flag2)
			{
				playerDamage += result.Value;
			}
			bool flag3 = result.EffectType.Equals(MilitarySpecialEffect.MilitaryEffectType.firedamage);
			if (flag3)
			{
				playerDamage += result.Value;
			}
			bool flag4 = result.EffectType.Equals(MilitarySpecialEffect.MilitaryEffectType.healer);
			if (flag4)
			{
				heal += result.Value;
			}
			bool flag5 = result.EffectType.Equals(MilitarySpecialEffect.MilitaryEffectType.block);
			if (flag5)
			{
				block += result.Value;
			}
			bool flag6 = !string.IsNullOrEmpty(result.Text);
			if (flag6)
			{
				bool flag7 = result.Value != 0f;
				if (flag7)
				{
					Result.Log(result.Text, new object[]
					{
						result.Value
					});
				}
				else
				{
					Result.Log(result.Text, new object[0]);
				}
			}
		}
	}

	/// <summary>
	/// Order matters. Heal is added before damage lands. Player damage is reduced by enemy armor.
	/// Enemy damage is reduced first by block, then by player armor. With enemy damage 100, block
	/// 20 and player armor 30, the player loses 50 health.
	/// </summary>
	private void AddCalulationData(float enemyDamage, float playerDamage, float heal, float block)
	{
		BattleCurrentData.PlayerHealth += heal;
		playerDamage = BlockDmgWithArmor(Result, playerDamage, BattleCurrentData.EnemyArmor, "enemy_block", "enemy_full_block");
		LogPlayerDamage(Result, playerDamage, BattleCurrentData.PlayerPower);
		enemyDamage -= block;
		enemyDamage = BlockDmgWithArmor(Result, enemyDamage, BattleCurrentData.PlayerArmor, "player_block", "player_full_block");
		LogEnemyDamage(Result, enemyDamage, BattleCurrentData.EnemyPower);
		BattleCurrentData.PlayerHealth -= enemyDamage;
		BattleCurrentData.EnemyHealth -= playerDamage;
		RoundResult(Result, BattleCurrentData.PlayerHealth, BattleCurrentData.EnemyHealth);
	}

	/// <summary>
	/// PresetEnemyUnits runs only while _enemyUnits is still null, and its return value is not used
	/// here. The enemy list therefore comes from overrides that assign _enemyUnits themselves, and
	/// units set earlier, such as on a selection screen, are kept.
	/// </summary>
	private void PreStartBattleSetup()
	{
		Result = new SimulationResult();
		_playerUnits = GetPlayerUnits();
		bool flag = _enemyUnits == null;
		if (flag)
		{
			PresetEnemyUnits();
		}
		CalculateBattleCurrentData();
		BattleBegun(Result);
	}

	/// <summary>
	/// Armor is a flat reduction; zero or negative armor leaves damage unchanged and logs nothing.
	/// Damage 40 against armor 50 clamps to 0 and logs the full-block text. Damage 80 against armor
	/// 50 leaves 30 and logs the armor value.
	/// </summary>
	private float BlockDmgWithArmor(SimulationResult result, float damage, float armor, string blockText, string fullBlockText)
	{
		bool flag = armor > 0f;
		if (flag)
		{
			damage -= armor;
			bool flag2 = damage < 0f;
			if (flag2)
			{
				damage = 0f;
				result.Log(fullBlockText, new object[0]);
			}
			else
			{
				result.Log(blockText, new object[]
				{
					armor
				});
			}
		}
		return damage;
	}

	/// <summary>
	/// Each effect instance is stepped once per individual unit. An entry of Count 3 with one
	/// effect calls OnStepStart and GetEffectResult three times and collects three results under
	/// that instance. ProcessResults then merges each instance's results into one, so the returned
	/// list holds one result per effect instance.
	/// </summary>
	private List<MilitarySpecialEffect.MilitaryEffectResult> CalculateEffects(int i, SimulationResult result)
	{
		Dictionary<MilitarySpecialEffect, List<MilitarySpecialEffect.MilitaryEffectResult>> dictionary = new Dictionary<MilitarySpecialEffect, List<MilitarySpecialEffect.MilitaryEffectResult>>();
		List<MilitarySpecialEffect.MilitaryEffectResult> list = new List<MilitarySpecialEffect.MilitaryEffectResult>();
		foreach (MilitaryUnitData data in _playerUnits)
		{
			bool flag = data.Effects != null;
			if (flag)
			{
				for (int j = 0; j < data.Count; j++)
				{
					foreach (MilitarySpecialEffect militarySpecialEffect in data.Effects)
					{
						militarySpecialEffect.OnStepStart(i);
						bool flag2 = !dictionary.ContainsKey(militarySpecialEffect);
						if (flag2)
						{
							dictionary[militarySpecialEffect] = new List<MilitarySpecialEffect.MilitaryEffectResult>();
						}
						dictionary[militarySpecialEffect].Add(militarySpecialEffect.GetEffectResult());
					}
				}
			}
		}
		foreach (KeyValuePair<MilitarySpecialEffect, List<MilitarySpecialEffect.MilitaryEffectResult>> keyValuePair in dictionary)
		{
			MilitarySpecialEffect.MilitaryEffectResult item = keyValuePair.Key.ProcessResults(keyValuePair.Value);
			list.Add(item);
		}
		return list;
	}

	/// <summary>
	/// Adds one random quarter of power and subtracts another, so damage falls between 75% and 125%
	/// of power. Power 100 with random values 0.8 and 0.2 gives 100 + 20 - 5 = 115.
	/// </summary>
	private float CalculateDamage(float power)
	{
		return power + UnityEngine.Random.value * (power / 4f) - UnityEngine.Random.value * (power / 4f);
	}

	private void SetupBattleSystemData()
	{
		BattleData = new BattleSystemData();
		BattleData.enemyDamage = 0f;
		BattleData.enemyHealth = 0f;
		BattleData.playeHealth = 0f;
		BattleData.playerDamage = 0f;
	}

	/// <summary>
	/// Sums stat times Count over all units; an unknown paramName adds nothing. For player attack,
	/// the "attack" inventory count adds a proportional bonus: attack 10, count 3 and a bonus of
	/// 0.5 give 30 + 15 = 45.
	/// </summary>
	private float ReturnUnitsParameter(List<MilitaryUnitData> units, string paramName, bool enemyUnit)
	{
		float num = 0f;
		foreach (MilitaryUnitData data in units)
		{
			string text = paramName;
			if (text != null)
			{
				if (!(text == "health"))
				{
					if (!(text == "armor"))
					{
						if (text == "attack")
						{
							num += data.Unit.Attack * (float)data.Count;
							bool flag = !enemyUnit;
							if (flag)
							{
								num += data.Unit.Attack * CharpSingleton<InventoryBridge>.Instance.GetCountOf("attack") * (float)data.Count;
							}
						}
					}
					else
					{
						num += data.Unit.Armor * (float)data.Count;
					}
				}
				else
				{
					num += data.Unit.Health * (float)data.Count;
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Describes one stack of identical units. Effects starts empty, and GetPlayerUnits replaces it
	/// for player units.
	/// </summary>
	public class MilitaryUnitData
	{
		public MilitaryUnit Unit;

		public int Count;

		public List<MilitarySpecialEffect> Effects = new List<MilitarySpecialEffect>();
	}

	/// <summary>
	/// Builds the battle log. Each Log call localizes its key with its arguments and appends it as
	/// a new line; LogWithIndent also puts a blank line before it.
	/// </summary>
	public class SimulationResult
	{
		public void Log(string localization, params object[] texts)
		{
			this.LogText = this.LogText + CharpSingleton<LocalizationKeeper>.Instance.Localize(localization, texts) + "\n";
		}

		public void LogWithIndent(string localization, params object[] texts)
		{
			this.LogText = string.Concat(new string[]
			{
				this.LogText,
				"\n",
				CharpSingleton<LocalizationKeeper>.Instance.Localize(localization, texts),
				"\n"
			});
		}

		public int LostUnits;

		public bool Won;

		public string LogText = string.Empty;
	}
}
