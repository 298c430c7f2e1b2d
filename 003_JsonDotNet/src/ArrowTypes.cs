/// <summary>
/// Three arrow kinds, valued 0, 1 and 2 in declaration order.
/// </summary>
public enum ArrowTypes
{
	NewItem,
	ClaimQuest,
	ClaimQuestArrow
}
