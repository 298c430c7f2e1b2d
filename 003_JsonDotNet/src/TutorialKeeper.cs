/// <summary>
/// Holds TutorialStep rows, loaded and grouped by Id through the Keeper base.
/// </summary>
public sealed class TutorialKeeper : Keeper<TutorialKeeper, TutorialStep>
{
	public string DebugDescription;
}
