/*
 * Cost row for a respec: it builds its rule from an effect and shows the count from the respec
 * cost formula.
 */
using UnityEngine;

public class RespecModificationBuyRuleSetter : ModificationBuyRuleSetter {

	public void SetData(Effect neededEffect) {
		_rule = Rule.CreateRuleFromEffect(neededEffect);
		if (_rule == null) {
			return;
		}
		Resource res = ResourcesKeeper.Instance.GetById(_rule.ResourceId);
		SetName(res);
		SetImage(res);
		SetCount(10);
	}
}
