/*
 * Describes the saved-progress reply: an outer packet with a status, a reward flag and a nested
 * object whose progress field holds the progress string.
 */
using System;
using Newtonsoft.Json;

public class GetSavedProgressDataPacket
{
	[JsonProperty("status")]
	public int Status { get; set; }	

	[JsonProperty("progress")]
	public GetSavedProgressData Progress { get; set; }
	
	[JsonProperty("is_tap_joy_reward")]
	public bool IsTapJoyReward { get; set; }
}

public class GetSavedProgressData
{
	[JsonProperty("progress")]
	public string Progress { get; set; }
	
	[JsonProperty("is_tap_joy_reward")]
	public bool IsTapJoyReward { get; set; }
}
