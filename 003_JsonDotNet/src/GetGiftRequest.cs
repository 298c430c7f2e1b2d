/*
 * Fetches the player's gift list: a clean reply is deserialized as GetGiftRequestData and its
 * Gifts list is exposed.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class GetGiftRequest : BaseRequest
{
	public List<GiftData> Gifts { get; private set; }

	public GetGiftRequest()
		: base("/game/user/getgifts")
	{

	}

	protected override BaseRequestData CreateRequestData()
	{
		return new BaseRequestData();
	}

	protected override void OnResponceDataRecieved(string json)
	{
		base.OnResponceDataRecieved(json);
		if(HasError)
		{
			return;
		}

		try
		{
			
			GetGiftRequestData data = JsonConvert.DeserializeObject(json, typeof(GetGiftRequestData)) as GetGiftRequestData;
			// A null object or a null list is reported as an error, so Gifts stays null whenever
			// HasError is true.
			if (data == null || data.Gifts == null)
			{
				HasError = true;
				ErrorDescription = "Gift data not deserialized";
			}
			else
			{
				
				Gifts = data.Gifts;
			}
		}
		catch (System.Exception )
		{
		}
	}
}
