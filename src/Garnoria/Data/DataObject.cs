/*
 * Defines named, typed tracker values with a fixed binary layout, and the delay buffer that the
 * buffered subclasses use. Serialize writes the 16 bytes of Guid.ToByteArray, then 1 or 0 for
 * IsActive, then each float from the subclass's ToArray in BitConverter's machine byte order.
 * Deserialize reads that layout back from an offset, with Size giving the length. DataBuffer locks
 * its queue so values can be recorded on one thread and read back on another.
 */
using System;
using System.Collections.Generic;

namespace Garnoria.Data
{
    /// <summary>
    /// A named value of one kind; serialized as its 16-byte id, an active byte and the value's floats.
    /// </summary>
    public abstract class DataObject<T> : IDataObject
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public virtual T Value { get; set; }
        /// <summary>
        /// ToArray is called on a default value only to count floats, so every subclass must return
        /// the same length for any value; a Vector3 gives 17 + 4 * 3 = 29 bytes.
        /// </summary>
        public int Size { get { return 17 + 4 * ToArray(default).Length; } }

        protected DataObject(Guid id, string name, bool isActive, T value)
        {
            Id = id;
            Name = name;
            IsActive = isActive;
            Value = value;
        }

        protected abstract float[] ToArray(T value);
        protected abstract T FromArray(float[] array);

        public byte[] Serialize()
        {
            List<byte> data = new List<byte>(Id.ToByteArray());
            data.Add((byte)(IsActive ? 1 : 0));
            foreach (float f in ToArray(Value))
                data.AddRange(BitConverter.GetBytes(f));
            return data.ToArray();
        }

        public bool Deserialize(byte[] value, int startIndex)
        {
            // Returns false without touching any property when fewer than Size bytes remain after
            // startIndex, for example 28 bytes for a 29-byte position.
            if (value == null || startIndex < 0 || value.Length - startIndex < Size)
                return false;
            byte[] id = new byte[16];
            Array.Copy(value, startIndex, id, 0, 16);
            float[] array = new float[(Size - 17) / 4];
            for (int i = 0; i < array.Length; i++)
                array[i] = BitConverter.ToSingle(value, startIndex + 17 + 4 * i);
            Id = new Guid(id);
            IsActive = value[startIndex + 16] != 0;
            Value = FromArray(array);
            return true;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Time-stamped history of a buffered object's values, read back a given number of ticks (100 ns) late
    /// so that tracker data lines up with delayed video.
    /// </summary>
    internal class DataBuffer<T>
    {
        private readonly Queue<KeyValuePair<long, T>> queue = new Queue<KeyValuePair<long, T>>();

        /// <summary>
        /// Trims from the front while at least three entries remain and the second one is already
        /// older than the offset, so the head stays the newest entry that Get can still need.
        /// </summary>
        public void Add(T value, long ticksOffset)
        {
            lock (queue)
            {
                long now = DateTime.UtcNow.Ticks;
                queue.Enqueue(new KeyValuePair<long, T>(now, value));
                // Keeps one value older than the offset, the one that is read now.
                while (queue.Count > 2 && Second().Key <= now - ticksOffset)
                    queue.Dequeue();
            }
        }

        /// <summary>
        /// Returns the newest value stamped no later than now minus ticksOffset, the oldest entry
        /// if all are newer, and the passed value if the queue is empty. With offset 320000 (32 ms)
        /// and values added at 0, 10, 20 and 40 ms, a read at 50 ms looks for 18 ms and returns the
        /// 10 ms value.
        /// </summary>
        public T Get(long ticksOffset, T value)
        {
            lock (queue)
            {
                long time = DateTime.UtcNow.Ticks - ticksOffset;
                if (queue.Count > 0)
                    value = queue.Peek().Value;
                foreach (var pair in queue)
                {
                    if (pair.Key > time)
                        break;
                    value = pair.Value;
                }
                return value;
            }
        }

        /// <summary>
        /// Requires at least two entries; Add calls it only when Count exceeds two.
        /// </summary>
        private KeyValuePair<long, T> Second()
        {
            using (var e = queue.GetEnumerator())
            {
                e.MoveNext();
                e.MoveNext();
                return e.Current;
            }
        }
    }
}
