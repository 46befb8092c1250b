// Stand-in for Unity's UnityEngine.SceneManagement: scenes are built by the host's registered builders, not loaded from files.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		internal static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		private static Scene _active = new Scene { name = "" };

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() => _active;

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => load(sceneName, mode);

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			var op = new AsyncOperation { _activate = () => load(sceneName, mode) };
			Headless._operations.Add(op);
			return op;
		}

		// Unloads the roots of the previous scene (not DontDestroyOnLoad ones), then creates the new scene's roots.
		private static void load(string sceneName, LoadSceneMode mode)
		{
			if (!_scenes.TryGetValue(sceneName, out Action build))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			if (mode == LoadSceneMode.Single)
				foreach (GameObject root in Headless.roots())
					if (!root._dontDestroy) Headless.destroyNow(root);
			_active = new Scene { name = sceneName };
			build();
			sceneLoaded?.Invoke(_active, mode);
		}
	}
}
