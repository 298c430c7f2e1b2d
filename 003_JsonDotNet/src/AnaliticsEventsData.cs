/*
 * Analytics event body: a user id plus a data string holding serialized JSON.
 */
using Newtonsoft.Json;

public class AnaliticsEventsData : BaseRequestData
{
    [JsonProperty("user_id")]
    public string UserId { get; set; }

    [JsonProperty("data")]
    public string Data { get; set; }
}
