// Stand-in for Unity's environment (Unity engine): Application paths and platform, Debug to standard
// error, PlayerPrefs kept in a file under the persistent folder, SystemInfo, Screen, Time from the
// wall clock, Input keys that the start presses for one frame, and the system clipboard.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;

		/// <summary>The game's data folder (set by the start); views are read from its Resources folder.</summary>
		public static string dataPath { get; set; } = Directory.GetCurrentDirectory();
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "game-persistent");
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
		/// <summary>
		/// Always Android here; Unity reports the platform the player runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			// Only logs and sets PlayerLoop.QuitRequested, where a Unity player closes the
			// application.
			PlayerLoop.QuitRequested = true;
		}

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL " + url);
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			if (logMessageReceived != null) logMessageReceived(condition, stackTrace, type);
			if (logMessageReceivedThreaded != null) logMessageReceivedThreaded(condition, stackTrace, type);
		}
	}

	public static class Debug
	{
		private static void Write(LogType type, string message, string stackTrace)
		{
			Console.Error.WriteLine(type == LogType.Log ? message : type + ": " + message);
			Application.RaiseLog(message, stackTrace ?? "", type);
		}

		public static void Log(object message) { Write(LogType.Log, message + "", null); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, message + "", null); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, message + "", null); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }

		public static void LogException(Exception exception)
		{
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
			Console.Error.WriteLine(exception.StackTrace);
		}
	}

	public static class PlayerPrefs
	{
		private sealed class Store
		{
			public Dictionary<string, int> Ints = new Dictionary<string, int>();
			public Dictionary<string, float> Floats = new Dictionary<string, float>();
			public Dictionary<string, string> Strings = new Dictionary<string, string>();
		}

		private static Store _store;
		private static string _loadedFrom;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		private static Store Data
		{
			get
			{
				if (_store == null || _loadedFrom != FilePath)
				{
					_loadedFrom = FilePath;
					_store = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) : new Store();
				}
				return _store;
			}
		}

		private static void Remove(string key)
		{
			Data.Ints.Remove(key);
			Data.Floats.Remove(key);
			Data.Strings.Remove(key);
		}

		public static void SetInt(string key, int value) { Remove(key); Data.Ints[key] = value; }
		public static void SetFloat(string key, float value) { Remove(key); Data.Floats[key] = value; }
		public static void SetString(string key, string value) { Remove(key); Data.Strings[key] = value; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static string GetString(string key) { return GetString(key, ""); }

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return Data.Ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			float value;
			return Data.Floats.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Data.Strings.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Data.Ints.ContainsKey(key) || Data.Floats.ContainsKey(key) || Data.Strings.ContainsKey(key);
		}

		public static void DeleteKey(string key) { Remove(key); }

		public static void DeleteAll()
		{
			_store = new Store();
		}

		/// <summary>
		/// Only Save writes the file; Unity also writes PlayerPrefs to disk when the application
		/// quits, which this stub does not.
		/// </summary>
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data));
		}
	}

	public static class SystemInfo
	{
		/// <summary>The device id (set by the start).</summary>
		public static string deviceUniqueIdentifier { get; set; } = "device-0";
		/// <summary>
		/// Fixed model and device type here; Unity reports the actual device.
		/// </summary>
		public static string deviceModel { get { return "Stand-in device"; } }
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed portrait size and dpi, where Unity reports the real screen.
		/// </summary>
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
		public static float dpi { get { return 320f; } }
	}

	public static class Time
	{
		private static readonly Stopwatch clock = Stopwatch.StartNew();
		private static float _time;

		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
		public static float time { get { return _time; } }
		public static float deltaTime { get; private set; }

		internal static void BeginFrame()
		{
			var now = realtimeSinceStartup;
			// Both values come from the real-time stopwatch, so unlike Unity's Time they ignore
			// the time scale and deltaTime is not capped at maximumDeltaTime.
			deltaTime = PlayerLoop.Frame <= 1 ? 0.02f : now - _time;
			_time = now;
		}
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		private static bool _mouse;

		/// <summary>The start presses a key; it reads as released (GetKeyUp) during the next frame.</summary>
		public static void Press(KeyCode key) { keys.Add(key); }

		/// <summary>The start taps the screen during the next frame.</summary>
		public static void Tap() { _mouse = true; }

		public static bool GetKeyUp(KeyCode key) { return keys.Contains(key); }
		/// <summary>
		/// Button 0 reads as both held and just pressed for the one frame after Tap; Unity tracks
		/// held, down and up separately for every button.
		/// </summary>
		public static bool GetMouseButton(int button) { return _mouse && button == 0; }
		public static bool GetMouseButtonDown(int button) { return _mouse && button == 0; }

		internal static void EndFrame()
		{
			keys.Clear();
			_mouse = false;
		}
	}

	/// <summary>
	/// systemCopyBuffer is kept in memory only, not on the operating system's clipboard as in
	/// Unity.
	/// </summary>
	public static class GUIUtility
	{
		/// <summary>The system clipboard.</summary>
		public static string systemCopyBuffer { get; set; } = "";
	}
}
