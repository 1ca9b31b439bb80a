/*
 * Returns the median of a sliding window of recent float inputs, which suppresses isolated spikes.
 * The window size is forced to be odd. Until the window is full, Apply returns each input
 * unchanged. NaN inputs are never queued, so they cannot upset the sort.
 */
using Garnoria.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace Garnoria.Data.Filtering
{
    public class MedianNumericFilter : IDataFilter<float>
    {
        public Queue<float> medianDataQueue;
        public float Data { get; internal set; }
        public int Amount { get; set; }

        public MedianNumericFilter(int amount)
        {
            medianDataQueue = new Queue<float>();
            Data = default;
            Amount = amount;
        }

        public float Apply(float data)
        {
            if (!data.IsNaN())
            {
                if (Amount > 1)
                {
                    medianDataQueue.Enqueue(data);
                    // Amount / 2 rounds down, so the window is 2 * median + 1. Amount 4 and Amount
                    // 5 both give a window of five with middle index two.
                    var median = Amount / 2;
                    if (medianDataQueue.Count > 2 * median + 1)
                    {
                        medianDataQueue.Dequeue();
                        if (medianDataQueue.Count > 2 * median + 1)
                            do
                            { medianDataQueue.Dequeue(); } while (medianDataQueue.Count > 2 * median + 1);


                        // For example, a window of 3, 9, 1, 7, 5 sorts to 1, 3, 5, 7, 9 and yields
                        // 5.
                        Data = medianDataQueue.OrderBy(t => t).ElementAt(median);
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
