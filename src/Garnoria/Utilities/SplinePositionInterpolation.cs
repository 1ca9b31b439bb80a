/*
 * Resamples Vector3 positions by running SplineNumericInterpolation on X, Y and Z separately and
 * zipping the results into vectors.
 */
using System.Linq;
using System.Numerics;

namespace Garnoria.Utilities
{
    public class SplinePositionInterpolation : IUniaxialDataInterpolation<Vector3>
    {
        public static SplinePositionInterpolation Instance { get; private set; }

        static SplinePositionInterpolation()
        {
            Instance = new SplinePositionInterpolation();
        }

        private SplinePositionInterpolation()
        {

        }

        public (double[] xArray, Vector3[] yArray) Interpolate(double[] xArray, Vector3[] yArray, int count)
        {
            var resultX = SplineNumericInterpolation.Instance.Interpolate(xArray, yArray.Select(t => t.X).ToArray(), count);
            var resultXX = resultX.xArray;
            var resultXY = resultX.yArray;
            var resultY = SplineNumericInterpolation.Instance.Interpolate(xArray, yArray.Select(t => t.Y).ToArray(), count).yArray;
            var resultZ = SplineNumericInterpolation.Instance.Interpolate(xArray, yArray.Select(t => t.Z).ToArray(), count).yArray;
            // The spline's output x grid depends on each axis's values, so only the X run's x
            // values are kept, Y and Z are paired with them by index, and the loop relies on those
            // runs returning at least as many points.
            double[] xResult = new double[resultXX.Length];
            Vector3[] yResult = new Vector3[resultXY.Length];
            for (int i = 0; i < xResult.Length; i++)
            {
                xResult[i] = resultXX[i];
                yResult[i] = new Vector3(resultXY[i], resultY[i], resultZ[i]);
            }
            return (xResult, yResult);
        }
    }
}
