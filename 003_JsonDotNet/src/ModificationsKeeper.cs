/*
 * Keeper of Modification rows with two linear filters: one by ModificationType, one by
 * ActivationRuleId. Each uses exact string equality and returns a new list in iteration order,
 * empty when nothing matches.
 */
using System.Collections.Generic;

public sealed class ModificationsKeeper : Keeper<ModificationsKeeper, Modification>
{
	public string DebugDescription;

	public List<Modification> GetByModificationType(string type)
	{
		var result = new List<Modification>();
		foreach (var modification in this)
		{
			if (modification.ModificationType == type)
			{
				result.Add(modification);
			}
		}

		return result;
	}

	public List<Modification> GetByRule(string rule)
	{
		var result = new List<Modification>();
		foreach (var modification in this)
		{
			if (modification.ActivationRuleId == rule)
			{
				result.Add(modification);
			}
		}

		return result;
	}
}
