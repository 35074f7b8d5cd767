/*
 * Generic base class for components that should exist once per scene. Instance returns a cached
 * object; on first access it searches the scene and, if none is found, creates a new GameObject
 * carrying T. The lookup runs under a lock. OnDestroy clears the cache, so the next access
 * searches again. Subclasses can set m_DontDestroyOnLoad so the object survives scene loads.
 */
using UnityEngine;

namespace DorreMex.Framework.PatternsAndStructures
{
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        /// <summary>
        /// Static fields belong to each closed generic type, so every T has its own instance, lock
        /// and flag.
        /// </summary>
        private static T _instance;
        private static object _lock = new object();

        protected static bool m_DontDestroyOnLoad = false;

        private void Awake()
        {
          if(m_DontDestroyOnLoad)
            DontDestroyOnLoad(gameObject);
        }

        public static bool IsCreated()
        {
            return _instance != null;
        }

        public static T Instance
        {
            get
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        _instance = (T) FindObjectOfType(typeof(T));

                        // When several instances exist, the method warns and returns the first one
                        // found, which is already cached in _instance.
                        if (FindObjectsOfType(typeof(T)).Length > 1)
                        {
                            Debug.LogWarning("[Singleton] Something went really wrong with " + typeof(T) +
                                             " - there should never be more than 1 singleton!" +
                                             " Reopening the scene might fix it.");
                            return _instance;
                        }

                        // No instance exists in the scene, so one is created on a new GameObject
                        // named after the type.
                        if (_instance == null)
                        {
                            var singleton = new GameObject();
                            _instance = singleton.AddComponent<T>();
                            singleton.name = "(singleton) " + typeof(T);

                            if (m_DontDestroyOnLoad)
                                DontDestroyOnLoad(singleton);

                            Debug.LogWarning("[Singleton] An instance of " + typeof(T) +
                                             " is needed in the scene, so '" + singleton +
                                             "' was created with DontDestroyOnLoad.");
                        }
                    }

                    return _instance;
                }
            }

            set => _instance = value;
        }

        /// <summary>
        /// Destroying this component clears the cached instance, so a later access looks the
        /// instance up again.
        /// </summary>
        public void OnDestroy()
        {
            _instance = null;
        }
    }
}
