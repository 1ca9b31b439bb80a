/*
 * Gives quaternions no spline fit: Interpolate forwards the call, so the result equals
 * AverageRotationInterpolation's for the same arguments.
 */
using System.Numerics;

namespace Garnoria.Utilities
{
    public class SplineRotationInterpolation : IUniaxialDataInterpolation<Quaternion>
    {
        public static SplineRotationInterpolation Instance { get; private set; }

        static SplineRotationInterpolation()
        {
            Instance = new SplineRotationInterpolation();
        }

        private SplineRotationInterpolation()
        {

        }

        public (double[] xArray, Quaternion[] yArray) Interpolate(double[] xArray, Quaternion[] yArray, int count)
        {
            return AverageRotationInterpolation.Instance.Interpolate(xArray, yArray, count);
        }
    }
}
