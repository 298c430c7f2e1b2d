/*
 * List of purchase-rule rows. It keeps only Rule objects and matches existing rows by ResourceId.
 * After building the rows, it aligns every row's name label to the widest one and passes down the
 * fake-fulness flag.
 */
using UnityEngine;

using System.Collections.Generic;


public class ModificationBuyRulesList : UIQueryListCreator {
	private bool _fakeFulness;

	public override bool NeedProcessThisObject(object o) {
		return o is Rule;
	}

	protected override bool SameId(object a, object b) {
		if (a == null || b == null) {
			return false;
		}
		Rule r1 = a as Rule;
		Rule r2 = b as Rule;
		if (r1 != null && r2 != null) {
			return r1.ResourceId == r2.ResourceId;
		}
		return false;
	}

	public void SetFakeFullness(bool fakeFulness) {
		_fakeFulness = fakeFulness;
	}
	
	protected override void PostProcessCreatedItems (List<IQueryObjectSetter> current) {
		base.PostProcessCreatedItems (current);
		float maxWidth = 0;
		// The first pass only measures, so the second can give every row the same min width.
		foreach (var setter in current) {
			ModificationBuyRuleSetter modSetter = setter as ModificationBuyRuleSetter;
			if (modSetter != null) {
				float newWidth = modSetter.GetCurrentWidth();
				if (newWidth > maxWidth) {
					maxWidth = newWidth;
				}
			}
		}
		foreach (var setter in current) {
			ModificationBuyRuleSetter modSetter = setter as ModificationBuyRuleSetter;
			if (modSetter != null) {
				modSetter.SetMinWidth(maxWidth);
				// The flag is only stored on the row; it affects the count text from that row's
				// next SetCount onward.
				modSetter.SetFakeFulness(_fakeFulness);
			}
		}
	}


}
