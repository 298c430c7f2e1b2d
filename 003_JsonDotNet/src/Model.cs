using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

/// <summary>
/// Loads the keepers and answers the UI queries over them.
/// </summary>
public class Model : CharpSingleton<Model>
{
	public UnityEvent OnInited = new UnityEvent();

	/// <summary>
	/// Every keeper type of the game, by its name.
	/// </summary>
	private static readonly Type[] KeeperTypes = typeof(Model).Assembly.GetTypes()
		.Where(t => !t.IsAbstract && t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(Keeper<,>))
		.ToArray();

	/// <summary>
	/// Each keeper loads itself when first reached; this reaches them all, then raises OnInited.
	/// </summary>
	public void InitKeepers()
	{
		foreach (var type in KeeperTypes)
			GetKeeper(type);

		OnInited.Invoke();
	}

	private static IEnumerable GetKeeper(Type keeperType)
	{
		return (IEnumerable)typeof(CharpSingleton<>).MakeGenericType(keeperType).GetProperty("Instance").GetValue(null, null);
	}

	/// <summary>
	/// Selects the items of the query's keeper whose Attribute compares with Value under the
	/// ConditionMode, and hands them to the callback; an unknown keeper or attribute gives an Error.
	/// </summary>
	public void ProcUiQuery(UIQuery query, UIPresenter initiator, Action<UIQueryResult> callback)
	{
		var result = new UIQueryResult { Initiator = initiator };
		var keeperType = KeeperTypes.FirstOrDefault(t => t.Name == query.KeeperName);

		if (keeperType == null)
		{
			result.Error = "Unknown keeper " + query.KeeperName;
		}
		else
		{
			foreach (var item in GetKeeper(keeperType))
			{
				var member = (MemberInfo)item.GetType().GetField(query.Attribute) ?? item.GetType().GetProperty(query.Attribute);
				if (member == null)
				{
					result.Error = "Unknown attribute " + query.Attribute + " of " + query.KeeperName;
					result.Items.Clear();
					break;
				}

				var value = member is FieldInfo ? ((FieldInfo)member).GetValue(item) : ((PropertyInfo)member).GetValue(item, null);
				if (Matches(value, query.ConditionMode, query.Value))
					result.Add(item);
			}
		}

		callback(result);
	}

	private static bool Matches(object value, RuleConditionMode mode, string expected)
	{
		var text = Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
		float number, limit;
		switch (mode)
		{
			case RuleConditionMode.If:
				return value is bool ? (bool)value : text.Length > 0;
			case RuleConditionMode.IfNot:
				return value is bool ? !(bool)value : text.Length == 0;
			case RuleConditionMode.Greater:
				return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number)
					&& float.TryParse(expected, NumberStyles.Float, CultureInfo.InvariantCulture, out limit) && number > limit;
			case RuleConditionMode.Less:
				return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number)
					&& float.TryParse(expected, NumberStyles.Float, CultureInfo.InvariantCulture, out limit) && number < limit;
			case RuleConditionMode.NotEqual:
				return text != expected;
			default:
				return text == expected;
		}
	}
}
