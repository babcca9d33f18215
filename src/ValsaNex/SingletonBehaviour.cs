using UnityEngine;

namespace ValsaNex
{
    /// <summary>
    /// Generic singletonBehaviour that saves singleton stuff into the GLOBAL mess
    /// </summary>
    public class SingletonBehaviour<T> : MonoBehaviour, ISingleton where T : MonoBehaviour, ISingleton
    {
        protected static T _instance = null;
        
        /// <summary>
        /// Gets SingletonBehaviour's INSTANCE
        /// This method will find if one if available if not available.
        /// </summary>
        public static T instance { get {
                // Unity's == treats a destroyed object as null, so a reference left over from an
                // unloaded scene triggers a fresh FindObjectOfType search.
                if (_instance == null || _instance.gameObject == null) {
                    _instance = FindObjectOfType<T>();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Make class a singleton, ensuring it stays alive during scene transitions
        /// </summary>
        protected void StayAlive() {
            // The first caller claims the slot and later duplicates destroy their whole
            // GameObject. DontDestroyOnLoad only works on root objects, hence the parent check.
            if (_instance == null || _instance == this) {
                _instance = this as T;

                if (this.transform.parent == null) {
                    DontDestroyOnLoad(this.gameObject);
                }
            } else {
                Destroy(this.gameObject);
            }
        }

    }
}
