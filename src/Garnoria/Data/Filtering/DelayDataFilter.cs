/*
 * Delays any value stream by a whole number of calls, Delay, using a FIFO queue. There is no NaN
 * check. A Delay of zero or less passes inputs straight through and leaves the queue untouched.
 */
using Garnoria.Utilities;
using System.Collections.Generic;
using System.Numerics;

namespace Garnoria.Data.Filtering
{
    public class DelayDataFilter<T> : IDataFilter<T>
    {
        public Queue<T> delayDataQueue;
        public T Data { get; internal set; }
        public int Delay { get; set; }

        public DelayDataFilter(int delay)
        {
            delayDataQueue = new Queue<T>();
            Data = default;
            Delay = delay;
        }

        public T Apply(T data)
        {
            if (Delay > 0)
            {
                delayDataQueue.Enqueue(data);
                if (delayDataQueue.Count > Delay)
                {
                    // With Delay 2, inputs a, b, c, d return a, b, a, b. The first two calls pass
                    // through, and after that each output is the input from two calls earlier.
                    Data = delayDataQueue.Dequeue();
                    // After Delay is lowered, the surplus oldest entries are dropped, and the last
                    // one dropped becomes the output.
                    if (delayDataQueue.Count > Delay)
                        do
                        { Data = delayDataQueue.Dequeue(); } while (delayDataQueue.Count > Delay);
                }
                else Data = data;
            }
            else Data = data;
            return Data;
        }
    }
}
