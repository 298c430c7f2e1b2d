/*
 * Runs an expedition that always leads straight to a battle, costs nothing, applies no bonuses,
 * and uses the expansion battle system and its reward tag.
 */
using System.Collections.Generic;
using UnityEngine;

public class Expansion : Expedition
{
	protected override void DoStartExpedition(float power, Result expeditionResult)
	{
		expeditionResult.Battle = true;
	}

	public override List<Resource> GetResourcesToSpent()
	{
		return new List<Resource>();
	}

	protected override string GetRewardTag()
	{
		return "ExpansionBattleSystemReward";
	}

	protected override BattleSystem GetBattleSystem()
	{
		return new ExpansionBattleSystem();
	}

	protected override float ApplyBonuses(float power)
	{
		return power;
	}
}
