using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine.SceneManagement;

namespace PoolPartyPanic.Assets.Scripts.Manager
{
    /// <summary>
    /// Holds the current level's SceneConfig and passes on the engine's scene-loaded signal.
    /// </summary>
    public class SceneManager : MonoSingleton<SceneManager>
    {
        /// <summary>
        /// Level loaded event is fired whenever the engine has loaded a scene.
        /// </summary>
        public event OnLevelLoadedEventHandler OnLevelLoadedEvent;
        public delegate void OnLevelLoadedEventHandler();

        public SceneConfig CurrentSceneInfo { get; set; }

        private void Awake()
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
        }

        private void OnDestroy()
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (OnLevelLoadedEvent != null)
            {
                OnLevelLoadedEvent();
            }
        }
    }
}
