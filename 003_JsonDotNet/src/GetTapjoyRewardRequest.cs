/*
 * Asks the server for pending Tapjoy rewards using a bare request body, then credits each reward's
 * count to the inventory as diamonds. RewardValue reports whether any credited count was positive.
 */
using System;
using Newtonsoft.Json;

public class GetTapjoyRewardRequest : BaseRequest
{
    public bool RewardValue { get; private set; }

    public GetTapjoyRewardRequest() : base("game/user/gettapjoyreward")
    {

    }

    protected override BaseRequestData CreateRequestData()
    {
        var requestData = new BaseRequestData();
        return requestData;
    }

    protected override void OnResponceDataRecieved(string json)
    {
        base.OnResponceDataRecieved(json);

        if (HasError)
        {
            return;
        }

        try
        {
            // Reset before parsing, so an empty reward list leaves it false.
            RewardValue = false;

            var data = JsonConvert.DeserializeObject(json, typeof(GetTapjoyRewardData)) as GetTapjoyRewardData;

            if (data == null || data.Rewards == null)
            {
                HasError = true;
                ErrorDescription = "Progress data not deserialized";
                return;
            }

            for (int i = 0; i < data.Rewards.Count; i++)
            {
                // int.Parse throws on text such as "5.0". The catch below then ends the loop
                // silently, and diamonds already added stay added.
                var diamondCount = int.Parse(data.Rewards[i].Count);
                if (diamondCount > 0)
                {
                    RewardValue = true;
                }

                // Zero and negative counts are still passed to the inventory; they just do not set
                // RewardValue.
                CharpSingleton<InventoryBridge>.Instance.AddToInventory("diamond", diamondCount, null);
            }
        }
        catch (Exception)
        {
    
        }
    }
}
