// Stand-in for UnityEngine.GameObject (Unity engine): components, tag, active state with
// OnEnable/OnDisable through the hierarchy, lookup of components (also by interface) and by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		/// <summary>Part of a loaded prefab or view (an asset), not of the running scene.</summary>
		internal bool asset;
		internal bool keepOnLoad;
		private bool _activeSelf = true;
		private readonly Transform _transform;

		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			asset = PlayerLoop.BuildingAsset;
			// Every object here carries a RectTransform, where Unity gives a new GameObject a
			// plain Transform.
			_transform = new RectTransform();
			Attach(_transform);
			PlayerLoop.Register(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (var type in components) AddComponent(type);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get { return _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			_activeSelf = value;
			PlayerLoop.Refresh(this);
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		internal void Attach(Component component)
		{
			component.gameObjectRef = this;
			components.Add(component);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform) || componentType == typeof(RectTransform)) return _transform;
			foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(required.m_Type0) == null && !required.m_Type0.IsAbstract) AddComponent(required.m_Type0);
			var component = (Component)Activator.CreateInstance(componentType, true);
			Attach(component);
			Placeholders.Fill(component);
			PlayerLoop.Sync(component);
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(type.IsInstanceOfType);
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>(false).FirstOrDefault();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Subtree(includeInactive).SelectMany(go => go.components.OfType<T>()).ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (var t = _transform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				var found = t.gameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		/// <summary>This object and its descendants, parents before children, in sibling order.</summary>
		internal IEnumerable<GameObject> Subtree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (var child in _transform.children.ToArray())
				foreach (var go in child.gameObject.Subtree(includeInactive))
					yield return go;
		}

		public static GameObject Find(string name)
		{
			foreach (var go in PlayerLoop.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				// A name with a slash matches any active object whose path ends with it once
				// leading slashes are trimmed, so "/A/B" is not held to a root object as it is in
				// Unity.
				if (name.Contains("/") ? PathOf(go).EndsWith(name.TrimStart('/')) : go.name == name) return go;
			}
			return null;
		}

		internal static string PathOf(GameObject go)
		{
			var t = go.transform;
			return t.parent == null ? go.name : PathOf(t.parent.gameObject) + "/" + go.name;
		}
	}
}
