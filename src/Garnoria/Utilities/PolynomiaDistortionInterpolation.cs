/*
 * Resamples Distortion samples by fitting each of its nine fields separately with
 * PolynomialNumericInterpolation and rebuilding one Distortion per output point. Every field is
 * run with the same xArray and count, and polynomial resampling spaces x evenly from the first to
 * the last input x whatever the values are, so all runs share one grid; the x values kept are
 * those of the Fx run.
 */
using System.Linq;
using Garnoria.Data;

namespace Garnoria.Utilities
{
    public class PolynomiaDistortionInterpolation : IUniaxialDataInterpolation<Distortion>
    {
        public static PolynomiaDistortionInterpolation Instance { get; private set; }

        static PolynomiaDistortionInterpolation()
        {
            Instance = new PolynomiaDistortionInterpolation();
        }

        private PolynomiaDistortionInterpolation()
        {

        }

        public (double[] xArray, Distortion[] yArray) Interpolate(double[] xArray, Distortion[] yArray, int count)
        {
            var resultFx = PolynomialNumericInterpolation.Instance.Interpolate(xArray, yArray.Select(t => t.Fx).ToArray(), count);
            var resultXX = resultFx.xArray;
            var resultXY = resultFx.yArray;
            var resultFy = PolynomialNumericInterpolation.Instance.Interpolate(xArray, yArray.Select(t => t.Fy).ToArray(), count).yArray;
            var resultCx = PolynomialNumericInterpolation.Instance.Interpolate(xArray, yArray.Select(t => t.Cx).ToArray(), count).yArray;
            var resultCy = PolynomialNumericInterpolation.Instance.Interpolate(xArray, yArray.Select(t => t.Cy).ToArray(), count).yArray;
            var resultK1 = PolynomialNumericInterpolation.Instance.Interpolate(xArray, yArray.Select(t => t.K1).ToArray(), count).yArray;
            var resultK2 = PolynomialNumericInterpolation.Instance.Interpolate(xArray, yArray.Select(t => t.K2).ToArray(), count).yArray;
            var resultK3 = PolynomialNumericInterpolation.Instance.Interpolate(xArray, yArray.Select(t => t.K3).ToArray(), count).yArray;
            var resultP1 = PolynomialNumericInterpolation.Instance.Interpolate(xArray, yArray.Select(t => t.P1).ToArray(), count).yArray;
            var resultP2 = PolynomialNumericInterpolation.Instance.Interpolate(xArray, yArray.Select(t => t.P2).ToArray(), count).yArray;

            // The result has count points when the input has equal lengths and at least two
            // samples; with fewer than two, each field run returns its input unchanged.
            double[] xResult = new double[resultXX.Length];
            Distortion[] yResult = new Distortion[resultXY.Length];
            for (int i = 0; i < xResult.Length; i++)
            {
                xResult[i] = resultXX[i];
                // Fields go back to the constructor in the same order they were pulled out with
                // Select above.
                yResult[i] = new Distortion(resultXY[i], resultFy[i], resultCx[i], resultCy[i], resultK1[i], resultK2[i], resultK3[i], resultP1[i], resultP2[i]);
            }
            return (xResult, yResult);
        }
    }
}
