/*
 * Holds the latest numeric value reported for a device tracker, next to a buffered numeric data
 * object that is handed to consumers through IDataProvider<NumericObject>. The constructor creates
 * the buffered object and then calls Clear, which resets the identity, name, version, both values
 * and the active flag. Changes to the active flag go through the internal IsActive setter, which
 * raises StateChanged only when the flag actually flips.
 */
using System;
using Garnoria.Data;

namespace Garnoria.Devices.XMLClient
{
    public class XMLClientNumericTracker : IDataProvider, IDataProvider<NumericObject>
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
                // Repeated writes of the same state raise no event, so Clear on a tracker that is
                // already inactive notifies nobody.
                if (isActive == value)
                    return;

                isActive = value;
                OnStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Explicit implementation: the buffered object is reachable only through the generic
        /// interface, where it is typed as its NumericObject base.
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
        public XMLClientNumericTracker()
        {
            NumericDataObject = new BufferedNumericObject(Guid.NewGuid(), "Buffered Numeric DataObject", false, 0.0f) { TicksOffset = 320000L };
            // Clear has to run after the assignment above, because it writes through
            // NumericDataObject.
            Clear();
        }

        public void Clear()
        {
            Id = Guid.Empty;
            Name = "XMLClient Tracker";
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
