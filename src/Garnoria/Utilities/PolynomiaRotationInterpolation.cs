/*
 * Gives quaternions no polynomial fit: Interpolate forwards the call, so the result equals
 * AverageRotationInterpolation's for the same arguments.
 */
using System.Numerics;

namespace Garnoria.Utilities
{
    public class PolynomiaRotationInterpolation : IUniaxialDataInterpolation<Quaternion>
    {
        public static PolynomiaRotationInterpolation Instance { get; private set; }

        static PolynomiaRotationInterpolation()
        {
            Instance = new PolynomiaRotationInterpolation();
        }

        private PolynomiaRotationInterpolation()
        {

        }

        public (double[] xArray, Quaternion[] yArray) Interpolate(double[] xArray, Quaternion[] yArray, int count)
        {
            return AverageRotationInterpolation.Instance.Interpolate(xArray, yArray, count);
        }
    }
}
