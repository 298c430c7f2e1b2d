/*
 * Shows the pre-battle prompt for an expedition and starts or cancels the fight based on the
 * player's answer. The enemy list comes from the battle system first. Each enemy line and the
 * player's attack, HP and healing totals are then written into a prompt popup. The popup's Clicked
 * handler either starts the battle coroutine with horn and music, or shows an info popup telling
 * the player they fled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExpeditionBattleShower : BattleShower
{
    private const string expeditionTitle = "EXPEDITION";

    public ExpeditionBattleShower(BattleSystem battleSystem) : base(battleSystem)
    {
    }

    public override void ShowBattleSelection()
    {
        // PresetEnemyUnits is called before anything is shown because it rolls the enemy group for
        // this battle and stores it in the battle system.
        List<BattleSystem.MilitaryUnitData> enemies = _battleSystem.PresetEnemyUnits();
        PromptPopup popup = ShowPopup<PromptPopup>(PopupsController.Type.PromptPopup);
        popup.AddText("\nEnemies:\n");
        foreach (BattleSystem.MilitaryUnitData enemy in enemies)
        {
            Resource resource = CharpSingleton<ResourcesKeeper>.Instance.GetById(enemy.Unit.ResourceId);
            string name = enemy.Unit.ResourceId;
            // If no resource matches the unit's ResourceId, the raw id is used as the display name
            // instead of a localized one.
            if (resource != null)
            {
                name = CharpSingleton<LocalizationKeeper>.Instance.Localize(resource.NameLocId, new object[0]);
            }
            name = name.RemoveExclamationMark();
            popup.AddText(string.Format("{0} {1} (Attack: {2}  Hp: {3})\n", new object[] { enemy.Count, name, enemy.Unit.Attack, enemy.Unit.Health }));
        }
        popup.AddText("\nYou:\n");
        // The totals are rounded to two decimals only for display. The values the battle system
        // holds stay unrounded.
        popup.AddText(string.Format("Total Attack: {0} Total HP: {1} Total Healing: {2}", Math.Round(_battleSystem.GetTroopsPower(), 2), Math.Round(_battleSystem.GetTroopsHP(), 2), Math.Round(_battleSystem.GetTroopsHeal(), 2)));
        popup.SetTitle(expeditionTitle);
        popup.Clicked += delegate (bool startBattle)
        {
            // true means the player accepted the prompt. The coroutine handle is kept in
            // battleCoroutime.
            if (startBattle)
            {
                battleCoroutime = App.Instance.StartCoroutine(ShowBattleCoroutine(usualRoundSpeed, null));
                AppAudioSource.Instance.PlayBattleHorn();
                AppAudioSource.Instance.PlayBattleMusic();
            }
            else
            {
                ShowPopup<InfoPopup>(PopupsController.Type.InfoPopup);
                _popup.SetText("\nYou flee cowardly!\n");
            }
        };
    }
}
