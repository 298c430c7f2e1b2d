/*
 * Limits the paired list to Modification objects of type "Building" that can be activated right
 * now, and orders them by ascending SortOrder.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuildingsListCreator : UIQueryPairListCreator {
    public override bool NeedProcessThisObject(object o) {
        Modification mod = o as Modification;
        if (mod == null || mod.ModificationType != "Building") {
            return false;
        }
        if (!mod.CanActivate()) {
            return false;
        }
        return true;
    }

    public override void PostprocessFoundItems(List<object> o) {
        base.PostprocessFoundItems(o);
        // Every item that reaches this point passed NeedProcessThisObject, so each one is a
        // non-null Modification.
        o.Sort((x, y) => {
            Modification x1 = x as Modification;
            Modification y1 = y as Modification;
            return x1.SortOrder.CompareTo(y1.SortOrder);
        });
    }
}
