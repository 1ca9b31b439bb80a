/*
 * Resamples Vector3 positions by running PolynomialNumericInterpolation on X, Y and Z separately
 * with the same x values and count, then zipping the three results back into vectors on the X
 * run's grid.
 */
using System.Linq;
using System.Numerics;

namespace Garnoria.Utilities
{
    public class PolynomiaPositionInterpolation : IUniaxialDataInterpolation<Vector3>
    {
        public static PolynomiaPositionInterpolation Instance { get; private set; }

        static PolynomiaPositionInterpolation()
        {
            Instance = new PolynomiaPositionInterpolation();
        }

        private PolynomiaPositionInterpolation()
        {

        }

        public (double[] xArray, Vector3[] yArray) Interpolate(double[] xArray, Vector3[] yArray, int count)
        {
            var resultX = PolynomialNumericInterpolation.Instance.Interpolate(xArray, yArray.Select(t => t.X).ToArray(), count);
            var resultXX = resultX.xArray;
            var resultXY = resultX.yArray;
            var resultY = PolynomialNumericInterpolation.Instance.Interpolate(xArray, yArray.Select(t => t.Y).ToArray(), count).yArray;
            var resultZ = PolynomialNumericInterpolation.Instance.Interpolate(xArray, yArray.Select(t => t.Z).ToArray(), count).yArray;
            double[] xResult = new double[resultXX.Length];
            Vector3[] yResult = new Vector3[resultXY.Length];
            // The x grid depends only on xArray and count, not on the axis values, so index i
            // refers to the same x in all three arrays.
            for (int i = 0; i < xResult.Length; i++)
            {
                xResult[i] = resultXX[i];
                yResult[i] = new Vector3(resultXY[i], resultY[i], resultZ[i]);
            }
            return (xResult, yResult);
        }
    }
}
