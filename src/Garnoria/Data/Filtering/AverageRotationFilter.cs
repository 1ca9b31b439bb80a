/*
 * Smooths Quaternion rotations over the last Amount accepted samples by blending them with Slerp.
 * NaN samples are skipped and repeat the last output. Until the window overflows, and when Amount
 * is 1 or less, each input is returned unchanged.
 */
using Garnoria.Utilities;
using System.Collections.Generic;
using System.Numerics;

namespace Garnoria.Data.Filtering
{
    public class AverageRotationFilter : IDataFilter<Quaternion>
    {
        public Queue<Quaternion> averageDataQueue;
        public Quaternion Data { get; internal set; }
        public int Amount { get; set; }



        public AverageRotationFilter(int amount)
        {
            averageDataQueue = new Queue<Quaternion>();
            Data = Quaternion.Identity;
            Amount = amount;
        }

        public Quaternion Apply(Quaternion data)
        {
            if (!data.IsNaN())
            {
                if (Amount > 1)
                {
                    averageDataQueue.Enqueue(data);
                    if (averageDataQueue.Count > Amount)
                    {
                        // The loop handles Amount being lowered between calls by dropping every
                        // surplus entry.
                        averageDataQueue.Dequeue();
                        if (averageDataQueue.Count > Amount)
                            do
                            { averageDataQueue.Dequeue(); } while (averageDataQueue.Count > Amount);

                        int i = 0;

                        Quaternion d = Quaternion.Identity;
                        foreach (var f in averageDataQueue)
                        {
                            // Starting from Identity, the first step uses t = 1 and lands on the
                            // same rotation as the first queued entry. Later steps use t =
                            // 1/(i+1), which gives an incremental spherical blend rather than an
                            // exact mean.
                            d = Quaternion.Slerp(d, f, 1.0f / (i + 1));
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
