/*
 * Linear interpolation of Distortion values through Distortion.Lerp, both as a two-value blend and
 * as an evenly spaced resampler. The static constructor creates the single shared Instance, and
 * the private constructor blocks any other.
 */
using Garnoria.Data;

namespace Garnoria.Utilities
{
    public class LinearDistortionInterpolation : IUniaxialDataInterpolation<Distortion>, ILinearDataInterpolation<Distortion>
    {

        public static LinearDistortionInterpolation Instance { get; private set; }

        static LinearDistortionInterpolation()
        {
            Instance = new LinearDistortionInterpolation();
        }

        private LinearDistortionInterpolation()
        {
        }

        public Distortion Interpolate(Distortion value1, Distortion value2, double amount)
        {
            return Distortion.Lerp(value1, value2, (float)amount);
        }

        public (double[] xArray, Distortion[] yArray) Interpolate(double[] xArray, Distortion[] yArray, int count)
        {
            // Needs matching arrays with at least two samples, otherwise returns them as given;
            // positions must ascend.
            if (xArray.Length == yArray.Length && xArray.Length > 1)
            {
                // Example: positions 0, 0.5, 1 with count 5 give d 0.25, and output 0.75 falls in
                // segment 1 at fraction 0.5.
                var d = (xArray[xArray.Length - 1] - xArray[0]) / (count - 1);
                var xValue = new double[count];
                var yValue = new Distortion[count];
                for (int i = 0, j = 0; i < count - 1; i++)
                {
                    var x = d * i + xArray[0];
                    // Advances to the segment whose end reaches x; j only grows as x rises.
                    while (x > xArray[j + 1])
                    {
                        j++;
                    }

                    xValue[i] = x;
                    yValue[i] = Interpolate(yArray[j], yArray[j + 1], (float)((x - xArray[j]) / (xArray[j + 1] - xArray[j])));
                }

                // Pinned to the final input so rounding in d * i cannot miss the end.
                xValue[count - 1] = xArray[xArray.Length - 1];
                yValue[count - 1] = yArray[yArray.Length - 1];

                return (xValue, yValue);
            }

            return (xArray, yArray);
        }

    }

}
