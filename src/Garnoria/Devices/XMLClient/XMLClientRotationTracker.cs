/*
 * Keeps the latest orientation reported for a device tracker, with a buffered rotation data object
 * exposed through IDataProvider<RotationObject>. The constructor builds the buffered object and
 * immediately calls Clear, which resets names, version and both orientations and marks everything
 * inactive. The internal IsActive setter raises StateChanged when the flag changes, starting each
 * subscriber without waiting for it.
 */
using System;
using System.Numerics;
using Garnoria.Data;

namespace Garnoria.Devices.XMLClient
{
    public class XMLClientRotationTracker : IDataProvider, IDataProvider<RotationObject>
    {
        #region Constants and Fields

        private const int ticksOffset = 20;

        private bool isActive;
        #endregion

        #region Properties

        internal BufferedRotationObject RotationDataObject { get; set; }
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
        /// Explicit implementation: the buffered object is exposed only through the generic
        /// interface, as its RotationObject base.
        /// </summary>
        RotationObject IDataProvider<RotationObject>.DataObject => RotationDataObject;
        #endregion

        #region Events
        public event EventHandler StateChanged;
        #endregion

        #region Properties
        public System.Numerics.Quaternion Rotation { get; internal set; }
        #endregion

        #region Constructor
        public XMLClientRotationTracker()
        {
            // Quaternion.Identity (0,0,0,1) is the no-rotation value; a zero quaternion would not
            // describe an orientation.
            RotationDataObject = new BufferedRotationObject(Guid.NewGuid(), "Buffered Rotation DataObject", false,
                Quaternion.Identity) { TicksOffset = 320000L };
            // Clear writes through RotationDataObject, so it has to run after the assignment
            // above.
            Clear();
        }
        #endregion

        #region Methods
        public void Clear()
        {
            Id = Guid.Empty;
            Name = "XMLClient Tracker";
            SyncInterval = 0.0f;
            Verison = "0.0.0";

            ((RotationObject)RotationDataObject).IsActive = false;
            ((RotationObject)RotationDataObject).Value = Quaternion.Identity;
            // Both the buffered value and Rotation return to Identity, matching the state right
            // after construction.
            Rotation = Quaternion.Identity;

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
