// Stand-in for Unity's engine: UnityEngine.SceneManagement (scenes from the host's build list, loaded at the end of the frame).
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly string _name; readonly int _index;
        internal Scene(string name, int index) { _name = name; _index = index; }
        public string name => _name;
        public int buildIndex => _name == null ? -1 : _index;
        public bool isLoaded => _name != null;
        public bool IsValid() => _name != null;
        public string path => _name == null ? "" : "Assets/Scenes/" + _name + ".unity";
        public static bool operator ==(Scene a, Scene b) => a._name == b._name;
        public static bool operator !=(Scene a, Scene b) => a._name != b._name;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => _name?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        internal static Scene active;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static int sceneCount => active.IsValid() ? 1 : 0;
        public static int sceneCountInBuildSettings => Engine.buildList.Count;
        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            var i = Engine.buildList.IndexOf(sceneName);
            if (i < 0) i = Engine.buildList.FindIndex(n => n.EndsWith("/" + sceneName));
            if (i < 0 || !Engine.scenes.ContainsKey(Engine.buildList[i]))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            Engine.sceneToLoad = Engine.buildList[i];
        }
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Engine.buildList.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it is not in the build settings.");
                return;
            }
            LoadScene(Engine.buildList[sceneBuildIndex], mode);
        }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            var op = new AsyncOperation();
            SceneLoadedOnce(() => op.isDone = true);
            return op;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex >= 0 && sceneBuildIndex < Engine.buildList.Count ? Engine.buildList[sceneBuildIndex] : "#" + sceneBuildIndex);
        public static Scene GetSceneByBuildIndex(int i) => i >= 0 && i < Engine.buildList.Count ? new Scene(Engine.buildList[i], i) : default;
        public static Scene GetSceneByName(string n) => Engine.buildList.Contains(n) ? new Scene(n, Engine.buildList.IndexOf(n)) : default;

        static event Action once;
        static void SceneLoadedOnce(Action a) => once += a;
        internal static void RaiseLoaded()
        {
            var o = once; once = null; o?.Invoke();
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
