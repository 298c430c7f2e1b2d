/*
 * On-screen debug log. The last Awake sets Instance and keeps its object across scene loads, and
 * Log appends each message to logText on a new line.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIDebug : MonoBehaviour
{
	public static UIDebug Instance;

	public Text logText;

	private void Awake()
	{
		Instance = this;
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	private void Update()
	{
	}

	public void Log(string message)
	{
		if (logText != null)
		{
			logText.text += Environment.NewLine + message;
		}
	}
}
