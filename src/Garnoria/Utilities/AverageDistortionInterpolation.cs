/*
 * Smooths a sequence of Distortion samples. It first resamples them to count points through
 * LinearDistortionInterpolation, then replaces each point with a blend of a window of neighbours
 * centred on it, keeping the resampled x values.
 */
using System;
using Garnoria.Data;

namespace Garnoria.Utilities
{
    public class AverageDistortionInterpolation : IUniaxialDataInterpolation<Distortion>
    {
        /// <summary>
        /// The one shared instance, built by the static constructor; the private constructor keeps
        /// callers from making others.
        /// </summary>
        public static AverageDistortionInterpolation Instance { get; private set; }

        static AverageDistortionInterpolation()
        {
            Instance = new AverageDistortionInterpolation();
        }

        private AverageDistortionInterpolation()
        {

        }

        public (double[] xArray, Distortion[] yArray) Interpolate(double[] xArray, Distortion[] yArray, int count)
        {
            var result = LinearDistortionInterpolation.Instance.Interpolate(xArray, yArray, count);
            var xRes = result.xArray;
            var yRes = result.yArray;
            var resultX = new double[xRes.Length];
            var resultY = new Distortion[yRes.Length];
            for (int i = 0; i < xRes.Length; i++)
            {
                int count2 = 0;
                var newValue = Distortion.Empty;
                // Half-width of the window is (count - 1) / 25, shrunk near either end so the
                // window stays centred and in range: count = 101 gives 4 (nine samples) in the
                // middle, but only 1 at i = 1 and 0 at both ends.
                int toMin = Math.Min(Math.Min((count - 1) / 25, i), Math.Min((count - 1) / 25, yRes.Length - i - 1));
                for (int j = i - toMin; j < (i + 1 + toMin); j++)
                {
                    newValue = Distortion.Lerp(newValue, yRes[j], 1f / (count2 + 1));
                    count2++;
                }
                resultX[i] = xRes[i];
                resultY[i] = newValue;
            }
            return (resultX, resultY);
        }
    }
}
