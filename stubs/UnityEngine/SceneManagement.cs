// Stand-in for the Unity engine's scene manager, not the engine: a load takes effect at the end
// of the frame, when the host unloads the scene's objects and builds the new scene.
namespace UnityEngine.SceneManagement {
	public struct Scene {
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager {
		public static void LoadScene(int sceneBuildIndex) { Host.LoadScene(sceneBuildIndex, null); }
		public static void LoadScene(string sceneName) { Host.LoadScene(-1, sceneName); }
		public static Scene GetActiveScene() { return Host.ActiveScene(); }
	}
}
