// Stand-in for the Unity player loop (Unity engine): the scene's objects, Awake/OnEnable/Start/
// Update/LateUpdate/OnDisable/OnDestroy and the application messages found by name like Unity does,
// coroutines, Invoke, deferred Destroy and scene switches. The start (Player) drives it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		private sealed class Scheduled
		{
			public MonoBehaviour Owner;
			public string Method;
			public Action Action;
			public float At;
			public float Repeat;
		}

		private static readonly List<GameObject> sceneObjects = new List<GameObject>();
		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<Scheduled> scheduled = new List<Scheduled>();
		private static readonly List<Object> destroyQueue = new List<Object>();
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		private static int _suspended;

		/// <summary>While set, new GameObjects belong to a loaded asset (a prefab or view), not to the scene.</summary>
		internal static bool BuildingAsset;
		public static bool QuitRequested { get; internal set; }
		public static int Frame { get; private set; }

		internal static void Register(GameObject go)
		{
			if (!go.asset) sceneObjects.Add(go);
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			return sceneObjects.Where(go => !go.destroyed).ToArray();
		}

		/// <summary>Runs <paramref name="build"/> without messages, then wakes what it made.</summary>
		internal static void Suspended(Action build)
		{
			_suspended++;
			try { build(); }
			finally { _suspended--; }
		}

		internal static void Refresh(GameObject root)
		{
			if (_suspended > 0 || root.asset) return;
			foreach (var go in root.Subtree(true).ToArray())
				foreach (var component in go.components.ToArray())
					Sync(component);
		}

		internal static void Sync(Component component)
		{
			var mb = component as MonoBehaviour;
			if (mb == null || _suspended > 0) return;
			var go = mb.gameObject;
			if (go.asset || mb.destroyed) return;
			if (go.activeInHierarchy && !mb.awoken)
			{
				mb.awoken = true;
				behaviours.Add(mb);
				Send(mb, "Awake");
			}
			var shouldLive = mb.awoken && !mb.destroyed && mb.enabled && go.activeInHierarchy;
			if (shouldLive && !mb.live)
			{
				mb.live = true;
				Send(mb, "OnEnable");
			}
			else if (!shouldLive && mb.live)
			{
				mb.live = false;
				Send(mb, "OnDisable");
			}
			if (!go.activeInHierarchy) StopCoroutines(mb, c => true);
		}

		internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			var key = type.FullName + "." + name + "/" + parameterCount;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount);
			methods[key] = found;
			return found;
		}

		/// <summary>Calls a message by name, as Unity does; an exception is logged and the loop goes on.</summary>
		internal static void Send(MonoBehaviour target, string message, params object[] args)
		{
			var method = FindMethod(target.GetType(), message, args.Length);
			if (method == null) return;
			try
			{
				var result = method.Invoke(target, args.Length == 0 ? null : args);
				var routine = result as IEnumerator;
				if (routine != null) target.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var coroutine = new Coroutine(owner, routine);
			coroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		private static void Step(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext())
				{
					Finish(c);
					return;
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				Finish(c);
				return;
			}
			var current = c.routine.Current;
			c.yieldedFrame = Frame;
			c.wait = current;
			var wait = current as WaitForSeconds;
			if (wait != null) c.resumeAt = Time.time + wait.seconds;
			var nested = current as IEnumerator;
			if (nested != null && !(current is CustomYieldInstruction)) c.wait = StartCoroutine(c.owner, nested);
		}

		private static void Finish(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
		}

		private static bool Ready(Coroutine c, bool endOfFrame)
		{
			if (c.wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (c.wait is WaitForSeconds) return Time.time >= c.resumeAt;
			var nested = c.wait as Coroutine;
			if (nested != null) return nested.done;
			var custom = c.wait as CustomYieldInstruction;
			if (custom != null) return !custom.keepWaiting;
			return c.yieldedFrame < Frame;
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToArray())
				if (!c.done && Ready(c, endOfFrame)) Step(c);
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToArray())
				Finish(c);
		}

		// ---- Invoke ----

		internal static void Schedule(MonoBehaviour owner, string method, float time, float repeat)
		{
			scheduled.Add(new Scheduled { Owner = owner, Method = method, At = Time.time + time, Repeat = repeat });
		}

		internal static void After(float time, Action action)
		{
			scheduled.Add(new Scheduled { Action = action, At = Time.time + time, Repeat = -1f });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			scheduled.RemoveAll(s => s.Owner == (object)owner && (method == null || s.Method == method));
		}

		private static void RunScheduled()
		{
			foreach (var s in scheduled.Where(s => s.At <= Time.time).ToArray())
			{
				if (s.Repeat > 0f) s.At += s.Repeat;
				else scheduled.Remove(s);
				if (s.Action != null) s.Action();
				else if (s.Owner.destroyed) scheduled.Remove(s);
				else Send(s.Owner, s.Method);
			}
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object obj)
		{
			if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			var go = obj as GameObject;
			var component = obj as Component;
			if (go != null)
			{
				var all = go.Subtree(true).ToArray();
				foreach (var g in all) DisableAll(g);
				go.transform.Detach();
				foreach (var g in all)
				{
					foreach (var c in g.components) EndComponent(c);
					g.destroyed = true;
					sceneObjects.Remove(g);
				}
			}
			else if (component != null && !(component is Transform))
			{
				if (component is MonoBehaviour && ((MonoBehaviour)component).live) Send((MonoBehaviour)component, "OnDisable");
				EndComponent(component);
				component.gameObject.components.Remove(component);
			}
			else if (component == null)
			{
				obj.destroyed = true;
			}
		}

		private static void DisableAll(GameObject go)
		{
			foreach (var c in go.components.OfType<MonoBehaviour>().ToArray())
				if (c.live)
				{
					c.live = false;
					Send(c, "OnDisable");
				}
		}

		private static void EndComponent(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb != null)
			{
				StopCoroutines(mb, x => true);
				CancelInvokes(mb, null);
				if (mb.awoken) Send(mb, "OnDestroy");
				behaviours.Remove(mb);
			}
			c.destroyed = true;
		}

		// ---- the loop ----

		/// <summary>Runs one frame: Start, Update, Invoke, coroutines, LateUpdate, end of frame.</summary>
		public static void RunFrame()
		{
			Frame++;
			Time.BeginFrame();
			foreach (var mb in behaviours.ToArray())
				if (mb.live && !mb.started)
				{
					mb.started = true;
					Send(mb, "Start");
				}
			foreach (var mb in behaviours.ToArray())
				if (mb.live && mb.started)
				{
					// FixedUpdate runs once per frame, just before Update, where Unity runs it on
					// its own fixed timestep, zero or more times in a frame.
					Send(mb, "FixedUpdate");
					Send(mb, "Update");
				}
			RunScheduled();
			RunCoroutines(false);
			foreach (var mb in behaviours.ToArray())
				if (mb.live && mb.started) Send(mb, "LateUpdate");
			RunCoroutines(true);
			while (destroyQueue.Count > 0)
			{
				var obj = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(obj);
			}
			SceneManagement.SceneManager.LoadPending();
			Input.EndFrame();
		}

		/// <summary>Runs frames for the given wall-clock seconds, at about 60 frames a second.</summary>
		public static void Run(float seconds)
		{
			var end = Time.realtimeSinceStartup + seconds;
			do
			{
				RunFrame();
				Thread.Sleep(15);
			}
			while (Time.realtimeSinceStartup < end && !QuitRequested);
		}

		/// <summary>The application goes to the background (true) or comes back (false).</summary>
		public static void Pause(bool paused)
		{
			foreach (var mb in behaviours.ToArray())
				if (mb.awoken && !mb.destroyed) Send(mb, "OnApplicationPause", paused);
		}

		/// <summary>The application ends: OnApplicationQuit, then PlayerPrefs are written.</summary>
		public static void Quit()
		{
			foreach (var mb in behaviours.ToArray())
				if (mb.awoken && !mb.destroyed) Send(mb, "OnApplicationQuit");
			PlayerPrefs.Save();
		}

		/// <summary>Ends every scene object but those kept with DontDestroyOnLoad.</summary>
		internal static void EndScene()
		{
			foreach (var go in SceneObjects().Where(g => g.transform.parent == null && !g.keepOnLoad).ToArray())
				DestroyNow(go);
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal object wait;
		internal int yieldedFrame;
		internal float resumeAt;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		private readonly Func<bool> _predicate;

		public WaitWhile(Func<bool> predicate)
		{
			_predicate = predicate;
		}

		public override bool keepWaiting { get { return _predicate(); } }
	}
}
