// Stand-in for UnityEngine.Events (Unity engine): UnityAction and UnityEvent with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase { }

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized] private List<UnityAction> _calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { Calls.Add(call); }
		public void RemoveListener(UnityAction call) { Calls.Remove(call); }

		public void Invoke()
		{
			// Calls only listeners added at run time; Unity's UnityEvent also calls persistent
			// listeners, which this stub does not keep.
			foreach (var call in Calls.ToArray()) call();
		}

		private List<UnityAction> Calls { get { return _calls ?? (_calls = new List<UnityAction>()); } }
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized] private List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { Calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Calls.Remove(call); }

		public void Invoke(T0 arg0)
		{
			foreach (var call in Calls.ToArray()) call(arg0);
		}

		private List<UnityAction<T0>> Calls { get { return _calls ?? (_calls = new List<UnityAction<T0>>()); } }
	}
}
