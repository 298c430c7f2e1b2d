using UnityEngine;

/// <summary>
/// A scene object of which there is one: Instance is the scene's object of type T.
/// </summary>
public class UnitySingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<T>();
			return _instance;
		}
	}

	public virtual void OnDestroy()
	{
		if (_instance == this)
			_instance = null;
	}
}
