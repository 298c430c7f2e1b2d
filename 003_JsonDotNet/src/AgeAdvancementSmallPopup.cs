/*
 * When closed, grants specialization_tutorial_finished only if both the !Specialization count and
 * the knowledge_age count are exactly 1, then runs the base close handling.
 */
using UnityEngine;
using UnityEngine.UI;

public class AgeAdvancementSmallPopup : BattleInfoPopup
{
	protected override void OnClosed()
	{
		float currentAge = InventoryBridge.Instance.GetCountOf ("knowledge_age");
		float specializationTutorialPopupFinished = InventoryBridge.Instance.GetCountOf ("!Specialization");

		if (specializationTutorialPopupFinished == 1f && currentAge == 1f) {
			InventoryBridge.Instance.AddToInventory ("specialization_tutorial_finished", 1f);
		}

		base.OnClosed ();
	}
}
