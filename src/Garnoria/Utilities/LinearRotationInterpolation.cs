/*
 * Rotation interpolation of quaternions through Quaternion.Slerp, the spherical blend, as a
 * two-value blend and as an evenly spaced resampler of sampled rotations. The static constructor
 * creates the single shared Instance.
 */
using System.Numerics;

namespace Garnoria.Utilities
{
    public class LinearRotationInterpolation : IUniaxialDataInterpolation<Quaternion>, ILinearDataInterpolation<Quaternion>
    {

        public static LinearRotationInterpolation Instance { get; private set; }

        static LinearRotationInterpolation()
        {
            Instance = new LinearRotationInterpolation();
        }

        private LinearRotationInterpolation()
        {
        }

        public Quaternion Interpolate(Quaternion value1, Quaternion value2, double amount)
        {
            return Quaternion.Slerp(value1, value2, (float)amount);
        }

        public (double[] xArray, Quaternion[] yArray) Interpolate(double[] xArray, Quaternion[] yArray, int count)
        {
            // Mismatched arrays or fewer than two samples are returned untouched; positions must
            // ascend.
            if (xArray.Length == yArray.Length && xArray.Length > 1)
            {
                // Output spacing; e.g. positions 0, 0.5, 1 and count 5 give 0.25.
                var d = (xArray[xArray.Length - 1] - xArray[0]) / (count - 1);
                var xValue = new double[count];
                var yValue = new Quaternion[count];
                for (int i = 0, j = 0; i < count - 1; i++)
                {
                    // j advances to the segment containing x, so each pair is slerped by the
                    // fraction of x within it.
                    var x = d * i + xArray[0];
                    while (x > xArray[j + 1])
                    {
                        j++;
                    }

                    xValue[i] = x;
                    yValue[i] = Interpolate(yArray[j], yArray[j + 1], (float)((x - xArray[j]) / (xArray[j + 1] - xArray[j])));
                }

                // The last output copies the last input exactly, avoiding rounding at the end.
                xValue[count - 1] = xArray[xArray.Length - 1];
                yValue[count - 1] = yArray[yArray.Length - 1];

                return (xValue, yValue);
            }

            return (xArray, yArray);
        }

    }

}
