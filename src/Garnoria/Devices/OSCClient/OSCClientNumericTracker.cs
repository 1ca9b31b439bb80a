/*
 * Holds one float value and publishes it as a numeric data provider through a buffered data
 * object. OSCClientEnvironment writes Numeric, copies it into NumericDataObject and sets
 * SyncInterval and IsActive; Clear restores defaults, and each IsActive change raises
 * StateChanged, which the environment forwards.
 */
using System;

namespace Garnoria.Devices.OSCClient
{
    /// <summary>Represents a OSC Client Numeric Tracker.</summary>
    public class OSCClientNumericTracker : Data.IDataProvider, Data.IDataProvider<Data.NumericObject>
    {
        #region Constant

        private const int ticksOffset = 20;

        #endregion

        #region Accessor Member

        /// <summary>
        /// Internal, so only code in this assembly writes the buffered object; consumers reach it
        /// through the interface DataObject member.
        /// </summary>
        internal Data.BufferedNumericObject NumericDataObject { get; set; }

        #endregion

        #region Accessor Member

        private bool isActive;

        #endregion

        #region Public Accessor

        /// <summary>Gets or sets id.</summary>
        public Guid Id { get; set; }

        /// <summary>Gets or sets name.</summary>
        public String Name { get; set; }

        /// <summary>Gets or sets sync interval.</summary>
        public float SyncInterval { get; set; }

        /// <summary>Gets version.</summary>
        public String Verison { get; internal set; }

        /// <summary>Gets or sets if read time is running.</summary>
        public bool IsActive
        {
            get => isActive;
            internal set
            {
                if (isActive != value)
                {
                    isActive = value;
                    OnStateChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Explicit interface member: callers see the buffered object as a NumericObject only after
        /// casting this tracker to IDataProvider&lt;NumericObject&gt;.
        /// </summary>
        Data.NumericObject Data.IDataProvider<Data.NumericObject>.DataObject => NumericDataObject;

        #endregion

        #region Event

        public event EventHandler StateChanged;

        #endregion

        /// <summary>Gets numeric.</summary>
        public float Numeric { get; internal set; }

        /// <summary>Initializes a new instance of the class.</summary>
        public OSCClientNumericTracker()
        {
            NumericDataObject = new Data.BufferedNumericObject(Guid.NewGuid(), "Buffered Numeric DataObject", false, 0.0f);
            // The ticks offset is set once here; Clear leaves it as is.
            NumericDataObject.TicksOffset = 320000;
            // Applies defaults; IsActive starts false, so no event fires.
            Clear();
        }

        ///<summary>Clears.</summary>
        public void Clear()
        {
            // Resets identity and values but keeps the buffered object, its ticks offset and the
            // event subscriptions.
            Id = Guid.Empty;
            Name = "OSCClient Tracker";
            SyncInterval = 0;
            Verison = "0.0.0";
            NumericDataObject.IsActive = false;
            NumericDataObject.Value = 0.0f;
            Numeric = 0.0f;
            // Raises StateChanged only if the tracker was active.
            IsActive = false;
        }

        /// <summary>Raises the StateChanged event.</summary>
        public void OnStateChanged(EventArgs e)
        {
            if (StateChanged != null)
            {
                // Handlers are started through BeginInvoke, so this returns without waiting for
                // them.
                foreach (Delegate handler in StateChanged.GetInvocationList())
                {
                    (handler as EventHandler)?.BeginInvoke(this, e, null, null);
                }
            }
        }

        /// <summary>Returns a System.String that represents the current System.Object.</summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
