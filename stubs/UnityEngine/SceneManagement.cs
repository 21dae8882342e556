// Stand-in for the Unity engine's scene management: loading a scene makes it the active one and
// tells the host, which builds it. No object is unloaded.
using System;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public enum LoadSceneMode { Single }

	public static class SceneManager
	{
		internal static Scene active;
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() => active;

		/// <summary>The scene's build index is its place in Host.scenes.</summary>
		public static void LoadScene(string sceneName)
		{
			active = new Scene { name = sceneName, buildIndex = Host.scenes.IndexOf(sceneName) };
			sceneLoaded?.Invoke(active, LoadSceneMode.Single);
		}
	}
}
