using System;

namespace ValsaNex
{
    public static class TypeExtensionMethods
    {
        /// <summary>
        /// True when type is baseType, derives from it or implements it.
        /// </summary>
        public static bool IsOfType(this Type type, Type baseType)
        {
            return baseType.IsAssignableFrom(type);
        }

        /// <summary>
        /// True when obj is an instance of type; false for null.
        /// </summary>
        public static bool IsOfType(this object obj, Type type)
        {
            return type.IsInstanceOfType(obj);
        }
    }
}
