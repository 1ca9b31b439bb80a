/*
 * Stores a Vector3 as the three floats X, Y, Z, giving a Size of 29 bytes; the parameterless
 * constructor supplies a fresh Guid and the zero vector. BufferedPositionObject feeds each
 * assignment into a DataBuffer, and its static IsBufferEnabled applies to all of its instances at
 * once.
 */
using System;
using System.Numerics;

namespace Garnoria.Data
{
    public class PositionObject : DataObject<Vector3>
    {
        public PositionObject() : this(Guid.NewGuid(), "Position DataObject", false, Vector3.Zero)
        {
        }

        public PositionObject(Guid id, string name, bool isActive, Vector3 value) : base(id, name, isActive, value)
        {
        }

        protected override float[] ToArray(Vector3 value) { return new[] { value.X, value.Y, value.Z }; }

        protected override Vector3 FromArray(float[] array) { return new Vector3(array[0], array[1], array[2]); }
    }

    /// <summary>
    /// While IsBufferEnabled, Value reads back the value that was set TicksOffset ticks (100 ns) ago.
    /// </summary>
    public class BufferedPositionObject : PositionObject
    {
        private readonly DataBuffer<Vector3> buffer = new DataBuffer<Vector3>();

        public static bool IsBufferEnabled { get; set; }

        public long TicksOffset { get; set; }

        public override Vector3 Value
        {
            get { return IsBufferEnabled ? buffer.Get(TicksOffset, base.Value) : base.Value; }
            // Records even while buffering is off, so a history already exists the moment
            // IsBufferEnabled is turned on.
            set { base.Value = value; buffer.Add(value, TicksOffset); }
        }

        public BufferedPositionObject(Guid id, string name, bool isActive, Vector3 value) : base(id, name, isActive, value)
        {
        }
    }
}
