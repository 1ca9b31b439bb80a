using Garnoria.Data;
using System;
using System.Numerics;

namespace Garnoria.Devices.JSONClient
{
    /// <summary>
    /// Defines a number tracker which stores latest number.
    /// </summary>
    public class JSONClientNumericTracker : IDataProvider, IDataProvider<NumericObject>
    {
        #region Const

        private const int ticksOffset = 20;

        #endregion Const

        #region Objects

        private bool isActive;

        #endregion Objects

        #region Internals

        internal BufferedNumericObject NumericDataObject { get; set; }

        #endregion Internals

        #region Interface Implementations

        #region IDataProvider

        /// <summary>
        /// Gets or sets the identifier of the data provider.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the name of the data provider.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the sync interval of the data provider (seconds).
        /// </summary>
        public float SyncInterval { get; set; }

        /// <summary>
        /// Gets the version number of the data provider.
        /// </summary>
        public string Verison { get; internal set; }

        /// <summary>
        /// Gets the state of the data provider.
        /// </summary>
        public bool IsActive
        {
            get { return isActive; }
            internal set
            {
                // Only a change of state raises StateChanged; setting the same value again is
                // silent.
                if (isActive != value)
                {
                    isActive = value;
                    OnStateChanged(EventArgs.Empty);
                }
            }
        }

        #endregion IDataProvider

        #region IDataProvider<NumericObject>

        /// <summary>
        /// Visible only through IDataProvider&lt;NumericObject&gt;; hands out the buffered object
        /// created in the constructor.
        /// </summary>
        NumericObject IDataProvider<NumericObject>.DataObject { get { return NumericDataObject; } }

        #endregion IDataProvider<NumericObject>

        #endregion Interface Implementations

        #region Events

        /// <summary>
        /// Occurs when the state of the data provider changed.
        /// </summary>
        public event EventHandler StateChanged;

        #endregion Events

        #region Properties

        /// <summary>
        /// Gets the current number.
        /// </summary>
        public float Numeric { get; internal set; }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new <see cref="JSONClientNumericTracker"/> instance.
        /// </summary>
        public JSONClientNumericTracker()
        {
            NumericDataObject = new BufferedNumericObject(Guid.NewGuid(), "Buffered Numeric DataObject", false, 0);
            // 16000 * ticksOffset, here 16000 * 20 = 320000.
            NumericDataObject.TicksOffset = 16000 * ticksOffset;
            // Needs NumericDataObject to exist already, since Clear writes to it. isActive starts
            // false, so this call raises no StateChanged.
            Clear();
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Clears the data provider tracking state.
        /// </summary>
        public void Clear()
        {
            Id = Guid.Empty;
            Name = "JSONClient Tracker";
            SyncInterval = 0;
            Verison = "0.0.0";
            NumericDataObject.IsActive = false;
            NumericDataObject.Value = 0;
            Numeric = 0;
            // Placed last so the buffer and Numeric are already zero when StateChanged is raised.
            IsActive = false;
        }

        #endregion Methods

        #region Event Invokers

        /// <summary>
        /// Invokes the <see cref="StateChanged"/> event.
        /// </summary>
        public void OnStateChanged(EventArgs e)
        {
            // Copied so a concurrent unsubscribe cannot null the delegate between the check and
            // the loop.
            var handle = StateChanged;
            // BeginInvoke works only on single-target delegates, hence one call per subscriber;
            // handlers run asynchronously and may complete after this method returns.
            if (handle != null)
                foreach (EventHandler invoker in handle.GetInvocationList())
                    invoker?.BeginInvoke(this, e, null, null);
        }

        #endregion Event Invokers

        #region ToString

        /// <summary>
        /// Returns the name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        #endregion ToString
    }
}
