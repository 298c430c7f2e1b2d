// Stand-in for Unity's serialization as Instantiate and scenes use it (Unity engine): deep copy of a
// hierarchy with the references inside it pointing at the copies, and blank placeholders for the
// serialized fields that a scene or prefab would have set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Serialized
	{
		private static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

		/// <summary>The fields Unity serializes: public or [SerializeField], and every field of the engine's own types.</summary>
		internal static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] fields;
			if (cache.TryGetValue(type, out fields)) return fields;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)
						&& (f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.DeclaringType.Assembly == typeof(Object).Assembly))
						list.Add(f);
			return cache[type] = list.ToArray();
		}

		internal static bool IsSerializableClass(Type type)
		{
			return type.IsClass && !typeof(Object).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false)
				&& !typeof(Delegate).IsAssignableFrom(type) && type != typeof(string);
		}

		internal static object New(Type type)
		{
			return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true)
				: RuntimeHelpers.GetUninitializedObject(type);
		}
	}

	internal static class Cloner
	{
		private static readonly object Skip = new object();

		internal static Object Clone(Object original, Transform parent)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var component = original as Component;
			var go = component != null ? component.gameObject : original as GameObject;
			if (go == null) return CloneAsset(original);
			var map = new Dictionary<Object, Object>();
			GameObject copy = null;
			PlayerLoop.Suspended(() =>
			{
				var wasBuilding = PlayerLoop.BuildingAsset;
				PlayerLoop.BuildingAsset = false;
				try
				{
					copy = CopyTree(go, map);
					copy.name = go.name + "(Clone)";
					foreach (var pair in map.ToArray())
						if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
					if (parent != null) copy.transform.SetParent(parent, false);
				}
				finally { PlayerLoop.BuildingAsset = wasBuilding; }
			});
			PlayerLoop.Refresh(copy);
			return component != null ? map[component] : copy;
		}

		private static Object CloneAsset(Object original)
		{
			var copy = (Object)Serialized.New(original.GetType());
			// Copies every field not marked [NonSerialized], private ones too, by reference, so
			// arrays and lists stay shared with the original; Unity's Instantiate of an asset
			// copies its serialized data into new arrays and lists.
			foreach (var f in original.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsNotSerialized) f.SetValue(copy, f.GetValue(original));
			copy.name = original.name + "(Clone)";
			return copy;
		}

		private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag };
			if (!source.activeSelf) copy.SetActive(false);
			map[source] = copy;
			foreach (var c in source.components)
			{
				var target = c is Transform ? copy.transform : (Component)Serialized.New(c.GetType());
				if (!(c is Transform)) copy.Attach(target);
				map[c] = target;
			}
			foreach (Transform child in source.transform)
				CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
			return copy;
		}

		private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			foreach (var f in Serialized.Fields(source.GetType()))
			{
				var value = CopyValue(f.GetValue(source), f.FieldType, map);
				if (value != Skip) f.SetValue(target, value);
			}
		}

		private static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
		{
			if (value == null || value is string || type.IsValueType) return value;
			var obj = value as Object;
			if (obj != null)
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			var array = value as Array;
			if (array != null)
			{
				var elementType = type.GetElementType();
				var copy = Array.CreateInstance(elementType, array.Length);
				for (var i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), elementType, map), i);
				return copy;
			}
			var vt = value.GetType();
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				var elementType = vt.GetGenericArguments()[0];
				var copy = (IList)Activator.CreateInstance(vt);
				foreach (var item in (IList)value) copy.Add(CopyValue(item, elementType, map));
				return copy;
			}
			if (Serialized.IsSerializableClass(vt))
			{
				var copy = Serialized.New(vt);
				CopyFields(value, copy, map);
				return copy;
			}
			return Skip;
		}
	}

	internal static class Placeholders
	{
		[ThreadStatic] private static List<Type> _making;
		internal static int Paused;

		/// <summary>Gives each serialized reference field still null a blank placeholder, as a scene would have set it.</summary>
		internal static void Fill(Component component)
		{
			if (Paused > 0) return;
			if (_making == null) _making = new List<Type>();
			if (_making.Count > 8 || _making.Contains(component.GetType())) return;
			_making.Add(component.GetType());
			try { FillFields(component, component.gameObject); }
			finally { _making.RemoveAt(_making.Count - 1); }
		}

		private static void FillFields(object target, GameObject owner)
		{
			foreach (var f in Serialized.Fields(target.GetType()))
			{
				if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsInitOnly || f.IsDefined(typeof(HideInInspector))) continue;
				var current = f.GetValue(target);
				if (current != null)
				{
					if (Serialized.IsSerializableClass(current.GetType()) && !_making.Contains(current.GetType()))
					{
						_making.Add(current.GetType());
						try { FillFields(current, owner); }
						finally { _making.RemoveAt(_making.Count - 1); }
					}
					continue;
				}
				var value = Make(f.FieldType, f.Name, owner);
				if (value != null) f.SetValue(target, value);
			}
		}

		private static object Make(Type type, string name, GameObject owner)
		{
			if (type == typeof(string)) return "";
			if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
			if (type.IsAbstract || type.IsInterface || _making.Contains(type) || _making.Count > 8) return null;
			// Unity leaves an unassigned GameObject or component field null; here such a field
			// gets a new child GameObject named after the field, with the component added.
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				var child = new GameObject(name);
				child.transform.SetParent(owner.transform, false);
				if (type == typeof(GameObject)) return child;
				var made = child.AddComponent(type);
				// A control made in a scene comes with its image.
				var control = made as UI.Selectable;
				if (control != null && control.GetComponent<UI.Graphic>() == null) control.targetGraphic = child.AddComponent<UI.Image>();
				return made;
			}
			// Unity also leaves an unassigned asset field null; here it gets a blank asset of that
			// type named after the field.
			if (typeof(Object).IsAssignableFrom(type))
			{
				var blank = (Object)Serialized.New(type);
				blank.name = name;
				return blank;
			}
			if (!Serialized.IsSerializableClass(type)) return null;
			var instance = Serialized.New(type);
			_making.Add(type);
			try { FillFields(instance, owner); }
			finally { _making.RemoveAt(_making.Count - 1); }
			return instance;
		}
	}
}
