/// <summary>
/// Display entry for one reward: the resource, its amount and a localization key.
/// </summary>
public class RewardResultData
{
    public Resource Resource;

    public float Ammount;

    public string Localization;
}
