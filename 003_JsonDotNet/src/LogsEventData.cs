/*
 * Log request body that adds one free-form data string to the shared fields.
 */
using Newtonsoft.Json;

public class LogsEventData : BaseRequestData
{
    [JsonProperty("data")]
    public string Data { get; set; }
}
