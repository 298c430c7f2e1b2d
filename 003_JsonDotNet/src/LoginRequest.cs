/*
 * Logs the player in and keeps the parsed LoginLogoutData reply. The variance given to the
 * constructor picks the body: zero, which is also the parameterless default, sends a plain
 * BaseRequestData, and any other value sends a ChooseProgressData carrying that value as
 * ProgressType.
 */
using Newtonsoft.Json;
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class LoginRequest : BaseRequest
{
	private readonly int _variance;

	public LoginLogoutData LoginData { get; private set; }

	public LoginRequest()
		: base("game/user/login1")
	{

    }

    public LoginRequest(int variance)
        : base("game/user/login1")
    {
        _variance = variance;
    }

    protected override BaseRequestData CreateRequestData()
    {
        if (_variance == 0)
        {
            return new BaseRequestData();
        }
        ChooseProgressData progressData = new ChooseProgressData();
        Debug.Log("LoginRequest1:SocialId: " + progressData.SocialId + ", device:" + progressData.DeviceId);
        progressData.ProgressType = _variance;
        return progressData;
    }

	protected override void OnResponceDataRecieved(string json)
	{
		base.OnResponceDataRecieved(json);
		if(HasError)
		{
			Debug.Log("Login responce have error  ");
			return;
		}
		
		try
		{
			LoginLogoutData data = JsonConvert.DeserializeObject(json, typeof(LoginLogoutData)) as LoginLogoutData;
			
			// A missing Progress marks the request as failed, yet the parsed data is still stored
			// in LoginData, so callers check HasError before using it.
			if (data == null || data.Progress == null)
			{
				HasError = true;
				ErrorDescription = "Progress data not deserialized";
			}
			LoginData = data;
            Debug.Log("LoginRequest2:SocialId: " + LoginData.SocialId + ", device:" + LoginData.DeviceId);
        }
        catch (Exception)
		{
		}
	}

	/// <summary>
	/// Returns the MD5 digest of the UTF-8 bytes of the FacebookService user ID, as hex text.
	/// </summary>
	private string CreateHashString()
	{
		UTF8Encoding encoder = new UTF8Encoding();
		byte[] encodedBytes = encoder.GetBytes(UnitySingleton<FacebookService>.Instance.UserID);

		MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
		byte[] hashedBytes = md5Hasher.ComputeHash(encodedBytes);

		string pass = string.Empty;
		// Each byte becomes two lowercase hex digits, e.g. 10 gives "0a", so the 16 MD5 bytes
		// yield exactly 32 characters and the final PadLeft adds nothing.
		for (int i = 0; i < hashedBytes.Length; i++)
		{
			pass += Convert.ToString(hashedBytes[i], 16).PadLeft(2, '0');
		}

		string hashedString = pass.PadLeft(32, '0');
		return hashedString;
	}


}
