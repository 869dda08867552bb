using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Utils
{
    /// <summary>
    /// Scene-wide single instance of T: the one in the scene if there is one, else a new one on
    /// its own GameObject that survives scene loads. Once found, the same reference is kept, so a
    /// destroyed instance then reads as null.
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (ReferenceEquals(_instance, null))
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                        DontDestroyOnLoad(_instance.gameObject);
                    }
                }

                return _instance;
            }
        }
    }
}
