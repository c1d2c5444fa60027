// Stand-in for UnityEngine.SceneManagement (Unity engine): Scene, LoadSceneMode and SceneManager (active scene,
// sceneLoaded, LoadScene/LoadSceneAsync), backed by EngineHost's scene loading.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene
	{
		internal Scene(string name, int buildIndex)
		{
			this.name = name;
			this.buildIndex = buildIndex;
		}

		public string name { get; }
		public int buildIndex { get; }
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() => new Scene(EngineHost.activeScene, EngineHost.BuildScenes.IndexOf(EngineHost.activeScene));

		public static void LoadScene(string sceneName) => EngineHost.RequestLoad(sceneName);

		public static AsyncOperation LoadSceneAsync(string sceneName) => EngineHost.RequestLoadAsync(sceneName);

		internal static void RaiseSceneLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);

		internal static void Clear() => sceneLoaded = null;
	}
}
