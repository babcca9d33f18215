using System;

namespace ValsaNex
{
    /// <summary>
    /// Marks a method to be shown as a button in the inspector; no behaviour at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class EditorButtonAttribute : Attribute
    {
    }
}
