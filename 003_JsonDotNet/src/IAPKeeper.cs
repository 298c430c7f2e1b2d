/// <summary>
/// Keeper collection of IAPItem rows, adding only a debug description field of its own.
/// </summary>
public sealed class IapKeeper : Keeper<IapKeeper, IAPItem>
{
	public string DebugDescription;
}
