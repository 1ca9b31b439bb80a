/*
 * Stores a Quaternion as four floats in X, Y, Z, W order, giving a Size of 33 bytes, and defaults
 * to the identity rotation when built without arguments. The buffered subclass keeps a history of
 * assigned rotations, and its class-wide IsBufferEnabled decides whether reads return the delayed
 * one.
 */
using System;
using System.Numerics;

namespace Garnoria.Data
{
    public class RotationObject : DataObject<Quaternion>
    {
        public RotationObject() : this(Guid.NewGuid(), "Rotation DataObject", false, Quaternion.Identity)
        {
        }

        public RotationObject(Guid id, string name, bool isActive, Quaternion value) : base(id, name, isActive, value)
        {
        }

        protected override float[] ToArray(Quaternion value) { return new[] { value.X, value.Y, value.Z, value.W }; }

        protected override Quaternion FromArray(float[] array) { return new Quaternion(array[0], array[1], array[2], array[3]); }
    }

    /// <summary>
    /// While IsBufferEnabled, Value reads back the value that was set TicksOffset ticks (100 ns) ago.
    /// </summary>
    public class BufferedRotationObject : RotationObject
    {
        private readonly DataBuffer<Quaternion> buffer = new DataBuffer<Quaternion>();

        public static bool IsBufferEnabled { get; set; }

        public long TicksOffset { get; set; }

        public override Quaternion Value
        {
            // A delayed read returns one stored rotation as it was set, without blending between
            // neighbouring entries.
            get { return IsBufferEnabled ? buffer.Get(TicksOffset, base.Value) : base.Value; }
            set { base.Value = value; buffer.Add(value, TicksOffset); }
        }

        public BufferedRotationObject(Guid id, string name, bool isActive, Quaternion value) : base(id, name, isActive, value)
        {
        }
    }
}
