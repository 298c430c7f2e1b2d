/// <summary>
/// Keeper collection of MilitaryUnit rows, looked up by id when BattleKeeper assembles battles.
/// </summary>
public sealed class MilitaryKeeper : Keeper<MilitaryKeeper, MilitaryUnit>
{
    public string DebugDescription;
}
