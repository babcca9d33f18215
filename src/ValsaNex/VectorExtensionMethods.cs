/*
 * Returns changed copies of colors and vectors: each struct arrives by value, so setting one of
 * its fields changes only the copy that is returned.
 */
using UnityEngine;

namespace ValsaNex
{
    public static class VectorExtensionMethods
    {
        public static Color WithA(this Color c, float a)
        {
            c.a = a;
            return c;
        }

        public static Vector3 WithX(this Vector3 v, float x)
        {
            v.x = x;
            return v;
        }

        public static Vector3 WithZ(this Vector2 v, float z)
        {
            return new Vector3(v.x, v.y, z);
        }

        public static Vector2 XY(this Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }
}
