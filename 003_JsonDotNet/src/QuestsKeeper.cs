/// <summary>
/// Keeper collection of Quests rows, adding only a debug description field.
/// </summary>
public sealed class QuestsKeeper : Keeper<QuestsKeeper, Quests>
{
    public string DebugDescription;
}
