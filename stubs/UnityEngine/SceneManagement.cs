// Stand-in for Unity: scenes by name. Loading a scene destroys every object not kept by
// DontDestroyOnLoad and raises sceneLoaded, where the host builds the scene.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public sealed class AsyncOperation
    {
        internal string sceneName;

        /// <summary>While false the scene waits; once true it loads at the end of the frame.</summary>
        public bool allowSceneActivation = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }

        public GameObject[] GetRootGameObjects()
        {
            return PlayerLoop.objects.FindAll(go => go.transform.parent == null).ToArray();
        }
    }

    public static class SceneManager
    {
        static Scene active;
        static readonly List<AsyncOperation> pending = new List<AsyncOperation>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName)
        {
            foreach (GameObject go in GetActiveScene().GetRootGameObjects())
            {
                if (!go.kept) PlayerLoop.DestroyNow(go);
            }
            active = new Scene { name = sceneName };
            Debug.Log("[scene] " + sceneName);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation { sceneName = sceneName };
            pending.Add(operation);
            return operation;
        }

        internal static void ActivatePending()
        {
            AsyncOperation ready = pending.Find(o => o.allowSceneActivation);
            if (ready == null) return;
            pending.Remove(ready);
            LoadScene(ready.sceneName);
        }

        internal static void Reset()
        {
            active = new Scene { name = string.Empty };
            pending.Clear();
            sceneLoaded = null;
        }
    }
}
