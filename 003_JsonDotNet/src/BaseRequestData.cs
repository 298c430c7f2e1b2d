/*
 * Fields shared by request bodies, written by Json.NET under the snake_case keys given here. The
 * request data classes derive from it to add their own keys.
 */
using Newtonsoft.Json;

public class BaseRequestData
{
    [JsonProperty("access_token")]
    public string AccesToken { get; set; }

    [JsonProperty("social_id")]
    public string SocialId { get; set; }

    [JsonProperty("device_id")]
    public string DeviceId { get; set; }

    [JsonProperty("expiration_date")]
    public string ExpirationDate { get; set; }

    [JsonProperty("test")]
    public string Test { get; set; }
}
