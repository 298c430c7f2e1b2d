/*
 * Keeps Modifications whose CanActivate returns true and, after the base postprocessing, sorts
 * them by ascending SortOrder; equal values may swap, as List.Sort is unstable.
 */
using System.Collections.Generic;

public class ShipPairListCreator : UIQueryPairListCreator
{
    public override bool NeedProcessThisObject(object o)
    {
        var mod = o as Modification;
        if (mod == null)
            return false;
        if (!mod.CanActivate())
            return false;

        return true;
    }

    public override void PostprocessFoundItems(List<object> objects)
    {
        base.PostprocessFoundItems(objects);

        objects.Sort((x, y) =>
        {
            var rx = (Modification) x;
            var ry = (Modification) y;

            return rx.SortOrder.CompareTo(ry.SortOrder);
        });
    }
}
