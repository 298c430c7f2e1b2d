public class MilitaryPairListCreator : UIQueryPairListCreator
{
    /// <summary>
    /// Passes any modification that casts and reports it can activate, whatever its
    /// ModificationType.
    /// </summary>
    public override bool NeedProcessThisObject(object o)
    {
        var mod = o as Modification;
        if (mod == null)
            return false;
        if (!mod.CanActivate())
            return false;

        return true;
    }
}
