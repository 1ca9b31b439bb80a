/*
 * Resamples float samples along a smooth curve. Interpolate measures cumulative chord length
 * through the (x, y) points, fits natural cubic splines of x and of y against that length with
 * FitMatrix, and evaluates both at evenly spaced lengths with InterpolateXArray. It then sorts and
 * trims the points and does a final even resampling through LinearNumericInterpolation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Garnoria.Utilities
{
    public class SplineNumericInterpolation : IUniaxialDataInterpolation<float>
    {
        public static SplineNumericInterpolation Instance { get; private set; }

        static SplineNumericInterpolation()
        {
            Instance = new SplineNumericInterpolation();
        }

        private SplineNumericInterpolation()
        {

        }

        /// <summary>
        /// One row per knot relates neighbouring slopes k; the end rows 2·k0 + k1 = 3·dy/dx and its
        /// mirror at the far knot give zero curvature at the ends. The system is solved in linear
        /// time and returned as per-segment coefficients a and b. Needs two or more points with no
        /// repeated x.
        /// </summary>
        private (double[], double[]) FitMatrix(double[] x, double[] y)
        {
            int n = x.Length;
            double[] a = new double[n - 1];
            double[] b = new double[n - 1];
            double[] r = new double[n];
            double[] A = new double[n];
            double[] B = new double[n];
            double[] C = new double[n];
            double dx1, dx2, dy1, dy2;

            dx1 = x[1] - x[0];
            C[0] = 1.0f / dx1;
            B[0] = 2.0f * C[0];
            r[0] = 3 * (y[1] - y[0]) / (dx1 * dx1);

            for (int i = 1; i < n - 1; i++)
            {
                dx1 = x[i] - x[i - 1];
                dx2 = x[i + 1] - x[i];
                A[i] = 1.0f / dx1;
                C[i] = 1.0f / dx2;
                B[i] = 2.0f * (A[i] + C[i]);
                dy1 = y[i] - y[i - 1];
                dy2 = y[i + 1] - y[i];
                r[i] = 3 * (dy1 / (dx1 * dx1) + dy2 / (dx2 * dx2));
            }
            dx1 = x[n - 1] - x[n - 2];
            dy1 = y[n - 1] - y[n - 2];
            A[n - 1] = 1.0f / dx1;
            B[n - 1] = 2.0f * A[n - 1];
            r[n - 1] = 3 * (dy1 / (dx1 * dx1));

            double[] cPrime = new double[n];
            cPrime[0] = C[0] / B[0];
            for (int i = 1; i < n; i++)
            {
                cPrime[i] = C[i] / (B[i] - cPrime[i - 1] * A[i]);
            }

            double[] dPrime = new double[n];
            dPrime[0] = r[0] / B[0];
            for (int i = 1; i < n; i++)
            {
                dPrime[i] = (r[i] - dPrime[i - 1] * A[i]) / (B[i] - cPrime[i - 1] * A[i]);
            }

            // Back substitution from the last knot; with knots 0 and 3 holding 0 and 4, both
            // slopes come out 4/3, so a and b are zero and the segment is a straight line.
            double[] k = new double[n];
            k[n - 1] = dPrime[n - 1];
            for (int i = n - 2; i >= 0; i--)
            {
                k[i] = dPrime[i] - cPrime[i] * k[i + 1];
            }

            for (int i = 1; i < n; i++)
            {
                dx1 = x[i] - x[i - 1];
                dy1 = y[i] - y[i - 1];
                a[i - 1] = k[i - 1] * dx1 - dy1; //1-st segment coefficient
                b[i - 1] = -k[i] * dx1 + dy1; //2-nd segment coefficient
            }

            return (a, b);
        }

        /// <summary>
        /// Each target takes the first segment ending at or after it, capped at the last segment,
        /// and that segment's cubic is evaluated at the local fraction t.
        /// </summary>
        private double[] InterpolateXArray(double[] xOriginal, double[] yOriginal, double[] xInterpolation)
        {
            var result = FitMatrix(xOriginal, yOriginal);
            double[] a = result.Item1;
            double[] b = result.Item2;

            var yInterpolate = new double[xInterpolation.Length];
            for (int j = 0; j < yInterpolate.Length; j++)
            {
                int i = 0;
                for (; i < xOriginal.Length - 2; i++)
                {
                    if (xInterpolation[j] <= xOriginal[i + 1])
                        break;
                }

                double dx = xOriginal[i + 1] - xOriginal[i];
                double t = (xInterpolation[j] - xOriginal[i]) / dx;
                double y = (1 - t) * yOriginal[i] + t * yOriginal[i + 1] + t * (1 - t) * (a[i] * (1 - t) + b[i] * t);
                yInterpolate[j] = y;
            }

            return yInterpolate;
        }

        public (double[] xArray, float[] yArray) Interpolate(double[] xArray, float[] yArray, int count)
        {
            if (xArray.Length == yArray.Length && xArray.Length > 1)
            {
                // step[i] is the straight-line distance along the points from point 0 to point i
                // in the (x, y) plane, with step[0] = 0; points (0, 0) and (3, 4) give 0 and 5.
                double[] step = new double[xArray.Length];
                for (int i = 1; i < xArray.Length; i++)
                {
                    double xx = xArray[i] - xArray[i - 1];
                    double xy = yArray[i] - yArray[i - 1];
                    double val = Math.Sqrt(xx * xx + xy * xy);
                    step[i] = step[i - 1] + val;
                }

                // Spacing of count parameter values from 0 to the total length; in that example
                // count = 6 gives len = 1.
                double len = step[xArray.Length - 1] / (count-1);
                double[] xInterpolation = new double[count];
                for (int i = 0; i < count; i++)
                {
                    xInterpolation[i] = i * len;
                }

                // Both coordinates are splined against the same lengths, so x1[i] and y1[i] form
                // one point; the two-knot example gives x 0, 0.6 up to 3 and y 0, 0.8 up to 4.
                var x1 = InterpolateXArray(step, xArray, xInterpolation);
                var y1 = InterpolateXArray(step, yArray.Select(t => (double)t).ToArray(), xInterpolation);
                // Array.Sort(keys, items) moves each y1 entry with its x1 key, giving ascending x
                // even where the curve doubles back.
                Array.Sort(x1, y1);

                var resultX = new List<double>();
                var resultY = new List<double>();
                for (int i = 0; i < x1.Length; i++)
                {
                    // Keeps only points between the first and last input x and drops any x equal
                    // to its predecessor, so the points handed on have strictly increasing x and
                    // no spline overshoot past the ends.
                    if (x1[i] >= xArray[0] && x1[i] <= xArray[xArray.Length - 1])
                    {
                        if (i == 0 || x1[i] > x1[i - 1])
                        {
                            resultX.Add(x1[i]);
                            resultY.Add(y1[i]);
                        }
                    }
                }
                var result = LinearNumericInterpolation.Instance.Interpolate(resultX.ToArray(), resultY.Select(t => (float)t).ToArray(), count);
                var finX = result.xArray;
                var finY = result.yArray;
                return (finX, finY);
            }
            // Fewer than two points or unequal lengths: the input arrays themselves are returned.
            return (xArray, yArray);
        }
    }
}
