/*
 * Sends the player's purchased-event list to the analytics endpoint. On a response without error,
 * it fires a one-shot success callback. The list is first serialized to JSON under the key
 * PurchasedEvents, and that text becomes the body's data string, so the server receives JSON
 * nested inside a JSON string field.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class AnaliticsEventsRequest : BaseRequest
{
    public AnaliticsEventsRequest() : base("analytic/event/send")
    {
    }

    public Action AnaliticsRequestSucess { get; set; }

    protected override BaseRequestData CreateRequestData()
    {
        var analiticsEventRequest = new AnaliticsEventsData
        {
            UserId = CharpSingleton<PlayerData>.Instance.LocalUserID,
            Data = JsonConvert.SerializeObject(new SerializedData
            {
                PurchasedEvents = CharpSingleton<PlayerData>.Instance.PurchasedEvents,
            })
        };

        return analiticsEventRequest;
    }

    protected override void OnResponceDataRecieved(string json)
    {
        // Base handling runs first, and HasError is read only after it.
        base.OnResponceDataRecieved(json);

        if (!HasError && AnaliticsRequestSucess != null)
        {
            AnaliticsRequestSucess();
            // The player data's handler is removed after being invoked, so a later reuse of this
            // request will not call it again. Removing a delegate that is not subscribed leaves
            // the list unchanged.
            AnaliticsRequestSucess -= CharpSingleton<PlayerData>.Instance.OnAnaliticsRequestSucess;
        }
    }

    private class SerializedData
    {
        public List<PurchaseEventKeeper> PurchasedEvents;
    }
}
