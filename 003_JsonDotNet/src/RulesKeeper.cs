public sealed class RulesKeeper : Keeper<RulesKeeper, Rule>
{
	public string DebugDescription;

	/// <summary>
	/// True when every rule with that id passes; an empty or null id sets no condition.
	/// </summary>
	public bool CheckAllRules(string ruleId)
	{
		if (string.IsNullOrEmpty(ruleId))
			return true;

		return GetAllById(ruleId).TrueForAll(rule => rule.Try());
	}
}
