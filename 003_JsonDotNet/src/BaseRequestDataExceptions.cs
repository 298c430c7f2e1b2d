/*
 * JSON body for the exception-list request, which writes the social ID, device ID and record count
 * as strings under the keys social_id, device_id and countrecords.
 */
using Newtonsoft.Json;

public class BaseRequestDataExceptions
{
 	[JsonProperty("social_id")]
	public string SocialId { get; set; }

  	[JsonProperty("device_id")]
	public string DeviceId { get; set; }
	
	[JsonProperty("countrecords")]
	public string CountRecords { get; set; }
}
