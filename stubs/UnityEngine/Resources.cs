// Stand-in for UnityEngine.Resources (Unity engine). A prefab is a view file,
// <dataPath>/Resources/<path>.json, in this plain format:
//   { "name": "Popup", "active": true, "tag": "HintItem",
//     "components": [ { "type": "UIPresenter", "Moments": ["AtStart"], "Query": { ... } } ],
//     "children": [ { "name": "Title", "components": [ { "type": "Text", "text": "..." } ] },
//                   { "name": "List", "view": "GUI/Templates/List" } ] }
// A child with "view" is that view built in place (its own refs stay inside it). A field value { "ref": "Child/Path" } points at an object of the same view ("" is its root), and
// { "view": "GUI/Templates/Item" } at another view; the field's type picks the GameObject or the component.
// Without a view file a GameObject path gives one carrying the component named by its last segment;
// art (sprites, sounds, materials) is a blank placeholder, and LoadAll of art is empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type type)
		{
			var key = type.Name + ":" + path;
			Object found;
			if (loaded.TryGetValue(key, out found)) return found;
			var last = path.Split('/').Last();
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				var go = View(path) ?? Default(last);
				found = go == null ? null : type == typeof(GameObject) ? (Object)go : go.GetComponent(type);
			}
			else if (!type.IsAbstract)
			{
				found = (Object)Serialized.New(type);
				found.name = last;
			}
			return loaded[key] = found;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return new T[0];
		}

		private static GameObject Default(string typeName)
		{
			var type = ComponentType(typeName);
			if (type == null || type.IsAbstract) return null;
			return AsAsset(() =>
			{
				var go = new GameObject(typeName);
				go.AddComponent(type);
				return go;
			});
		}

		/// <summary>The component type of that name in any loaded assembly, or null.</summary>
		private static Type ComponentType(string name)
		{
			return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
				.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
		}

		private static GameObject AsAsset(Func<GameObject> build)
		{
			var was = PlayerLoop.BuildingAsset;
			PlayerLoop.BuildingAsset = true;
			try { return build(); }
			finally { PlayerLoop.BuildingAsset = was; }
		}

		/// <summary>Builds the view at that path as an asset, or null when there is no view file.</summary>
		internal static GameObject View(string path)
		{
			var file = Path.Combine(Application.dataPath, "Resources", path + ".json");
			if (!File.Exists(file)) return null;
			var json = JObject.Parse(File.ReadAllText(file));
			return AsAsset(() =>
			{
				var made = new List<Tuple<Component, JObject, GameObject>>();
				GameObject root;
				Placeholders.Paused++;
				try
				{
					root = Build(json, null, null, made);
					foreach (var c in made)
						foreach (var p in c.Item2.Properties().Where(p => p.Name != "type"))
							Set(c.Item1, p.Name, p.Value, c.Item3);
				}
				finally { Placeholders.Paused--; }
				var outer = Placeholders.Paused;
				Placeholders.Paused = 0;
				try
				{
					foreach (var c in made) Placeholders.Fill(c.Item1);
				}
				finally { Placeholders.Paused = outer; }
				return root;
			});
		}

		private static GameObject Build(JObject json, Transform parent, GameObject viewRoot, List<Tuple<Component, JObject, GameObject>> made)
		{
			if (json["view"] != null)
			{
				var included = JObject.Parse(File.ReadAllText(Path.Combine(Application.dataPath, "Resources", (string)json["view"] + ".json")));
				foreach (var p in json.Properties().Where(p => p.Name != "view")) included[p.Name] = p.Value;
				return Build(included, parent, null, made);
			}
			var go = new GameObject((string)json["name"] ?? "GameObject");
			viewRoot = viewRoot ?? go;
			if (json["tag"] != null) go.tag = (string)json["tag"];
			if (json["active"] != null && !(bool)json["active"]) go.SetActive(false);
			if (parent != null) go.transform.SetParent(parent, false);
			foreach (JObject c in (JArray)json["components"] ?? new JArray())
			{
				var typeName = (string)c["type"];
				var type = ComponentType(typeName);
				if (type == null) throw new InvalidOperationException("View: no component type " + typeName);
				made.Add(Tuple.Create(go.AddComponent(type), c, viewRoot));
			}
			foreach (JObject child in (JArray)json["children"] ?? new JArray())
				Build(child, go.transform, viewRoot, made);
			return go;
		}

		private static void Set(object target, string member, JToken value, GameObject root)
		{
			var type = target.GetType();
			var field = type.GetField(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
			for (var t = type; field == null && t != null; t = t.BaseType)
				field = t.GetField(member, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (field != null)
			{
				field.SetValue(target, Convert(value, field.FieldType, root));
				return;
			}
			var property = type.GetProperty(member, BindingFlags.Instance | BindingFlags.Public);
			if (property == null) throw new InvalidOperationException("View: " + type.Name + " has no member " + member);
			property.SetValue(target, Convert(value, property.PropertyType, root));
		}

		private static object Convert(JToken value, Type type, GameObject root)
		{
			if (value.Type == JTokenType.Null) return null;
			var obj = value as JObject;
			if (obj != null && (obj["ref"] != null || obj["view"] != null))
			{
				var go = obj["ref"] != null
					? ((string)obj["ref"] == "" ? root : root.transform.Find((string)obj["ref"]).gameObject)
					: Resources.Load<GameObject>((string)obj["view"]);
				return type == typeof(GameObject) || type == typeof(Object) ? (object)go : go.GetComponent(type);
			}
			if (typeof(Object).IsAssignableFrom(type) && value.Type == JTokenType.String)
				return Load((string)value, type);
			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				var elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				var items = ((JArray)value).Select(v => Convert(v, elementType, root)).ToList();
				if (type.IsArray)
				{
					var array = Array.CreateInstance(elementType, items.Count);
					for (var i = 0; i < items.Count; i++) array.SetValue(items[i], i);
					return array;
				}
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in items) list.Add(item);
				return list;
			}
			if (obj != null && type.IsClass && type != typeof(string))
			{
				var instance = Serialized.New(type);
				foreach (var p in obj.Properties()) Set(instance, p.Name, p.Value, root);
				return instance;
			}
			return value.ToObject(type);
		}
	}
}
