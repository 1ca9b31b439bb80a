/*
 * Converts degree Euler angles to System.Numerics quaternions and back, and measures or builds
 * rotations between two directions. Angle wrapping lives in the double NormalizeEulerAngle, to
 * which the float and vector overloads and EulerAngles forward.
 */
using System;
using System.Numerics;

namespace Garnoria.Utilities
{
    /// <summary>
    /// Rotations with Euler angles in degrees, applied Z first, then X, then Y.
    /// </summary>
    public static class QuaternionUtilities
    {
        private const double Deg2Rad = Math.PI / 180d;

        public static bool IsNaN(this Quaternion value)
        {
            return float.IsNaN(value.X) || float.IsNaN(value.Y) || float.IsNaN(value.Z) || float.IsNaN(value.W);
        }

        public static Vector3 Rotate(this Vector3 value, Quaternion rotation)
        {
            return Vector3.Transform(value, rotation);
        }

        public static Quaternion Euler(double x, double y, double z)
        {
            // x becomes the pitch, y the yaw and z the roll; degrees are turned into radians in
            // double before the cast to float.
            return Quaternion.CreateFromYawPitchRoll((float)(y * Deg2Rad), (float)(x * Deg2Rad), (float)(z * Deg2Rad));
        }

        public static Quaternion Euler(Vector3 eulerAngles)
        {
            return Euler(eulerAngles.X, eulerAngles.Y, eulerAngles.Z);
        }

        /// <summary>
        /// The inverse of Euler, each angle in [0, 360).
        /// </summary>
        public static Vector3 EulerAngles(this Quaternion q)
        {
            double sinX = 2d * (q.W * q.X - q.Y * q.Z);
            // Rounding can push sinX just past ±1, where Asin returns NaN, so such values snap to
            // ±90 degrees.
            double x = Math.Abs(sinX) >= 1d ? Math.PI / 2d * Math.Sign(sinX) : Math.Asin(sinX);
            double y = Math.Atan2(2d * (q.W * q.Y + q.X * q.Z), 1d - 2d * (q.X * q.X + q.Y * q.Y));
            double z = Math.Atan2(2d * (q.W * q.Z + q.X * q.Y), 1d - 2d * (q.X * q.X + q.Z * q.Z));
            // Atan2 returns values in (−180°, 180°], and normalising with minimum 0 turns −90 into
            // 270.
            return new Vector3(NormalizeEulerAngle((float)(x / Deg2Rad), 0f), NormalizeEulerAngle((float)(y / Deg2Rad), 0f), NormalizeEulerAngle((float)(z / Deg2Rad), 0f));
        }

        /// <summary>
        /// Wraps an angle into [minimum, minimum + 360).
        /// </summary>
        public static double NormalizeEulerAngle(double angle, double minimum)
        {
            double result = (angle - minimum) % 360d;
            // The % operator keeps the dividend's sign, so a negative remainder needs one more
            // 360. With minimum 0, −30 gives 330; with minimum −180, 190 gives (370 % 360) − 180 =
            // −170.
            return (result < 0d ? result + 360d : result) + minimum;
        }

        public static float NormalizeEulerAngle(float angle, float minimum)
        {
            return (float)NormalizeEulerAngle((double)angle, minimum);
        }

        public static Vector3 NormalizeEulerAngles(Vector3 angles, float minimum)
        {
            return new Vector3(NormalizeEulerAngle(angles.X, minimum), NormalizeEulerAngle(angles.Y, minimum), NormalizeEulerAngle(angles.Z, minimum));
        }

        /// <summary>
        /// The angle in degrees between two directions.
        /// </summary>
        public static float Angle(Vector3 from, Vector3 to)
        {
            // One square root of the product yields both lengths multiplied. A zero-length vector
            // returns 0 instead of dividing by zero, and the clamp below keeps rounding inside the
            // domain of Acos.
            double d = Math.Sqrt(from.LengthSquared() * to.LengthSquared());
            if (d < 1e-15)
                return 0f;
            return (float)(Math.Acos(Math.Max(-1d, Math.Min(1d, Vector3.Dot(from, to) / d))) / Deg2Rad);
        }

        /// <summary>
        /// The shortest rotation that turns one direction into another.
        /// </summary>
        public static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            from = Vector3.Normalize(from);
            to = Vector3.Normalize(to);
            float dot = Vector3.Dot(from, to);
            // For opposite directions the cross product vanishes, so any axis perpendicular to
            // from serves. UnitX × from is used, or UnitY × from when from lies along X, turned by
            // 180 degrees.
            if (dot < -0.999999f)
            {
                Vector3 axis = Vector3.Cross(Vector3.UnitX, from);
                if (axis.LengthSquared() < 1e-12f)
                    axis = Vector3.Cross(Vector3.UnitY, from);
                return Quaternion.CreateFromAxisAngle(Vector3.Normalize(axis), (float)Math.PI);
            }
            Vector3 cross = Vector3.Cross(from, to);
            // With θ between the unit vectors, (cross, 1 + dot) is (sin θ·axis, 1 + cos θ), which
            // normalises to the half-angle form. X to Y gives (0, 0, 1, 1), a 90-degree turn about
            // Z.
            return Quaternion.Normalize(new Quaternion(cross, 1f + dot));
        }

        public static Vector3 Normalize(Vector3 value)
        {
            return Vector3.Normalize(value);
        }

        public static Quaternion Normalize(Quaternion value)
        {
            return Quaternion.Normalize(value);
        }
    }
}
