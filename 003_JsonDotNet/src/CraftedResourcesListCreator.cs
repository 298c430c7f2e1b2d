/*
 * Lists crafted resources. A Resource passes only if it is not raw, carries the tag "Crafted", all
 * of its enable rules hold, and the inventory has an entry with its Id.
 */
using UnityEngine;

public class CraftedResourcesListCreator : UIQueryListCreator 
{
	public override bool NeedProcessThisObject(object o) {
		Resource res = o as Resource;
		if (res == null || res.IsRaw || res.Tag != "Crafted") {
			return false;
		}
		if (!CharpSingleton<RulesKeeper>.Instance.CheckAllRules(res.IsEnableRuleId)) {
			return false;
		}
		var resInInventory = CharpSingleton<InventoryBridge>.Instance.GetById(res.Id);
		if (resInInventory == null) {
			return false;
		}
		return true;
	}
}
