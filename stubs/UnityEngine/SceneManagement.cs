// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode) and UnityEngine.AsyncOperation, written for this project's callers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        internal string name;
        internal int index;
        internal bool loaded = true;
        internal readonly List<GameObject> roots = new List<GameObject>();
        internal SceneData(string name, int index) { this.name = name; this.index = index; }
    }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        public GameObject[] GetRootGameObjects() => data == null ? new GameObject[0] : data.roots.ToArray();
    }

    public static class SceneManager
    {
        public static string[] buildScenes = new string[0];
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static SceneData active, dontDestroy;
        internal static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<(string name, int index, AsyncOperation op, int frame)> pending = new List<(string, int, AsyncOperation, int)>();

        static SceneManager() => Reset();

        internal static void Reset()
        {
            loaded.Clear();
            pending.Clear();
            dontDestroy = null;
            sceneLoaded = null;
            active = new SceneData("", -1);
            loaded.Add(active);
        }

        internal static SceneData DontDestroyScene()
        {
            if (dontDestroy == null) loaded.Add(dontDestroy = new SceneData("DontDestroyOnLoad", -1));
            return dontDestroy;
        }

        public static Scene GetActiveScene() => new Scene(active);

        public static void LoadScene(string sceneName) => Queue(sceneName, -1, null);
        public static void LoadScene(int sceneBuildIndex) => Queue(null, sceneBuildIndex, null);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Queue(sceneName, -1, new AsyncOperation());
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Queue(null, sceneBuildIndex, new AsyncOperation());

        static AsyncOperation Queue(string name, int index, AsyncOperation op)
        {
            if (name == null)
            {
                if (index < 0 || index >= buildScenes.Length) throw new ArgumentException("Scene with build index " + index + " is not in SceneManager.buildScenes.");
                name = buildScenes[index];
            }
            else index = Array.IndexOf(buildScenes, name);
            // A name missing from buildScenes is still queued, with index -1, and later loads as
            // an empty scene, whereas Unity refuses to load a scene that is not in the build
            // settings.
            pending.Add((name, index, op, Host.serial));
            return op;
        }

        // Sync loads run in the frame they are asked for; an async one is ready (progress 0.9) on the
        // frame after it was asked for and loads once allowSceneActivation is set. Loads run in order.
        internal static void ProcessLoads()
        {
            while (pending.Count > 0)
            {
                var (name, index, op, frame) = pending[0];
                if (op != null)
                {
                    if (frame >= Host.serial) return;
                    op.progress = 0.9f;
                    if (!op.allowSceneActivation) return;
                }
                pending.RemoveAt(0);
                foreach (var s in loaded.ToArray())
                {
                    if (s == dontDestroy) continue;
                    foreach (var r in s.roots.ToArray()) Host.DestroyNow(r);
                    s.loaded = false;
                    loaded.Remove(s);
                }
                active = new SceneData(name, index);
                loaded.Add(active);
                if (op != null) { op.progress = 1f; op.isDone = true; }
                // sceneLoaded always reports Single here because this stub only replaces the whole
                // scene set, whereas Unity's loads also take a LoadSceneMode and can add scenes
                // additively.
                try { sceneLoaded?.Invoke(new Scene(active), LoadSceneMode.Single); }
                catch (Exception x) { Debug.LogException(x); } // logged, and the engine goes on
            }
        }
    }
}
