/*
 * Uploads the player's Logs collection, serialized to JSON inside a LogsEventData body, to the
 * analytics log endpoint. Result keeps its default false unless the reply passes every check in
 * OnResponce.
 */
using Newtonsoft.Json;

public class InnerAppLogRequest : BaseRequest
{
	public bool Result;

	public InnerAppLogRequest()
		: base("analytic/event/sendlog")
	{ }

	protected override BaseRequestData CreateRequestData()
	{
		return new LogsEventData
		{
			Data = SerializeDataField()
		};
	}

	protected override void OnResponceDataRecieved(string json)
	{
		base.OnResponceDataRecieved(json);

		if(HasError)
		{
			Result = false; 
		}
		else
		{
			Result = true;
		}
	}
	
	private string SerializeDataField()
	{
		return JsonConvert.SerializeObject(CharpSingleton<PlayerData>.Instance.Logs);
	}
}
