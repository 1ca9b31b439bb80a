/*
 * Holds the position side of a tracking device as a data provider. The tracker owns a buffered
 * position data object, exposes it to consumers through IDataProvider<PositionObject>, and keeps
 * identity fields, a Position vector and an active flag. Values change through internal setters.
 * Changing the flag raises StateChanged. The constructor builds the buffer first and then resets
 * everything with Clear.
 */
using System;
using System.Numerics;
using Garnoria.Data;

namespace Garnoria.Devices.StypeClient
{
    public class StypeClientPositionTracker : IDataProvider, IDataProvider<PositionObject>
    {
        #region Constants and Fields

        private const int ticksOffset = 20;

        private bool isActive;
        #endregion

        #region Properties

        internal BufferedPositionObject PositionDataObject { get; set; }
        public Guid Id { get; set; }

        public string Name { get; set; }

        public float SyncInterval { get; set; }

        public string Verison { get; internal set; }

        public bool IsActive
        {
            get => isActive;

            internal set
            {
                // Returning early on an unchanged value means StateChanged fires only on a real
                // transition. For example, the Clear call in the constructor raises nothing,
                // because isActive already starts false.
                if (isActive == value)
                    return;

                isActive = value;
                OnStateChanged(EventArgs.Empty);
            }
        }

        PositionObject IDataProvider<PositionObject>.DataObject => PositionDataObject;
        #endregion

        #region Events
        public event EventHandler StateChanged;
        #endregion

        #region Properties
        public System.Numerics.Vector3 Position { get; internal set; }
        #endregion

        #region Constructor
        public StypeClientPositionTracker()
        {
            // Clear writes into PositionDataObject, so the buffer must exist before Clear runs.
            // Swapping these two steps would throw a NullReferenceException.
            PositionDataObject = new BufferedPositionObject(Guid.NewGuid(), "Buffered Position DataObject", false,
                Vector3.Zero) {TicksOffset = 320000L};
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

            ((PositionObject)PositionDataObject).IsActive = false;
            ((PositionObject)PositionDataObject).Value = Vector3.Zero;
            Position = Vector3.Zero;

            IsActive = false;
        }

        public void OnStateChanged(EventArgs e)
        {
            if (StateChanged == null)
                return;

            // Each subscriber is started separately with BeginInvoke, so handlers run
            // asynchronously and the IsActive setter returns without waiting for them. The null
            // callback and state mean their completion is never observed here.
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
