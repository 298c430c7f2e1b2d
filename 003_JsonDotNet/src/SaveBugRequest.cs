/*
 * Sends a bug or exception report to the analytics endpoint, bundling the given progress JSON, the
 * isException flag and a data string.
 */
using System;
using Newtonsoft.Json;

public class SaveBugRequest : BaseRequest
{
	private readonly string _progressJson;
	private string data;
	private bool isException;

	public SaveBugRequest(string progressJson, bool isException, string data = "")
		: base("analytic/event/addexception")
	{
		_progressJson = progressJson;
		this.data = data;
		this.isException = isException;
	}

	protected override BaseRequestData CreateRequestData()
	{
		SaveBugRequestData bugData = new SaveBugRequestData()
		{ 
			Progress = new ProgressData() {
				Progress = _progressJson
			},
			IsException = isException,
		};
		// An empty data string falls back to the serialized player Logs, and the result is kept in
		// the field for later builds.
		if (String.IsNullOrEmpty(data))
			data = SerializeDataField();
		bugData.data = data;
		return bugData;
	}
	private string SerializeDataField()
	{
		return JsonConvert.SerializeObject(CharpSingleton<PlayerData>.Instance.Logs);
	}
}
