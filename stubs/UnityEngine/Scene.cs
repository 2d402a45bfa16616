// Stand-in for the Unity engine (a host program, not rebuilt): UnityEngine.SceneManagement. A scene is the builder
// that start/ or a test registered with EngineHost.RegisterScene; loading happens at the start of the next frame.
namespace UnityEngine.SceneManagement {
	public struct Scene {
		public int buildIndex { get; internal set; }
		public string name { get; internal set; }
	}

	public static class SceneManager {
		public static Scene GetActiveScene() { return new Scene { buildIndex = EngineHost.sceneIndex, name = EngineHost.sceneName }; }
		public static void LoadScene(int sceneBuildIndex) { EngineHost.RequestScene(sceneBuildIndex, null); }
		public static void LoadScene(string sceneName) { EngineHost.RequestScene(-1, sceneName); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return EngineHost.RequestScene(-1, sceneName); }
	}
}
