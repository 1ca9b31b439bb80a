/*
 * Holds a single float that serializes as one value, giving a Size of 21 bytes. The buffered
 * variant records every assigned value in a DataBuffer, and the static IsBufferEnabled that
 * switches delayed reads on is shared by every BufferedNumericObject.
 */
using System;
using System.Numerics;

namespace Garnoria.Data
{
    public class NumericObject : DataObject<float>
    {
        public NumericObject() : this(Guid.NewGuid(), "Numeric DataObject", false, 0f)
        {
        }

        public NumericObject(Guid id, string name, bool isActive, float value) : base(id, name, isActive, value)
        {
        }

        protected override float[] ToArray(float value) { return new[] { value }; }

        protected override float FromArray(float[] array) { return array[0]; }
    }

    /// <summary>
    /// While IsBufferEnabled, Value reads back the value that was set TicksOffset ticks (100 ns) ago.
    /// </summary>
    public class BufferedNumericObject : NumericObject
    {
        /// <summary>
        /// Field initializers run before the base constructor, so the constructor's own Value
        /// assignment is already recorded here.
        /// </summary>
        private readonly DataBuffer<float> buffer = new DataBuffer<float>();

        public static bool IsBufferEnabled { get; set; }

        public long TicksOffset { get; set; }

        public override float Value
        {
            get { return IsBufferEnabled ? buffer.Get(TicksOffset, base.Value) : base.Value; }
            set { base.Value = value; buffer.Add(value, TicksOffset); }
        }

        public BufferedNumericObject(Guid id, string name, bool isActive, float value) : base(id, name, isActive, value)
        {
        }
    }
}
