// Stand-in for UnityEngine.SceneManagement: scenes are not written, so a load gives an empty scene;
// objects marked DontDestroyOnLoad stay, the rest of the old scene is destroyed, sceneLoaded is raised.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly int handle;
        internal Scene(int handle) { this.handle = handle; }
        public string name => SceneManager.NameOf(handle);
        /// <summary>
        /// Here this is the internal handle, counting up from 1 with each load; Unity gives the
        /// build-settings index, or -1.
        /// </summary>
        public int buildIndex => handle;
        public GameObject[] GetRootGameObjects() { var h = handle; return GameObject.Roots.Where(g => g.sceneHandle == h).ToArray(); }
    }

    public static class SceneManager
    {
        internal const int DontDestroyHandle = -1;
        static int nextHandle = 1;
        internal static int ActiveHandle { get; private set; } = 1;
        static readonly Dictionary<int, string> names = new Dictionary<int, string> { { 1, "Main" }, { DontDestroyHandle, "DontDestroyOnLoad" } };
        static readonly List<(string name, AsyncOperation op)> pending = new List<(string, AsyncOperation)>();

        public static event System.Action<Scene, LoadSceneMode> sceneLoaded;
        internal static string NameOf(int h) => names.TryGetValue(h, out var n) ? n : "";
        public static Scene GetActiveScene() => new Scene(ActiveHandle);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            var handle = ++nextHandle;
            names[handle] = sceneName;
            if (mode == LoadSceneMode.Single)
            {
                foreach (var root in GameObject.Roots.Where(g => g.sceneHandle != DontDestroyHandle).ToArray())
                    Object.DestroyNow(root);
                ActiveHandle = handle;
            }
            Debug.Log("LoadScene " + sceneName);
            sceneLoaded?.Invoke(new Scene(handle), mode);
        }

        /// <summary>The scene is loaded at the start of the next frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        /// <summary>
        /// The mode is not stored: ProcessPending always loads in Single mode, unlike Unity.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            pending.Add((sceneName, op));
            return op;
        }

        internal static void ProcessPending()
        {
            foreach (var p in pending.ToArray())
            {
                pending.Remove(p);
                LoadScene(p.name);
                p.op.Complete();
            }
        }
    }
}
