/*
 * Float extension helpers for interpolation, NaN checks, invariant-culture text and rounding.
 */
using System;
using System.Globalization;

namespace Garnoria.Utilities
{
    public static class SingleUtilities
    {
        public static float Lerp(this float a, float b, float t)
        {
            // Unclamped: 2f.Lerp(4f, 1.5f) gives 5.
            return a + (b - a) * t;
        }

        public static bool IsNaN(this float value)
        {
            return float.IsNaN(value);
        }

        /// <summary>
        /// Text for a text box, in the invariant culture.
        /// </summary>
        public static string ToFloatString(this float value)
        {
            // At most six decimals, with trailing zeros dropped: 2.5 gives "2.5".
            return value.ToString("0.######", CultureInfo.InvariantCulture);
        }

        public static float Round(this float value, int digits)
        {
            // Math.Round rounds halves to even, so 2.5f.Round(0) gives 2.
            return (float)Math.Round(value, digits);
        }
    }
}
