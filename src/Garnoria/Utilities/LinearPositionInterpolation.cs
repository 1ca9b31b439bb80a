/*
 * Linear interpolation of Vector3 positions through Vector3.Lerp, serving as both a two-value
 * blend and an evenly spaced resampler of a sampled path. The static constructor creates the one
 * shared Instance.
 */
using System.Numerics;

namespace Garnoria.Utilities
{
    public class LinearPositionInterpolation : IUniaxialDataInterpolation<Vector3>, ILinearDataInterpolation<Vector3>
    {

        public static LinearPositionInterpolation Instance { get; private set; }

        static LinearPositionInterpolation()
        {
            Instance = new LinearPositionInterpolation();
        }

        private LinearPositionInterpolation()
        {
        }

        public Vector3 Interpolate(Vector3 value1, Vector3 value2, double amount)
        {
            return Vector3.Lerp(value1, value2, (float)amount);
        }

        public (double[] xArray, Vector3[] yArray) Interpolate(double[] xArray, Vector3[] yArray, int count)
        {
            // Without matching arrays of at least two samples the inputs come back as given;
            // positions must ascend.
            if (xArray.Length == yArray.Length && xArray.Length > 1)
            {
                // Even spacing across the input span; e.g. 0 to 2 with count 3 gives 1.
                var d = (xArray[xArray.Length - 1] - xArray[0]) / (count - 1);
                var xValue = new double[count];
                var yValue = new Vector3[count];
                for (int i = 0, j = 0; i < count - 1; i++)
                {
                    // x only grows, so the segment index j only moves forward.
                    var x = d * i + xArray[0];
                    while (x > xArray[j + 1])
                    {
                        j++;
                    }

                    xValue[i] = x;
                    yValue[i] = Interpolate(yArray[j], yArray[j + 1], (float)((x - xArray[j]) / (xArray[j + 1] - xArray[j])));
                }

                // Final output copies the last input so rounding cannot shift the end.
                xValue[count - 1] = xArray[xArray.Length - 1];
                yValue[count - 1] = yArray[yArray.Length - 1];

                return (xValue, yValue);
            }

            return (xArray, yArray);
        }

    }

}
