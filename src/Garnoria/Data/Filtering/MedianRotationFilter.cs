/*
 * Applies a sliding-window median to Quaternion samples and returns one of the stored rotations.
 * Each queued rotation is compared through the vectors that Rotate produces from unit X, Y and Z.
 * A per-component median is taken for each of those three vectors, and the queued rotation whose
 * three vectors lie closest to these medians, by summed distance, is returned. Window sizing,
 * warm-up passthrough and NaN skipping match the other median filters.
 */
using Garnoria.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace Garnoria.Data.Filtering
{
    public class MedianRotationFilter : IDataFilter<Quaternion>
    {
        public Queue<Quaternion> medianDataQueue;
        public Quaternion Data { get; internal set; }
        public int Amount { get; set; }

        public MedianRotationFilter(int amount)
        {
            medianDataQueue = new Queue<Quaternion>();
            Data = Quaternion.Identity;
            Amount = amount;
        }

        public Quaternion Apply(Quaternion data)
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

                        // Each of these lines sorts the window by one component of one rotated
                        // axis and reads that component back from the middle element. The nine
                        // lines together build three median vectors, which need not be unit length
                        // or come from any single sample.
                        var medianRightX = Vector3.UnitX.Rotate(medianDataQueue.OrderBy(t => Vector3.UnitX.Rotate(t).X).ElementAt(median)).X;
                        var medianRightY = Vector3.UnitX.Rotate(medianDataQueue.OrderBy(t => Vector3.UnitX.Rotate(t).Y).ElementAt(median)).Y;
                        var medianRightZ = Vector3.UnitX.Rotate(medianDataQueue.OrderBy(t => Vector3.UnitX.Rotate(t).Z).ElementAt(median)).Z;

                        var medianUpX = Vector3.UnitY.Rotate(medianDataQueue.OrderBy(t => Vector3.UnitY.Rotate(t).X).ElementAt(median)).X;
                        var medianUpY = Vector3.UnitY.Rotate(medianDataQueue.OrderBy(t => Vector3.UnitY.Rotate(t).Y).ElementAt(median)).Y;
                        var medianUpZ = Vector3.UnitY.Rotate(medianDataQueue.OrderBy(t => Vector3.UnitY.Rotate(t).Z).ElementAt(median)).Z;

                        var medianForwardX = Vector3.UnitZ.Rotate(medianDataQueue.OrderBy(t => Vector3.UnitZ.Rotate(t).X).ElementAt(median)).X;
                        var medianForwardY = Vector3.UnitZ.Rotate(medianDataQueue.OrderBy(t => Vector3.UnitZ.Rotate(t).Y).ElementAt(median)).Y;
                        var medianForwardZ = Vector3.UnitZ.Rotate(medianDataQueue.OrderBy(t => Vector3.UnitZ.Rotate(t).Z).ElementAt(median)).Z;

                        var medianDataRight = new Vector3(medianRightX, medianRightY, medianRightZ);
                        var medianDataUp = new Vector3(medianUpX, medianUpY, medianUpZ);
                        var medianDataForward = new Vector3(medianForwardX, medianForwardY, medianForwardZ);

                        // Summing three distances scores the whole orientation, not just one axis.
                        // The lowest score wins, and because OrderBy keeps queue order on ties,
                        // the oldest equal candidate is returned. Each call performs ten orderings
                        // of the window, so the cost grows with Amount.
                        Data = medianDataQueue.OrderBy(t => (Vector3.UnitX.Rotate(t) - medianDataRight).Length() + (Vector3.UnitY.Rotate(t) - medianDataUp).Length() + (Vector3.UnitZ.Rotate(t) - medianDataForward).Length()).First();

                        // A NaN result falls back to the raw input.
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
