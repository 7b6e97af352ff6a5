// Stand-in for the Unity engine's scene management (UnityEngine.SceneManagement), written for this project's scripts.
// Scenes are build Actions the host registers with EngineHost.RegisterScene; loads happen at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Scene(int buildIndex, string name) { this.buildIndex = buildIndex; this.name = name; }
        public int buildIndex { get; }
        public string name { get; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => EngineHost.activeScene;

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) =>
            EngineHost.RequestLoad(sceneBuildIndex, null);

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
            EngineHost.RequestLoad(EngineHost.SceneIndex(sceneName), null);

        // progress climbs to 0.9 over a few frames, then the load waits for allowSceneActivation.
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation { progress = 0.1f };
            EngineHost.RequestLoad(sceneBuildIndex, op);
            return op;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(EngineHost.SceneIndex(sceneName));
    }
}
