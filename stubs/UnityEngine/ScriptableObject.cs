// Stand-in for Unity: ScriptableObject assets, made with their serialised fields filled.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Creates the object, fills its serialised fields, then calls Awake and OnEnable.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Serialization.Fill(so, 0);
            Engine.Call(so, "Awake");
            Engine.Call(so, "OnEnable");
            return so;
        }
    }
}
