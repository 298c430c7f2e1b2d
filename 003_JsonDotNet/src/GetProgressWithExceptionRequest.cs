/*
 * Fetches progress records from analytic/event/getexceptions for a social or device ID, limited by
 * CountRecords. BuildRequestForm sends a BaseRequestDataExceptions as JSON, and OnResponce parses
 * the reply into Response, which DevelopScene turns into list items.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class GetProgressWithExceptionRequest : BaseRequest
{
	public string GoogleID;
	public string DeviceID;
	public bool IsException;
	public int CountRecords;
	public List<GetProgressWithExceptionRequestData> Response;

	public GetProgressWithExceptionRequest()
		: base("analytic/event/getexceptions")
	{
	}

	private BaseRequestDataExceptions CreateRequestDataExceprions()
	{
		return new BaseRequestDataExceptions();
	}

	protected override void OnResponce(string text)
	{	
		try
		{
			Debug.Log(text);

			// The reply must be a top-level JSON array. A parse exception is only logged, so
			// HasError stays unset and Response stays null.
			var packetData = JsonConvert.DeserializeObject<List<GetProgressWithExceptionRequestData>>(text);

			if (packetData == null)
			{
				HasError = true;
				ErrorDescription = "Progress data not deserialized";

				return;
			}

			Response = packetData;
		}
		catch (Exception ex)
		{
			Debug.LogError(ex.Message);
		}		
	}

	protected override WWWForm BuildRequestForm()
	{
		var request = CreateRequestDataExceprions();

		Debug.Log("CREATE REQUEST");		

		request.DeviceId = DeviceID;
		request.SocialId = GoogleID;
		// The count is sent as a string, so 10 becomes "10" to match the string property.
		request.CountRecords = CountRecords.ToString();

		var form = new WWWForm();
		var json = JsonConvert.SerializeObject(request);
		Debug.Log(json);
		AddMainData(json);

		foreach (var param in _params)
		{
			form.AddField(param.Key, param.Value);
		}

		return form;
	}

	protected override BaseRequestData CreateRequestData()
	{
		return new BaseRequestData();
	}
}
