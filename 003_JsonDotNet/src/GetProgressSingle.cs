/*
 * Requests one saved progress from game/user/getprogress1 by social and device ID.
 * BuildRequestForm sends a BaseRequestData as JSON, and OnResponce unwraps a
 * GetSavedProgressDataPacket into the Response string, which DevelopScene reads after Execute.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

public class GetProgressSingle : BaseRequest
{
	public string GoogleID;
	public string DeviceID;
	public string Response;

	public GetProgressSingle()
		: base("game/user/getprogress1")
	{
	}

	protected override void OnResponce(string text)
	{			
		try
		{
			Debug.Log(text);

			var packetData = JsonConvert.DeserializeObject(text, typeof(GetSavedProgressDataPacket)) as GetSavedProgressDataPacket;

			if (packetData == null)
			{
				HasError = true;
				ErrorDescription = "Progress data not deserialized";

				return;
			}


			// This throws if the packet has no progress object. The catch only logs, so HasError
			// stays unset and Response is unchanged.
			Response = packetData.Progress.Progress;			
		}
		catch (Exception ex)
		{
			Debug.LogError(ex.Message);
		}		
	}

	protected override WWWForm BuildRequestForm()
	{
		var request = CreateRequestData();

		Debug.Log("CREATE REQUEST");		

		request.DeviceId = DeviceID;
		request.SocialId = GoogleID;
		request.Test = "tset";

		var form = new WWWForm();
		var json = JsonConvert.SerializeObject(request);
		Debug.Log(json);
		// AddMainData is called before the _params loop, so any entry it adds there reaches the
		// form.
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
