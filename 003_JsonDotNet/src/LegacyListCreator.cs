/// <summary>
/// Keeps an entry only when it is a Modification of type "Legacy" and its CanActivate returns true.
/// </summary>
public class LegacyListCreator : UIQueryPairListCreator
{
    public override bool NeedProcessThisObject(object o)
    {
        var mod = o as Modification;
        if (mod == null || mod.ModificationType != "Legacy")
        { return false; }
        if (!mod.CanActivate())
            return false;

        return true;
    }
}
