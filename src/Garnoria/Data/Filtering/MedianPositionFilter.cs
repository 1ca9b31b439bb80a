/*
 * Applies a sliding-window median to Vector3 samples and returns a stored sample rather than a
 * blend. Once the odd-sized window is full, each call finds the median X, Y and Z separately, then
 * picks the queued sample nearest to that per-axis point. Warm-up passthrough and NaN skipping
 * work as in the numeric median filter.
 */
using Garnoria.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace Garnoria.Data.Filtering
{
    public class MedianPositionFilter : IDataFilter<Vector3>
    {
        public Queue<Vector3> medianDataQueue;
        public Vector3 Data { get; internal set; }
        public int Amount { get; set; }

        public MedianPositionFilter(int amount)
        {
            medianDataQueue = new Queue<Vector3>();
            Data = Vector3.Zero;
            Amount = amount;
        }

        public Vector3 Apply(Vector3 data)
        {
            if (!data.IsNaN())
            {
                if (Amount > 1)
                {
                    medianDataQueue.Enqueue(data);
                    var median = Amount / 2;
                    if (medianDataQueue.Count > 2 * median + 1)
                    {
                        medianDataQueue.Dequeue();
                        if (medianDataQueue.Count > 2 * median + 1)
                            do
                            { medianDataQueue.Dequeue(); } while (medianDataQueue.Count > 2 * median + 1);

                        // The per-axis median can be a point that no sample occupies, which is why
                        // the next step snaps to a real sample.
                        var medianX = medianDataQueue.OrderBy(t => t.X).ElementAt(median).X;
                        var medianY = medianDataQueue.OrderBy(t => t.Y).ElementAt(median).Y;
                        var medianZ = medianDataQueue.OrderBy(t => t.Z).ElementAt(median).Z;

                        var medianData = new Vector3(medianX, medianY, medianZ);

                        // For example, the window (0,0,0), (1,5,0), (2,1,0) has axis medians
                        // (1,1,0), with distances of about 1.41, 4 and 1, so (2,1,0) is returned.
                        // OrderBy is stable, so on a tie the oldest sample wins.
                        Data = medianDataQueue.OrderBy(t => (t - medianData).Length()).First();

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
