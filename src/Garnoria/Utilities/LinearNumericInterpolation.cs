/*
 * Linear interpolation of floats through SingleUtilities.Lerp, as a two-value blend and as an
 * evenly spaced resampler of a sampled curve. A single shared Instance is built by the static
 * constructor.
 */
namespace Garnoria.Utilities
{
    public class LinearNumericInterpolation : IUniaxialDataInterpolation<float>, ILinearDataInterpolation<float>
    {

        public static LinearNumericInterpolation Instance { get; private set; }

        static LinearNumericInterpolation()
        {
            Instance = new LinearNumericInterpolation();
        }

        private LinearNumericInterpolation()
        {
        }

        public float Interpolate(float value1, float value2, double amount)
        {
            return SingleUtilities.Lerp(value1, value2, (float)amount);
        }

        public (double[] xArray, float[] yArray) Interpolate(double[] xArray, float[] yArray, int count)
        {
            // Mismatched arrays or fewer than two samples are returned unchanged; positions must
            // ascend.
            if (xArray.Length == yArray.Length && xArray.Length > 1)
            {
                // Step between outputs; e.g. positions 0 and 1 with count 1001 give 0.001.
                var d = (xArray[xArray.Length - 1] - xArray[0]) / (count - 1);
                var xValue = new double[count];
                var yValue = new float[count];
                for (int i = 0, j = 0; i < count - 1; i++)
                {
                    var x = d * i + xArray[0];
                    // Moves j forward until segment j to j + 1 covers x.
                    while (x > xArray[j + 1])
                    {
                        j++;
                    }

                    xValue[i] = x;
                    yValue[i] = Interpolate(yArray[j], yArray[j + 1], (float)((x - xArray[j]) / (xArray[j + 1] - xArray[j])));
                }

                // Set from the last input rather than computed, so the end matches exactly.
                xValue[count - 1] = xArray[xArray.Length - 1];
                yValue[count - 1] = yArray[yArray.Length - 1];

                return (xValue, yValue);
            }

            return (xArray, yArray);
        }

    }

}
