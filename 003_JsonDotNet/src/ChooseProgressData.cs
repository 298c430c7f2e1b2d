/*
 * Request body that adds the chosen progress option as the integer key use_progress.
 */
using Newtonsoft.Json;
using UnityEngine;

public class ChooseProgressData : BaseRequestData
{
    [JsonProperty("use_progress")]
    public int ProgressType { get; set; }
}
