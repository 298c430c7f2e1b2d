/*
 * Progress response: a nested progress object plus the is_tap_joy_reward flag, with inherited
 * error fields.
 */
using Newtonsoft.Json;

public class GetProgressRequestData : ErrorData
{
    [JsonProperty("progress")]
    public ProgressData Progress { get; set; }

    [JsonProperty("is_tap_joy_reward")]
    public bool IsTapjoyReward { get; set; }
}
