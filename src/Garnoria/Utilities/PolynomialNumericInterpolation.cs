/*
 * Resamples float samples to count evenly spaced x values by evaluating the single Lagrange
 * polynomial that passes through every input point.
 */
namespace Garnoria.Utilities
{
    public class PolynomialNumericInterpolation : IUniaxialDataInterpolation<float>
    {
        public static PolynomialNumericInterpolation Instance { get; private set; }
        static PolynomialNumericInterpolation()
        {
            Instance = new PolynomialNumericInterpolation();
        }

        private PolynomialNumericInterpolation()
        {

        }

        /// <summary>
        /// Requires equal-length arrays with at least two points, otherwise both inputs come back
        /// unchanged; x values must be distinct, as equal ones zero a basis denominator. Work grows
        /// with count times the square of the input length.
        /// </summary>
        public (double[] xArray, float[] yArray) Interpolate(double[] xArray, float[] yArray, int count)
        {
            if (xArray.Length == yArray.Length && xArray.Length > 1)
            {
                double tx = (xArray[xArray.Length - 1] - xArray[0]) / (count - 1);
                double[] newXArray = new double[count];
                float[] newYArray = new float[count];
                for (int i = 0; i < count - 1; i++)
                {
                    // Example: x = 0, 1, 2 and y = 0, 1, 4 with count 5 give tx = 0.5 and t = 0,
                    // 0.5, 1, 1.5; the polynomial is x², so t = 1.5 yields 2.25.
                    double t = tx * i + xArray[0];
                    float result = 0;
                    for (int j = 0; j < xArray.Length; j++)
                    {
                        double newPoint = 1;
                        for (int k = 0; k < xArray.Length; k++)
                        {
                            if (k != j)
                            {
                                newPoint = newPoint * (t - xArray[k]) / (xArray[j] - xArray[k]);
                            }
                        }
                        result = result + (float)newPoint * yArray[j];
                    }
                    newXArray[i] = t;
                    newYArray[i] = result;
                }

                // The last point is copied from the input rather than evaluated, so the end lands
                // exactly on the final sample without rounding from tx steps.
                newXArray[count - 1] = xArray[xArray.Length - 1];
                newYArray[count - 1] = yArray[yArray.Length - 1];

                return (newXArray, newYArray);
            }
            return (xArray, yArray);
        }
    }
}
