/*
 * Estimates a value at a 3D position from scattered samples held in DataList. Callers fill
 * DataList and call Update, which sets the cell length that Linear mode needs; Interpolate then
 * folds every sample into one result through ILinearDataInterpolation, each weighted by its
 * distance to the query. Extrapolate instead returns the value of the closest sample.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Garnoria.Utilities
{
    public class TriaxialDataInterpolation<T>
    {
        /// <summary>
        /// Lower bound on Linear weights and on Relational squared distances, so no weight is zero
        /// and no division by zero occurs.
        /// </summary>
        const float dataInterpolationDelta = 0.0000001f;
        /// <summary>
        /// Average nearest-neighbour distance set by Update; while it stays 0, Linear mode returns
        /// default.
        /// </summary>
        float linearInterpolationCellLength;
        ILinearDataInterpolation<T> dataInterpolation;

        public List<TriaxialData<T>> DataList { get; internal set; }       
        public TriaxialDataInterpolationMode InterpolationMode { get; set; }      
     
        public TriaxialDataInterpolation(TriaxialDataInterpolationMode interpolationMode, ILinearDataInterpolation<T> dataInterpolation)
        {
            InterpolationMode = interpolationMode;
            linearInterpolationCellLength = 0f;
            this.dataInterpolation = dataInterpolation;
            DataList = new List<TriaxialData<T>>();
        }
        /// <summary>
        /// Sorts by squared distance and takes the first, so ties go to the earlier sample in
        /// DataList; an empty list or any exception gives default.
        /// </summary>
        public T Extrapolate(float x, float y, float z)
        {
            try
            {
                if (DataList.Count > 0)
                {
                    return (from t in DataList orderby Math.Pow(t.X - x, 2) + Math.Pow(t.Y - y, 2) + Math.Pow(t.Z - z, 2) select t.Value).First();
                }
            }
            catch
            {
            }
            return default(T);
        }
        public T Interpolate(float x, float y, float z)
        {
            try
            {
                // Running weighted average: each sample is blended in with fraction w/(sum+w).
                // With weights 1 then 3, the first fraction is 1/(0+1)=1, so value becomes sample
                // A; the second is 3/(1+3)=0.75, giving 0.25A+0.75B for a linear blend.
                T value; value = default(T);
                if (InterpolationMode != TriaxialDataInterpolationMode.Nearest)
                {
                    if (DataList.Count > 1)
                    {
                        switch (InterpolationMode)
                        {
                            case TriaxialDataInterpolationMode.Linear:
                                if (linearInterpolationCellLength > 0)
                                {
                                    float interpolationCoefficientSum = 0f;
                                    foreach (var dataPoint in DataList)
                                    {
                                        // Weight is 1 − distance/cellLength, floored at the delta;
                                        // with cell length 2, distance 0.5 gives 0.75 and distance
                                        // 3 gives 1e-7.
                                        var interpolationCoefficient = (float)Math.Max(1d - Math.Sqrt(Math.Pow(dataPoint.X - x, 2) + Math.Pow(dataPoint.Y - y, 2) + Math.Pow(dataPoint.Z - z, 2)) / linearInterpolationCellLength, dataInterpolationDelta);
                                        value = dataInterpolation.Interpolate(value, dataPoint.Value, interpolationCoefficient / (interpolationCoefficientSum + interpolationCoefficient));
                                        interpolationCoefficientSum += interpolationCoefficient;
                                    }
                                }
                                break;
                            case TriaxialDataInterpolationMode.Relational:
                                {
                                    float interpolationCoefficientSum = 0f;
                                    foreach (var dataPoint in DataList)
                                    {
                                        // Inverse squared distance; the floor makes a query
                                        // exactly on a sample weigh it 1e7 instead of dividing by
                                        // zero.
                                        var interpolationCoefficient = (float)(1d / Math.Max(Math.Pow(dataPoint.X - x, 2) + Math.Pow(dataPoint.Y - y, 2) + Math.Pow(dataPoint.Z - z, 2), dataInterpolationDelta));
                                        value = dataInterpolation.Interpolate(value, dataPoint.Value, interpolationCoefficient / (interpolationCoefficientSum + interpolationCoefficient));
                                        interpolationCoefficientSum += interpolationCoefficient;
                                    }
                                }
                                break;
                        }
                    }
                    else if (DataList.Count == 1)
                    {
                        value = DataList[0].Value;
                    }
                }
                return value;
            }
            catch
            {
            }
            return default(T);
        }
        public void Update()
        {
            if (DataList.Count > 1)
            {
                float averageDataInterpolationCellLength = 0f;
                foreach (var dataPoint in DataList)
                {
                    // Sorts this sample's distances to all samples; element [1] skips its own zero
                    // distance, yielding its nearest-neighbour distance, or 0 if it has a
                    // duplicate.
                    averageDataInterpolationCellLength += (float)DataList.Select(t => Math.Sqrt(Math.Pow(dataPoint.X - t.X, 2) + Math.Pow(dataPoint.Y - t.Y, 2) + Math.Pow(dataPoint.Z - t.Z, 2))).OrderBy(t => t).ToList()[1];
                }              
                linearInterpolationCellLength = averageDataInterpolationCellLength / DataList.Count;
            }
            else
            {
                // Zero or one sample gives a cell length of 1.
                linearInterpolationCellLength = 1f;
            }
        }
        public void OrderByXThenByYThenByZ()
        {
            // Replaces DataList with a sorted copy, which changes the blending order in
            // Interpolate and tie-breaking in Extrapolate.
            DataList = (from t in DataList orderby t.X, t.Y, t.Z select t).ToList();
        }
        public void OrderByZThenByYThenByX()
        {
            DataList = (from t in DataList orderby t.Z, t.Y, t.X select t).ToList();
        }
        /// <summary>
        /// Leaves the cell length unchanged; call Update after refilling.
        /// </summary>
        public void Clear()
        {
            DataList.Clear();
        }
    }
    public class TriaxialData<T>
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public T Value { get; set; }

        public TriaxialData(double x, double y, double z, T value)
        {
            X = x;
            Y = y;
            Z = z;
            Value = value;
        }
    }
}
