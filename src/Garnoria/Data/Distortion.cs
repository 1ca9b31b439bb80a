using System;
using System.Drawing;

namespace Garnoria.Data
{
    /// <summary>
    /// Lens intrinsics and distortion in the OpenCV model (k1, k2, k3 radial, p1, p2 tangential).
    /// Fx, Cx are in image widths and Fy, Cy in image heights (normalized units), so 0.5 is the image centre.
    /// </summary>
    public struct Distortion
    {
        public float Fx;
        public float Fy;
        public float Cx;
        public float Cy;
        public float K1;
        public float K2;
        public float K3;
        public float P1;
        public float P2;

        /// <summary>
        /// No calibration: all fields zero, so it adds nothing when appended.
        /// </summary>
        public static Distortion Empty => default;

        public Distortion(float fx, float fy, float cx, float cy, float k1, float k2, float k3, float p1, float p2)
        {
            Fx = fx;
            Fy = fy;
            Cx = cx;
            Cy = cy;
            K1 = k1;
            K2 = k2;
            K3 = k3;
            P1 = p1;
            P2 = p2;
        }

        public static Distortion Lerp(Distortion a, Distortion b, float t)
        {
            return new Distortion(a.Fx + (b.Fx - a.Fx) * t, a.Fy + (b.Fy - a.Fy) * t, a.Cx + (b.Cx - a.Cx) * t, a.Cy + (b.Cy - a.Cy) * t,
                a.K1 + (b.K1 - a.K1) * t, a.K2 + (b.K2 - a.K2) * t, a.K3 + (b.K3 - a.K3) * t, a.P1 + (b.P1 - a.P1) * t, a.P2 + (b.P2 - a.P2) * t);
        }

        public bool IsNaN()
        {
            return float.IsNaN(Fx) || float.IsNaN(Fy) || float.IsNaN(Cx) || float.IsNaN(Cy)
                || float.IsNaN(K1) || float.IsNaN(K2) || float.IsNaN(K3) || float.IsNaN(P1) || float.IsNaN(P2);
        }

        /// <summary>
        /// Pixel intrinsics to normalized ones; the coefficients already work on normalized camera coordinates.
        /// </summary>
        public Distortion Normalize(Size imageSize)
        {
            return new Distortion(Fx / imageSize.Width, Fy / imageSize.Height, Cx / imageSize.Width, Cy / imageSize.Height, K1, K2, K3, P1, P2);
        }

        /// <summary>
        /// Normalized intrinsics back to pixels, with the given horizontal focal length in pixels.
        /// </summary>
        public Distortion Denormalize(Size imageSize, float focalLength)
        {
            return new Distortion(focalLength, Fy * imageSize.Height, Cx * imageSize.Width, Cy * imageSize.Height, K1, K2, K3, P1, P2);
        }

        /// <summary>
        /// Field-wise sum: a correction applied on top of this distortion.
        /// </summary>
        public Distortion Append(Distortion other)
        {
            return new Distortion(Fx + other.Fx, Fy + other.Fy, Cx + other.Cx, Cy + other.Cy,
                K1 + other.K1, K2 + other.K2, K3 + other.K3, P1 + other.P1, P2 + other.P2);
        }

        /// <summary>
        /// Removes the lens distortion from one point given in the pixel space of imageSize
        /// (the inverse of the distortion model, found by fixed-point iteration).
        /// A zero focal length or centre (as in Empty) stands for the full image and its middle.
        /// </summary>
        public static PointF Undistort(PointF point, Size imageSize, Distortion distortion)
        {
            float fx = (distortion.Fx != 0f ? distortion.Fx : 1f) * imageSize.Width;
            float fy = (distortion.Fy != 0f ? distortion.Fy : 1f) * imageSize.Height;
            float cx = (distortion.Cx != 0f ? distortion.Cx : 0.5f) * imageSize.Width;
            float cy = (distortion.Cy != 0f ? distortion.Cy : 0.5f) * imageSize.Height;

            double xd = (point.X - cx) / fx;
            double yd = (point.Y - cy) / fy;
            double x = xd;
            double y = yd;

            for (int i = 0; i < 20; i++)
            {
                double r2 = x * x + y * y;
                double radial = 1d + r2 * (distortion.K1 + r2 * (distortion.K2 + r2 * distortion.K3));
                double dx = 2d * distortion.P1 * x * y + distortion.P2 * (r2 + 2d * x * x);
                double dy = distortion.P1 * (r2 + 2d * y * y) + 2d * distortion.P2 * x * y;
                x = (xd - dx) / radial;
                y = (yd - dy) / radial;
            }

            return new PointF((float)(x * fx + cx), (float)(y * fy + cy));
        }
    }
}
