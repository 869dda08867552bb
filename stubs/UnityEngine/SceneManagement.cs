// A stand-in for the Unity engine (scene loading), not the engine.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static Scene _active = new Scene { name = "Level" };

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => _active;

        /// <summary>Unloads the scene's objects but those kept by DontDestroyOnLoad, then reports the new scene loaded.</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (var go in Engine.SceneObjects().Where(go => go.transform.parent == null && !go._dontDestroy))
                Engine.DestroyNow(go);
            _active = new Scene { name = sceneName };
            sceneLoaded?.Invoke(_active, LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
