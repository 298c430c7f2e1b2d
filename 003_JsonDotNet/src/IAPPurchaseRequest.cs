/*
 * Reports the most recent in-app purchase to the analytics endpoint. The purchase record is
 * serialized to JSON under the key PurchasedEvent, taken from the private class's field name. That
 * text becomes the body's data string.
 */
using Newtonsoft.Json;
using UnityEngine;

public class IAPPurchaseRequest : BaseRequest
{
    private class SerializedData
    {
        public IApPurchaseData PurchasedEvent;
    }

    public IAPPurchaseRequest() : base("analytic/event/send")
    {
    }
    
    protected override BaseRequestData CreateRequestData()
    {
        var requestData = new AnaliticsEventsData
        {
            UserId = CharpSingleton<PlayerData>.Instance.LocalUserID,
            Data = JsonConvert.SerializeObject(new SerializedData
            {
                PurchasedEvent = CharpSingleton<PlayerData>.Instance.LastIApPurchase,
            })
        };

        return requestData;
    }
}
