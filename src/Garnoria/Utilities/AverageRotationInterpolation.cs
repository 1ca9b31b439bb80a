/*
 * Smooths quaternion rotations by resampling them through LinearRotationInterpolation to count
 * points, then blending each point with its neighbours over a window that narrows at both ends; x
 * values pass through unchanged. PolynomiaRotationInterpolation and SplineRotationInterpolation
 * both forward their calls here.
 */
using System;
using System.Linq;
using System.Numerics;

namespace Garnoria.Utilities
{
    public class AverageRotationInterpolation : IUniaxialDataInterpolation<Quaternion>
    {
        public static AverageRotationInterpolation Instance { get; private set; }

        static AverageRotationInterpolation()
        {
            Instance = new AverageRotationInterpolation();
        }

        private AverageRotationInterpolation()
        {

        }

        public (double[] xArray, Quaternion[] yArray) Interpolate(double[] xArray, Quaternion[] yArray, int count)
        {
            var result = LinearRotationInterpolation.Instance.Interpolate(xArray, yArray, count);
            var xRes = result.xArray;
            var yRes = result.yArray;
            var resultX = new double[xRes.Length];
            var resultY = new Quaternion[yRes.Length];
            for (int i = 0; i < xRes.Length; i++)
            {
                int count2 = 0;
                var newValue = Quaternion.Identity;
                int toMin = Math.Min(Math.Min((count - 1) / 25, i), Math.Min((count - 1) / 25, yRes.Length - i - 1));
                for (int j = i - toMin; j < (i + 1 + toMin); j++)
                {
                    // With t = 1/(count2 + 1), the first step (t = 1) gives the first sample's
                    // rotation in place of Identity, and each later sample pulls the result toward
                    // it by a shrinking share, an incremental blend rather than an exact rotation
                    // mean.
                    newValue = Quaternion.Slerp(newValue, yRes[j], 1f / (count2 + 1));
                    count2++;
                }
                resultX[i] = xRes[i];
                resultY[i] = newValue;
            }
            return (resultX, resultY);
        }
    }
}
