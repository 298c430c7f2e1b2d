/// <summary>
/// Uploads the given progress JSON to the server, wrapped in a ProgressData inside a
/// SaveProgressRequestData body; the reply gets only the base checks.
/// </summary>
public class SaveProgressRequest : BaseRequest
{
	private readonly string _progressJson;

	public SaveProgressRequest(string progressJson)
		: base("game/user/saveprogress1")
	{
		_progressJson = progressJson;
	}

	protected override BaseRequestData CreateRequestData()
	{
		SaveProgressRequestData data = new SaveProgressRequestData();
		data.Progress = new ProgressData();
		data.Progress.Progress = _progressJson;
		return data;
	}
}
