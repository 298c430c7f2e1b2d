/*
 * Drives a developer screen that picks the saved progress the game starts with. The progress comes
 * from the clipboard, from a list of server records fetched by a Google or device ID, or from one
 * saved server record. Each route writes a string to PlayerPrefs under PLAYER_PROGRESS and loads
 * PreGameScene. Server calls run as coroutines that wait for a request's Execute and then read
 * HasError and Response.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DevelopScene : MonoBehaviour
{
	public Button GetProgressFromClip;
	public Button StartGameWithProgres;
	public Button GetListOfProgresses;
	public Button GetSavedProgressAndStart;
	public Button SkipAndStart;
	public Text ClipBoardProgress;
	public InputField GoogleOrDeviceID;
	public InputField GoogleOrDeviceIDSaved;
	public InputField RecordsCount;
	public DevelopSceneItem ItemPrefab;
	public GameObject ListPanel;

	public Transform ItemsParent;
	
	/// <summary>
	/// Raw clipboard text from GetProgressFromClipBoard. SetProgressAndStart may replace it with
	/// the unwrapped progress before saving.
	/// </summary>
	private string _progress = string.Empty;
	/// <summary>
	/// Both server routes set these from whichever input field was used. A click overwrites only
	/// one of the two IDs, so the other keeps its earlier value and is still sent.
	/// </summary>
	private string _googleID = string.Empty;
	private string _deviceID = string.Empty;

	private void Start()
	{
		StartGameWithProgres.onClick.AddListener(SetProgressAndStart);
		GetProgressFromClip.onClick.AddListener(GetProgressFromClipBoard);
		GetListOfProgresses.onClick.AddListener(GetListOfProgressesFromServer);
		GetSavedProgressAndStart.onClick.AddListener(GetServerProgressAndStartGame);
		SkipAndStart.onClick.AddListener(SkipAndStartGame);
	}
	
	private void GetProgressFromClipBoard()
	{
		_progress = UniClipboard.GetText();

		// Only the label is cut to 2000 characters; _progress keeps the full clipboard text for
		// saving.
		var truncatedString = _progress.TruncateLongString(2000);

		ClipBoardProgress.text = truncatedString;
	}

	private void SetProgressAndStart()
	{
		if (!string.IsNullOrEmpty(_progress))
		{
			Debug.Log("Load with progress: " + _progress);

			try
			{
				// A string whose first "progress" sits at index 0 to 4 is treated as a JSON
				// wrapper such as {"progress":"..."} (index 2) and replaced by its inner progress
				// field. Any other text is saved as it is.
				if (_progress.IndexOf("progress") >= 0 && _progress.IndexOf("progress") < 5)
				{
					var progressData = JsonConvert.DeserializeObject(_progress, typeof(GetSavedProgressData)) as GetSavedProgressData;

					if (progressData == null)
					{
						Debug.LogError("Progress data not deserialized");
					}

					_progress = progressData.Progress;

					Debug.Log(_progress);
				}
			}
			catch (System.Exception ex)
			{
				Debug.LogError(ex.Message);
			}

			// Save runs before LoadScene, so the value is written before the scene switches.
			// OnResponseSingle and DevelopSceneItem use the same key.
			PlayerPrefs.SetString("PLAYER_PROGRESS", _progress);
			PlayerPrefs.Save();

			SceneManager.LoadScene("PreGameScene");
			Debug.Log("! START With copied progress");
		}
		else
		{
			SceneManager.LoadScene("PreGameScene");
			Debug.Log("! START With no progress");
		}		
	}

	private void GetListOfProgressesFromServer()
	{
		if (GoogleOrDeviceID.text.Equals(string.Empty))
		{
			Debug.Log("Need correct Google or Device ID");
			return;
		}

		// IDs starting with "g" or "s" are taken as Google IDs and anything else as a device ID;
		// for example "s123" sets _googleID.
		if (GoogleOrDeviceID.text.StartsWith("g") || GoogleOrDeviceID.text.StartsWith("s"))
		{
			Debug.Log("GoogleID");
			_googleID = GoogleOrDeviceID.text;
		}
		else
		{
			Debug.Log("Device ID");
			_deviceID = GoogleOrDeviceID.text;
		}
		
		StartCoroutine(GetServerData());
	}

	/// <summary>
	/// Spawns one DevelopSceneItem per server record under ItemsParent. An empty list only logs and
	/// leaves ListPanel as it was.
	/// </summary>
	private void OnResponeGet(System.Collections.Generic.List<GetProgressWithExceptionRequestData> container)
	{
		if (container.Count <= 0)
		{
			Debug.LogError("NO DATA!");
			return;
		}

		ListPanel.SetActive(true);

		foreach (var data in container)
		{
			var item = Instantiate(ItemPrefab, ItemsParent) as DevelopSceneItem;
			item.DataText.text = data.Data;
			
			var progress = data.Progress;

			if (progress == null)
			{
				Debug.LogError("BROKEN PROGRESS");
				
				continue;
			}

			try
			{
				if (progress.IndexOf("progress") >= 0 && progress.IndexOf("progress") < 5)
				{
					var progressData = JsonConvert.DeserializeObject(progress, typeof(GetSavedProgressData)) as GetSavedProgressData;

					if (progressData == null)
					{
						Debug.LogError("Progress data not deserialized");
					}

					progress = progressData.Progress;

					Debug.Log(_progress);
				}
			}
			catch (System.Exception ex)
			{
				Debug.LogError(ex.Message);
				Debug.LogError(ex.StackTrace);
			}

			item.FullProgress = progress;
			// The label shows the raw server string cut to 500 characters, while FullProgress
			// holds the unwrapped value that the item starts the game with.
			item.ProgressText.text = data.Progress.TruncateLongString(500);
			item.DateText.text = data.Date;
			item.gameObject.SetActive(true);			
		}
	}

	private System.Collections.IEnumerator GetServerData()
	{
		var request = new GetProgressWithExceptionRequest();

		request.GoogleID = _googleID;
		request.DeviceID = _deviceID;
		// int.Parse throws on empty or non-numeric text, which ends the coroutine before any
		// request is sent.
		request.CountRecords = int.Parse(RecordsCount.text);
		request.IsException = false;

		yield return StartCoroutine(request.Execute());

		if (!request.HasError)
		{
			OnResponeGet(request.Response);
		}
		else
		{
			Debug.LogError(request.ErrorDescription + " [/] " + request.ErrorCode);
		}
	}

	private void GetServerProgressAndStartGame()
	{
		if (GoogleOrDeviceIDSaved.text.Equals(string.Empty))
		{
			Debug.Log("Need correct Google or Device ID");
			return;
		}

		if (GoogleOrDeviceIDSaved.text.StartsWith("g") || GoogleOrDeviceIDSaved.text.StartsWith("s"))
		{
			Debug.Log("GoogleID");
			_googleID = GoogleOrDeviceIDSaved.text;
		}
		else
		{
			Debug.Log("Device ID");
			_deviceID = GoogleOrDeviceIDSaved.text;
		}

		StartCoroutine(GetServerSingleData());
	}

	private void SkipAndStartGame()
	{
		Debug.Log("SkipAndStartGame.");

		SceneManager.LoadScene("PreGameScene");
	}

	private void OnResponseSingle(string data)
	{
		// Saving and the scene load happen even if unwrapping throws, and in that case the raw
		// server string is stored.
		var progress = data;

		try
		{
			Debug.Log("OnResponseSingle: " + progress);

			if (progress.IndexOf("progress") >= 0 && progress.IndexOf("progress") < 5)
			{
				var progressData = JsonConvert.DeserializeObject(progress, typeof(GetSavedProgressData)) as GetSavedProgressData;

				if (progressData == null)
				{
					Debug.LogError("Progress data not deserialized");
				}

				progress = progressData.Progress;

				Debug.Log(progress);
			}
		}
		catch (System.Exception ex)
		{
			Debug.LogError(ex.Message);
		}

		PlayerPrefs.SetString("PLAYER_PROGRESS", progress);
		PlayerPrefs.Save();
	
		SceneManager.LoadScene("PreGameScene");
    }

	private System.Collections.IEnumerator GetServerSingleData()
	{
		var request = new GetProgressSingle();

		request.GoogleID = _googleID;
		request.DeviceID = _deviceID;

		yield return StartCoroutine(request.Execute());

		if (!request.HasError)
		{
			OnResponseSingle(request.Response);
		}
		else
		{
			Debug.LogError(request.ErrorDescription + " [/] " + request.ErrorCode);
		}
	}
}
