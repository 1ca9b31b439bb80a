/*
 * Delays a float stream by a fractional number of calls, up to seven, by interpolating between
 * stored past inputs. Apply shifts an eight-slot history, where data0 is the newest accepted input
 * and dataN is N calls older, then blends the slot pair around Delay. NaN inputs are skipped and
 * repeat the last output. A Delay of zero or less, or above seven, returns the input unchanged.
 */
using Garnoria.Utilities;
using System.Numerics;

namespace Garnoria.Data.Filtering
{
    public class DelayNumericFilter : IDataFilter<float>
    {
        /// <summary>
        /// All slots start at zero, so for the first calls after construction the output blends
        /// with these zeros rather than with real past inputs.
        /// </summary>
        float data0 = default, data1 = default, data2 = default, data3 = default, data4 = default, data5 = default, data6 = default, data7 = default;

        public float Data { get; internal set; }
        public float Delay { get; set; }

        public DelayNumericFilter(float delay)
        {
            data0 = default;
            data1 = default;
            data2 = default;
            data3 = default;
            data4 = default;
            data5 = default;
            data6 = default;
            data7 = default;
            Data = default;
            Delay = delay;
        }

        public float Apply(float data)
        {
            if (!data.IsNaN())
            {
                if (Delay > 0)
                {
                    // The shift runs from the oldest slot down so that each slot is copied before
                    // it is overwritten. Running it the other way would copy data0 into every
                    // slot.
                    data7 = data6;
                    data6 = data5;
                    data5 = data4;
                    data4 = data3;
                    data3 = data2;
                    data2 = data1;
                    data1 = data0;

                    data0 = data;

                    // Delay in (k, k+1] blends slot k toward slot k+1 with fraction Delay - k. For
                    // example, Delay 2.5 uses data2.Lerp(data3, 0.5), halfway between the inputs
                    // two and three calls back if Lerp is linear. Delay exactly 1 gives fraction
                    // 1, which is the previous input.
                    if (Delay > 0 && Delay <= 1)
                    {
                        Data = data0.Lerp(data1, Delay);
                        // If the blend yields NaN, the fresh input is returned instead.
                        if (Data.IsNaN())
                            Data = data;
                    }
                    else if (Delay > 1 && Delay <= 2)
                    {
                        Data = data1.Lerp(data2, Delay - 1);
                        if (Data.IsNaN())
                            Data = data;
                    }
                    else if (Delay > 2 && Delay <= 3)
                    {
                        Data = data2.Lerp(data3, Delay - 2);
                        if (Data.IsNaN())
                            Data = data;
                    }
                    else if (Delay > 3 && Delay <= 4)
                    {
                        Data = data3.Lerp(data4, Delay - 3);
                        if (Data.IsNaN())
                            Data = data;
                    }
                    else if (Delay > 4 && Delay <= 5)
                    {
                        Data = data4.Lerp(data5, Delay - 4);
                        if (Data.IsNaN())
                            Data = data;
                    }
                    else if (Delay > 5 && Delay <= 6)
                    {
                        Data = data5.Lerp(data6, Delay - 5);
                        if (Data.IsNaN())
                            Data = data;
                    }
                    else if (Delay > 6 && Delay <= 7)
                    {
                        Data = data6.Lerp(data7, Delay - 6);
                        if (Data.IsNaN())
                            Data = data;
                    }
                    else Data = data;
                }
                else Data = data;
            }
            return Data;
        }
    }
}
