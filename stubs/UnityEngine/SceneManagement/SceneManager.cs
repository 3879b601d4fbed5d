// Stand-in for Unity's UnityEngine.SceneManagement: a scene is rebuilt by the builder the host registers
// (EngineHost.SetSceneBuilder).
using UnityEngine.Events;

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name { get; internal set; }
	}

	public enum LoadSceneMode {
		Single,
		Additive
	}

	public static class SceneManager {
		internal static string active = "";

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() => new Scene { name = active };

		// As in Unity, the load happens at the start of the next frame.
		public static void LoadScene(string sceneName) => EngineHost.pendingScene = sceneName;

		internal static void Loaded(string sceneName) {
			active = sceneName;
			sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single);
		}
	}
}
