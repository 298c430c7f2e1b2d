/*
 * Computes how strong expedition enemies should be, and handles the results and rewards of an
 * expedition battle. PresetEnemyUnits turns the player's troop stats and the inventory counts
 * "exprew", "attack" and "health" into one power figure. BattleKeeper uses that figure to pick the
 * enemy units. The power, HP and heal getters apply bonus multipliers to the base unit
 * calculations. The Win, Lose and log overrides write localized keys into the SimulationResult.
 * Rewards are collected into _rewardResources for display, and coins and diamonds are also
 * credited to the inventory and the player data.
 */
using System;
using System.Collections.Generic;

public class ExpeditionBattleSystem : BattleSystem
{
    /// <summary>
    /// Effect id passed to LoseAction when the battle is lost.
    /// </summary>
    private readonly string expeditionReclaimEffect = "saveTroops_effect";

    public override List<MilitaryUnitData> PresetEnemyUnits()
    {
        float countOf = CharpSingleton<InventoryKeeper>.Instance.GetCountOf("exprew");
        float countOf2 = CharpSingleton<InventoryKeeper>.Instance.GetCountOf("attack");
        float countOf3 = CharpSingleton<InventoryKeeper>.Instance.GetCountOf("health");
        // Stores the current player units so the armor and burst calculations below use the same
        // list.
        _playerUnits = GetPlayerUnits();
        float troopsHP = GetTroopsHP();
        float troopsHeal = GetTroopsHeal();
        float num = CalculateUnitsArmor(_playerUnits);
        float num2 = CalculateUnitsBurst(_playerUnits);
        num2 *= countOf2 + 1f;
        // The HP scale is the raw "health" count, not count + 1, so with no "health" items the HP
        // term is zero.
        troopsHP *= countOf3;
        float troopsPower = GetTroopsPower();
        troopsPower = troopsPower * (countOf2 + 1f) * (countOf + 1f);
        // Example with base power 100, one "attack" and one "exprew" and every other term zero:
        // power becomes 100*2*2 = 400, then (400/2)/2 = 100. The exprew factor multiplies only the
        // power term but divides the whole sum.
        troopsPower = (troopsPower / 2f + troopsHP / 10f + troopsHeal / 2f + num2 / 10f + num / 2f) / (countOf + 1f);
        _battleInfo = CharpSingleton<BattleKeeper>.Instance.GetUnitsForPower(troopsPower, GetMilitaryTagType());
        _enemyUnits = GetEnemyUnits();
        return _enemyUnits;
    }
    public override float GetTroopsPower()
    {
        List<MilitaryUnitData> playerUnits = GetPlayerUnits();
        // CalculateUnitsPower is called with false, and the result is scaled by GetPowerBonus().
        float num = CalculateUnitsPower(playerUnits, false) * GetPowerBonus();
        return num;
    }

    public override float GetTroopsHP()
    {
        List<MilitaryUnitData> playerUnits = GetPlayerUnits();
        float num = CalculateUnitsHealth(playerUnits) * GetHealthBonus();
        return num;
    }

    public override float GetTroopsHeal()
    {
        List<MilitaryUnitData> playerUnits = GetPlayerUnits();
        float num = CalculateUnitsHealing(playerUnits);
        return num;
    }

    protected override string GetMilitaryTagType()
    {
        return "Soldier";
    }

    protected override void Lose(SimulationResult result)
    {
        if (LoseAction != null)
        {
            LoseAction.Invoke(expeditionReclaimEffect);
        }
        result.Log("\n", new object[0]);
        result.Log("combat_lost", new object[0]);
        // Sets the lost flag after logging and before the losses are shown.
        _isLoose = true;
        ShowLosses(result);
    }

    protected override void Win(SimulationResult result, float playerPower, float playerHp)
    {
        base.Win(result, playerPower, playerHp);
        // The coin reward comes from the battle info chosen in PresetEnemyUnits. It is listed for
        // display and added to the inventory as two separate steps.
        float reward = _battleInfo.Reward;
        result.LogWithIndent("combat_won", new object[0]);
        result.Log("Found resources:", new object[0]);
        Resource resourceByID = CharpSingleton<ResourcesKeeper>.Instance.GetById("coin");
        AddRewardResource(resourceByID, reward, "won_coins");
        CharpSingleton<InventoryBridge>.Instance.AddToInventory("coin", reward, null);
        List<RewardItem> allByTag = CharpSingleton<RewardsKeeper>.Instance.GetAllByTag("ExpeditionBattleWonReward");
        // Extra rewards tagged "ExpeditionBattleWonReward" are rolled from the player's damage and
        // health in BattleData. They are listed only when at least one result is returned.
        List<RewardsKeeper.RewardResult> list4 = CharpSingleton<RewardsKeeper>.Instance.TryApplyRewards(BattleData.playerDamage, BattleData.playeHealth, allByTag, true);
        if (list4.Count > 0)
        {
            AddResultReward(list4);
        }
        IsResultAdded = true;
        AppAudioSource.Instance.PlayBattleWin();
    }

    protected override void LogEnemyDamage(SimulationResult result, float enemyDamage, float enemyPower)
    {
        base.LogEnemyDamage(result, enemyDamage, enemyPower);
        // Runs after the base logging and picks the high, weak or normal text from the stored
        // BattleData values, not from the parameters.
        BattleSystem.LogDamageResult(result, BattleData.enemyDamage, BattleData.enemyHealth, "enemy_damage_high", "enemy_damage_weak", "enemy_damage_normal");
    }

    protected override void LogPlayerDamage(SimulationResult result, float playerDamage, float playerPower)
    {
        base.LogPlayerDamage(result, playerDamage, playerPower);
        BattleSystem.LogDamageResult(result, BattleData.playerDamage, BattleData.playeHealth, "player_damage_high", "player_damage_weak", "player_damage_normal");
    }

    protected override void BattleDraw(SimulationResult result)
    {
        result.Log("battle_draw", new object[0]);
    }

    protected override void RoundResult(SimulationResult result, float playerHealth, float enemyHealth)
    {
        base.RoundResult(result, playerHealth, enemyHealth);
        result.Log("round_result", new object[] { BattleData.playeHealth, BattleData.enemyHealth });
    }

    protected override void BattleBegun(SimulationResult result)
    {
        result.LogWithIndent("battle_begun", new object[0]);
    }

    protected override void RoundBegun(SimulationResult result, int i)
    {
        // Round index i is zero-based, so it is shown as i + 1.
        result.LogWithIndent("round_text", new object[] { i + 1 });
    }

    private void AddResultReward(List<RewardsKeeper.RewardResult> rewardResults)
    {
        foreach (RewardsKeeper.RewardResult rewardResult in rewardResults)
        {
            Resource resourceByID = CharpSingleton<ResourcesKeeper>.Instance.GetById(rewardResult.ItemId);
            float amount = rewardResult.Amount;
            // The amount is rounded to two decimals for display only. The diamond counter below
            // uses the unrounded amount cast to int, which truncates: 2.7 becomes 2.
            amount = (float)Math.Round(amount, 2);
            AddRewardResource(resourceByID, amount);
            if (rewardResult.ItemId.Equals("diamond"))
            {
                CharpSingleton<PlayerData>.Instance.HCExpedition += (int)rewardResult.Amount;
            }
        }
    }

    private void CheckRewardedDiamonds(RewardsKeeper.RewardResult rewardResult)
    {
        if (rewardResult.ItemId.Equals("diamond"))
        {
            CharpSingleton<PlayerData>.Instance.HCExpedition += (int)rewardResult.Amount;
            CharpSingleton<PlayerData>.Instance.AddHCPurchaseEvent("HCExpedition", rewardResult.Amount);
        }
    }

    /// <summary>
    /// Appends one display entry to _rewardResources. Localization defaults to an empty string when
    /// not given.
    /// </summary>
    private void AddRewardResource(Resource resource, float ammount, string localization = "")
    {
        RewardResultData rewardResultData = new RewardResultData();
        rewardResultData.Resource = resource;
        rewardResultData.Ammount = ammount;
        rewardResultData.Localization = localization;
        _rewardResources.Add(rewardResultData);
    }

    /// <summary>
    /// Sums effect Value times unit Count over every "berserk" unit whose created special effects
    /// have the healer type. Every other unit contributes nothing, and a null effect list is
    /// skipped.
    /// </summary>
    private float CalculateUnitsBurst(List<MilitaryUnitData> units)
    {
        float num = 0f;
        foreach (MilitaryUnitData unit in units)
        {
            if (unit.Unit.Id.Equals("berserk"))
            {
                List<MilitarySpecialEffect> list = MilitarySpecialEffectsFabric.Create(unit.Unit.SpecialEffects);
                if (list != null)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        MilitarySpecialEffect.MilitaryEffectResult effectResult = list[i].GetEffectResult();
                        if (effectResult.EffectType.Equals(MilitarySpecialEffect.MilitaryEffectType.healer))
                        {
                            num += effectResult.Value * unit.Count;
                        }
                    }
                }
            }
        }
        return num;
    }
}
