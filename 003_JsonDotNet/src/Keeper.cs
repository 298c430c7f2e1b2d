using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

/// <summary>
/// Keeps the items of one kind, several per Id. A keeper loads itself in OnInit: the progress saved
/// under "KEEPERS_PROGRESS/Keepers/&lt;Name&gt;.json" when there is one (self loading), else its config
/// file "&lt;streamingAssetsPath&gt;/&lt;Name&gt;.json" (static loading). Config files and saved progress share
/// one format: a JSON array of rows whose keys are the items' serialized fields.
/// </summary>
public abstract class Keeper<TKeeper, TItem> : CharpSingleton<TKeeper>, IEnumerable<TItem>
	where TKeeper : class
	where TItem : KeeperItem
{
	/// <summary>
	/// The items that share one Id.
	/// </summary>
	public class KeeperInnerItem
	{
		public readonly List<TItem> Items = new List<TItem>();
	}

	/// <summary>
	/// Reads and writes the fields Unity serializes (public or [SerializeField]), never properties.
	/// </summary>
	private class SerializedFieldsResolver : DefaultContractResolver
	{
		protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
		{
			var properties = new List<JsonProperty>();
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsNotSerialized || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
						continue;
					var property = CreateProperty(field, memberSerialization);
					property.Readable = true;
					property.Writable = true;
					properties.Add(property);
				}
			}
			return properties;
		}
	}

	private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
	{
		ContractResolver = new SerializedFieldsResolver(),
		ObjectCreationHandling = ObjectCreationHandling.Replace
	};

	private readonly Dictionary<string, KeeperInnerItem> _byId = new Dictionary<string, KeeperInnerItem>();
	private readonly List<TItem> _items = new List<TItem>();

	public KeeperItemEvent OnAddItem = new KeeperItemEvent();
	public KeeperItemEvent OnDeleteItem = new KeeperItemEvent();

	/// <summary>
	/// The saved progress that SelfLoad read, or an empty string.
	/// </summary>
	protected string keeprsLoadedProgress = string.Empty;

	protected virtual bool EnableSelfLoading
	{
		get { return true; }
	}

	protected virtual bool EnableStaticLoading
	{
		get { return true; }
	}

	public bool UpdateStarted { get; private set; }

	public string ConfigPath
	{
		get { return Path.Combine(Application.streamingAssetsPath, typeof(TKeeper).Name + ".json"); }
	}

	private static string SavePath
	{
		get { return string.Format("{0}/Keepers/{1}.json", Constants.PrefsKeepersName, typeof(TKeeper).Name); }
	}

	protected override void OnInit()
	{
		base.OnInit();

		if (EnableSelfLoading)
			SelfLoad();
	}

	/// <summary>
	/// Loads the saved progress when there is one, else the config file.
	/// </summary>
	protected virtual void SelfLoad(bool load = false)
	{
		keeprsLoadedProgress = PlayerPrefs.GetString(SavePath, string.Empty);
		if (LoadFromJson(keeprsLoadedProgress))
			return;

		if (EnableStaticLoading && File.Exists(ConfigPath) && !LoadFromJson(File.ReadAllText(ConfigPath)))
			Debug.LogError(typeof(TKeeper).Name + ": could not read " + ConfigPath);
	}

	public void SelfSave()
	{
		PlayerPrefs.SetString(SavePath, SaveDataToJson());
	}

	/// <summary>
	/// Replaces the items with the rows of the JSON array; false, with the items kept, when the JSON
	/// is empty or not such an array.
	/// </summary>
	public bool LoadFromJson(string json)
	{
		if (string.IsNullOrEmpty(json) || json.Trim().Length == 0)
			return false;

		List<TItem> items;
		try
		{
			items = JsonConvert.DeserializeObject<List<TItem>>(json, JsonSettings);
		}
		catch (JsonException e)
		{
			Debug.LogWarning(typeof(TKeeper).Name + ".LoadFromJson: " + e.Message);
			return false;
		}

		if (items == null)
			return false;

		Clear();
		Add(items.Where(item => item != null));
		return true;
	}

	public string SaveDataToJson()
	{
		return JsonConvert.SerializeObject(_items, JsonSettings);
	}

	/// <summary>
	/// Writes a snapshot made by ItemsClone in the keeper's format. It touches no engine API, so a
	/// worker thread may call it.
	/// </summary>
	public string SaveInventoryKeeperToJson(Dictionary<string, KeeperInnerItem> items)
	{
		return JsonConvert.SerializeObject(items.Values.SelectMany(inner => inner.Items).ToList(), JsonSettings);
	}

	public Dictionary<string, KeeperInnerItem> ItemsClone()
	{
		var clone = new Dictionary<string, KeeperInnerItem>();
		foreach (var pair in _byId)
		{
			var inner = new KeeperInnerItem();
			inner.Items.AddRange(pair.Value.Items.Select(item => (TItem)item.Clone()));
			clone[pair.Key] = inner;
		}
		return clone;
	}

	public void BeginUpdate()
	{
		UpdateStarted = true;
	}

	public virtual void EndUpdate()
	{
		UpdateStarted = false;
	}

	public virtual bool Validate(TItem item)
	{
		return item != null;
	}

	public virtual void Clear()
	{
		_byId.Clear();
		_items.Clear();
	}

	public virtual bool Add(TItem item)
	{
		if (!Validate(item))
			return false;

		var id = item.Id ?? string.Empty;
		KeeperInnerItem inner;
		if (!_byId.TryGetValue(id, out inner))
			_byId[id] = inner = new KeeperInnerItem();
		inner.Items.Add(item);
		_items.Add(item);

		if (!UpdateStarted)
			OnAddItem.Invoke(item);
		return true;
	}

	public virtual int Add(IEnumerable<TItem> items)
	{
		var added = 0;
		foreach (var item in items.ToList())
		{
			if (Add(item))
				added++;
		}
		return added;
	}

	public virtual bool Remove(TItem item)
	{
		KeeperInnerItem inner;
		if (item == null || !_byId.TryGetValue(item.Id ?? string.Empty, out inner) || !inner.Items.Remove(item))
			return false;

		if (inner.Items.Count == 0)
			_byId.Remove(item.Id ?? string.Empty);
		_items.Remove(item);

		if (!UpdateStarted)
			OnDeleteItem.Invoke(item);
		return true;
	}

	public int Remove(IEnumerable<TItem> items)
	{
		return items.ToList().Count(Remove);
	}

	/// <summary>
	/// The first item with that Id, or null.
	/// </summary>
	public TItem GetById(string id)
	{
		var inner = GetAllByIdUnsafe(id);
		return inner == null ? null : inner[0];
	}

	/// <summary>
	/// A copy of the items with that Id: empty for an unknown, empty or null Id.
	/// </summary>
	public List<TItem> GetAllById(string id)
	{
		var inner = GetAllByIdUnsafe(id);
		return inner == null ? new List<TItem>() : new List<TItem>(inner);
	}

	/// <summary>
	/// The keeper's own list of the items with that Id, or null when there is none.
	/// </summary>
	public List<TItem> GetAllByIdUnsafe(string id)
	{
		KeeperInnerItem inner;
		if (string.IsNullOrEmpty(id) || !_byId.TryGetValue(id, out inner) || inner.Items.Count == 0)
			return null;
		return inner.Items;
	}

	public List<TItem> FindAll(Predicate<TItem> match)
	{
		return _items.FindAll(match);
	}

	public List<TItem> FindAllFor(Predicate<TItem> match)
	{
		return FindAll(match);
	}

	public IEnumerator<TItem> GetEnumerator()
	{
		return _items.ToList().GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
