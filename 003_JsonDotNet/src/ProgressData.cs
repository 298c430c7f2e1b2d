/*
 * Saved progress kept as one string under progress, plus a Tapjoy reward flag.
 */
using Newtonsoft.Json;

public class ProgressData
{
    [JsonProperty("progress")]
    public string Progress { get; set; }

    [JsonProperty("is_tap_joy_reward")]
    public bool IsTapjoyReward { get; set; }
}
