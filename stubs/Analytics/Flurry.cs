// Stand-in for the Flurry analytics plug-in (Analytics): its MonoSingleton base, whose Instance is the
// scene's object of that type, and the session calls, which are logged.
using UnityEngine;

namespace Analytics
{
	public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
	{
		private static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null) _instance = Object.FindObjectOfType<T>();
				return _instance;
			}
		}
	}

	public class Flurry : MonoSingleton<Flurry>
	{
		public void StartSession(string apiKeyIOS, string apiKeyAndroid)
		{
			Debug.Log("Flurry: session started " + apiKeyAndroid);
		}

		public void LogUserID(string userId)
		{
			Debug.Log("Flurry: user " + userId);
		}
	}
}
