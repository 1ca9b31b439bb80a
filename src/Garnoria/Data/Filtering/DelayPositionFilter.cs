/*
 * Delays Vector3 positions by a fractional number of calls, from above zero up to seven, using an
 * eight-slot history in which data0 is the newest accepted sample. Each call shifts the history
 * and then applies Vector3.Lerp between the two slots that bracket Delay. NaN samples are dropped
 * and repeat the previous output. Delays outside that range pass the input through.
 */
using Garnoria.Utilities;
using System.Numerics;

namespace Garnoria.Data.Filtering
{
    public class DelayPositionFilter : IDataFilter<Vector3>
    {
        /// <summary>
        /// Slots start at the zero vector, so early outputs are pulled toward the origin until
        /// eight real samples have arrived.
        /// </summary>
        Vector3 data0 = default, data1 = default, data2 = default, data3 = default, data4 = default, data5 = default, data6 = default, data7 = default;

        public Vector3 Data { get; internal set; }
        public float Delay { get; set; }

        public DelayPositionFilter(float delay)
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

        public Vector3 Apply(Vector3 data)
        {
            if (!data.IsNaN())
            {
                if (Delay > 0)
                {
                    // Copying from the oldest slot first keeps every value intact during the
                    // shift.
                    data7 = data6;
                    data6 = data5;
                    data5 = data4;
                    data4 = data3;
                    data3 = data2;
                    data2 = data1;
                    data1 = data0;

                    data0 = data;

                    // Delay in (k, k+1] uses Lerp(dataK, dataK+1, Delay - k). For example, Delay
                    // 0.25 with data0 (4,0,0) and data1 (0,0,0) gives 4 + (0 - 4) * 0.25 = 3, that
                    // is (3,0,0).
                    if (Delay > 0 && Delay <= 1)
                    {
                        Data = Vector3.Lerp(data0, data1, Delay);
                        // A NaN blend falls back to the raw input rather than storing NaN in Data.
                        if (Data.IsNaN())
                            Data = data;
                    }
                    else if (Delay > 1 && Delay <= 2)
                    {
                        Data = Vector3.Lerp(data1, data2, Delay - 1);
                        if (Data.IsNaN())
                            Data = data;
                    }
                    else if (Delay > 2 && Delay <= 3)
                    {
                        Data = Vector3.Lerp(data2, data3, Delay - 2);
                        if (Data.IsNaN())
                            Data = data;
                    }
                    else if (Delay > 3 && Delay <= 4)
                    {
                        Data = Vector3.Lerp(data3, data4, Delay - 3);
                        if (Data.IsNaN())
                            Data = data;
                    }
                    else if (Delay > 4 && Delay <= 5)
                    {
                        Data = Vector3.Lerp(data4, data5, Delay - 4);
                        if (Data.IsNaN())
                            Data = data;
                    }
                    else if (Delay > 5 && Delay <= 6)
                    {
                        Data = Vector3.Lerp(data5, data6, Delay - 5);
                        if (Data.IsNaN())
                            Data = data;
                    }
                    else if (Delay > 6 && Delay <= 7)
                    {
                        Data = Vector3.Lerp(data6, data7, Delay - 6);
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
