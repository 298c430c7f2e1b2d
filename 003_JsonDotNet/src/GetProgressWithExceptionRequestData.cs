/*
 * Maps one server record of the progress list: a data text, an exception flag kept as a string,
 * the raw progress string and the event date.
 */
using System;
using Newtonsoft.Json;

public class GetProgressWithExceptionRequestDataContainer
{
	public GetProgressWithExceptionRequestData Data;
}

public class GetProgressWithExceptionRequestData
{
	[JsonProperty("data")]
	public string Data { get; set; }

	[JsonProperty("IsException")]
	public string IsException { get; set; }

	[JsonProperty("progress")]
	public string Progress { get; set; }

	[JsonProperty("DateEvent")]
	public string Date { get; set; }
}
