/// <summary>
/// Keeps an entry only when it is a Modification of type "Jobs" whose CanActivate returns true.
/// </summary>
public class UIQueryJobsListCreator : UIQueryPairListCreator
{
    public override bool NeedProcessThisObject(object o)
    {
        var mod = o as Modification;
        if (mod == null || mod.ModificationType != "Jobs")
        { return false; }
        if (!mod.CanActivate())
            return false;

        return true;
    }
}
