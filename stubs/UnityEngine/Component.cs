// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine): navigation to the
// object and its hierarchy, enabled state, coroutines, Invoke and InvokeRepeating.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject gameObjectRef;

		public GameObject gameObject { get { return gameObjectRef; } }
		public Transform transform { get { return gameObjectRef.transform; } }

		public override string name
		{
			// Unity gives a component the name of its GameObject. This stub does the same while a
			// GameObject is attached, and otherwise reads and writes the name stored on the
			// component itself.
			get { return gameObjectRef != null ? gameObjectRef.name : base.name; }
			set { if (gameObjectRef != null) gameObjectRef.name = value; else base.name = value; }
		}

		public string tag
		{
			get { return gameObjectRef.tag; }
			set { gameObjectRef.tag = value; }
		}

		public bool CompareTag(string tag) { return gameObjectRef.CompareTag(tag); }
		public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObjectRef.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObjectRef.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObjectRef.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectRef.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return gameObjectRef.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectRef.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObjectRef.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (gameObjectRef != null) PlayerLoop.Sync(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return _enabled && gameObjectRef != null && gameObjectRef.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool live;
		[NonSerialized] internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return PlayerLoop.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			var method = PlayerLoop.FindMethod(GetType(), methodName, value == null ? 0 : 1);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			var routine = (IEnumerator)method.Invoke(this, value == null ? null : new[] { value });
			return StartCoroutine(routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			PlayerLoop.StopCoroutines(this, c => c == routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			PlayerLoop.StopCoroutines(this, c => c.routine == routine);
		}

		public void StopAllCoroutines()
		{
			PlayerLoop.StopCoroutines(this, c => true);
		}

		public void Invoke(string methodName, float time)
		{
			PlayerLoop.Schedule(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			PlayerLoop.Schedule(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			PlayerLoop.CancelInvokes(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			PlayerLoop.CancelInvokes(this, methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
