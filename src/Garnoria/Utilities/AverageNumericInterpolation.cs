/*
 * Smooths float samples by resampling them to count points through LinearNumericInterpolation and
 * then averaging each point with a symmetric window of neighbours. The class also carries a
 * natural cubic spline fit: FitMatrix solves for the knot slopes and InterpolateXArray evaluates
 * the resulting segments at given x values, the same pair SplineNumericInterpolation holds.
 */
using System;
using System.Linq;

namespace Garnoria.Utilities
{
    public class AverageNumericInterpolation : IUniaxialDataInterpolation<float>
    {
        public static AverageNumericInterpolation Instance { get; private set; }

        static AverageNumericInterpolation()
        {
            Instance = new AverageNumericInterpolation();
        }

        private AverageNumericInterpolation()
        {

        }

        /// <summary>
        /// Builds one row per knot, A[i]·k[i-1] + B[i]·k[i] + C[i]·k[i+1] = r[i], for the slope k
        /// at each knot, with end rows that set the second derivative to zero at both ends, then
        /// turns the slopes into per-segment coefficients a and b. Needs at least two points and
        /// distinct x values, since a zero gap divides by zero.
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

            // Forward sweep of the tridiagonal (Thomas) solve; C[n - 1] is zero, so cPrime[n - 1]
            // is zero and back substitution starts from dPrime[n - 1] alone.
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

            double[] k = new double[n];
            k[n - 1] = dPrime[n - 1];
            for (int i = n - 2; i >= 0; i--)
            {
                k[i] = dPrime[i] - cPrime[i] * k[i + 1];
            }

            // a and b measure how far each segment's end slopes depart from its chord, scaled by
            // its width; both are zero when the data lie on a line.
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
        /// For each target x, scans for the first segment whose right knot is at or beyond it,
        /// stopping at the last segment, so targets before the first knot or after the last are
        /// extrapolated from the end segments with t outside 0 to 1.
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
                // t = 0 gives y[i] and t = 1 gives y[i + 1]; the cubic term only bends the curve
                // between them, e.g. knots 0 and 2 with x = 1.5 give t = 0.75.
                double y = (1 - t) * yOriginal[i] + t * yOriginal[i + 1] + t * (1 - t) * (a[i] * (1 - t) + b[i] * t);
                yInterpolate[j] = y;
            }

            return yInterpolate;
        }

        public (double[] xArray, float[] yArray) Interpolate(double[] xArray, float[] yArray, int count)
        {
            var result = LinearNumericInterpolation.Instance.Interpolate(xArray, yArray, count);
            var xRes = result.xArray;
            var yRes = result.yArray;
            var resultX = new double[xRes.Length];
            var resultY = new float[yRes.Length];
            for (int i = 0; i < xRes.Length; i++)
            {
                int count2 = 0;
                float newValue = 0f;
                int toMin = Math.Min(Math.Min((count - 1) / 25, i), Math.Min((count - 1) / 25, yRes.Length - i - 1));
                for (int j = i - toMin; j < (i + 1 + toMin); j++)
                {
                    // Each window sample is blended in with weight 1/(count2 + 1): 1 for the
                    // first, 1/2 for the second, 1/3 for the third.
                    newValue = SingleUtilities.Lerp(newValue, yRes[j], 1f / (count2 + 1));
                    count2++;
                }
                resultX[i] = xRes[i];
                resultY[i] = newValue;
            }
            return (resultX, resultY);
        }
    }
}
