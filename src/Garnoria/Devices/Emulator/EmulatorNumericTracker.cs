/*
 * Publishes one float through IDataProvider. Numeric holds the latest reading, and consumers
 * reading through the interface get a BufferedNumericObject delayed by 32 ms. Identity, version,
 * sync interval and values change through internal setters, and Clear returns all of them to an
 * inactive, zeroed state. IsActive raises StateChanged only on a real change, starting each
 * handler asynchronously.
 */
using System;
using Garnoria.Data;

namespace Garnoria.Devices.Emulator
{
    public class EmulatorNumericTracker : IDataProvider, IDataProvider<NumericObject>
    {
        #region Constants and Fields

        private const int ticksOffset = 20;

        private bool isActive;
        #endregion

        #region Properties

        internal BufferedNumericObject NumericDataObject { get; set; }

        public Guid Id { get; set; }

        public string Name { get; set; }

        public float SyncInterval { get; set; }

        public string Verison { get; internal set; }

        public bool IsActive
        {
            get => isActive;

            internal set
            {
                if (isActive == value)
                    return;

                isActive = value;
                OnStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Hands out the buffered object typed as NumericObject; Value is virtual, so reads still
        /// return the delayed value while buffering is enabled.
        /// </summary>
        NumericObject IDataProvider<NumericObject>.DataObject => NumericDataObject;
        #endregion

        #region Events
        public event EventHandler StateChanged;
        #endregion

        #region Properties
        public float Numeric { get; internal set; }
        #endregion

        #region Ctor/Basics
        public EmulatorNumericTracker()
        {
            // 320000 ticks of 100 ns is a 32 ms delay.
            NumericDataObject = new BufferedNumericObject(Guid.NewGuid(), "Buffered Numeric DataObject", false, 0.0f) { TicksOffset = 320000L };
            Clear();
        }

        /// <summary>
        /// Casting to NumericObject does not skip the buffered override, so the reset zero is also
        /// recorded in the delay buffer.
        /// </summary>
        public void Clear()
        {
            Id = Guid.Empty;
            Name = "Emulator Tracker";
            SyncInterval = 0.0f;
            Verison = "0.0.0";

            ((NumericObject)NumericDataObject).IsActive = false;
            ((NumericObject)NumericDataObject).Value = 0.0f;
            Numeric = 0.0f;

            IsActive = false;
        }

        public void OnStateChanged(EventArgs e)
        {
            if (StateChanged == null)
                return;

            foreach (var @delegate in StateChanged.GetInvocationList())
                (@delegate as EventHandler)?.BeginInvoke(this, e, null, null);
        }
        #endregion

        #region Object Overrides

        public override string ToString()
        {
            return Name;
        }
        #endregion
    }
}
