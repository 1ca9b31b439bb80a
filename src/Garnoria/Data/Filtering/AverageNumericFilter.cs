/*
 * Smooths a float stream with a moving average of the last Amount accepted inputs, held in
 * averageDataQueue. NaN inputs are skipped and repeat the last output. During warm-up, and when
 * Amount is 1 or less, inputs pass through unchanged.
 */
using Garnoria.Utilities;
using System.Collections.Generic;
using System.Numerics;

namespace Garnoria.Data.Filtering
{
    public class AverageNumericFilter : IDataFilter<float>
    {
        public Queue<float> averageDataQueue;
        public float Data { get; internal set; }
        public int Amount { get; set; }



        public AverageNumericFilter(int amount)
        {
            averageDataQueue = new Queue<float>();
            Data = default;
            Amount = amount;
        }

        public float Apply(float data)
        {
            if (!data.IsNaN())
            {
                if (Amount > 1)
                {
                    averageDataQueue.Enqueue(data);
                    if (averageDataQueue.Count > Amount)
                    {
                        // The loop drops several entries at once if Amount shrank between calls.
                        averageDataQueue.Dequeue();
                        if (averageDataQueue.Count > Amount)
                            do
                            { averageDataQueue.Dequeue(); } while (averageDataQueue.Count > Amount);

                        int i = 0;

                        float d = 0;
                        foreach (var f in averageDataQueue)
                        {
                            // With a linear Lerp, weights 1, 1/2, 1/3 keep a running mean. For
                            // example, entries 2, 4, 6 give 2, then 3, then 4.
                            d = SingleUtilities.Lerp(d, f, 1.0f / (i + 1));
                            i++;
                        }
                        Data = d;
                        if(Data.IsNaN())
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
