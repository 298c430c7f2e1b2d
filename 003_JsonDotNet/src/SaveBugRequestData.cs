/*
 * Extends BaseRequestData; Newtonsoft.Json serializes its fields under the keys IsException,
 * progress and data.
 */
using Newtonsoft.Json;
using UnityEngine;

public class SaveBugRequestData : BaseRequestData
{
    [JsonProperty("IsException")]
    public bool IsException;

    [JsonProperty("progress")]
    public ProgressData Progress { get; set; }

    [JsonProperty("data")]
    public string data;
}
