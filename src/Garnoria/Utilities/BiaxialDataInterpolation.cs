/*
 * Interpolates values of type T over a plane from scattered samples in DataList, using the edges
 * at coordinates 0 and 1 as its frame. Update resamples rows along two edges of the chosen axis
 * with the uniaxial interpolator picked by InterpolationMode. It then adds the original or
 * projected samples, Delaunay-triangulates all of these with DelaunatorSharp, and stores the
 * triangles. Interpolate finds the stored triangle that holds a query point and blends its corner
 * values with the two-value interpolator, while Extrapolate returns the nearest sample's value.
 * Setters and list edits rebuild nothing, so Update has to run after DataList or any mode changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DelaunatorSharp;

namespace Garnoria.Utilities
{

    public class BiaxialDataInterpolation<T>
    {
        /// <summary>
        /// Tolerance for treating two coordinates as the same point when merging, so entries within
        /// 0.0001 of an existing one are not added again.
        /// </summary>
        private const float dataFragmentationDelta = 0.0001f;

        /// <summary>
        /// Resampling density: Update asks for this count plus one samples, which for a row
        /// spanning 0 to 1 gives a step of 0.001.
        /// </summary>
        private const int dataFragmentationCount = 1000;

        /// <summary>
        /// Raw samples; Update only reads them, and the stored triangles go stale when this list is
        /// edited until Update runs again.
        /// </summary>
        public List<BiaxialData<T>> DataList { get; internal set; }

        public BiaxialDataUsageMode UsageMode { get; set; }

        public BiaxialDataInterpolationMode InterpolationMode { get; set; }

        public BiaxialDataFragmentationMode FragmentationMode { get; set; }

        /// <summary>
        /// Row resamplers chosen by InterpolationMode in Update; this one is also the fallback for
        /// unknown modes.
        /// </summary>
        private IUniaxialDataInterpolation<T> linearDataInterpolation;


        private IUniaxialDataInterpolation<T> averageDataInterpolation;


        private IUniaxialDataInterpolation<T> splineDataInterpolation;


        private IUniaxialDataInterpolation<T> polynomialDataInterpolation;


        /// <summary>
        /// Two-value blender that mixes corner values inside a triangle, whatever InterpolationMode
        /// is.
        /// </summary>
        private ILinearDataInterpolation<T> triangleDataInterpolation;


        /// <summary>
        /// Flat triangle store written by Update: every three consecutive entries are the corners
        /// of one triangle, scanned in order by Interpolate.
        /// </summary>
        private List<BiaxialData<T>> triangleDataList;

        /// <summary>
        /// Both lists start empty, so Interpolate returns default until samples are added and
        /// Update runs.
        /// </summary>
        public BiaxialDataInterpolation(BiaxialDataUsageMode usageMode, BiaxialDataInterpolationMode interpolationMode, BiaxialDataFragmentationMode fragmentationMode, IUniaxialDataInterpolation<T> linearDataInterpolation, IUniaxialDataInterpolation<T> averageDataInterpolation, IUniaxialDataInterpolation<T> splineDataInterpolation, IUniaxialDataInterpolation<T> polynomialDataInterpolation, ILinearDataInterpolation<T> triangleDataInterpolation)
        {
            UsageMode = usageMode;
            InterpolationMode = interpolationMode;
            FragmentationMode = fragmentationMode;
            this.linearDataInterpolation = linearDataInterpolation;
            this.averageDataInterpolation = averageDataInterpolation;
            this.splineDataInterpolation = splineDataInterpolation;
            this.polynomialDataInterpolation = polynomialDataInterpolation;
            this.triangleDataInterpolation = triangleDataInterpolation;
            triangleDataList = new List<BiaxialData<T>>();
            DataList = new List<BiaxialData<T>>();
        }

        /// <summary>
        /// A bounding-box test first rejects points beyond all three corners on any side; each flag
        /// is then the cross product of an edge with the vector to the point, and the point counts
        /// as inside when all three share a sign, with zeros allowed so edges and corners count
        /// too.
        /// </summary>
        private bool IsDataInTriangle(BiaxialData<T> data0, BiaxialData<T> data1, BiaxialData<T> data2, float x, float y)
        {
            if ((x > data0.X && x > data1.X && x > data2.X) || (x < data0.X && x < data1.X && x < data2.X) || (y > data0.Y && y > data1.Y && y > data2.Y) || (y < data0.Y && y < data1.Y && y < data2.Y))
            {
                return false;
            }

            var flag0 = (data0.X - x) * (data1.Y - data0.Y) - (data1.X - data0.X) * (data0.Y - y);
            var flag1 = (data1.X - x) * (data2.Y - data1.Y) - (data2.X - data1.X) * (data1.Y - y);
            var flag2 = (data2.X - x) * (data0.Y - data2.Y) - (data0.X - data2.X) * (data2.Y - y);

            return (flag0 >= 0 && flag1 >= 0 && flag2 >= 0) || (flag0 <= 0 && flag1 <= 0 && flag2 <= 0);
        }

        /// <summary>
        /// Blends in two stages: along two edges to the vertical line at x, then between those two
        /// crossings by y.
        /// </summary>
        private T InterpolateOnTriangle(BiaxialData<T> data0, BiaxialData<T> data1, BiaxialData<T> data2, float x, float y)
        {
            var dataArray = new BiaxialData<T>[] { data0, data1, data2 }.OrderBy(t => t.X).ToArray();
            // After sorting by X, the first and last corners swap when x lies right of the middle
            // corner or on a vertical left edge, so dataArray[0] is the corner alone on its side
            // of x and both edges from it cross that line.
            if ((dataArray[1].X == x && dataArray[1].X == dataArray[0].X) || (x > dataArray[1].X))
            {
                (dataArray[0], dataArray[2]) = (dataArray[2], dataArray[0]);
            }

            // Fractions along edges 0-1 and 0-2 where X equals x, 0 for a vertical edge. Example:
            // corners (1,0), (0,1), (0,0) after the swap and query (0.5, 0.25) give both fractions
            // 0.5, y0 0.5, y1 0 and a final amount of 0.5.
            var amount0 = dataArray[0].X == dataArray[1].X ? 0 : (dataArray[0].X - x) / (dataArray[0].X - dataArray[1].X);
            var amount1 = dataArray[0].X == dataArray[2].X ? 0 : (dataArray[0].X - x) / (dataArray[0].X - dataArray[2].X);
            var y0 = dataArray[0].Y + amount0 * (dataArray[1].Y - dataArray[0].Y);
            var y1 = dataArray[0].Y + amount1 * (dataArray[2].Y - dataArray[0].Y);
            var value0 = triangleDataInterpolation.Interpolate(dataArray[0].Value, dataArray[1].Value, amount0);
            var value1 = triangleDataInterpolation.Interpolate(dataArray[0].Value, dataArray[2].Value, amount1);
            var amount = y0 == y1 ? 0 : (y0 - y) / (y0 - y1);

            return triangleDataInterpolation.Interpolate(value0, value1, amount);
        }

        /// <summary>
        /// Blends two values by where x falls between their X coordinates; equal X gives amount 0
        /// and the lower-X value.
        /// </summary>
        private T InterpolateOnSegment(BiaxialData<T> data0, BiaxialData<T> data1, float x)
        {
            var dataArray = new BiaxialData<T>[] { data0, data1 }.OrderBy(t => t.X).ToArray();
            var amount = dataArray[0].X == dataArray[1].X ? 0 : (dataArray[0].X - x) / (dataArray[0].X - dataArray[1].X);

            return triangleDataInterpolation.Interpolate(dataArray[0].Value, dataArray[1].Value, amount);
        }

        /// <summary>
        /// Nearest sample by squared distance; ties go to the earliest entry because OrderBy is
        /// stable. Returns default when DataList is empty or the lookup throws.
        /// </summary>
        public T Extrapolate(float x, float y)
        {
            try
            {
                if (DataList.Count > 0)
                {
                    return DataList.OrderBy(t => Math.Pow(t.X - x, 2) + Math.Pow(t.Y - y, 2)).First().Value;
                }
            }
            catch
            {
            }

            return default;
        }

        /// <summary>
        /// Uses the first stored triangle that contains the point, so a point on a shared edge
        /// takes the earlier one. Returns default when none contains it, when Update built none, or
        /// on any exception.
        /// </summary>
        public T Interpolate(float x, float y)
        {
            try
            {
                // Steps by three; the Count - 2 bound keeps i + 2 in range.
                for (int i = 0; i < triangleDataList.Count - 2; i += 3)
                {
                    if (IsDataInTriangle(triangleDataList[i], triangleDataList[i + 1], triangleDataList[i + 2], x, y))
                    {
                        return InterpolateOnTriangle(triangleDataList[i], triangleDataList[i + 1], triangleDataList[i + 2], x, y);
                    }
                }
            }
            catch
            {
            }

            return default;
        }

        /// <summary>
        /// Rebuilds the triangle store from DataList and the current modes; a None usage or
        /// interpolation mode, or no samples, leaves it empty.
        /// </summary>
        public void Update()
        {
            triangleDataList.Clear();
            if (UsageMode != BiaxialDataUsageMode.None && InterpolationMode != BiaxialDataInterpolationMode.None && DataList.Count > 0)
            {
                IUniaxialDataInterpolation<T> interpolation;
                // Super shares Linear's value, so it lands on the Linear case.
                switch (InterpolationMode)
                {
                    case BiaxialDataInterpolationMode.Linear:
                        interpolation = linearDataInterpolation;
                        break;
                    case BiaxialDataInterpolationMode.Average:
                        interpolation = averageDataInterpolation;
                        break;
                    case BiaxialDataInterpolationMode.Spline:
                        interpolation = splineDataInterpolation;
                        break;
                    case BiaxialDataInterpolationMode.Polynomial:
                        interpolation = polynomialDataInterpolation;
                        break;
                    default:
                        interpolation = linearDataInterpolation;
                        break;
                }

                // When UsageMode is XY and FragmentationMode is None, neither branch below runs,
                // this list stays empty and Update ends with no triangles.
                List<BiaxialData<T>> interpolationList = new List<BiaxialData<T>>();
                // fragment
                if ((UsageMode == BiaxialDataUsageMode.XY && FragmentationMode == BiaxialDataFragmentationMode.X) || UsageMode == BiaxialDataUsageMode.X)
                {
                    // One resampled row along X for each of the edges y = 0 and y = 1.
                    for (int i = 0; i < 2; i++)
                    {
                        List<UniaxialData<T>> _dataList = new List<UniaxialData<T>>();
                        #region Use '_dataList' To Interpolate Fragmentation Data '_interpolationList'

                        // In X mode the row ends take the values of the smallest-X and largest-X
                        // samples and every sample feeds both rows; otherwise the ends take the
                        // nearest sample's value at (0, i) and (1, i).
                        if (UsageMode == BiaxialDataUsageMode.X) // 特例
                        {
                            _dataList.Add(new UniaxialData<T>(0, DataList.OrderBy(t => t.X).First().Value));
                            _dataList.Add(new UniaxialData<T>(1, DataList.OrderByDescending(t => t.X).First().Value));
                        }
                        else
                        {
                            _dataList.Add(new UniaxialData<T>(0, Extrapolate(0, i)));
                            _dataList.Add(new UniaxialData<T>(1, Extrapolate(1, i)));
                        }
                        // Adds samples lying exactly on this edge, or all in X mode, unless an
                        // entry sits within tolerance in X; the end values go in first, so a
                        // sample at X 0 or 1 does not replace them.
                        for (int j = 0; j < DataList.Count; j++)
                        {
                            if (UsageMode == BiaxialDataUsageMode.X || DataList[j].Y == i)
                            {
                                if (_dataList.Count(t => t.X > DataList[j].X - dataFragmentationDelta && t.X < DataList[j].X + dataFragmentationDelta) == 0)
                                {
                                    _dataList.Add(new UniaxialData<T>(DataList[j].X, DataList[j].Value));
                                }
                            }
                        }

                        // The resampler walks positions in ascending order, so sorting has to come
                        // before the call.
                        _dataList = _dataList.OrderBy(t => t.X).ToList();

                        // Positions outside 0 to 1 in the result are dropped below.
                        var result = interpolation.Interpolate(_dataList.Select(t => t.X).ToArray(), _dataList.Select(t => t.Value).ToArray(), dataFragmentationCount + 1);
                        var xArray = result.Item1;
                        var yArray = result.Item2;
                        for (int j = 0; j < xArray.Length; j++)
                        {
                            if (xArray[j] >= 0 && xArray[j] <= 1)
                            {
                                // Each kept sample becomes a triangulation point on the edge Y =
                                // i.
                                interpolationList.Add(new BiaxialData<T>(xArray[j], i, yArray[j]));
                            }
                        }

                        #endregion
                    }

                    // In XY mode each original sample is added unless a generated point lies
                    // within tolerance on both axes, so interior samples shape the triangles.
                    if (UsageMode == BiaxialDataUsageMode.XY)
                    {
                        for (int i = 0; i < DataList.Count; i++)
                        {
                            if (interpolationList.Count(t => t.X > DataList[i].X - dataFragmentationDelta && t.X < DataList[i].X + dataFragmentationDelta && t.Y > DataList[i].Y - dataFragmentationDelta && t.Y < DataList[i].Y + dataFragmentationDelta) == 0)
                            {
                                interpolationList.Add(new BiaxialData<T>(DataList[i].X, DataList[i].Y, DataList[i].Value));
                            }
                        }
                    }
                    else if (UsageMode == BiaxialDataUsageMode.X) // 特例
                    {
                        // In X mode each sample is copied with its value to both edges, Y 0 and Y
                        // 1.
                        for (int i = 0; i < DataList.Count; i++)
                        {
                            if (interpolationList.Count(t => t.X > DataList[i].X - dataFragmentationDelta && t.X < DataList[i].X + dataFragmentationDelta && t.Y > -dataFragmentationDelta && t.Y < dataFragmentationDelta) == 0)
                            {
                                interpolationList.Add(new BiaxialData<T>(DataList[i].X, 0, DataList[i].Value));
                            }
                            if (interpolationList.Count(t => t.X > DataList[i].X - dataFragmentationDelta && t.X < DataList[i].X + dataFragmentationDelta && t.Y > 1 - dataFragmentationDelta && t.Y < 1 + dataFragmentationDelta) == 0)
                            {
                                interpolationList.Add(new BiaxialData<T>(DataList[i].X, 1, DataList[i].Value));
                            }
                        }
                    }
                }
                else if ((UsageMode == BiaxialDataUsageMode.XY && FragmentationMode == BiaxialDataFragmentationMode.Y) || UsageMode == BiaxialDataUsageMode.Y)
                {
                    // Mirror of the X branch with axes swapped: rows lie on the edges x = 0 and x
                    // = 1, and UniaxialData's X field holds the Y coordinate.
                    for (int i = 0; i < 2; i++)
                    {
                        List<UniaxialData<T>> _dataList = new List<UniaxialData<T>>();
                        #region Use '_dataList' To Interpolate Fragmentation Data '_interpolationList'

                        // In Y mode the row ends take the values of the smallest-Y and largest-Y
                        // samples; otherwise the nearest sample's value at (i, 0) and (i, 1).
                        if (UsageMode == BiaxialDataUsageMode.Y) // 特例
                        {
                            _dataList.Add(new UniaxialData<T>(0, DataList.OrderBy(t => t.Y).First().Value));
                            _dataList.Add(new UniaxialData<T>(1, DataList.OrderByDescending(t => t.Y).First().Value));
                        }
                        else
                        {
                            _dataList.Add(new UniaxialData<T>(0, Extrapolate(i, 0)));
                            _dataList.Add(new UniaxialData<T>(1, Extrapolate(i, 1)));
                        }
                        for (int j = 0; j < DataList.Count; j++)
                        {
                            // Samples on the edge X = i, or all in Y mode, go in unless their Y is
                            // already within tolerance.
                            if (UsageMode == BiaxialDataUsageMode.Y || DataList[j].X == i)
                            {
                                if (_dataList.Count(t => t.X > DataList[j].Y - dataFragmentationDelta && t.X < DataList[j].Y + dataFragmentationDelta) == 0)
                                {
                                    _dataList.Add(new UniaxialData<T>(DataList[j].Y, DataList[j].Value));
                                }
                            }
                        }

                        _dataList = _dataList.OrderBy(t => t.X).ToList();

                        var result = interpolation.Interpolate(_dataList.Select(t => t.X).ToArray(), _dataList.Select(t => t.Value).ToArray(), dataFragmentationCount + 1);
                        var xArray = result.Item1;
                        var yArray = result.Item2;
                        for (int j = 0; j < xArray.Length; j++)
                        {
                            if (xArray[j] >= 0 && xArray[j] <= 1)
                            {
                                // Resampled positions become Y coordinates on the edge X = i.
                                interpolationList.Add(new BiaxialData<T>(i, xArray[j], yArray[j]));
                            }
                        }

                        #endregion
                    }

                    // Same merge of original samples as in the X branch.
                    if (UsageMode == BiaxialDataUsageMode.XY)
                    {
                        for (int i = 0; i < DataList.Count; i++)
                        {
                            if (interpolationList.Count(t => t.X > DataList[i].X - dataFragmentationDelta && t.X < DataList[i].X + dataFragmentationDelta && t.Y > DataList[i].Y - dataFragmentationDelta && t.Y < DataList[i].Y + dataFragmentationDelta) == 0)
                            {
                                interpolationList.Add(new BiaxialData<T>(DataList[i].X, DataList[i].Y, DataList[i].Value));
                            }
                        }
                    }
                    else if (UsageMode == BiaxialDataUsageMode.Y) // 特例
                    {
                        // In Y mode each sample is copied to both edges, X 0 and X 1.
                        for (int i = 0; i < DataList.Count; i++)
                        {
                            if (interpolationList.Count(t => t.X > -dataFragmentationDelta && t.X < dataFragmentationDelta && t.Y > DataList[i].Y - dataFragmentationDelta && t.Y < DataList[i].Y + dataFragmentationDelta) == 0)
                            {
                                interpolationList.Add(new BiaxialData<T>(0, DataList[i].Y, DataList[i].Value));
                            }
                            if (interpolationList.Count(t => t.X > 1 - dataFragmentationDelta && t.X < 1 + dataFragmentationDelta && t.Y > DataList[i].Y - dataFragmentationDelta && t.Y < DataList[i].Y + dataFragmentationDelta) == 0)
                            {
                                interpolationList.Add(new BiaxialData<T>(1, DataList[i].Y, DataList[i].Value));
                            }
                        }
                    }
                }

                // Nothing to triangulate; the store stays empty.
                if (interpolationList.Count == 0)
                {
                    return;
                }

                // BiaxialData entries serve directly as points, so triangle points can be cast
                // back to reach their values.
                IPoint[] points = interpolationList.ToArray();
                Delaunator delaunator = new Delaunator(points);
                var triangleList = delaunator.GetTriangles().ToList();
                // Appends each triangle's points in order, giving the triples Interpolate reads.
                for (int i = 0; i < triangleList.Count; i++)
                {
                    triangleDataList.AddRange(triangleList[i].Points.Select(t => ((BiaxialData<T>)t)).ToList());
                }
            }
        }

        /// <summary>
        /// Replaces DataList with a copy sorted by X then Y; stored triangles stay as they are
        /// until Update runs.
        /// </summary>
        public void OrderByXThenByY()
        {
            DataList = DataList.OrderBy(t => t.X).ThenBy(t => t.Y).ToList();
        }

        /// <summary>
        /// Same, with Y as the primary key.
        /// </summary>
        public void OrderByYThenByX()
        {
            DataList = DataList.OrderBy(t => t.Y).ThenBy(t => t.X).ToList();
        }

        /// <summary>
        /// Empties samples and triangles; Interpolate and Extrapolate then return default.
        /// </summary>
        public void Clear()
        {
            triangleDataList.Clear();
            DataList.Clear();
        }

    }

    /// <summary>
    /// Picks the resampled axis for XY usage; Shared and Lens are aliases of X and Y.
    /// </summary>
    public enum BiaxialDataFragmentationMode
    {
        None, X, Y, Shared = X, Lens = Y
    }

    /// <summary>
    /// Super is an alias of Linear.
    /// </summary>
    public enum BiaxialDataInterpolationMode
    {
        None, Linear, Average, Spline, Polynomial, Super = Linear
    }

    /// <summary>
    /// X is the zoom axis and Y the focus axis.
    /// </summary>
    public enum BiaxialDataUsageMode
    {
        /// <summary>
        /// Never, Focus and Lens alias None, XY and Y; X and Y usage ignore each sample's other
        /// coordinate.
        /// </summary>
        None, X, Y, XY, Never = None, Focus = XY, Lens = Y
    }

    /// <summary>
    /// Blends two values; as with the shown Lerp and Slerp, amount 0 gives value1 and rising
    /// amounts move toward value2.
    /// </summary>
    public interface ILinearDataInterpolation<T>
    {

        T Interpolate(T value1, T value2, double amount);

    }

    /// <summary>
    /// Resamples a curve given by ascending positions and their values into count pairs; Update
    /// passes 1001.
    /// </summary>
    public interface IUniaxialDataInterpolation<T>
    {

        (double[] xArray, T[] yArray) Interpolate(double[] xArray, T[] yArray, int count);

    }

    public enum TriaxialDataInterpolationMode
    {
        None, Linear, Relational, Nearest
    }

}
