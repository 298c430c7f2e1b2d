/// <summary>
/// When a UI query runs.
/// </summary>
public enum ProcessQueryMoment
{
	AtStart,
	AtUpdate,
	AtInventoryUpdated,
	AtBought,
	AtModificationSelected,
	OnEnable
}
