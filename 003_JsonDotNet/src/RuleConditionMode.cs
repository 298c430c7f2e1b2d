/// <summary>
/// Six condition modes, valued 0 (If) to 5 (Equals).
/// </summary>
public enum RuleConditionMode
{
	If,
	IfNot,
	Greater,
	Less,
	NotEqual,
	Equals
}
