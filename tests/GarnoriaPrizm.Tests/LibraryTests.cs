/*
 * Checks the data filters, the biaxial calibration tables and the lens distortion model against
 * small inputs whose expected outputs can be worked out by hand. Filters are fed one value at a
 * time through a DataFilterSet and judged by its last output. Calibration tables are filled with
 * points on a known line or plane, interpolated, and carried through a serialize and deserialize
 * round trip.
 */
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
        /// <summary>
        /// Applies each datum in order to a set holding only the given filter and returns Data, the
        /// output left by the last Apply, so windowed filters see the whole series.
        /// </summary>
        private static T Run<T>(IDataFilter<T> filter, params T[] data)
        {
            var set = new DataFilterSet<T>();
            set.DataFilterList.Add(filter);
            foreach (var d in data)
                set.Apply(d);
            return set.Data;
        }

        [Fact]
        public void NumericFiltersThroughAFilterSet()
        {
            Assert.Equal(30f, Run(new LinearNumericFilter(new[] { 0f, 10f, 40f }), 25f), 4);
            // The expected 0.5 is (15 − 10) / (20 − 10).
            Assert.Equal(0.5f, Run(new ClampNumericFilter(10f, 20f), 15f), 4);
            Assert.Equal(3f, Run(new MedianNumericFilter(3), 1f, 100f, 3f, 2f));
            // 6 is the mean of the last three inputs 4, 9 and 5; the mean of the first three would
            // be 5.
            Assert.Equal(6f, Run(new AverageNumericFilter(3), 2f, 4f, 9f, 5f), 4);
            // 12.5 matches a start at 0: halfway to 10 gives 5, then halfway from 5 to 20 gives
            // 12.5.
            Assert.Equal(12.5f, Run(new LerpNumericFilter(0.5f), 10f, 20f), 4);
            // The expected 2 is the input before the last one.
            Assert.Equal(2f, Run(new DelayNumericFilter(1f), 1f, 2f, 3f), 4);
            float kalman = Run(new KalmanNumericFilter(0.01f, 0.1f), 0f, 0f, 10f);
            // The Kalman output is only required to lie strictly between the inputs 0 and 10.
            Assert.InRange(kalman, 0.01f, 9.99f);
            // The filters run in list order, each on the output of the one before.
            var chain = new DataFilterSet<float>();
            chain.DataFilterList.Add(new LinearNumericFilter(new[] { 0f, 10f, 40f }));
            chain.DataFilterList.Add(new ClampNumericFilter(0f, 40f));
            // The 30 expected from the linear filter for 25, scaled over the clamp's 0..40, gives
            // 30 / 40 = 0.75.
            Assert.Equal(0.75f, chain.Apply(25f), 4);
        }

        [Fact]
        public void PositionAndRotationFiltersThroughAFilterSet()
        {
            Assert.Equal(new Vector3(3f, 0f, 0f), Run(new MedianPositionFilter(3), new Vector3(1, 0, 0), new Vector3(9, 0, 0), new Vector3(3, 0, 0), new Vector3(2, 0, 0)));
            Assert.Equal(6f, Run(new AveragePositionFilter(3), new Vector3(2, 0, 0), new Vector3(4, 0, 0), new Vector3(9, 0, 0), new Vector3(5, 0, 0)).X, 4);
            // 3 is three quarters of the way from 0 to the single input 4.
            Assert.Equal(3f, Run(new LerpPositionFilter(0.25f), new Vector3(4, 0, 0)).X, 4);
            Assert.Equal(2f, Run(new DelayPositionFilter(1f), new Vector3(1, 0, 0), new Vector3(2, 0, 0), new Vector3(3, 0, 0)).X, 4);
            Assert.InRange(Run(new KalmanPositionFilter(0.01f, 0.1f), Vector3.Zero, new Vector3(10, 0, 0)).X, 0.01f, 9.99f);

            Quaternion a = QuaternionUtilities.Euler(0, 10, 0), b = QuaternionUtilities.Euler(0, 30, 0);
            // Slerp starts from Identity: 5 degrees after a, then halfway to b.
            Assert.Equal(17.5f, QuaternionUtilities.EulerAngles(Run(new SlerpRotationFilter(0.5f), a, b)).Y, 2);
            Assert.Equal(30f, QuaternionUtilities.EulerAngles(Run(new MedianRotationFilter(3), a, b, b, b)).Y, 1);
            // 20 degrees is the mean of the last two inputs, 10 and 30.
            Assert.Equal(20f, QuaternionUtilities.EulerAngles(Run(new AverageRotationFilter(2), a, a, b)).Y, 1);
            // 10 degrees is the second-to-last input, a.
            Assert.Equal(10f, QuaternionUtilities.EulerAngles(Run(new DelayRotationFilter(1f), a, a, b)).Y, 1);
            Assert.InRange(QuaternionUtilities.EulerAngles(Run(new KalmanRotationFilter(0.01f, 0.1f), a, a, b)).Y, 10.01f, 29.99f);
        }

        [Fact]
        public void CalibrationDataInterpolatesAndRoundTrips()
        {
            var calibration = new CameraCalibration();
            var hfov = calibration.CalibrationData.CameraHFOV;
            hfov.UsageMode = BiaxialDataUsageMode.X;
            hfov.DataList.Add(new BiaxialData<float>(0, 0, 60f));
            hfov.DataList.Add(new BiaxialData<float>(0.5, 0, 40f));
            hfov.DataList.Add(new BiaxialData<float>(1, 0, 20f));
            foreach (var mode in new[] { BiaxialDataInterpolationMode.Linear, BiaxialDataInterpolationMode.Polynomial, BiaxialDataInterpolationMode.Spline, BiaxialDataInterpolationMode.Average })
            {
                hfov.InterpolationMode = mode;
                hfov.Update();
                Assert.InRange(hfov.Interpolate(0.25f, 0.7f), 49f, 51f);
            }

            // Zoom and focus together: the Delaunay triangles of a plane give the plane.
            var focus = calibration.CalibrationData.FocusDistance;
            focus.UsageMode = BiaxialDataUsageMode.XY;
            focus.InterpolationMode = BiaxialDataInterpolationMode.Linear;
            focus.FragmentationMode = BiaxialDataFragmentationMode.X;
            focus.DataList.Clear();
            foreach (var p in new[] { (0f, 0f), (1f, 0f), (0f, 1f), (1f, 1f), (0.3f, 0.6f) })
                focus.DataList.Add(new BiaxialData<float>(p.Item1, p.Item2, 10f + 10f * p.Item1 + 20f * p.Item2));
            focus.Update();
            // At (0.5, 0.5) the plane gives 10 + 5 + 10 = 25.
            Assert.Equal(25f, focus.Interpolate(0.5f, 0.5f), 3);

            calibration.Description = "Studio A";
            var copy = new CameraCalibration();
            // The copy must then hold the same five points and give the same 25, so the round trip
            // carries the data list as well as the description.
            Assert.True(copy.Deserialize(calibration.Serialize()));
            Assert.Equal("Studio A", copy.Description);
            Assert.Equal(5, copy.CalibrationData.FocusDistance.DataList.Count);
            Assert.Equal(25f, copy.CalibrationData.FocusDistance.Interpolate(0.5f, 0.5f), 3);
        }

        [Fact]
        public void DistortionUndistortInvertsTheModel()
        {
            var d = new Distortion(1000f, 1000f, 960f, 540f, -0.2f, 0.05f, 0f, 0.001f, -0.001f).Normalize(new Size(1920, 1080));
            // The expected 0.5 is 960 / 1920.
            Assert.Equal(0.5f, d.Cx, 5);
            Assert.Equal(1000f, d.Denormalize(new Size(1920, 1080), 1000f).Fx, 3);
            // Distort a known undistorted point with the OpenCV model, then undistort it back.
            double x = 0.3, y = -0.2, r2 = x * x + y * y, radial = 1 + d.K1 * r2 + d.K2 * r2 * r2;
            // Tangential terms of the model; with x = 0.3 and y = −0.2, r² is 0.13.
            double xd = x * radial + 2 * d.P1 * x * y + d.P2 * (r2 + 2 * x * x);
            double yd = y * radial + d.P1 * (r2 + 2 * y * y) + 2 * d.P2 * x * y;
            // The distorted point is put in pixels with the original fx 1000 and centre (960, 540)
            // before it is undistorted.
            var p = Distortion.Undistort(new PointF((float)(xd * 1000 + 960), (float)(yd * 1000 + 540)), new Size(1920, 1080), d);
            // Undistort must bring it back to (1260, 340) within one decimal.
            Assert.Equal(x * 1000 + 960, p.X, 1);
            Assert.Equal(y * 1000 + 540, p.Y, 1);
        }
    }
}
