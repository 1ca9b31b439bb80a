using Garnoria.Data;
using System;
using System.Numerics;

namespace Garnoria.Devices.JSONClient
{
    /// <summary>
    /// Defines a position tracker which stores latest position.
    /// </summary>
    public class JSONClientPositionTracker : IDataProvider, IDataProvider<PositionObject>
    {
        #region Const

        private const int ticksOffset = 20;

        #endregion Const

        #region Objects

        private bool isActive;

        #endregion Objects

        #region Internals

        internal BufferedPositionObject PositionDataObject { get; set; }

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
                // Raises StateChanged only on a real transition; assigning the current value
                // raises nothing.
                if (isActive != value)
                {
                    isActive = value;
                    OnStateChanged(EventArgs.Empty);
                }
            }
        }

        #endregion IDataProvider

        #region IDataProvider<PositionObject>

        /// <summary>
        /// Reachable only through IDataProvider&lt;PositionObject&gt;; returns the buffered object
        /// that Clear resets.
        /// </summary>
        PositionObject IDataProvider<PositionObject>.DataObject { get { return PositionDataObject; } }

        #endregion IDataProvider<PositionObject>

        #endregion Interface Implementations

        #region Events

        /// <summary>
        /// Occurs when the state of the data provider changed.
        /// </summary>
        public event EventHandler StateChanged;

        #endregion Events

        #region Properties

        /// <summary>
        /// Gets the current position.
        /// </summary>
        public Vector3 Position { get; internal set; }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new <see cref="JSONClientPositionTracker"/> instance.
        /// </summary>
        public JSONClientPositionTracker()
        {
            PositionDataObject = new BufferedPositionObject(Guid.NewGuid(), "Buffered Position DataObject", false, Vector3.Zero);
            // 16000 * ticksOffset, here 16000 * 20 = 320000.
            PositionDataObject.TicksOffset = 16000 * ticksOffset;
            // Must follow the buffer's creation because Clear writes to PositionDataObject. The
            // backing field starts false, so this first Clear raises no StateChanged.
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
            PositionDataObject.IsActive = false;
            PositionDataObject.Value = Vector3.Zero;
            Position = Vector3.Zero;
            // Set last, so the buffer and Position already hold their defaults when StateChanged
            // is raised.
            IsActive = false;
        }

        #endregion Methods

        #region Event Invokers

        /// <summary>
        /// Invokes the <see cref="StateChanged"/> event.
        /// </summary>
        public void OnStateChanged(EventArgs e)
        {
            // Copied once so a handler removed on another thread between the null check and the
            // loop cannot leave a null delegate.
            var handle = StateChanged;
            // BeginInvoke accepts only a single-target delegate, so each subscriber is queued
            // separately; handlers run asynchronously and may finish after the caller returns.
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
