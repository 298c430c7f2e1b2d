/*
 * Logs the player out and keeps the reply, parsed as LoginLogoutData, in LogoutData.
 */
using Newtonsoft.Json;
using System;
using System.Security.Cryptography;
using UnityEngine;

public class LogoutRequest : BaseRequest
{
	public LoginLogoutData LogoutData { get; private set; }

	public LogoutRequest()
		: base("game/user/logout")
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
			Debug.Log("Logout responce have error  ");
			return;
		}
		
		try
		{
			LoginLogoutData data = JsonConvert.DeserializeObject(json, typeof(LoginLogoutData)) as LoginLogoutData;
			
			// As with login, a missing Progress sets HasError, but the parsed object is still
			// assigned to LogoutData, so HasError must be checked first.
			if (data == null || data.Progress == null)
			{
				HasError = true;
				ErrorDescription = "Progress data not deserialized";
			}
			
			LogoutData = data;
		}
		catch (Exception )
		{
		}
	}
}
