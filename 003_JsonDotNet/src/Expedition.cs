/*
 * Runs an expedition. It checks that the player has troop power and can pay the cost, spends the
 * cost, and then either grants rewards scaled by power or flags that a battle follows. The cost
 * comes from the "expedition_cost_formula" effects and is paid through EffectsKeeper. An active
 * expedition tutorial forces the battle path. Subclasses replace the battle system, reward tag,
 * cost and bonus rules through the virtual members.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Expedition
{
	private BattleSystem _battleSystem;

	/// <summary>
	/// Always passes during the tutorial. Otherwise troop power must be positive and the cost
	/// payable, tested with isSpend false. The created battle system is kept in the field.
	/// </summary>
	public bool CheckPossibility()
	{
		bool flag = this.IsTutorialActive();
		if (flag)
		{
			return true;
		}
		this._battleSystem = this.GetBattleSystem();
		float troopsPower = this._battleSystem.GetTroopsPower();
		bool flag2 = troopsPower > 0f && this.UseResources(false);
		return flag2;
	}

	/// <summary>
	/// UseResources(true) runs before the tutorial check, so it is called in the tutorial too, but
	/// its result only decides the path outside the tutorial. There, an unpaid cost sets
	/// NotEnoughResources and skips DoStartExpedition.
	/// </summary>
	public Expedition.Result Simulate()
	{
		this._battleSystem = this.GetBattleSystem();
		float troopsPower = this._battleSystem.GetTroopsPower();
		bool flag = this.UseResources(true);
		Expedition.Result result = new Expedition.Result();
		result.FoundResources = new List<RewardsKeeper.RewardResult>();
		bool flag2 = this.IsTutorialActive();
		Expedition.Result result2;
		if (flag2)
		{
			this.DoStartExpedition(troopsPower, result);
			result2 = result;
		}
		else
		{
			bool flag3 = flag;
			if (flag3)
			{
				this.DoStartExpedition(troopsPower, result);
			}
			else
			{
				result.NotEnoughResources = true;
			}
			result2 = result;
		}
		return result2;
	}

	protected virtual BattleSystem GetBattleSystem()
	{
		return new ExpeditionBattleSystem();
	}

	/// <summary>
	/// Outside the tutorial, a random value above 0.4 (a 60% chance) gives rewards, with power
	/// multiplied by ("power" + 1) and ("exprew" + 1): power 10 with counts 1 and 0.5 becomes 10 *
	/// 2 * 1.5 = 30. Otherwise a battle is flagged.
	/// </summary>
	protected virtual void DoStartExpedition(float power, Expedition.Result expeditionResult)
	{
		power = this.ApplyBonuses(power);
		bool flag = this.IsTutorialActive();
		if (flag)
		{
			expeditionResult.Battle = true;
		}
		else
		{
			bool flag2 = UnityEngine.Random.value > 0.4f;
			if (flag2)
			{
				float count = CharpSingleton<InventoryKeeper>.Instance.GetCountOf("exprew");
				float count2 = CharpSingleton<InventoryKeeper>.Instance.GetCountOf("power");
				power = power * (count2 + 1f) * (count + 1f);
				this.ApplyRewards(power, expeditionResult);
			}
			else
			{
				expeditionResult.Battle = true;
			}
		}
	}

	public bool IsTutorialActive()
	{
		return CharpSingleton<Tutorial>.Instance.ActiveStep != null && CharpSingleton<Tutorial>.Instance.ActiveStep.Id.Equals("expedition_tutorial");
	}

	/// <summary>
	/// With Carrying open, power is multiplied by the bonus count itself, not by 1 plus it, so a
	/// count of 1.5 turns 10 into 15.
	/// </summary>
	protected virtual float ApplyBonuses(float power)
	{
		bool flag = Technologies.IsOpen("Carrying");
		if (flag)
		{
			power *= CharpSingleton<InventoryBridge>.Instance.GetCountOf("carying_expedition_power_bonus");
		}
		return power;
	}

	private void ApplyRewards(float power, Expedition.Result expeditionResult)
	{
		List<RewardItem> allByTag = CharpSingleton<RewardsKeeper>.Instance.GetAllByTag(this.GetRewardTag());
		List<RewardsKeeper.RewardResult> list = CharpSingleton<RewardsKeeper>.Instance.TryApplyRewards(power, 0f, allByTag, true);
		foreach (RewardsKeeper.RewardResult res in list)
		{
			expeditionResult.AddRes(res);
		}
	}

	protected virtual string GetRewardTag()
	{
		return "ExpeditionReward";
	}

	/// <summary>
	/// Builds one spend effect per cost entry and stops at the first one EffectsKeeper rejects. An
	/// empty cost list returns true.
	/// </summary>
	private bool UseResources(bool isSpend)
	{
		List<Effect> list = new List<Effect>();
		foreach (Expedition.Resource resource in this.GetResourcesToSpent())
		{
			list.Add(Effect.CreateSpentResource(resource.Id, resource.Amount));
		}
		bool result = true;
		foreach (Effect effect in list)
		{
			bool flag = !CharpSingleton<EffectsKeeper>.Instance.TryUseEffect(effect, isSpend);
			if (flag)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	public virtual List<Expedition.Resource> GetResourcesToSpent()
	{
		List<Expedition.Resource> list = new List<Expedition.Resource>();
		List<Effect> allById = CharpSingleton<EffectsKeeper>.Instance.GetAllById("expedition_cost_formula");
		EffectResults effectResults = new EffectResults(allById);
		for (int i = 0; i < effectResults.Count; i++)
		{
			EffectResult effectResult = effectResults[i];
			list.Add(new Expedition.Resource
			{
				Amount = effectResult.Add,
				Id = effectResult.TargetId
			});
		}
		return list;
	}

	public class Result
	{
		/// <summary>
		/// Adds a reward's Amount to an existing entry with the same ItemId and IsMax; otherwise
		/// stores the reward object itself.
		/// </summary>
		public void AddRes(RewardsKeeper.RewardResult res)
		{
			RewardsKeeper.RewardResult rewardResult = this.FoundResources.Find((RewardsKeeper.RewardResult p) => p.ItemId == res.ItemId && p.IsMax == res.IsMax);
			bool flag = rewardResult != null;
			if (flag)
			{
				rewardResult.Amount += res.Amount;
			}
			else
			{
				this.FoundResources.Add(res);
			}
		}

		public bool Battle;

		public bool NotEnoughResources;

		public List<RewardsKeeper.RewardResult> FoundResources;
	}

	public class Resource
	{
		public float Amount;

		public string Id;
	}
}
