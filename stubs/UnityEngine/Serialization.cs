// Stand-in for Unity: the part of Unity's serialisation that scene objects depend on: serialised fields filled
// on creation, and deep copies with references remapped for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Fill walks serialised fields, base types included, and gives null arrays, lists and
    /// serialisable classes new empty values; CopyFields clones arrays, lists and plain classes
    /// deeply while mapping engine Object references through the map, keeping unmapped ones.
    /// </summary>
    internal static class Serialization
    {
        /// <summary>
        /// Nested classes past depth 7 are left unfilled and copied as null, while Unity's limit is
        /// 10 levels.
        /// </summary>
        private const int MaxDepth = 7;
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static bool IsEngineType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsNotSerialized)
            {
                return false;
            }
            if (IsEngineType(f.DeclaringType))
            {
                return !f.IsInitOnly;
            }
            return !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializableType(f.FieldType);
        }

        private static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return IsSerializableType(t.GetElementType());
            }
            if (IsList(t))
            {
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            // Any struct counts here; Unity serialises a custom struct only when it is marked
            // [Serializable].
            if (t.IsValueType)
            {
                return true;
            }
            return IsSerializableClass(t);
        }

        private static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsSerializable && t.Assembly != typeof(object).Assembly
                && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (IsSerialized(f))
                    {
                        yield return f;
                    }
                }
            }
        }

        private static object NewInstance(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return null;
            }
        }

        /// <summary>Fills null serialised fields of serialisable class, array and List types with new empty ones.</summary>
        internal static void Fill(object obj, int depth)
        {
            if (depth > MaxDepth)
            {
                return;
            }
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                Type ft = f.FieldType;
                object value = f.GetValue(obj);
                if (ft.IsArray)
                {
                    if (value == null)
                    {
                        f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
                    }
                }
                else if (IsList(ft))
                {
                    if (value == null)
                    {
                        f.SetValue(obj, NewInstance(ft));
                    }
                }
                else if (IsSerializableClass(ft))
                {
                    if (value == null)
                    {
                        value = NewInstance(ft);
                        f.SetValue(obj, value);
                    }
                    if (value != null)
                    {
                        Fill(value, depth + 1);
                    }
                }
            }
        }

        /// <summary>Copies serialised fields from one object to another of the same type.</summary>
        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            CopyFields(from, to, map, 0);
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, CloneValue(f.GetValue(from), map, depth));
            }
        }

        private static object CloneValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            }
            if (depth > MaxDepth)
            {
                return null;
            }
            Type t = value.GetType();
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CloneValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (IsList(t))
            {
                IList list = (IList)NewInstance(t);
                foreach (object item in (IList)value)
                {
                    list.Add(CloneValue(item, map, depth + 1));
                }
                return list;
            }
            if (IsSerializableClass(t))
            {
                object copy = NewInstance(t);
                if (copy != null)
                {
                    CopyFields(value, copy, map, depth + 1);
                }
                return copy;
            }
            return value;
        }
    }
}
