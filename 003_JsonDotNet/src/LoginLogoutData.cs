/*
 * Login or logout body that adds a message, status, time and nested progress object to the shared
 * request fields.
 */
using Newtonsoft.Json;

public class LoginLogoutData : BaseRequestData
{
    [JsonProperty("message")]
    public string Message { get; set; }

    [JsonProperty("status")]
    public int Status { get; set; }

    [JsonProperty("time")]
    public string Time { get; set; }

    [JsonProperty("progress")]
    public ProgressData Progress { get; set; }
}
