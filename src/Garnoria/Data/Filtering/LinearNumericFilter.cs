/*
 * Remaps floats through a piecewise-linear curve defined by DataArray, a list of breakpoints that
 * may be ascending or descending. Its first and last entries fix the output range, and the inner
 * breakpoints are sent to evenly spaced outputs between them. Inputs at or beyond either end,
 * inputs matching no segment, and calls with a null or single-entry array return the input
 * unchanged. NaN inputs repeat the last output.
 */
using Garnoria.Utilities;
using System.Numerics;

namespace Garnoria.Data.Filtering
{
    public class LinearNumericFilter : IDataFilter<float>
    {
        float[] dataArray = default;
        float minimum = default;
        float maximum = default;

        public float Data { get; internal set; }
        /// <summary>
        /// The bounds are cached only when the property is assigned, so editing the array's
        /// elements in place leaves minimum and maximum at their old values.
        /// </summary>
        public float[] DataArray { get => dataArray; set
            {
                dataArray = value;
                if (dataArray != null && dataArray.Length > 1)
                {
                    minimum = dataArray[0];
                    maximum = dataArray[dataArray.Length - 1];
                }
                else
                {
                    minimum = 0;
                    maximum = 0;
                }
            } }

        public LinearNumericFilter(float[] dataArray)
        {
            Data = default;
            DataArray = dataArray;
        }

        public float Apply(float data)
        {

            if (!data.IsNaN())
            {
                if (DataArray != null && DataArray.Length > 1)
                {
                    // The first test covers ascending arrays and the second covers descending
                    // ones. In each case an input at or past either end leaves unmapped.
                    if (minimum<maximum && (data <= minimum || data >= maximum) || minimum > maximum && (data <= maximum || data >= minimum))
                    {
                        Data = data;
                    }
                    else
                    {
                        // Presetting the input means a value that falls in no segment passes
                        // through unchanged.
                        Data = data;

                        if (minimum < maximum)
                            for (int i = 0; i < dataArray.Length - 1; i++)
                            {
                                if (data > dataArray[i] && data <= dataArray[i + 1])
                                {
                                    // Breakpoint i maps to minimum + i * (maximum - minimum) /
                                    // (Length - 1). With [0, 1, 4, 9], input 2 lies in segment 1
                                    // at fraction 1/3, so the result is 0 + (1 + 1/3) * 9 / 3 = 4.
                                    Data = minimum + (i + (data - dataArray[i]) / (dataArray[i + 1] - dataArray[i])) * (maximum - minimum) / (dataArray.Length - 1);
                                    if (!Data.IsNaN()) break;
                                    else Data = data;
                                    break;
                                }
                            }
                        else
                            for (int i = 0; i < dataArray.Length - 1; i++)
                            {
                                // The mirrored test for descending arrays places a value in the
                                // segment [a[i+1], a[i]). The same formula then gives evenly
                                // spaced outputs running downward.
                                if (data < dataArray[i] && data >= dataArray[i + 1])
                                {
                                    Data = minimum + (i + (data - dataArray[i]) / (dataArray[i + 1] - dataArray[i])) * (maximum - minimum) / (dataArray.Length - 1);
                                    if (!Data.IsNaN()) break;
                                    else Data = data;
                                    break;
                                }
                            }

                    }
                }
                else
                {
                    Data = data;
                }
            }


            return Data;
        }
    }
}
