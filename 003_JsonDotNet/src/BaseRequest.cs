/*
 * Base for the server calls below. A subclass supplies its body through CreateRequestData, and
 * BuildRequestForm stamps identity and device fields on it and serializes it to JSON under the
 * "request" form field, next to any extra params. Execute then posts the form as a coroutine.
 * OnResponce turns the reply into the HasResponce, HasError, ErrorDescription and ErrorCode flags,
 * and passes clean JSON on to the subclass hook OnResponceDataRecieved. HasError is only ever set
 * to true, so once it is set, later Execute calls send nothing.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public abstract class BaseRequest
{
	private string _request;
	protected Dictionary<string, string> _params;

	protected abstract BaseRequestData CreateRequestData();

	public bool HasResponce { get; protected set; }
	public bool HasError { get; protected set; }
	public string ErrorDescription { get; protected set; }
	public string ErrorCode { get; protected set; }


	public BaseRequest(string request)
	{
		_request = "https://game-server.example/" + request;
		_params = new Dictionary<string, string>();
	}


	public void AddParam(string name, string value)
	{
		// Indexer assignment, so a repeated name replaces the earlier value instead of throwing.
		_params[name] = value;
	}

	protected void AddMainData(string value)
	{
		AddParam("request", value);
	}

	/// <summary>
	/// Coroutine: callers must run it to completion before reading the flags. A network error sets
	/// HasError, so the OnResponce call that follows returns at once.
	/// </summary>
	public IEnumerator Execute()
	{
		WWWForm form = BuildRequestForm();
		if (!HasError)
		{
			WWW www = new WWW(_request, form);
			yield return www;
			if (!string.IsNullOrEmpty(www.error))
			{
				HasError = true;
				ErrorDescription = www.error;
			}
			OnResponce(www.text);
		}
		else
		{
			OnResponce(string.Empty);
		}
	}

	protected virtual void OnResponce(string text)
	{
		if (HasError)
			return;

		HasResponce = true;

		if (string.IsNullOrEmpty(text))
		{
			HasError = true;
			ErrorDescription = "No responce";
			HasResponce = false;
			return;
		}
		
		Debug.Log(text);

		ErrorData errorData = JsonConvert.DeserializeObject(text, typeof(ErrorData)) as ErrorData;
		if (!string.IsNullOrEmpty(errorData.Error))
		{
			HasError = true;
			ErrorDescription = errorData.Error;
			ErrorCode = errorData.Status.ToString();
			return;
		}
		OnResponceDataRecieved(text);
	}

	protected virtual void OnResponceDataRecieved(string json) { }

	protected virtual WWWForm BuildRequestForm()
	{
		BaseRequestData data = CreateRequestData();
		if (ServerApi.Authorized)
		{
			if (ServerApi.UseFacebookID)
			{
				data.SocialId = UnitySingleton<FacebookService>.Instance.UserID;
				data.AccesToken = UnitySingleton<FacebookService>.Instance.FBToken.TokenString;
				data.ExpirationDate = UnitySingleton<FacebookService>.Instance.FBToken.ExpirationTime.ToString();
			}
			else
			{
				data.SocialId = Social.localUser.id;
				data.AccesToken = string.Empty;
				data.ExpirationDate = string.Empty;
			}
		}
		else
		{
			data.AccesToken = string.Empty;
			data.SocialId = string.Empty;
			data.ExpirationDate = string.Empty;
		}

		data.Test = "tset";
		
		data.DeviceId = ServerApi.DeviceId;

		WWWForm form = new WWWForm();
		string jsonString = JsonConvert.SerializeObject(data);
		// Stored before the loop so the JSON goes into the form; it overwrites any "request" param
		// a caller added earlier.
		AddMainData(jsonString);

		foreach (KeyValuePair<string, string> param in _params)
		{
			form.AddField(param.Key, param.Value);
		}


		return form;
	}
}
