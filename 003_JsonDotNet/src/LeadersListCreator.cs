/// <summary>
/// Keeps an entry only when it is a Modification of type "Leader" that CanActivate currently
/// allows.
/// </summary>
public class LeadersListCreator : UIQueryPairListCreator
{
    public override bool NeedProcessThisObject(object o)
    {
        var mod = o as Modification;
        if (mod == null || mod.ModificationType != "Leader")
            return false;
        if (!mod.CanActivate())
            return false;

        return true;
    }
}
