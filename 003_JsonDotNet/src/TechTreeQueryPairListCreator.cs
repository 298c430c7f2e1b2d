/// <summary>
/// Accepts an object for the pair list when, as a Modification, CanActivate returns true.
/// </summary>
public class TechTreeQueryPairListCreator : UIQueryPairListCreator
{
    public override bool NeedProcessThisObject(object o)
    {
        var mod = o as Modification;
        if (!mod.CanActivate())
            return false;

        return true;
    }
}
