/*
 * Loads saved progress. A clean reply is deserialized as GetProgressRequestData and its Progress
 * is exposed. A flag in the same reply can also trigger ServerApi.GetTapjoyRewardEvent.
 */
using Newtonsoft.Json;
using UnityEngine;

public class GetProgressRequest : BaseRequest
{
	public ProgressData Progress { get; private set; }

	public GetProgressRequest()
		: base("game/user/getprogress1")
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
			GetProgressRequestData data = JsonConvert.DeserializeObject(json, typeof(GetProgressRequestData)) as GetProgressRequestData;
			if (data == null || data.Progress == null)
			{
				HasError = true;
				ErrorDescription = "Progress data not deserialized";
			}
			else
			{
				
				Progress = data.Progress;

				//Tapjoy Part.
				if (data.IsTapjoyReward)
				{
					ServerApi.GetTapjoyRewardEvent(null);
				}
			}
		}
		catch (System.Exception )
		{
		}
	}
}
