using UnityEngine;

namespace UnityGame.Core
{
    /// <summary>
    /// One live component per type: Instance is the cached object, or the one found in the scene
    /// once the cached one is gone (destroyed with its scene).
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _Instance;

        public static T Instance
        {
            get
            {
                if (!_Instance)
                {
                    _Instance = FindObjectOfType<T>();
                }
                return _Instance;
            }
        }
    }
}
