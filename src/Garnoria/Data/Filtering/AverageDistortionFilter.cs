/*
 * Smooths a stream of Distortion values with a moving average over the last Amount accepted
 * inputs, kept in averageDataQueue. Inputs that report NaN are skipped, so the previous output
 * repeats. Until the window overflows, and whenever Amount is 1 or less, each input is returned
 * unchanged.
 */
using Garnoria.Utilities;
using System.Collections.Generic;
using System.Numerics;

namespace Garnoria.Data.Filtering
{
    public class AverageDistortionFilter : IDataFilter<Distortion>
    {
        public Queue<Distortion> averageDataQueue;
        public Distortion Data { get; internal set; }
        public int Amount { get; set; }



        public AverageDistortionFilter(int amount)
        {
            averageDataQueue = new Queue<Distortion>();
            Data = Distortion.Empty;
            Amount = amount;
        }

        public Distortion Apply(Distortion data)
        {
            if (!data.IsNaN())
            {
                if (Amount > 1)
                {
                    averageDataQueue.Enqueue(data);
                    if (averageDataQueue.Count > Amount)
                    {
                        // Trimming in a loop removes more than one entry when Amount was lowered
                        // since the previous call.
                        averageDataQueue.Dequeue();
                        if (averageDataQueue.Count > Amount)
                            do
                            { averageDataQueue.Dequeue(); } while (averageDataQueue.Count > Amount);

                        int i = 0;

                        Distortion d = Distortion.Empty;
                        foreach (var f in averageDataQueue)
                        {
                            // Weight 1/(i+1) folds entry i into a running blend that starts from
                            // Distortion.Empty. The first step has weight 1, so the start value
                            // carries no weight in the result.
                            d = Distortion.Lerp(d, f, 1.0f / (i + 1));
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
