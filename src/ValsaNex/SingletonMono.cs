using System.Collections.Generic;
using UnityEngine;

namespace ValsaNex
{
    /// <summary>
    /// Registry keyed by the exact generic T, so one object fetched as a base type and as its own
    /// type fills two separate entries.
    /// </summary>
    public class SingletonMono
    {
        protected static Dictionary<System.Type, ISingleton> _singletons;

        public static Dictionary<System.Type, ISingleton> singletons
        {
            get
            {
                if (_singletons == null)
                {
                    _singletons = new Dictionary<System.Type, ISingleton>();
                }

                return _singletons;
            }
        }

        /// <summary>
        /// Gets a SingletonMono's INSTANCE.
        /// NOTE: This method will find one if available, but will NOT create one
        /// </summary>
        public static T Get<T>() where T : MonoBehaviour, ISingleton
        {
            return Get<T>(false);
        }

        /// <summary>
        /// Gets a SingletonMono's INSTANCE.
        /// NOTE: This method will find one if not available, and create a GameObject if create is true while no instance was found.
        /// </summary>
        public static T Get<T>(bool create) where T : MonoBehaviour, ISingleton
        {
            System.Type type = typeof(T);

            if (singletons.ContainsKey(type))
            {
                T instance = (T)singletons[type];

                // Unity's == treats destroyed objects as null, so a stale entry falls through to a
                // new search and is overwritten below.
                if (instance != null && instance.gameObject != null)
                {
                    return (T)singletons[type];
                }
            }

            // FindObjectOfType skips inactive objects. The fallback below walks root transforms
            // and uses GetComponentInChildren(true) to reach inactive children as well.
            T single = Object.FindObjectOfType<T>();
            
            // Special mode to look though unused objects
            if (single == null)
            {
                var all = Object.FindObjectsOfType<Transform>();
                
                for (int i = 0; i < all.Length; i++)
                {
                    if (all[i].parent == null)
                    {
                        // This is an unused root element
                        single = all[i].GetComponentInChildren<T>(true);
                        
                        if (single != null)
                        {
                            break;
                        }
                    }
                }
            }

            if (single == null && create)
            {
                single = new GameObject(typeof(T).Name).AddComponent<T>();
            }

            if (single != null)
            {
                // Any found or created instance is cached, so the next call skips the searches.
                singletons[type] = single;
            }

            return single;
        }

        /// <summary>
        /// Keeps SingletonMono alive
        /// </summary>
        /// <returns><c>true</c>, if alive was kept, <c>false</c> otherwise.</returns>
        /// <param name="keep">Instance that will be kept alive</param>
        /// <typeparam name="T">The Class type of the singleton that is going to be kept alive</typeparam>
        public static bool KeepAlive<T>(T keep) where T : MonoBehaviour, ISingleton
        {
            System.Type type = typeof(T);

            // Returns true only when keep owns the slot, or when no live instance is registered. If
            // another instance holds the slot, keep's whole GameObject is destroyed and false is
            // returned.
            if (!singletons.ContainsKey(type) || (T)singletons[type] == null || (T)singletons[type] == keep)
            {
                // DontDestroyOnLoad only applies to root objects, so a parented singleton still
                // unloads with its scene.
                if (keep.transform.parent == null)
                {
                    Object.DontDestroyOnLoad(keep.gameObject);
                }

                singletons[type] = keep;

                return true;
            }

            Object.Destroy(keep.gameObject);

            return false;
        }
    }
}
