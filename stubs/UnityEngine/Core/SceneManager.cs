// Stand-in for UnityEngine.SceneManagement.SceneManager: scenes are what the host registered by name; loads happen at the end of the frame.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityStandIn;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        sealed class Request
        {
            internal string name;
            internal LoadSceneMode mode;
            internal SceneData unload;
            internal AsyncOperation op;
            internal bool sync;
        }

        static readonly List<(string name, Action build)> registered = new List<(string, Action)>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<Request> requests = new List<Request>();
        internal static readonly SceneData assets = new SceneData { name = "" };
        internal static readonly SceneData dontDestroyOnLoad = new SceneData { name = "DontDestroyOnLoad", loaded = true };
        // Where new objects go: set while a scene or an asset is being built, else the active scene.
        internal static SceneData target, active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        static SceneManager() => Reset();

        internal static void Register(string name, Action build)
        {
            int i = registered.FindIndex(r => r.name == name);
            if (i >= 0) registered[i] = (name, build);
            else registered.Add((name, build));
        }

        public static Scene GetActiveScene() => new Scene(active);
        public static Scene GetSceneByName(string name) => new Scene(loaded.Find(s => s.name == name));

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        // At the end of the current frame, or at once when called outside a frame.
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            requests.Add(new Request { name = sceneName, mode = mode, op = new AsyncOperation(), sync = true });
            if (!Loop.inFrame) Process();
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        // Loads at the end of a frame once allowSceneActivation is true; until then it waits at progress 0.9 and holds the later ones.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            requests.Add(new Request { name = sceneName, mode = mode, op = op });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => Unload(loaded.Find(s => s.name == sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => Unload(loaded.Find(s => s.buildIndex == sceneBuildIndex));
        public static AsyncOperation UnloadSceneAsync(Scene scene) => Unload(scene.isLoaded ? scene.data : null);

        /// <summary>
        /// Unity refuses to unload the last loaded scene, but this stub queues it like any other.
        /// </summary>
        static AsyncOperation Unload(SceneData scene)
        {
            if (scene == null) return null;
            var op = new AsyncOperation();
            requests.Add(new Request { unload = scene, op = op });
            return op;
        }

        internal static void Process()
        {
            bool held = false;
            foreach (Request r in requests.ToArray())
            {
                if (!r.sync && (held || !(r.op.allowSceneActivation || r.unload != null)))
                {
                    held = true;
                    if (r.unload == null) r.op.progress = 0.9f;
                    continue;
                }
                requests.Remove(r);
                if (r.unload != null) Unload(r.unload, false);
                else Load(r.name, r.mode);
                r.op.Complete();
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (SceneData s in loaded.ToArray()) Unload(s, true);
            int index = registered.FindIndex(r => r.name == name);
            var scene = new SceneData { name = name, buildIndex = index, loaded = true };
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single) active = scene;
            // An unregistered name still gives a loaded, empty scene here, whereas Unity logs an
            // error and loads nothing.
            if (index < 0) Debug.Log("Scene '" + name + "' is not registered: it loads empty.");
            else Loop.Deferred<object>(scene, () => { registered[index].build(); return null; });
            sceneLoaded?.Invoke(new Scene(scene), mode);
        }

        static void Unload(SceneData scene, bool replacing)
        {
            foreach (GameObject root in Loop.Roots(scene)) Loop.DestroyNow(root);
            scene.loaded = false;
            loaded.Remove(scene);
            if (active == scene && !replacing) active = loaded.Count > 0 ? loaded[0] : active;
            if (scene.name != "") sceneUnloaded?.Invoke(new Scene(scene));
        }

        // No registered scenes, nothing loaded but an empty untitled scene (whose unloading raises no event), no pending loads, no listeners.
        internal static void Reset()
        {
            registered.Clear();
            loaded.Clear();
            requests.Clear();
            sceneLoaded = null;
            sceneUnloaded = null;
            target = null;
            active = new SceneData { name = "", loaded = true };
            loaded.Add(active);
        }
    }
}
