/*
 * Smooths Vector3 positions by resampling them through LinearPositionInterpolation to count
 * points, then averaging each point with neighbours in a window that narrows at the ends, keeping
 * the resampled x values.
 */
using System;
using System.Numerics;

namespace Garnoria.Utilities
{
    public class AveragePositionInterpolation : IUniaxialDataInterpolation<Vector3>
    {
        public static AveragePositionInterpolation Instance { get; private set; }

        static AveragePositionInterpolation()
        {
            Instance = new AveragePositionInterpolation();
        }

        private AveragePositionInterpolation()
        {

        }

        public (double[] xArray, Vector3[] yArray) Interpolate(double[] xArray, Vector3[] yArray, int count)
        {
            var result = LinearPositionInterpolation.Instance.Interpolate(xArray, yArray, count);
            var xRes = result.xArray;
            var yRes = result.yArray;
            var resultX = new double[xRes.Length];
            var resultY = new Vector3[yRes.Length];
            for (int i = 0; i < xRes.Length; i++)
            {
                int count2 = 0;
                var newValue = Vector3.Zero;
                int toMin = Math.Min(Math.Min((count - 1) / 25, i), Math.Min((count - 1) / 25, yRes.Length - i - 1));
                for (int j = i - toMin; j < (i + 1 + toMin); j++)
                {
                    // Vector3.Lerp with weight 1/(count2 + 1) keeps a running mean: X values 2, 4,
                    // 9 give 2, then 3, then 5, the mean of all three, so the Zero start drops out
                    // at the first step.
                    newValue = Vector3.Lerp(newValue, yRes[j], 1f / (count2 + 1));
                    count2++;
                }
                resultX[i] = xRes[i];
                resultY[i] = newValue;
            }
            return (resultX, resultY);
        }
    }
}
