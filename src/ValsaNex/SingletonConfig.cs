/*
 * Gives each config type a static accessor that loads an asset named after the type from Resources
 * on every read. When no asset exists, it falls back to a fresh, unsaved instance, and nothing is
 * cached.
 */
using UnityEngine;

namespace ValsaNex
{
    /// <summary>
    /// Singleton scriptable object
    /// </summary>
    public abstract class SingletonConfig<C> : ScriptableObject where C : SingletonConfig<C>
    {
        protected SingletonConfig() {}

        public static C instance {
            get {
                string root = typeof(C).Name;
                C config = Resources.Load<C>(root);
                
                if (config == null) { // no save file was found, return default instance
                    config = ScriptableObject.CreateInstance<C>();
                }
               
                return config;
            }
        }

        protected static void OpenConfigFile() {
        }
    }
}
