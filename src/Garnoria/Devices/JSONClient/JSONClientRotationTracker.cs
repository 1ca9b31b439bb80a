using Garnoria.Data;
using System;
using System.Numerics;

namespace Garnoria.Devices.JSONClient
{
    /// <summary>
    /// Defines a rotation tracker which stores latest rotation.
    /// </summary>
    public class JSONClientRotationTracker : IDataProvider, IDataProvider<RotationObject>
    {
        #region Const

        private const int ticksOffset = 20;

        #endregion Const

        #region Objects

        private bool isActive;

        #endregion Objects

        #region Internals

        internal BufferedRotationObject RotationDataObject { get; set; }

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
                // StateChanged is raised only when the value actually flips; repeated assignments
                // of the same state are silent.
                if (isActive != value)
                {
                    isActive = value;
                    OnStateChanged(EventArgs.Empty);
                }
            }
        }

        #endregion IDataProvider

        #region IDataProvider<RotationObject>

        RotationObject IDataProvider<RotationObject>.DataObject { get { return RotationDataObject; } }

        #endregion IDataProvider<RotationObject>

        #endregion Interface Implementations

        #region Events

        /// <summary>
        /// Occurs when the state of the data provider changed.
        /// </summary>
        public event EventHandler StateChanged;

        #endregion Events

        #region Properties

        /// <summary>
        /// Gets the current rotation.
        /// </summary>
        public Quaternion Rotation { get; internal set; }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new <see cref="JSONClientRotationTracker"/> instance.
        /// </summary>
        public JSONClientRotationTracker()
        {
            RotationDataObject = new BufferedRotationObject(Guid.NewGuid(), "Buffered Rotation DataObject", false, Quaternion.Identity);
            // 16000 * ticksOffset, here 16000 * 20 = 320000.
            RotationDataObject.TicksOffset = 16000 * ticksOffset;
            // Clear dereferences RotationDataObject, so the buffer must exist first. Since
            // isActive starts false, no StateChanged is raised here.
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
            RotationDataObject.IsActive = false;
            // Identity, not zero, is the no-rotation default; a zero quaternion does not describe
            // a rotation.
            RotationDataObject.Value = Quaternion.Identity;
            Rotation = Quaternion.Identity;
            // Kept after the buffer and Rotation resets so subscribers notified of deactivation
            // see the defaults.
            IsActive = false;
        }

        #endregion Methods

        #region Event Invokers

        /// <summary>
        /// Invokes the <see cref="StateChanged"/> event.
        /// </summary>
        public void OnStateChanged(EventArgs e)
        {
            // Local copy keeps the null check and the loop working on the same delegate if
            // subscribers change concurrently.
            var handle = StateChanged;
            // Each handler is started on its own because BeginInvoke rejects a multicast delegate;
            // calls are asynchronous, so the caller does not wait for handlers.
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
