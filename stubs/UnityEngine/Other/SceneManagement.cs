// Stands in for Unity's SceneManager and GameObject.scene: scenes are not written, so a load clears the old scene's objects and calls a hook that builds the new scene's objects.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded => name != null;
        public bool IsValid() => name != null;
        public bool Equals(Scene other) => name == other.name;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
        public static bool operator ==(Scene a, Scene b) => a.Equals(b);
        public static bool operator !=(Scene a, Scene b) => !a.Equals(b);
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, List<GameObject>> loaded = new Dictionary<string, List<GameObject>>();
        static Scene active;
        public static Action<string> sceneBuilder;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in Roots()) if (!go.m_DontDestroy) Object.Destroy(go);
                loaded.Clear();
            }
            var before = new HashSet<GameObject>(Roots());
            sceneBuilder?.Invoke(sceneName);
            loaded[sceneName] = Roots().Where(go => !before.Contains(go)).ToList();
            // buildIndex is always -1 here. Unity gives the scene's index in the build settings.
            var scene = new Scene { name = sceneName, buildIndex = -1 };
            if (mode == LoadSceneMode.Single) active = scene;
            sceneLoaded?.Invoke(scene, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // The load finishes before this returns, along with the sceneLoaded call. Unity
            // completes the load in a later frame.
            LoadScene(sceneName, mode);
            return Done();
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            if (!loaded.TryGetValue(sceneName, out var objects)) return null;
            foreach (var go in objects) if (go != null) Object.Destroy(go);
            loaded.Remove(sceneName);
            return Done();
        }

        internal static Scene SceneOf(GameObject go)
        {
            if (go.m_IsAsset) return default;
            var root = go.transform.root.gameObject;
            if (root.m_DontDestroy) return new Scene { name = "DontDestroyOnLoad", buildIndex = -1 };
            foreach (var kv in loaded) if (kv.Value.Contains(root)) return new Scene { name = kv.Key, buildIndex = -1 };
            return active.name != null ? active : new Scene { name = "Main", buildIndex = 0 };
        }

        static AsyncOperation Done() { var op = new AsyncOperation(); op.SetDone(); return op; }
        static IEnumerable<GameObject> Roots() => Object.FindObjectsOfType<GameObject>(true).Where(go => go.transform.parent == null).ToList();
    }
}

namespace UnityEngine
{
    public static class GameObjectSceneExtension
    {
        extension(GameObject go)
        {
            public SceneManagement.Scene scene => SceneManagement.SceneManager.SceneOf(go);
        }
    }
}
