/*
 * Lets into the paired list only items whose Modification can be activated right now; every item
 * is treated as a Modification.
 */
using UnityEngine;

public class CraftQueryPairListCreator : UIQueryPairListCreator {
    public override bool NeedProcessThisObject(object o) {
        Modification mod = o as Modification;
        if (!mod.CanActivate()) {
            return false;
        }
        return true;
    }
}
