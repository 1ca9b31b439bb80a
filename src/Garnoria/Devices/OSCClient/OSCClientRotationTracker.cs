/*
 * Holds one camera rotation as a quaternion and publishes it as a rotation data provider through a
 * buffered data object. OSCClientEnvironment writes Rotation, copies it into RotationDataObject
 * and sets SyncInterval and IsActive; Clear restores the identity quaternion, and each IsActive
 * change raises StateChanged, which the environment forwards.
 */
using System;
using System.Numerics;

namespace Garnoria.Devices.OSCClient
{
    /// <summary>Represents a OSC Client Rotation Tracker.</summary>
    public class OSCClientRotationTracker : Data.IDataProvider, Data.IDataProvider<Data.RotationObject>
    {
        #region Constant

        private const int ticksOffset = 20;

        #endregion

        #region Accessor Member

        /// <summary>
        /// Internal, so only code in this assembly writes the buffered object; consumers reach it
        /// through the interface DataObject member.
        /// </summary>
        internal Data.BufferedRotationObject RotationDataObject { get; set; }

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
        /// Explicit interface member: the buffered object is visible as a RotationObject only
        /// through IDataProvider&lt;RotationObject&gt;.
        /// </summary>
        Data.RotationObject Data.IDataProvider<Data.RotationObject>.DataObject => RotationDataObject;

        #endregion

        #region Event

        public event EventHandler StateChanged;

        #endregion

        /// <summary>Gets quaternion rotation.</summary>
        public Quaternion Rotation { get; internal set; }

        /// <summary>Initializes a new instance of the class.</summary>
        public OSCClientRotationTracker()
        {
            // Starts at Quaternion.Identity, the no-rotation value, rather than an all-zero
            // quaternion.
            RotationDataObject = new Data.BufferedRotationObject(Guid.NewGuid(), "Buffered Rotation DataObject", false, Quaternion.Identity);
            // The ticks offset is set once here; Clear leaves it as is.
            RotationDataObject.TicksOffset = 320000;
            Clear();
        }

        ///<summary>Clears.</summary>
        public void Clear()
        {
            // Resets identity and values to Quaternion.Identity but keeps the buffered object, its
            // ticks offset and the event subscriptions.
            Id = Guid.Empty;
            Name = "OSCClient Tracker";
            SyncInterval = 0;
            Verison = "0.0.0";
            RotationDataObject.IsActive = false;
            RotationDataObject.Value = Quaternion.Identity;
            Rotation = Quaternion.Identity;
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
