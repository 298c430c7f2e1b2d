// Stand-in for UnityEngine.SceneManagement (Unity engine). There are no scene files: the start
// registers the root types of each scene; a root with a view file (Resources/Scenes/<Type>.json) is
// built from it, else it is a GameObject carrying that component. LoadScene switches at the end of
// the frame: the current scene's objects end (but DontDestroyOnLoad ones), then the new roots wake.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		private static readonly Dictionary<string, Type[]> scenes = new Dictionary<string, Type[]>();
		private static string _pending;

		public static string activeSceneName { get; private set; }

		/// <summary>The start registers the root objects of a scene, by their component types.</summary>
		public static void RegisterScene(string sceneName, params Type[] roots)
		{
			scenes[sceneName] = roots;
		}

		public static void LoadScene(string sceneName)
		{
			if (!scenes.ContainsKey(sceneName)) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: it is not registered");
			else _pending = sceneName;
		}

		internal static void LoadPending()
		{
			if (_pending == null) return;
			var name = _pending;
			_pending = null;
			PlayerLoop.EndScene();
			activeSceneName = name;
			Debug.Log("Scene loaded: " + name);
			var roots = new List<GameObject>();
			PlayerLoop.Suspended(() =>
			{
				foreach (var type in scenes[name])
				{
					var view = Resources.View("Scenes/" + type.Name);
					GameObject root;
					if (view != null)
					{
						root = Object.Instantiate(view);
						root.name = type.Name;
					}
					else root = new GameObject(type.Name, type);
					roots.Add(root);
				}
			});
			foreach (var root in roots) PlayerLoop.Refresh(root);
		}
	}
}
