/*
 * Holds the rotation side of a tracking device as a data provider. It mirrors the position tracker
 * but carries a quaternion, and it resets to Quaternion.Identity, meaning no rotation, instead of
 * a zero vector. A buffered rotation data object is exposed through IDataProvider<RotationObject>.
 * Internal setters feed Rotation, identity fields and the active flag, and a change of the flag
 * raises StateChanged. The constructor creates the buffer before calling Clear.
 */
using System;
using System.Numerics;
using Garnoria.Data;

namespace Garnoria.Devices.StypeClient
{
    public class StypeClientRotationTracker : IDataProvider, IDataProvider<RotationObject>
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
                // Only a change of value raises StateChanged. Clear during construction therefore
                // raises nothing, because isActive is already false.
                if (isActive == value)
                    return;

                isActive = value;
                OnStateChanged(EventArgs.Empty);
            }
        }

        RotationObject IDataProvider<RotationObject>.DataObject => RotationDataObject;
        #endregion

        #region Events
        public event EventHandler StateChanged;
        #endregion

        #region Properties
        public System.Numerics.Quaternion Rotation { get; internal set; }
        #endregion

        #region Constructor
        public StypeClientRotationTracker()
        {
            // The buffer is created before Clear because Clear assigns its IsActive and Value.
            // Reversing the order would throw a NullReferenceException.
            RotationDataObject = new BufferedRotationObject(Guid.NewGuid(), "Buffered Rotation DataObject", false,
                Quaternion.Identity) { TicksOffset = 320000L };
            Clear();
        }
        #endregion

        #region Methods
        public void Clear()
        {
            Id = Guid.Empty;
            Name = "StypeClient Tracker";
            SyncInterval = 0.0f;
            Verison = "0.0.0";

            ((RotationObject)RotationDataObject).IsActive = false;
            ((RotationObject)RotationDataObject).Value = Quaternion.Identity;
            Rotation = Quaternion.Identity;

            IsActive = false;
        }

        public void OnStateChanged(EventArgs e)
        {
            if (StateChanged == null)
                return;

            // Handlers are started one by one through BeginInvoke. They run asynchronously, and
            // the setter that raised the event does not wait for them or observe their completion.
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
