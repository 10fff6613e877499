// Stand-in for Unity's UnityEngine.SceneManagement: the active scene and the sceneLoaded event (the host builds the scene's objects).
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		static Scene ms_ActiveScene;
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return ms_ActiveScene; }

		// Makes the scene active and tells the listeners it has loaded
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
		{
			ms_ActiveScene = new Scene { buildIndex = sceneBuildIndex };
			if (sceneLoaded != null) sceneLoaded(ms_ActiveScene, mode);
		}
	}
}
