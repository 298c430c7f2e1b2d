/// <summary>
/// Event-name strings. AgeUpdated holds "AgeUnlock", which differs from its field name.
/// </summary>
public static class Events
{
	public const string TabsUpdated = "TabsUpdated";

	public const string AgeUpdated = "AgeUnlock";

	public const string GameReset = "GameReset";

	public const string ItemCrafted = "ItemCrafted";

	public const string CraftedItemSelected = "CraftedItemSelected";
}
