// Stand-in for Unity's engine: UnityEngine.SceneManagement (scenes from the host's build list, loaded at the end of the frame).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string _name; readonly int _index;
        internal Scene(string name, int index) { _name = name; _index = index; }
        public string name => _name;
        public int buildIndex => _name == null ? -1 : _index;
    }

    public static class SceneManager
    {
        /// <summary>
        /// Stays a default Scene until the engine sets it, so its name is null and buildIndex -1;
        /// Unity's GetActiveScene returns a loaded scene.
        /// </summary>
        internal static Scene active;
        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName)
        {
            var i = Engine.buildList.IndexOf(sceneName);
            if (i < 0 || !Engine.scenes.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            Engine.sceneToLoad = sceneName;
        }
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Engine.buildList.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it is not in the build settings.");
                return;
            }
            LoadScene(Engine.buildList[sceneBuildIndex]);
        }
    }
}
