/*
 * Resamples Distortion samples by running SplineNumericInterpolation on each of the nine fields
 * separately and rebuilding one Distortion per output point. Every field is run with the same
 * xArray and count, but the spline's output x grid also depends on the field's values, so only the
 * Fx run's x values are kept and the other fields are paired with them by index.
 */
using System.Linq;
using Garnoria.Data;

namespace Garnoria.Utilities
{
    public class SplineDistortionInterpolation : IUniaxialDataInterpolation<Distortion>
    {
        public static SplineDistortionInterpolation Instance { get; private set; }

        static SplineDistortionInterpolation()
        {
            Instance = new SplineDistortionInterpolation();
        }

        private SplineDistortionInterpolation()
        {

        }

        public (double[] xArray, Distortion[] yArray) Interpolate(double[] xArray, Distortion[] yArray, int count)
        {
            var resultFx = SplineNumericInterpolation.Instance.Interpolate(xArray, yArray.Select(t => t.Fx).ToArray(), count);
            var resultXX = resultFx.xArray;
            var resultXY = resultFx.yArray;
            var resultFy = SplineNumericInterpolation.Instance.Interpolate(xArray, yArray.Select(t => t.Fy).ToArray(), count).yArray;
            var resultCx = SplineNumericInterpolation.Instance.Interpolate(xArray, yArray.Select(t => t.Cx).ToArray(), count).yArray;
            var resultCy = SplineNumericInterpolation.Instance.Interpolate(xArray, yArray.Select(t => t.Cy).ToArray(), count).yArray;
            var resultK1 = SplineNumericInterpolation.Instance.Interpolate(xArray, yArray.Select(t => t.K1).ToArray(), count).yArray;
            var resultK2 = SplineNumericInterpolation.Instance.Interpolate(xArray, yArray.Select(t => t.K2).ToArray(), count).yArray;
            var resultK3 = SplineNumericInterpolation.Instance.Interpolate(xArray, yArray.Select(t => t.K3).ToArray(), count).yArray;
            var resultP1 = SplineNumericInterpolation.Instance.Interpolate(xArray, yArray.Select(t => t.P1).ToArray(), count).yArray;
            var resultP2 = SplineNumericInterpolation.Instance.Interpolate(xArray, yArray.Select(t => t.P2).ToArray(), count).yArray;

            // The loop is sized by the Fx run, so each other field's run must return at least that
            // many points.
            double[] xResult = new double[resultXX.Length];
            Distortion[] yResult = new Distortion[resultXY.Length];
            for (int i = 0; i < xResult.Length; i++)
            {
                xResult[i] = resultXX[i];
                // Fields pass to the constructor in the order they were pulled out with Select
                // above.
                yResult[i] = new Distortion(resultXY[i], resultFy[i], resultCx[i], resultCy[i], resultK1[i], resultK2[i], resultK3[i], resultP1[i], resultP2[i]);
            }
            return (xResult, yResult);
        }
    }
}
