/// <summary>
/// Keeper collection of Resource rows, adding only a debug description field.
/// </summary>
public sealed class ResourcesKeeper : Keeper<ResourcesKeeper, Resource>
{
    public string DebugDescription;
}
