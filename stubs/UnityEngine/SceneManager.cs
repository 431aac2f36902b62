// Stand-in for Unity's SceneManager: scenes are built by the host (Host.AddScene) and loaded at the end of a frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return Host.activeScene;
        }

        public static void LoadScene(string sceneName)
        {
            Host.RequestLoad(Host.SceneIndex(sceneName), sceneName);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Host.RequestLoad(sceneBuildIndex, sceneBuildIndex.ToString());
        }
    }
}
