/*
 * Main calls Start once, then hands each line of standard input to Run. Run skips blank lines and
 * lines starting with '#', and turns any exception into an "error:" line, so a bad command never
 * ends the session. Command dispatches on the first word, and most commands run one frame
 * afterwards so the scene reflects the change. Find, Call and Convert use reflection to resolve
 * components by hierarchy path or by name. Screen prints the texts and controls of the active
 * hierarchy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: plays the Unity player's part. It sets the application's paths and ids, registers the
/// game server stand-in and the scenes' root objects, loads the first scene and runs the player loop,
/// reading one command a line from standard input (see README). Logs go to standard error,
/// command output to standard output.
/// </summary>
public static class Program
{
	/// <summary>
	/// Maps each scene name to the type names of its root objects. Each name is looked up in the
	/// game assembly first, then in the assembly of Analytics.Flurry.
	/// </summary>
	private static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
	{
		{ "PreGameScene", new[] { "PreGameScene" } },
		{ "Intro_8_26", new[] { "WhiteOut", "IntroOverlay" } },
		// UIRoot is the canvas: its view holds NavigationPanel, TopBar, ModificationPanelBehaviour with the
		// windows, QuestsWindow, PopupsController, OverlayControl, WhiteOutCanvas and MainBackgroundController.
		{ "Main", new[] { "Timer", "UIRoot", "AppAudioSource", "AutoFunctionsBehaviour", "Trader", "MerchantManager",
			"Purchaser", "FacebookService", "GooglePlusService", "MatService", "Analytics.Flurry", "CrashReporter", "App", "TapjoyService" } },
		{ "DevelopScene", new[] { "DevelopScene" } },
	};

	/// <summary>Where command output goes.</summary>
	public static TextWriter Output = Console.Out;

	public static int Main(string[] args)
	{
		Start(args);
		string line;
		// The loop ends on a quit request, at end of input, or when a "quit" command makes Run
		// return false; PlayerLoop.Quit runs in every case.
		while (!PlayerLoop.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (!Run(line)) break;
		}
		PlayerLoop.Quit();
		return 0;
	}

	/// <summary>Applies the settings, registers the server and the scenes, and loads the first scene.</summary>
	public static void Start(string[] args)
	{
		Application.dataPath = Setting(args, "data", "GAME_DATA", FindDataFolder());
		Application.persistentDataPath = Setting(args, "persistent", "GAME_PERSISTENT", Path.Combine(Path.GetTempPath(), "idle-civilization"));
		SystemInfo.deviceUniqueIdentifier = Setting(args, "device", "GAME_DEVICE_ID", "device-1");
		Social.accountId = Setting(args, "user", "GAME_USER_ID", null);
		Facebook.Unity.FB.AccountUserId = Setting(args, "facebook", "GAME_FACEBOOK_ID", null);
		var firstScene = Setting(args, "scene", "GAME_SCENE", "PreGameScene");

		GameServer.Start();
		var game = typeof(App).Assembly;
		foreach (var scene in Scenes)
			SceneManager.RegisterScene(scene.Key, scene.Value.Select(n => game.GetType(n) ?? typeof(Analytics.Flurry).Assembly.GetType(n)).ToArray());

		SceneManager.LoadScene(firstScene);
		// One frame runs before any command is read, so the first scene has stepped once.
		PlayerLoop.RunFrame();
	}

	/// <summary>Runs one command line; false when it asks to quit.</summary>
	public static bool Run(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return true;
		try
		{
			return Command(line);
		}
		catch (Exception e)
		{
			// Reflection wraps a thrown exception in TargetInvocationException; unwrapping it
			// reports the invoked method's own message.
			var error = e is TargetInvocationException ? e.InnerException : e;
			Output.WriteLine("error: " + error.Message);
			Debug.LogException(error);
			return true;
		}
	}

	private static string Setting(string[] args, string name, string environment, string fallback)
	{
		// A command-line value wins, then the environment variable, then the fallback. For
		// example, with args "--scene Main" the scene is "Main", while a trailing "--scene" with
		// no value falls through to GAME_SCENE.
		var i = Array.IndexOf(args, "--" + name);
		if (i >= 0 && i + 1 < args.Length) return args[i + 1];
		return Environment.GetEnvironmentVariable(environment) ?? fallback;
	}

	private static string FindDataFolder()
	{
		// Walks up from the current directory to the first folder that holds
		// 003_JsonDotNet/StreamingAssets. If none is found, the relative path is returned.
		for (var dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
			if (Directory.Exists(Path.Combine(dir.FullName, "003_JsonDotNet", "StreamingAssets")))
				return Path.Combine(dir.FullName, "003_JsonDotNet");
		return "003_JsonDotNet";
	}

	private static bool Command(string line)
	{
		// Splits only at the first space: "type Name hello world" gives the command "type" and the
		// rest "Name hello world".
		var parts = line.Split(new[] { ' ' }, 2);
		var rest = parts.Length > 1 ? parts[1].Trim() : "";
		switch (parts[0])
		{
			case "wait": PlayerLoop.Run(float.Parse(rest, CultureInfo.InvariantCulture)); break;
			case "frames": for (var i = 0; i < int.Parse(rest); i++) PlayerLoop.RunFrame(); break;
			case "tap": Find<Button>(rest).Click(); PlayerLoop.RunFrame(); break;
			// The last word is the state, and any word other than "on" turns the toggle off. The
			// words before it form the path, so this path may contain spaces.
			case "toggle":
				var t = rest.Split(' ');
				Find<Toggle>(string.Join(" ", t.Take(t.Length - 1))).isOn = t.Last() == "on";
				PlayerLoop.RunFrame();
				break;
			case "type":
				// The first word is the field's path and everything after it is the typed text,
				// empty when there is none.
				var space = rest.IndexOf(' ');
				Find<InputField>(space < 0 ? rest : rest.Substring(0, space)).Type(space < 0 ? "" : rest.Substring(space + 1));
				PlayerLoop.RunFrame();
				break;
			case "key": Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); PlayerLoop.RunFrame(); break;
			case "call": Call(rest); PlayerLoop.RunFrame(); break;
			case "screen": Screen(); break;
			// Pause runs no frame; resume runs one at once.
			case "pause": PlayerLoop.Pause(true); break;
			case "resume": PlayerLoop.Pause(false); PlayerLoop.RunFrame(); break;
			case "quit": return false;
			default: Output.WriteLine("unknown command: " + parts[0]); break;
		}
		return true;
	}

	private static string PathOf(Transform t)
	{
		// Joins names from the root down with "/", for example "UIRoot/TopBar/Coins".
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	/// <summary>The active component at that hierarchy path, or on the one object with that name.</summary>
	private static T Find<T>(string path) where T : Component
	{
		var all = UnityEngine.Object.FindObjectsOfType<T>();
		// A "#n" suffix picks the n-th match, counted from zero, among objects whose path or name
		// equals the prefix. For example, "Button#1" is the second one. A '#' at position 0 is not
		// read as an index.
		var hash = path.LastIndexOf('#');
		if (hash > 0)
		{
			var index = int.Parse(path.Substring(hash + 1));
			var prefix = path.Substring(0, hash);
			return all.Where(c => PathOf(c.transform) == prefix || c.name == prefix).ElementAt(index);
		}
		var found = all.Where(c => PathOf(c.transform) == path).ToArray();
		// An exact path match is preferred. Only when there is none does a name or path-suffix
		// match count.
		if (found.Length == 0) found = all.Where(c => c.name == path || PathOf(c.transform).EndsWith("/" + path)).ToArray();
		// Zero matches and several matches both throw, reporting the count.
		if (found.Length != 1) throw new ArgumentException(found.Length + " active " + typeof(T).Name + " at " + path);
		return found[0];
	}

	private static void Call(string text)
	{
		var words = text.Split(' ');
		var target = words[0];
		// The last dot separates type from method, so namespaced types such as
		// "Analytics.Flurry.Method" still resolve. An "@Object" part then narrows the type to a
		// named object.
		var dot = target.LastIndexOf('.');
		var typeName = target.Substring(0, dot);
		var methodName = target.Substring(dot + 1);
		string objectName = null;
		if (typeName.Contains("@"))
		{
			objectName = typeName.Substring(typeName.IndexOf('@') + 1);
			typeName = typeName.Substring(0, typeName.IndexOf('@'));
		}
		// Tries the full name in the game assembly, then the first Component type with that simple
		// name in any loaded assembly.
		var type = typeof(App).Assembly.GetType(typeName)
			?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t))
			?? throw new ArgumentException("no type " + typeName);
		// An object name containing '#' resolves one transform through Find. Otherwise every
		// active component of the type whose name or path matches is a candidate, and the first
		// one is called.
		var candidates = objectName != null && objectName.Contains("#") ? new[] { Find<Transform>(objectName).GetComponent(type) }
			: UnityEngine.Object.FindObjectsOfType(type).Cast<Component>()
			.Where(c => objectName == null || c.name == objectName || PathOf(c.transform) == objectName).ToArray();
		if (candidates.Length == 0) throw new ArgumentException("no active " + typeName + (objectName == null ? "" : "@" + objectName));
		var args = words.Skip(1).ToArray();
		// Overloads are chosen only by name and parameter count, and the first match wins.
		// Arguments are space-separated words, so none can contain a space.
		var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
			.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length)
			?? throw new ArgumentException("no public " + typeName + "." + methodName + " taking " + args.Length);
		var values = method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
		var result = method.Invoke(candidates[0], values);
		// A non-void result is printed as "Method -> value".
		if (method.ReturnType != typeof(void)) Output.WriteLine(methodName + " -> " + result);
	}

	private static object Convert(string text, Type type)
	{
		// Enums parse case-insensitively, and Component parameters are read as hierarchy paths.
		// Other types use ChangeType with the invariant culture, so "1.5" converts to a float.
		if (type.IsEnum) return Enum.Parse(type, text, true);
		if (typeof(Component).IsAssignableFrom(type)) return Find<Transform>(text).GetComponent(type);
		return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	private static void Screen()
	{
		foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
			Print(root);
		// "--" marks the end of one screen dump.
		Output.WriteLine("--");
	}

	private static void Print(Transform t)
	{
		// An object with activeSelf false is skipped together with its whole subtree.
		if (!t.gameObject.activeSelf) return;
		var path = PathOf(t);
		foreach (var text in t.GetComponents<Text>())
			if (text.enabled && !string.IsNullOrEmpty(text.text)) Output.WriteLine(path + ": \"" + text.text + "\"");
		foreach (var button in t.GetComponents<Button>())
			Output.WriteLine(path + " [button" + (button.interactable ? "" : ", off") + "]");
		foreach (var toggle in t.GetComponents<Toggle>())
			Output.WriteLine(path + " [toggle " + (toggle.isOn ? "on" : "off") + "]");
		foreach (var input in t.GetComponents<InputField>())
			Output.WriteLine(path + " [input \"" + input.text + "\"]");
		foreach (Transform child in t)
			Print(child);
	}
}
