/*
 * Component-wise NaN check and rounding for System.Numerics.Vector3.
 */
using System;
using System.Numerics;

namespace Garnoria.Utilities
{
    public static class Vector3Utilities
    {
        public static bool IsNaN(this Vector3 value)
        {
            return float.IsNaN(value.X) || float.IsNaN(value.Y) || float.IsNaN(value.Z);
        }

        public static Vector3 Round(Vector3 value, int digits)
        {
            // Each component rounds on its own, halves to even: (2.5, 3.5, 0) at 0 digits gives
            // (2, 4, 0).
            return new Vector3((float)Math.Round(value.X, digits), (float)Math.Round(value.Y, digits), (float)Math.Round(value.Z, digits));
        }
    }
}
