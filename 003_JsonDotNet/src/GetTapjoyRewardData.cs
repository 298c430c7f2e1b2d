/*
 * Reward response. Each reward's Count arrives as a string, and the reward request parses it to an
 * integer.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class GetTapjoyRewardData
{
    [JsonProperty("rewards")]
    public List<RewardData> Rewards { get; set; }

    public class RewardData
    {
        public string Count { get; set; }
    }
}
