/*
 * Lists raw resources that pass every rule under IsEnableRuleId and already have an inventory
 * entry, then sorts them by ascending SortOrder.
 */
using System.Collections.Generic;

public class RawResourcesListCreator : UIQueryListCreator
{
    public override bool NeedProcessThisObject(object o)
    {
        var resource = o as Resource;
        if (resource == null || !resource.IsRaw)
            return false;

        if (!CanActivate(resource))
            return false;

        var inventoryItem = CharpSingleton<InventoryBridge>.Instance.GetById(resource.Id);

        return inventoryItem != null;
    }

    public bool CanActivate(Resource resource)
    {
        bool canActivate = CharpSingleton<RulesKeeper>.Instance.CheckAllRules(resource.IsEnableRuleId);
        return canActivate;
    }

    public override void PostprocessFoundItems(List<object> objects)
    {
        base.PostprocessFoundItems(objects);

        objects.Sort((x, y) =>
        {
            var rx = (Resource) x;
            var ry = (Resource) y;

            // List.Sort is not stable, so resources with equal SortOrder may come out in any
            // order.
            return rx.SortOrder.CompareTo(ry.SortOrder);
        });
    }
}
