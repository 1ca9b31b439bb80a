using System;
using System.Drawing;
using System.Linq;
using System.Numerics;
using Garnoria.Data;
using Garnoria.Data.Filtering;
using Garnoria.Utilities;
using Xunit;

namespace GarnoriaPrizm.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void DistortionUndistortInvertsTheModel()
        {
            var d = new Distortion(1000f, 1000f, 960f, 540f, -0.2f, 0.05f, 0f, 0.001f, -0.001f).Normalize(new Size(1920, 1080));
            Assert.Equal(0.5f, d.Cx, 5);
            Assert.Equal(1000f, d.Denormalize(new Size(1920, 1080), 1000f).Fx, 3);
            // Distort a known undistorted point with the OpenCV model, then undistort it back.
            double x = 0.3, y = -0.2, r2 = x * x + y * y, radial = 1 + d.K1 * r2 + d.K2 * r2 * r2;
            double xd = x * radial + 2 * d.P1 * x * y + d.P2 * (r2 + 2 * x * x);
            double yd = y * radial + d.P1 * (r2 + 2 * y * y) + 2 * d.P2 * x * y;
            var p = Distortion.Undistort(new PointF((float)(xd * 1000 + 960), (float)(yd * 1000 + 540)), new Size(1920, 1080), d);
            Assert.Equal(x * 1000 + 960, p.X, 1);
            Assert.Equal(y * 1000 + 540, p.Y, 1);
        }
    }
}
