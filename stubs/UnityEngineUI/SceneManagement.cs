// Stand-in for Unity's UnityEngine.SceneManagement: the sceneLoaded event (the host builds the scene's objects, no scene is loaded).
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single }

	public struct Scene
	{
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
	}
}
