using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// One game, started the way the start starts it (a guest's new game, PreGameScene to Main), driven
/// with the start's commands.
/// </summary>
public static class Play
{
	private static StringWriter _out;

	public static void Begin()
	{
		if (_out != null) return;
		Program.Output = _out = new StringWriter();
		Program.Start(new[] { "--data", Application.dataPath, "--persistent", Application.persistentDataPath, "--device", "test-device" });
		Do("call PreGameScene.NoClicked", "frames 3", "call WhiteOut.WhiteOutEnded", "frames 10");
		FirstScreen = Do("screen");
		FirstTutorialStep = Tutorial.Instance.ActiveStep;
	}

	/// <summary>What the new game showed first, and the tutorial step it was on.</summary>
	public static string FirstScreen;
	public static TutorialStep FirstTutorialStep;

	/// <summary>Runs commands; returns what they printed.</summary>
	public static string Do(params string[] commands)
	{
		Begin();
		_out.GetStringBuilder().Clear();
		foreach (var command in commands) Program.Run(command);
		return _out.ToString();
	}

	public static float Count(string id)
	{
		return InventoryBridge.Instance.GetCountOf(id);
	}

	/// <summary>Sets counts in the running game's inventory.</summary>
	public static void Give(params object[] idsAndCounts)
	{
		Begin();
		for (int i = 0; i < idsAndCounts.Length; i += 2)
		{
			var id = (string)idsAndCounts[i];
			InventoryBridge.Instance.AddToInventory(id, System.Convert.ToSingle(idsAndCounts[i + 1]) - Count(id));
		}
	}

	/// <summary>Back on the main screen: an age advancement panel is confirmed.</summary>
	public static void Home()
	{
		Begin();
		if (!NavigationPanel.Instance.gameObject.activeInHierarchy) Do("call QuestsWindow.OnAgeOkayButtonClicked", "frames 2");
	}

	/// <summary>Opens a tab with its navigation button, and the hint of the cell showing that modification.</summary>
	public static void OpenCell(string tab, string handler, string modificationId)
	{
		Home();
		Do("call NavigationPanel." + handler + " UIRoot/NavigationPanel/" + tab, "frames 2");
		var cell = Object.FindObjectsOfType<OpenHintCellButton>().First(b =>
			b.GetComponents<IQueryObjectSetter>().Any(s => s.GetResultObject() is Modification && ((Modification)s.GetResultObject()).Id == modificationId));
		cell.name = "cell-" + modificationId;
		Do("call OpenHintCellButton@" + PathOf(cell.transform) + ".OnButtonClick", "frames 3");
		cell.GetComponentInParent<ModificatorsPackCtrl>().GetComponentInChildren<HintPanelController>().name = "hint-" + modificationId;
	}

	/// <summary>Names the newest active T (a popup just shown), for the commands that follow.</summary>
	public static string Newest<T>(string name) where T : Component
	{
		Object.FindObjectsOfType<T>().Last().name = name;
		return typeof(T).Name + "@" + name;
	}

	public static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}
}
