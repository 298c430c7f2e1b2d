/// <summary>
/// Tutorial step that completes once the inventory reports an added item whose Id equals Data. The
/// listener removes itself after the first match, so _bought then stays true.
/// </summary>
public class BuyModificationAction : TutorialAction
{
    private bool _bought;

    public BuyModificationAction(string data) : base(data)
    {
        CharpSingleton<InventoryBridge>.Instance.OnAddItem.AddListener(ItemAdded);
    }

    private void ItemAdded(KeeperItem item)
    {
        if (item != null && item.Id == Data)
        {
            _bought = true;
            CharpSingleton<InventoryBridge>.Instance.OnAddItem.RemoveListener(ItemAdded);
        }
    }

    public override bool CheckTutorialAction()
    {
        return _bought;
    }
}
