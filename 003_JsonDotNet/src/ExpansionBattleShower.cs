/*
 * Builds the pre-battle prompt for an expansion. It asks the battle system to generate enemies,
 * then lists them and the player's ships with names and stats, followed by a territory preview.
 * Confirming starts the battle coroutine, plays the battle sounds and counts one more
 * "!expansions". Declining shows a flee message instead.
 */
using System;
using System.Collections.Generic;

public class ExpansionBattleShower : BattleShower
{
	public ExpansionBattleShower(BattleSystem battleSystem) : base(battleSystem)
	{
	}

	public override void ShowBattleSelection()
	{
		// PresetEnemyUnits also stores the enemy and player units on the battle system. A later
		// battle run on that same instance therefore keeps these enemies instead of generating new
		// ones.
		List<BattleSystem.MilitaryUnitData> list = _battleSystem.PresetEnemyUnits();
		List<BattleSystem.MilitaryUnitData> list2 = _battleSystem.GetPlayerUnits();
		PromptPopup promptPopup = ShowPopup<PromptPopup>(PopupsController.Type.PromptPopup);
		promptPopup.AddText("\nIf you loose. all your ships will be lost\n\n");
		promptPopup.AddText("\nEnemies:\n");
		foreach (BattleSystem.MilitaryUnitData militaryUnitData in list)
		{
			Resource byId = CharpSingleton<ResourcesKeeper>.Instance.GetById(militaryUnitData.Unit.ResourceId);
			string resourceId = militaryUnitData.Unit.ResourceId;
			bool flag = byId != null;
			if (flag)
			{
				resourceId = CharpSingleton<LocalizationKeeper>.Instance.Localize(byId.NameLocId, new object[0]);
			}
			// Falls back to the raw resource id when no resource is found; the exclamation mark is
			// stripped in both cases.
			resourceId = resourceId.RemoveExclamationMark();
			promptPopup.AddText(string.Format("{0} {1} (Power: {2}  Structure: {3})\n", new object[]
			{
				militaryUnitData.Count,
				resourceId,
				militaryUnitData.Unit.Attack,
				militaryUnitData.Unit.Health
			}));
		}
		promptPopup.AddText("\nYou:\n");
		foreach (BattleSystem.MilitaryUnitData militaryUnitData2 in list2)
		{
			Resource byId2 = CharpSingleton<ResourcesKeeper>.Instance.GetById(militaryUnitData2.Unit.ResourceId);
			string resourceId2 = militaryUnitData2.Unit.ResourceId;
			bool flag2 = byId2 != null;
			if (flag2)
			{
				resourceId2 = CharpSingleton<LocalizationKeeper>.Instance.Localize(byId2.NameLocId, new object[0]);
			}
			resourceId2 = resourceId2.RemoveExclamationMark();
			// Player stats include inventory bonuses: attack 10 with an "attack" count of 0.5
			// shows 15, which matches the battle's player attack sum. Structure uses the "health"
			// count.
			promptPopup.AddText(string.Format("{0} {1} (Power: {2}  Structure: {3})\n", new object[]
			{
				militaryUnitData2.Count,
				resourceId2,
				militaryUnitData2.Unit.Attack + militaryUnitData2.Unit.Attack * CharpSingleton<InventoryBridge>.Instance.GetCountOf("attack"),
				militaryUnitData2.Unit.Health + militaryUnitData2.Unit.Health * CharpSingleton<InventoryBridge>.Instance.GetCountOf("health")
			}));
		}
		// Territory is a preview read from BattleData, which still holds zeros from construction
		// unless a battle has already run on this instance.
		promptPopup.AddText("\n" + string.Format("Territory protected: {0}\n", _battleSystem.GetCapturedTerritory()));
		promptPopup.SetTitle("EXPANSION");
		promptPopup.Clicked += delegate(bool startBattle)
		{
			bool flag3 = startBattle;
			if (flag3)
			{
				battleCoroutime = UnitySingleton<App>.Instance.StartCoroutine(ShowBattleCoroutine(usualRoundSpeed, null));
				UnitySingleton<AppAudioSource>.Instance.PlayBattleHorn();
				UnitySingleton<AppAudioSource>.Instance.PlayBattleMusic();
				CharpSingleton<InventoryBridge>.Instance.AddToInventory("!expansions", 1f, null);
			}
			else
			{
				this.ShowPopup<InfoPopup>(PopupsController.Type.InfoPopup);
				this._popup.SetText("\nYou flee cowardly!\n");
			}
		};
	}

	private const string expansionTitle = "EXPANSION";

	private const string startSubtitle = "\nIf you loose. all your ships will be lost";
}
