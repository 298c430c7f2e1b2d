/// <summary>
/// Keeps a Modification only when the inventory count for "!" followed by its Id is above zero.
/// </summary>
public class LearnedTechListCreator : UIQueryPairListCreator
{
	public override bool NeedProcessThisObject (object o)
	{
		var mod = o as Modification;
		if (mod == null)
			return false;
		var countOf = CharpSingleton<InventoryBridge>.Instance.GetCountOf ("!" + mod.Id);

		return countOf > 0;
	}
}
