// Stand-in for UnityEngine.SceneManagement (Unity engine): Scene, LoadSceneMode and SceneManager (active scene,
// sceneLoaded), backed by EngineHost's scene loading.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single
	}

	public struct Scene
	{
		internal Scene(string name)
		{
			this.name = name;
		}

		public string name { get; }
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() => new Scene(EngineHost.activeScene);

		internal static void RaiseSceneLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);

		internal static void Clear() => sceneLoaded = null;
	}
}
