/*
 * Extends BaseRequestData; Newtonsoft.Json serializes Progress under the key progress.
 */
using Newtonsoft.Json;

public class SaveProgressRequestData : BaseRequestData
{
    [JsonProperty("progress")]
    public ProgressData Progress { get; set; }
}
