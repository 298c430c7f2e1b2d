/// <summary>
/// Holds ShipItem rows, loaded and looked up by Id through the Keeper base.
/// </summary>
public sealed class ShipKeeper : Keeper<ShipKeeper, ShipItem>
{
	public string DebugDescription;
}
