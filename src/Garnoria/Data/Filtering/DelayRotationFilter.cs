/*
 * Delays Quaternion rotations by a fractional number of calls, from above zero up to seven. Each
 * accepted sample is pushed into an eight-slot history, with data0 the newest, and the output is a
 * Slerp between the two slots that bracket Delay. NaN samples are ignored and repeat the last
 * output. A Delay of zero or less, or beyond seven, returns the input unchanged.
 */
using Garnoria.Utilities;
using System.Numerics;

namespace Garnoria.Data.Filtering
{
    public class DelayRotationFilter : IDataFilter<Quaternion>
    {
        Quaternion data0 = default, data1 = default, data2 = default, data3 = default, data4 = default, data5 = default, data6 = default, data7 = default;

        public Quaternion Data { get; internal set; }
        public float Delay { get; set; }

        public DelayRotationFilter(float delay)
        {
            // Slots and Data start at Identity rather than the zero default, so early outputs
            // blend toward no rotation until the history has filled.
            data0 = Quaternion.Identity;
            data1 = Quaternion.Identity;
            data2 = Quaternion.Identity;
            data3 = Quaternion.Identity;
            data4 = Quaternion.Identity;
            data5 = Quaternion.Identity;
            data6 = Quaternion.Identity;
            data7 = Quaternion.Identity;
            Data = Quaternion.Identity;
            Delay = delay;
        }

        public Quaternion Apply(Quaternion data)
        {
            if (!data.IsNaN())
            {
                if (Delay > 0)
                {
                    // The shift starts at the oldest slot so that no rotation is overwritten
                    // before it has been copied on.
                    data7 = data6;
                    data6 = data5;
                    data5 = data4;
                    data4 = data3;
                    data3 = data2;
                    data2 = data1;
                    data1 = data0;

                    data0 = data;

                    // Delay in (k, k+1] slerps from dataK toward dataK+1 by Delay - k. For
                    // example, Delay 1.5 gives the rotation halfway along the arc between the
                    // samples from one and two calls ago. An integer Delay lands on that slot's
                    // rotation.
                    if (Delay > 0 && Delay <= 1)
                    {
                        Data = Quaternion.Slerp(data0, data1, Delay);
                        // When Slerp yields NaN, the raw input is used so that Data stays usable.
                        if (Data.IsNaN())
                            Data = data;
                    }
                    else if (Delay > 1 && Delay <= 2)
                    {
                        Data = Quaternion.Slerp(data1, data2, Delay - 1);
                        if (Data.IsNaN())
                            Data = data;
                    }
                    else if (Delay > 2 && Delay <= 3)
                    {
                        Data = Quaternion.Slerp(data2, data3, Delay - 2);
                        if (Data.IsNaN())
                            Data = data;
                    }
                    else if (Delay > 3 && Delay <= 4)
                    {
                        Data = Quaternion.Slerp(data3, data4, Delay - 3);
                        if (Data.IsNaN())
                            Data = data;
                    }
                    else if (Delay > 4 && Delay <= 5)
                    {
                        Data = Quaternion.Slerp(data4, data5, Delay - 4);
                        if (Data.IsNaN())
                            Data = data;
                    }
                    else if (Delay > 5 && Delay <= 6)
                    {
                        Data = Quaternion.Slerp(data5, data6, Delay - 5);
                        if (Data.IsNaN())
                            Data = data;
                    }
                    else if (Delay > 6 && Delay <= 7)
                    {
                        Data = Quaternion.Slerp(data6, data7, Delay - 6);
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
