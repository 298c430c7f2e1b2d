using System.Collections.Generic;

/// <summary>
/// Chances and random picks for game rules.
/// </summary>
public static class RandomTool
{
	private static readonly System.Random Generator = new System.Random();

	/// <summary>
	/// True with the given chance, from 0 (never) to 1 (always).
	/// </summary>
	public static bool NextBool(float chance)
	{
		return NextSingle() < chance;
	}

	/// <summary>
	/// A number from 0 (included) to 1 (excluded).
	/// </summary>
	public static float NextSingle()
	{
		return (float)Generator.NextDouble();
	}

	/// <summary>
	/// A random element, or the default for an empty list.
	/// </summary>
	public static T NextChoice<T>(IList<T> items)
	{
		return items.Count == 0 ? default(T) : items[Generator.Next(items.Count)];
	}
}
