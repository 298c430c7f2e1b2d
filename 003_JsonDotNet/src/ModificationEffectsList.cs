/*
 * List of effect rows. It accepts only query results with no Initiator, filters the effects, and
 * matches rows by TargetId, TargetAttribute and Id. After building the rows, it widens every name
 * label to the widest one.
 */
using UnityEngine;

using System.Collections.Generic;
using System;


public class ModificationEffectsList : UIQueryListCreator {
	
	public override bool NeedProcessThisResource(UIQueryResult result) {
		return result.Initiator == null;
	}

	protected override void PostProcessCreatedItems (List<IQueryObjectSetter> current) {
		base.PostProcessCreatedItems (current);
		// Rebuilding first makes the name labels' sizes reflect their new text before they are
		// measured.
		Canvas.ForceUpdateCanvases();
		float maxWidth = 0;
		foreach (var setter in current) {
			ModificationEffectSetter modSetter = setter as ModificationEffectSetter;
			if (modSetter != null) {
				float newWidth = modSetter.GetCurrentWidth();
				if (newWidth > maxWidth) {
					maxWidth = newWidth;
				}
			}
		}
		foreach (var setter in current) {
			ModificationEffectSetter modSetter = setter as ModificationEffectSetter;
			if (modSetter != null) {
				modSetter.SetMinWidth(maxWidth);
			}
		}
	}

	public override bool NeedProcessThisObject(object o) {
		Effect e = o as Effect;
		// Effects with ShowNote "Show" or "ShowPerc" always pass; other effects are dropped when
		// TargetId starts with "!".
		bool needProcessPerc = e != null && e.ShowNote != null && (e.ShowNote.Equals("Show") || e.ShowNote.Equals("ShowPerc"));
		if ( needProcessPerc   )  {
			return e != null;
		}
		return e != null && !e.TargetId.StartsWith("!");
	}


	protected override bool SameId(object a, object b) {
		if (a == null || b == null) {
			return false;
		}
		Effect ef1 = a as Effect;
		Effect ef2 = b as Effect;
		if (ef1 != null && ef2 != null) {
			return ef1.TargetId == ef2.TargetId && ef1.TargetAttribute == ef2.TargetAttribute && ef1.Id == ef2.Id;
		}
		return false;
	}
}
