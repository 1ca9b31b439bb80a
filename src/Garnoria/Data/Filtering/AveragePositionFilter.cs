/*
 * Smooths Vector3 positions with a moving average over the last Amount accepted samples, using the
 * same queue-and-blend scheme as the numeric average filter. NaN samples are ignored, so the last
 * output repeats. While the window is filling, inputs are returned as they arrive.
 */
using Garnoria.Utilities;
using System.Collections.Generic;
using System.Numerics;

namespace Garnoria.Data.Filtering
{
    public class AveragePositionFilter : IDataFilter<Vector3>
    {
        public Queue<Vector3> averageDataQueue;
        public Vector3 Data { get; internal set; }
        public int Amount { get; set; }



        public AveragePositionFilter(int amount)
        {
            averageDataQueue = new Queue<Vector3>();
            Data = Vector3.Zero;
            Amount = amount;
        }

        public Vector3 Apply(Vector3 data)
        {
            if (!data.IsNaN())
            {
                if (Amount > 1)
                {
                    averageDataQueue.Enqueue(data);
                    if (averageDataQueue.Count > Amount)
                    {
                        // The loop removes extra oldest entries after Amount is reduced.
                        averageDataQueue.Dequeue();
                        if (averageDataQueue.Count > Amount)
                            do
                            { averageDataQueue.Dequeue(); } while (averageDataQueue.Count > Amount);

                        int i = 0;

                        Vector3 d = Vector3.Zero;
                        foreach (var f in averageDataQueue)
                        {
                            // Example: entries (2,0,0), (4,0,0), (6,3,0) blend to (2,0,0), then
                            // (3,0,0) with t 0.5, then (4,1,0) with t 1/3, which is the exact
                            // mean.
                            d = Vector3.Lerp(d, f, 1.0f / (i + 1));
                            i++;
                        }
                        Data = d;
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
