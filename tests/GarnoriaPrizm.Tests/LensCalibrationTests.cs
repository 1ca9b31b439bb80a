/*
 * Draws synthetic photos of a checkerboard through a known pinhole camera and checks that
 * LensCalibration.Calibrate recovers that camera's focal length, flags which photos showed the
 * board and keeps its error small.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using Garnoria.Data;
using Garnoria.Utilities;
using Xunit;

namespace GarnoriaPrizm.Tests
{
    /// <summary>A Fact that is skipped, saying why, where OpenCvSharp4's native runtime is not served (not x64).</summary>
    public sealed class X64FactAttribute : FactAttribute
    {
        public X64FactAttribute()
        {
            // On any other architecture the Skip text makes xUnit report the test as skipped
            // instead of running it.
            if (RuntimeInformation.ProcessArchitecture != Architecture.X64)
                Skip = "OpenCvSharp4's native runtime (libOpenCvSharpExtern.so) is served for linux-x64 only; this machine is " + RuntimeInformation.ProcessArchitecture;
        }
    }

    public class LensCalibrationTests
    {
        // A 9x7-square board, square side 1, seen by a pinhole camera (f = 800 px, 640x480) tilted by ax, ay radians.
        private static Bitmap BoardPhoto(double ax, double ay)
        {
            var bitmap = new Bitmap(640, 480);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                Func<double, double, PointF> project = (u, v) =>
                {
                    // Centres the board on the origin: 4.5 and 3.5 are half of its 9 and 7
                    // squares.
                    double x = u - 4.5, y = v - 3.5;
                    double y1 = y * Math.Cos(ax), z1 = y * Math.Sin(ax);
                    // The board sits 22 units before the camera, so untilted its half-width 4.5
                    // spans 800 × 4.5 / 22 ≈ 164 px around x = 320, well inside the 640 px frame.
                    double x2 = x * Math.Cos(ay) + z1 * Math.Sin(ay), z2 = 22 - x * Math.Sin(ay) + z1 * Math.Cos(ay);
                    return new PointF((float)(320 + 800 * x2 / z2), (float)(240 + 800 * y1 / z2));
                };
                for (int i = 0; i < 9; i++)
                    for (int j = 0; j < 7; j++)
                        if ((i + j) % 2 == 0)
                            g.FillPolygon(Brushes.Black, new[] { project(i, j), project(i + 1, j), project(i + 1, j + 1), project(i, j + 1) });
            }
            return bitmap;
        }

        [X64Fact]
        public void CalibrateFindsTheFocalLengthAndSkipsABlankPhoto()
        {
            // The second image is blank; the five board photos differ in tilt, so the board is
            // seen from several angles.
            var photos = new List<Bitmap> { BoardPhoto(0.5, 0), new Bitmap(640, 480), BoardPhoto(-0.5, 0.1), BoardPhoto(0.1, 0.5), BoardPhoto(0, -0.5), BoardPhoto(0.35, 0.35) };

            Distortion distortion = LensCalibration.Calibrate(photos, new Size(9, 7), LensCalibrationType.K1_K2, false,
                out List<bool> recognized, out double average, out double min, out double max, out double error);

            // One flag per photo, in input order; only the blank second photo is expected to be
            // unrecognized.
            Assert.Equal(new[] { true, false, true, true, true, true }, recognized);
            // The range brackets the 800 px focal length the photos were drawn with.
            Assert.InRange(distortion.Fx, 780f, 820f);
            Assert.InRange(error, 0d, 1d);
        }
    }
}
