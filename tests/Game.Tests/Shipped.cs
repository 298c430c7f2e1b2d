using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Points the engine stand-in at the shipped game data and a fresh persistent folder, and gives
/// each test an inventory holding only what it adds.
/// </summary>
public static class Shipped
{
	[ModuleInitializer]
	internal static void BeforeAnyTest()
	{
		var dir = new DirectoryInfo(AppContext.BaseDirectory);
		while (!File.Exists(Path.Combine(dir.FullName, "Game.slnx")))
			dir = dir.Parent;
		Application.dataPath = Path.Combine(dir.FullName, "003_JsonDotNet");
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	}

	/// <summary>An empty inventory, then the given counts.</summary>
	public static void Inventory(params object[] idsAndCounts)
	{
		InventoryKeeper.Instance.Clear();
		for (int i = 0; i < idsAndCounts.Length; i += 2)
			InventoryBridge.Instance.AddToInventory((string)idsAndCounts[i], Convert.ToSingle(idsAndCounts[i + 1]));
	}
}

/// <summary>A test that changes the inventory and gives it back afterwards, so a game played by other tests goes on.</summary>
public abstract class InventoryTest : IDisposable
{
	private readonly string _saved = InventoryKeeper.Instance.SaveDataToJson();

	public void Dispose()
	{
		InventoryKeeper.Instance.LoadFromJson(_saved);
	}
}
