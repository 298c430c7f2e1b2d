/*
 * Posts an install or reinstall analytics event whose data string is JSON holding a TimeStamp.
 */
using Newtonsoft.Json;
using System;

public class InstallReinstallRequest : BaseRequest
{
    public InstallReinstallRequest() : base("analytic/event/send")
    {
    }

    protected override BaseRequestData CreateRequestData()
    {
        // DateTime.Now.ToString() gives device-local time in the current culture's format, so the
        // timestamp text differs with device settings.
        var requestData = new AnaliticsEventsData
        {
            UserId = CharpSingleton<PlayerData>.Instance.LocalUserID,
            Data = JsonConvert.SerializeObject(new SerializedData
            {
                TimeStamp = System.DateTime.Now.ToString(),
            })
        };

        return requestData;
    }

    private class SerializedData
    {
        public string TimeStamp;
    }
}
