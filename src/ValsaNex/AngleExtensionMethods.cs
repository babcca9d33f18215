using System;
using UnityEngine;

namespace ValsaNex
{
    /// <summary>
    /// Angles in degrees: 0 points right and counter-clockwise is positive.
    /// </summary>
    public static class AngleExtensionMethods
    {
        /// <summary>
        /// The vector's angle, from 0 up to 360.
        /// </summary>
        public static float GetAngle(this Vector2 v)
        {
            float angle = MathF.Atan2(v.y, v.x) / Mathf.Deg2Rad;
            return angle < 0f ? angle + 360f : angle;
        }

        /// <summary>
        /// Rotates the vector counter-clockwise by the given degrees.
        /// </summary>
        public static Vector2 RotateVector(this Vector2 v, float degrees)
        {
            float radians = degrees * Mathf.Deg2Rad;
            float sin = Mathf.Sin(radians);
            float cos = Mathf.Cos(radians);
            return new Vector2(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
        }

        /// <summary>
        /// The angle shifted by whole turns to lie within 180 of the reference, so two angles on
        /// either side of the 0/360 seam compare by their real gap, e.g. 350 against 10 gives -10.
        /// </summary>
        public static float ComparisonAngle(this float angle, float reference)
        {
            while (angle - reference > 180f)
            {
                angle -= 360f;
            }

            while (angle - reference < -180f)
            {
                angle += 360f;
            }

            return angle;
        }
    }
}
