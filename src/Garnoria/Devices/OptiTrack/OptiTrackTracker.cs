/*
 * Represents one OptiTrack tracked object and reports its position and orientation through two
 * buffered data objects. Each object is exposed through its own explicit IDataProvider
 * implementation. Code in the assembly sets Position, Rotation and IsActive, and Clear returns
 * every value to its default. The constructor builds both buffered objects first and then calls
 * Clear. Changes to IsActive raise StateChanged, whose handlers are started asynchronously.
 */
using Garnoria.Data;
using System;
using System.Numerics;

namespace Garnoria.Devices.OptiTrack
{
    public class OptiTrackTracker : IDataProvider, IDataProvider<PositionObject>, IDataProvider<RotationObject>
    {
        internal BufferedPositionObject PositionDataObject { get; set; }

        internal BufferedRotationObject RotationDataObject { get; set; }

        private bool isActive;

        public Guid Id { get; set; }
        public string Name { get; set; }
        public float SyncInterval { get; set; }
        public string Verison { get; internal set; }
        public bool IsActive
        {
            get { return isActive; }
            internal set
            {
                // An unchanged value skips both the assignment and the event.
                if (isActive != value)
                {
                    isActive = value;
                    OnStateChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Explicit implementations keep the buffered objects off the public surface. Each
        /// interface view returns the matching object as its base type.
        /// </summary>
        PositionObject IDataProvider<PositionObject>.DataObject => PositionDataObject;

        RotationObject IDataProvider<RotationObject>.DataObject => RotationDataObject;

        public event EventHandler StateChanged;

        public Vector3 Position { get; internal set; }
        public Quaternion Rotation { get; internal set; }

        public OptiTrackTracker()
        {
            PositionDataObject = new BufferedPositionObject(Guid.NewGuid(), "Buffered Position DataObject", false, Vector3.Zero)
            {
                TicksOffset = 320000L
            };

            RotationDataObject = new BufferedRotationObject(Guid.NewGuid(), "Buffered Rotation DataObject", false, Quaternion.Identity)
            {
                TicksOffset = 320000L
            };

            // Clear needs both buffered objects, so it runs only after they are built. isActive
            // starts false, so no event fires here.
            Clear();
        }

        public void Clear()
        {
            Id = Guid.Empty;
            // Clear also restores this default name, and ToString shows it.
            Name = "OptiTrack Tracker";
            SyncInterval = 0f;
            Verison = "0.0.0";

            ((PositionObject)PositionDataObject).IsActive = false;
            ((PositionObject)PositionDataObject).Value = Vector3.Zero;

            ((RotationObject)RotationDataObject).IsActive = false;
            ((RotationObject)RotationDataObject).Value = Quaternion.Identity;

            Position = Vector3.Zero;
            Rotation = Quaternion.Identity;

            // Being the final step means that listeners of a tracker that was active learn of the
            // reset only after all values are cleared.
            IsActive = false;
        }

        public void OnStateChanged(EventArgs e)
        {
            if (StateChanged != null)
            {
                foreach (EventHandler Delegate in StateChanged.GetInvocationList())
                {
                    // BeginInvoke starts each handler asynchronously, and this method returns at
                    // once.
                    Delegate?.BeginInvoke(this, e, null, null);
                }
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
