/// <summary>
/// Keeper item whose icon path and description default to placeholders; each read of Dummy returns
/// a new instance with Id "default".
/// </summary>
public class GameResource : KeeperItem
{
    public string Path = "Icons/Default";
    public string Description = "Empty";
    public static GameResource Dummy
    {
        get
        {
            return new GameResource()
            {
                Id = "default"
            };
        }
    }
}
